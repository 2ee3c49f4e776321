/*
 * Wraps one Office CommandBarControl COM object in a designable component that also keeps a local
 * copy of each property. While disconnected, getters and setters use only the local fields. Once
 * Connect has attached a COM control, getters read the host and setters write the host first and
 * then the local field, swallowing COM exceptions. UpdateControlObj pushes the stored values to
 * the host and moves the control to its configured position. UpdateProperties decides whether to
 * do that by comparing UpdateCounter with a copy kept per control under HKEY_CURRENT_USER. Each
 * control is identified in the host by officeTag, which IsConnected uses to find it again when the
 * COM reference stops responding.
 */
namespace ObroVik.MSO {

	#region using directives

	using System;
	using System.ComponentModel;
	using System.Drawing.Design;
	using System.Runtime.InteropServices;

	using Microsoft.Office.Core;
	using Microsoft.Win32;
	using System.Diagnostics;

	using ObroVik;

	#endregion

	[
	DesignTimeVisible(false),
	ToolboxItem(false),
	ComVisible(false),
	Designer(typeof(OBDELIXCommandBarControlDesigner))
	]
	public class OBDELIXCommandBarControl : Component {
		private bool disposed = false;

		/// <summary>
		/// This is null until Connect receives a CommandBarControl. It is released when Connect is
		/// given another object and on Dispose.
		/// </summary>
		private CommandBarControl control = null;

		private MsoControlOLEUsage oleUsage = MsoControlOLEUsage.msoControlOLEUsageNeither;
		private OBDELIXOlExplorerItemTypes olExplItemTypes = OBDELIXOlExplorerItemTypes.olMailItem;
		private OBDELIXOlInspectorItemTypes olInspItemTypes = OBDELIXOlInspectorItemTypes.olMail;
		private ADXOLItemTypeAction olItemTypeAction = ADXOLItemTypeAction.obdelixOlActionNone;
		private int height = 0;
		private string onAction = "";
		private string tag = "";
		private int width = 0;
		/// <summary>
		/// Written to the host control's Tag. It is seeded with a new GUID in InitializeComponent
		/// and also names this control's registry subkey under Controls.
		/// </summary>
		private string officeTag = "";
		/// <summary>
		/// IsKeyChanged compares this with the registry copy, so raising it makes the next
		/// UpdateProperties push every property again.
		/// </summary>
		private int updateCounter = 0;
		private bool temporary = false;
		
		private int id = 1;
		OBDELIXBaseControlCollection collection = null;

		//Position
		private int before = 0;
		OBDELIXAddinModule addinModule = null;
		/// <summary>
		/// Together with before and afterID this selects at most one positioning rule. Each
		/// position setter zeroes the other two, and 0 means unused.
		/// </summary>
		private int beforeID = 0;
		private int afterID = 0;

		//Common
		private	string caption = "";
		private bool beginGroup = false;
		private	string descriptionText = "";
		private	bool enabled = true;
		private	int helpContextId = 0;
		private	string helpFile = "";
		private	string parameter = "";
		private	int priority = 0;
		private	string tooltipText = "";
		private	bool visible = true;
		/// <summary>
		/// Set only by Connect with a non-null CommandBarControl and cleared by Disconnect.
		/// IsConnected may revise it after probing the COM object.
		/// </summary>
		protected bool isConnectedControl = false;

		protected System.ComponentModel.Container components = null;

		public OBDELIXCommandBarControl(System.ComponentModel.IContainer container) {
			container.Add(this);
			InitializeComponent();
		}

		public OBDELIXCommandBarControl() {
			InitializeComponent();
		}

		/// <summary>
		/// Removes the component from its owning collection and releases the COM reference only on
		/// the first Dispose(true).
		/// </summary>
		protected override void Dispose(bool disposing) {
			if(disposing) {
				if (!this.disposed) {
					this.disposed = true;
					if (null != this.collection) {
						this.collection.Remove(this);
					}
					if (this.control != null) {
						Globals.ReleaseComObject(this.control);
					}
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.officeTag = System.Guid.NewGuid().ToString();
		}

		#endregion

		#region InternalControlProperties

		[
		DefaultValue(0),
		Browsable(false)
		]
		public int UpdateCounter {
			get {
				return updateCounter;
			}
			set {
				updateCounter = value;
			}
		}

		internal virtual OBDELIXAddinModule AddinModule {
			get {
				return this.addinModule;
			}
			set {
				this.addinModule = value;
			}
		}

		[
		Browsable(true),	Category("Position"),
		DefaultValue(0),
		Description("Indicates the position of the new control on the command bar."),
		RefreshProperties(RefreshProperties.Repaint)
		]
		public int BeforeID {
			get {
				return this.beforeID;
			}
			// Negative values are ignored and leave all three positions untouched. For example,
			// BeforeID = 5 clears AfterID and Before, and a later AfterID = 7 clears BeforeID
			// again.
			set {
				if (value >= 0) {
					this.afterID = 0;
					this.before = 0;
					this.beforeID = value;
				}
			}
		}

		[
		Browsable(true),	Category("Position"),
		DefaultValue(0),
		Description("Indicates the position of the new control on the command bar."),
		RefreshProperties(RefreshProperties.Repaint)
		]
		public int AfterID {
			get	{
				return this.afterID;
			}
			set {
				if (value>=0) {
					this.before = 0;
					this.beforeID = 0;
					this.afterID = value;
				}
			}
		}

		[
		Browsable(true),	Category("Position"),
		DefaultValue(0),
		Description("Indicates the position of the new control on the command bar."),
		RefreshProperties(RefreshProperties.Repaint)
		]
		public int Before {
			get {
				return this.before;
			}
			set {
				if (value>=0) {
					this.beforeID = 0;
					this.afterID = 0;
					this.before = value;
				}
			}
		}		

		[
		Browsable(true),
		DefaultValue(false),
		Description("Specifies that command bar control will appear at the beginning of a group of controls.")
		]
		public bool BeginGroup {
			get {
				if (this.IsConnected) {
					return this.control.BeginGroup;
				} else {
					return this.beginGroup;
				}
			}
			set {
				// The host is written before the local field. If the COM call throws, the empty
				// catch leaves the local field unchanged as well. The same pattern holds for the
				// other host-backed setters.
				try	{
					if (this.IsConnected) {
						control.BeginGroup = value;
					}
					this.beginGroup = value;
				} catch {}
			}
		}

		/// <summary>
		/// The underscore accessors touch only the local field and bypass the host. Subclasses use
		/// them while connected to reach the stored value rather than the host's.
		/// </summary>
		internal bool _BeginGroup {
			get	{
				return this.beginGroup;
			}
			set {
				this.beginGroup = value;
			}
		}
		[
		Browsable(false)
		]
		public virtual bool BuiltIn {
			get	{
				return this.IsConnected && this.control.BuiltIn;
			}
		}

		[
		Browsable(true),
		DefaultValue(""),
		Description("Returns or sets the caption text for a command bar control.")
		]
		public virtual string Caption {
			get	{
				if (this.IsConnected) {
					return this.control.Caption;
				} else {
					return this.caption;
				}
			}
			set	{
				try	{
					if (this.IsConnected) {
						control.Caption = value;
					}
					this.caption = value;
				} catch {}
			}
		}

		internal string _Caption {
			get	{
				return this.caption;
			}
			set	{
				this.caption = value;
			}
		}

		[
		Browsable(false),
		DefaultValue(null)
		]
		public virtual Object ControlObj {
			get	{
				return this.control;
			}
			// Goes through Connect, which releases any previous COM control first. Assigning null
			// leaves the component disconnected.
			set	{
				this.Connect(value);
			}
		}

		[
		Browsable(true),
		DefaultValue(""),
		Description("Returns or sets the description for a command bar control.")
		]
		public string DescriptionText {
			get	{
				if (this.IsConnected) {
					return this.control.DescriptionText;
				} else {
					return this.descriptionText;
				}
			}
			set	{
				try {
					if (this.IsConnected) {
						this.control.DescriptionText = value;
					}
					this.descriptionText = value;
				} catch {}
			}
		}

		[
		Browsable(true),
		TypeConverter(typeof(OBDELIXOlExplorerItemTypesConvertor)),
		Editor(typeof(OBDELIXOlExplorerItemTypesEditor), typeof(UITypeEditor)),
		Description(""),
		DefaultValue(OBDELIXOlExplorerItemTypes.olMailItem)
		]
		public OBDELIXOlExplorerItemTypes OlExplorerItemTypes {
			get {
				return olExplItemTypes;
			}
			set {
				this.olExplItemTypes = value;
			}
		}

		[
		Browsable(true),
		TypeConverter(typeof(OBDELIXOlInspectorItemTypesConvertor)),
		Editor(typeof(OBDELIXOlInspectorItemTypesEditor), typeof(UITypeEditor)),
		Description(""),
		DefaultValue(OBDELIXOlInspectorItemTypes.olMail)
		]
		public OBDELIXOlInspectorItemTypes OlInspectorItemTypes {
			get {
				return olInspItemTypes;
			}
			set {
				olInspItemTypes = value;
			}
		}

		[
		Browsable(true),
		Description(""),
		DefaultValue(ADXOLItemTypeAction.obdelixOlActionNone)
		]
		public ADXOLItemTypeAction OlItemTypeAction {
			get {
				return olItemTypeAction;
			}
			set {
				olItemTypeAction = value;
			}
		}

		internal string _DescriptionText {
			get {
				return this.descriptionText;
			}
			set {
				this.descriptionText = value;
			}
		}

		[
		Browsable(true),	
		DefaultValue(true),
		Description("Enables or disables the control.")
		]
		public bool Enabled {
			get	{
				if (this.IsConnected) {
					return this.control.Enabled;
				} else {
					return this.enabled;
				}
			}	
			set	{
				try {
					if (this.IsConnected) {
						// The host is written only when the value actually changes. The two Width
						// writes that follow cancel out, leaving the host width as it was.
						if (this.control.Enabled != value)	{
							this.control.Enabled = value;
							this.control.Width += 1;
							this.control.Width -= 1;
						}
					}
					this.enabled = value;
				} catch {}
			}
		}

		internal bool _Enabled {
			get	{
				return this.enabled;
			}
			set	{
				this.enabled = value;
			}
		}

		[
		Browsable(true),
		DefaultValue(0),
		Description("Returns or sets the height of command bar controls.")
		]
		public int Height {
			get {
				if (this.IsConnected) {
					return this.control.Height;
				} else {
					return this.height;
				}
			}
			set {
				try {
					// Negative heights are ignored. Zero is also the "unset" value that
					// UpdateControlObj does not push.
					if (value >= 0) {
						if (this.IsConnected) {
							this.control.Height = value;
						}
						this.height = value;
					}
				} catch {}
			}
		}

		[
		Browsable(true),	
		DefaultValue(0),
		Description("Returns or sets the Help context Id number for the Help topic.")
		]
		public virtual int HelpContextID {
			get	{
				if (this.IsConnected) {
					return this.control.HelpContextId;
				} else {
					return this.helpContextId;
				}
			}
			set	{
				try {
					if (value >= 0) {
						if (this.IsConnected) {
							this.control.HelpContextId = value;
						}
						this.helpContextId = value;
					}
				} catch {}
			}
		}

		internal int _HelpContextID {
			get	{
				return this.helpContextId;
			}
			set	{
				this.helpContextId = value;
			}
		}

		[
		Browsable(true),	
		DefaultValue(""),
		Description("Returns or sets a file name for the Help topic.")
		]
		public virtual string HelpFile {
			get	{
				if (this.IsConnected) {
					return this.control.HelpFile;
				} else {
					return this.helpFile;
				}
			}
			set	{
				try {
					if (this.IsConnected) {
						this.control.HelpFile = value;
					}
					this.helpFile = value;
				} catch {}
			}
		}

		internal string _HelpFile {
			get	{
				return this.helpFile;
			}
			set	{
				this.helpFile = value;
			}
		}

		[
		Browsable(true),	
		DefaultValue(1)
		]
		public virtual int Id {
			get {
				if (this.IsConnected) {
					return this.control.Id;
				} else {
					return this.id;
				}
			}
			set {
				// Ids below 1 are ignored. While connected the getter returns the host's Id, but
				// _Id and the registry record use the local value.
				if (value >= 1) {
					this.id = value;
				}
			}
		}
		
		internal int _Id {
			get {
				return this.id;
			}
		}
		
		[
		Browsable(false)
		]
		public int Index {
			// Index, Left and Top read 0 whenever the control is disconnected.
			get	{
				if (this.IsConnected) {
					return this.control.Index;
				} else {
					return 0;
				}
			}
		}
		
		[Browsable(false)]
		public bool IsPriorityDropped {
			get	{
				return this.IsConnected && this.control.IsPriorityDropped;
			}
		}

		[
		Browsable(false)
		]
		public int Left {
			get	{
				if (this.IsConnected) {
					return this.control.Left;
				} else {
					return 0;
				}
			}
		}

		[
		Browsable(false),
		DefaultValue(MsoControlOLEUsage.msoControlOLEUsageNeither)
		]
		public virtual Object OLEUsage {
			get {
				if (this.IsConnected) {
					return this.control.OLEUsage;
				} else {
					return this.oleUsage;
				}
			}
			set {
				try {
					if (this.IsConnected) {
						// The value is cast to MsoControlOLEUsage. A value of any other type
						// throws, the catch swallows it, and the local field keeps its old value.
						this.control.OLEUsage = (MsoControlOLEUsage)value;
					}
					this.oleUsage = (MsoControlOLEUsage)value;
				} catch {}
			}
		}

		[
		Browsable(false),	
		DefaultValue("")
		]
		public virtual string OnAction {
			get {
				if (this.IsConnected) {
					return this.control.OnAction;
				} else {
					return this.onAction;
				}
			}
			set {
				try {
					if (this.IsConnected) {
						this.control.OnAction = value;
					}
					this.onAction = value;
				} catch {}
			}
		}

		[
		Browsable(true),	
		DefaultValue(""),
		Description("An additional property that is similar to the ControlTag property value.")
		]
		public string Parameter {
			get	{
				if (this.IsConnected) {
					return this.control.Parameter;
				} else {
					return this.parameter;
				}
			}
			set {
				try {
					if (this.IsConnected) {
						this.control.Parameter = value;
					}
					this.parameter = value;
				} catch {}
			}
		}

		internal string _Parameter {
			get {
				return this.parameter;
			}
			set {
				this.parameter = value;
			}
		}
		
		[
		Browsable(false)
		]
		public Object ParentObj {
			get {
				if (this.IsConnected) {
					return this.control.Parent;
				} else {
					return null;
				}
			}
		}

		[
		Browsable(true),
		DefaultValue(0),
		Description("Returns or sets the priority of a command bar control.")
		]
		public int Priority {
			get {
				if (this.IsConnected) {
					return this.control.Priority;
				} else {
					return this.priority;
				}
			}
			set {
				try {
					if (value >= 0)	{
						if (this.IsConnected) {
							this.control.Priority = value;
						}
						this.priority = value;
					}
				} catch {}
			}
		}

		internal int _Priority {
			get {
				return this.priority;
			}
			set	{
				this.priority = value;
			}
		}

		[
		Browsable(true),	
		DefaultValue(""),
		Description("Component Tag.")
		]
		public string Tag {
			get {
				return this.tag;
			}
			set	{
				this.tag = value;
			}
		}

		[
		Browsable(true),	
		DefaultValue(""),
		Description("Returns or sets the text displayed in a command bar control's ToolTip.")
		]
		public virtual string TooltipText {
			get {
				if (this.IsConnected) {
					return this.control.TooltipText;
				}
				else {
					return this.tooltipText;
				}
			}
			set {
				try {
					if (this.IsConnected) {
						this.control.TooltipText = value;
					}
					this.tooltipText = value;
				} catch {}
			}
		}

		internal string _TooltipText {
			get {
				return this.tooltipText;
			}
			set {
				this.tooltipText = value;
			}
		}

		[
		Browsable(false)
		]
		public int Top {
			get	{
				if (this.IsConnected) {
					return this.control.Top;
				} else	{
					return 0;
				}
			}
		}

		[
		Browsable(false)
		]
		public Object ControlType {
			get	{
				if (this.IsConnected) {
					// When disconnected this falls back to the subclass's declared type, which is
					// null in this base class.
					return this.control.Type;
				} else {
					return GetSupportedTypeControl();
				}
			}
		}

		internal Object _ControlType {
			get	{
				return GetSupportedTypeControl();
			}
		}

		[
		Browsable(true),
		DefaultValue(true),
		Description("True if the command bar control is visible.")
		]
		public bool Visible {
			get {
				if (this.IsConnected) {
					return this.control.Visible;
				} else {
					return this.visible;
				}
			}
			set {
				try {
					if (this.IsConnected) {
						this.control.Visible = value;
					}
					this.visible = value;
				} catch {}
			}
		}

		internal bool _Visible {
			get {
				return this.visible;
			}
			set {
				this.visible = value;
			}
		}

		[
		Browsable(true),
		DefaultValue(0),
		Description("Returns or sets the width (in pixels) of the command bar control.")
		]
		public int Width {
			get {
				if (this.IsConnected) {
					return this.control.Width;
				} else {
					return width;
				}
			}
			set {
				try {
					if (value >= 0)	{
						if (this.IsConnected) {
							this.control.Width = value;
						}
						this.width = value;
					}
				} catch {}
			}
		}
	
		[
		Browsable(true),	
		DefaultValue(""),
		Description("A unique value that identifies a control in the command bars system of the host application."),
		TypeConverter(typeof(OBDELIXNewGuidConvertor)),
		Editor(typeof(OBDELIXNewGuidEditor), typeof(UITypeEditor))
		]
		public string ControlTag { 
			get	{
				if (this.IsConnected) {
					return this.control.Tag;
				} else {
					return officeTag;
				}
			}
			set	{
				try {
					// Null or empty tags are ignored, so officeTag keeps its GUID or the last
					// non-empty value assigned.
					if (value != string.Empty && value != null) {
						if (this.IsConnected) {
							this.control.Tag = value;
						}
						this.officeTag = value; 
					}
				} catch {}
			}
		}
	
		internal string _ControlTag { 
			get {
				return this.officeTag; 
			}
		}

		[
		Browsable(true),	
		DefaultValue(false),
		Description("Determines if a control is temporary.")
		]
		public virtual bool Temporary {
			get {
				return this.temporary;
			}
			set {
				// A control whose owning bar or popup is temporary is forced temporary whatever
				// value is assigned. For example, Temporary = false inside a temporary popup still
				// yields true. Without a collection the value is kept as given.
				this.temporary = value;
				if (this.collection != null) {
					if (this.collection.Owner is OBDELIXCommandBar)
					{
						if ((this.collection.Owner as OBDELIXCommandBar).Temporary)
						{
							this.temporary = true;
						}
					}
					else if (this.collection.Owner is OBDELIXCommandBarPopup)
					{
						if ((this.collection.Owner as OBDELIXCommandBarPopup).Temporary)
						{
							this.temporary = true;
						}
					}
				}
			}
		}

		[
		Browsable(false)
		]
		public OBDELIXBaseControlCollection Collection {
			get	{
				return collection;
			}
		}

		[
		Browsable(false)
		]
		public OBDELIXCommandBarButton AsButton {
			get {
				return this as OBDELIXCommandBarButton;
			}
		}

		[
		Browsable(false)
		]
		public OBDELIXCommandBarPopup AsPopup {
			get	{
				return this as OBDELIXCommandBarPopup;
			}
		}

		[
		Browsable(false)
		]
		public OBDELIXCommandBarEdit AsEdit {
			get {
				return this as OBDELIXCommandBarEdit;
			}
		}

		[
		Browsable(false)
		]
		public OBDELIXCommandBarComboBox AsComboBox {
			get {
				return this as OBDELIXCommandBarComboBox;
			}
		}

		[
		Browsable(false)
		]
		public OBDELIXCommandBarDropDownList AsDropDownList {
			get {
				return this as OBDELIXCommandBarDropDownList;
			}
		}

		[
		Browsable(false)
		]
		public OBDELIXCommandBarAdvancedControl AsAdvancedControl {
			get {
				return this as OBDELIXCommandBarAdvancedControl;
			}
		}

		[
		Browsable(false),
		DefaultValue(false)
		]
		public bool IsConnected {
			get	{
				// The probe writes the stored helpFile into the host, so every check also pushes
				// that value. Any exception is taken to mean the COM reference is stale, and
				// TryReconnect searches by officeTag and updates isConnectedControl.
				if (this.isConnectedControl)
				{
					try
					{
						control.HelpFile = helpFile;
					}
					catch
					{
						TryReconnect();
					}
				}
				return isConnectedControl;
			}
		}

		internal bool _IsConnected {
			get	{
				// Runs the same probe but never reconnects. A failed probe returns false and
				// leaves isConnectedControl as it was.
				if (this.isConnectedControl)
				{
					try
					{
						control.HelpFile = helpFile;
					}
					catch
					{
						return false;
					}
				}
				return isConnectedControl;
			}
		}

		internal bool IsDesignMode { get {return DesignMode;} }
		#endregion
		
		/// <summary>
		/// Does nothing to the host unless connected. Empty strings and a zero Height or Width
		/// count as unset and are not written, while the boolean and numeric properties are always
		/// written. Repositioning follows.
		/// </summary>
		public virtual void UpdateControlObj(OBDELIXAddinModule addinModule) {
			if (null != addinModule) {
				this.addinModule = addinModule;
			}
			// Reasserting the host Tag keeps later tag searches in TryReconnect able to find this
			// control.
			this.UpdateOfficeTag();
			if (this.IsConnected) {
				if (this.parameter != string.Empty) {
					this.Parameter = this.parameter;
				}
				this.BeginGroup = this.beginGroup;
				if (this.caption != string.Empty) {
					this.Caption = this.caption;
				}
				if (this.descriptionText != string.Empty) {
					this.DescriptionText = this.descriptionText;
				}
				this.Enabled = this.enabled;
				if (this.height != 0) {
					this.Height = this.height;
				}
				if (this.helpFile != string.Empty) {
					this.HelpFile = this.helpFile;
				}
				this.HelpContextID = this.helpContextId;
				this.Priority = this.priority;
				if (this.tooltipText != string.Empty) {
					this.TooltipText = this.tooltipText;
				}
				this.Visible = this.visible;
				if (this.width != 0) {
					this.Width = this.width;
				}
				int moveTo = 0;
				// Before is a target index and is applied only if it differs from the current
				// Index. For example, Before = 2 with the control at index 4 moves it to 2.
				if (this.before > 0) {
					if (this.before != this.control.Index) {
						moveTo = this.before;
					}
				} else if (this.beforeID > 0) {
					bool isGood = true;
					CommandBar cb = null;
					CommandBarControl CurrentControlById = null;
					CommandBarControl ControlById = null;
					// The bar to search is the owner's command bar: the top-level bar's
					// CommandBarObj, or the COM CommandBar of a popup.
					if (this.collection.Owner is OBDELIXCommandBar) {
						cb = (this.collection.Owner as OBDELIXCommandBar).CommandBarObj as CommandBar;
					} else if (this.collection.Owner is OBDELIXCommandBarPopup) {
						cb = ((this.collection.Owner as OBDELIXCommandBarPopup).ControlObj as CommandBarPopup).CommandBar;
					}
					// If the next control already has beforeID, the control is in place and no
					// move happens. If there is no next control, the indexer throws and isGood
					// forces a search.
					try {
						CurrentControlById = cb.Controls[this.control.Index + 1];
					} catch {
						isGood = false;
					}
					if (!isGood || CurrentControlById.Id != this.beforeID) {
						// FindControl searches by Id without recursion (last argument false).
						// Moving to the found control's index places this control ahead of it. If
						// nothing is found, moveTo stays 0 and the control stays put.
						ControlById = cb.FindControl(Type.Missing, this.beforeID, Type.Missing, Type.Missing, false);
						if (null != ControlById) {
							moveTo = ControlById.Index;
						}
					}
				} else if (this.afterID > 0) {
					bool isGood = true;
					CommandBar cb = null;
					CommandBarControl CurrentControlById = null;
					CommandBarControl ControlById = null;
					if (this.collection.Owner is OBDELIXCommandBar) {
						cb = (this.collection.Owner as OBDELIXCommandBar).CommandBarObj as CommandBar;
					} else if (this.collection.Owner is OBDELIXCommandBarPopup) {
						cb = ((this.collection.Owner as OBDELIXCommandBarPopup).ControlObj as CommandBarPopup).CommandBar;
					}
					try {
						CurrentControlById = cb.Controls[this.control.Index - 1];
					} catch {
						isGood = false;
					}
					if (!isGood || CurrentControlById.Id != this.afterID) {
						ControlById = cb.FindControl(Type.Missing, this.afterID, Type.Missing, Type.Missing, false);
						if (null != ControlById) {
							// For example, a control at index 3 with AfterID 5, where Id 5 is
							// found at index 6, gets moveTo = 7, just after it.
							moveTo = ControlById.Index + 1;
						}
					}
				}
				// Move failures are reported through the add-in module's DoError rather than
				// thrown.
				if (moveTo > 0) {
					try {
						if (this.collection.Owner is OBDELIXCommandBar) {
							this.control.Move((this.collection.Owner as OBDELIXCommandBar).CommandBarObj, moveTo);
						} else if (this.collection.Owner is OBDELIXCommandBarPopup) {
							this.control.Move(((this.collection.Owner as OBDELIXCommandBarPopup).ControlObj as CommandBarPopup).CommandBar, moveTo);
						}
					}
					catch (Exception ex) {
						AddinModule.DoError(ex);
					}
				}
			}
		}

		internal void SetCollection(OBDELIXBaseControlCollection collection) {
			this.collection = collection;
			// Re-runs the Temporary setter so the flag inherits temporariness from the new owner.
			this.Temporary = this.temporary;
		}

		internal void UpdateOfficeTag() {
			if (this.IsConnected) {
				this.control.Tag = this.officeTag;
			}
		}

		/// <summary>
		/// An existing COM control is disconnected and released before the new one is stored. An
		/// object that is not a CommandBarControl stores null and leaves the component
		/// disconnected.
		/// </summary>
		protected virtual void Connect(Object control) {
			if (this.control != null) {
				this.Disconnect();
				Globals.ReleaseComObject(this.control);
			}
			this.control = control as CommandBarControl;
			if (null != this.control) {
				this.isConnectedControl = true;
			}
		}
		
		protected virtual void Disconnect() {
			this.isConnectedControl = false;
		}

		/// <summary>
		/// Disconnect only clears the flag, so this.control is still usable for Delete. The host
		/// control is deleted and the component leaves its container only when the module's
		/// disconnect mode is user-closed. Without an add-in module nothing happens.
		/// </summary>
		private void FinalizeControl(bool temp) {
			if (null != this.addinModule) {
				this.Disconnect();
				if (this.addinModule.DisconnectMode == OBDELIXDisconnectMode.obdelix_dm_UserClosed) {
					this.addinModule.DeleteFromContainer(this);	
					this.control.Delete(temp);
				}
			}
		}

		internal virtual void Delete(bool temp) {
			try	{
				if (this.IsConnected) {
					FinalizeControl(temp);
				}
			} finally {
				// Connect(null) in the finally releases the COM reference and nulls the field even
				// if deletion throws.
				this.ControlObj = null;
			}
		}

		protected virtual OBDELIXBaseControlCollection GetSubCollection() {
			return null;
		}

		protected virtual Object GetSupportedTypeControl() {
			return null;
		}

		/// <summary>
		/// Walks up through nested popups to the top-level bar. Returns empty when the root owner
		/// is not an OBDELIXCommandBar. Collection must be set, or this throws.
		/// </summary>
		public string GetCommandBarName() {
			OBDELIXBaseControlCollection tmpCtrlCollection = this.Collection;
			// Each step climbs from a popup to the collection that contains it. For example, a
			// button in a popup nested in another popup on bar X climbs twice and returns X's
			// name.
			while (tmpCtrlCollection.Owner is OBDELIXCommandBarPopup) {
				tmpCtrlCollection = (tmpCtrlCollection.Owner as OBDELIXCommandBarPopup).Collection;
			}
			if (tmpCtrlCollection.Owner is OBDELIXCommandBar) {
				return (tmpCtrlCollection.Owner as OBDELIXCommandBar).CommandBarName;
			} else {
				return string.Empty;
			}
		}

		protected void ApplyChanges(string regKey) {
			RegistryKey key = null;
			try	{
				// CreateSubKey opens or creates the key under HKEY_CURRENT_USER. The UpdateCounter
				// and Id stored here are what IsKeyChanged reads on the next check. Registry
				// errors are swallowed.
				key = Registry.CurrentUser.CreateSubKey(regKey);
				if (null != key) {
					key.SetValue("CommandBarName", GetCommandBarName());
					key.SetValue("UpdateCounter", this.UpdateCounter);
					key.SetValue("Id", this._Id);
					key.SetValue("InPublisherPresent", 1);
					key.Close();
				}
			} catch {
				if (null != key) {
					key.Close();
				}
			}
		}

		protected bool IsKeyChanged(string regKey) {
			// Starting at true makes a missing UpdateCounter value or any registry error count as
			// changed. For example, stored 3 and property 3 give false, while stored 3 and
			// property 4 give true.
			bool result = true;
			RegistryKey key = null;
			try	{
				key = Registry.CurrentUser.CreateSubKey(regKey);
				if (null != key) {
					Object tmp = key.GetValue("UpdateCounter", null);
					if (tmp != null) {
						result = (Convert.ToInt32(key.GetValue("UpdateCounter"))!=this.updateCounter);
					}
					key.Close();
				}
			} catch {
				if (null != key) {
					key.Close();
				}
			}
			return result;
		}

		/// <summary>
		/// Internal entry point that forwards to the overridable UpdateProperties.
		/// </summary>
		internal bool SetProperties(string regKey, bool forceUpdate) {
			return this.UpdateProperties(regKey, forceUpdate);
		}

		protected virtual bool UpdateProperties(string regKey, bool forceUpdate) {
			// Temporary controls and forced updates skip the registry check. Temporary controls
			// also never record their state, so they are pushed on every call. The subkey is
			// regKey\Controls\officeTag.
			bool result = this.Temporary || forceUpdate || this.IsKeyChanged(regKey + "\\Controls\\" + this.officeTag);
			if (result) {
				this.UpdateControlObj(this.addinModule);
				if (!this.Temporary) {
					this.ApplyChanges(regKey + "\\Controls\\" + this.officeTag);
				}
			}
			return result;
		}

		/// <summary>
		/// Searches the host for a control of this type carrying officeTag. A failed search
		/// leaves the component disconnected.
		/// </summary>
		internal void TryReconnect() {
			try {
				// Looks the control up by the subclass's control type and officeTag. Assigning
				// ControlObj goes through Connect, which releases the stale reference first.
				this.ControlObj = this.addinModule.FindControlObj(GetSupportedTypeControl(),this.officeTag);
			} catch {
				this.ControlObj = null;
			}
		}
	}
}
