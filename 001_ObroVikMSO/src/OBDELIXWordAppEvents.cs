/*
 * Receives Word application events through the internal Do* methods and raises them as public
 * events for add-in code, with this component as the sender. Each Do* method passes its event to a
 * shared helper chosen by the handler's signature: before-action, active-object or window. Events
 * without arguments go to the inherited DoEvent, and DocumentBeforeSave has its own body. The
 * cancellable events take their flags by ref, so what the handlers decide goes straight back to
 * the caller.
 */
namespace ObroVik.MSO
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Represents the set of Microsoft Word application-level events, fired by the module's Word
	/// sink. Handler exceptions are reported through AddinModule.DoError and do not reach Word.
	/// </summary>
	[ToolboxItem(false)]
	[DesignTimeVisible(true)]
	[ComVisible(false)]
	[ToolboxBitmap(typeof(OBDELIXWordAppEvents), "Word.bmp")]
	public class OBDELIXWordAppEvents : OBDELIXBaseAppEvents
	{
		/// <summary>
		/// Adding the component to the designer's container makes the container own it, so
		/// disposing the container disposes this component.
		/// </summary>
		public OBDELIXWordAppEvents(System.ComponentModel.IContainer container)
		{
			container.Add(this);
		}

		/// <summary>
		/// Used when the component is created in code without a container.
		/// </summary>
		public OBDELIXWordAppEvents()
		{
		}

		[Category("Application")]
		public event OBDELIXHostBeforeAction_EventHandler DocumentBeforeClose;

		[Category("Application")]
		public event OBDELIXHostBeforeAction_EventHandler DocumentBeforePrint;

		[Category("Application")]
		public event OBDELIXHostBeforeSave_EventHandler DocumentBeforeSave;

		[Category("Application")]
		public event EventHandler DocumentChange;

		[Category("Application")]
		public event OBDELIXHostActiveObject_EventHandler DocumentOpen;

		[Category("Application")]
		public event OBDELIXHostActiveObject_EventHandler NewDocument;

		[Category("Application")]
		public event EventHandler Quit;

		[Category("Application")]
		public event EventHandler Startup;

		[Category("Application")]
		public event OBDELIXHostWindow_EventHandler WindowActivate;

		[Category("Application")]
		public event OBDELIXHostWindow_EventHandler WindowDeactivate;

		[Category("Application")]
		public event OBDELIXHostBeforeAction_EventHandler WindowBeforeDoubleClick;

		[Category("Application")]
		public event OBDELIXHostBeforeAction_EventHandler WindowBeforeRightClick;

		[Category("Application")]
		public event OBDELIXHostActiveObject_EventHandler WindowSelectionChange;

		[Browsable(false)]
		public override string ClassName
		{
			// Display name of the component; Browsable(false) keeps it out of the property grid.
			get { return "Microsoft Word Events"; }
		}

		/// <summary>
		/// Shared by the cancellable events: the handlers see the host's cancel value, and their
		/// verdict goes back only when none of them throws.
		/// </summary>
		private void DoBeforeAction(OBDELIXHostBeforeAction_EventHandler handler, object obj, ref bool cancel)
		{
			// With no subscribers the ref cancel flag keeps exactly the value the host passed in.
			if (handler != null)
				try
				{
					// The args start from the host's cancel flag, so a handler that does not touch
					// Cancel keeps Word's own decision.
					OBDELIXHostBeforeActionEventArgs e = new OBDELIXHostBeforeActionEventArgs(obj, cancel);
					handler(this, e);
					// All handlers share one args object, so the last handler to write Cancel
					// wins; for example, if the first sets true and the second leaves it alone,
					// Word gets true.
					cancel = e.Cancel;
				}
				catch (Exception ex)
				{
					// A throwing handler stops the remaining handlers, and because cancel is never
					// assigned, Word gets back its original value.
					AddinModule.DoError(ex);
				}
		}

		private void DoActiveObject(OBDELIXHostActiveObject_EventHandler handler, object obj)
		{
			if (handler != null)
				try
				{
					// The handler gets the Word object itself with no args wrapper, so it has no
					// way to send a result back.
					handler(this, obj);
				}
				catch (Exception ex)
				{
					AddinModule.DoError(ex);
				}
		}

		private void DoWindow(OBDELIXHostWindow_EventHandler handler, object doc, object wn)
		{
			if (handler != null)
				try
				{
					handler(this, doc, wn);
				}
				catch (Exception ex)
				{
					AddinModule.DoError(ex);
				}
		}

		internal void DoDocumentBeforeClose(object doc, ref bool cancel)
		{
			DoBeforeAction(DocumentBeforeClose, doc, ref cancel);
		}

		internal void DoDocumentBeforePrint(object doc, ref bool cancel)
		{
			DoBeforeAction(DocumentBeforePrint, doc, ref cancel);
		}

		/// <summary>
		/// Both flags go back to Word: a handler may turn the Save As dialog on or off.
		/// </summary>
		internal void DoDocumentBeforeSave(object doc, ref bool saveAsUI, ref bool cancel)
		{
			if (DocumentBeforeSave != null)
				try
				{
					OBDELIXHostBeforeSaveEventArgs e = new OBDELIXHostBeforeSaveEventArgs(doc, saveAsUI, cancel);
					DocumentBeforeSave(this, e);
					// Both flags are copied back only after every handler returns; if one throws,
					// saveAsUI and cancel both keep Word's values.
					saveAsUI = e.SaveAsUI;
					cancel = e.Cancel;
				}
				catch (Exception ex)
				{
					AddinModule.DoError(ex);
				}
		}

		internal void DoDocumentChange()
		{
			DoEvent(DocumentChange);
		}

		internal void DoDocumentOpen(object doc)
		{
			DoActiveObject(DocumentOpen, doc);
		}

		internal void DoNewDocument(object doc)
		{
			DoActiveObject(NewDocument, doc);
		}

		internal void DoQuit()
		{
			DoEvent(Quit);
		}

		internal void DoStartup()
		{
			DoEvent(Startup);
		}

		internal void DoWindowActivate(object doc, object wn)
		{
			DoWindow(WindowActivate, doc, wn);
		}

		internal void DoWindowDeactivate(object doc, object wn)
		{
			DoWindow(WindowDeactivate, doc, wn);
		}

		internal void DoWindowBeforeDoubleClick(object sel, ref bool cancel)
		{
			// Same before-action path as the document events, but here the object is the
			// selection.
			DoBeforeAction(WindowBeforeDoubleClick, sel, ref cancel);
		}

		internal void DoWindowBeforeRightClick(object sel, ref bool cancel)
		{
			DoBeforeAction(WindowBeforeRightClick, sel, ref cancel);
		}

		internal void DoWindowSelectionChange(object sel)
		{
			DoActiveObject(WindowSelectionChange, sel);
		}
	}
}
