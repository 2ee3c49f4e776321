namespace ObroVik.MSO {
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Represents a combo box control. See the <B>Remarks</B> for details.
	/// </summary>
	/// <remarks>
	/// Combo boxes appear on command bars in applications that support command bars. 
	/// To make menu items appear on a Command Bar at design time, you have to insert 
	/// the desired component on the Add-in Designer surface. To display these controls,
	/// you have to specify the parent Command Bar and the parent Controls Collection 
	/// in the Embedded Window Editor: these controls will appear in the parent Controls
	/// Collection of the parent Command Bar when the Add-in connects to any Office 
	/// Automation object model host supporting Command Bars.
	/// </remarks>
	[Designer(typeof(OBDELIXCommandBarComboBoxDesigner))]
	[ToolboxItem(false)]
	[ComVisible(false)]
	[DesignTimeVisible(false)]
	public sealed class OBDELIXCommandBarComboBox: OBDELIXCustomCommandBarComboBox {
		/// <summary>
		/// Public combo box that exposes the protected accessors of the base class as
		/// designer-visible properties.
		/// </summary>
		public OBDELIXCommandBarComboBox(System.ComponentModel.IContainer container) : base(container) {
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			this.InitializeComponent();
		}

		public OBDELIXCommandBarComboBox() : base() {
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			this.InitializeComponent();
		}

		protected override void Dispose(bool disposing) {
			base.Dispose(disposing);
		}

        private void InitializeComponent()
        {
        }

		[Browsable(true)]
		[DefaultValue(0)]
		[Description("Returns or sets the number of lines in a command bar combo box control.")]
		public int DropDownLines {
			get {
				return this.GetDropdownLines();
			}
			// Negative values are ignored silently, and the stored and live values stay unchanged.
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
		/// Content serialization makes the designer write each string rather than replace the
		/// collection.
		/// </summary>
		[Browsable(true)]
		[Description("Provides access to the list of items (strings) in the list portion of the combo box.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public OBDELIXStringCollection Items {
			get {
				return this.GetItems();
			}
		}

		/// <summary>
		/// Indexer uses 0-based positions and is translated to Office's 1-based list when
		/// connected.
		/// </summary>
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
		/// Items at positions 1..ListHeaderCount appear above the separator; the value is applied
		/// only when it fits the list.
		/// </summary>
		[Browsable(true)]
		[DefaultValue(0)]
		[Description("Returns or sets the number of list items in the command bar combo box control that appears above the separator line.")]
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

		[Browsable(true)]
		[DefaultValue(0)]
		[Description("Returns or sets the index number of the selected item in the list portion of the command bar combo box controls.")]
		public int ListIndex {
			get {
				return this.GetListIndex();
			}
			// Zero is allowed and means no selection; negatives are dropped.
			set {
				if (value >= 0) {
					this.SetListIndex(value);
				}
			}
		}

		[Browsable(true)]
		[DefaultValue("")]
		[Description("The text of the combo box.")]
		public string Text {
			get {
				return this.GetText();
			}
			set {
				this.SetText(value);
			}
		}
	}
}
