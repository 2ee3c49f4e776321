/*
 * Builds a fixed dialog with a template drop-down, filled from RMCTemplateMgr.pSingle, and two
 * checkbox-and-date pairs in which each checkbox enables its own picker. The constructor
 * parameters preset every control. After ShowDialog the caller reads the choices through the
 * read-only properties. The flag properties tell whether each date applies; the date properties
 * return the picker value either way.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DortalixSDK
{
	/// <summary>
	///   Chooses the rights template and the release ("open until") and expiry dates of a
	///   protected message.
	/// </summary>
	public class TemplateDialog : Form
	{
		private ComboBox mTemplate = new ComboBox();
		private CheckBox mOpenUntil = new CheckBox();
		private DateTimePicker mOpenUntilValue = new DateTimePicker();
		private CheckBox mExpireOn = new CheckBox();
		private DateTimePicker mExpireOnValue = new DateTimePicker();

		public TemplateDialog( string template, bool useRelease, DateTime release, bool useExpire, DateTime expire )
		{
			Text = Blather.String( "OLAddinName" );
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterScreen;
			ClientSize = new Size( 300, 140 );

			Label label = new Label();
			label.Text = "Template:";
			label.SetBounds( 12, 15, 90, 20 );

			mTemplate.Name = "mTemplate";
			mTemplate.DropDownStyle = ComboBoxStyle.DropDownList;
			mTemplate.SetBounds( 110, 12, 178, 21 );
			// The first read of pSingle loads the template file.
			foreach( string name in RMCTemplateMgr.pSingle.pTemplateNames )
			{
				mTemplate.Items.Add( name );
			}
			// A name that is not in the list leaves SelectedIndex at -1, and the fallback then
			// picks the first entry: "X" against ["A","B"] selects "A". With an empty list nothing
			// is selected.
			mTemplate.SelectedItem = template;
			if( ( mTemplate.SelectedIndex < 0 ) && ( mTemplate.Items.Count > 0 ) )
			{
				mTemplate.SelectedIndex = 0;
			}

			// The two pairs sit 30 pixels apart, at tops 42 and 72.
			Pair( mOpenUntil, "mOpenUntil", "Release on:", useRelease, mOpenUntilValue, "mOpenUntilValue", release, 42 );
			Pair( mExpireOn, "mExpireOn", "Expire on:", useExpire, mExpireOnValue, "mExpireOnValue", expire, 72 );

			Button ok = new Button();
			ok.Name = "mOK";
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			ok.SetBounds( 132, 106, 75, 23 );

			Button cancel = new Button();
			cancel.Name = "mCancel";
			cancel.Text = "Cancel";
			cancel.DialogResult = DialogResult.Cancel;
			cancel.SetBounds( 213, 106, 75, 23 );

			Controls.AddRange( new Control[] { label, mTemplate, mOpenUntil, mOpenUntilValue, mExpireOn, mExpireOnValue, ok, cancel } );
			// Enter acts as OK and Escape as Cancel, and each button's DialogResult ends
			// ShowDialog with that result.
			AcceptButton = ok;
			CancelButton = cancel;
		}

		private static void Pair( CheckBox check, string checkName, string text, bool use, DateTimePicker picker, string pickerName, DateTime value, int top )
		{
			check.Name = checkName;
			check.Text = text;
			check.Checked = use;
			check.SetBounds( 12, top, 95, 20 );

			picker.Name = pickerName;
			picker.Format = DateTimePickerFormat.Short;
			picker.SetBounds( 110, top, 178, 20 );
			// The value must lie within the picker's MinDate..MaxDate range, or the setter throws;
			// DateTime.MinValue, for example, is out of range.
			picker.Value = value;
			// The picker starts enabled only when its date is in use.
			picker.Enabled = use;

			// The delegate captures this pair's own checkbox and picker, so each checkbox toggles
			// only its own date.
			check.CheckedChanged += delegate { picker.Enabled = check.Checked; };
		}

		public string TemplateUsed
		{
			// For a DropDownList this is the selected name, or "" when the list was empty and
			// nothing is selected.
			get { return mTemplate.Text; }
		}

		public bool OpenUntil
		{
			get { return mOpenUntil.Checked; }
		}

		public DateTime OpenUntilValue
		{
			get { return mOpenUntilValue.Value; }
		}

		public bool ExpireOn
		{
			get { return mExpireOn.Checked; }
		}

		public DateTime ExpireOnValue
		{
			get { return mExpireOnValue.Value; }
		}
	}
}
