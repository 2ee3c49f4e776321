/*
 * Supplies the Windows Forms pieces that designer verbs and the property grid use: two small
 * dialogs, type converters that set how a value is shown as text, and type editors that change a
 * value through a drop-down, a button or a collection dialog. Converters and editors keep no
 * state. The grid calls GetEditStyle, then EditValue, and stores the returned object back into the
 * property. Several classes add no members and behave exactly like their base.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace ObroVik.MSO
{
	#region Forms
	/// <summary>
	/// The About box of the designers' About verb; Status shows the licence state they pass in.
	/// </summary>
	public class About : Form
	{
		private Label statusLabel;

		public About()
		{
			Text = "About ObroVik .NET";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterScreen;
			ClientSize = new Size(320, 120);
			Label titleLabel = new Label();
			// The title shows the full four-part version, read from the running assembly.
			titleLabel.Text = "ObroVik .NET " + typeof(About).Assembly.GetName().Version.ToString();
			titleLabel.SetBounds(12, 12, 296, 20);
			statusLabel = new Label();
			statusLabel.SetBounds(12, 40, 296, 20);
			Button okButton = new Button();
			okButton.Text = "OK";
			okButton.DialogResult = DialogResult.OK;
			okButton.SetBounds(233, 85, 75, 23);
			Controls.AddRange(new Control[] { titleLabel, statusLabel, okButton });
			// OK serves as both the accept and the cancel button, so Enter and Esc each close the
			// box with DialogResult.OK.
			AcceptButton = okButton;
			CancelButton = okButton;
		}

		/// <summary>
		/// A plain pass-through to the second label; setting it after the form is shown updates the
		/// label at once.
		/// </summary>
		public string Status
		{
			get { return statusLabel.Text; }
			set { statusLabel.Text = value; }
		}
	}

	/// <summary>
	/// The designer's "Add Events" dialog: one checked item per host events component.
	/// </summary>
	public class OBDELIXEventsForm : Form
	{
		/// <summary>
		/// The form adds no items itself; the caller fills the list and reads the checks back
		/// through ChkBox.
		/// </summary>
		private CheckedListBox chkBox;

		public OBDELIXEventsForm()
		{
			Text = "Application Events";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(300, 250);
			chkBox = new CheckedListBox();
			// One click toggles an item, instead of select and then click.
			chkBox.CheckOnClick = true;
			chkBox.SetBounds(12, 12, 276, 190);
			Button okButton = new Button();
			okButton.Text = "OK";
			okButton.DialogResult = DialogResult.OK;
			okButton.SetBounds(132, 215, 75, 23);
			Button cancelButton = new Button();
			cancelButton.Text = "Cancel";
			cancelButton.DialogResult = DialogResult.Cancel;
			cancelButton.SetBounds(213, 215, 75, 23);
			Controls.AddRange(new Control[] { chkBox, okButton, cancelButton });
			// Each button's DialogResult ends ShowDialog with OK or Cancel; Enter maps to OK and
			// Esc to Cancel.
			AcceptButton = okButton;
			CancelButton = cancelButton;
		}

		public CheckedListBox ChkBox
		{
			get { return chkBox; }
		}
	}
	#endregion

	#region Converters
	/// <summary>
	/// Shows a [Flags] value as its names joined by ", " and reads it back the same way.
	/// </summary>
	internal class OBDELIXLoadBehaviorConvertor : EnumConverter
	{
		/// <summary>
		/// The constructor fixes the enum type, so a TypeConverter attribute can name this class
		/// with no arguments.
		/// </summary>
		public OBDELIXLoadBehaviorConvertor() : base(typeof(OBDELIXLoadBehavior)) { }
	}

	internal class OBDELIXOlExplorerItemTypesConvertor : EnumConverter
	{
		public OBDELIXOlExplorerItemTypesConvertor() : base(typeof(OBDELIXOlExplorerItemTypes)) { }
	}

	internal class OBDELIXOlInspectorItemTypesConvertor : EnumConverter
	{
		public OBDELIXOlInspectorItemTypesConvertor() : base(typeof(OBDELIXOlInspectorItemTypes)) { }
	}

	/// <summary>
	/// Tags are plain strings; the editor below supplies a new GUID.
	/// </summary>
	internal class OBDELIXNewGuidConvertor : StringConverter
	{
	}

	internal class OBDELIXAddinAdditionalModuleCollectionConverter : CollectionConverter
	{
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// Only the grid's display text is replaced, by "(Modules)". A null value or any other
			// target type falls through to CollectionConverter.
			if (destinationType == typeof(string) && value is ICollection)
				return "(Modules)";
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}

	internal class OBDELIXFolderNamesCollectionConverter : CollectionConverter
	{
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value is ICollection)
				return "(Folders)";
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
	#endregion

	#region Editors
	/// <summary>
	/// A drop-down check list of the non-zero values of the property's [Flags] enum.
	/// </summary>
	internal class OBDELIXFlagsEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// With no editor service, or for a null or non-enum value, the value comes back
			// unchanged and no drop-down appears.
			IWindowsFormsEditorService editorService = (provider == null) ? null :
				provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
			if (editorService == null || value == null || !value.GetType().IsEnum)
				return value;
			Type enumType = value.GetType();
			// The value is widened to long so that any underlying integer type can be masked. For
			// example, current 5 with flags 1, 2 and 4 checks 1 and 4.
			long current = Convert.ToInt64(value);
			CheckedListBox list = new CheckedListBox();
			list.CheckOnClick = true;
			list.BorderStyle = BorderStyle.None;
			foreach (object flag in Enum.GetValues(enumType))
			{
				long bits = Convert.ToInt64(flag);
				// Zero is skipped because it would always test as set. A composite member such as
				// 3 is listed too, and is checked only when both of its bits are on.
				if (bits != 0)
					list.Items.Add(flag, (current & bits) == bits);
			}
			// The list gets one spare row, capped at 300 pixels; with 4 items and ItemHeight 15
			// that is 75.
			list.Height = Math.Min(list.ItemHeight * (list.Items.Count + 1), 300);
			// The call blocks until the drop-down closes, so the checks are read only after the
			// user is done.
			editorService.DropDownControl(list);
			// The result is rebuilt from the checked items alone, so nothing checked yields 0, and
			// overlapping members contribute each bit once.
			long result = 0;
			foreach (object flag in list.CheckedItems)
				result |= Convert.ToInt64(flag);
			list.Dispose();
			return Enum.ToObject(enumType, result);
		}
	}

	/// <summary>
	/// These four editors add nothing and edit their properties exactly as OBDELIXFlagsEditor does.
	/// </summary>
	internal class OBDELIXLoadBehaviorEditor : OBDELIXFlagsEditor
	{
	}

	internal class OBDELIXSupportedAppsEditor : OBDELIXFlagsEditor
	{
	}

	internal class OBDELIXOlExplorerItemTypesEditor : OBDELIXFlagsEditor
	{
	}

	internal class OBDELIXOlInspectorItemTypesEditor : OBDELIXFlagsEditor
	{
	}

	/// <summary>
	/// The "..." button puts a new GUID string in the property.
	/// </summary>
	internal class OBDELIXNewGuidEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			// Modal style only gives the grid its "..." button; EditValue opens no dialog.
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// The current value is ignored: each click replaces it with a fresh GUID in the
			// hyphenated form.
			return Guid.NewGuid().ToString();
		}
	}

	internal class OBDELIXCommandBarPopupControlCollectionEditor : OBDELIXCommandBarControlCollectionEditor
	{
		public OBDELIXCommandBarPopupControlCollectionEditor(Type type) : base(type) { }
	}

	/// <summary>
	/// These collection editors only pass the collection type through to the base dialog.
	/// </summary>
	internal class OBDELIXOlFolderPageCollectionEditor : CollectionEditor
	{
		public OBDELIXOlFolderPageCollectionEditor(Type type) : base(type) { }
	}

	internal class OBDELIXAddinAdditionalModuleCollectionEditor : CollectionEditor
	{
		public OBDELIXAddinAdditionalModuleCollectionEditor(Type type) : base(type) { }
	}
	#endregion
}
