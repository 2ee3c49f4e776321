/*
 * Exposes Outlook host notifications as designer-visible .NET events, grouped in the property grid
 * under Application, Inspector(s), Explorer(s), Namespace and Command Bars categories. Other code
 * in the assembly calls the internal Do* methods. Each one checks whether its event has
 * subscribers, raises it with this component as sender, and passes any handler exception to
 * AddinModule.DoError instead of letting it reach the caller. The three cancellable notifications
 * wrap the caller's ref bool in an event-args object and copy Cancel back afterwards, so a
 * handler's veto reaches the caller. The only state kept between calls is the subscriber lists of
 * the events.
 */
namespace ObroVik.MSO
{
	using System;
	using System.ComponentModel;
	using System.Drawing.Design;
	using System.Drawing;
	using System.Runtime.InteropServices;
	using System.Windows.Forms;

    /// <summary>
    /// Handler signature for ItemSend; the args object carries the item and a Cancel flag that
    /// handlers may change.
    /// </summary>
    public delegate void OBDELIXOlItemSend_EventHandler (System.Object sender, OBDELIXOlItemSendEventArgs e);
    public delegate void OBDELIXOlOptionPages_EventHandler (System.Object sender, System.Object pages);
	/// <summary>
	/// Inspector handlers receive the folder name as a plain string next to the untyped inspector
	/// object.
	/// </summary>
	public delegate void OBDELIXOlInspector_EventHandler (System.Object sender, System.Object inspector, string folderName);
	public delegate void OBDELIXOlExplorer_EventHandler (System.Object sender, System.Object explorer);
	/// <summary>
	/// The args carry the explorer, the folder being switched to and a Cancel flag.
	/// </summary>
	public delegate void OBDELIXOlExplorerBeforeFolderSwitch_EventHandler (System.Object sender, OBDELIXOlExplorerBeforeFolderSwitchEventArgs e);
	/// <summary>
	/// The args carry the explorer, the view being switched to and a Cancel flag.
	/// </summary>
	public delegate void OBDELIXOlExplorerBeforeViewSwitch_EventHandler (System.Object sender, OBDELIXOlExplorerBeforeViewSwitchEventArgs e);
	public delegate void OBDELIXOlNamespaceOptionPages_EventHandler (System.Object sender, object pages, object folder);

	/// <summary>
	/// DesignTimeVisible(true) with ToolboxItem(false) keeps the component out of the toolbox but
	/// visible in a designer's component tray; the bitmap is looked up as a resource relative to
	/// this type.
	/// </summary>
	[DesignTimeVisible(true), ToolboxItem(false), ComVisible(false), ToolboxBitmap(typeof(OBDELIXOutlookAppEvents), "Outlook.bmp")]
	public class OBDELIXOutlookAppEvents : OBDELIXBaseAppEvents
	{
		#region Designer generated code

	    /// <summary>
	    /// Created by InitializeComponent; nothing in this class adds components to it.
	    /// </summary>
	    private System.ComponentModel.Container components = null;
	    
		/// <summary>
		/// Adding to the container ties this component's disposal to the container's; a null
		/// container throws before InitializeComponent runs.
		/// </summary>
		public OBDELIXOutlookAppEvents(System.ComponentModel.IContainer container)
		{
			container.Add(this);
			InitializeComponent();
		}

		public OBDELIXOutlookAppEvents()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}

		#endregion

		#region ADXMSOEvents Members
		/// <summary>
		/// Hidden from the property grid; overrides the base class to return a fixed display name.
		/// </summary>
		[Browsable(false)]
		public override String ClassName
		{
		    get
			{
				return "Microsoft Outlook Events";
			}
		}
		#endregion

		#region Application
		[Category("Application")] 
		public event OBDELIXOlItemSend_EventHandler ItemSend;
		[Category("Application")] 
		public event EventHandler NewMail;
		[Category("Application")] 
		public event OBDELIXOlItem_EventHandler Reminder;
		[Category("Application")] 
		public event OBDELIXOlOptionPages_EventHandler OptionPagesAdd;
		[Category("Application")] 
		public event EventHandler Startup;
		[Category("Application")] 
		public event EventHandler Quit;

		/// <summary>
		/// Handlers start from the caller's cancel value. Example: the caller passes false, a
		/// handler sets Cancel to true, and cancel is true on return. With no subscribers, cancel
		/// is left unchanged.
		/// </summary>
		internal void DoItemSend(System.Object item, ref bool cancel)
		{
			if (this.ItemSend != null)
			{
				try
				{
					OBDELIXOlItemSendEventArgs eventArgs = new OBDELIXOlItemSendEventArgs(item, cancel);
					this.ItemSend(this, eventArgs);
					// Copied back only after every handler has returned; if a handler throws, this
					// line is skipped and cancel keeps the value it came in with.
					cancel = eventArgs.Cancel;
				}
				catch (Exception ex)
				{
					// The exception is reported and swallowed. In a multicast invocation, handlers
					// after the one that threw do not run.
					AddinModule.DoError(ex);
				}
			}
		}

		/// <summary>
		/// Carries no data; subscribers get EventArgs.Empty.
		/// </summary>
		internal void DoNewMail()
		{
			if (this.NewMail != null)
			{
				try
				{
					this.NewMail(this, EventArgs.Empty);
				}
				catch (Exception ex)
				{
					AddinModule.DoError(ex);
				}
			}
		}

		/// <summary>
		/// The reminder item is forwarded untyped, exactly as received.
		/// </summary>
		internal void DoReminder(System.Object item)
		{
			if (this.Reminder != null)
			{
				try
				{
					this.Reminder(this, item);
				}
				catch (Exception ex)
				{
					AddinModule.DoError(ex);
				}
			}
		}

		/// <summary>
		/// The pages object is passed through, so handlers can add their own option pages to it.
		/// </summary>
		internal void DoOptionPagesAdd(System.Object pages)
		{
			if (this.OptionPagesAdd != null)
			{
				try
				{
					this.OptionPagesAdd(this, pages);
				}
				catch (Exception ex)
				{
					AddinModule.DoError(ex);
				}
			}
		}

		/// <summary>
		/// Raised with EventArgs.Empty; an exception in a subscriber is reported and does not stop
		/// the caller.
		/// </summary>
		internal void DoStartup()
		{
			if (this.Startup != null)
			{
				try
				{
					this.Startup(this, EventArgs.Empty);
				}
				catch (Exception ex)
				{
					AddinModule.DoError(ex);
				}
			}
		}

		/// <summary>
		/// Same pattern as DoStartup; a throwing Quit handler is reported, not rethrown.
		/// </summary>
		internal void DoQuit()
		{
			if (this.Quit != null)
			{
				try
				{
					this.Quit(this, EventArgs.Empty);
				}
				catch (Exception ex)
				{
					AddinModule.DoError(ex);
				}
			}
		}
		#endregion
		
		#region Inspectors
		[Category("Inspectors")] 
		public event OBDELIXOlInspector_EventHandler NewInspector;
		/// <summary>
		/// NewInspector is listed under "Inspectors", while this event and the next three are
		/// listed under "Inspector" in the property grid.
		/// </summary>
		[Category("Inspector")] 
		public event OBDELIXOlInspector_EventHandler InspectorActivate;
		[Category("Inspector")] 
		public event OBDELIXOlInspector_EventHandler InspectorAddCommandBars;
		[Category("Inspector")] 
		public event OBDELIXOlInspector_EventHandler InspectorDeactivate;
		[Category("Inspector")] 
		public event OBDELIXOlInspector_EventHandler InspectorClose;

		/// <summary>
		/// Forwards the inspector and its folder name unchanged.
		/// </summary>
		internal void DoNewInspector(System.Object inspector, string folderName)
		{
			if (this.NewInspector != null)
			{
				try
				{
					this.NewInspector(this, inspector, folderName);
				}
				catch (Exception ex)
				{
					AddinModule.DoError(ex);
				}
			}
		}

		internal void DoInspectorActivate(System.Object inspector, string folderName)
		{
			if (this.InspectorActivate != null)
			{
				try
				{
					this.InspectorActivate(this, inspector, folderName);
				}
				catch (Exception ex)
				{
					AddinModule.DoError(ex);
				}
			}
		}

		/// <summary>
		/// Gives subscribers a point to build command bars for the given inspector.
		/// </summary>
		internal void DoInspectorAddCommandBars(System.Object inspector, string folderName)
		{
			if (this.InspectorAddCommandBars != null)
			{
				try
				{
					this.InspectorAddCommandBars(this, inspector, folderName);
				}
				catch (Exception ex)
				{
					AddinModule.DoError(ex);
				}
			}
		}

		internal void DoInspectorDeactivate(System.Object inspector, string folderName)
		{
			if (this.InspectorDeactivate != null)
			{
				try
				{
					this.InspectorDeactivate(this, inspector, folderName);
				}
				catch (Exception ex)
				{
					AddinModule.DoError(ex);
				}
			}
		}

		internal void DoInspectorClose(System.Object inspector, string folderName, int itemClass)
		{
			if (this.InspectorClose != null)
			{
				try
				{
					this.InspectorClose(this, inspector, folderName);
				}
				catch (Exception ex)
				{
					AddinModule.DoError(ex);
				}
			}
		}
		#endregion
		
		#region Explorers
		/// <summary>
		/// NewExplorer is listed under "Explorers", while the other explorer events are listed
		/// under "Explorer".
		/// </summary>
		[Category("Explorers")] 
		public event OBDELIXOlExplorer_EventHandler NewExplorer;
		[Category("Explorer")] 
		public event OBDELIXOlExplorer_EventHandler ExplorerActivate;
		[Category("Explorer")] 
		public event OBDELIXOlExplorer_EventHandler ExplorerAddCommandBars;
		[Category("Explorer")] 
		public event OBDELIXOlExplorer_EventHandler ExplorerFolderSwitch;
		[Category("Explorer")] 
		public event OBDELIXOlExplorer_EventHandler ExplorerClose;
		[Category("Explorer")] 
		public event OBDELIXOlExplorerBeforeFolderSwitch_EventHandler ExplorerBeforeFolderSwitch;
		[Category("Explorer")] 
		public event OBDELIXOlExplorer_EventHandler ExplorerViewSwitch;
		[Category("Explorer")] 
		public event OBDELIXOlExplorerBeforeViewSwitch_EventHandler ExplorerBeforeViewSwitch;
		[Category("Explorer")] 
		public event OBDELIXOlExplorer_EventHandler ExplorerDeactivate;
		[Category("Explorer")] 
		public event OBDELIXOlExplorer_EventHandler ExplorerSelectionChange;

		/// <summary>
		/// Forwards the new explorer object unchanged.
		/// </summary>
		internal void DoNewExplorer(System.Object explorer)
		{
			if (this.NewExplorer != null)
			{
				try
				{
					this.NewExplorer(this, explorer);
				}
				catch (Exception ex)
				{
					AddinModule.DoError(ex);
				}
			}
		}

		internal void DoExplorerActivate(System.Object explorer)
		{
			if (this.ExplorerActivate != null)
			{
				try
				{
					this.ExplorerActivate(this, explorer);
				}
				catch (Exception ex)
				{
					AddinModule.DoError(ex);
				}
			}
		}

		/// <summary>
		/// Gives subscribers a point to build command bars for the given explorer.
		/// </summary>
		internal void DoExplorerAddCommandBars(System.Object explorer)
		{
			if (this.ExplorerAddCommandBars != null)
			{
				try
				{
					this.ExplorerAddCommandBars(this, explorer);
				}
				catch (Exception ex)
				{
					AddinModule.DoError(ex);
				}
			}
		}

		internal void DoExplorerFolderSwitch(System.Object explorer)
		{
			if (this.ExplorerFolderSwitch != null)
			{
				try
				{
					this.ExplorerFolderSwitch(this, explorer);
				}
				catch (Exception ex)
				{
					AddinModule.DoError(ex);
				}
			}
		}

		internal void DoExplorerClose(System.Object explorer)
		{
			if (this.ExplorerClose != null)
			{
				try
				{
					this.ExplorerClose(this, explorer);
				}
				catch (Exception ex)
				{
					AddinModule.DoError(ex);
				}
			}
		}

		/// <summary>
		/// Same round trip as DoItemSend. Example: the caller passes false, a handler sets Cancel
		/// to true, and the folder switch sees true on return. A throwing handler leaves cancel as
		/// it came in.
		/// </summary>
		internal void DoExplorerBeforeFolderSwitch(System.Object explorer, System.Object newFolder, ref bool cancel)
		{
			if (this.ExplorerBeforeFolderSwitch != null)
			{
				try
				{
					OBDELIXOlExplorerBeforeFolderSwitchEventArgs eventArgs = new OBDELIXOlExplorerBeforeFolderSwitchEventArgs(explorer, newFolder, cancel);
					this.ExplorerBeforeFolderSwitch(this, eventArgs);
					cancel = eventArgs.Cancel;
				}
				catch (Exception ex)
				{
					AddinModule.DoError(ex);
				}
			}
		}

		internal void DoExplorerViewSwitch(System.Object explorer)
		{
			if (this.ExplorerViewSwitch != null)
			{
				try
				{
					this.ExplorerViewSwitch(this, explorer);
				}
				catch (Exception ex)
				{
					AddinModule.DoError(ex);
				}
			}
		}

		/// <summary>
		/// Same cancel round trip as DoExplorerBeforeFolderSwitch, with the target view in place of
		/// the folder.
		/// </summary>
		internal void DoExplorerBeforeViewSwitch(System.Object explorer, System.Object newView, ref bool cancel)
		{
			if (this.ExplorerBeforeViewSwitch != null)
			{
				try
				{
					OBDELIXOlExplorerBeforeViewSwitchEventArgs eventArgs = new OBDELIXOlExplorerBeforeViewSwitchEventArgs(explorer, newView, cancel);
					this.ExplorerBeforeViewSwitch(this, eventArgs);
					cancel = eventArgs.Cancel;
				}
				catch (Exception ex)
				{
					AddinModule.DoError(ex);
				}
			}
		}

		internal void DoExplorerDeactivate(System.Object explorer)
		{
			if (this.ExplorerDeactivate != null)
			{
				try
				{
					this.ExplorerDeactivate(this, explorer);
				}
				catch (Exception ex)
				{
					AddinModule.DoError(ex);
				}
			}
		}

		/// <summary>
		/// Forwards only the explorer; subscribers must read the new selection from it themselves.
		/// </summary>
		internal void DoExplorerSelectionChange(System.Object explorer)
		{
			if (this.ExplorerSelectionChange != null)
			{
				try
				{
					this.ExplorerSelectionChange(this, explorer);
				}
				catch (Exception ex)
				{
					AddinModule.DoError(ex);
				}
			}
		}
		#endregion

		#region Namespace
		[Category("Namespace")] 
		public event OBDELIXOlNamespaceOptionPages_EventHandler NamespaceOptionPagesAdd;

		/// <summary>
		/// Both the pages object and its folder are forwarded, so handlers know which folder the
		/// option pages belong to.
		/// </summary>
		internal void DoNamespaceOptionPagesAdd(System.Object pages, System.Object folder)
		{
			if (this.NamespaceOptionPagesAdd != null)
			{
				try
				{
					this.NamespaceOptionPagesAdd(this, pages, folder);
				}
				catch (Exception ex)
				{
					AddinModule.DoError(ex);
				}
			}
		}
		#endregion

		#region CommandBars
		[Category("Command Bars")] 
		public event EventHandler CommandBarsUpdate;

		/// <summary>
		/// Carries no data; subscribers get EventArgs.Empty and any exception is reported rather
		/// than rethrown.
		/// </summary>
		internal void DoCommandBarsUpdate()
		{
			if (this.CommandBarsUpdate != null)
			{
				try
				{
					this.CommandBarsUpdate(this, EventArgs.Empty);
				}
				catch (Exception ex)
				{
					AddinModule.DoError(ex);
				}
			}
		}
		#endregion
	}
}
