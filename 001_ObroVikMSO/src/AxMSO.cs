using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.InteropServices;

namespace ObroVik.MSO {
	/// <summary>
	/// This component class handles &lt;b&gt;Excel 9.0&lt;/b&gt; events.
	/// </summary>
	[ToolboxItem(false)]
	[DesignTimeVisible(true), ToolboxBitmap(typeof(OBDELIXExcelAppEvents), "Excel.bmp")]
	[ComVisible(false)]
	public class OBDELIXExcelAppEvents : OBDELIXBaseAppEvents {
		/// <summary>
		/// Principal constructor of the <see cref="ObroVik.MSO.OBDELIXExcelAppEvents"/> class.
		/// </summary>
		/// <param name="container">Parent component.</param>
		public OBDELIXExcelAppEvents(System.ComponentModel.IContainer container) {
			///<summary>
			///Required for Windows.Forms Class Composition Designer support
			///</summary>
			container.Add(this);
			// With the container overload, the container owns this component and disposes it when
			// the container itself is disposed.
			InitializeComponent();
		}
		/// <summary>
		/// Default constructor of the <see cref="ObroVik.MSO.OBDELIXExcelAppEvents"/> class.
		/// </summary>
		public OBDELIXExcelAppEvents() {
			///<summary>
			///Required for Windows.Forms Class Composition Designer support
			///</summary>
			InitializeComponent(); 
		}

		#region OBDELIXEvents
		/// <summary>
		/// Occurs when a new workbook is created.
		/// </summary>
		[Category("Application")]
		public event OBDELIXHostActiveObject_EventHandler NewWorkbook;
		/// <summary>
		/// Occurs when the selection changes on any worksheet.
		/// </summary>
		[Category("Application")]
		public event OBDELIXWordSheet_EventHandler SheetSelectionChange;
		/// <summary>
		/// Occurs before a sheet is double-clicked.
		/// </summary>
		[Category("Application")]
		public event OBDELIXWordSheetBefore_EventHandler SheetBeforeDoubleClick;
		/// <summary>
		/// Occurs before a sheet is right-clicked.
		/// </summary>
		[Category("Application")]
		public event OBDELIXWordSheetBefore_EventHandler SheetBeforeRightClick;
		/// <summary>
		/// Occurs when any worksheet is activated.
		/// </summary>
		[Category("Application")]
		public event OBDELIXHostActiveObject_EventHandler SheetActivate;
		/// <summary>
		/// Occurs when any worksheet is deactivated.
		/// </summary>
		[Category("Application")]
		public event OBDELIXHostActiveObject_EventHandler SheetDeactivate;
		/// <summary>
		/// Occurs after any worksheet is recalculated or after any changed chart is reapplied to the worksheet.
		/// </summary>
		[Category("Application")]
		public event OBDELIXHostActiveObject_EventHandler SheetCalculate;
		/// <summary>
		/// Occurs when cells in any worksheet are changed by the user or by an external link.
		/// </summary>
		[Category("Application")]
		public event OBDELIXWordSheet_EventHandler SheetChange;
		/// <summary>
		/// Occurs when a workbook is opened.
		/// </summary>
		[Category("Application")]
		public event OBDELIXHostActiveObject_EventHandler WorkbookOpen;
		/// <summary>
		/// Occurs when a workbook is activated.
		/// </summary>
		[Category("Application")]
		public event OBDELIXHostActiveObject_EventHandler WorkbookActivate;
		/// <summary>
		/// Occurs when a workbook is deactivated.
		/// </summary>
		[Category("Application")]
		public event OBDELIXHostActiveObject_EventHandler WorkbookDeactivate;
		/// <summary>
		/// Occurs before a workbook is closed.
		/// </summary>
		[Category("Application")]
		public event OBDELIXHostBeforeAction_EventHandler WorkbookBeforeClose;
		/// <summary>
		/// Occurs before a workbook is saved.
		/// </summary>
		[Category("Application")]
		public event OBDELIXHostBeforeSave_EventHandler WorkbookBeforeSave;
		/// <summary>
		/// Occurs before the workbook is printed or previewed.
		/// </summary>
		[Category("Application")]
		public event OBDELIXHostBeforeAction_EventHandler WorkbookBeforePrint;
		/// <summary>
		/// Occurs when a new worksheet is created in the workbook.
		/// </summary>
		[Category("Application")]
		public event OBDELIXWordWorkbook_EventHandler WorkbookNewSheet;
		/// <summary>
		/// Occurs after the workbook is opened as an Add-In.
		/// </summary>
		[Category("Application")]
		public event OBDELIXHostActiveObject_EventHandler WorkbookAddinInstall;
		/// <summary>
		/// Occurs before a workbook that is opened as an Add-In is uninstalled.
		/// </summary>
		[Category("Application")]
		public event OBDELIXHostActiveObject_EventHandler WorkbookAddinUninstall;
		/// <summary>
		/// Occurs when a workbook window is resized.
		/// </summary>
		[Category("Application")]
		public event OBDELIXHostWindow_EventHandler WindowResize;
		/// <summary>
		/// Occurs when a workbook window is activated.
		/// </summary>
		[Category("Application")]
		public event OBDELIXHostWindow_EventHandler WindowActivate;
		/// <summary>
		/// Occurs when a workbook window is deactivated.
		/// </summary>
		[Category("Application")]
		public event OBDELIXHostWindow_EventHandler WindowDeactivate;
		/// <summary>
		/// Occurs after choosing the hyperlink in a worksheet.
		/// </summary>
		[Category("Application")]
		public event OBDELIXWordHyperlink_EventHandler SheetFollowHyperlink;
		#endregion OBDELIXEvents

		/// <summary>
		/// Created in InitializeComponent and not otherwise used in this class.
		/// </summary>
		private System.ComponentModel.Container components;

		private void InitializeComponent() {
			components = new Container();
		}
		/// <summary>
		/// Returns a string containing the component name.
		/// </summary>
		[Browsable(false)]
		public override string ClassName {
			get {
				// The fixed display name for this component; the base class uses it to identify
				// the host.
				return "Microsoft Excel Events";
			}
		}

		#region Event methods
		/// <summary>
		/// Each Do method relays one host event to its subscribers. With no subscribers it does
		/// nothing, and any ref flag keeps its value. A handler exception goes to
		/// AddinModule.DoError instead of reaching the host.
		/// </summary>
		internal void DoNewWorkbook(object workbook) {
			// The null test and the call below each read the event field separately, so a
			// subscriber removed between them on another thread could lead to a
			// NullReferenceException, which the catch would then report.
			if (NewWorkbook != null) {
				try {
					NewWorkbook(this, workbook);
				}
				catch (Exception ex) {
					// An exception from one subscriber also stops later subscribers on the same
					// multicast delegate from running, because the invocation list is called as
					// one unit.
					AddinModule.DoError(ex);
				}
			}
		}

		/// <summary>
		/// Sheet and range go to handlers as positional arguments instead of an args object, so
		/// handlers have no way to pass a value back to the host.
		/// </summary>
		internal void DoSheetSelectionChange(object sheet, object range) {
			if (SheetSelectionChange != null) {
				try {
					SheetSelectionChange(this, sheet, range);
				}
				catch (Exception ex) {
					AddinModule.DoError(ex);
				}
			}
		}

		internal void DoSheetBeforeDoubleClick(object sheet, object range, ref bool cancel) {
			if (SheetBeforeDoubleClick != null) {
				try {
					// The caller's cancel value is seeded into the args, so a subscriber sees
					// whether an earlier listener already cancelled and can clear it again as well
					// as set it.
					OBDELIXWordSheetBeforeEventArgs e = new OBDELIXWordSheetBeforeEventArgs(sheet, range, cancel);
					SheetBeforeDoubleClick(this, e);
					// If a handler throws, this line is skipped and the caller's cancel value
					// stays as it came in, so a cancel set before the exception is lost.
					cancel = e.Cancel;
				}
				catch (Exception ex) {
					AddinModule.DoError(ex);
				}
			}
		}

		internal void DoSheetBeforeRightClick(object sheet, object range, ref bool cancel) {
			if (SheetBeforeRightClick != null) {
				try {
					OBDELIXWordSheetBeforeEventArgs e = new OBDELIXWordSheetBeforeEventArgs(sheet, range, cancel);
					SheetBeforeRightClick(this, e);
					cancel = e.Cancel;
				}
				catch (Exception ex) {
					AddinModule.DoError(ex);
				}
			}
		}

		internal void DoSheetActivate(object sheet) {
			if (SheetActivate != null) {
				try {
					SheetActivate(this, sheet);
				}
				catch (Exception ex) {
					AddinModule.DoError(ex);
				}
			}
		}

		internal void DoSheetDeactivate(object sheet) {
			if (SheetDeactivate != null) {
				try {
					SheetDeactivate(this, sheet);
				}
				catch (Exception ex) {
					AddinModule.DoError(ex);
				}
			}
		}

		internal void DoSheetCalculate(object sheet) {
			if (SheetCalculate != null) {
				try {
					SheetCalculate(this, sheet);
				}
				catch (Exception ex) {
					AddinModule.DoError(ex);
				}
			}
		}

		internal void DoSheetChange(object sheet, object range) {
			if (SheetChange != null) {
				try {
					SheetChange(this, sheet, range);
				}
				catch (Exception ex) {
					AddinModule.DoError(ex);
				}
			}
		}
		
		internal void DoWorkbookOpen(object workbook) {
			if (WorkbookOpen != null) {
				try {
					WorkbookOpen(this, workbook);
				}
				catch (Exception ex) {
					AddinModule.DoError(ex);
				}
			}
		}

		internal void DoWorkbookActivate(object workbook) {
			if (WorkbookActivate != null) {
				try {
					WorkbookActivate(this, workbook);
				}
				catch (Exception ex) {
					AddinModule.DoError(ex);
				}
			}
		}

		internal void DoWorkbookDeactivate(object workbook) {
			if (WorkbookDeactivate != null) {
				try {
					WorkbookDeactivate(this, workbook);
				}
				catch (Exception ex) {
					AddinModule.DoError(ex);
				}
			}
		}

		internal void DoWorkbookBeforeClose(object workbook, ref bool cancel) {
			if (WorkbookBeforeClose != null) {
				try {
					// Every subscriber shares one args object, so the last handler to write Cancel
					// decides whether the workbook stays open.
					OBDELIXHostBeforeActionEventArgs e = new OBDELIXHostBeforeActionEventArgs(workbook, cancel);
					WorkbookBeforeClose(this, e);
					cancel = e.Cancel;
				}
				catch (Exception ex) {
					AddinModule.DoError(ex);
				}
			}
		}

		internal void DoWorkbookBeforeSave(object workbook, bool saveAsUI, ref bool cancel) {
			if (WorkbookBeforeSave != null) {
				try {
					// saveAsUI is passed in by value only, so a subscriber's change to it never
					// reaches the host; only Cancel is copied back.
					OBDELIXHostBeforeSaveEventArgs e = new OBDELIXHostBeforeSaveEventArgs(workbook, saveAsUI, cancel);
					WorkbookBeforeSave(this, e);
					cancel = e.Cancel;
				}
				catch (Exception ex) {
					AddinModule.DoError(ex);
				}
			}
		}

		internal void DoWorkbookBeforePrint(object workbook, ref bool cancel) {
			if (WorkbookBeforePrint != null) {
				try {
					OBDELIXHostBeforeActionEventArgs e = new OBDELIXHostBeforeActionEventArgs(workbook, cancel);
					WorkbookBeforePrint(this, e);
					cancel = e.Cancel;
				}
				catch (Exception ex) {
					AddinModule.DoError(ex);
				}
			}
		}

		internal void DoWorkbookNewSheet(object workbook, object sheet) {
			if (WorkbookNewSheet != null) {
				try {
					WorkbookNewSheet(this, workbook, sheet);
				}
				catch (Exception ex) {
					AddinModule.DoError(ex);
				}
			}
		}

		internal void DoWorkbookAddinInstall(object workbook) {
			if (WorkbookAddinInstall != null) {
				try {
					WorkbookAddinInstall(this, workbook);
				}
				catch (Exception ex) {
					AddinModule.DoError(ex);
				}
			}
		}

		internal void DoWorkbookAddinUninstall(object workbook) {
			if (WorkbookAddinUninstall != null) {
				try {
					WorkbookAddinUninstall(this, workbook);
				}
				catch (Exception ex) {
					AddinModule.DoError(ex);
				}
			}
		}

		internal void DoWindowResize(object workbook, object window) {
			if (WindowResize != null) {
				try {
					WindowResize(this, workbook, window);
				}
				catch (Exception ex) {
					AddinModule.DoError(ex);
				}
			}
		}

		internal void DoWindowActivate(object workbook, object window) {
			if (WindowActivate != null) {
				try {
					WindowActivate(this, workbook, window);
				}
				catch (Exception ex) {
					AddinModule.DoError(ex);
				}
			}
		}

		internal void DoWindowDeactivate(object workbook, object window) {
			if (WindowDeactivate != null) {
				try {
					WindowDeactivate(this, workbook, window);
				}
				catch (Exception ex) {
					AddinModule.DoError(ex);
				}
			}
		}

		/// <summary>
		/// Only sheet and hyperlink are relayed and nothing is returned, so subscribers cannot stop
		/// the link from being followed.
		/// </summary>
		internal void DoSheetFollowHyperlink(object sheet, object hyperlink) {
			if (SheetFollowHyperlink != null) {
				try {
					SheetFollowHyperlink(this, sheet, hyperlink);
				}
				catch (Exception ex) {
					AddinModule.DoError(ex);
				}
			}
		}
		#endregion Event methods
	}

	/// <summary>
	/// This component class handles &lt;b&gt;FrontPage 9.0&lt;/b&gt; events.
	/// </summary>
	[ToolboxBitmap(typeof(OBDELIXFrontPageAppEvents), "FrontPage.bmp"), DesignTimeVisible(true), ToolboxItem(false)]
	[ComVisible(false)]
	public class OBDELIXFrontPageAppEvents : OBDELIXBaseAppEvents {
		/// <summary>
		/// Principal constructor of the <see cref="ObroVik.MSO.OBDELIXFrontPageAppEvents"/> class.
		/// </summary>
		/// <param name="container">Parent component.</param>
		public OBDELIXFrontPageAppEvents(System.ComponentModel.IContainer container) {
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);
			// The container must be non-null, because Add is called on it before
			// InitializeComponent runs.
			InitializeComponent();
		}
		/// <summary>
		/// Default constructor of the <see cref="ObroVik.MSO.OBDELIXFrontPageAppEvents"/> class.
		/// </summary>
		public OBDELIXFrontPageAppEvents() {
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			InitializeComponent();
		}

		#region OBDELIXEvents
		/// <summary>
		/// Occurs when a new Web is created.
		/// </summary>
		[Category("Application")]
		public event OBDELIXHostActiveObject_EventHandler OnWebNew;
		/// <summary>
		/// Occurs when a Web is opened.
		/// </summary>
		[Category("Application")]
		public event OBDELIXHostActiveObject_EventHandler OnWebOpen;
		/// <summary>
		/// Occurs when a Web is closed.
		/// </summary>
		[Category("Application")]
		public event OBDELIXHostBeforeAction_EventHandler OnWebClose;
		/// <summary>
		/// Occurs before the Web is published.
		/// </summary>
		[Category("Application")]
		public event OBDELIXFrontPageBeforeWebPublish_EventHandler OnBeforeWebPublish;
		/// <summary>
		/// Occurs after the Web is published.
		/// </summary>
		[Category("Application")]
		public event OBDELIXHostAfterAction_EventHandler OnAfterWebPublish;
		/// <summary>
		/// Occurs when a new page is created.
		/// </summary>
		[Category("Application")]
		public event OBDELIXHostActiveObject_EventHandler OnPageNew;
		/// <summary>
		/// Occurs when a page is opened.
		/// </summary>
		[Category("Application")]
		public event OBDELIXHostActiveObject_EventHandler OnPageOpen;
		/// <summary>
		/// Occurs when a page is closed.
		/// </summary>
		[Category("Application")]
		public event OBDELIXHostBeforeAction_EventHandler OnPageClose;
		/// <summary>
		/// Occurs before a page is saved.
		/// </summary>
		[Category("Application")]
		public event OBDELIXHostBeforeSave_EventHandler OnBeforePageSave;
		/// <summary>
		/// Occurs after a page has been saved.
		/// </summary>
		[Category("Application")]
		public event OBDELIXHostAfterAction_EventHandler OnAfterPageSave;
		/// <summary>
		/// Occurs when a window is activated.
		/// </summary>
		[Category("Application")]
		public event OBDELIXHostActiveObject_EventHandler WindowActivate;
		/// <summary>
		/// Occurs when a window is deactivated.
		/// </summary>
		[Category("Application")]
		public event OBDELIXHostActiveObject_EventHandler WindowDeactivate;
		#endregion OBDELIXEvents

		/// <summary>
		/// Returns a string containing the component name.
		/// </summary>
		[Browsable(false)]
		public override string ClassName {
			get {
				// The fixed display name for this component, the counterpart of the spreadsheet
				// name above.
				return "Microsoft FrontPage Events";
			}
		}

		#region Designer support code
		private System.ComponentModel.Container components;

		private void InitializeComponent() {
			components = new System.ComponentModel.Container();
		}
		#endregion

		#region Event methods
		internal void DoOnWebNew(object web) {
			if (OnWebNew != null) {
				try {
					OnWebNew(this, web);
				}
				catch (Exception ex) {
					AddinModule.DoError(ex);
				}
			}
		}

		internal void DoOnWebOpen(object web) {
			if (OnWebOpen != null) {
				try {
					OnWebOpen(this, web);
				}
				catch (Exception ex) {
					AddinModule.DoError(ex);
				}
			}
		}

		/// <summary>
		/// A subscriber can set Cancel to keep the Web open; the caller's original value is the
		/// starting value subscribers see.
		/// </summary>
		internal void DoOnWebClose(object web, ref bool cancel) {
			if (OnWebClose != null) {
				try {
					OBDELIXHostBeforeActionEventArgs e = new OBDELIXHostBeforeActionEventArgs(web, cancel);
					OnWebClose(this, e);
					cancel = e.Cancel;	
				}
				catch (Exception ex) {
					AddinModule.DoError(ex);
				}
			}
		}

		/// <summary>
		/// The destination is handed to subscribers read-only; only Cancel is passed back to the
		/// host.
		/// </summary>
		internal void DoOnBeforeWebPublish(object web, string destination, ref bool cancel) {
			if (OnBeforeWebPublish != null) {
				try {
					OBDELIXFrontPageBeforeWebPublishEventArgs e = new OBDELIXFrontPageBeforeWebPublishEventArgs(web, destination, cancel);
					OnBeforeWebPublish(this, e);
					cancel = e.Cancel;
				}
				catch (Exception ex) {
					AddinModule.DoError(ex);
				}
			}
		}

		internal void DoOnAfterWebPublish(object web, ref bool success) {
			if (OnAfterWebPublish != null) {
				try {
					OBDELIXHostAfterActionEventArgs e = new OBDELIXHostAfterActionEventArgs(web, success);
					OnAfterWebPublish(this, e);
					// Success is copied back, so a subscriber can change the success flag the host
					// receives; if a handler throws, the incoming value is left untouched.
					success = e.Success;	
				}
				catch (Exception ex) {
					AddinModule.DoError(ex);
				}
			}
		}

		internal void DoOnPageNew(object pageWindow) {
			if (OnPageNew != null) {
				try {
					OnPageNew(this, pageWindow);
				}
				catch (Exception ex) {
					AddinModule.DoError(ex);
				}
			}
		}

		internal void DoOnPageOpen(object pageWindow) {
			if (OnPageOpen != null) {
				try {
					OnPageOpen(this, pageWindow);
				}
				catch (Exception ex) {
					AddinModule.DoError(ex);
				}
			}
		}

		/// <summary>
		/// Page close follows the same cancel relay as Web close, using pageWindow as the object
		/// passed to subscribers.
		/// </summary>
		internal void DoOnPageClose(object pageWindow, ref bool cancel) {
			if (OnPageClose != null) {
				try {
					OBDELIXHostBeforeActionEventArgs e = new OBDELIXHostBeforeActionEventArgs(pageWindow, cancel);
					OnPageClose(this, e);
					cancel = e.Cancel;	
				}
				catch (Exception ex) {
					AddinModule.DoError(ex);
				}
			}
		}

		/// <summary>
		/// Unlike the spreadsheet save relay, saveAsUI is passed by reference here, so a subscriber
		/// can change whether the save dialog is shown as well as cancel the save.
		/// </summary>
		internal void DoOnBeforePageSave(object pageWindow, ref bool saveAsUI, ref bool cancel) {
			if (OnBeforePageSave != null) {
				try {
					OBDELIXHostBeforeSaveEventArgs e = new OBDELIXHostBeforeSaveEventArgs(pageWindow, saveAsUI, cancel);
					OnBeforePageSave(this, e);
					// The host reads saveAsUI back only when every handler returns normally; if
					// one throws, both flags keep the values they had on entry.
					saveAsUI = e.SaveAsUI;
					cancel = e.Cancel;
				}
				catch (Exception ex) {
					AddinModule.DoError(ex);
				}
			}
		}

		internal void DoOnAfterPageSave(object pageWindow, ref bool success) {
			if (OnAfterPageSave != null) {
				try {
					OBDELIXHostAfterActionEventArgs e = new OBDELIXHostAfterActionEventArgs(pageWindow, success);
					OnAfterPageSave(this, e);
					success = e.Success;	
				}
				catch (Exception ex) {
					AddinModule.DoError(ex);
				}
			}
		}

		/// <summary>
		/// These window events carry only the web window, while the spreadsheet versions also pass
		/// the workbook.
		/// </summary>
		internal void DoWindowActivate(object webWindow) {
			if (WindowActivate != null) {
				try {
					WindowActivate(this, webWindow);
				}
				catch (Exception ex) {
					AddinModule.DoError(ex);
				}
			}
		}

		internal void DoWindowDeactivate(object webWindow) {
			if (WindowDeactivate != null) {
				try {
					WindowDeactivate(this, webWindow);
				}
				catch (Exception ex) {
					AddinModule.DoError(ex);
				}
			}
		}
		#endregion Event methods
	}
}
