namespace ObroVik.MSO {
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Runtime.InteropServices;
	using Microsoft.Office.Core;

	/// <summary>
	/// Represents a drop-down list control. See the <B>Remarks</B> for details.
	/// </summary>
	/// <remarks>
	/// Drop-Down List controls appear on command bars in applications that support command bars. 
	/// To make these controls appear on a Command Bar at design time, you have to insert 
	/// the desired component on the Add-in Designer surface. To display these controls,
	/// you have to specify the parent Command Bar and the parent Controls Collection 
	/// in the Embedded Window Editor: these controls will appear in the parent Controls
	/// Collection of the parent Command Bar when the Add-in connects to any Office 
	/// Automation object model host supporting Command Bars.
	/// </remarks>
	[Designer(typeof(OBDELIXCommandBarDropDownListDesigner))]
	[ToolboxItem(false)]
	[ComVisible(false)]
	[DesignTimeVisible(false)]
	public sealed class OBDELIXCommandBarDropDownList: OBDELIXCustomCommandBarComboBox {
		/// <summary>
		/// Drop-down list that reuses the combo logic with the msoControlDropdown type; the user
		/// picks an item but cannot type text.
		/// </summary>
		public OBDELIXCommandBarDropDownList(System.ComponentModel.IContainer container) : base(container) {
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			this.InitializeComponent();
		}

		public OBDELIXCommandBarDropDownList() : base() {
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			this.InitializeComponent();
		}

		protected override void Dispose(bool disposing) {
			base.Dispose(disposing);
		}

		private void InitializeComponent() {}

		[Browsable(true)]
		[DefaultValue(0)]
		[Description("Returns or sets the number of lines in a command bar dropdown list control.")]
		public int DropDownLines {
			get {
				return this.GetDropdownLines();
			}
			set {
				if (value >= 0) {
					this.SetDropdownLines(value);
				}
			}
		}

		[Browsable(true)]
		[DefaultValue(100)]
		[Description("Returns or sets the width (in pixels) of the list.")]
		public int DropDownWidth {
			get {
				return this.GetDropDownWidth();
			}
			set {
				if (value >= 0) {
					this.SetDropDownWidth(value);
				}
			}
		}

		/// <summary>
		/// Items still serialize as content so the designer keeps the list.
		/// </summary>
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Description("Provides access to the list of items (strings) in the list portion of the dropdown list.")]
		public OBDELIXStringCollection Items {
			get {
				return this.GetItems();
			}
		}

		[Browsable(false)]
		public string this[int index] {
			get {
				return this.GetItem(index);
			}
			set {
				this.SetItem(index, value);
			}
		}

		[Browsable(false)]
		public int ListCount {
			get {
				return this.GetListCount();
			}
		}

		/// <summary>
		/// Hidden from the grid but kept public so code can still set it.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(0)]
		public int ListHeaderCount {
			get {
				return this.GetListHeaderCount();
			}
			set {
				if (value >= 0) {
					this.SetListHeaderCount(value);
				}
			}
		}

		[Browsable(false)]
		[DefaultValue(0)]
		public int ListIndex {
			get {
				return this.GetListIndex();
			}
			set {
				if (value >= 0) {
					this.SetListIndex(value);
				}
			}
		}

		/// <summary>
		/// Read-only, because the entry is chosen from the list.
		/// </summary>
		[Browsable(false)]
		public string Text {
			get {
				return this.GetText();
			}
		}

		/// <summary>
		/// Overridden empty so that base calls such as InitComboBox cannot assign free text to a
		/// drop-down.
		/// </summary>
		protected override void SetText(string value) {}

		protected override object GetSupportedTypeControl() {
			return MsoControlType.msoControlDropdown;
		}
	}
}
