/*
 * Base for combo-like command bar controls. Each property has a private mirror field. When
 * connected, getters read the live CommandBarComboBox; setters write the live control first and
 * then the field. When not connected, the fields alone are used. Inserts into Items rebuild the
 * live list, and removals delete the matching live entry. Connect subscribes to the live Change
 * event, and matching events reach the Change handlers. InitComboBox pushes all stored state into
 * a newly connected control; it is called from UpdateControlObj, UpdateProperties and
 * OBDELIXCommandBarPopup.ReconnectControls.
 */
namespace ObroVik.MSO {
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Runtime.InteropServices;
	using Microsoft.Office.Core;

	/// <summary>
	/// Component for command bar combo boxes - do not use directly.
	/// </summary>
	[ComVisible(false)]
	[ToolboxItem(false)]
	[DesignTimeVisible(false)]
	public class OBDELIXCustomCommandBarComboBox: OBDELIXCommandBarControl {
		/// <summary>
		/// Backing delegate for Change. It is null when there are no handlers; add and remove are
		/// synchronized on the instance and combine or remove delegates.
		/// </summary>
		private OBDELIXChange_EventHandler ag;
		/// <summary>
		/// Occurs when the user change the contents of the combo box.
		/// </summary>
		[Description("Occurs when the user change the contents of the combo box.")]
		public event ObroVik.MSO.OBDELIXChange_EventHandler Change {
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add {
				this.ag = ((ObroVik.MSO.OBDELIXChange_EventHandler)(System.Delegate.Combine(this.ag, value)));
			}
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove {
				this.ag = ((ObroVik.MSO.OBDELIXChange_EventHandler)(System.Delegate.Remove(this.ag, value)));
			}
		}
		private bool disposed = false;
		private Microsoft.Office.Core.CommandBarComboBox comboBox = null;
		/// <summary>
		/// These fields hold the last value set. They serve reads while disconnected, and
		/// InitComboBox pushes them into the live control.
		/// </summary>
		private int dropDownLines = 0;
		private int dropDownWidth = 100;
		private OBDELIXStringCollection items = null;
		private int listHeaderCount = 0;
		private int listIndex = 0;
		private string text = "";
		private OBDELIXMsoComboStyle style = OBDELIXMsoComboStyle.obdelixMsoComboNormal;

		public OBDELIXCustomCommandBarComboBox(System.ComponentModel.IContainer container) : base(container) {
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			this.InitializeComponent();
		}

		public OBDELIXCustomCommandBarComboBox() : base() {
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			this.InitializeComponent();
		}

		/// <summary>
		/// The item handlers are detached before the list is cleared, and this runs only once, on
		/// the disposing path.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing && !this.disposed) {
				this.disposed = true;
				if (this.items != null) {
					this.items.OnInsertComplete -= new OBDELIXStringCollection.OBDELIXOnInsertComplete_EventHandler(this.ItemInsertComplete);			
					this.items.OnRemoveComplete -= new OBDELIXStringCollection.OBDELIXOnRemoveComplete_EventHandler(this.ItemRemoveComplete);					
					this.items.Clear();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Hooking the item events here makes both constructors wire the list to the live control.
		/// </summary>
		private void InitializeComponent() {
			this.items = new OBDELIXStringCollection(this);
			if (this.items != null) {
				this.items.OnInsertComplete += new OBDELIXStringCollection.OBDELIXOnInsertComplete_EventHandler(this.ItemInsertComplete);			
				this.items.OnRemoveComplete += new OBDELIXStringCollection.OBDELIXOnRemoveComplete_EventHandler(this.ItemRemoveComplete);
			}
		}

		protected virtual int GetDropdownLines() {
			if (this.IsConnected) {
				return this.comboBox.DropDownLines;
			}
			else {
				return this.dropDownLines;
			}
		}

		/// <summary>
		/// This setter pattern is shared by the others: if the live write throws, the catch skips
		/// the field update, so the stored value keeps its old value.
		/// </summary>
		protected virtual void SetDropdownLines(int value) {
			try {
				if (this.IsConnected) {
					this.comboBox.DropDownLines = value;
				}
				this.dropDownLines = value;
			}
			catch {
			}
		}

		protected virtual int GetDropDownWidth() {
			if (this.IsConnected) {
				return this.comboBox.DropDownWidth;
			}
			else {
				return this.dropDownWidth;
			}
		}

		protected virtual void SetDropDownWidth(int value) {
			try {
				if (this.IsConnected) {
					this.comboBox.DropDownWidth = value;
				}
				this.dropDownWidth = value;
			}
			catch {
			}
		}

		protected virtual OBDELIXStringCollection GetItems() {
			return this.items;
		}

		protected virtual string GetItem(int index) {
			if (this.IsConnected) {
				// The live list is 1-based, so index 0 reads List(1).
				return this.comboBox.get_List(index + 1);
			}
			else {
				return this.items[index];
			}
		}

		protected virtual void SetItem(int index, string value) {
			try {
				if (this.IsConnected) {
					// Uses the same 0-to-1 index shift as GetItem; a failed live write leaves the
					// local item unchanged.
					this.comboBox.set_List(index + 1, value);
				}
				this.items[index] = value;
			}
			catch {
			}
		}

		protected virtual int GetListCount() {
			if (this.IsConnected) {
				return this.comboBox.ListCount;
			}
			else {
				return this.items.Count;
			}
		}

		protected virtual int GetListHeaderCount() {
			if (this.IsConnected) {
				return this.comboBox.ListHeaderCount;
			}
			else {
				return this.listHeaderCount;
			}
		}

		protected virtual void SetListHeaderCount(int value) {
			try {
				if (this.IsConnected) {
					this.comboBox.ListHeaderCount = value;
				}
				this.listHeaderCount = value;
			}
			catch {
			}
		}

		protected virtual int GetListIndex() {
			if (this.IsConnected) {
				return this.comboBox.ListIndex;
			}
			else {
				return this.listIndex;
			}
		}

		protected virtual void SetListIndex(int value) {
			try {
				if (this.IsConnected) {
					this.comboBox.ListIndex = value;
				}
				this.listIndex = value;
			}
			catch {
			}
		}

		[Browsable(true)]
		[DefaultValue(OBDELIXMsoComboStyle.obdelixMsoComboNormal)]
		[Description("Returns or sets the way a command bar combo box is displayed.")]
		public OBDELIXMsoComboStyle Style {
			get {
				if (this.IsConnected) {
					// Only the two known live styles are mapped; any other live value falls back
					// to the stored field.
					switch (this.comboBox.Style) {
						case MsoComboStyle.msoComboLabel:
							return OBDELIXMsoComboStyle.obdelixMsoComboLabel;
						case MsoComboStyle.msoComboNormal:
							return OBDELIXMsoComboStyle.obdelixMsoComboNormal;
					}
				}
				return this.style;
			}
			set {
				try {
					if (this.IsConnected) {
						// Values other than the two handled styles are not written to the live
						// control but are still stored.
						switch (value) {
							case OBDELIXMsoComboStyle.obdelixMsoComboLabel:
								this.comboBox.Style = MsoComboStyle.msoComboLabel;
								break;
							case OBDELIXMsoComboStyle.obdelixMsoComboNormal:
								this.comboBox.Style = MsoComboStyle.msoComboNormal;
								break;
						}
					}
					this.style = value;
				}
				catch {
				}
			}
		}
		protected virtual string GetText() {
			if (this.IsConnected) {
				return this.comboBox.Text;
			}
			else {
				return this.text;
			}
		}
		protected virtual void SetText(string value) {
			try {
				if (this.IsConnected) {
					this.comboBox.Text = value;
				}
				this.text = value;
			}
			catch {
			}
		}
		[Browsable(false)]
		[DefaultValue(null)]
		public override object ControlObj {
			get {
				return this.comboBox;
			}
			set {
				this.Connect(value);
			}
		}

		/// <summary>
		/// Rebuilds the whole live list from Items rather than inserting at one index. It then
		/// restores the saved selection when it is between 1 and the new count. For example,
		/// ListIndex 3 with five items is restored, while ListIndex 0 is not.
		/// </summary>
		private void ItemInsertComplete(int index, string value) {
			if (this.IsConnected) {
				int i = this.comboBox.ListIndex;
				this.comboBox.Clear();
				for (int j = 0; j < this.GetItems().Count; j++) {
					this.comboBox.AddItem(this.GetItems()[j], Type.Missing);
				}

				if ((i > 0) && (i <= this.GetItems().Count)) {
					this.SetListIndex(i);
				}
			}
		}
		
		private void ItemRemoveComplete(int index) {
			if (this.IsConnected) {
				// Converts the 0-based collection index to the live 1-based one, so index 2
				// removes entry 3.
				this.comboBox.RemoveItem(index + 1);
			}
		}
		public void Clear() {
			this.items.Clear();
		}
		private void OnControlChange(CommandBarComboBox combo) {
			if (this.ag != null) {
				// Handlers run only when the event's tag equals this control's tag. Handler
				// exceptions go to AddinModule.DoError, and the combo argument is released in
				// every case, including when there are no handlers.
				if (combo.Tag == this._ControlTag) {
					try {
						this.ag(this);
					}
					catch (Exception ex) {
						AddinModule.DoError(ex);
					}
				}
			}
			Globals.ReleaseComObject(combo);
		}
		/// <summary>
		/// Keeps the live combo box and listens to its Change.
		/// </summary>
		protected override void Connect(object control) {
			base.Connect(control);
			// An object that is not a combo box leaves comboBox null and subscribes to nothing.
			this.comboBox = control as CommandBarComboBox;
			if (this.comboBox != null)
				this.comboBox.Change += new _CommandBarComboBoxEvents_ChangeEventHandler(this.OnControlChange);
		}
		protected override void Disconnect() {
			if (this.comboBox != null) {
				try {
					// Failures while unsubscribing are ignored, so the reference is always cleared
					// before the base runs.
					this.comboBox.Change -= new _CommandBarComboBoxEvents_ChangeEventHandler(this.OnControlChange);
				}
				catch {
				}
				this.comboBox = null;
			}
			base.Disconnect();
		}
		protected override OBDELIXBaseControlCollection GetSubCollection() {
			return null;
		}
		protected override object GetSupportedTypeControl() {
			return MsoControlType.msoControlComboBox;
		}
		public override void UpdateControlObj(OBDELIXAddinModule addinModule) {
			base.UpdateControlObj(addinModule);
			// Once the base has set up the live control, the stored state is pushed into it.
			if (this.IsConnected) {
				this.InitComboBox();
			}
		}

		internal void InitComboBox() {
			try {
				this.Style = this.style;
				// The selection is read before Clear, because Clear resets the live list. The
				// lines and width are pushed only when they are nonzero.
				int i = this.GetListIndex();
				if (this.dropDownLines != 0) {
					this.SetDropdownLines(this.dropDownLines);
				}
				if (this.dropDownWidth != 0) {
					this.SetDropDownWidth(this.dropDownWidth);
				}

				this.comboBox.Clear();
				for (int j = 0; j < this.GetItems().Count; j++) {
					this.comboBox.AddItem(this.GetItems()[j], Type.Missing);
				}

				if (this.comboBox.ListCount > 0) {
					// The index is restored only within 1 to ListCount. The header count applies
					// only within the same range, so 2 with five items is set and 2 with one item
					// is skipped. Any exception silently stops the remaining steps.
					if ((i > 0) && (i <= this.comboBox.ListCount)) {
						this.SetListIndex(i);
					}
					if ((this.listHeaderCount > 0) && (this.listHeaderCount <= this.comboBox.ListCount)) {
						this.SetListHeaderCount(this.listHeaderCount);
					}
				}
			}
			catch {
			}
		}
		protected override bool UpdateProperties(string regKey, bool forceUpdate) {
			// The base result is returned unchanged, and a connected control gets its stored state
			// pushed again.
			bool bRet = base.UpdateProperties (regKey, forceUpdate);
			if (this.IsConnected) {
				this.InitComboBox();
			}
			return bRet;
		}
	}
}
