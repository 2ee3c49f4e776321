/*
 * Exposes host application notifications as .NET events on a designer component. Each event keeps
 * its own delegate field, and the internal Do methods raise them. New, Open and Quit carry no
 * data. BeforeSave and BeforeClose wrap the caller's cancel flag in event args and copy the
 * handlers' answer back through the ref parameter. A raise is skipped when there are no
 * subscribers, and an exception from a handler goes to AddinModule.DoError instead of reaching the
 * caller.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
	#region OBDELIXMapPointAppEvents
	/// <summary>
	/// Application object events.
	/// </summary>
	[ToolboxBitmap(typeof(OBDELIXMapPointAppEvents), "MapPoint.bmp")]
	[ToolboxItem(false)]
	[ComVisible(false)]
	[DesignTimeVisible(true)]
	public class OBDELIXMapPointAppEvents : OBDELIXBaseAppEvents
	{		
		#region Designer generated code
		private System.ComponentModel.Container components = null;
		#endregion

		#region Event declarations
		/// <summary>
		/// Backing fields for the custom accessors: each stays null until the first handler is
		/// added and becomes null again when the last one is removed, which is what the null checks
		/// in the Do methods test.
		/// </summary>
		private System.EventHandler _newEvent;
		private System.EventHandler _openEvent;
		private System.EventHandler _quitEvent;
		/// <summary>
		/// Fires when a new map is prepared.
		/// </summary>
		[Category("Application")]
		public event System.EventHandler New
		{
			// Delegate.Combine appends, so adding the same handler twice makes it run twice;
			// Delegate.Remove drops only its last occurrence.
			add { _newEvent = (System.EventHandler) System.Delegate.Combine(_newEvent, value); }
			remove { _newEvent = (System.EventHandler) System.Delegate.Remove(_newEvent, value); }
		}
		/// <summary>
		/// Fires when a new map is opened.
		/// </summary>
		[Category("Application")]
		public event System.EventHandler Open
		{
			add { _openEvent = (System.EventHandler) System.Delegate.Combine(_openEvent, value); }
			remove { _openEvent = (System.EventHandler) System.Delegate.Remove(_openEvent, value); }
		}
		/// <summary>
		/// Fires when MapPoint is exiting.
		/// </summary>
		[Category("Application")]
		public event System.EventHandler Quit
		{
			add { _quitEvent = (System.EventHandler) System.Delegate.Combine(_quitEvent, value); }
			remove { _quitEvent = (System.EventHandler) System.Delegate.Remove(_quitEvent, value); }
		}

		private OBDELIXHostBeforeSave_EventHandler _beforeSaveEvent;
        /// <summary>
        /// Occurs just before a map document is saved, either by the user or automatically.
        /// </summary>
		[Category("Application")]
		public event OBDELIXHostBeforeSave_EventHandler BeforeSave
		{
			add	{ _beforeSaveEvent = (OBDELIXHostBeforeSave_EventHandler) System.Delegate.Combine(_beforeSaveEvent, value); }
			remove	{ _beforeSaveEvent = (OBDELIXHostBeforeSave_EventHandler) System.Delegate.Remove(_beforeSaveEvent, value); }
		}

        private OBDELIXHostBeforeAction_EventHandler _beforeCloseEvent;
        /// <summary>
        /// Occurs just before the Document object is closed.
        /// </summary>
        [Category("Application")]
        public event OBDELIXHostBeforeAction_EventHandler BeforeClose
        {
            add { _beforeCloseEvent = (OBDELIXHostBeforeAction_EventHandler)System.Delegate.Combine(_beforeCloseEvent, value); }
            remove { _beforeCloseEvent = (OBDELIXHostBeforeAction_EventHandler)System.Delegate.Remove(_beforeCloseEvent, value); }
        }
		#endregion

		#region Constructor
		/// <summary>
		/// Constructor
		/// </summary>
		public OBDELIXMapPointAppEvents(IContainer container)
		{
			// container must not be null; registering first lets the container dispose this
			// component together with its other members.
			container.Add(this);
			InitializeComponent();
		}

        /// <summary>
        /// OBDELIXMapPointAppEvents ctor
		/// </summary>
		public OBDELIXMapPointAppEvents() : base()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion

		#region Properties
		/// <summary>
		/// The name of the class.
		/// </summary>
		[Browsable(false)]
		public override string ClassName
		{
			get
			{
				// Fixed label returned for every instance, overriding the base class's ClassName.
				return "Microsoft MapPoint Events";
			}
		}
		#endregion

		#region Private/Protected methods
        /// <summary>
        /// Handlers run in subscription order within one multicast call; if one throws, the
        /// handlers after it do not run and the exception is passed to AddinModule.DoError.
        /// </summary>
        internal void DoNew()
		{
			if (_newEvent != null)
			{
                try
				{
					_newEvent(this, EventArgs.Empty);

				}
				catch(Exception ex)
				{
					AddinModule.DoError(ex);
				}
			}
		}
        internal void DoOpen()
		{
			if (_openEvent != null)
			{
                try
				{
			        _openEvent(this, EventArgs.Empty);

				}
				catch(Exception ex)
				{
					AddinModule.DoError(ex);
				}
			}
		}
        internal void DoQuit()
		{
			if (_quitEvent != null)
			{
                try
				{
			        _quitEvent(this, EventArgs.Empty);

				}
				catch(Exception ex)
				{
					AddinModule.DoError(ex);
				}
			}
		}
		
		/// <summary>
		/// The cancel flag is seeded from the caller and read back after the handlers have run. For
		/// example, cancel comes in false, a handler sets e.Cancel to true, and the caller sees
		/// true. If a handler throws, cancel keeps its incoming value because the copy-back line is
		/// skipped.
		/// </summary>
		internal void DoBeforeSave(bool saveAsUI, ref bool cancel)
		{
			if (_beforeSaveEvent != null)
			{
                try
				{
                    OBDELIXHostBeforeSaveEventArgs e = new OBDELIXHostBeforeSaveEventArgs(null, saveAsUI, cancel);
					_beforeSaveEvent(this, e);
                    cancel = e.Cancel;
				}
				catch(Exception ex)
				{
					AddinModule.DoError(ex);
				}
			}
		}

        /// <summary>
        /// Uses the same seed-and-copy-back scheme as DoBeforeSave, without the save-as flag; with
        /// no subscribers, cancel is left untouched.
        /// </summary>
        internal void DoBeforeClose(ref bool cancel)
        {
            if (_beforeCloseEvent != null)
            {
                try
                {
                    OBDELIXHostBeforeActionEventArgs e = new OBDELIXHostBeforeActionEventArgs(null, cancel);
                    _beforeCloseEvent(this, e);
                    cancel = e.Cancel;
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }
		#endregion
	}
	#endregion
}
