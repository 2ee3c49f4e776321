/*
 * Forwards COM event callbacks from several Office host applications to a handler object held by
 * each sink. For the MapPoint, Publisher and FrontPage sinks, it also manages the connection-point
 * subscription through which the host reaches them. Each callback checks whether a handler is set
 * and, if so, calls the matching Do-method with the same arguments. It then passes the COM object
 * argument, where there is one, to Globals.ReleaseComObject. Subscription runs in a fixed order:
 * ConnectTo finds the connection point for a fixed interface id, advises the sink and stores the
 * cookie; RemoveConnection unadvises and clears it; Dispose, or the finalizer, runs that teardown
 * once.
 */
using System;
using System.Runtime.InteropServices;
using Extensibility;
using System.Resources;
using System.Windows.Forms;
using stdole;	
using Microsoft.Office.Core;

namespace ObroVik.MSO
{
  /// <summary>
  /// COM-Addin Wrapper module for .NET 2.0
  /// </summary>
	public partial class OBDELIXAddinModule  : System.Configuration.Install.Installer , IDTExtensibility2
	{
		#region Connect_SinkHelper class
		#region VisioApplicationEvents_SinkHelper
    public partial class VisioApplicationEvents_SinkHelper : IVisioApplicationEvents, IDisposable
		{
			/// <summary>
			/// Each Visio callback in this class has the same shape. When the events handler is
			/// null the call is dropped, but the argument is still passed to
			/// Globals.ReleaseComObject, so the release happens whether or not anyone listens. The
			/// release comes after the handler returns, so the handler sees the object first. There
			/// is no try/finally, so if the handler throws, the release line is not reached.
			/// </summary>
			void IVisioApplicationEvents.SelectionChanged(object window)
			{
				if (events != null)
				{
					events.DoSelectionChanged(window);
				}
				Globals.ReleaseComObject(window);
			}

			void IVisioApplicationEvents.BeforeWindowClosed(object window)
			{
				if (events != null)
				{
					events.DoBeforeWindowClosed(window);
				}
				Globals.ReleaseComObject(window);
			}

			void IVisioApplicationEvents.WindowActivated(object window)
			{
				if (events != null)
				{
					events.DoWindowActivated(window);
				}
				Globals.ReleaseComObject(window);
			}

			void IVisioApplicationEvents.BeforeWindowSelDelete(object window)
			{
				if (events != null)
				{
					events.DoBeforeWindowSelDelete(window);
				}
				Globals.ReleaseComObject(window);
			}

			void IVisioApplicationEvents.BeforeWindowPageTurn(object window)
			{
				if (events != null)
				{
					events.DoBeforeWindowPageTurn(window);
				}
				Globals.ReleaseComObject(window);
			}

			void IVisioApplicationEvents.WindowTurnedToPage(object window)
			{
				if (events != null)
				{
					events.DoWindowTurnedToPage(window);
				}
				Globals.ReleaseComObject(window);
			}

			/// <summary>
			/// Document callbacks pass the document object through to the handler unchanged and
			/// then release it, exactly as the window callbacks above do.
			/// </summary>
			void IVisioApplicationEvents.DocumentOpened(object doc)
			{
				if (events != null)
				{
					events.DoDocumentOpened(doc);
				}
				Globals.ReleaseComObject(doc);
			}

			void IVisioApplicationEvents.DocumentCreated(object doc)
			{
				if (events != null)
				{
					events.DoDocumentCreated(doc);
				}
				Globals.ReleaseComObject(doc);
			}

			void IVisioApplicationEvents.DocumentSaved(object doc)
			{
				if (events != null)
				{
					events.DoDocumentSaved(doc);
				}
				Globals.ReleaseComObject(doc);
			}

			void IVisioApplicationEvents.DocumentSavedAs(object doc)
			{
				if (events != null)
				{
					events.DoDocumentSavedAs(doc);
				}
				Globals.ReleaseComObject(doc);
			}

			void IVisioApplicationEvents.DocumentChanged(object doc)
			{
				if (events != null)
				{
					events.DoDocumentChanged(doc);
				}
				Globals.ReleaseComObject(doc);
			}

			void IVisioApplicationEvents.BeforeDocumentClose(object doc)
			{
				if (events != null)
				{
					events.DoBeforeDocumentClose(doc);
				}
				Globals.ReleaseComObject(doc);
			}

			void IVisioApplicationEvents.StyleAdded(object style)
			{
				if (events != null)
				{
					events.DoStyleAdded(style);
				}
				Globals.ReleaseComObject(style);
			}

			void IVisioApplicationEvents.StyleChanged(object style)
			{
				if (events != null)
				{
					events.DoStyleChanged(style);
				}
				Globals.ReleaseComObject(style);
			}

			void IVisioApplicationEvents.BeforeStyleDelete(object style)
			{
				if (events != null)
				{
					events.DoBeforeStyleDelete(style);
				}
				Globals.ReleaseComObject(style);
			}

			void IVisioApplicationEvents.MasterAdded(object master)
			{
				if (events != null)
				{
					events.DoMasterAdded(master);
				}
				Globals.ReleaseComObject(master);
			}

			void IVisioApplicationEvents.MasterChanged(object master)
			{
				if (events != null)
				{
					events.DoMasterChanged(master);
				}
				Globals.ReleaseComObject(master);
			}

			void IVisioApplicationEvents.BeforeMasterDelete(object master)
			{
				if (events != null)
				{
					events.DoBeforeMasterDelete(master);
				}
				Globals.ReleaseComObject(master);
			}

			void IVisioApplicationEvents.PageAdded(object page)
			{
				if (events != null)
				{
					events.DoPageAdded(page);
				}
				Globals.ReleaseComObject(page);
			}

			void IVisioApplicationEvents.PageChanged(object page)
			{
				if (events != null)
				{
					events.DoPageChanged(page);
				}
				Globals.ReleaseComObject(page);
			}

			void IVisioApplicationEvents.BeforePageDelete(object page)
			{
				if (events != null)
				{
					events.DoBeforePageDelete(page);
				}
				Globals.ReleaseComObject(page);
			}

			/// <summary>
			/// Shape, selection and cell callbacks follow the same pattern; the object handed to
			/// the handler is the one released on the line after the dispatch.
			/// </summary>
			void IVisioApplicationEvents.ShapeAdded(object shape)
			{
				if (events != null)
				{
					events.DoShapeAdded(shape);
				}
				Globals.ReleaseComObject(shape);
			}

			void IVisioApplicationEvents.BeforeSelectionDelete(object selection)
			{
				if (events != null)
				{
					events.DoBeforeSelectionDelete(selection);
				}
				Globals.ReleaseComObject(selection);
			}

			void IVisioApplicationEvents.ShapeChanged(object shape)
			{
				if (events != null)
				{
					events.DoShapeChanged(shape);
				}
				Globals.ReleaseComObject(shape);
			}

			void IVisioApplicationEvents.SelectionAdded(object selection)
			{
				if (events != null)
				{
					events.DoSelectionAdded(selection);
				}
				Globals.ReleaseComObject(selection);
			}

			void IVisioApplicationEvents.BeforeShapeDelete(object shape)
			{
				if (events != null)
				{
					events.DoBeforeShapeDelete(shape);
				}
				Globals.ReleaseComObject(shape);
			}

			void IVisioApplicationEvents.TextChanged(object shape)
			{
				if (events != null)
				{
					events.DoTextChanged(shape);
				}
				Globals.ReleaseComObject(shape);
			}

			void IVisioApplicationEvents.CellChanged(object cell)
			{
				if (events != null)
				{
					events.DoCellChanged(cell);
				}
				Globals.ReleaseComObject(cell);
			}

			/// <summary>
			/// Only the app object is released here; sequenceNum and contextString are plain values
			/// forwarded to the handler unchanged.
			/// </summary>
			void IVisioApplicationEvents.MarkerEvent(object app, long sequenceNum, string contextString)
			{
				if (events != null)
				{
					events.DoMarkerEvent(app, sequenceNum, contextString);
				}
				Globals.ReleaseComObject(app);
			}

			void IVisioApplicationEvents.NoEventsPending(object app)
			{
				if (events != null)
				{
					events.DoNoEventsPending(app);
				}
				Globals.ReleaseComObject(app);
			}

			void IVisioApplicationEvents.VisioIsIdle(object app)
			{
				if (events != null)
				{
					events.DoVisioIsIdle(app);
				}
				Globals.ReleaseComObject(app);
			}

			void IVisioApplicationEvents.MustFlushScopeBeginning(object app)
			{
				if (events != null)
				{
					events.DoMustFlushScopeBeginning(app);
				}
				Globals.ReleaseComObject(app);
			}

			void IVisioApplicationEvents.MustFlushScopeEnded(object app)
			{
				if (events != null)
				{
					events.DoMustFlushScopeEnded(app);
				}
				Globals.ReleaseComObject(app);
			}

			void IVisioApplicationEvents.RunModeEntered(object doc)
			{
				if (events != null)
				{
					events.DoRunModeEntered(doc);
				}
				Globals.ReleaseComObject(doc);
			}

			void IVisioApplicationEvents.DesignModeEntered(object doc)
			{
				if (events != null)
				{
					events.DoDesignModeEntered(doc);
				}
				Globals.ReleaseComObject(doc);
			}

			void IVisioApplicationEvents.BeforeDocumentSave(object doc)
			{
				if (events != null)
				{
					events.DoBeforeDocumentSave(doc);
				}
				Globals.ReleaseComObject(doc);
			}

			void IVisioApplicationEvents.BeforeDocumentSaveAs(object doc)
			{
				if (events != null)
				{
					events.DoBeforeDocumentSaveAs(doc);
				}
				Globals.ReleaseComObject(doc);
			}

			void IVisioApplicationEvents.FormulaChanged(object cell)
			{
				if (events != null)
				{
					events.DoFormulaChanged(cell);
				}
				Globals.ReleaseComObject(cell);
			}

			void IVisioApplicationEvents.ConnectionsAdded(object connects)
			{
				if (events != null)
				{
					events.DoConnectionsAdded(connects);
				}
				Globals.ReleaseComObject(connects);
			}

			void IVisioApplicationEvents.ConnectionsDeleted(object connects)
			{
				if (events != null)
				{
					events.DoConnectionsDeleted(connects);
				}
				Globals.ReleaseComObject(connects);
			}

			/// <summary>
			/// The scope id and description are forwarded as received and are not released; app is
			/// the only argument that goes to Globals.ReleaseComObject.
			/// </summary>
			void IVisioApplicationEvents.EnterScope(object app, long nScopeID, string bstrDescription)
			{
				if (events != null)
				{
					events.DoEnterScope(app, nScopeID, bstrDescription);
				}
				Globals.ReleaseComObject(app);
			}

			/// <summary>
			/// bErrOrCancelled is passed by value, so the handler can read it but cannot change
			/// anything the host sees through it.
			/// </summary>
			void IVisioApplicationEvents.ExitScope(object app, long nScopeID, string bstrDescription, bool bErrOrCancelled)
			{
				if (events != null)
				{
					events.DoExitScope(app, nScopeID, bstrDescription, bErrOrCancelled);
				}
				Globals.ReleaseComObject(app);
			}

			/// <summary>
			/// lpboolRet is passed by ref to DoQueryCancelQuit, so whatever the handler writes
			/// becomes the value returned to Visio. With no handler set, it keeps the value Visio
			/// passed in. The app object is released only after the answer has been written.
			/// </summary>
			void IVisioApplicationEvents.QueryCancelQuit(object app, ref bool lpboolRet)
			{
				if (events != null)
				{
					events.DoQueryCancelQuit(app, ref lpboolRet);
				}
				Globals.ReleaseComObject(app);
			}

			void IVisioApplicationEvents.QuitCanceled(object app)
			{
				if (events != null)
				{
					events.DoQuitCanceled(app);
				}
				Globals.ReleaseComObject(app);
			}

			void IVisioApplicationEvents.WindowChanged(object window)
			{
				if (events != null)
				{
					events.DoWindowChanged(window);
				}
				Globals.ReleaseComObject(window);
			}

			void IVisioApplicationEvents.ViewChanged(object window)
			{
				if (events != null)
				{
					events.DoViewChanged(window);
				}
				Globals.ReleaseComObject(window);
			}

			/// <summary>
			/// Same ref pass-through as QueryCancelQuit; each QueryCancel callback below works this
			/// way, with the object released after the handler has set lpboolRet.
			/// </summary>
			void IVisioApplicationEvents.QueryCancelWindowClose(object window,ref bool lpboolRet)
			{
				if (events != null)
				{
					events.DoQueryCancelWindowClose(window,ref lpboolRet);
				}
				Globals.ReleaseComObject(window);
			}

			/// <summary>
			/// The ...Canceled callbacks that pair with the QueryCancel ones take only the object
			/// and return nothing, so they simply forward and release.
			/// </summary>
			void IVisioApplicationEvents.WindowCloseCanceled(object window)
			{
				if (events != null)
				{
					events.DoWindowCloseCanceled(window);
				}
				Globals.ReleaseComObject(window);
			}

			void IVisioApplicationEvents.QueryCancelDocumentClose(object doc, ref bool lpboolRet)
			{
				if (events != null)
				{
					events.DoQueryCancelDocumentClose(doc,ref lpboolRet);
				}
				Globals.ReleaseComObject(doc);
			}

			void IVisioApplicationEvents.DocumentCloseCanceled(object doc)
			{
				if (events != null)
				{
					events.DoDocumentCloseCanceled(doc);
				}
				Globals.ReleaseComObject(doc);
			}

			void IVisioApplicationEvents.QueryCancelStyleDelete(object style,ref bool lpboolRet)
			{
				if (events != null)
				{
					events.DoQueryCancelStyleDelete(style,ref lpboolRet);
				}
				Globals.ReleaseComObject(style);
			}

			void IVisioApplicationEvents.StyleDeleteCanceled(object style)
			{
				if (events != null)
				{
					events.DoStyleDeleteCanceled(style);
				}
				Globals.ReleaseComObject(style);
			}

			void IVisioApplicationEvents.QueryCancelMasterDelete(object master,ref bool lpboolRet)
			{
				if (events != null)
				{
					events.DoQueryCancelMasterDelete(master,ref lpboolRet);
				}
				Globals.ReleaseComObject(master);
			}

			void IVisioApplicationEvents.MasterDeleteCanceled(object master)
			{
				if (events != null)
				{
					events.DoMasterDeleteCanceled(master);
				}
				Globals.ReleaseComObject(master);
			}

			void IVisioApplicationEvents.QueryCancelPageDelete(object page,ref bool lpboolRet)
			{
				if (events != null)
				{
					events.DoQueryCancelPageDelete(page,ref lpboolRet);
				}
				Globals.ReleaseComObject(page);
			}

			void IVisioApplicationEvents.PageDeleteCanceled(object page)
			{
				if (events != null)
				{
					events.DoPageDeleteCanceled(page);
				}
				Globals.ReleaseComObject(page);
			}

			void IVisioApplicationEvents.ShapeParentChanged(object shape)
			{
				if (events != null)
				{
					events.DoShapeParentChanged(shape);
				}
				Globals.ReleaseComObject(shape);
			}

			void IVisioApplicationEvents.BeforeShapeTextEdit(object shape)
			{
				if (events != null)
				{
					events.DoBeforeShapeTextEdit(shape);
				}
				Globals.ReleaseComObject(shape);
			}

			void IVisioApplicationEvents.ShapeExitedTextEdit(object shape)
			{
				if (events != null)
				{
					events.DoShapeExitedTextEdit(shape);
				}
				Globals.ReleaseComObject(shape);
			}

			/// <summary>
			/// Selection queries use the same pass-through: a handler that sets lpboolRet changes
			/// the answer Visio receives, and an absent handler leaves it untouched.
			/// </summary>
			void IVisioApplicationEvents.QueryCancelSelectionDelete(object selection,ref bool lpboolRet)
			{
				if (events != null)
				{
					events.DoQueryCancelSelectionDelete(selection,ref lpboolRet);
				}
				Globals.ReleaseComObject(selection);
			}

			void IVisioApplicationEvents.SelectionDeleteCanceled(object selection)
			{
				if (events != null)
				{
					events.DoSelectionDeleteCanceled(selection);
				}
				Globals.ReleaseComObject(selection);
			}

			void IVisioApplicationEvents.QueryCancelUngroup(object selection,ref bool lpboolRet)
			{
				if (events != null)
				{
					events.DoQueryCancelUngroup(selection,ref lpboolRet);
				}
				Globals.ReleaseComObject(selection);
			}

			void IVisioApplicationEvents.UngroupCanceled(object selection)
			{
				if (events != null)
				{
					events.DoUngroupCanceled(selection);
				}
				Globals.ReleaseComObject(selection);
			}

			void IVisioApplicationEvents.QueryCancelConvertToGroup(object selection,ref bool lpboolRet)
			{
				if (events != null)
				{
					events.DoQueryCancelConvertToGroup(selection,ref lpboolRet);
				}
				Globals.ReleaseComObject(selection);
			}

			void IVisioApplicationEvents.ConvertToGroupCanceled(object selection)
			{
				if (events != null)
				{
					events.DoConvertToGroupCanceled(selection);
				}
				Globals.ReleaseComObject(selection);
			}

			void IVisioApplicationEvents.QueryCancelSuspend(object app,ref bool lpboolRet)
			{
				if (events != null)
				{
					events.DoQueryCancelSuspend(app,ref lpboolRet);
				}
				Globals.ReleaseComObject(app);
			}

			void IVisioApplicationEvents.SuspendCanceled(object app)
			{
				if (events != null)
				{
					events.DoSuspendCanceled(app);
				}
				Globals.ReleaseComObject(app);
			}

			void IVisioApplicationEvents.BeforeSuspend(object app)
			{
				if (events != null)
				{
					events.DoBeforeSuspend(app);
				}
				Globals.ReleaseComObject(app);
			}

			void IVisioApplicationEvents.AfterResume(object app)
			{
				if (events != null)
				{
					events.DoAfterResume(app);
				}
				Globals.ReleaseComObject(app);
			}

			/// <summary>
			/// msg is released like the other object arguments, after the handler has had the
			/// chance to set lpboolRet; with no handler, lpboolRet is left as the host passed it.
			/// </summary>
			void IVisioApplicationEvents.OnKeystrokeMessageForAddon(object msg,ref bool lpboolRet)
			{
				if (events != null)
				{
					events.DoOnKeystrokeMessageForAddon(msg,ref lpboolRet);
				}
				Globals.ReleaseComObject(msg);
			}
		}
		#endregion
		#region MapPointApplicationEvents_SinkHelper
		/// <summary>
		/// ClassInterfaceType.None stops COM interop from generating a class interface, so COM
		/// callers reach this sink only through the interfaces it implements.
		/// </summary>
		[ClassInterface(ClassInterfaceType.None)]
		public class MapPointApplicationEvents_SinkHelper: IMapPointApplicationEvents , IDisposable
		{
			#region IMapPointApplicationEvents Members

			/// <summary>
			/// Set on the first Dispose call and never cleared, so the teardown inside Dispose runs
			/// at most once per instance.
			/// </summary>
			private bool disposed = false;

			/// <summary>
			/// Connection point found on the host during ConnectTo; RemoveConnection sets it back
			/// to null once it has unadvised.
			/// </summary>
			private System.Runtime.InteropServices.UCOMIConnectionPoint m_oConnectionPoint;
			/// <summary>
			/// Zero means not advised. ConnectTo refuses to advise again while this is non-zero,
			/// and RemoveConnection resets it to zero.
			/// </summary>
			private int m_Cookie;

			/// <summary>
			/// Handler that receives forwarded callbacks; it stays null until ConnectTo is given an
			/// OBDELIXMapPointAppEvents, and while it is null every callback does nothing.
			/// </summary>
			private OBDELIXMapPointAppEvents events = null;
			private OBDELIXAddinModule owner = null;


			/// <summary>
			/// Starts the sink unadvised, with no connection point and a zero cookie, so the first
			/// ConnectTo call goes ahead.
			/// </summary>
			public MapPointApplicationEvents_SinkHelper(OBDELIXAddinModule owner)
			{
				m_oConnectionPoint = null;
				m_Cookie = 0;
				this.owner = owner;
			}
			/// <summary>
			/// Runs the same teardown as an explicit Dispose when the sink is collected without
			/// one.
			/// </summary>
			~MapPointApplicationEvents_SinkHelper()
			{
				this.Dispose();
			}
			/// <summary>
			/// The disposed flag makes repeated calls harmless: only the first call clears the
			/// owner, unadvises the sink and releases the connection point. SuppressFinalize runs
			/// on every call, so once disposed, the finalizer never runs again.
			/// </summary>
			public void Dispose()
			{
				if (!this.disposed)
				{	
					this.disposed = true;
					this.owner = null;
					// When a cookie was held, RemoveConnection has already released the connection
					// point and set the field to null, so the check below is then false.
					RemoveConnection();
		
					// The point is still non-null here only when no cookie was held, for example
					// when FindConnectionPoint found a point but Advise threw. This branch
					// releases that point instead.
					if (m_oConnectionPoint != null) 
					{
						Globals.ReleaseComObject(m_oConnectionPoint);	
					}
				}
				System.GC.SuppressFinalize(this);
			}

			/// <summary>
			/// Returns false without changing anything if a cookie is already held, so a sink is
			/// advised at most once until RemoveConnection resets the cookie. If events is not a
			/// OBDELIXMapPointAppEvents, the handler field keeps its earlier value, and every
			/// callback is then ignored unless a handler was set before.
			/// </summary>
			internal bool ConnectTo(Object app, object events)
			{
				if (m_Cookie != 0) 
				{
					return false;
				}
				// The handler is assigned before the subscription is attempted, so it stays set
				// even when the code below fails and ConnectTo returns false.
				if (events is OBDELIXMapPointAppEvents)
					this.events = events as OBDELIXMapPointAppEvents;
				try
				{
					// Interface id passed to FindConnectionPoint; the connection point found for
					// it is the one this sink advises itself on.
					System.Guid uuid = new System.Guid("91848759-5033-4956-8E9C-B840F11C6045");
					// This is a direct cast. If app does not implement
					// UCOMIConnectionPointContainer, it throws InvalidCastException, which the
					// catch turns into a false return.
					System.Runtime.InteropServices.UCOMIConnectionPointContainer oConnectionPointContainer = (System.Runtime.InteropServices.UCOMIConnectionPointContainer)app;
					// The out argument writes straight into the field, so a point found here is
					// kept even if Advise then fails; Dispose releases it in that case.
					oConnectionPointContainer.FindConnectionPoint(ref uuid,out m_oConnectionPoint);
					if (m_oConnectionPoint != null)
					{
						// Advise registers this object with the host and writes the cookie that
						// RemoveConnection later needs for Unadvise.
						m_oConnectionPoint.Advise(this,out m_Cookie);
					}
					oConnectionPointContainer = null;
				}
				catch{return false;}
				// Success is judged by the cookie alone. Example: FindConnectionPoint gives null,
				// so Advise is skipped, the cookie stays 0, and the call returns false.
				return m_Cookie > 0;
			}
			/// <summary>
			/// Does nothing unless both a cookie and a connection point are held, so calling it
			/// twice, or before ConnectTo, has no effect.
			/// </summary>
			internal void RemoveConnection()
			{
				if (m_Cookie != 0 && m_oConnectionPoint != null) 
				{
					// Unadvise errors are swallowed so that the release and the field reset below
					// still run.
					try{m_oConnectionPoint.Unadvise(m_Cookie);}catch{}
					Globals.ReleaseComObject(m_oConnectionPoint);
					m_oConnectionPoint = null;
					// Resetting the cookie to zero lets a later ConnectTo advise again.
					m_Cookie = 0;
				}
			}

			/// <summary>
			/// MapPoint callbacks carry no COM object arguments, so unlike the Visio ones they
			/// release nothing; with no handler set they do nothing at all.
			/// </summary>
			void IMapPointApplicationEvents.New()
			{
				if (events != null)
				{
					events.DoNew();
				}
			}

			void IMapPointApplicationEvents.Open()
			{
				if (events != null)
				{
					events.DoOpen();
				}
			}

			void IMapPointApplicationEvents.Quit()
			{
				if (events != null)
				{
					events.DoQuit();
				}
			}

			/// <summary>
			/// saveAsUI is passed by value and only cancel goes back by ref. The handler's value
			/// for cancel becomes the answer to the host, and with no handler it keeps the incoming
			/// value.
			/// </summary>
			void IMapPointApplicationEvents.BeforeSave(bool saveAsUI, ref bool cancel)
			{
				if (events != null)
				{
					events.DoBeforeSave(saveAsUI, ref cancel);
				}
			}

			/// <summary>
			/// cancel is the only argument, and it is passed by ref, so the handler can change what
			/// the host reads back once this call returns.
			/// </summary>
			void IMapPointApplicationEvents.BeforeClose(ref bool cancel)
			{
				if (events != null)
				{
					events.DoBeforeClose(ref cancel);
				}
			}
			#endregion
		}
		#endregion
		#region PublisherApplicationEvents_SinkHelper
		/// <summary>
		/// Same attribute as on the MapPoint sink: COM sees only the implemented interfaces.
		/// </summary>
		[ClassInterface(ClassInterfaceType.None)]
		public class PublisherApplicationEvents_SinkHelper: IPublisherApplicationEvents , IDisposable
		{
			#region IPublisherApplicationEvents Members

			/// <summary>
			/// Guards the one-time teardown in Dispose, as in the MapPoint sink.
			/// </summary>
			private bool disposed = false;

			private System.Runtime.InteropServices.UCOMIConnectionPoint m_oConnectionPoint;
			private int m_Cookie;

			/// <summary>
			/// Null until ConnectTo receives an OBDELIXPublisherAppEvents; every callback checks it
			/// before dispatching.
			/// </summary>
			private OBDELIXPublisherAppEvents events = null;
			private OBDELIXAddinModule owner = null;


			/// <summary>
			/// Starts unadvised with a zero cookie, so ConnectTo is allowed to proceed.
			/// </summary>
			public PublisherApplicationEvents_SinkHelper(OBDELIXAddinModule owner)
			{
				m_oConnectionPoint = null;
				m_Cookie = 0;
				this.owner = owner;
			}
			~PublisherApplicationEvents_SinkHelper()
			{
				this.Dispose();
			}
			/// <summary>
			/// Uses the same one-time teardown as the MapPoint sink. RemoveConnection unadvises,
			/// and a connection point left without a cookie is released on the line below it.
			/// </summary>
			public void Dispose()
			{
				if (!this.disposed)
				{	
					this.disposed = true;
					this.owner = null;
					RemoveConnection();
		
					if (m_oConnectionPoint != null) 
					{
						Globals.ReleaseComObject(m_oConnectionPoint);	
					}
				}
				System.GC.SuppressFinalize(this);
			}

			/// <summary>
			/// Refuses to advise twice while a cookie is held. The handler is assigned before the
			/// try, and a false return covers both a thrown exception and a missing connection
			/// point.
			/// </summary>
			internal bool ConnectTo(Object app, object events)
			{
				if (m_Cookie != 0) 
				{
					return false;
				}
				if (events is OBDELIXPublisherAppEvents)
					this.events = events as OBDELIXPublisherAppEvents;
				try
				{
					// Interface id passed to FindConnectionPoint. Apart from the handler type,
					// this id is the only thing that differs between the three ConnectTo methods.
					System.Guid uuid = new System.Guid("00021240-0000-0000-C000-000000000046");
					System.Runtime.InteropServices.UCOMIConnectionPointContainer oConnectionPointContainer = (System.Runtime.InteropServices.UCOMIConnectionPointContainer)app;
					oConnectionPointContainer.FindConnectionPoint(ref uuid,out m_oConnectionPoint);
					if (m_oConnectionPoint != null)
					{
						m_oConnectionPoint.Advise(this,out m_Cookie);
					}
					oConnectionPointContainer = null;
				}
				catch{return false;}
				return m_Cookie > 0;
			}
			/// <summary>
			/// Unadvise failures are ignored, and the cookie is reset to zero afterwards, so
			/// ConnectTo may subscribe again.
			/// </summary>
			internal void RemoveConnection()
			{
				if (m_Cookie != 0 && m_oConnectionPoint != null) 
				{
					try{m_oConnectionPoint.Unadvise(m_Cookie);}catch{}
					Globals.ReleaseComObject(m_oConnectionPoint);
					m_oConnectionPoint = null;
					m_Cookie = 0;
				}
			}

			/// <summary>
			/// Publisher callbacks follow the Visio pattern: forward when a handler is set, then
			/// release the object argument even when no handler is present.
			/// </summary>
			void IPublisherApplicationEvents.WindowActivate(object window)
			{
				if (events != null)
				{
					events.DoWindowActivate(window);
				}
				Globals.ReleaseComObject(window);
			}

			void IPublisherApplicationEvents.WindowDeactivate(object window)
			{
				if (events != null)
				{
					events.DoWindowDeactivate(window);
				}
				Globals.ReleaseComObject(window);
			}

			void IPublisherApplicationEvents.WindowPageChange(object view)
			{
				if (events != null)
				{
					events.DoWindowPageChange(view);
				}
				Globals.ReleaseComObject(view);
			}

			/// <summary>
			/// Quit has no object argument, so there is nothing to release after the dispatch.
			/// </summary>
			void IPublisherApplicationEvents.Quit()
			{
				if (events != null)
				{
					events.DoQuit();
				}
			}

			void IPublisherApplicationEvents.NewDocument(object document)
			{
				if (events != null)
				{
					events.DoNewDocument(document);
				}
				Globals.ReleaseComObject(document);
			}

			void IPublisherApplicationEvents.DocumentOpen(object document)
			{
				if (events != null)
				{
					events.DoDocumentOpen(document);
				}
				Globals.ReleaseComObject(document);
			}

			/// <summary>
			/// cancel is passed by ref, so the handler's value reaches Publisher. The document is
			/// released after that value has been set.
			/// </summary>
			void IPublisherApplicationEvents.DocumentBeforeClose(object document, ref bool cancel)
			{
				if (events != null)
				{
					events.DoDocumentBeforeClose(document, ref cancel);
				}
				Globals.ReleaseComObject(document);
			}

			void IPublisherApplicationEvents.MailMergeAfterMerge(object document)
			{
				if (events != null)
				{
					events.DoMailMergeAfterMerge(document);
				}
				Globals.ReleaseComObject(document);
			}

			void IPublisherApplicationEvents.MailMergeAfterRecordMerge(object document)
			{
				if (events != null)
				{
					events.DoMailMergeAfterRecordMerge(document);
				}
				Globals.ReleaseComObject(document);
			}

			/// <summary>
			/// startRecord and endRecord are forwarded by value; cancel is the only value the
			/// handler can send back.
			/// </summary>
			void IPublisherApplicationEvents.MailMergeBeforeMerge(object document, long startRecord, long endRecord, ref bool cancel)
			{
				if (events != null)
				{
					events.DoMailMergeBeforeMerge(document, startRecord, endRecord, ref cancel);
				}
				Globals.ReleaseComObject(document);
			}

			void IPublisherApplicationEvents.MailMergeBeforeRecordMerge(object document, ref bool cancel)
			{
				if (events != null)
				{
					events.DoMailMergeBeforeRecordMerge(document, ref cancel);
				}
				Globals.ReleaseComObject(document);
			}

			void IPublisherApplicationEvents.MailMergeDataSourceLoad(object document)
			{
				if (events != null)
				{
					events.DoMailMergeDataSourceLoad(document);
				}
				Globals.ReleaseComObject(document);
			}

			void IPublisherApplicationEvents.MailMergeWizardSendToCustom(object document)
			{
				if (events != null)
				{
					events.DoMailMergeWizardSendToCustom(document);
				}
				Globals.ReleaseComObject(document);
			}

			/// <summary>
			/// fromState is a plain int forwarded unchanged; only the document goes to
			/// Globals.ReleaseComObject.
			/// </summary>
			void IPublisherApplicationEvents.MailMergeWizardStateChange(object document, int fromState)
			{
				if (events != null)
				{
					events.DoMailMergeWizardStateChange(document, fromState);
				}
				Globals.ReleaseComObject(document);
			}

			/// <summary>
			/// handled is the one by-ref result here; with no handler set, it keeps the value the
			/// host passed.
			/// </summary>
			void IPublisherApplicationEvents.MailMergeDataSourceValidate(object document, ref bool handled)
			{
				if (events != null)
				{
					events.DoMailMergeDataSourceValidate(document, ref handled);
				}
				Globals.ReleaseComObject(document);
			}
			#endregion
		}
		#endregion
		#region FrontPageApplicationEvents_SinkHelper
		[ClassInterface(ClassInterfaceType.None)]
		public partial class FrontPageApplicationEvents_SinkHelper: IFrontPageApplicationEvents, IDisposable
		{
			#region IFrontPageApplicationEvents Members
			/// <summary>
			/// Guards Dispose so that its teardown runs only once per sink.
			/// </summary>
			private bool disposed = false;

			private System.Runtime.InteropServices.UCOMIConnectionPoint m_oConnectionPoint;
			/// <summary>
			/// Zero while unadvised; a non-zero value makes ConnectTo return false without touching
			/// the subscription.
			/// </summary>
			private int m_Cookie;

			/// <summary>
			/// Null until ConnectTo receives an OBDELIXFrontPageAppEvents; callbacks then only
			/// release their object arguments.
			/// </summary>
			private OBDELIXFrontPageAppEvents events = null;
			private OBDELIXAddinModule owner = null;


			/// <summary>
			/// Starts unadvised, with no connection point and a zero cookie.
			/// </summary>
			public FrontPageApplicationEvents_SinkHelper(OBDELIXAddinModule owner)
			{
				m_oConnectionPoint = null;
				m_Cookie = 0;
				this.owner = owner;
			}
			~FrontPageApplicationEvents_SinkHelper()
			{
				this.Dispose();
			}
			/// <summary>
			/// The flag makes later calls, including the one from the finalizer, skip the teardown
			/// and only suppress finalization again.
			/// </summary>
			public void Dispose()
			{
				if (!this.disposed)
				{	
					this.disposed = true;
					this.owner = null;
					RemoveConnection();
		
					if (m_oConnectionPoint != null) 
					{
						Globals.ReleaseComObject(m_oConnectionPoint);	
					}
				}
				System.GC.SuppressFinalize(this);
			}

			/// <summary>
			/// Works the same way as the other ConnectTo methods: the cookie blocks a second
			/// advise, the handler is set first, and any exception yields false.
			/// </summary>
			internal bool ConnectTo(Object app, object events)
			{
				if (m_Cookie != 0) 
				{
					return false;
				}
				if (events is OBDELIXFrontPageAppEvents)
					this.events = events as OBDELIXFrontPageAppEvents;
				try
				{
					// Interface id passed to FindConnectionPoint for this sink's connection point.
					System.Guid uuid = new System.Guid("F5D15700-E9D8-11D1-B0DF-00C04FA30A8B");
					System.Runtime.InteropServices.UCOMIConnectionPointContainer oConnectionPointContainer = (System.Runtime.InteropServices.UCOMIConnectionPointContainer)app;
					oConnectionPointContainer.FindConnectionPoint(ref uuid,out m_oConnectionPoint);
					if (m_oConnectionPoint != null)
					{
						m_oConnectionPoint.Advise(this,out m_Cookie);
					}
					oConnectionPointContainer = null;
				}
				catch{return false;}
				return m_Cookie > 0;
			}
			/// <summary>
			/// Needs both a cookie and a connection point; otherwise it returns without unadvising.
			/// </summary>
			internal void RemoveConnection()
			{
				if (m_Cookie != 0 && m_oConnectionPoint != null) 
				{
					try{m_oConnectionPoint.Unadvise(m_Cookie);}catch{}
					Globals.ReleaseComObject(m_oConnectionPoint);
					m_oConnectionPoint = null;
					m_Cookie = 0;
				}
			}

			/// <summary>
			/// FrontPage callbacks pass the web or page window object to the handler and then
			/// release it, whether or not a handler is set.
			/// </summary>
			void IFrontPageApplicationEvents.OnWebNew(object web)
			{
				if (events != null)
				{
					events.DoOnWebNew(web);
				}
				Globals.ReleaseComObject(web);
			}

			void IFrontPageApplicationEvents.OnWebOpen(object web)
			{
				if (events != null)
				{
					events.DoOnWebOpen(web);
				}
				Globals.ReleaseComObject(web);
			}

			/// <summary>
			/// cancel is passed by ref, so a handler that sets it changes the answer the host reads
			/// back after this returns.
			/// </summary>
			void IFrontPageApplicationEvents.OnWebClose(object web, ref bool cancel)
			{
				if (events != null)
				{
					events.DoOnWebClose(web, ref cancel);
				}
				Globals.ReleaseComObject(web);
			}

			/// <summary>
			/// destination is a plain string and is not released; only web goes to
			/// Globals.ReleaseComObject.
			/// </summary>
			void IFrontPageApplicationEvents.OnBeforeWebPublish(object web, string destination, ref bool cancel)
			{
				if (events != null)
				{
					events.DoOnBeforeWebPublish(web, destination, ref cancel);
				}
				Globals.ReleaseComObject(web);
			}

			/// <summary>
			/// success is by ref, so the handler can both read the host's value and change it.
			/// </summary>
			void IFrontPageApplicationEvents.OnAfterWebPublish(object web, ref bool success)
			{
				if (events != null)
				{
					events.DoOnAfterWebPublish(web, ref success);
				}
				Globals.ReleaseComObject(web);
			}

			void IFrontPageApplicationEvents.OnPageNew(object pageWindow)
			{
				if (events != null)
				{
					events.DoOnPageNew(pageWindow);
				}
				Globals.ReleaseComObject(pageWindow);
			}

			void IFrontPageApplicationEvents.OnPageOpen(object pageWindow)
			{
				if (events != null)
				{
					events.DoOnPageOpen(pageWindow);
				}
				Globals.ReleaseComObject(pageWindow);
			}

			void IFrontPageApplicationEvents.OnPageClose(object pageWindow, ref bool cancel)
			{
				if (events != null)
				{
					events.DoOnPageClose(pageWindow, ref cancel);
				}
				Globals.ReleaseComObject(pageWindow);
			}

			/// <summary>
			/// Both saveAsUI and cancel are by ref here, unlike MapPoint's BeforeSave where
			/// saveAsUI is by value; the host sees whatever the handler leaves in either.
			/// </summary>
			void IFrontPageApplicationEvents.OnBeforePageSave(object pageWindow, ref bool saveAsUI, ref bool cancel)
			{
				if (events != null)
				{
					events.DoOnBeforePageSave(pageWindow, ref saveAsUI, ref cancel);
				}
				Globals.ReleaseComObject(pageWindow);
			}

			/// <summary>
			/// success goes back by ref, and pageWindow is released after the handler returns,
			/// matching OnAfterWebPublish.
			/// </summary>
			void IFrontPageApplicationEvents.OnAfterPageSave(object pageWindow, ref bool success)
			{
				if (events != null)
				{
					events.DoOnAfterPageSave(pageWindow, ref success);
				}
				Globals.ReleaseComObject(pageWindow);
			}
			#endregion
		}
		#endregion
		#endregion

	}
}
