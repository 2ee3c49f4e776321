/*
 * Wraps Office command bar controls for an add-in: an application event sink that forwards window
 * activation, a component that hooks a built-in control by Id, and designer-facing collections of
 * control wrappers, combo box strings, folder pages and folder names. The control collections
 * reuse or create a wrapper per control tag, find or create the matching Office CommandBarControl,
 * connect the wrapper to it, and insert the wrapper last. Their insert hooks then link the wrapper
 * back to the collection and the add-in module. Removal and clearing go through the wrappers'
 * Dispose or the owner's uninstall method. COM arguments passed to the event callbacks here are
 * released after the handler runs.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Configuration.Install;
using System.Collections.Specialized;
using System.Runtime.InteropServices;
using System.Drawing;
using Microsoft.Office.Core;

namespace ObroVik.MSO
{
    public partial class OBDELIXAddinModule
    {
        #region FrontPage code
        public partial class FrontPageApplicationEvents_SinkHelper : IFrontPageApplicationEvents, IDisposable
        {
            /// <summary>
            /// Hands the window to the events object only when one is set, then releases the COM
            /// argument through Globals.ReleaseComObject whether or not it was forwarded.
            /// </summary>
            void IFrontPageApplicationEvents.WindowActivate(Object webWindow)
            {
                if (events != null)
                {
                    events.DoWindowActivate(webWindow);
                }
                Globals.ReleaseComObject(webWindow);
            }

            /// <summary>
            /// Follows the WindowActivate pattern: forward when events is set, then release the
            /// window argument either way.
            /// </summary>
            void IFrontPageApplicationEvents.WindowDeactivate(Object webWindow)
            {
                if (events != null)
                {
                    events.DoWindowDeactivate(webWindow);
                }
                Globals.ReleaseComObject(webWindow);
            }
        }
        #endregion
    }

    #region A built-in control
    [ComVisible(false)]
    [ToolboxBitmap(typeof(OBDELIXBuiltInControl), "BuiltinControl.bmp")]
    [Designer(typeof(OBDELIXBuiltInControlDesigner))]
    [DesignTimeVisible(true)]
    [ToolboxItem(false)]
    public sealed partial class OBDELIXBuiltInControl : Component
    {
        #region Actions
        /// <summary>
        /// Raised from OnButtonClick and OnControlChange. When DisableStandardAction is true and at
        /// least one handler is attached, a button click is reported back to Office as handled.
        /// </summary>
        [Description("This event fires before the host application begins the standard action of the built-in control.")]
        public event OBDELIXAction_EventHandler Action;
        #endregion

        #region Data
        // Required designer variable.
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Optional bar that limits where Uninstall searches for the built-in control; while null,
        /// Uninstall searches the host application's whole CommandBars collection instead.
        /// </summary>
        private OBDELIXCommandBar commandBar = null;
        /// <summary>
        /// Read only in OnButtonClick, where it becomes the handled flag if an Action handler is
        /// attached; combo box changes ignore it.
        /// </summary>
        private bool disableStandardAction = false;
        /// <summary>
        /// Tag kept on this side of COM, starting as a fresh GUID string per instance; each
        /// IsConnected check writes it onto the Office control.
        /// </summary>
        private String officeTag = "";
        /// <summary>
        /// Id of the hooked built-in control; the setter keeps it at 1 or more, and Uninstall
        /// treats 1 as nothing to reset.
        /// </summary>
        private int id = 1;
        private CommandBarControl control = null;
        /// <summary>
        /// Backs IsConnected; the shown code reads it but does not assign it.
        /// </summary>
        private bool isConnectedControl = false;

        /// <summary>
        /// Set by UpdateControlObj or the internal AddinModule property; the click and change
        /// handlers report handler exceptions through it, and Uninstall does nothing while it is
        /// null.
        /// </summary>
        private OBDELIXAddinModule addinModule = null;
        #endregion

        #region Initialization/Disposing
        /// <summary>
        /// Registers with the designer container before initialization, so the container's own
        /// disposal also disposes this component.
        /// </summary>
        public OBDELIXBuiltInControl(System.ComponentModel.IContainer container)
        {
            container.Add(this);
            InitializeComponent();
        }

        public OBDELIXBuiltInControl()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only the COM control is released here; the command bar reference is just
                // dropped, since the OBDELIXCommandBar is not owned by this component.
                if (control != null) Globals.ReleaseComObject(control);
                commandBar = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each instance starts with a new GUID string as its Office tag, so two of these
        /// components share a tag only if ControlTag is set explicitly.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            officeTag = Guid.NewGuid().ToString();
        }
        #endregion

        #region Properties
        [Description("A reference to an OBDELIXCommandBar that contains the УhookedФ command bar control.")]
        [Browsable(true)]
        public OBDELIXCommandBar CommandBar
        {
            get { return this.commandBar; }
            set { this.commandBar = value; }
        }

        [DefaultValue(false)]
        [Description("Disables the standard action of the built-in control.")]
        [Browsable(true)]
        public bool DisableStandardAction
        {
            get { return this.disableStandardAction; }
            set { this.disableStandardAction = value; }
        }

        [DefaultValue(1)]
        [Description("An ID of the УhookedФ command bar control.")]
        [Browsable(true)]
        public int Id
        {
            get { return id; }
            // Values of 0 or less are stored as 1; for example, setting -5 leaves Id at 1.
            set
            {
                this.id = value;
                if (this.id <= 0) this.id = 1;
            }
        }

        [Description("Specifies a Tag.")]
        [Browsable(true)]
        [TypeConverterAttribute(typeof(OBDELIXNewGuidConvertor))]
        [EditorAttribute(typeof(OBDELIXNewGuidEditor),
            typeof(System.Drawing.Design.UITypeEditor))]
        public String ControlTag
        {
            // While connected the live Office tag is returned, otherwise the locally kept value.
            get { return (IsConnected) ? this.control.Tag : this.officeTag; }
            set
            {
                // The local copy is updated in both states, so a later connection or IsConnected
                // check writes this value back to the Office control.
                if (IsConnected) this.control.Tag = value;
                this.officeTag = value;
            }
        }
        #endregion

        #region Implementation
        [Browsable(false)]
        [DefaultValue(false)]
        public bool IsConnected
        {
            // Reading this property is a live probe with side effects: it writes the local tag to
            // the Office control. If that write throws, the component disconnects, releases the
            // COM object and clears ControlObj before returning the flag.
            get
            {
                if (isConnectedControl)
                {
                    try
                    {
                        (ControlObj as CommandBarControl).Tag = officeTag;
                    }
                    catch
                    {
                        Disconnect();
                        Globals.ReleaseComObject(ControlObj);
                        ControlObj = null;
                    }
                }
                return isConnectedControl;
            }
        }
        [DefaultValue(null)]
        [Browsable(false)]
        public object ControlObj
        {
            get { return control; }
            // Assignment goes through Connect instead of storing the field, so the null
            // assignments in IsConnected and Uninstall also pass through Connect.
            set { Connect(value); }
        }
        internal OBDELIXAddinModule AddinModule
        {
            get { return addinModule; }
            set { addinModule = value; }
        }
        /// <summary>
        /// A null module leaves the current one in place; either way the Office tag is pushed again
        /// if the control is still connected.
        /// </summary>
        public void UpdateControlObj(OBDELIXAddinModule addinModule)
        {
            if (addinModule != null) this.addinModule = addinModule;
            this.UpdateOfficeTag();
        }
        internal void UpdateOfficeTag()
        {
            if (IsConnected) (ControlObj as CommandBarControl).Tag = officeTag;
        }

        /// <summary>
        /// Handled becomes DisableStandardAction only when a handler is attached; without handlers
        /// it stays false. Handler exceptions go to AddinModule.DoError, and the button argument is
        /// released on every path.
        /// </summary>
        private void OnButtonClick(CommandBarButton button, ref bool handled)
        {
            handled = false;
            if (Action != null)
            {
                handled = disableStandardAction;
                try
                {
                    Action(this);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
            Globals.ReleaseComObject(button);
        }

        /// <summary>
        /// Combo box changes raise the same Action event, but there is no handled flag, so
        /// DisableStandardAction has no effect here; the combo argument is released afterwards.
        /// </summary>
        private void OnControlChange(CommandBarComboBox combo)
        {
            if (Action != null)
            {
                try
                {
                    Action(this);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(ex);
                }
            }
            Globals.ReleaseComObject(combo);
        }
        #endregion

        #region Uninstall & Reset
        /// <summary>
        /// Resets the hooked built-in control back to its standard state in Office. Nothing happens
        /// without an add-in module or while Id is 1.
        /// </summary>
        internal void Uninstall()
        {
            if (this.addinModule != null)
            {
                if (this.id == 1) return;
                if (this.commandBar != null)
                {
                    // With a connected OBDELIXCommandBar the search covers only that bar; the final
                    // argument asks FindControl to include controls that are not visible.
                    if (this.commandBar.IsConnected) this.ControlObj = (this.commandBar.CommandBarObj as CommandBar).FindControl(Type.Missing, this.id, Type.Missing, Type.Missing, true);
                }
                else
                {
                    // The application's CommandBars object is fetched on first need and cached on
                    // the add-in module for later calls.
                    if (this.addinModule.CommandBarsObj == null) this.addinModule.CommandBarsObj = this.addinModule.GetAppCommandBars();
                    if (this.addinModule.CommandBarsObj != null) this.ControlObj = (this.addinModule.CommandBarsObj as _CommandBars).FindControl(Type.Missing, this.id, Type.Missing, Type.Missing);
                }
                // Reset is called only when the probe in IsConnected passes; afterwards the
                // reference is released and ControlObj set to null so the component stops holding
                // the control.
                if (this.IsConnected)
                {
                    (this.ControlObj as CommandBarControl).Reset();
                    Globals.ReleaseComObject(this.ControlObj);
                    this.ControlObj = null;
                }
            }
        }
        #endregion
    }
    #endregion

    #region Control Collections
    #region Generic Collections
    /// <summary>
    /// Shared base for the wrapper collections: a typed indexer, a duplicate-free Add, and removal
    /// that routes through the owner via RemoveControl.
    /// </summary>
    [ComVisible(false)]
    public abstract class OBDELIXBaseControlCollection : System.Collections.CollectionBase
	{
        protected bool disposed = false;

        /// <summary>
        /// Bar or popup that owns the collection, as supplied by the subclass.
        /// </summary>
        public abstract object Owner { get; }

        public OBDELIXCommandBarControl this[int index]
        {
            get { return (OBDELIXCommandBarControl)List[index]; }
        }
        /// <summary>
        /// Adding a wrapper that is already present returns it without a second entry, so subclass
        /// insert hooks run only on a real insert.
        /// </summary>
        public OBDELIXCommandBarControl Add(OBDELIXCommandBarControl control)
        {
            if (List.Contains(control)) return control;
            if (List.Add(control) >= 0)
            {
                return control;
            }
            return null;
        }
        /// <summary>
        /// Subclasses validate the arguments, find or create the Office control, and connect the
        /// wrapper before inserting it.
        /// </summary>
        public abstract OBDELIXCommandBarControl Add(Type controlType, String controlTag, int id, int before, bool temporary);
        public OBDELIXCommandBarControl Add(Type controlType)
        {
            // Shorthand with a new GUID tag, Id 1, Before 0 and a non-temporary control;
            // subclasses pass Id 1 and Before 0 to Office as Type.Missing.
            return Add(controlType, Guid.NewGuid().ToString(), 1, 0, false);
        }
        public void Clear()
        {
            // Nothing in this loop removes items directly. It ends only when disposing the first
            // wrapper takes it out of the list, so a wrapper's Dispose must remove it from its
            // collection.
            while (List.Count > 0)
            {
                this[0].Dispose();
            }
        }
        public void RemoveAt(int index)
        {
            // Indexes outside 0..Count-1 are ignored instead of throwing; as in Clear, the removal
            // itself happens through the wrapper's Dispose.
            if (index >= 0 && index < this.Count) this[index].Dispose();
        }
        public int IndexOf(OBDELIXCommandBarControl control)
        {
            return (List.IndexOf(control));
        }
        public bool Contains(System.Object control)
        {
            return List.Contains(control);
        }
        /// <summary>
        /// Order matters here. The owner uninstalls the Office control while the wrapper still
        /// points at this collection; only then is the back link cleared and the entry dropped.
        /// Wrappers not in the list are ignored.
        /// </summary>
        public void Remove(OBDELIXCommandBarControl control)
        {
            if (List.IndexOf(control) != -1)
            {
                RemoveControl(control);
                control.SetCollection(null);
                List.Remove(control);
            }
        }
        protected abstract void RemoveControl(OBDELIXCommandBarControl control);
	}
    #endregion

    #region CommandBarControlCollection
    [TypeConverterAttribute(typeof(OBDELIXCommandBarControlCollectionConverter))]
    [EditorAttribute(typeof(OBDELIXCommandBarControlCollectionEditor),
        typeof(System.Drawing.Design.UITypeEditor))]
    [ComVisible(false)]
    public sealed class OBDELIXCommandBarControlCollection : OBDELIXBaseControlCollection, IDisposable
    {
        /// <summary>
        /// Command bar that owns these wrappers; it supplies the connection state, the add-in
        /// module, the Temporary flag and the Office CommandBar for new controls.
        /// </summary>
        private OBDELIXCommandBar owner = null;
        public OBDELIXCommandBarControlCollection(OBDELIXCommandBar commandBar)
        {
            owner = commandBar;
        }

        /// <summary>
        /// Finalizer and Dispose share one path; the disposed flag makes Clear run at most once.
        /// </summary>
        ~OBDELIXCommandBarControlCollection()
        {
            Dispose();
        }

        public void Dispose()
        {
            if (!disposed)
            {
                disposed = true;
                Clear();
            }
            GC.SuppressFinalize(this);
        }
        public override Object Owner
        {
            get { return owner; }
        }

        /// <summary>
        /// Adds a control only when the owning bar is connected and the add-in module has a
        /// container; otherwise it throws, naming the bar. Arguments are checked in order: the tag,
        /// then an Id of at least 1, then a non-negative Before.
        /// </summary>
        public override OBDELIXCommandBarControl Add(Type controlType, String controlTag, int id, int before, bool temporary)
        {
            #region Initialization & Checking
            if (owner.IsConnected && owner.AddinModule != null &&
                owner.AddinModule.GetContainer() != null)
            {
                // An empty or null tag is rejected because the tag is the key for both the wrapper
                // reuse lookup and the Office search below.
                if (controlTag == String.Empty || controlTag == null)
                {
                    throw new ApplicationException("The 'ControlTag' field can not be empty.");
                }
                else if (id < 1)
                {
                    throw new ApplicationException("The 'Id' field can not be less than 1.");
                }
                else if (before < 0)
                {
                    throw new ApplicationException("The 'Before' field can not be less than 0.");
                }
                else
                {
                    MsoControlType officeType = MsoControlType.msoControlButton;
                    // A wrapper already registered under this tag on the add-in module is reused
                    // instead of a new one; the switch then only picks the Office control type.
                    OBDELIXCommandBarControl control = owner.AddinModule.
                        GetControlTagList()[controlTag] as OBDELIXCommandBarControl;
                    // Matching uses the short type name, so any type whose Name equals one of
                    // these strings takes that branch. The last two branches keep officeType at
                    // msoControlButton.
                    switch (controlType.Name)
                    {
                        case "OBDELIXCommandBarButton":
                            officeType = MsoControlType.msoControlButton;
                            if (control == null) { control = new OBDELIXCommandBarButton(); }
                            break;
                        case "OBDELIXCommandBarComboBox":
                            officeType = MsoControlType.msoControlComboBox;
                            if (control == null) { control = new OBDELIXCommandBarComboBox(); }
                            break;
                        case "OBDELIXCommandBarDropDownList":
                            officeType = MsoControlType.msoControlDropdown;
                            if (control == null) control = new OBDELIXCommandBarDropDownList();
                            break;
                        case "OBDELIXCommandBarEdit":
                            officeType = MsoControlType.msoControlEdit;
                            if (control == null) { control = new OBDELIXCommandBarEdit(); }
                            break;
                        case "OBDELIXCommandBarPopup":
                            officeType = MsoControlType.msoControlPopup;
                            if (control == null) { control = new OBDELIXCommandBarPopup(); }
                            break;
                        case "OBDELIXCommandBarControl":
                            if (control == null) { control = new OBDELIXCommandBarControl(); }
                            break;
                        case "OBDELIXCommandBarAdvancedControl":
                            if (control == null) { control = new OBDELIXCommandBarAdvancedControl(); }
                            break;
                        // Unsupported types only show a message. Unless the tag list already held
                        // a wrapper, control stays null and the method returns null; a reused
                        // wrapper here is handled as a button.
                        default:
                            MessageBox.Show("Unsupported type.", "Office Extension Toolkit", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            break;
                    }
                    #endregion

                    if (control != null)
                    {
                        CommandBarControl tempControl = null;
                        try
                        {
                            // Popups with a built-in Id are searched by Id, first on this bar and
                            // then across the application; this path never creates a new popup.
                            if (control is OBDELIXCommandBarPopup && id > 1)
                            {
                                tempControl = owner.AddinModule.FindControlObj
                                    (owner.CommandBarObj as CommandBar,
                                    MsoControlType.msoControlPopup, id) as CommandBarControl;
                                if (tempControl == null) tempControl = owner.AddinModule.FindControlObj
                                    (MsoControlType.msoControlPopup, id) as CommandBarPopup;
                            }
                            else
                            {
                                // Other controls are looked up by tag, on this bar first and then
                                // application-wide, so an Office control already carrying the tag
                                // is reused rather than duplicated.
                                tempControl = owner.AddinModule.FindControlObj(owner.CommandBarObj as CommandBar,
                                    officeType, controlTag) as CommandBarControl;
                                if (tempControl == null) 
                                {
                                    tempControl = owner.AddinModule.FindControlObj(
                                        officeType, controlTag) as CommandBarControl;

                                    if (tempControl == null && owner.IsCollectionExists)
                                    {
                                        // A new control is added only when both searches fail and
                                        // the bar has a Controls collection. Id 1 and Before 0 are
                                        // sent as Type.Missing: Id 1 with Before 0 adds a plain
                                        // control at the default position, while Id 5 with Before
                                        // 2 requests built-in control 5 at position 2. A temporary
                                        // bar forces temporary controls.
                                        tempControl = (owner.CommandBarObj as CommandBar).Controls.Add(officeType,
                                            (id > 1) ? id : Type.Missing, "", (before == 0) ? Type.Missing : before,
                                            (owner.Temporary) ? true : temporary);
                                    }
                                }
                            }
                            // The wrapper is configured before ControlObj is set and enters the
                            // list only after it holds its Office control; UpdateOfficeTag runs
                            // after connecting so the tag reaches that control.
                            if (tempControl != null)
                            {
                                control.AddinModule = owner.AddinModule;
                                control.ControlTag = controlTag;
                                owner.AddinModule.AddToContainer(control);
                                control.Before = before;
                                control.Temporary = (owner.Temporary) ? true : temporary;
                                control.Id = id;
                                control.ControlObj = tempControl;
                                control.UpdateOfficeTag();
                                return Add(control);
                            }
                            else if (control != null)
                            {
                                // No Office control was found or created, so the unused wrapper is
                                // disposed and the method returns null.
                                control.Dispose();
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any failure disposes the wrapper and rethrows as
                            // ApplicationException; the message names the Id for built-in controls
                            // (Id above 1) and the tag otherwise.
                            if (control != null)
                            {
                                control.Dispose();
                            }

                            if (id > 1)
                            {
                                throw new ApplicationException("The built-in control with Id=" + id +
                                    " can not be added to a command bar: " + ex.Message);
                            }
                            else
                            {
                                throw new ApplicationException("The control with ControlTag=" + controlTag +
                                    " can not be added to a command bar: " + ex.Message);
                            }
                        }
                    }
                }
            }
            else
            {
                // Reached when the bar is not connected or when the add-in module or its container
                // is missing; all three cases report the bar as not connected.
                throw new ApplicationException("The '" + owner.CommandBarName + "' command bar is not connected.");
            }
            return null;
        }

        /// <summary>
        /// Called by Remove before the wrapper is unlinked, so the owning bar uninstalls the Office
        /// control.
        /// </summary>
        protected override void RemoveControl(OBDELIXCommandBarControl control)
        {
            owner.UninstallControl(control);
        }

        public OBDELIXCommandBarControl GetControlByTag(string tag)
        {
            for (int i = 0; i < this.Count; i++)
            {
                // Matching uses Globals.CompareOBDELIXStrings instead of plain equality; the first
                // match in list order wins.
                if (Globals.CompareOBDELIXStrings(this[i].Tag, tag))
                {
                    return this[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Same first-match search as GetControlByTag, but over ControlTag instead of Tag.
        /// </summary>
        public OBDELIXCommandBarControl GetControlByControlTag(string controlTag)
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (Globals.CompareOBDELIXStrings(this[i].ControlTag, controlTag))
                {
                    return this[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Every successful insert, whichever Add overload made it, links the wrapper to this
        /// collection and to the owner's add-in module.
        /// </summary>
        protected override void OnInsertComplete(int index, Object value)
        {
            base.OnInsertComplete(index, value);
            OBDELIXCommandBarControl control = value as OBDELIXCommandBarControl;
            if (control != null)
            {
                control.SetCollection(this);
                control.AddinModule = owner.AddinModule;
            }
        }
    }
    #endregion

    #region CommandBarPopupControlCollection
    [EditorAttribute(typeof(OBDELIXCommandBarPopupControlCollectionEditor),
        typeof(System.Drawing.Design.UITypeEditor))]
    [ComVisible(false)]
    [TypeConverterAttribute(typeof(OBDELIXCommandBarControlCollectionConverter))]
    public sealed class OBDELIXCommandBarPopupControlCollection : OBDELIXBaseControlCollection, IDisposable
    {
        /// <summary>
        /// Popup that owns these wrappers; new Office controls are added to its CommandBarPopup's
        /// Controls.
        /// </summary>
        private OBDELIXCommandBarPopup owner = null;
        public OBDELIXCommandBarPopupControlCollection(OBDELIXCommandBarPopup commandBarPopup)
        {
            owner = commandBarPopup;
        }

        ~OBDELIXCommandBarPopupControlCollection()
        {
            Dispose();
        }

        public void Dispose()
        {
            if (!disposed)
            {
                disposed = true;
                Clear();
            }
            GC.SuppressFinalize(this);
        }
        public override Object Owner
        {
            get { return owner; }
        }

        /// <summary>
        /// Same rules as OBDELIXCommandBarControlCollection.Add, but new Office controls go under the
        /// owning popup, and OBDELIXCommandBarAdvancedControl is not accepted here.
        /// </summary>
        public override OBDELIXCommandBarControl Add(Type controlType, String controlTag, int id, int before, bool temporary)
        {
            #region Initialization & Checking
            // Connection, container and argument checks match the command bar collection; the
            // error for a missing connection names the popup's Caption instead of a bar name.
            if (owner.IsConnected && owner.AddinModule != null &&
                owner.AddinModule.GetContainer() != null)
            {
                if (controlTag == String.Empty || controlTag == null)
                {
                    throw new ApplicationException("The 'ControlTag' field can not be empty.");
                }
                else if (id < 1)
                {
                    throw new ApplicationException("The 'Id' field can not be less than 1.");
                }
                else if (before < 0)
                {
                    throw new ApplicationException("The 'Before' field can not be less than 0.");
                }
                else
                {
                    MsoControlType officeType = MsoControlType.msoControlButton;
                    OBDELIXCommandBarControl control = owner.AddinModule.
                        GetControlTagList()[controlTag] as OBDELIXCommandBarControl;
                    switch (controlType.Name)
                    {
                        case "OBDELIXCommandBarButton":
                            officeType = MsoControlType.msoControlButton;
                            if (control == null) { control = new OBDELIXCommandBarButton(); }
                            break;
                        case "OBDELIXCommandBarComboBox":
                            officeType = MsoControlType.msoControlComboBox;
                            if (control == null) { control = new OBDELIXCommandBarComboBox(); }
                            break;
                        case "OBDELIXCommandBarDropDownList":
                            officeType = MsoControlType.msoControlDropdown;
                            if (control == null) control = new OBDELIXCommandBarDropDownList();
                            break;
                        case "OBDELIXCommandBarEdit":
                            officeType = MsoControlType.msoControlEdit;
                            if (control == null) { control = new OBDELIXCommandBarEdit(); }
                            break;
                        case "OBDELIXCommandBarPopup":
                            officeType = MsoControlType.msoControlPopup;
                            if (control == null) { control = new OBDELIXCommandBarPopup(); }
                            break;
                        case "OBDELIXCommandBarControl":
                            if (control == null) { control = new OBDELIXCommandBarControl(); }
                            break;
                        default:
                            MessageBox.Show("Unsupported type.", "Office Extension Toolkit", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            break;
                    }
                    #endregion

                    if (control != null)
                    {
                        CommandBarControl tempControl = null;
                        try
                        {
                            // Built-in popups are searched by Id, first within the owner's
                            // CommandBarObj and then across the application.
                            if (control is OBDELIXCommandBarPopup && id > 1)
                            {
                                tempControl = owner.AddinModule.FindControlObj(owner.CommandBarObj,
                                    MsoControlType.msoControlPopup, id) as CommandBarControl;
                                if (tempControl == null) tempControl = owner.AddinModule.FindControlObj
                                    (MsoControlType.msoControlPopup, id) as CommandBarPopup;
                            }
                            else
                            {
                                // The tag lookup starts within the owner's CommandBarObj and then
                                // widens to the whole application before anything is created.
                                tempControl = owner.AddinModule.FindControlObj(owner.CommandBarObj,
                                        officeType, controlTag) as CommandBarControl;
                                if (tempControl == null)
                                {
                                    tempControl = owner.AddinModule.FindControlObj(
                                        officeType, controlTag) as CommandBarControl;

                                    if (tempControl == null && owner.IsCollectionExists)
                                    {
                                        // New controls go under the popup's own Office control,
                                        // with the same Type.Missing mapping for Id 1 and Before 0
                                        // and the same forced temporary flag.
                                        tempControl = (owner.ControlObj as CommandBarPopup).Controls.Add(officeType,
                                            (id > 1) ? id : Type.Missing, "", (before == 0) ? Type.Missing : before,
                                            (owner.Temporary) ? true : temporary);
                                    }
                                }
                            }
                            // Configuration order matches the command bar collection: properties
                            // first, then ControlObj, then the tag push, then insertion.
                            if (tempControl != null)
                            {
                                control.AddinModule = owner.AddinModule;
                                control.ControlTag = controlTag;
                                owner.AddinModule.AddToContainer(control);
                                control.Before = before;
                                control.Temporary = (owner.Temporary) ? true : temporary;
                                control.Id = id;
                                control.ControlObj = tempControl;
                                control.UpdateOfficeTag();
                                return Add(control);
                            }
                            else if (control != null)
                            {
                                control.Dispose();
                            }
                        }
                        catch (Exception ex)
                        {
                            // Failures dispose the wrapper and rethrow, naming the Id when it is
                            // above 1 and the tag otherwise.
                            if (control != null)
                            {
                                control.Dispose();
                            }

                            if (id > 1)
                            {
                                throw new ApplicationException("The built-in control with Id=" + id +
                                    " can not be added to a command bar: " + ex.Message);
                            }
                            else
                            {
                                throw new ApplicationException("The control with ControlTag=" + controlTag +
                                    " can not be added to a command bar: " + ex.Message);
                            }
                        }
                    }
                }
            }
            else
            {
                throw new ApplicationException("The '" + owner.Caption + "' popup is not connected.");
            }
            return null;
        }

        protected override void RemoveControl(OBDELIXCommandBarControl control)
        {
            owner.UninstallControl(control);
        }

        /// <summary>
        /// Depth-first search: each control's own Tag is checked before its children, and a popup's
        /// subtree is searched fully before later siblings. For example, with items A, popup P
        /// holding B, then C, and a tag matching both B and C, B is returned.
        /// </summary>
        public OBDELIXCommandBarControl GetControlByTag(string tag, bool recursive)
        {
            OBDELIXCommandBarControl control = null;
            for (int i = 0; i < this.Count; i++)
            {
                control = this[i];
                if (Globals.CompareOBDELIXStrings(control.Tag, tag))
                {
                    return this[i];
                }
                else if (recursive && (control is OBDELIXCommandBarPopup))
                {
                    control = ((OBDELIXCommandBarPopup)control).Controls.
                        GetControlByTag(tag, true);
                    if (control != null)
                    {
                        return control;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Uses the same depth-first order as GetControlByTag, comparing ControlTag; with recursive
        /// false only this level is searched.
        /// </summary>
        public OBDELIXCommandBarControl GetControlByControlTag(string controlTag, bool recursive)
        {
            OBDELIXCommandBarControl control = null;
            for (int i = 0; i < this.Count; i++)
            {
                control = this[i];
                if (Globals.CompareOBDELIXStrings(control.ControlTag, controlTag))
                {
                    return this[i];
                }
                else if (recursive && (control is OBDELIXCommandBarPopup))
                {
                    control = ((OBDELIXCommandBarPopup)control).Controls.
                        GetControlByControlTag(controlTag, true);
                    if (control != null)
                    {
                        return control;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Links each inserted wrapper to this collection and to the popup's add-in module.
        /// </summary>
        protected override void OnInsertComplete(int index, Object value)
        {
            base.OnInsertComplete(index, value);
            OBDELIXCommandBarControl control = value as OBDELIXCommandBarControl;
            if (control != null)
            {
                control.SetCollection(this);
                control.AddinModule = owner.AddinModule;
            }
        }
    }
    #endregion

    #region StringCollection
    [EditorAttribute("System.Windows.Forms.Design.StringCollectionEditor, System.Design",
        "System.Drawing.Design.UITypeEditor, System.Drawing")]
    [TypeConverterAttribute(typeof(OBDELIXStringCollectionConverter))]
    [ComVisible(false)]
    public sealed class OBDELIXStringCollection : StringCollection
    {
        #region Data
        /// <summary>
        /// Set once by Dispose; nothing in the shown code reads it.
        /// </summary>
        private bool disposed = false;
        /// <summary>
        /// Combo box whose items this list holds, exposed through Owner.
        /// </summary>
        private OBDELIXCustomCommandBarComboBox owner = null;
        #endregion

        public OBDELIXStringCollection(OBDELIXCustomCommandBarComboBox comboBox)
        {
            owner = comboBox;
        }

        ~OBDELIXStringCollection()
        {
            Dispose();
        }

        public void Dispose()
        {
            if (!(this.disposed))
            {
                this.disposed = true;
            }
            GC.SuppressFinalize(this);
        }


        /// <summary>
        /// Add, Clear and RemoveAt hide the StringCollection members with new instead of overriding
        /// them, so the events fire only for calls made through an OBDELIXStringCollection
        /// reference. Add raises OnInsertComplete with the index the base list assigned, after the
        /// string is stored.
        /// </summary>
        public new int Add(string value)
        {
            int index = base.Add(value);
            if (index >= 0)
            {
                this.InsertComplete(index, value);
            }
            return index;
        }

        /// <summary>
        /// Empties the list by removing index 0 repeatedly, so each removal raises
        /// OnRemoveComplete(0); three items give three events, all with index 0.
        /// </summary>
        public new void Clear()
        {
            while (base.Count > 0)
            {
                this.RemoveAt(0);
            }
        }

        /// <summary>
        /// The event fires after removal with the index the string had; an invalid index throws
        /// from base.RemoveAt before any event.
        /// </summary>
        public new void RemoveAt(int index)
        {
            base.RemoveAt(index);
            this.RemoveComplete(index);
        }

        public OBDELIXCustomCommandBarComboBox Owner
        {
            get { return owner; }
        }

        #region Events
        internal delegate void OBDELIXOnInsertComplete_EventHandler(int index, string value);
        /// <summary>
        /// Internal hook raised by Add, giving subscribers the new item's index and text.
        /// </summary>
        internal event OBDELIXOnInsertComplete_EventHandler OnInsertComplete;
        private void InsertComplete(int index, string value)
        {
            if (OnInsertComplete != null)
            {
                OnInsertComplete(index, value);
            }
        }

        internal delegate void OBDELIXOnRemoveComplete_EventHandler(int index);
        /// <summary>
        /// Internal hook raised by RemoveAt and, once per item, by Clear.
        /// </summary>
        internal event OBDELIXOnRemoveComplete_EventHandler OnRemoveComplete;
        private void RemoveComplete(int index)
        {
            if (OnRemoveComplete != null)
            {
                OnRemoveComplete(index);
            }
        }
        #endregion
    }
    #endregion
    #endregion

    #region FolderPage Code
    [EditorAttribute(typeof(OBDELIXOlFolderPageCollectionEditor),
        typeof(System.Drawing.Design.UITypeEditor))]
    [TypeConverterAttribute(typeof(OBDELIXOlFolderPageCollectionConverter))]
    [ComVisible(false)]
    public class OBDELIXOlFolderPageCollection : System.Collections.CollectionBase, IDisposable
    {
        private bool disposed = false;
        /// <summary>
        /// Add-in module that owns the pages, stored as given and exposed through Owner.
        /// </summary>
        private OBDELIXAddinModule owner = null;

        public OBDELIXOlFolderPageCollection(OBDELIXAddinModule owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// Finalizer and Dispose share a path; the disposed flag keeps Clear to a single run.
        /// </summary>
        ~OBDELIXOlFolderPageCollection()
        {
            Dispose();
        }

        public void Dispose()
        {
            if (!disposed)
            {
                disposed = true;
                Clear();
            }
            GC.SuppressFinalize(this);
        }

        public OBDELIXAddinModule Owner
        {
            get { return owner; }
        }
        
        public OBDELIXOlFolderPage this[int index]
        {
            get { return (OBDELIXOlFolderPage)List[index]; }
        }

		/// <summary>
		/// A page already present is returned without a second entry; OnInsertComplete sets the
		/// back link on a real insert.
		/// </summary>
		public OBDELIXOlFolderPage Add(OBDELIXOlFolderPage page)
		{
			if (List.Contains(page)) return page;
			if (List.Add(page) >= 0)
			{
				return page;
			}
			return null;
		}

		/// <summary>
		/// Loops until the list is empty, relying on each page's Dispose to take it out of the
		/// list.
		/// </summary>
		public void Clear()
		{
			while (List.Count > 0)
			{
				this[0].Dispose();
			}
		}

		/// <summary>
		/// There is no range check: an invalid index throws ArgumentOutOfRangeException from the
		/// list indexer before any Dispose.
		/// </summary>
		public void RemoveAt(int index)
		{
			this[index].Dispose();
		}

		public int IndexOf(OBDELIXOlFolderPage page)
		{
			return (List.IndexOf(page));
		}

		/// <summary>
		/// Returns the first page whose FolderName matches under CompareOBDELIXStrings, or -1 when none
		/// does.
		/// </summary>
		public int IndexOf(string pageName)
		{
			int index = -1;
			for (int i = 0; i < this.Count; i++)
			{
				if (Globals.CompareOBDELIXStrings(this[i].FolderName, pageName))
				{
					index = i;
					break;
				}
			}
			return index;
		}

		public bool Contains(System.Object page)
		{
			return List.Contains(page);
		}

		/// <summary>
		/// Unlinks and removes the page without disposing it, unlike Clear and RemoveAt; pages not
		/// in the list are ignored.
		/// </summary>
		public void Remove(OBDELIXOlFolderPage page)
		{
			if (List.IndexOf(page) != -1)
			{
				page.SetCollection(null);
				List.Remove(page);
			}
		}

		/// <summary>
		/// Every inserted page gets its back link to this collection.
		/// </summary>
		protected override void OnInsertComplete(int index, Object value)
		{
			base.OnInsertComplete(index, value);
			OBDELIXOlFolderPage page = value as OBDELIXOlFolderPage;
			if (page != null)
			{
				page.SetCollection(this);
			}
		}
    }

    [EditorAttribute("System.Windows.Forms.Design.StringCollectionEditor, System.Design",
        "System.Drawing.Design.UITypeEditor, System.Drawing")]
    [TypeConverterAttribute(typeof(OBDELIXFolderNamesCollectionConverter))]
    [ComVisible(false)]
    public sealed class OBDELIXFolderNamesCollection : StringCollection
    {
        #region Data
        private bool disposed = false;
        /// <summary>
        /// Untyped owner given by the creator and only handed back through Owner.
        /// </summary>
        private System.Object owner = null;
        #endregion

        public OBDELIXFolderNamesCollection(object owner)
        {
            this.owner = owner;
        }

        ~OBDELIXFolderNamesCollection()
        {
            Dispose();
        }

        /// <summary>
        /// Only marks the collection disposed; the stored names are left in place.
        /// </summary>
        public void Dispose()
        {
            if (!(this.disposed))
            {
                this.disposed = true;
            }
            GC.SuppressFinalize(this);
        }
        public System.Object Owner
        {
            get { return owner; }
        }
    }
    #endregion
}
