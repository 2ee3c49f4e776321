/*
 * Turns a long list of host application notifications into ordinary .NET events on a designer
 * component derived from OBDELIXBaseAppEvents. Each notification has three parts: a private
 * delegate field, a public event whose add and remove accessors update that field under the
 * instance lock, and an internal Do method that code elsewhere in the assembly calls to raise it.
 * Raising does nothing when the field is null. Otherwise the handlers run with this component as
 * sender, and any exception is handed to AddinModule.DoError instead of escaping. The QueryCancel
 * raisers and the keystroke raiser also return a boolean through a ref parameter, copied from the
 * event args' Cancel flag once the handlers finish.
 */
namespace ObroVik.MSO
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The attributes control how designers treat the component. ToolboxItem(false) keeps it out of
    /// the toolbox, while DesignTimeVisible(true) still lets it appear on a design surface once
    /// added in code. ComVisible(false) keeps the type out of COM registration, and ToolboxBitmap
    /// names an image resource looked up next to this type. The class adds no state of its own
    /// beyond the delegate fields and the designer container, so every raiser reads only its own
    /// field.
    /// </summary>
    [ToolboxBitmap(typeof(OBDELIXVisioAppEvents), "Visio.bmp"), ToolboxItem(false), ComVisible(false), DesignTimeVisible(true)]
    public class OBDELIXVisioAppEvents : OBDELIXBaseAppEvents
    {
        /// <summary>
        /// Backing delegate for AppActivated. It is null until the first handler is added and
        /// becomes null again when the last one is removed, and DoAppActivated tests exactly that.
        /// The field keeps an Event suffix because an event with explicit add and remove accessors
        /// cannot be invoked by its own name, so every raise in this class has to go through the
        /// field.
        /// </summary>
        private OBDELIXHostActiveObject_EventHandler AppActivatedEvent;
        /// <summary>
        /// Category only groups the event under Application in a property grid and has no effect at
        /// run time. Every event below carries the same category, so they all appear in one group.
        /// </summary>
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler AppActivated
        {
            // Synchronized on an instance accessor locks on this object itself. Adds and removes
            // on any of the events in this class are therefore serialized against each other, not
            // only against the same event. When the field is null, Delegate.Combine returns the
            // new handler on its own; otherwise it appends it. Adding the same handler twice makes
            // it run twice per raise.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.AppActivatedEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Combine(this.AppActivatedEvent, value);
            }

            // Delegate.Remove takes out the last matching occurrence in the invocation list.
            // Removing a handler that was never added leaves the field unchanged without an error,
            // and removing the only handler sets the field back to null, which turns
            // DoAppActivated into a no-op again.
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.AppActivatedEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Remove(this.AppActivatedEvent, value);
            }
        }

        /// <summary>
        /// Backing delegate for AppDeactivated, raised only through DoAppDeactivated. It uses the
        /// same handler type and the same add and remove pattern as AppActivated, so subscribers
        /// receive the sender and one object argument.
        /// </summary>
        private OBDELIXHostActiveObject_EventHandler AppDeactivatedEvent;
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler AppDeactivated
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.AppDeactivatedEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Combine(this.AppDeactivatedEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.AppDeactivatedEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Remove(this.AppDeactivatedEvent, value);
            }
        }

        /// <summary>
        /// Backing delegate for AppObjActivated. It is kept separate from AppActivated so a
        /// subscriber can listen to one without the other, even though both are raised with a
        /// single object argument.
        /// </summary>
        private OBDELIXHostActiveObject_EventHandler AppObjActivatedEvent;
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler AppObjActivated
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.AppObjActivatedEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Combine(this.AppObjActivatedEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.AppObjActivatedEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Remove(this.AppObjActivatedEvent, value);
            }
        }

        /// <summary>
        /// Backing delegate for AppObjDeactivated, the counterpart of AppObjActivated. It is raised
        /// only from DoAppObjDeactivated.
        /// </summary>
        private OBDELIXHostActiveObject_EventHandler AppObjDeactivatedEvent;
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler AppObjDeactivated
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.AppObjDeactivatedEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Combine(this.AppObjDeactivatedEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.AppObjDeactivatedEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Remove(this.AppObjDeactivatedEvent, value);
            }
        }

        /// <summary>
        /// Backing delegate for BeforeQuit. It uses the plain handler type and DoBeforeQuit returns
        /// nothing, so no answer from subscribers flows back to the caller. Vetoing a quit goes
        /// through QueryCancelQuit instead.
        /// </summary>
        private OBDELIXHostActiveObject_EventHandler BeforeQuitEvent;
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler BeforeQuit
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.BeforeQuitEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Combine(this.BeforeQuitEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.BeforeQuitEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Remove(this.BeforeQuitEvent, value);
            }
        }

        /// <summary>
        /// Backing delegate for BeforeModal. Together with AfterModal it forms a before and after
        /// pair, but this class does not track whether AfterModal follows. Each is raised only when
        /// its own Do method is called.
        /// </summary>
        private OBDELIXHostActiveObject_EventHandler BeforeModalEvent;
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler BeforeModal
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.BeforeModalEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Combine(this.BeforeModalEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.BeforeModalEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Remove(this.BeforeModalEvent, value);
            }
        }
        
        /// <summary>
        /// Backing delegate for AfterModal, the second half of the pair started by BeforeModal.
        /// Each of the two events has its own subscriber list.
        /// </summary>
        private OBDELIXHostActiveObject_EventHandler AfterModalEvent;
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler AfterModal
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.AfterModalEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Combine(this.AfterModalEvent, value);
            }
            
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.AfterModalEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Remove(this.AfterModalEvent, value);
            }
        }

        /// <summary>
        /// Backing delegate for WindowOpened. DoWindowOpened passes its window argument through
        /// unchanged as the second argument to the handlers.
        /// </summary>
        private OBDELIXHostActiveObject_EventHandler WindowOpenedEvent;
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler WindowOpened
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.WindowOpenedEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Combine(this.WindowOpenedEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.WindowOpenedEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Remove(this.WindowOpenedEvent, value);
            }
        }

        /// <summary>
        /// Backing delegate for SelectionChanged. Its raiser forwards a window object, not a
        /// selection object, so handlers receive whatever the caller passed as the window.
        /// </summary>
        private OBDELIXHostActiveObject_EventHandler SelectionChangedEvent;
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler SelectionChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.SelectionChangedEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Combine(this.SelectionChangedEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.SelectionChangedEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Remove(this.SelectionChangedEvent, value);
            }
        }

        /// <summary>
        /// Backing delegate for BeforeWindowClosed. It is informational only; the cancellable path
        /// for closing a window is QueryCancelWindowClose, which has its own delegate and handler
        /// type.
        /// </summary>
        private OBDELIXHostActiveObject_EventHandler BeforeWindowClosedEvent;
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler BeforeWindowClosed
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.BeforeWindowClosedEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Combine(this.BeforeWindowClosedEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.BeforeWindowClosedEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Remove(this.BeforeWindowClosedEvent, value);
            }
        }

        /// <summary>
        /// Backing delegate for WindowActivated, fed by DoWindowActivated with a window object.
        /// </summary>
        private OBDELIXHostActiveObject_EventHandler WindowActivatedEvent;
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler WindowActivated
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.WindowActivatedEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Combine(this.WindowActivatedEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.WindowActivatedEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Remove(this.WindowActivatedEvent, value);
            }
        }

        /// <summary>
        /// Backing delegate for BeforeWindowSelDelete. Like the other Before events with the plain
        /// handler type, it cannot return a veto to the caller.
        /// </summary>
        private OBDELIXHostActiveObject_EventHandler BeforeWindowSelDeleteEvent;
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler BeforeWindowSelDelete
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.BeforeWindowSelDeleteEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Combine(this.BeforeWindowSelDeleteEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.BeforeWindowSelDeleteEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Remove(this.BeforeWindowSelDeleteEvent, value);
            }
        }

        /// <summary>
        /// Backing delegate for BeforeWindowPageTurn. It pairs with WindowTurnedToPage, and both
        /// raisers take a window object.
        /// </summary>
        private OBDELIXHostActiveObject_EventHandler BeforeWindowPageTurnEvent;
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler BeforeWindowPageTurn
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.BeforeWindowPageTurnEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Combine(this.BeforeWindowPageTurnEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.BeforeWindowPageTurnEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Remove(this.BeforeWindowPageTurnEvent, value);
            }
        }
        
        /// <summary>
        /// Backing delegate for WindowTurnedToPage, the after half of the page-turn pair.
        /// </summary>
        private OBDELIXHostActiveObject_EventHandler WindowTurnedToPageEvent;
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler WindowTurnedToPage
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.WindowTurnedToPageEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Combine(this.WindowTurnedToPageEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.WindowTurnedToPageEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Remove(this.WindowTurnedToPageEvent, value);
            }
        }

        /// <summary>
        /// Backing delegate for DocumentOpened. This and the other document events receive a doc
        /// object from their raisers.
        /// </summary>
        private OBDELIXHostActiveObject_EventHandler DocumentOpenedEvent;
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler DocumentOpened
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.DocumentOpenedEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Combine(this.DocumentOpenedEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.DocumentOpenedEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Remove(this.DocumentOpenedEvent, value);
            }
        }

        /// <summary>
        /// Backing delegate for DocumentCreated. It is kept distinct from DocumentOpened so a
        /// handler can tell the two cases apart by which event fired.
        /// </summary>
        private OBDELIXHostActiveObject_EventHandler DocumentCreatedEvent;
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler DocumentCreated
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.DocumentCreatedEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Combine(this.DocumentCreatedEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.DocumentCreatedEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Remove(this.DocumentCreatedEvent, value);
            }
        }
        
        /// <summary>
        /// Backing delegate for DocumentSaved. It pairs with BeforeDocumentSave, declared further
        /// down.
        /// </summary>
        private OBDELIXHostActiveObject_EventHandler DocumentSavedEvent;
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler DocumentSaved
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.DocumentSavedEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Combine(this.DocumentSavedEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.DocumentSavedEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Remove(this.DocumentSavedEvent, value);
            }
        }

        /// <summary>
        /// Backing delegate for DocumentSavedAs. It pairs with BeforeDocumentSaveAs and is separate
        /// from DocumentSaved, so a subscriber to one is not called for the other.
        /// </summary>
        private OBDELIXHostActiveObject_EventHandler DocumentSavedAsEvent;
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler DocumentSavedAs
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.DocumentSavedAsEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Combine(this.DocumentSavedAsEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.DocumentSavedAsEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Remove(this.DocumentSavedAsEvent, value);
            }
        }
        
        /// <summary>
        /// Backing delegate for DocumentChanged, raised by DoDocumentChanged with the doc object.
        /// </summary>
        private OBDELIXHostActiveObject_EventHandler DocumentChangedEvent;
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler DocumentChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.DocumentChangedEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Combine(this.DocumentChangedEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.DocumentChangedEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Remove(this.DocumentChangedEvent, value);
            }
        }

        /// <summary>
        /// Backing delegate for BeforeDocumentClose. It is informational only;
        /// QueryCancelDocumentClose is the event whose handlers can set Cancel.
        /// </summary>
        private OBDELIXHostActiveObject_EventHandler BeforeDocumentCloseEvent;
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler BeforeDocumentClose
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.BeforeDocumentCloseEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Combine(this.BeforeDocumentCloseEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.BeforeDocumentCloseEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Remove(this.BeforeDocumentCloseEvent, value);
            }
        }
        
        /// <summary>
        /// Backing delegate for StyleAdded. The style events receive a style object from their
        /// raisers.
        /// </summary>
        private OBDELIXHostActiveObject_EventHandler StyleAddedEvent;
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler StyleAdded
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.StyleAddedEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Combine(this.StyleAddedEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.StyleAddedEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Remove(this.StyleAddedEvent, value);
            }
        }
        
        /// <summary>
        /// Backing delegate for StyleChanged.
        /// </summary>
        private OBDELIXHostActiveObject_EventHandler StyleChangedEvent;
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler StyleChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.StyleChangedEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Combine(this.StyleChangedEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.StyleChangedEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Remove(this.StyleChangedEvent, value);
            }
        }

        /// <summary>
        /// Backing delegate for BeforeStyleDelete. It pairs with QueryCancelStyleDelete for a veto
        /// and with StyleDeleteCanceled for the outcome, all three raised by separate Do methods.
        /// </summary>
        private OBDELIXHostActiveObject_EventHandler BeforeStyleDeleteEvent;
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler BeforeStyleDelete
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.BeforeStyleDeleteEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Combine(this.BeforeStyleDeleteEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.BeforeStyleDeleteEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Remove(this.BeforeStyleDeleteEvent, value);
            }
        }
        
        /// <summary>
        /// Backing delegate for MasterAdded. The master events receive a master object.
        /// </summary>
        private OBDELIXHostActiveObject_EventHandler MasterAddedEvent;
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler MasterAdded
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.MasterAddedEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Combine(this.MasterAddedEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.MasterAddedEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Remove(this.MasterAddedEvent, value);
            }
        }

        /// <summary>
        /// Backing delegate for MasterChanged.
        /// </summary>
        private OBDELIXHostActiveObject_EventHandler MasterChangedEvent;
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler MasterChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.MasterChangedEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Combine(this.MasterChangedEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.MasterChangedEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Remove(this.MasterChangedEvent, value);
            }
        }

        /// <summary>
        /// Backing delegate for BeforeMasterDelete. The veto path is QueryCancelMasterDelete.
        /// </summary>
        private OBDELIXHostActiveObject_EventHandler BeforeMasterDeleteEvent;
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler BeforeMasterDelete
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.BeforeMasterDeleteEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Combine(this.BeforeMasterDeleteEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.BeforeMasterDeleteEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Remove(this.BeforeMasterDeleteEvent, value);
            }
        }
        
        /// <summary>
        /// Backing delegate for PageAdded. The page events receive a page object.
        /// </summary>
        private OBDELIXHostActiveObject_EventHandler PageAddedEvent;
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler PageAdded
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.PageAddedEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Combine(this.PageAddedEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.PageAddedEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Remove(this.PageAddedEvent, value);
            }
        }
        
        /// <summary>
        /// Backing delegate for PageChanged.
        /// </summary>
        private OBDELIXHostActiveObject_EventHandler PageChangedEvent;
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler PageChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.PageChangedEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Combine(this.PageChangedEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.PageChangedEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Remove(this.PageChangedEvent, value);
            }
        }

        /// <summary>
        /// Backing delegate for BeforePageDelete. The veto path is QueryCancelPageDelete.
        /// </summary>
        private OBDELIXHostActiveObject_EventHandler BeforePageDeleteEvent;
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler BeforePageDelete
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.BeforePageDeleteEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Combine(this.BeforePageDeleteEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.BeforePageDeleteEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Remove(this.BeforePageDeleteEvent, value);
            }
        }

        /// <summary>
        /// Backing delegate for ShapeAdded. The shape events receive a shape object.
        /// </summary>
        private OBDELIXHostActiveObject_EventHandler ShapeAddedEvent;
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler ShapeAdded
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.ShapeAddedEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Combine(this.ShapeAddedEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.ShapeAddedEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Remove(this.ShapeAddedEvent, value);
            }
        }

        /// <summary>
        /// Backing delegate for BeforeSelectionDelete. Its raiser passes a selection object, and
        /// the veto path is QueryCancelSelectionDelete.
        /// </summary>
        private OBDELIXHostActiveObject_EventHandler BeforeSelectionDeleteEvent;
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler BeforeSelectionDelete
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.BeforeSelectionDeleteEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Combine(this.BeforeSelectionDeleteEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.BeforeSelectionDeleteEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Remove(this.BeforeSelectionDeleteEvent, value);
            }
        }
        
        /// <summary>
        /// Backing delegate for ShapeChanged.
        /// </summary>
        private OBDELIXHostActiveObject_EventHandler ShapeChangedEvent;
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler ShapeChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.ShapeChangedEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Combine(this.ShapeChangedEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.ShapeChangedEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Remove(this.ShapeChangedEvent, value);
            }
        }
        
        /// <summary>
        /// Backing delegate for SelectionAdded. Its raiser passes a selection object rather than a
        /// single shape.
        /// </summary>
        private OBDELIXHostActiveObject_EventHandler SelectionAddedEvent;
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler SelectionAdded
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.SelectionAddedEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Combine(this.SelectionAddedEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.SelectionAddedEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Remove(this.SelectionAddedEvent, value);
            }
        }

        /// <summary>
        /// Backing delegate for BeforeShapeDelete, raised with a shape object.
        /// </summary>
        private OBDELIXHostActiveObject_EventHandler BeforeShapeDeleteEvent;
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler BeforeShapeDelete
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.BeforeShapeDeleteEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Combine(this.BeforeShapeDeleteEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.BeforeShapeDeleteEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Remove(this.BeforeShapeDeleteEvent, value);
            }
        }

        /// <summary>
        /// Backing delegate for TextChanged. Its raiser passes a shape object, not a string, so
        /// handlers must read the text from that object themselves.
        /// </summary>
        private OBDELIXHostActiveObject_EventHandler TextChangedEvent;
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler TextChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.TextChangedEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Combine(this.TextChangedEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.TextChangedEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Remove(this.TextChangedEvent, value);
            }
        }

        /// <summary>
        /// Backing delegate for CellChanged. It is raised with a cell object, as is FormulaChanged,
        /// but the two have independent subscriber lists.
        /// </summary>
        private OBDELIXHostActiveObject_EventHandler CellChangedEvent;
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler CellChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.CellChangedEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Combine(this.CellChangedEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.CellChangedEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Remove(this.CellChangedEvent, value);
            }
        }
        
        /// <summary>
        /// Backing delegate for MarkerEvent, one of the few events with its own handler type. That
        /// type carries a sequence number and a context string in addition to the application
        /// object, so handlers written for the common handler type cannot be attached here.
        /// </summary>
        private OBDELIXVisioMarker_EventHandler MarkerEventEvent;
        [Category("Application")]
        public event OBDELIXVisioMarker_EventHandler MarkerEvent
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.MarkerEventEvent = (OBDELIXVisioMarker_EventHandler)Delegate.Combine(this.MarkerEventEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.MarkerEventEvent = (OBDELIXVisioMarker_EventHandler)Delegate.Remove(this.MarkerEventEvent, value);
            }
        }

        /// <summary>
        /// Backing delegate for NoEventsPending, raised with the app object.
        /// </summary>
        private OBDELIXHostActiveObject_EventHandler NoEventsPendingEvent;
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler NoEventsPending
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.NoEventsPendingEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Combine(this.NoEventsPendingEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.NoEventsPendingEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Remove(this.NoEventsPendingEvent, value);
            }
        }

        /// <summary>
        /// Backing delegate for VisioIsIdle, raised with the app object.
        /// </summary>
        private OBDELIXHostActiveObject_EventHandler VisioIsIdleEvent;
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler VisioIsIdle
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.VisioIsIdleEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Combine(this.VisioIsIdleEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.VisioIsIdleEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Remove(this.VisioIsIdleEvent, value);
            }
        }

        /// <summary>
        /// Backing delegate for MustFlushScopeBeginning. It pairs with MustFlushScopeEnded, but
        /// nothing in this class enforces that the two are raised in matching order.
        /// </summary>
        private OBDELIXHostActiveObject_EventHandler MustFlushScopeBeginningEvent;
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler MustFlushScopeBeginning
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.MustFlushScopeBeginningEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Combine(this.MustFlushScopeBeginningEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.MustFlushScopeBeginningEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Remove(this.MustFlushScopeBeginningEvent, value);
            }
        }

        /// <summary>
        /// Backing delegate for MustFlushScopeEnded, the closing half of the flush-scope pair.
        /// </summary>
        private OBDELIXHostActiveObject_EventHandler MustFlushScopeEndedEvent;
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler MustFlushScopeEnded
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.MustFlushScopeEndedEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Combine(this.MustFlushScopeEndedEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.MustFlushScopeEndedEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Remove(this.MustFlushScopeEndedEvent, value);
            }
        }

        /// <summary>
        /// Backing delegate for RunModeEntered. It and DesignModeEntered both receive a doc object.
        /// </summary>
        private OBDELIXHostActiveObject_EventHandler RunModeEnteredEvent;
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler RunModeEntered
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.RunModeEnteredEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Combine(this.RunModeEnteredEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.RunModeEnteredEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Remove(this.RunModeEnteredEvent, value);
            }
        }

        /// <summary>
        /// Backing delegate for DesignModeEntered, the counterpart of RunModeEntered.
        /// </summary>
        private OBDELIXHostActiveObject_EventHandler DesignModeEnteredEvent;
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler DesignModeEntered
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.DesignModeEnteredEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Combine(this.DesignModeEnteredEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.DesignModeEnteredEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Remove(this.DesignModeEnteredEvent, value);
            }
        }

        /// <summary>
        /// Backing delegate for BeforeDocumentSave. It is informational only and has no ref result.
        /// </summary>
        private OBDELIXHostActiveObject_EventHandler BeforeDocumentSaveEvent;
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler BeforeDocumentSave
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.BeforeDocumentSaveEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Combine(this.BeforeDocumentSaveEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.BeforeDocumentSaveEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Remove(this.BeforeDocumentSaveEvent, value);
            }
        }

        /// <summary>
        /// Backing delegate for BeforeDocumentSaveAs, the before half of the DocumentSavedAs pair.
        /// </summary>
        private OBDELIXHostActiveObject_EventHandler BeforeDocumentSaveAsEvent;
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler BeforeDocumentSaveAs
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.BeforeDocumentSaveAsEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Combine(this.BeforeDocumentSaveAsEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.BeforeDocumentSaveAsEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Remove(this.BeforeDocumentSaveAsEvent, value);
            }
        }

        /// <summary>
        /// Backing delegate for FormulaChanged, raised with a cell object.
        /// </summary>
        private OBDELIXHostActiveObject_EventHandler FormulaChangedEvent;
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler FormulaChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.FormulaChangedEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Combine(this.FormulaChangedEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.FormulaChangedEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Remove(this.FormulaChangedEvent, value);
            }
        }

        /// <summary>
        /// Backing delegate for ConnectionsAdded. Its raiser forwards one connects object that may
        /// describe several connections; this class does not look inside it.
        /// </summary>
        private OBDELIXHostActiveObject_EventHandler ConnectionsAddedEvent;
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler ConnectionsAdded
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.ConnectionsAddedEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Combine(this.ConnectionsAddedEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.ConnectionsAddedEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Remove(this.ConnectionsAddedEvent, value);
            }
        }

        /// <summary>
        /// Backing delegate for ConnectionsDeleted, the removal counterpart of ConnectionsAdded.
        /// </summary>
        private OBDELIXHostActiveObject_EventHandler ConnectionsDeletedEvent;
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler ConnectionsDeleted
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.ConnectionsDeletedEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Combine(this.ConnectionsDeletedEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.ConnectionsDeletedEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Remove(this.ConnectionsDeletedEvent, value);
            }
        }
        
        /// <summary>
        /// Backing delegate for EnterScope. It uses a dedicated handler type that adds a scope id
        /// and a description to the application object.
        /// </summary>
        private OBDELIXVisioEnterScope_EventHandler EnterScopeEvent;
        [Category("Application")]
        public event OBDELIXVisioEnterScope_EventHandler EnterScope
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.EnterScopeEvent = (OBDELIXVisioEnterScope_EventHandler)Delegate.Combine(this.EnterScopeEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.EnterScopeEvent = (OBDELIXVisioEnterScope_EventHandler)Delegate.Remove(this.EnterScopeEvent, value);
            }
        }
        
        /// <summary>
        /// Backing delegate for ExitScope. Its handler type carries one more boolean than
        /// EnterScope, so the two cannot share a handler method.
        /// </summary>
        private OBDELIXVisioExitScope_EventHandler ExitScopeEvent;
        [Category("Application")]
        public event OBDELIXVisioExitScope_EventHandler ExitScope
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.ExitScopeEvent = (OBDELIXVisioExitScope_EventHandler)Delegate.Combine(this.ExitScopeEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.ExitScopeEvent = (OBDELIXVisioExitScope_EventHandler)Delegate.Remove(this.ExitScopeEvent, value);
            }
        }

        /// <summary>
        /// The QueryCancel* events use OBDELIXHostBeforeAction_EventHandler, so handlers can veto the
        /// pending action through the Cancel flag of the event args.
        /// </summary>
        private OBDELIXHostBeforeAction_EventHandler QueryCancelQuitEvent;
        [Category("Application")]
        public event OBDELIXHostBeforeAction_EventHandler QueryCancelQuit
        {
            // Adding a handler here follows the same locking and combine rules as the other
            // events. The subscriber list is still plain multicast, so every attached handler
            // receives the single args object DoQueryCancelQuit creates.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.QueryCancelQuitEvent = (OBDELIXHostBeforeAction_EventHandler)Delegate.Combine(this.QueryCancelQuitEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.QueryCancelQuitEvent = (OBDELIXHostBeforeAction_EventHandler)Delegate.Remove(this.QueryCancelQuitEvent, value);
            }
        }

        /// <summary>
        /// Backing delegate for QuitCanceled. It takes the plain handler type, so it only reports
        /// the outcome and gives no way to change it.
        /// </summary>
        private OBDELIXHostActiveObject_EventHandler QuitCanceledEvent;
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler QuitCanceled
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.QuitCanceledEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Combine(this.QuitCanceledEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.QuitCanceledEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Remove(this.QuitCanceledEvent, value);
            }
        }

        /// <summary>
        /// Backing delegate for WindowChanged, raised with a window object.
        /// </summary>
        private OBDELIXHostActiveObject_EventHandler WindowChangedEvent;
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler WindowChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.WindowChangedEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Combine(this.WindowChangedEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.WindowChangedEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Remove(this.WindowChangedEvent, value);
            }
        }
        
        /// <summary>
        /// Backing delegate for ViewChanged, also raised with a window object.
        /// </summary>
        private OBDELIXHostActiveObject_EventHandler ViewChangedEvent;
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler ViewChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.ViewChangedEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Combine(this.ViewChangedEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.ViewChangedEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Remove(this.ViewChangedEvent, value);
            }
        }

        /// <summary>
        /// Backing delegate for QueryCancelWindowClose. It uses the before-action handler type, so
        /// handlers receive an args object and not the bare window.
        /// </summary>
        private OBDELIXHostBeforeAction_EventHandler QueryCancelWindowCloseEvent;
        [Category("Application")]
        public event OBDELIXHostBeforeAction_EventHandler QueryCancelWindowClose
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.QueryCancelWindowCloseEvent = (OBDELIXHostBeforeAction_EventHandler)Delegate.Combine(this.QueryCancelWindowCloseEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.QueryCancelWindowCloseEvent = (OBDELIXHostBeforeAction_EventHandler)Delegate.Remove(this.QueryCancelWindowCloseEvent, value);
            }
        }

        /// <summary>
        /// Backing delegate for WindowCloseCanceled, the plain-notification partner of
        /// QueryCancelWindowClose.
        /// </summary>
        private OBDELIXHostActiveObject_EventHandler WindowCloseCanceledEvent;
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler WindowCloseCanceled
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.WindowCloseCanceledEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Combine(this.WindowCloseCanceledEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.WindowCloseCanceledEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Remove(this.WindowCloseCanceledEvent, value);
            }
        }

        /// <summary>
        /// Backing delegate for QueryCancelDocumentClose, raised with the doc wrapped in
        /// before-action args.
        /// </summary>
        private OBDELIXHostBeforeAction_EventHandler QueryCancelDocumentCloseEvent;
        [Category("Application")]
        public event OBDELIXHostBeforeAction_EventHandler QueryCancelDocumentClose
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.QueryCancelDocumentCloseEvent = (OBDELIXHostBeforeAction_EventHandler)Delegate.Combine(this.QueryCancelDocumentCloseEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.QueryCancelDocumentCloseEvent = (OBDELIXHostBeforeAction_EventHandler)Delegate.Remove(this.QueryCancelDocumentCloseEvent, value);
            }
        }
        
        /// <summary>
        /// Backing delegate for DocumentCloseCanceled.
        /// </summary>
        private OBDELIXHostActiveObject_EventHandler DocumentCloseCanceledEvent;
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler DocumentCloseCanceled
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.DocumentCloseCanceledEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Combine(this.DocumentCloseCanceledEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.DocumentCloseCanceledEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Remove(this.DocumentCloseCanceledEvent, value);
            }
        }
        
        /// <summary>
        /// Backing delegate for QueryCancelStyleDelete, raised with the style wrapped in
        /// before-action args.
        /// </summary>
        private OBDELIXHostBeforeAction_EventHandler QueryCancelStyleDeleteEvent;
        [Category("Application")]
        public event OBDELIXHostBeforeAction_EventHandler QueryCancelStyleDelete
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.QueryCancelStyleDeleteEvent = (OBDELIXHostBeforeAction_EventHandler)Delegate.Combine(this.QueryCancelStyleDeleteEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.QueryCancelStyleDeleteEvent = (OBDELIXHostBeforeAction_EventHandler)Delegate.Remove(this.QueryCancelStyleDeleteEvent, value);
            }
        }

        /// <summary>
        /// Backing delegate for StyleDeleteCanceled.
        /// </summary>
        private OBDELIXHostActiveObject_EventHandler StyleDeleteCanceledEvent;
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler StyleDeleteCanceled
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.StyleDeleteCanceledEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Combine(this.StyleDeleteCanceledEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.StyleDeleteCanceledEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Remove(this.StyleDeleteCanceledEvent, value);
            }
        }
        
        /// <summary>
        /// Backing delegate for QueryCancelMasterDelete, raised with the master wrapped in
        /// before-action args.
        /// </summary>
        private OBDELIXHostBeforeAction_EventHandler QueryCancelMasterDeleteEvent;
        [Category("Application")]
        public event OBDELIXHostBeforeAction_EventHandler QueryCancelMasterDelete
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.QueryCancelMasterDeleteEvent = (OBDELIXHostBeforeAction_EventHandler)Delegate.Combine(this.QueryCancelMasterDeleteEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.QueryCancelMasterDeleteEvent = (OBDELIXHostBeforeAction_EventHandler)Delegate.Remove(this.QueryCancelMasterDeleteEvent, value);
            }
        }

        /// <summary>
        /// Backing delegate for MasterDeleteCanceled.
        /// </summary>
        private OBDELIXHostActiveObject_EventHandler MasterDeleteCanceledEvent;
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler MasterDeleteCanceled
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.MasterDeleteCanceledEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Combine(this.MasterDeleteCanceledEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.MasterDeleteCanceledEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Remove(this.MasterDeleteCanceledEvent, value);
            }
        }

        /// <summary>
        /// Backing delegate for QueryCancelPageDelete, raised with the page wrapped in
        /// before-action args.
        /// </summary>
        private OBDELIXHostBeforeAction_EventHandler QueryCancelPageDeleteEvent;
        [Category("Application")]
        public event OBDELIXHostBeforeAction_EventHandler QueryCancelPageDelete
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.QueryCancelPageDeleteEvent = (OBDELIXHostBeforeAction_EventHandler)Delegate.Combine(this.QueryCancelPageDeleteEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.QueryCancelPageDeleteEvent = (OBDELIXHostBeforeAction_EventHandler)Delegate.Remove(this.QueryCancelPageDeleteEvent, value);
            }
        }

        /// <summary>
        /// Backing delegate for PageDeleteCanceled.
        /// </summary>
        private OBDELIXHostActiveObject_EventHandler PageDeleteCanceledEvent;
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler PageDeleteCanceled
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.PageDeleteCanceledEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Combine(this.PageDeleteCanceledEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.PageDeleteCanceledEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Remove(this.PageDeleteCanceledEvent, value);
            }
        }
        
        /// <summary>
        /// Backing delegate for ShapeParentChanged, raised with a shape object.
        /// </summary>
        private OBDELIXHostActiveObject_EventHandler ShapeParentChangedEvent;
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler ShapeParentChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.ShapeParentChangedEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Combine(this.ShapeParentChangedEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.ShapeParentChangedEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Remove(this.ShapeParentChangedEvent, value);
            }
        }

        /// <summary>
        /// Backing delegate for BeforeShapeTextEdit. It pairs with ShapeExitedTextEdit, and both
        /// use the plain handler type with a shape object.
        /// </summary>
        private OBDELIXHostActiveObject_EventHandler BeforeShapeTextEditEvent;
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler BeforeShapeTextEdit
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.BeforeShapeTextEditEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Combine(this.BeforeShapeTextEditEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.BeforeShapeTextEditEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Remove(this.BeforeShapeTextEditEvent, value);
            }
        }

        /// <summary>
        /// Backing delegate for ShapeExitedTextEdit.
        /// </summary>
        private OBDELIXHostActiveObject_EventHandler ShapeExitedTextEditEvent;
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler ShapeExitedTextEdit
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.ShapeExitedTextEditEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Combine(this.ShapeExitedTextEditEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.ShapeExitedTextEditEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Remove(this.ShapeExitedTextEditEvent, value);
            }
        }

        /// <summary>
        /// Backing delegate for QueryCancelSelectionDelete, raised with a selection wrapped in
        /// before-action args.
        /// </summary>
        private OBDELIXHostBeforeAction_EventHandler QueryCancelSelectionDeleteEvent;
        [Category("Application")]
        public event OBDELIXHostBeforeAction_EventHandler QueryCancelSelectionDelete
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.QueryCancelSelectionDeleteEvent = (OBDELIXHostBeforeAction_EventHandler)Delegate.Combine(this.QueryCancelSelectionDeleteEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.QueryCancelSelectionDeleteEvent = (OBDELIXHostBeforeAction_EventHandler)Delegate.Remove(this.QueryCancelSelectionDeleteEvent, value);
            }
        }

        /// <summary>
        /// Backing delegate for SelectionDeleteCanceled.
        /// </summary>
        private OBDELIXHostActiveObject_EventHandler SelectionDeleteCanceledEvent;
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler SelectionDeleteCanceled
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.SelectionDeleteCanceledEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Combine(this.SelectionDeleteCanceledEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.SelectionDeleteCanceledEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Remove(this.SelectionDeleteCanceledEvent, value);
            }
        }

        /// <summary>
        /// Backing delegate for QueryCancelUngroup. Its raiser wraps a selection object in
        /// before-action args.
        /// </summary>
        private OBDELIXHostBeforeAction_EventHandler QueryCancelUngroupEvent;
        [Category("Application")]
        public event OBDELIXHostBeforeAction_EventHandler QueryCancelUngroup
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.QueryCancelUngroupEvent = (OBDELIXHostBeforeAction_EventHandler)Delegate.Combine(this.QueryCancelUngroupEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.QueryCancelUngroupEvent = (OBDELIXHostBeforeAction_EventHandler)Delegate.Remove(this.QueryCancelUngroupEvent, value);
            }
        }

        /// <summary>
        /// Backing delegate for UngroupCanceled.
        /// </summary>
        private OBDELIXHostActiveObject_EventHandler UngroupCanceledEvent;
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler UngroupCanceled
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.UngroupCanceledEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Combine(this.UngroupCanceledEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.UngroupCanceledEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Remove(this.UngroupCanceledEvent, value);
            }
        }
        
        /// <summary>
        /// Backing delegate for QueryCancelConvertToGroup, again raised with a selection wrapped in
        /// args.
        /// </summary>
        private OBDELIXHostBeforeAction_EventHandler QueryCancelConvertToGroupEvent;
        [Category("Application")]
        public event OBDELIXHostBeforeAction_EventHandler QueryCancelConvertToGroup
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.QueryCancelConvertToGroupEvent = (OBDELIXHostBeforeAction_EventHandler)Delegate.Combine(this.QueryCancelConvertToGroupEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.QueryCancelConvertToGroupEvent = (OBDELIXHostBeforeAction_EventHandler)Delegate.Remove(this.QueryCancelConvertToGroupEvent, value);
            }
        }

        /// <summary>
        /// Backing delegate for ConvertToGroupCanceled.
        /// </summary>
        private OBDELIXHostActiveObject_EventHandler ConvertToGroupCanceledEvent;
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler ConvertToGroupCanceled
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.ConvertToGroupCanceledEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Combine(this.ConvertToGroupCanceledEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.ConvertToGroupCanceledEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Remove(this.ConvertToGroupCanceledEvent, value);
            }
        }
        
        /// <summary>
        /// Backing delegate for QueryCancelSuspend, raised with the app object wrapped in
        /// before-action args.
        /// </summary>
        private OBDELIXHostBeforeAction_EventHandler QueryCancelSuspendEvent;
        [Category("Application")]
        public event OBDELIXHostBeforeAction_EventHandler QueryCancelSuspend
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.QueryCancelSuspendEvent = (OBDELIXHostBeforeAction_EventHandler)Delegate.Combine(this.QueryCancelSuspendEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.QueryCancelSuspendEvent = (OBDELIXHostBeforeAction_EventHandler)Delegate.Remove(this.QueryCancelSuspendEvent, value);
            }
        }

        /// <summary>
        /// Backing delegate for SuspendCanceled.
        /// </summary>
        private OBDELIXHostActiveObject_EventHandler SuspendCanceledEvent;
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler SuspendCanceled
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.SuspendCanceledEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Combine(this.SuspendCanceledEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.SuspendCanceledEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Remove(this.SuspendCanceledEvent, value);
            }
        }
        
        /// <summary>
        /// Backing delegate for BeforeSuspend. It uses the plain handler type and, unlike
        /// QueryCancelSuspend, returns nothing to its caller.
        /// </summary>
        private OBDELIXHostActiveObject_EventHandler BeforeSuspendEvent;
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler BeforeSuspend
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.BeforeSuspendEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Combine(this.BeforeSuspendEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.BeforeSuspendEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Remove(this.BeforeSuspendEvent, value);
            }
        }

        /// <summary>
        /// Backing delegate for AfterResume, the counterpart of BeforeSuspend.
        /// </summary>
        private OBDELIXHostActiveObject_EventHandler AfterResumeEvent;
        [Category("Application")]
        public event OBDELIXHostActiveObject_EventHandler AfterResume
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.AfterResumeEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Combine(this.AfterResumeEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.AfterResumeEvent = (OBDELIXHostActiveObject_EventHandler)Delegate.Remove(this.AfterResumeEvent, value);
            }
        }

        /// <summary>
        /// Backing delegate for OnKeystrokeMessageForAddon. It is not named QueryCancel but uses
        /// the same before-action handler type, so its raiser also reports Cancel back through a
        /// ref boolean.
        /// </summary>
        private OBDELIXHostBeforeAction_EventHandler OnKeystrokeMessageForAddonEvent;
        [Category("Application")]
        public event OBDELIXHostBeforeAction_EventHandler OnKeystrokeMessageForAddon
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.OnKeystrokeMessageForAddonEvent = (OBDELIXHostBeforeAction_EventHandler)Delegate.Combine(this.OnKeystrokeMessageForAddonEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.OnKeystrokeMessageForAddonEvent = (OBDELIXHostBeforeAction_EventHandler)Delegate.Remove(this.OnKeystrokeMessageForAddonEvent, value);
            }
        }

        /// <summary>
        /// Designer container for child components. It starts null and is replaced by a new
        /// Container in InitializeComponent during either constructor, so it is never null after
        /// construction.
        /// </summary>
        private System.ComponentModel.Container components = null;

        #region constructors and destructor
        /// <summary>
        /// Designer constructor. The component is added to the supplied container before its own
        /// child container is created. A null container throws at the Add call, and
        /// InitializeComponent then never runs.
        /// </summary>
        public OBDELIXVisioAppEvents(System.ComponentModel.IContainer container)
        {
            ///
            /// Required for Windows.Forms Class Composition Designer support
            ///
            container.Add(this);
            // Runs after registration in both constructors, so the order of the two steps matters
            // only for the container overload.
            InitializeComponent();
        }

        /// <summary>
        /// Parameterless constructor for creating the component in code; it skips container
        /// registration and only creates the child container.
        /// </summary>
        public OBDELIXVisioAppEvents()
        {
            ///
            /// Required for Windows.Forms Class Composition Designer support
            ///
            InitializeComponent();
        }
        
        /// <summary>
        /// Kept as the single place where designer-generated setup lives. Today it only allocates
        /// the child container.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        #endregion
        #region Properties
        /// <summary>
        /// Browsable(false) hides the override from a property grid, so it stays readable in code
        /// but is not editable at design time.
        /// </summary>
        [Browsable(false)]
        public override string ClassName
        {
            get
            {
                // Returns a fixed display name on every call, ignoring any state, so every
                // instance reports the same ClassName.
                return "Microsoft Visio Events";
            }
        }
        #endregion

        #region internal delegates

        /// <summary>
        /// Raises AppActivated with this component as sender and app as the second argument. With
        /// no handler attached the method returns at once. With several, they run in subscription
        /// order, and the first one that throws stops the rest; its exception goes to
        /// AddinModule.DoError, and the caller returns normally either way.
        /// </summary>
        internal void DoAppActivated(object app)
        {
            // The null test separates "no subscribers" from "some subscribers". Invoking the field
            // when it is null would throw, and that exception would fall outside the try.
            if (this.AppActivatedEvent != null)
            {
                try
                {
                    // A single invocation calls the whole multicast list. No handler gets its own
                    // try, so one failure skips every later handler in that raise.
                    this.AppActivatedEvent(this, app);
                }
                catch (Exception ex)
                {
                    // The catch takes any Exception and routes it to AddinModule.DoError, so a
                    // faulty handler never unwinds into the code that called the Do method.
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises AppDeactivated with the app argument passed through unchanged. It follows the
        /// same null test and error routing as DoAppActivated.
        /// </summary>
        internal void DoAppDeactivated(object app)
        {
            if (this.AppDeactivatedEvent != null)
            {
                try
                {
                    this.AppDeactivatedEvent(this, app);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises AppObjActivated. A null app is passed along as is, since nothing here inspects
        /// the argument.
        /// </summary>
        internal void DoAppObjActivated(object app)
        {
            if (this.AppObjActivatedEvent != null)
            {
                try
                {
                    this.AppObjActivatedEvent(this, app);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises AppObjDeactivated with the same no-subscriber shortcut and error routing.
        /// </summary>
        internal void DoAppObjDeactivated(object app)
        {
            if (this.AppObjDeactivatedEvent != null)
            {
                try
                {
                    this.AppObjDeactivatedEvent(this, app);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises BeforeQuit. Nothing is returned, so the caller cannot learn from this method
        /// whether any handler ran or failed.
        /// </summary>
        internal void DoBeforeQuit(object app)
        {
            if (this.BeforeQuitEvent != null)
            {
                try
                {
                    this.BeforeQuitEvent(this, app);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises BeforeModal; exceptions from handlers are handed to AddinModule.DoError.
        /// </summary>
        internal void DoBeforeModal(object app)
        {
            if (this.BeforeModalEvent != null)
            {
                try
                {
                    this.BeforeModalEvent(this, app);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises AfterModal. It is independent of DoBeforeModal, so calling it without a prior
        /// BeforeModal still reaches the subscribers.
        /// </summary>
        internal void DoAfterModal(object app)
        {
            if (this.AfterModalEvent != null)
            {
                try
                {
                    this.AfterModalEvent(this, app);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises WindowOpened with the window object the caller supplies.
        /// </summary>
        internal void DoWindowOpened(object window)
        {
            if (this.WindowOpenedEvent != null)
            {
                try
                {
                    this.WindowOpenedEvent(this, window);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises SelectionChanged with the window object, not a selection, as the second argument.
        /// </summary>
        internal void DoSelectionChanged(object window)
        {
            if (this.SelectionChangedEvent != null)
            {
                try
                {
                    this.SelectionChangedEvent(this, window);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises BeforeWindowClosed; subscribers get no way to report a veto back through this
        /// call.
        /// </summary>
        internal void DoBeforeWindowClosed(object window)
        {
            if (this.BeforeWindowClosedEvent != null)
            {
                try
                {
                    this.BeforeWindowClosedEvent(this, window);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises WindowActivated with the window argument forwarded unchanged.
        /// </summary>
        internal void DoWindowActivated(object window)
        {
            if (this.WindowActivatedEvent != null)
            {
                try
                {
                    this.WindowActivatedEvent(this, window);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises BeforeWindowSelDelete with the window object.
        /// </summary>
        internal void DoBeforeWindowSelDelete(object window)
        {
            if (this.BeforeWindowSelDeleteEvent != null)
            {
                try
                {
                    this.BeforeWindowSelDeleteEvent(this, window);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises BeforeWindowPageTurn, the first half of the page-turn pair.
        /// </summary>
        internal void DoBeforeWindowPageTurn(object window)
        {
            if (this.BeforeWindowPageTurnEvent != null)
            {
                try
                {
                    this.BeforeWindowPageTurnEvent(this, window);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises WindowTurnedToPage, the second half of the pair; the two raisers share no state.
        /// </summary>
        internal void DoWindowTurnedToPage(object window)
        {
            if (this.WindowTurnedToPageEvent != null)
            {
                try
                {
                    this.WindowTurnedToPageEvent(this, window);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises DocumentOpened with the doc object.
        /// </summary>
        internal void DoDocumentOpened(object doc)
        {
            if (this.DocumentOpenedEvent != null)
            {
                try
                {
                    this.DocumentOpenedEvent(this, doc);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises DocumentCreated with the doc object.
        /// </summary>
        internal void DoDocumentCreated(object doc)
        {
            if (this.DocumentCreatedEvent != null)
            {
                try
                {
                    this.DocumentCreatedEvent(this, doc);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises DocumentSaved; a throwing handler ends the raise, and the exception goes to
        /// AddinModule.DoError.
        /// </summary>
        internal void DoDocumentSaved(object doc)
        {
            if (this.DocumentSavedEvent != null)
            {
                try
                {
                    this.DocumentSavedEvent(this, doc);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises DocumentSavedAs with the doc object.
        /// </summary>
        internal void DoDocumentSavedAs(object doc)
        {
            if (this.DocumentSavedAsEvent != null)
            {
                try
                {
                    this.DocumentSavedAsEvent(this, doc);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises DocumentChanged with the doc object.
        /// </summary>
        internal void DoDocumentChanged(object doc)
        {
            if (this.DocumentChangedEvent != null)
            {
                try
                {
                    this.DocumentChangedEvent(this, doc);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises BeforeDocumentClose; it returns nothing, so it cannot stop the close.
        /// </summary>
        internal void DoBeforeDocumentClose(object doc)
        {
            if (this.BeforeDocumentCloseEvent != null)
            {
                try
                {
                    this.BeforeDocumentCloseEvent(this, doc);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises StyleAdded with the style object.
        /// </summary>
        internal void DoStyleAdded(object style)
        {
            if (this.StyleAddedEvent != null)
            {
                try
                {
                    this.StyleAddedEvent(this, style);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises StyleChanged with the style object.
        /// </summary>
        internal void DoStyleChanged(object style)
        {
            if (this.StyleChangedEvent != null)
            {
                try
                {
                    this.StyleChangedEvent(this, style);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises BeforeStyleDelete, the notification that runs separately from the
        /// QueryCancelStyleDelete veto.
        /// </summary>
        internal void DoBeforeStyleDelete(object style)
        {
            if (this.BeforeStyleDeleteEvent != null)
            {
                try
                {
                    this.BeforeStyleDeleteEvent(this, style);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises MasterAdded with the master object.
        /// </summary>
        internal void DoMasterAdded(object master)
        {
            if (this.MasterAddedEvent != null)
            {
                try
                {
                    this.MasterAddedEvent(this, master);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises MasterChanged with the master object.
        /// </summary>
        internal void DoMasterChanged(object master)
        {
            if (this.MasterChangedEvent != null)
            {
                try
                {
                    this.MasterChangedEvent(this, master);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises BeforeMasterDelete with the master object.
        /// </summary>
        internal void DoBeforeMasterDelete(object master)
        {
            if (this.BeforeMasterDeleteEvent != null)
            {
                try
                {
                    this.BeforeMasterDeleteEvent(this, master);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises PageAdded with the page object.
        /// </summary>
        internal void DoPageAdded(object page)
        {
            if (this.PageAddedEvent != null)
            {
                try
                {
                    this.PageAddedEvent(this, page);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises PageChanged with the page object.
        /// </summary>
        internal void DoPageChanged(object page)
        {
            if (this.PageChangedEvent != null)
            {
                try
                {
                    this.PageChangedEvent(this, page);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises BeforePageDelete with the page object.
        /// </summary>
        internal void DoBeforePageDelete(object page)
        {
            if (this.BeforePageDeleteEvent != null)
            {
                try
                {
                    this.BeforePageDeleteEvent(this, page);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises ShapeAdded with the shape object.
        /// </summary>
        internal void DoShapeAdded(object shape)
        {
            if (this.ShapeAddedEvent != null)
            {
                try
                {
                    this.ShapeAddedEvent(this, shape);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises BeforeSelectionDelete with the selection object.
        /// </summary>
        internal void DoBeforeSelectionDelete(object selection)
        {
            if (this.BeforeSelectionDeleteEvent != null)
            {
                try
                {
                    this.BeforeSelectionDeleteEvent(this, selection);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises ShapeChanged with the shape object.
        /// </summary>
        internal void DoShapeChanged(object shape)
        {
            if (this.ShapeChangedEvent != null)
            {
                try
                {
                    this.ShapeChangedEvent(this, shape);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises SelectionAdded with the selection object.
        /// </summary>
        internal void DoSelectionAdded(object selection)
        {
            if (this.SelectionAddedEvent != null)
            {
                try
                {
                    this.SelectionAddedEvent(this, selection);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises BeforeShapeDelete with the shape object.
        /// </summary>
        internal void DoBeforeShapeDelete(object shape)
        {
            if (this.BeforeShapeDeleteEvent != null)
            {
                try
                {
                    this.BeforeShapeDeleteEvent(this, shape);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises TextChanged. The argument is the shape, so handlers must read the new text from
        /// it themselves.
        /// </summary>
        internal void DoTextChanged(object shape)
        {
            if (this.TextChangedEvent != null)
            {
                try
                {
                    this.TextChangedEvent(this, shape);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises CellChanged with the cell object.
        /// </summary>
        internal void DoCellChanged(object cell)
        {
            if (this.CellChangedEvent != null)
            {
                try
                {
                    this.CellChangedEvent(this, cell);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises MarkerEvent with four values after the sender: the app object, the 64-bit
        /// sequence number and the context string, all passed on as received. Neither value is
        /// checked, so a null context string or a negative number reaches handlers untouched. For
        /// example, a call with 7 and "x" gives every handler 7 and "x".
        /// </summary>
        internal void DoMarkerEvent(object app, long sequenceNum, string contextString)
        {
            if (this.MarkerEventEvent != null)
            {
                try
                {
                    // The marker handler type takes the three payload values as separate
                    // parameters rather than one args object, so handlers cannot send anything
                    // back through them.
                    this.MarkerEventEvent(this, app, sequenceNum, contextString);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises NoEventsPending with the app object.
        /// </summary>
        internal void DoNoEventsPending(object app)
        {
            if (this.NoEventsPendingEvent != null)
            {
                try
                {
                    this.NoEventsPendingEvent(this, app);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises VisioIsIdle with the app object. Since it may be raised often, any handler
        /// exception goes to AddinModule.DoError on each occurrence rather than being suppressed
        /// after the first.
        /// </summary>
        internal void DoVisioIsIdle(object app)
        {
            if (this.VisioIsIdleEvent != null)
            {
                try
                {
                    this.VisioIsIdleEvent(this, app);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises MustFlushScopeBeginning with the app object.
        /// </summary>
        internal void DoMustFlushScopeBeginning(object app)
        {
            if (this.MustFlushScopeBeginningEvent != null)
            {
                try
                {
                    this.MustFlushScopeBeginningEvent(this, app);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises MustFlushScopeEnded with the app object.
        /// </summary>
        internal void DoMustFlushScopeEnded(object app)
        {
            if (this.MustFlushScopeEndedEvent != null)
            {
                try
                {
                    this.MustFlushScopeEndedEvent(this, app);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises RunModeEntered with the doc object.
        /// </summary>
        internal void DoRunModeEntered(object doc)
        {
            if (this.RunModeEnteredEvent != null)
            {
                try
                {
                    this.RunModeEnteredEvent(this, doc);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises DesignModeEntered with the doc object.
        /// </summary>
        internal void DoDesignModeEntered(object doc)
        {
            if (this.DesignModeEnteredEvent != null)
            {
                try
                {
                    this.DesignModeEnteredEvent(this, doc);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises BeforeDocumentSave with the doc object.
        /// </summary>
        internal void DoBeforeDocumentSave(object doc)
        {
            if (this.BeforeDocumentSaveEvent != null)
            {
                try
                {
                    this.BeforeDocumentSaveEvent(this, doc);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises BeforeDocumentSaveAs with the doc object.
        /// </summary>
        internal void DoBeforeDocumentSaveAs(object doc)
        {
            if (this.BeforeDocumentSaveAsEvent != null)
            {
                try
                {
                    this.BeforeDocumentSaveAsEvent(this, doc);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises FormulaChanged with the cell object.
        /// </summary>
        internal void DoFormulaChanged(object cell)
        {
            if (this.FormulaChangedEvent != null)
            {
                try
                {
                    this.FormulaChangedEvent(this, cell);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises ConnectionsAdded with the connects object.
        /// </summary>
        internal void DoConnectionsAdded(object connects)
        {
            if (this.ConnectionsAddedEvent != null)
            {
                try
                {
                    this.ConnectionsAddedEvent(this, connects);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises ConnectionsDeleted with the connects object.
        /// </summary>
        internal void DoConnectionsDeleted(object connects)
        {
            if (this.ConnectionsDeletedEvent != null)
            {
                try
                {
                    this.ConnectionsDeletedEvent(this, connects);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises EnterScope with the app object, the scope id and the description, all passed on
        /// unchanged. Matching a later ExitScope to this call is up to the handlers, for example by
        /// comparing scope ids, because this class keeps no record of open scopes.
        /// </summary>
        internal void DoEnterScope(object app, long nScopeID, string bstrDescription)
        {
            if (this.EnterScopeEvent != null)
            {
                try
                {
                    this.EnterScopeEvent(this, app, nScopeID, bstrDescription);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises ExitScope with the same scope id and description as EnterScope plus the
        /// bErrOrCancelled flag, forwarded exactly as received. Nothing here checks that a matching
        /// EnterScope was raised first.
        /// </summary>
        internal void DoExitScope(object app, long nScopeID, string bstrDescription, bool bErrOrCancelled)
        {
            if (this.ExitScopeEvent != null)
            {
                try
                {
                    this.ExitScopeEvent(this, app, nScopeID, bstrDescription, bErrOrCancelled);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Lets handlers veto a quit and reports their answer through lpboolRet. With no handler
        /// attached the ref value is left untouched. For example, if it arrives as false with
        /// nobody subscribed, it stays false.
        /// </summary>
        internal void DoQueryCancelQuit(object app, ref bool lpboolRet)
        {
            if (this.QueryCancelQuitEvent != null)
            {
                try
                {
                    // The incoming ref value goes into the args constructor along with app. One
                    // args instance is then shared by every handler in the list, so each handler
                    // sees whatever earlier handlers left in Cancel.
                    OBDELIXHostBeforeActionEventArgs e = new OBDELIXHostBeforeActionEventArgs(app, lpboolRet);
                    this.QueryCancelQuitEvent(this, e);
                    // Runs only when no handler threw. Example: two handlers are attached, the
                    // first sets Cancel to true and the second throws; the assignment is skipped,
                    // and lpboolRet keeps the value it had on entry.
                    lpboolRet = e.Cancel;
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises QuitCanceled with the app object as a plain notification. It does not read or
        /// change any state left by DoQueryCancelQuit.
        /// </summary>
        internal void DoQuitCanceled(object app)
        {
            if (this.QuitCanceledEvent != null)
            {
                try
                {
                    this.QuitCanceledEvent(this, app);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises WindowChanged with the window object.
        /// </summary>
        internal void DoWindowChanged(object window)
        {
            if (this.WindowChangedEvent != null)
            {
                try
                {
                    this.WindowChangedEvent(this, window);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises ViewChanged with the window object.
        /// </summary>
        internal void DoViewChanged(object window)
        {
            if (this.ViewChangedEvent != null)
            {
                try
                {
                    this.ViewChangedEvent(this, window);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Same veto flow as DoQueryCancelQuit, with the window as the args payload. On return,
        /// lpboolRet holds e.Cancel after every handler has run, or its entry value if there were
        /// no handlers or one threw.
        /// </summary>
        internal void DoQueryCancelWindowClose(object window, ref bool lpboolRet)
        {
            if (this.QueryCancelWindowCloseEvent != null)
            {
                try
                {
                    OBDELIXHostBeforeActionEventArgs e = new OBDELIXHostBeforeActionEventArgs(window, lpboolRet);
                    this.QueryCancelWindowCloseEvent(this, e);
                    lpboolRet = e.Cancel;
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises WindowCloseCanceled as a plain notification with the window object.
        /// </summary>
        internal void DoWindowCloseCanceled(object window)
        {
            if (this.WindowCloseCanceledEvent != null)
            {
                try
                {
                    this.WindowCloseCanceledEvent(this, window);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Veto flow for closing a document. The doc and the incoming ref value seed the args, and
        /// Cancel is copied back only after a clean run of all handlers.
        /// </summary>
        internal void DoQueryCancelDocumentClose(object doc, ref bool lpboolRet)
        {
            if (this.QueryCancelDocumentCloseEvent != null)
            {
                try
                {
                    OBDELIXHostBeforeActionEventArgs e = new OBDELIXHostBeforeActionEventArgs(doc, lpboolRet);
                    this.QueryCancelDocumentCloseEvent(this, e);
                    lpboolRet = e.Cancel;
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises DocumentCloseCanceled with the doc object.
        /// </summary>
        internal void DoDocumentCloseCanceled(object doc)
        {
            if (this.DocumentCloseCanceledEvent != null)
            {
                try
                {
                    this.DocumentCloseCanceledEvent(this, doc);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Veto flow for deleting a style. A handler that leaves Cancel alone passes through
        /// whatever value the args held after construction.
        /// </summary>
        internal void DoQueryCancelStyleDelete(object style, ref bool lpboolRet)
        {
            if (this.QueryCancelStyleDeleteEvent != null)
            {
                try
                {
                    OBDELIXHostBeforeActionEventArgs e = new OBDELIXHostBeforeActionEventArgs(style, lpboolRet);
                    this.QueryCancelStyleDeleteEvent(this, e);
                    lpboolRet = e.Cancel;
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises StyleDeleteCanceled with the style object.
        /// </summary>
        internal void DoStyleDeleteCanceled(object style)
        {
            if (this.StyleDeleteCanceledEvent != null)
            {
                try
                {
                    this.StyleDeleteCanceledEvent(this, style);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Veto flow for deleting a master, built the same way as the other QueryCancel raisers
        /// with the master as payload.
        /// </summary>
        internal void DoQueryCancelMasterDelete(object master, ref bool lpboolRet)
        {
            if (this.QueryCancelMasterDeleteEvent != null)
            {
                try
                {
                    OBDELIXHostBeforeActionEventArgs e = new OBDELIXHostBeforeActionEventArgs(master, lpboolRet);
                    this.QueryCancelMasterDeleteEvent(this, e);
                    lpboolRet = e.Cancel;
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises MasterDeleteCanceled with the master object.
        /// </summary>
        internal void DoMasterDeleteCanceled(object master)
        {
            if (this.MasterDeleteCanceledEvent != null)
            {
                try
                {
                    this.MasterDeleteCanceledEvent(this, master);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Veto flow for deleting a page. When no handler is attached, the caller's lpboolRet comes
        /// back exactly as it was passed in.
        /// </summary>
        internal void DoQueryCancelPageDelete(object page, ref bool lpboolRet)
        {
            if (this.QueryCancelPageDeleteEvent != null)
            {
                try
                {
                    OBDELIXHostBeforeActionEventArgs e = new OBDELIXHostBeforeActionEventArgs(page, lpboolRet);
                    this.QueryCancelPageDeleteEvent(this, e);
                    lpboolRet = e.Cancel;
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises PageDeleteCanceled with the page object.
        /// </summary>
        internal void DoPageDeleteCanceled(object page)
        {
            if (this.PageDeleteCanceledEvent != null)
            {
                try
                {
                    this.PageDeleteCanceledEvent(this, page);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises ShapeParentChanged with the shape object.
        /// </summary>
        internal void DoShapeParentChanged(object shape)
        {
            if (this.ShapeParentChangedEvent != null)
            {
                try
                {
                    this.ShapeParentChangedEvent(this, shape);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises BeforeShapeTextEdit with the shape object.
        /// </summary>
        internal void DoBeforeShapeTextEdit(object shape)
        {
            if (this.BeforeShapeTextEditEvent != null)
            {
                try
                {
                    this.BeforeShapeTextEditEvent(this, shape);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises ShapeExitedTextEdit with the shape object.
        /// </summary>
        internal void DoShapeExitedTextEdit(object shape)
        {
            if (this.ShapeExitedTextEditEvent != null)
            {
                try
                {
                    this.ShapeExitedTextEditEvent(this, shape);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Veto flow for deleting a selection, with the selection as the args payload.
        /// </summary>
        internal void DoQueryCancelSelectionDelete(object selection, ref bool lpboolRet)
        {
            if (this.QueryCancelSelectionDeleteEvent != null)
            {
                try
                {
                    OBDELIXHostBeforeActionEventArgs e = new OBDELIXHostBeforeActionEventArgs(selection, lpboolRet);
                    this.QueryCancelSelectionDeleteEvent(this, e);
                    lpboolRet = e.Cancel;
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises SelectionDeleteCanceled with the selection object.
        /// </summary>
        internal void DoSelectionDeleteCanceled(object selection)
        {
            if (this.SelectionDeleteCanceledEvent != null)
            {
                try
                {
                    this.SelectionDeleteCanceledEvent(this, selection);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Veto flow for ungrouping. The payload is a selection object, and the result comes back
        /// through lpboolRet from Cancel.
        /// </summary>
        internal void DoQueryCancelUngroup(object selection, ref bool lpboolRet)
        {
            if (this.QueryCancelUngroupEvent != null)
            {
                try
                {
                    OBDELIXHostBeforeActionEventArgs e = new OBDELIXHostBeforeActionEventArgs(selection, lpboolRet);
                    this.QueryCancelUngroupEvent(this, e);
                    lpboolRet = e.Cancel;
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises UngroupCanceled with the selection object.
        /// </summary>
        internal void DoUngroupCanceled(object selection)
        {
            if (this.UngroupCanceledEvent != null)
            {
                try
                {
                    this.UngroupCanceledEvent(this, selection);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Veto flow for converting to a group, using a selection as the payload.
        /// </summary>
        internal void DoQueryCancelConvertToGroup(object selection, ref bool lpboolRet)
        {
            if (this.QueryCancelConvertToGroupEvent != null)
            {
                try
                {
                    OBDELIXHostBeforeActionEventArgs e = new OBDELIXHostBeforeActionEventArgs(selection, lpboolRet);
                    this.QueryCancelConvertToGroupEvent(this, e);
                    lpboolRet = e.Cancel;
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises ConvertToGroupCanceled with the selection object.
        /// </summary>
        internal void DoConvertToGroupCanceled(object selection)
        {
            if (this.ConvertToGroupCanceledEvent != null)
            {
                try
                {
                    this.ConvertToGroupCanceledEvent(this, selection);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Veto flow for suspending, with the app object as the payload. Its result is separate
        /// from DoBeforeSuspend, which carries no answer back.
        /// </summary>
        internal void DoQueryCancelSuspend(object app, ref bool lpboolRet)
        {
            if (this.QueryCancelSuspendEvent != null)
            {
                try
                {
                    OBDELIXHostBeforeActionEventArgs e = new OBDELIXHostBeforeActionEventArgs(app, lpboolRet);
                    this.QueryCancelSuspendEvent(this, e);
                    lpboolRet = e.Cancel;
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises SuspendCanceled with the app object.
        /// </summary>
        internal void DoSuspendCanceled(object app)
        {
            if (this.SuspendCanceledEvent != null)
            {
                try
                {
                    this.SuspendCanceledEvent(this, app);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises BeforeSuspend with the app object.
        /// </summary>
        internal void DoBeforeSuspend(object app)
        {
            if (this.BeforeSuspendEvent != null)
            {
                try
                {
                    this.BeforeSuspendEvent(this, app);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Raises AfterResume with the app object.
        /// </summary>
        internal void DoAfterResume(object app)
        {
            if (this.AfterResumeEvent != null)
            {
                try
                {
                    this.AfterResumeEvent(this, app);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Same ref-result flow as the QueryCancel raisers, with the msg object as payload. A
        /// handler sets Cancel to send true back through lpboolRet. If any handler throws,
        /// lpboolRet stays at its entry value, whatever Cancel held at that point.
        /// </summary>
        internal void DoOnKeystrokeMessageForAddon(object msg, ref bool lpboolRet)
        {
            if (this.OnKeystrokeMessageForAddonEvent != null)
            {
                try
                {
                    OBDELIXHostBeforeActionEventArgs e = new OBDELIXHostBeforeActionEventArgs(msg, lpboolRet);
                    this.OnKeystrokeMessageForAddonEvent(this, e);
                    lpboolRet = e.Cancel;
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
