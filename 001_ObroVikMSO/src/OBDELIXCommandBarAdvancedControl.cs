/*
 * Hosts a Windows Forms control on an Office command bar as a custom (msoControlCustom) control,
 * and hands the actual embedding to an adapter object. UpdateControlObj builds that adapter by
 * reflection from the add-in module's ControlAdapterClass. From then on the adapter supplies both
 * the host COM control and the live Windows Forms instance. The text, help and action properties
 * inherited from the base are pinned to empty, zero or "neither" values with setters that do
 * nothing, so only state such as enabled, visible, group and priority reaches the host.
 */
namespace ObroVik.MSO {

    #region using directives

    using System;
	using System.ComponentModel;
	using System.Runtime.InteropServices;
	using System.Windows.Forms;

	using Microsoft.Office.Core;

	using ObroVik;

	#endregion

	[
	DesignTimeVisible(false),
	ToolboxItem(false),
	ComVisible(false),
	Designer(typeof(OBDELIXCommandBarAdvancedControlDesigner))
	]
	public sealed class OBDELIXCommandBarAdvancedControl : OBDELIXCommandBarControl {
		/// <summary>
		/// Keeps the adapter from being disposed more than once when Dispose(true) is called
		/// repeatedly.
		/// </summary>
		private bool disposed = false;

		/// <summary>
		/// Built lazily in UpdateControlObj and stays null until an add-in module that names an
		/// adapter class is supplied.
		/// </summary>
		private OBDELIXAbstractControlAdapter controlAdapter = null;
		/// <summary>
		/// This is the Windows Forms control to host, a separate field from the base class's
		/// private COM control.
		/// </summary>
		private Control control = null;

		public OBDELIXCommandBarAdvancedControl(System.ComponentModel.IContainer container) : base(container) {
			InitializeComponent();
		}

		public OBDELIXCommandBarAdvancedControl() {
			InitializeComponent();
		}

		protected override void Dispose(bool disposing) {
			if(disposing) {
				if (!this.disposed) {
					this.disposed = true;
					if (null != this.controlAdapter) {
						this.controlAdapter.Dispose();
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
		}

		#endregion

		[
		Browsable(false)
		]
		public OBDELIXAbstractControlAdapter ControlAdapter {
			get	{
				return this.controlAdapter;
			}
		}

		[
		Browsable(false)
		]
		public Control ActiveInstance {
			get	{
				// Returns whatever the adapter reports as the currently active instance, or null
				// before any adapter exists.
				if (null != this.controlAdapter) {
					return this.controlAdapter.DoGetActiveInstance();
				}
				return null;
			}
		}

		public Control Control {
			get	{
				return this.control;
			}
			set {
				this.control = value;
				// Assigning null only clears the field. In the designer a non-null value triggers
				// just a size check. At run time, with an adapter present, it immediately creates
				// the host COM control and stamps it with the office tag.
				if (null != this.control) {
					if (this.DesignMode)
					{
						// For example, a 640x400 control shows the message because its width
						// exceeds 600, while exactly 600x480 does not.
						if (this.control.Width > 600 || this.control.Height > 480)
						{
							MessageBox.Show("The size of the control is more than 600x480. It may be displayed incorrectly.", "ObroVik .NET", MessageBoxButtons.OK, MessageBoxIcon.Information);
						}
					}
					else if (null != this.controlAdapter) {
						this.ControlObj = this.controlAdapter.DoCreateInstance();
						this.UpdateOfficeTag();
					}
				}
			}
		}

		internal override OBDELIXAddinModule AddinModule {
			get {
				return base.AddinModule;
			}
			set {
				base.AddinModule = value;
			}
		}
	
		/// <summary>
		/// The base uses this type for ControlType while disconnected and when searching the host
		/// to reconnect.
		/// </summary>
		protected override Object GetSupportedTypeControl() {
			return MsoControlType.msoControlCustom;
		}

		
		[
		Browsable(false)
		]
		public override bool BuiltIn {
			get {
				return false;
			}
		}

		[
		Browsable(false)
		]
		public override string Caption {
			get	{
				return string.Empty;
			}
			set	{
			}
		}

		[
		Browsable(false)
		]
		public override int HelpContextID {
			get {
				return 0;
			}
			set {
			}
		}

		[
		Browsable(false)
		]
		public override string HelpFile {
			get {
				return string.Empty;
			}
			set {
			}
		}

		[
		Browsable(false)
		]
		public override Object OLEUsage {
			get {
				return MsoControlOLEUsage.msoControlOLEUsageNeither;
			}
			set {
			}
		}

		[
		Browsable(false)
		]
		public override string OnAction {
			get {
				return string.Empty;
			}
			set {
			}
		}

		[
		Browsable(false)
		]
		public override string TooltipText {
			get {
				return string.Empty;
			}
			set {
			}
		}
		 
		public override void UpdateControlObj(OBDELIXAddinModule addinModule) {
			if (null != addinModule) {
				this.AddinModule = addinModule;
				// The adapter class needs a public constructor taking exactly this type. It is
				// resolved and invoked only while controlAdapter is still null, so later calls
				// keep the same adapter.
				if (null != this.AddinModule.ControlAdapterClass && null == this.controlAdapter && null != this.AddinModule.ControlAdapterClass) {
					System.Reflection.ConstructorInfo ifo = this.AddinModule.ControlAdapterClass.GetConstructor(new Type[] {this.GetType()});
					this.controlAdapter =  ifo.Invoke(new Object[] {this}) as OBDELIXAbstractControlAdapter;
				}
			}
			// _IsConnected is used so that a stale connection is not revived by a tag search. A
			// fresh host control is created through the adapter instead.
			if (null != this.ControlAdapter && !this._IsConnected) {
				this.ControlObj = this.ControlAdapter.DoCreateInstance();
			}
			this.UpdateOfficeTag();
			// Reapplies the stored values to the host. Caption, HelpFile and TooltipText read as
			// empty here, so their guarded assignments are skipped, and the HelpContextID write is
			// discarded. DescriptionText and Parameter are rewritten only when the host already
			// holds a non-empty value.
			if (this.IsConnected) {
				this.BeginGroup = this._BeginGroup;
				if (this.Caption != string.Empty)
					this.Caption = this._Caption;
				if (this.DescriptionText != string.Empty)
					this.DescriptionText = this._DescriptionText;
				this.Enabled = this._Enabled;
				this.HelpContextID = this._HelpContextID;
				if (this.HelpFile != string.Empty)
					this.HelpFile = this._HelpFile;
				if (this.Parameter != string.Empty)
					this.Parameter = this._Parameter;
				this.Priority = this._Priority;
				if (this.TooltipText != string.Empty)
					this.TooltipText = this._TooltipText;
				this.Visible = this._Visible;
			}
		}

	}
}
