namespace ObroVik.MSO {
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Runtime.InteropServices;
	using Microsoft.Office.Core;

	/// <summary>
	/// Represents an edit box. See the <B>Remarks</B> for details.
	/// </summary>
	/// <remarks>
	/// Edit boxes appear on command bars in applications that support command bars. 
	/// To make menu items appear on a Command Bar at design time, you have to insert 
	/// the desired component on the Add-in Designer surface. To display these controls,
	/// you have to specify the parent Command Bar and the parent Controls Collection 
	/// in the Embedded Window Editor: these controls will appear in the parent Controls
	/// Collection of the parent Command Bar when the Add-in connects to any Office 
	/// Automation object model host supporting Command Bars.
	/// </remarks>
	[Designer(typeof(OBDELIXCommandBarEditDesigner))]
	[ToolboxItem(false)]
	[ComVisible(false)]
	[DesignTimeVisible(false)]
	public sealed class OBDELIXCommandBarEdit: OBDELIXCustomCommandBarComboBox {
		/// <summary>
		/// Edit box that reuses the combo base for text only; every list accessor is stubbed out.
		/// </summary>
		public OBDELIXCommandBarEdit(System.ComponentModel.IContainer container) : base(container) {
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			this.InitializeComponent();
		}

		public OBDELIXCommandBarEdit() : base() {
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			this.InitializeComponent();
		}

		protected override void Dispose(bool disposing) {
			base.Dispose(disposing);
		}

		private void InitializeComponent() {}

		/// <summary>
		/// List-related members return neutral values and ignore writes, so InitComboBox's list
		/// steps do nothing on an edit control.
		/// </summary>
		protected override int GetDropdownLines() {
			return 0;
		}

		protected override void SetDropdownLines(int value) {}

		protected override int GetDropDownWidth() {
			return 0;
		}
		
		protected override void SetDropDownWidth(int value) {}

		/// <summary>
		/// Always empty, whatever the index, since an edit box has no list.
		/// </summary>
		protected override string GetItem(int index) {
			return "";
		}

		protected override void SetItem(int index, string value) {}

		protected override int GetListCount() {
			return 0;
		}

		protected override int GetListHeaderCount() {
			return 0;
		}

		protected override void SetListHeaderCount(int value) {}

		/// <summary>
		/// Zero means no selection, so the restore step in InitComboBox is skipped.
		/// </summary>
		protected override int GetListIndex() {
			return 0;
		}

		protected override void SetListIndex(int value) {}

		[Browsable(true)]
		[DefaultValue("")]
		[Description("The text of the edit box.")]
		public string Text {
			get {
				return this.GetText();
			}
			set {
				this.SetText(value);
			}
		}

		protected override object GetSupportedTypeControl() {
			return MsoControlType.msoControlEdit;
		}
	}
}
