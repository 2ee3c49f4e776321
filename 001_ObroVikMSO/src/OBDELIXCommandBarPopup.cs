/*
 * Wraps a live command bar popup and owns a collection of child controls. Setting AddinModule or
 * Temporary pushes the value down to each child. Uninstall walks the children and finds each one's
 * live control, first under this popup's command bar and then anywhere. It deletes the leaf
 * controls, recurses into nested popups, and finally deletes this popup. ReconnectControls takes
 * the same lookup path but creates missing leaf controls. It also recurses into child popups and
 * re-initialises combo boxes. Connect and Disconnect only swap the stored COM popup and the
 * connected flag, so the popup reference outlives Disconnect.
 */
namespace ObroVik.MSO {
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Runtime.InteropServices;
	using Microsoft.Office.Core;

	[ComVisible(false)]
	[ToolboxItem(false)]
	[Designer(typeof(OBDELIXCommandBarPopupDesigner))]
	[DesignTimeVisible(false)]
	public sealed class OBDELIXCommandBarPopup: OBDELIXCommandBarControl {

		/// <summary>
		/// Created in InitializeComponent, which both constructors call, so it is never null after
		/// construction; Dispose disposes it once.
		/// </summary>
		private OBDELIXCommandBarPopupControlCollection controls;
		private bool disposed = false;
		/// <summary>
		/// Stays null until Connect receives an object that is a CommandBarPopup.
		/// </summary>
		private Microsoft.Office.Core.CommandBarPopup popup = null;

		public OBDELIXCommandBarPopup(System.ComponentModel.IContainer container) : base(container) {
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			this.InitializeComponent();
		}

		public OBDELIXCommandBarPopup() : base() {
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			this.InitializeComponent();
		}

		/// <summary>
		/// The disposed flag makes the child collection's Dispose run at most once, and only on the
		/// disposing path.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing && !this.disposed) {
				this.disposed = true;
				this.controls.Dispose();	
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			this.controls = new OBDELIXCommandBarPopupControlCollection(this);
		}
		internal override ObroVik.MSO.OBDELIXAddinModule AddinModule {
			get {
				return base.AddinModule;
			}
			// Pushing the module to every child lets later UninstallControl and ReconnectControls
			// calls use the same module for each child.
			set {
				base.AddinModule = value;
				for (int i = 0; i < this.Controls.Count; i++) {
					this.Controls[i].AddinModule = base.AddinModule;				
				}
			}
		}

		/// <summary>
		/// Id 1 is handled separately: such popups are looked up by tag rather than Id, are deleted
		/// live in FinalizePopup, and take the base UpdateProperties path.
		/// </summary>
		[Browsable(true)]
		[DefaultValue(1)]
		public override int Id {
			get {
				return base.Id;
			}
			set {
				base.Id = value;
			}
		}

		[Browsable(true)]
		[DefaultValue(false)]
		[Description("Determines if a control is temporary.")]
		public override bool Temporary {
			get {
				return base.Temporary;
			}
			set {
				base.Temporary = value;
				for (int i = 0; i < this.Controls.Count; i++) {
					this.Controls[i].Temporary = base.Temporary;				
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Browsable(true)]
		public OBDELIXCommandBarPopupControlCollection Controls {
			get {
				return this.controls;
			}
		}

		[DefaultValue(null)]
		[Browsable(false)]
		public override object ControlObj {
			get {
				return this.popup;
			}
			// Assigning null goes through Connect(null), which drops the stored popup.
			set {
				this.Connect(value);
			}
		}

		[DefaultValue(null)]
		[Browsable(false)]
		public object CommandBarObj {
			// Returns null when not connected or when reading the COM property throws.
			get {
				if (this._IsConnected) {
					try {
						return this.popup.CommandBar;
					}
					catch {}
				}
				
				return null;
			}
		}

		internal bool IsCollectionExists {
			get {
				if (this._IsConnected) {
					try {
						return this.popup.Controls != null;
					}
					catch {}
				}
				return false;
			}
		}

		/// <summary>
		/// The base runs first. Any previous popup is then disconnected, which clears the flag. The
		/// flag is set again only when the new object is a CommandBarPopup.
		/// </summary>
		protected override void Connect(object popup) {
			base.Connect(popup);

			if (this.popup != null) {
				this.Disconnect();
			}
			
			this.popup = popup as Microsoft.Office.Core.CommandBarPopup;
		
			if (this.popup != null) {
				this.isConnectedControl = true;
			}
		}

		/// <summary>
		/// Only the flag is cleared. The popup field is kept, and FinalizePopup relies on this
		/// because it calls Disconnect and then still uses this.popup.
		/// </summary>
		protected override void Disconnect() {
			this.isConnectedControl = false;
		}	

		protected override OBDELIXBaseControlCollection GetSubCollection() {
			return this.controls;
		}

		protected override object GetSupportedTypeControl() {
			return MsoControlType.msoControlPopup;
		}

		/// <summary>
		/// Acts only in the user-closed disconnect mode. A popup child with an Id other than 1 is
		/// found by Id; every other child is found by tag. The search looks under this popup's bar
		/// first and then in any bar. Child popups recurse through Uninstall; a leaf is deleted
		/// only when it was found.
		/// </summary>
		internal void UninstallControl(OBDELIXCommandBarControl control) {
			if ((this.AddinModule != null) && (this.AddinModule.DisconnectMode == OBDELIXDisconnectMode.obdelix_dm_UserClosed)) {			
				if ((control is OBDELIXCommandBarPopup) && (control._Id != 1)) {
					control.ControlObj = this.AddinModule.FindControlObj(this.CommandBarObj, MsoControlType.msoControlPopup, control._Id);					
					if (control.ControlObj == null) {
						control.ControlObj = this.AddinModule.FindControlObj(control._ControlType, control._Id);
					}
				}
				else {
					control.ControlObj = this.AddinModule.FindControlObj(this.CommandBarObj, control._ControlType, control._ControlTag);
					if (control.ControlObj == null) {
						control.ControlObj = this.AddinModule.FindControlObj(control._ControlType, control._ControlTag);
					}
				}
				if (control is OBDELIXCommandBarPopup) {
					(control as OBDELIXCommandBarPopup).Uninstall();
				}
				else if (control.ControlObj != null) {
					control.Delete(false);
				}
			}
		}
		
		internal void Uninstall() {
			if (this.AddinModule != null) {
				// Children are handled from last to first; afterwards the popup itself is deleted.
				for (int i = (this.Controls.Count - 1); i >= 0; i--) {
					this.UninstallControl(this.Controls[i]);
				}
				this.Delete(false);
			}
		}
		
		/// <summary>
		/// COM collections are 1-based, so i runs from Count down to 1, and deleting from the end
		/// keeps the lower indexes valid. A nested popup is cleared depth-first before it is
		/// deleted. The inner catch lets the parent still be deleted when a nested walk fails,
		/// while any other exception silently ends the whole walk.
		/// </summary>
		private void ClearLostControls(CommandBarControls collection) {
			try {
				for (int i = collection.Count; i > 0; i--) {
					if (collection[i].Type == MsoControlType.msoControlPopup) {
						try {
							CommandBarPopup fpopup = collection[i] as CommandBarPopup;
							if (fpopup.Controls != null) {										
								this.ClearLostControls(fpopup.Controls);
							}
						}
						catch {}
					}
					collection[i].Delete(false);
				}
			}
			catch {}
		}

		private void FinalizePopup(bool temp) {
			if (this.AddinModule != null) {
				// Clears the flag first while keeping the popup field, which the lines below still
				// read.
				this.Disconnect();

				if (this.AddinModule.DisconnectMode == OBDELIXDisconnectMode.obdelix_dm_UserClosed) {
					this.AddinModule.DeleteFromContainer(this);
					// Only a popup with Id 1 has its remaining live children cleared and is itself
					// deleted; temp is passed on to Delete.
					if (this.popup.Id == 1) {										
						if (this.popup.Controls != null) {
							this.ClearLostControls(this.popup.Controls);
						}
						this.popup.Delete(temp);
					}
				}
			}
		}

		internal override void Delete(bool temp) {			
			try {
				if (this.IsConnected) {					
					this.FinalizePopup(temp);
				}
			}
			finally {
				// Runs even if finalizing throws, so the stored popup is always dropped through
				// Connect(null).
				this.ControlObj = null;
			}
		}

		internal void ReconnectControls(OBDELIXCommandBar commandBar) {
			for (int i = 0; i < this.Controls.Count; i++) {
				OBDELIXCommandBarControl control = this.Controls[i];
				
				// A child is reprocessed when the host is ohaOutlook, when it is a combo-like
				// control, or when it is not connected. Any other child keeps its current live
				// control.
				if ((this.AddinModule.HostType == OBDELIXOfficeHostApp.ohaOutlook) || (control is OBDELIXCustomCommandBarComboBox) || (!control._IsConnected)) {
					object coh;
					
					if ((control is OBDELIXCommandBarPopup) && (control._Id != 1)) {
						coh = this.AddinModule.FindControlObj(commandBar.CommandBarObj, MsoControlType.msoControlPopup, control._Id);
						if (coh == null) {
							coh = this.AddinModule.FindControlObj(MsoControlType.msoControlPopup, control._Id);
						}
					}
					else {
						coh = this.AddinModule.FindControlObj(commandBar.CommandBarObj, control._ControlType, control._ControlTag);
						if (coh == null) {
							coh = this.AddinModule.FindControlObj(control._ControlType, control._ControlTag);
							if (coh == null) {
								// A leaf found nowhere is added to the bar and then looked up
								// there again; a popup that is not found is passed on with a null
								// object.
								this.AddinModule.InternalAddControl(control, commandBar, this, true, false);
								coh = this.AddinModule.FindControlObj(commandBar.CommandBarObj, control._ControlType, control._ControlTag);
							}
						}
					}
					
					if (control is OBDELIXCommandBarPopup) {							
						control.AddinModule = this.AddinModule;
						control.ControlObj = coh;
						(control as OBDELIXCommandBarPopup).ReconnectControls(commandBar);
					}
					else {
						control.AddinModule = this.AddinModule;
						control.ControlObj = coh;
						// Only a combo that ended up connected gets its stored list, style and
						// sizes pushed into the live control.
						if ((control is OBDELIXCustomCommandBarComboBox) && (control._IsConnected)) {
							(control as OBDELIXCustomCommandBarComboBox).InitComboBox();
						}
					}

				}
			}
		}
		/// <summary>
		/// For an Id other than 1 the key is regKey plus "\Controls\" plus the tag, so "R" and tag
		/// "T" give "R\Controls\T". The method returns true only when the key changed or an update
		/// is forced, and the popup is not temporary.
		/// </summary>
		protected override bool UpdateProperties(string regKey, bool forceUpdate) {
			if (this._Id == 1) {
				return base.UpdateProperties(regKey, forceUpdate);
			}
			if (forceUpdate || this.IsKeyChanged(regKey + @"\Controls\" + this._ControlTag)) {
				if (!this.Temporary) {
					this.ApplyChanges(regKey + @"\Controls\" + this._ControlTag);
                    return true;
				}
			}
		    return false;
		}
	}
}
