using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
	/// <summary>
	/// Handle Publisher Application object Events. 
	/// </summary>
	[ToolboxItem(false)]
	[ToolboxBitmap(typeof(OBDELIXPublisherAppEvents), "Publisher.bmp")]
	[DesignTimeVisible(true)]
	[ComVisible(false)]
	public class OBDELIXPublisherAppEvents : OBDELIXBaseAppEvents
	{
	    /// <summary>
	    /// Use this Publisher Application WindowActivate event to perform actions when the publication window is activated.
	    /// </summary>
        [Category("Application")]
	    public event OBDELIXHostActiveObject_EventHandler WindowActivate;

        /// <summary>
        /// Use this Publisher Application WindowDeactivate event to perform actions when the publication window is deactivated.
        /// </summary>
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler WindowDeactivate;
        
        /// <summary>
        /// Use this Publisher Application WindowPageChange event to perform actions when switching between 
        /// ready-to-use layout and ready-to-use templates modes.
        /// For more details see the Microsoft Publisher documentation.
        /// </summary>
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler WindowPageChange;

        /// <summary>
        /// Use this Publisher Application Quit event to perform actions when Microsoft Publisher closes.
        /// </summary>
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler Quit;

        /// <summary>
        /// Use this Publisher Application NewDocument event to perform actions when a new document is created.
        /// </summary>
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler NewDocument;

        /// <summary>
        /// Use this Publisher Application DocumentOpen event to perform actions when an existing document is opened.
        /// </summary>
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler DocumentOpen;

        /// <summary>
        /// Use this Publisher Application DocumentBeforeClose event to prepare to close a document that is about to close.
        /// </summary>
        [Category("Application")]
        public event OBDELIXHostBeforeAction_EventHandler DocumentBeforeClose;

        /// <summary>
        /// Use this Publisher Application MailMergeAfterMerge event to take any needed action after executing the mail merge.
        /// </summary>
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler MailMergeAfterMerge;

        /// <summary>
        /// Use this Publisher Application MailMergeAfterRecordMerge event to save changes to the record after the mail merge is completed.
        /// For more details see the Microsoft Publisher documentation.
        /// </summary>
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler MailMergeAfterRecordMerge;

        /// <summary>
        /// Use this Publisher Application MailMergeBeforeMerge event to process a mail merge prior to completing the merge.
        /// For more details see the Microsoft Publisher documentation.
        /// </summary>
        [Category("Application")]
        public event OBDELIXPublisherBeforeMerge_EventHandler MailMergeBeforeMerge;

        /// <summary>
        /// Use this Publisher Application MailMergeBeforeRecordMerge event to process a record prior to completing the mail merge.
        /// For more details see the Microsoft Publisher documentation.
        /// </summary>
        [Category("Application")]
        public event OBDELIXHostBeforeAction_EventHandler MailMergeBeforeRecordMerge;

        /// <summary>
        /// Use this Publisher Application MailMergeDataSourceLoad event to perform an action immediately after loading a data source.
        /// For more details see the Microsoft Publisher documentation.
        /// </summary>
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler MailMergeDataSourceLoad;

        /// <summary>
        /// Use this Publisher Application MailMergeWizardSendToCustom event to perform actions when a publication is merged to a custom destination.
        /// For more details see the Microsoft Publisher documentation.
        /// </summary>
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler MailMergeWizardSendToCustom;

        /// <summary>
        /// Use this Publisher Application MailMergeWizardStateChange event to perform actions after each step of the Mail Merge Wizard.
        /// For more details see the Microsoft Publisher documentation.
        /// </summary>
        [Category("Application")]
        public event OBDELIXPublisherWizardStateChange_EventHandler MailMergeWizardStateChange;

        /// <summary>
        /// Use this Publisher Application MailMergeDataSourceValidate event to perform actions before a query is run.
        /// For more details see the Microsoft Publisher documentation.
        /// </summary>
        [Category("Application")]
        public event OBDELIXHostBeforeAction_EventHandler MailMergeDataSourceValidate;
        
        #region Designer Support Code

		/// <summary>
		/// The container is created in InitializeComponent and never receives any child components
		/// in this class.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		///  For internal use only - supports the .NET Framework infrastructure.
		/// </summary>
		/// <param name="container">The container to which the component adds itself.</param>
        public OBDELIXPublisherAppEvents(System.ComponentModel.IContainer container)
		{
			// Adding the component to the designer container ties its disposal to the container. A
			// null container throws here, before InitializeComponent runs.
			container.Add(this);
			InitializeComponent();
        }

		/// <summary>
		/// Supports the .NET Framework infrastructure and is not intended to be used in user's code.
		/// </summary>
		public OBDELIXPublisherAppEvents() 
		{
			// This constructor is used when the component is created without a designer container.
			// No owner is registered, so whoever creates it is responsible for disposing it.
			InitializeComponent();
		}
        
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		#endregion

        #region OBDELIXEvents_Base overrided members

        /// <summary>
        /// For internal use only - supports the .NET Framework infrastructure.
        /// </summary>
        [Browsable(false)]
        public override string ClassName
		{
			// This is the display name the base class reports for this event source. It is a fixed
			// string shared by every instance.
			get	{ return "Microsoft Publisher Events";	}
		}
        #endregion Overrided members

        #region DoEvents helper methods

        /// <summary>
        /// The Do* methods are called when the host raises the matching Application event. Each one
        /// is a no-op when nobody has subscribed.
        /// </summary>
        internal void DoWindowActivate(Object window)
        {
            // Reading the field twice, once to test and once to invoke, lets a handler removed on
            // another thread in between cause a NullReferenceException. That exception is caught
            // below and reported as a handler error.
            if (null != WindowActivate)
            {
                try
                {
                    WindowActivate(this, window);
                }
                catch (Exception ex)
                {
                    // Handler exceptions are passed to the add-in's error reporter instead of
                    // propagating, so a failing handler cannot throw back into the host's event
                    // source. With several subscribers, the handlers after the one that threw are
                    // not invoked for this event.
                    AddinModule.DoError(ex);
                }
            }
        }

        internal void DoWindowDeactivate(Object window)
        {
            if (null != WindowDeactivate)
            {
                try
                {
                    WindowDeactivate(this, window);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        internal void DoWindowPageChange(Object view)
        {
            if (null != WindowPageChange)
            {
                try
                {
                    WindowPageChange(this, view);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        internal void DoQuit()
        {
            if (null != Quit)
            {
                try
                {
                    // Quit carries no host object, so handlers receive EventArgs.Empty instead.
                    Quit(this, EventArgs.Empty);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        internal void DoNewDocument(Object document)
        {
            if (null != NewDocument)
            {
                try
                {
                    NewDocument(this, document);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        internal void DoDocumentOpen(Object document)
        {
            if (null != DocumentOpen)
            {
                try
                {
                    DocumentOpen(this, document);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// The ref bool lets the close be cancelled. The final value written back decides whether
        /// the host proceeds.
        /// </summary>
        internal void DoDocumentBeforeClose(Object document, ref bool cancel)
        {
            if (null != DocumentBeforeClose)
            {
                try
                {
                    // Cancel starts from the value the host passed in, so a handler that leaves it
                    // alone keeps the host's choice. It is read back only if every handler
                    // returns; if a handler throws, the incoming value is kept.
                    OBDELIXHostBeforeActionEventArgs ea = new OBDELIXHostBeforeActionEventArgs(document, cancel);
                    DocumentBeforeClose(this, ea);
                    // The host sees the handlers' decision only through this write to the ref
                    // parameter. Without it, setting Cancel in a handler would have no effect on
                    // the close.
                    cancel = ea.Cancel;
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        internal void DoMailMergeAfterMerge(Object document)
        {
            if (null != MailMergeAfterMerge)
            {
                try
                {
                    MailMergeAfterMerge(this, document);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        internal void DoMailMergeAfterRecordMerge(Object document)
        {
            if (null != MailMergeAfterRecordMerge)
            {
                try
                {
                    MailMergeAfterRecordMerge(this, document);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// The long record bounds are forwarded untouched into the event args.
        /// </summary>
        internal void DoMailMergeBeforeMerge(Object document, long startRecord, long endRecord, ref bool cancel)
        {
            if (null != MailMergeBeforeMerge)
            {
                try
                {
                    // The record range is passed to handlers as received. Only Cancel is copied
                    // back, so any change a handler makes to the range does not reach the host.
                    OBDELIXPublisherBeforeMergeEventArgs ea = new OBDELIXPublisherBeforeMergeEventArgs(document, startRecord, endRecord, cancel);
                    MailMergeBeforeMerge(this, ea);
                    // If a handler throws before this line, cancel keeps the value the host
                    // supplied and the merge goes ahead as the host decided.
                    cancel = ea.Cancel;
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        internal void DoMailMergeBeforeRecordMerge(Object document, ref bool cancel)
        {
            if (null != MailMergeBeforeRecordMerge)
            {
                try
                {
                    OBDELIXHostBeforeActionEventArgs ea = new OBDELIXHostBeforeActionEventArgs(document, cancel);
                    MailMergeBeforeRecordMerge(this, ea);
                    // Setting Cancel for one record affects only this callback, because the args
                    // object is created anew for each record.
                    cancel = ea.Cancel;
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        internal void DoMailMergeDataSourceLoad(Object document)
        {
            if (null != MailMergeDataSourceLoad)
            {
                try
                {
                    MailMergeDataSourceLoad(this, document);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        internal void DoMailMergeWizardSendToCustom(Object document)
        {
            if (null != MailMergeWizardSendToCustom)
            {
                try
                {
                    MailMergeWizardSendToCustom(this, document);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        internal void DoMailMergeWizardStateChange(Object document, int fromState)
        {
            if (null != MailMergeWizardStateChange)
            {
                try
                {
                    // fromState is the wizard step being left, passed through as an int without
                    // checking its range.
                    MailMergeWizardStateChange(this, document, fromState);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Although the handlers are given before-action args, this ref flag means handled, not
        /// cancel.
        /// </summary>
        internal void DoMailMergeDataSourceValidate(Object document, ref bool handled)
        {
            if (null != MailMergeDataSourceValidate)
            {
                try
                {
                    // The incoming handled value seeds Cancel, so an untouched handler passes it
                    // back unchanged.
                    OBDELIXHostBeforeActionEventArgs ea = new OBDELIXHostBeforeActionEventArgs(document, handled);
                    MailMergeDataSourceValidate(this, ea);
                    // The host's handled flag goes in and out through the Cancel property of the
                    // shared before-action args, so setting Cancel to true here reports the
                    // validation as handled rather than cancelling anything.
                    handled = ea.Cancel;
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
