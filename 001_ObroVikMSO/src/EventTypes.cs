/*
 * Defines the managed event-argument classes and delegate types through which host events reach
 * add-in handlers. Events a handler may veto derive from CancelEventArgs, whose Cancel starts at
 * the host's incoming value. Every handler on a multicast delegate receives the same args object,
 * so a later handler sees what an earlier one set. Host arguments stay typed as object, as the
 * host passed them, and setters exist only for values meant to return: Cancel, Success and
 * SaveAsUI.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
	#region Event arguments

	/// <summary>
	/// Carries an exception caught by the add-in module to its OnError handlers.
	/// </summary>
	[ComVisible(false)]
	public class OBDELIXErrorEventArgs : EventArgs
	{
		private Exception exception;

		public OBDELIXErrorEventArgs(Exception exception)
		{
			this.exception = exception;
		}

		public Exception Exception
		{
			get { return exception; }
		}
	}

	/// <summary>
	/// Outlook ItemSend: the item about to be sent; Cancel stops the send.
	/// </summary>
	[ComVisible(false)]
	public class OBDELIXOlItemSendEventArgs : CancelEventArgs
	{
		private object item;

		/// <summary>
		/// base(cancel) seeds Cancel with the host's incoming flag rather than false.
		/// </summary>
		public OBDELIXOlItemSendEventArgs(object item, bool cancel) : base(cancel)
		{
			this.item = item;
		}

		public object Item
		{
			get { return item; }
		}
	}

	[ComVisible(false)]
	public class OBDELIXOlExplorerBeforeFolderSwitchEventArgs : CancelEventArgs
	{
		private object explorer;
		private object newFolder;

		/// <summary>
		/// Outlook's BeforeFolderSwitch passes only the folder and cancel, so the explorer is
		/// supplied by whoever raises the event.
		/// </summary>
		public OBDELIXOlExplorerBeforeFolderSwitchEventArgs(object explorer, object newFolder, bool cancel) : base(cancel)
		{
			this.explorer = explorer;
			this.newFolder = newFolder;
		}

		public object Explorer
		{
			get { return explorer; }
		}

		public object NewFolder
		{
			get { return newFolder; }
		}
	}

	[ComVisible(false)]
	public class OBDELIXOlExplorerBeforeViewSwitchEventArgs : CancelEventArgs
	{
		private object explorer;
		private object newView;

		public OBDELIXOlExplorerBeforeViewSwitchEventArgs(object explorer, object newView, bool cancel) : base(cancel)
		{
			this.explorer = explorer;
			this.newView = newView;
		}

		public object Explorer
		{
			get { return explorer; }
		}

		public object NewView
		{
			get { return newView; }
		}
	}

	/// <summary>
	/// A host action that a handler may cancel (close, print, delete, double-click…).
	/// </summary>
	[ComVisible(false)]
	public class OBDELIXHostBeforeActionEventArgs : CancelEventArgs
	{
		private object hostObject;

		/// <summary>
		/// This is the base for the Before args below. HostObject is the first argument the host
		/// passed, such as a document, task, project or web.
		/// </summary>
		public OBDELIXHostBeforeActionEventArgs(object hostObject, bool cancel) : base(cancel)
		{
			this.hostObject = hostObject;
		}

		public object HostObject
		{
			get { return hostObject; }
		}
	}

	/// <summary>
	/// A host action that has finished; Success is handed back to the host.
	/// </summary>
	[ComVisible(false)]
	public class OBDELIXHostAfterActionEventArgs : EventArgs
	{
		private object hostObject;
		private bool success;

		/// <summary>
		/// success starts at the host's value and stays writable, so handlers can change what is
		/// handed back.
		/// </summary>
		public OBDELIXHostAfterActionEventArgs(object hostObject, bool success)
		{
			this.hostObject = hostObject;
			this.success = success;
		}

		public object HostObject
		{
			get { return hostObject; }
		}

		public bool Success
		{
			get { return success; }
			set { success = value; }
		}
	}

	[ComVisible(false)]
	public class OBDELIXHostBeforeSaveEventArgs : OBDELIXHostBeforeActionEventArgs
	{
		private bool saveAsUI;

		/// <summary>
		/// SaveAsUI is writable like the inherited Cancel, and starts at the host's incoming flag.
		/// </summary>
		public OBDELIXHostBeforeSaveEventArgs(object hostObject, bool saveAsUI, bool cancel) : base(hostObject, cancel)
		{
			this.saveAsUI = saveAsUI;
		}

		public bool SaveAsUI
		{
			get { return saveAsUI; }
			set { saveAsUI = value; }
		}
	}

	[ComVisible(false)]
	public class OBDELIXFrontPageBeforeWebPublishEventArgs : OBDELIXHostBeforeActionEventArgs
	{
		private string destination;

		public OBDELIXFrontPageBeforeWebPublishEventArgs(object web, string destination, bool cancel) : base(web, cancel)
		{
			this.destination = destination;
		}

		public string Destination
		{
			get { return destination; }
		}
	}

	/// <summary>
	/// Excel sheet double- and right-click: the sheet and the range under the pointer.
	/// </summary>
	[ComVisible(false)]
	public class OBDELIXWordSheetBeforeEventArgs : CancelEventArgs
	{
		private object sheet;
		private object range;

		/// <summary>
		/// This class holds two host objects, so it derives from CancelEventArgs directly and has
		/// no HostObject.
		/// </summary>
		public OBDELIXWordSheetBeforeEventArgs(object sheet, object range, bool cancel) : base(cancel)
		{
			this.sheet = sheet;
			this.range = range;
		}

		public object Sheet
		{
			get { return sheet; }
		}

		public object Range
		{
			get { return range; }
		}
	}

	/// <summary>
	/// Project's before-change events: the task, resource or assignment, the field and its new value.
	/// </summary>
	[ComVisible(false)]
	public class OBDELIXProjectBeforeChangeEventArgs : OBDELIXHostBeforeActionEventArgs
	{
		private object field;
		private object newValue;

		/// <summary>
		/// hostObject is the task, resource or assignment; the same class serves all three of the
		/// host's change events.
		/// </summary>
		public OBDELIXProjectBeforeChangeEventArgs(object hostObject, object field, object newValue, bool cancel) : base(hostObject, cancel)
		{
			this.field = field;
			this.newValue = newValue;
		}

		public object Field
		{
			get { return field; }
		}

		public object NewValue
		{
			get { return newValue; }
		}
	}

	[ComVisible(false)]
	public class OBDELIXPublisherBeforeMergeEventArgs : OBDELIXHostBeforeActionEventArgs
	{
		private long startRecord;
		private long endRecord;

		/// <summary>
		/// The record bounds are stored as passed, with no check that start precedes end.
		/// </summary>
		public OBDELIXPublisherBeforeMergeEventArgs(object document, long startRecord, long endRecord, bool cancel) : base(document, cancel)
		{
			this.startRecord = startRecord;
			this.endRecord = endRecord;
		}

		public long StartRecord
		{
			get { return startRecord; }
		}

		public long EndRecord
		{
			get { return endRecord; }
		}
	}

	#endregion

	#region Event Handlers

	[ComVisible(false)]
	public delegate void OBDELIXUninstallControls_EventHandler(object sender, OBDELIXOfficeHostApp hostApp, object app);

	[ComVisible(false)]
	public delegate void OBDELIXProjectBeforeChange_EventHandler(object sender, OBDELIXProjectBeforeChangeEventArgs e);

	/// <summary>
	/// The signature matches the sheet-and-range events with no cancel, such as Excel's
	/// SheetSelectionChange and SheetChange.
	/// </summary>
	[ComVisible(false)]
	public delegate void OBDELIXWordSheet_EventHandler(object sender, object sheet, object range);

	[ComVisible(false)]
	public delegate void OBDELIXWordSheetBefore_EventHandler(object sender, OBDELIXWordSheetBeforeEventArgs e);

	/// <summary>
	/// The (workbook, sheet) pair matches Excel's WorkbookNewSheet.
	/// </summary>
	[ComVisible(false)]
	public delegate void OBDELIXWordWorkbook_EventHandler(object sender, object workbook, object sheet);

	[ComVisible(false)]
	public delegate void OBDELIXWordHyperlink_EventHandler(object sender, object sheet, object hyperlink);

	/// <summary>
	/// These three Visio delegates keep the interface's long ids and string descriptions unchanged.
	/// </summary>
	[ComVisible(false)]
	public delegate void OBDELIXVisioMarker_EventHandler(object sender, object app, long sequenceNum, string contextString);

	[ComVisible(false)]
	public delegate void OBDELIXVisioEnterScope_EventHandler(object sender, object app, long scopeID, string description);

	[ComVisible(false)]
	public delegate void OBDELIXVisioExitScope_EventHandler(object sender, object app, long scopeID, string description, bool errOrCancelled);

	[ComVisible(false)]
	public delegate void OBDELIXPublisherWizardStateChange_EventHandler(object sender, object document, int fromState);

	[ComVisible(false)]
	public delegate void OBDELIXPublisherBeforeMerge_EventHandler(object sender, OBDELIXPublisherBeforeMergeEventArgs e);

	/// <summary>
	/// The two untyped arguments match PowerPoint's SlideShowNextClick, as the next delegate
	/// matches PresentationSync.
	/// </summary>
	[ComVisible(false)]
	public delegate void OBDELIXPowerPointSlideShowNextClick_EventHandler(object sender, object slideShowWindow, object effect);

	[ComVisible(false)]
	public delegate void OBDELIXPowerPointPresentationSync_EventHandler(object sender, object presentation, object syncEventType);

	/// <summary>
	/// One untyped item, as Outlook's Reminder passes it.
	/// </summary>
	[ComVisible(false)]
	public delegate void OBDELIXOlItem_EventHandler(object sender, object item);

	#endregion
}
