/*
 * Connects the add-in to application-level events of an Office host through COM connection points
 * and forwards each callback to a typed events object. A sink's ConnectTo finds the connection
 * point for one interface ID, calls Advise and stores the cookie. RemoveConnection calls Unadvise
 * with that cookie, releases the point and resets the cookie to zero. The four application sinks
 * run RemoveConnection once from Dispose or their finalizer. Each callback passes its arguments to
 * the events object chosen at connect time, if there is one, and then releases its COM objects
 * with Globals.ReleaseComObject. The namespace sink also adds folder option pages from the owner's
 * FolderPages list before passing its call on.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel.Design;
using System.Reflection;
using System.Windows.Forms;
using System.Configuration.Install;
using Extensibility;
using Office = Microsoft.Office.Core;

namespace ObroVik.MSO
{
	public partial class OBDELIXAddinModule : Installer, IDTExtensibility2
	{
		public partial class OlNameSpaceEvents_SinkHelper: INameSpaceEvents, IDisposable
		{
			/// <summary>
			/// Gets the MAPI namespace by calling GetNamespace late-bound through reflection, then
			/// advises this sink on the namespace's connection point. Returns false if a cookie is
			/// already held, if any step throws, or if no connection point is found. Only a
			/// positive cookie counts as success.
			/// </summary>
			internal bool ConnectTo(object app, object events)
			{
				if(this.m_Cookie != 0) return false;

				// An events object of any other type leaves this.events as it was, so callbacks
				// then only do their own work and release.
				if (events is OBDELIXOutlookAppEvents)
					this.events = (events as OBDELIXOutlookAppEvents);
				try
				{
					this._namespace = app.GetType().InvokeMember("GetNamespace", BindingFlags.InvokeMethod, null, app, new object[]{"MAPI"});
					// A null namespace skips advising, so the cookie stays zero and the result is
					// false.
					if(this._namespace != null)
					{
						// Interface ID of the outgoing event interface that is requested from the
						// namespace's connection point container.
						Guid g = new Guid("0006308C-0000-0000-C000-000000000046");
						// The cast throws if the namespace object does not expose the container
						// interface, and the catch turns that into a false return.
						System.Runtime.InteropServices.UCOMIConnectionPointContainer oConnectionPointContainer = (System.Runtime.InteropServices.UCOMIConnectionPointContainer)this._namespace;
						oConnectionPointContainer.FindConnectionPoint(ref g, out m_oConnectionPoint);
						if(m_oConnectionPoint != null)
							m_oConnectionPoint.Advise(this, out m_Cookie);
						oConnectionPointContainer = null;
					}
				}
				catch
				{
				  return false;
				}
				return this.m_Cookie > 0;
			}
			/// <summary>
			/// Unadvises with the stored cookie and releases the connection point. Errors from
			/// Unadvise are swallowed so that the release and the reset to zero still happen. With
			/// the cookie back at zero, ConnectTo can advise again. Nothing happens when no cookie
			/// is held.
			/// </summary>
			internal void RemoveConnection()
			{
				if(this.m_Cookie != 0 && m_oConnectionPoint != null)
				{
					try { m_oConnectionPoint.Unadvise(this.m_Cookie); }
					catch { }
					Globals.ReleaseComObject(m_oConnectionPoint);
					this.m_oConnectionPoint = null;
					this.m_Cookie = 0;
				}
			}
			/// <summary>
			/// Adds a property page for each configured folder page that matches the folder being
			/// shown, then forwards the call to the events object and releases the COM arguments.
			/// An exception while matching or adding goes to owner.DoError and does not stop the
			/// forwarding or the releases that follow.
			/// </summary>
			void INameSpaceEvents.OptionsPagesAdd(object pages, object folder)
			{
				// With no pages collection the method returns at once, before any forwarding or
				// release.
				if(pages == null)	return;
				if(folder != null)
				{
					string FolderName = string.Empty;
					try
					{
						// Read first, so a folder without DefaultItemType throws here and no pages
						// are added for it.
						int FolderType = Convert.ToInt32(folder.GetType().InvokeMember("DefaultItemType", BindingFlags.GetProperty, null, folder, null));
						FolderName = owner.GetFullFolderName(folder);
						// An empty full name matches no page, so nothing is added and only the
						// forwarding and releases run.
						if(FolderName != string.Empty)
						{
							string PageTitle = "";
							// Counter for default titles. It advances only when an untitled page
							// is added, so titled pages use up no numbers.
							int i = 1;
							foreach(OBDELIXOlFolderPage Page in owner.FolderPages)
							{
								// A page applies if its FolderName equals the full folder name,
								// matches "*" through Globals.CompareOBDELIXStrings, or is empty,
								// or if IndexOf finds the name in its FolderNames.
								if(Page.FolderName == FolderName || Globals.CompareOBDELIXStrings(Page.FolderName, "*") || Page.FolderName == string.Empty || Page.FolderNames.IndexOf(FolderName) >= 0)
								{
									// The page's ItemTypes must also accept the folder's
									// DefaultItemType before the page is added.
									if(owner.CheckOlExplorerItemTypes(Page.ItemTypes, FolderType))
									{
										// Example: three matching pages in the order untitled,
										// titled Sync, untitled get the titles New Page 1, Sync
										// and New Page 2.
										PageTitle = "New Page " + i.ToString();
										if(Page.PageTitle != string.Empty)
											PageTitle = Page.PageTitle;
										else
											i++;

										// Calls Add on the pages collection late-bound, with the
										// page's ProgID and the chosen title.
										pages.GetType().InvokeMember("Add", BindingFlags.InvokeMethod, null, pages, new object[]{Page.PageProgID, PageTitle});
									}
								}
							}
						}
					}
					catch (Exception ex) { owner.DoError(ex);}
					// Runs after the page loop even if that loop failed, so the events object sees
					// the collection with whatever pages were added.
					if(this.events != null) this.events.DoNamespaceOptionPagesAdd(pages, folder);
					Globals.ReleaseComObject(folder);
				}
				Globals.ReleaseComObject(pages);
			}
		}

		/// <summary>
		/// Excel application event sink. Each handler calls the OBDELIXExcelAppEvents handlers first
		/// and then releases the COM arguments it got, so handlers must not keep those references
		/// after they return.
		/// </summary>
		[ClassInterface(ClassInterfaceType.None)]
		public class ExcelApplicationEvents_SinkHelper : IExcelApplicationEvents, IDisposable
		{
			/// <summary>
			/// Connection point found by ConnectTo. It is kept so that RemoveConnection can
			/// unadvise and release it.
			/// </summary>
			private System.Runtime.InteropServices.UCOMIConnectionPoint m_oConnectionPoint;
			/// <summary>
			/// Advise cookie. Zero means not connected, and ConnectTo refuses to run while it is
			/// nonzero.
			/// </summary>
			private int m_Cookie;

			/// <summary>
			/// Dispose sets this to null, so Owner returns null afterwards.
			/// </summary>
			private OBDELIXAddinModule owner;
			/// <summary>
			/// Makes the cleanup in Dispose run only once, whether it is called directly or from
			/// the finalizer.
			/// </summary>
			private bool disposed = false;
			/// <summary>
			/// Receiver of forwarded events. It stays null unless ConnectTo got an
			/// OBDELIXExcelAppEvents.
			/// </summary>
			private ObroVik.MSO.OBDELIXExcelAppEvents events = null;
			public ExcelApplicationEvents_SinkHelper(OBDELIXAddinModule owner)
			{
				this.m_oConnectionPoint = null;
				this.m_Cookie = 0;
				this.owner = owner;
			}
			/// <summary>
			/// The finalizer runs the same Dispose, which unadvises the sink through RemoveConnection
			/// if that has not run yet.
			/// </summary>
			~ExcelApplicationEvents_SinkHelper()
			{
				Dispose();
			}
			/// <summary>
			/// Clears the owner and unadvises. If RemoveConnection did nothing because no cookie
			/// was held, a connection point that is still referenced is released here.
			/// GC.SuppressFinalize runs on every call, so after an explicit Dispose the finalizer
			/// does not run.
			/// </summary>
			public void Dispose()
			{
				if(!disposed)
				{
					disposed = true;
					owner = null;
					RemoveConnection();
					if(m_oConnectionPoint != null)
                        Globals.ReleaseComObject(m_oConnectionPoint);
				}				
				GC.SuppressFinalize(this);
			}

			internal OBDELIXAddinModule Owner
			{
				get
				{
					return this.owner;
				}
			}
			/// <summary>
			/// Unlike the namespace sink, this casts the application object itself to the
			/// connection point container. Returns false if already connected, if any step throws,
			/// or if no cookie results.
			/// </summary>
			internal bool ConnectTo(object app, object events)
			{
				if(this.m_Cookie != 0) return false;

				// Any events object that is not an OBDELIXExcelAppEvents is ignored. The sink still
				// connects, and its handlers then only release their arguments.
				if (events is OBDELIXExcelAppEvents)
					this.events = (events as OBDELIXExcelAppEvents);
				try
				{
					// Interface ID of the event interface whose connection point is requested from
					// the application.
					Guid g = new Guid("00024413-0000-0000-C000-000000000046");
					System.Runtime.InteropServices.UCOMIConnectionPointContainer oConnectionPointContainer = (System.Runtime.InteropServices.UCOMIConnectionPointContainer)app;
					oConnectionPointContainer.FindConnectionPoint(ref g, out m_oConnectionPoint);
					if(m_oConnectionPoint != null)
						m_oConnectionPoint.Advise(this, out m_Cookie);
					oConnectionPointContainer = null;
				}
				catch
				{
				  return false;
				}
				// When FindConnectionPoint yields null, Advise is skipped and the cookie stays
				// zero, so the result is false.
				return this.m_Cookie > 0;
			}
			/// <summary>
			/// After the cookie is reset to zero, ConnectTo can connect this sink again.
			/// </summary>
			internal void RemoveConnection()
			{
				if(this.m_Cookie != 0 && m_oConnectionPoint != null)
				{
					try { m_oConnectionPoint.Unadvise(this.m_Cookie); }
					catch { }
					Globals.ReleaseComObject(m_oConnectionPoint);
					this.m_oConnectionPoint = null;
					this.m_Cookie = 0;
				}
			}
			/// <summary>
			/// Being internal, this can also be called directly from within the assembly. It
			/// releases the workbook it is given just as the COM callback path does, so the caller
			/// gives up that reference.
			/// </summary>
			internal void DoNewWorkbook(object workbook)
			{
				if(this.events != null) this.events.DoNewWorkbook(workbook);
				Globals.ReleaseComObject(workbook);
			}
			#region IExcelApplicationEvents Members
			void IExcelApplicationEvents.NewWorkbook(object workbook)
			{
				this.DoNewWorkbook(workbook);
			}
			void IExcelApplicationEvents.SheetSelectionChange(object sheet, object range)
			{
				if(this.events != null) this.events.DoSheetSelectionChange(sheet, range);
				Globals.ReleaseComObject(sheet);
				Globals.ReleaseComObject(range);
			}

			/// <summary>
			/// cancel is passed by reference, so a value set by the events object goes back to the
			/// host. The releases run after the handler returns.
			/// </summary>
			void IExcelApplicationEvents.SheetBeforeDoubleClick(object sheet, object range, ref bool cancel)
			{
				if(this.events != null) this.events.DoSheetBeforeDoubleClick(sheet, range, ref cancel);
				Globals.ReleaseComObject(sheet);
				Globals.ReleaseComObject(range);
			}

			void IExcelApplicationEvents.SheetBeforeRightClick(object sheet, object range, ref bool cancel)
			{
				if(this.events != null) this.events.DoSheetBeforeRightClick(sheet, range, ref cancel);
				Globals.ReleaseComObject(sheet);
				Globals.ReleaseComObject(range);
			}

			void IExcelApplicationEvents.SheetActivate(object sheet)
			{
				if(this.events != null) this.events.DoSheetActivate(sheet);
				Globals.ReleaseComObject(sheet);
			}

			void IExcelApplicationEvents.SheetDeactivate(object sheet)
			{
				if(this.events != null) this.events.DoSheetDeactivate(sheet);
				Globals.ReleaseComObject(sheet);
			}
			void IExcelApplicationEvents.SheetCalculate(object sheet)
			{
				if(this.events != null) this.events.DoSheetCalculate(sheet);
				Globals.ReleaseComObject(sheet);
			}

			void IExcelApplicationEvents.SheetChange(object sheet, object range)
			{
				if(this.events != null) this.events.DoSheetChange(sheet, range);
				Globals.ReleaseComObject(sheet);
				Globals.ReleaseComObject(range);
			}
			/// <summary>
			/// Shared by the WorkbookOpen callback and any direct caller in the assembly. Either
			/// way the workbook is released after forwarding.
			/// </summary>
			internal void DoWorkbookOpen(object workbook)
			{
				if(this.events != null) this.events.DoWorkbookOpen(workbook);
				Globals.ReleaseComObject(workbook);
			}
			void IExcelApplicationEvents.WorkbookOpen(object workbook)
			{
				this.DoWorkbookOpen(workbook);
			}
			internal void DoWorkbookActivate(object workbook)
			{
				if(this.events != null) this.events.DoWorkbookActivate(workbook);
				Globals.ReleaseComObject(workbook);
			}
			void IExcelApplicationEvents.WorkbookActivate(object workbook)
			{
				this.DoWorkbookActivate(workbook);
			}

			void IExcelApplicationEvents.WorkbookDeactivate(object workbook)
			{
				if(this.events != null) this.events.DoWorkbookDeactivate(workbook);
				Globals.ReleaseComObject(workbook);
			}

			/// <summary>
			/// The release happens after the events object has had the chance to set cancel.
			/// </summary>
			void IExcelApplicationEvents.WorkbookBeforeClose(object workbook, ref bool cancel)
			{
				if(this.events != null) this.events.DoWorkbookBeforeClose(workbook, ref cancel);
				Globals.ReleaseComObject(workbook);
			}

			void IExcelApplicationEvents.WorkbookBeforeSave(object workbook, bool saveAsUI, ref bool cancel)
			{
				if(this.events != null) this.events.DoWorkbookBeforeSave(workbook, saveAsUI, ref cancel);
				Globals.ReleaseComObject(workbook);
			}
			void IExcelApplicationEvents.WorkbookBeforePrint(object workbook, ref bool cancel)
			{
				if(this.events != null) this.events.DoWorkbookBeforePrint(workbook, ref cancel);
				Globals.ReleaseComObject(workbook);
			}
			void IExcelApplicationEvents.WorkbookNewSheet(object workbook, object sheet)
			{
				if(this.events != null) this.events.DoWorkbookNewSheet(workbook, sheet);
				Globals.ReleaseComObject(workbook);
			}

			void IExcelApplicationEvents.WorkbookAddinInstall(object workbook)
			{
				if(this.events != null) this.events.DoWorkbookAddinInstall(workbook);
				Globals.ReleaseComObject(workbook);
			}
			void IExcelApplicationEvents.WorkbookAddinUninstall(object workbook)
			{
				if(this.events != null) this.events.DoWorkbookAddinUninstall(workbook);
				Globals.ReleaseComObject(workbook);
			}
			void IExcelApplicationEvents.WindowResize(object workbook, object window)
			{
				if(this.events != null) this.events.DoWindowResize(workbook, window);
				Globals.ReleaseComObject(workbook);
				Globals.ReleaseComObject(window);
			}
			/// <summary>
			/// Releases both the workbook and the window after forwarding, whether it is reached
			/// from WindowActivate or called directly.
			/// </summary>
			internal void DoWindowActivate(object workbook, object window)
			{
				if(this.events != null) this.events.DoWindowActivate(workbook, window);
				Globals.ReleaseComObject(workbook);
				Globals.ReleaseComObject(window);
			}
			void IExcelApplicationEvents.WindowActivate(object workbook, object window)
			{
				this.DoWindowActivate(workbook, window);
			}
			void IExcelApplicationEvents.WindowDeactivate(object workbook, object window)
			{
				if(this.events != null) this.events.DoWindowDeactivate(workbook, window);
				Globals.ReleaseComObject(workbook);
				Globals.ReleaseComObject(window);
			}
			void IExcelApplicationEvents.SheetFollowHyperlink(object sheet, object hyperlink)
			{
				if(this.events != null) this.events.DoSheetFollowHyperlink(sheet, hyperlink);
				Globals.ReleaseComObject(sheet);
				Globals.ReleaseComObject(hyperlink);
			}
			#endregion
		}

		/// <summary>
		/// Project application event sink with the same connect, unadvise and dispose cycle as the
		/// Excel sink. Each handler forwards to OBDELIXProjectAppEvents when one was given and then
		/// releases its object argument. With ClassInterfaceType.None, COM sees only the interfaces
		/// this class implements.
		/// </summary>
		[ClassInterface(ClassInterfaceType.None)]
		public class ProjectApplicationEvents_SinkHelper : IProjectApplicationEvents,  IDisposable
		{
			private System.Runtime.InteropServices.UCOMIConnectionPoint m_oConnectionPoint;
			private int m_Cookie;

			private OBDELIXAddinModule owner;
			private bool disposed = false;
			/// <summary>
			/// Stays null unless ConnectTo received an OBDELIXProjectAppEvents.
			/// </summary>
			private ObroVik.MSO.OBDELIXProjectAppEvents events = null;
			public ProjectApplicationEvents_SinkHelper(OBDELIXAddinModule owner)
			{
				this.m_oConnectionPoint = null;
				this.m_Cookie = 0;
				this.owner = owner;
			}
			/// <summary>
			/// Runs Dispose when the sink is collected without an explicit Dispose, so the
			/// connection still gets unadvised.
			/// </summary>
			~ProjectApplicationEvents_SinkHelper()
			{
				Dispose();
			}
			/// <summary>
			/// Clears the owner, removes the connection, releases any connection point still held,
			/// and suppresses the finalizer.
			/// </summary>
			public void Dispose()
			{
				if(!disposed)
				{
					disposed = true;
					owner = null;
					RemoveConnection();
					if(m_oConnectionPoint != null) Globals.ReleaseComObject(m_oConnectionPoint);
				}				
				GC.SuppressFinalize(this);
			}

			internal OBDELIXAddinModule Owner
			{
				get
				{
					return this.owner;
				}
			}
			/// <summary>
			/// Returns false if a cookie is already held, if the cast, FindConnectionPoint or
			/// Advise throws, or if no connection point exists.
			/// </summary>
			internal bool ConnectTo(object app, object events)
			{
				if(this.m_Cookie != 0) return false;

				if (events is OBDELIXProjectAppEvents)
					this.events = (events as OBDELIXProjectAppEvents);
				try
				{
					// Interface ID of the Project event interface that is looked up on the
					// application's container.
					Guid g = new Guid("7B7597D0-0C9F-11D0-8C43-00A0C904DCD4");
					System.Runtime.InteropServices.UCOMIConnectionPointContainer oConnectionPointContainer = (System.Runtime.InteropServices.UCOMIConnectionPointContainer)app;
					oConnectionPointContainer.FindConnectionPoint(ref g, out m_oConnectionPoint);
					if(m_oConnectionPoint != null)
						m_oConnectionPoint.Advise(this, out m_Cookie);
					oConnectionPointContainer = null;
				}
				catch
				{
				  return false;
				}
				return this.m_Cookie > 0;
			}
			/// <summary>
			/// Unadvise errors are ignored so that the release and the reset still happen. A zero
			/// cookie lets ConnectTo advise again.
			/// </summary>
			internal void RemoveConnection()
			{
				if(this.m_Cookie != 0 && m_oConnectionPoint != null)
				{
					try { m_oConnectionPoint.Unadvise(this.m_Cookie); }
					catch { }
					Globals.ReleaseComObject(m_oConnectionPoint);
					this.m_oConnectionPoint = null;
					this.m_Cookie = 0;
				}
			}
			#region IProjectApplicationEvents Members

			void IProjectApplicationEvents.NewProject(object project)
			{
				if(this.events != null) this.events.DoNewProject(project);
				Globals.ReleaseComObject(project);
			}

			void IProjectApplicationEvents.ProjectBeforeTaskDelete(object task, ref bool cancel)
			{
				if(this.events != null) this.events.DoProjectBeforeTaskDelete(task, ref cancel);
				Globals.ReleaseComObject(task);
			}

			void IProjectApplicationEvents.ProjectBeforeResourceDelete(object resource, ref bool cancel)
			{
				if(this.events != null) this.events.DoProjectBeforeResourceDelete(resource, ref cancel);
				Globals.ReleaseComObject(resource);
			}

			void IProjectApplicationEvents.ProjectBeforeAssignmentDelete(object assignment, ref bool cancel)
			{
				if(this.events != null) this.events.DoProjectBeforeAssignmentDelete(assignment, ref cancel);
				Globals.ReleaseComObject(assignment);
			}

			/// <summary>
			/// Forwards the task, field and new value along with cancel. Only the task object is
			/// released afterwards.
			/// </summary>
			void IProjectApplicationEvents.ProjectBeforeTaskChange(object task, object pjField, object newVal, ref bool cancel)
			{
				if(this.events != null) this.events.DoProjectBeforeTaskChange(task, pjField, newVal, ref cancel);
				Globals.ReleaseComObject(task);
			}

			void IProjectApplicationEvents.ProjectBeforeResourceChange(object resource, object pjField, object newVal, ref bool cancel)
			{
				if(this.events != null) this.events.DoProjectBeforeResourceChange(resource, pjField, newVal, ref cancel);
				Globals.ReleaseComObject(resource);
			}

			void IProjectApplicationEvents.ProjectBeforeAssignmentChange(object assignment, object pjAssignmentField, object newVal, ref bool cancel)
			{
				if(this.events != null) this.events.DoProjectBeforeAssignmentChange(assignment, pjAssignmentField, newVal, ref cancel);
				Globals.ReleaseComObject(assignment);
			}

			/// <summary>
			/// The project argument is released only after the events object may have set cancel.
			/// </summary>
			void IProjectApplicationEvents.ProjectBeforeTaskNew(object project, ref bool cancel)
			{
				if(this.events != null) this.events.DoProjectBeforeTaskNew(project, ref cancel);
				Globals.ReleaseComObject(project);
			}

			void IProjectApplicationEvents.ProjectBeforeResourceNew(object project, ref bool cancel)
			{
				if(this.events != null) this.events.DoProjectBeforeResourceNew(project, ref cancel);
				Globals.ReleaseComObject(project);
			}

			void IProjectApplicationEvents.ProjectBeforeAssignmentNew(object project, ref bool cancel)
			{
				if(this.events != null) this.events.DoProjectBeforeAssignmentNew(project, ref cancel);
				Globals.ReleaseComObject(project);
			}

			void IProjectApplicationEvents.ProjectBeforeClose(object project, ref bool cancel)
			{
				if(this.events != null) this.events.DoProjectBeforeClose(project, ref cancel);
				Globals.ReleaseComObject(project);
			}

			void IProjectApplicationEvents.ProjectBeforePrint(object project, ref bool cancel)
			{
				if(this.events != null) this.events.DoProjectBeforePrint(project, ref cancel);
				Globals.ReleaseComObject(project);
			}

			/// <summary>
			/// saveAsUi and cancel pass straight through to the events object, and the project is
			/// released after it returns.
			/// </summary>
			void IProjectApplicationEvents.ProjectBeforeSave(object project, bool saveAsUi, ref bool cancel)
			{
				if(this.events != null) this.events.DoProjectBeforeSave(project, saveAsUi, ref cancel);
				Globals.ReleaseComObject(project);
			}

			void IProjectApplicationEvents.ProjectCalculate(object project)
			{
				if(this.events != null) this.events.DoProjectCalculate(project);
				Globals.ReleaseComObject(project);
			}

			#endregion
		}

		/// <summary>
		/// PowerPoint application event sink built on the same cycle as the other sinks. Each
		/// handler forwards to OBDELIXPowerPointAppEvents when one was set at connect time, then
		/// releases the main COM argument.
		/// </summary>
		[ClassInterface(ClassInterfaceType.None)]
		public class PowerPointApplicationEvents_SinkHelper : IPowerPointApplicationEvents,  IDisposable
		{
			private System.Runtime.InteropServices.UCOMIConnectionPoint m_oConnectionPoint;
			private int m_Cookie;

			private OBDELIXAddinModule owner;
			private bool disposed = false;
			/// <summary>
			/// Stays null unless ConnectTo received an OBDELIXPowerPointAppEvents.
			/// </summary>
			private ObroVik.MSO.OBDELIXPowerPointAppEvents events = null;
			public PowerPointApplicationEvents_SinkHelper(OBDELIXAddinModule owner)
			{
				this.m_oConnectionPoint = null;
				this.m_Cookie = 0;
				this.owner = owner;
			}
			/// <summary>
			/// Runs Dispose when the sink is collected without an explicit Dispose.
			/// </summary>
			~PowerPointApplicationEvents_SinkHelper()
			{
				Dispose();
			}
			/// <summary>
			/// Runs its cleanup once: the owner is cleared, the connection is removed, and any
			/// connection point still held is released.
			/// </summary>
			public void Dispose()
			{
				if(!disposed)
				{
					disposed = true;
					owner = null;
					RemoveConnection();
					if(m_oConnectionPoint != null) Globals.ReleaseComObject(m_oConnectionPoint);
				}				
				GC.SuppressFinalize(this);
			}

			internal OBDELIXAddinModule Owner
			{
				get
				{
					return this.owner;
				}
			}
			/// <summary>
			/// Returns false if a cookie is already held, if any step throws, or if
			/// FindConnectionPoint gives no point; otherwise it returns true when Advise produced a
			/// positive cookie.
			/// </summary>
			internal bool ConnectTo(object app, object events)
			{
				if(this.m_Cookie != 0) return false;

				if (events is OBDELIXPowerPointAppEvents)
					this.events = (events as OBDELIXPowerPointAppEvents);
				try
				{
					// Interface ID of the PowerPoint event interface that is requested from the
					// application.
					Guid g = new Guid("914934C2-5A91-11CF-8700-00AA0060263B");
					System.Runtime.InteropServices.UCOMIConnectionPointContainer oConnectionPointContainer = (System.Runtime.InteropServices.UCOMIConnectionPointContainer)app;
					oConnectionPointContainer.FindConnectionPoint(ref g, out m_oConnectionPoint);
					if(m_oConnectionPoint != null)
						m_oConnectionPoint.Advise(this, out m_Cookie);
					oConnectionPointContainer = null;
				}
				catch
				{
				  return false;
				}
				return this.m_Cookie > 0;
			}
			/// <summary>
			/// Unadvise errors are swallowed so that the connection point is still released and the
			/// cookie reset to zero for a later ConnectTo.
			/// </summary>
			internal void RemoveConnection()
			{
				if(this.m_Cookie != 0 && m_oConnectionPoint != null)
				{
					try { m_oConnectionPoint.Unadvise(this.m_Cookie); }
					catch { }
					Globals.ReleaseComObject(m_oConnectionPoint);
					this.m_oConnectionPoint = null;
					this.m_Cookie = 0;
				}
			}

			#region IPowerPointApplicationEvents Members
			/// <summary>
			/// The selection is released after forwarding, so the events object must not keep it
			/// past the call.
			/// </summary>
			void IPowerPointApplicationEvents.WindowSelectionChange(object selection)
			{
				if(this.events != null) this.events.DoWindowSelectionChange(selection);
				Globals.ReleaseComObject(selection);
			}

			void IPowerPointApplicationEvents.WindowBeforeRightClick(object selection, ref bool cancel)
			{
				if(this.events != null) this.events.DoWindowBeforeRightClick(selection, ref cancel);
				Globals.ReleaseComObject(selection);
			}

			void IPowerPointApplicationEvents.WindowBeforeDoubleClick(object selection, ref bool cancel)
			{
				if(this.events != null) this.events.DoWindowBeforeDoubleClick(selection, ref cancel);
				Globals.ReleaseComObject(selection);
			}

			void IPowerPointApplicationEvents.PresentationClose(object presentation)
			{
				if(this.events != null) this.events.DoPresentationClose(presentation);
				Globals.ReleaseComObject(presentation);
			}

			void IPowerPointApplicationEvents.PresentationSave(object presentation)
			{
				if(this.events != null) this.events.DoPresentationSave(presentation);
				Globals.ReleaseComObject(presentation);
			}

			void IPowerPointApplicationEvents.PresentationOpen(object presentation)
			{
				if(this.events != null) this.events.DoPresentationOpen(presentation);
				Globals.ReleaseComObject(presentation);
			}

			void IPowerPointApplicationEvents.NewPresentation(object presentation)
			{
				if(this.events != null) this.events.DoNewPresentation(presentation);
				Globals.ReleaseComObject(presentation);
			}

			void IPowerPointApplicationEvents.PresentationNewSlide(object slide)
			{
				if(this.events != null) this.events.DoPresentationNewSlide(slide);
				Globals.ReleaseComObject(slide);
			}

			/// <summary>
			/// Both the presentation and the window are released once the events object returns.
			/// </summary>
			void IPowerPointApplicationEvents.WindowActivate(object presentation, object documentWindow)
			{
				if(this.events != null) this.events.DoWindowActivate(presentation, documentWindow);
				Globals.ReleaseComObject(presentation);
				Globals.ReleaseComObject(documentWindow);
			}

			void IPowerPointApplicationEvents.WindowDeactivate(object presentation, object documentWindow)
			{
				if(this.events != null) this.events.DoWindowDeactivate(presentation, documentWindow);
				Globals.ReleaseComObject(presentation);
				Globals.ReleaseComObject(documentWindow);
			}

			void IPowerPointApplicationEvents.SlideShowBegin(object slideShowWindow)
			{
				if(this.events != null) this.events.DoSlideShowBegin(slideShowWindow);
				Globals.ReleaseComObject(slideShowWindow);
			}

			void IPowerPointApplicationEvents.SlideShowNextBuild(object slideShowWindow)
			{
				if(this.events != null) this.events.DoSlideShowNextBuild(slideShowWindow);
				Globals.ReleaseComObject(slideShowWindow);
			}

			void IPowerPointApplicationEvents.SlideShowNextSlide(object slideShowWindow)
			{
				if(this.events != null) this.events.DoSlideShowNextSlide(slideShowWindow);
				Globals.ReleaseComObject(slideShowWindow);
			}

			void IPowerPointApplicationEvents.SlideShowEnd(object presentation)
			{
				if(this.events != null) this.events.DoSlideShowEnd(presentation);
				Globals.ReleaseComObject(presentation);
			}

			void IPowerPointApplicationEvents.PresentationPrint(object presentation)
			{
				if(this.events != null) this.events.DoPresentationPrint(presentation);
				Globals.ReleaseComObject(presentation);
			}

			void IPowerPointApplicationEvents.SlideSelectionChanged(object slideRange)
			{
				if(this.events != null) this.events.DoSlideSelectionChanged(slideRange);
				Globals.ReleaseComObject(slideRange);
			}

			void IPowerPointApplicationEvents.ColorSchemeChanged(object slideRange)
			{
				if(this.events != null) this.events.DoColorSchemeChanged(slideRange);
				Globals.ReleaseComObject(slideRange);
			}

			/// <summary>
			/// Any cancel value set by the events object returns to the host, and the presentation
			/// is released after that.
			/// </summary>
			void IPowerPointApplicationEvents.PresentationBeforeSave(object presentation, ref bool cancel)
			{
				if(this.events != null) this.events.DoPresentationBeforeSave(presentation, ref cancel);
				Globals.ReleaseComObject(presentation);
			}

			/// <summary>
			/// Only slideShowWindow is passed to ReleaseComObject; effect is forwarded as it came.
			/// </summary>
			void IPowerPointApplicationEvents.SlideShowNextClick(object slideShowWindow, object effect)
			{
				if(this.events != null) this.events.DoSlideShowNextClick(slideShowWindow, effect);
				Globals.ReleaseComObject(slideShowWindow);
			}

			void IPowerPointApplicationEvents.AfterNewPresentation(object presentation)
			{
				if(this.events != null) this.events.DoAfterNewPresentation(presentation);
				Globals.ReleaseComObject(presentation);
			}

			void IPowerPointApplicationEvents.AfterPresentationOpen(object presentation)
			{
				if(this.events != null) this.events.DoAfterPresentationOpen(presentation);
				Globals.ReleaseComObject(presentation);
			}

			/// <summary>
			/// Only the presentation is released; syncEventType is forwarded as it came.
			/// </summary>
			void IPowerPointApplicationEvents.PresentationSync(object presentation, object syncEventType)
			{
				if(this.events != null) this.events.DoPresentationSync(presentation, syncEventType);
				Globals.ReleaseComObject(presentation);
			}
			#endregion
		}

		[ClassInterface(ClassInterfaceType.None)]
		public partial class VisioApplicationEvents_SinkHelper : IVisioApplicationEvents,  IDisposable
		{
			/// <summary>
			/// Connection point and cookie, with the same meaning as in the other sinks: a nonzero
			/// cookie marks an active advise.
			/// </summary>
			private System.Runtime.InteropServices.UCOMIConnectionPoint m_oConnectionPoint;
			private int m_Cookie;

			private OBDELIXAddinModule owner;
			private bool disposed = false;
			/// <summary>
			/// Stays null unless ConnectTo received an OBDELIXVisioAppEvents.
			/// </summary>
			private ObroVik.MSO.OBDELIXVisioAppEvents events = null;
			public VisioApplicationEvents_SinkHelper(OBDELIXAddinModule owner)
			{
				this.m_oConnectionPoint = null;
				this.m_Cookie = 0;
				this.owner = owner;
			}
			/// <summary>
			/// Runs Dispose when the sink is collected without an explicit Dispose.
			/// </summary>
			~VisioApplicationEvents_SinkHelper()
			{
				Dispose();
			}
			/// <summary>
			/// After the first call, only GC.SuppressFinalize runs.
			/// </summary>
			public void Dispose()
			{
				if(!disposed)
				{
					disposed = true;
					owner = null;
					RemoveConnection();
					if(m_oConnectionPoint != null) Globals.ReleaseComObject(m_oConnectionPoint);
				}				
				GC.SuppressFinalize(this);
			}

			internal OBDELIXAddinModule Owner
			{
				get
				{
					return this.owner;
				}
			}
			/// <summary>
			/// Returns false if a cookie is already held, if any step throws, or if no connection
			/// point is found.
			/// </summary>
			internal bool ConnectTo(object app, object events)
			{
				if(this.m_Cookie != 0) return false;

				if (events is OBDELIXVisioAppEvents)
					this.events = (events as OBDELIXVisioAppEvents);
				try
				{
					// Interface ID of the Visio event interface that is requested from the
					// application's container.
					Guid g = new Guid("000D0B00-0000-0000-C000-000000000046");
					System.Runtime.InteropServices.UCOMIConnectionPointContainer oConnectionPointContainer = (System.Runtime.InteropServices.UCOMIConnectionPointContainer)app;
					oConnectionPointContainer.FindConnectionPoint(ref g, out m_oConnectionPoint);
					if(m_oConnectionPoint != null)
						m_oConnectionPoint.Advise(this, out m_Cookie);
					oConnectionPointContainer = null;
				}
				catch
				{
				  return false;
				}
				return this.m_Cookie > 0;
			}
			/// <summary>
			/// Does nothing without a cookie. Otherwise it unadvises, ignoring errors, releases the
			/// point and resets the cookie so a later ConnectTo can advise again.
			/// </summary>
			internal void RemoveConnection()
			{
				if(this.m_Cookie != 0 && m_oConnectionPoint != null)
				{
					try { m_oConnectionPoint.Unadvise(this.m_Cookie); }
					catch { }
					Globals.ReleaseComObject(m_oConnectionPoint);
					this.m_oConnectionPoint = null;
					this.m_Cookie = 0;
				}
			}

			#region IVisioApplicationEvents Members
			/// <summary>
			/// The application object passed in is released after forwarding, so the events object
			/// holds a reference that is valid only during the call.
			/// </summary>
			void IVisioApplicationEvents.AppActivated(object app)
			{
				if(this.events != null) this.events.DoAppActivated(app);
				Globals.ReleaseComObject(app);
			}

			void IVisioApplicationEvents.AppDeactivated(object app)
			{
				if(this.events != null) this.events.DoAppDeactivated(app);
				Globals.ReleaseComObject(app);
			}

			void IVisioApplicationEvents.AppObjActivated(object app)
			{
				if(this.events != null) this.events.DoAppObjActivated(app);
				Globals.ReleaseComObject(app);
			}

			void IVisioApplicationEvents.AppObjDeactivated(object app)
			{
				if(this.events != null) this.events.DoAppObjDeactivated(app);
				Globals.ReleaseComObject(app);
			}

			void IVisioApplicationEvents.BeforeQuit(object app)
			{
				if(this.events != null) this.events.DoBeforeQuit(app);
				Globals.ReleaseComObject(app);
			}

			void IVisioApplicationEvents.BeforeModal(object app)
			{
				if(this.events != null) this.events.DoBeforeModal(app);
				Globals.ReleaseComObject(app);
			}

			void IVisioApplicationEvents.AfterModal(object app)
			{
				if(this.events != null) this.events.DoAfterModal(app);
				Globals.ReleaseComObject(app);
			}

			/// <summary>
			/// The window is released after forwarding, as in the other Visio handlers.
			/// </summary>
			void IVisioApplicationEvents.WindowOpened(object window)
			{
				if(this.events != null) this.events.DoWindowOpened(window);
				Globals.ReleaseComObject(window);
			}
			#endregion
		}
	}
}
