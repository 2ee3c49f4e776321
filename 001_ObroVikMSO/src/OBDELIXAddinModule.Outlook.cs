/*
 * Outlook's window-level events are wired through these sinks. The Explorers and Inspectors sinks
 * advise on their collections' connection points. For each new window they create a per-window
 * sink, keep it in a list and bind that window's explorer or inspector bars. They then load the
 * saved bars and raise the event, first on the module and then on the OBDELIXOutlookAppEvents
 * component. Activate and FolderSwitch rebind the bars before raising. Close saves the bars,
 * raises the event and drops the sink. While binding, BindOlCommandBars points the module's
 * CommandBarsObj at the window's own CommandBars and clears it afterwards.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;
using Extensibility;
using Microsoft.Office.Core;

namespace ObroVik.MSO
{
	/// <summary>
	/// Outlook's window sinks: the Explorers and Inspectors collections report new windows, and a
	/// sink per window reports its Activate, Deactivate, Close and (explorers) folder, view and
	/// selection events. The explorer and inspector command bars are bound to a window's own
	/// CommandBars before the window's event reaches the add-in.
	/// </summary>
	public partial class OBDELIXAddinModule
	{
		#region window sinks

		/// <summary>
		/// Advises on one window's connection point and keeps the window.
		/// </summary>
		[ClassInterface(ClassInterfaceType.None)]
		public abstract class OlWindowEvents_SinkHelper
		{
			/// <summary>
			/// The connection point comes from the window, and the cookie comes from Advise. A
			/// nonzero cookie marks the sink as advised, which RemoveConnection relies on.
			/// </summary>
			private UCOMIConnectionPoint m_oConnectionPoint;
			private int m_Cookie;
			internal object window;

			/// <summary>
			/// The window is kept even when advising fails. The cast throws for an object without
			/// IConnectionPointContainer, which yields false. True is returned only when Advise
			/// handed back a positive cookie.
			/// </summary>
			internal bool ConnectTo(object window, Guid iid)
			{
				this.window = window;
				try
				{
					UCOMIConnectionPointContainer container = (UCOMIConnectionPointContainer)window;
					container.FindConnectionPoint(ref iid, out m_oConnectionPoint);
					if (m_oConnectionPoint != null)
						m_oConnectionPoint.Advise(this, out m_Cookie);
				}
				catch
				{
					return false;
				}
				return m_Cookie > 0;
			}

			/// <summary>
			/// This is a no-op unless advised. A failing Unadvise is ignored so the connection
			/// point is still released. Clearing the cookie and the point makes a second call do
			/// nothing.
			/// </summary>
			internal virtual void RemoveConnection()
			{
				if (m_Cookie != 0 && m_oConnectionPoint != null)
				{
					try { m_oConnectionPoint.Unadvise(m_Cookie); }
					catch {}
					Globals.ReleaseComObject(m_oConnectionPoint);
					m_oConnectionPoint = null;
					m_Cookie = 0;
				}
			}
		}

		/// <summary>
		/// Binds the explorer or inspector bars (of the given type) to the CommandBars of a window:
		/// a bar missing there is added, one present gets its controls rebound. A bar shows only for
		/// its item types and folders.
		/// </summary>
		private void BindOlCommandBars(object window, Type barType, int itemType, string folderName)
		{
			// Without components there are no bars to bind.
			if (this.obdelixComponents == null)
				return;
			try
			{
				// InternalAddCmdBar fetches the host's CommandBars only when CommandBarsObj is
				// null. Setting it here makes the lookup and any added bar land in this window.
				// The finally block clears it again.
				this.CommandBarsObj = window.GetType().InvokeMember("CommandBars", BindingFlags.GetProperty, null, window, null);
				// The loop runs over a copy, so it does not run over the live component collection
				// while bars are being added.
				foreach (IComponent comp in new ArrayList(this.obdelixComponents.Components))
				{
					// barType selects only the explorer bars or only the inspector bars, depending
					// on the caller.
					if (!barType.IsInstanceOfType(comp))
						continue;
					OBDELIXCommandBar cmdBar = comp as OBDELIXCommandBar;
					bool show;
					// For example, an explorer bar whose ItemTypes has bit 0 set shows in a folder
					// whose DefaultItemType is 0 (1 << 0). An itemType of -1 fails the range
					// check, so the bar is hidden.
					if (cmdBar is OBDELIXOlExplorerCommandBar)
					{
						OBDELIXOlExplorerCommandBar bar = cmdBar as OBDELIXOlExplorerCommandBar;
						show = CheckOlExplorerItemTypes(bar.ItemTypes, itemType) && CheckOlFolderName(bar.FolderName, bar.FolderNames, folderName);
					}
					else
					{
						OBDELIXOlInspectorCommandBar bar = cmdBar as OBDELIXOlInspectorCommandBar;
						show = CheckOlInspectorItemTypes(bar.ItemTypes, itemType) && CheckOlFolderName(bar.FolderName, bar.FolderNames, folderName);
					}
					cmdBar.AddinModule = this;
					cmdBar.CommandBarObj = FindCommandBarObj(cmdBar.CommandBarName);
					// checkRegistry is false here, so a bar missing from this window is added even
					// if the registry records it. A bar already present only gets its controls
					// rebound.
					if (!cmdBar._IsConnected)
						InternalAddCmdBar(cmdBar, false);
					else
						cmdBar.ReconnectControls();
					if (cmdBar._IsConnected)
					{
						// A bar that does not fit the item type or the folder stays attached but
						// is disabled and hidden.
						cmdBar.Enabled = show;
						cmdBar.Visible = show;
						// Control scanning runs only when the module has a container.
						if (GetContainer() != null)
						{
							if (cmdBar is OBDELIXOlExplorerCommandBar)
								ScanOlExplorerControls(itemType, cmdBar.Controls);
							else
								ScanOlInspectorControls(itemType, cmdBar.Controls);
						}
					}
				}
			}
			catch (Exception e)
			{
				DoError(e);
			}
			finally
			{
				this.CommandBarsObj = null;
			}
		}

		/// <summary>
		/// A late-bound property of a host object, or null when it fails.
		/// </summary>
		private static object GetOlProperty(object obj, string name)
		{
			// A null object or any failing call gives null, so callers can chain lookups without
			// their own try blocks.
			try
			{
				return (obj == null) ? null : obj.GetType().InvokeMember(name, BindingFlags.GetProperty, null, obj, null);
			}
			catch
			{
				return null;
			}
		}

		#endregion

		#region OlExplorersEvents_SinkHelper
		public partial class OlExplorersEvents_SinkHelper
		{
			/// <summary>
			/// A second connect is refused while a cookie is held. The events argument is kept only
			/// when it is an OBDELIXOutlookAppEvents, so otherwise the component-level events stay
			/// null and are skipped.
			/// </summary>
			internal bool ConnectTo(object app, object events)
			{
				if (m_Cookie != 0)
					return false;
				if (events is OBDELIXOutlookAppEvents)
					this.events = events as OBDELIXOutlookAppEvents;
				try
				{
					_explorers = app.GetType().InvokeMember("Explorers", BindingFlags.GetProperty, null, app, null);
					Guid iid = new Guid("00063078-0000-0000-C000-000000000046");
					((UCOMIConnectionPointContainer)_explorers).FindConnectionPoint(ref iid, out m_oConnectionPoint);
					if (m_oConnectionPoint != null)
						m_oConnectionPoint.Advise(this, out m_Cookie);
				}
				catch
				{
					return false;
				}
				return m_Cookie > 0;
			}

			/// <summary>
			/// Disconnects every explorer's sink, then this one.
			/// </summary>
			internal void RemoveConnection()
			{
				// RemoveWindow removes the sink from explorerList, so taking index 0 each time
				// empties the list. Window sinks are disconnected before the collection sink.
				while (explorerList.Count > 0)
					RemoveWindow(explorerList[0] as OlExplorerEvents_SinkHelper);
				if (m_Cookie != 0 && m_oConnectionPoint != null)
				{
					try { m_oConnectionPoint.Unadvise(m_Cookie); }
					catch {}
					Globals.ReleaseComObject(m_oConnectionPoint);
					m_oConnectionPoint = null;
					m_Cookie = 0;
				}
			}

			void IExplorersEvents.NewExplorer(object explorer)
			{
				DoNewExplorer(_explorers, explorer);
			}

			/// <summary>
			/// Connects to the new explorer's events and command bars, binds its bars, then raises
			/// NewExplorer.
			/// </summary>
			internal void DoNewExplorer(object explorers, object explorer)
			{
				// The ConnectTo result is not checked, so the sink is listed even if advising
				// failed. Bars are bound and loaded before NewExplorer is raised, so handlers
				// already see this window's bars.
				OlExplorerEvents_SinkHelper sink = new OlExplorerEvents_SinkHelper(this);
				sink.ConnectTo(explorer, new Guid("0006304F-0000-0000-C000-000000000046"));
				sink.commandBarsEvents = new CommandBarsEvents_SinkHelper(owner);
				sink.commandBarsEvents.ConnectTo(GetOlProperty(explorer, "CommandBars"), events);
				explorerList.Add(sink);
				BindCommandBars(explorer);
				owner.LoadExplCommandBars();
				if (events != null) events.DoExplorerAddCommandBars(explorer);
				owner.DoNewExplorer(explorer);
				if (events != null) events.DoNewExplorer(explorer);
			}

			/// <summary>
			/// Binds the explorer bars for the explorer's current folder.
			/// </summary>
			internal void BindCommandBars(object explorer)
			{
				// Without a current folder, itemType stays -1 and every explorer bar is hidden for
				// this window.
				object folder = GetOlProperty(explorer, "CurrentFolder");
				int itemType = -1;
				string folderName = string.Empty;
				if (folder != null)
				{
					try
					{
						// Convert.ToInt32 turns a null from GetOlProperty into 0. A
						// DefaultItemType that cannot be read therefore counts as item type 0, not
						// -1.
						itemType = Convert.ToInt32(GetOlProperty(folder, "DefaultItemType"));
						folderName = owner.GetFullFolderName(folder);
					}
					catch {}
				}
				owner.BindOlCommandBars(explorer, typeof(OBDELIXOlExplorerCommandBar), itemType, folderName);
			}

			private void RemoveWindow(OlExplorerEvents_SinkHelper sink)
			{
				sink.RemoveConnection();
				sink.commandBarsEvents.RemoveConnection();
				explorerList.Remove(sink);
			}

			/// <summary>
			/// One Outlook explorer's events.
			/// </summary>
			[ClassInterface(ClassInterfaceType.None)]
			public class OlExplorerEvents_SinkHelper : OlWindowEvents_SinkHelper, IExplorerEvents
			{
				private OlExplorersEvents_SinkHelper parent;
				internal CommandBarsEvents_SinkHelper commandBarsEvents;

				internal OlExplorerEvents_SinkHelper(OlExplorersEvents_SinkHelper parent)
				{
					this.parent = parent;
				}

				/// <summary>
				/// Bars are rebound before the event is raised, so handlers find them matching the
				/// window's current folder.
				/// </summary>
				void IExplorerEvents.Activate()
				{
					parent.BindCommandBars(window);
					parent.owner.DoExplorerActivate(window);
					if (parent.events != null) parent.events.DoExplorerActivate(window);
				}

				void IExplorerEvents.Deactivate()
				{
					parent.owner.DoExplorerDeactivate(window);
					if (parent.events != null) parent.events.DoExplorerDeactivate(window);
				}

				/// <summary>
				/// This fires after the switch, so the bars are rebound for the new folder.
				/// BeforeFolderSwitch does not rebind.
				/// </summary>
				void IExplorerEvents.FolderSwitch()
				{
					parent.BindCommandBars(window);
					parent.owner.DoExplorerFolderSwitch(window);
					if (parent.events != null) parent.events.DoExplorerFolderSwitch(window);
				}

				void IExplorerEvents.BeforeFolderSwitch(object newFolder, ref bool cancel)
				{
					// cancel passes through the module and then through the component, and either
					// one may set it.
					parent.owner.DoExplorerBeforeFolderSwitch(window, newFolder, ref cancel);
					if (parent.events != null) parent.events.DoExplorerBeforeFolderSwitch(window, newFolder, ref cancel);
				}

				void IExplorerEvents.ViewSwitch()
				{
					parent.owner.DoExplorerViewSwitch(window);
					if (parent.events != null) parent.events.DoExplorerViewSwitch(window);
				}

				void IExplorerEvents.BeforeViewSwitch(object newView, ref bool cancel)
				{
					parent.owner.DoExplorerBeforeViewSwitch(window, newView, ref cancel);
					if (parent.events != null) parent.events.DoExplorerBeforeViewSwitch(window, newView, ref cancel);
				}

				void IExplorerEvents.SelectionChange()
				{
					parent.owner.DoExplorerSelectionChange(window);
					if (parent.events != null) parent.events.DoExplorerSelectionChange(window);
				}

				/// <summary>
				/// The bars are saved while the window still exists. The sink is removed last,
				/// after both Close events have run.
				/// </summary>
				void IExplorerEvents.Close()
				{
					parent.owner.SaveExplCommandBars();
					parent.owner.DoExplorerClose(window);
					if (parent.events != null) parent.events.DoExplorerClose(window);
					parent.RemoveWindow(this);
				}
			}
		}
		#endregion

		#region OlInspectorsEvents_SinkHelper
		/// <summary>
		/// This class exposes the COM Outlook.Inspectors Events to .NET event subscribers.
		/// </summary>
		[ClassInterface(ClassInterfaceType.None)]
		public class OlInspectorsEvents_SinkHelper : IInspectorsEvents, IDisposable
		{
			UCOMIConnectionPoint m_oConnectionPoint;
			int m_Cookie;
			OBDELIXAddinModule owner;
			/// <summary>
			/// This list holds one OlInspectorEvents_SinkHelper per open inspector and is emptied
			/// by RemoveConnection.
			/// </summary>
			ArrayList inspectorList = new ArrayList();
			private bool disposed = false;
			private object _inspectors = null;
			OBDELIXOutlookAppEvents events = null;

			public OlInspectorsEvents_SinkHelper(OBDELIXAddinModule owner)
			{
				this.owner = owner;
			}

			~OlInspectorsEvents_SinkHelper()
			{
				Dispose();
			}

			/// <summary>
			/// The disposed flag keeps this from running twice, whether it is called directly or by
			/// the finalizer. owner is cleared before the connection is removed.
			/// </summary>
			public void Dispose()
			{
				if (!disposed)
				{
					disposed = true;
					owner = null;
					RemoveConnection();
					Globals.ReleaseComObject(_inspectors);
					Globals.ReleaseComObject(m_oConnectionPoint);
				}
				GC.SuppressFinalize(this);
			}

			/// <summary>
			/// This follows the same pattern as the Explorers sink: only one connection at a time,
			/// and the component-level events are kept only if of the right type.
			/// </summary>
			internal bool ConnectTo(object app, object events)
			{
				if (m_Cookie != 0)
					return false;
				if (events is OBDELIXOutlookAppEvents)
					this.events = events as OBDELIXOutlookAppEvents;
				try
				{
					_inspectors = app.GetType().InvokeMember("Inspectors", BindingFlags.GetProperty, null, app, null);
					Guid iid = new Guid("00063079-0000-0000-C000-000000000046");
					((UCOMIConnectionPointContainer)_inspectors).FindConnectionPoint(ref iid, out m_oConnectionPoint);
					if (m_oConnectionPoint != null)
						m_oConnectionPoint.Advise(this, out m_Cookie);
				}
				catch
				{
					return false;
				}
				return m_Cookie > 0;
			}

			/// <summary>
			/// Disconnects every inspector's sink, then this one.
			/// </summary>
			internal void RemoveConnection()
			{
				// Taking index 0 each time empties the list, because RemoveWindow removes each
				// sink. Inspector sinks are disconnected before this one.
				while (inspectorList.Count > 0)
					RemoveWindow(inspectorList[0] as OlInspectorEvents_SinkHelper);
				if (m_Cookie != 0 && m_oConnectionPoint != null)
				{
					try { m_oConnectionPoint.Unadvise(m_Cookie); }
					catch {}
					Globals.ReleaseComObject(m_oConnectionPoint);
					m_oConnectionPoint = null;
					m_Cookie = 0;
				}
			}

			void IInspectorsEvents.NewInspector(object inspector)
			{
				DoNewInspector(_inspectors, inspector);
			}

			/// <summary>
			/// Connects to the new inspector's events, binds its bars for the item's class and
			/// folder, then raises NewInspector.
			/// </summary>
			internal void DoNewInspector(object inspectors, object inspector)
			{
				// An unreadable CurrentItem makes Class convert from null to 0. No inspector item
				// type matches 0, so every inspector bar is hidden. For example, a Class of 43
				// maps to olMail. The folder name comes from the item's Parent.
				OlInspectorEvents_SinkHelper sink = new OlInspectorEvents_SinkHelper(this);
				object item = GetOlProperty(inspector, "CurrentItem");
				object folder = GetOlProperty(item, "Parent");
				try
				{
					sink.itemClass = Convert.ToInt32(GetOlProperty(item, "Class"));
					if (folder != null)
						sink.folderName = owner.GetFullFolderName(folder);
				}
				catch {}
				Globals.ReleaseComObject(item);
				// The item's class and folder are read once, before connecting, and stored on the
				// sink. Activate and Close reuse them without reading the item again.
				sink.ConnectTo(inspector, new Guid("0006307D-0000-0000-C000-000000000046"));
				inspectorList.Add(sink);
				BindCommandBars(sink);
				// Saved bars are loaded per item class, the same value that Close passes to
				// SaveInspCommandBars.
				owner.LoadInspCommandBars(sink.itemClass);
				if (events != null) events.DoInspectorAddCommandBars(inspector, sink.folderName);
				owner.DoNewInspector(inspector, sink.folderName);
				if (events != null) events.DoNewInspector(inspector, sink.folderName);
			}

			private void BindCommandBars(OlInspectorEvents_SinkHelper sink)
			{
				owner.BindOlCommandBars(sink.window, typeof(OBDELIXOlInspectorCommandBar), sink.itemClass, sink.folderName);
			}

			private void RemoveWindow(OlInspectorEvents_SinkHelper sink)
			{
				sink.RemoveConnection();
				inspectorList.Remove(sink);
			}

			/// <summary>
			/// One Outlook inspector's events.
			/// </summary>
			[ClassInterface(ClassInterfaceType.None)]
			public class OlInspectorEvents_SinkHelper : OlWindowEvents_SinkHelper, IInspectorEvents
			{
				private OlInspectorsEvents_SinkHelper parent;
				internal string folderName = string.Empty;
				internal int itemClass = 0;

				internal OlInspectorEvents_SinkHelper(OlInspectorsEvents_SinkHelper parent)
				{
					this.parent = parent;
				}

				void IInspectorEvents.Activate()
				{
					// Activate rebinds with the class and folder stored at creation, not with the
					// current item.
					parent.BindCommandBars(this);
					parent.owner.DoInspectorActivate(window, folderName);
					if (parent.events != null) parent.events.DoInspectorActivate(window, folderName);
				}

				void IInspectorEvents.Deactivate()
				{
					parent.owner.DoInspectorDeactivate(window, folderName);
					if (parent.events != null) parent.events.DoInspectorDeactivate(window, folderName);
				}

				void IInspectorEvents.Close()
				{
					// The bars are saved for the stored item class before the events are raised.
					// The sink is dropped last.
					parent.owner.SaveInspCommandBars(null, itemClass);
					parent.owner.DoInspectorClose(window, folderName, itemClass);
					if (parent.events != null) parent.events.DoInspectorClose(window, folderName, itemClass);
					parent.RemoveWindow(this);
				}
			}
		}
		#endregion

		#region OlNameSpaceEvents_SinkHelper
		[ClassInterface(ClassInterfaceType.None)]
		public partial class OlNameSpaceEvents_SinkHelper
		{
			UCOMIConnectionPoint m_oConnectionPoint;
			int m_Cookie;
			OBDELIXAddinModule owner;
			private bool disposed = false;
			private object _namespace = null;
			OBDELIXOutlookAppEvents events = null;

			public OlNameSpaceEvents_SinkHelper(OBDELIXAddinModule owner)
			{
				this.owner = owner;
			}

			~OlNameSpaceEvents_SinkHelper()
			{
				Dispose();
			}

			/// <summary>
			/// The disposed flag makes repeated calls, including the one from the finalizer, do the
			/// cleanup only once.
			/// </summary>
			public void Dispose()
			{
				if (!disposed)
				{
					disposed = true;
					owner = null;
					RemoveConnection();
					Globals.ReleaseComObject(_namespace);
					Globals.ReleaseComObject(m_oConnectionPoint);
				}
				GC.SuppressFinalize(this);
			}
		}
		#endregion
	}
}
