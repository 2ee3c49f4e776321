using System;
using System.Drawing;
using System.Windows.Forms;

namespace DorsaNix
{
	/// <summary>
	///   Asks for one of the licensed e-mail addresses when the author's address has no
	///   licence. OK stays disabled until an address is selected, so with no licensed address
	///   only Cancel ends the prompt.
	/// </summary>
	public class LicensePrompt : Form
	{
		private Label mMessage = new Label();
		private ListBox mAliases = new ListBox();
		private Button mOK = new Button();
		private Button mCancel = new Button();

		public LicensePrompt()
		{
			Text = DortalixSDK.Blather.String( "OLAddinName" );
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterScreen;
			ClientSize = new Size( 400, 250 );

			mMessage.Name = "mMessage";
			mMessage.SetBounds( 12, 12, 376, 90 );

			mAliases.Name = "mAliases";
			mAliases.SetBounds( 12, 106, 376, 100 );
			mAliases.SelectedIndexChanged += delegate { mOK.Enabled = ( null != mAliases.SelectedItem ); };

			mOK.Name = "mOK";
			mOK.Text = "OK";
			mOK.Enabled = false;
			mOK.DialogResult = DialogResult.OK;
			mOK.SetBounds( 232, 216, 75, 23 );

			mCancel.Name = "mCancel";
			mCancel.Text = "Cancel";
			mCancel.DialogResult = DialogResult.Cancel;
			mCancel.SetBounds( 313, 216, 75, 23 );

			Controls.AddRange( new Control[] { mMessage, mAliases, mOK, mCancel } );
			CancelButton = mCancel;
		}

		/// <summary>
		///   Shows the prompt modally with the message and the licensed addresses.
		/// </summary>
		public DialogResult Show( string message, string[] aliasList )
		{
			mMessage.Text = message;
			mAliases.Items.Clear();
			mAliases.Items.AddRange( aliasList );

			return ShowDialog();
		}

		public string SelectedEmailAddress
		{
			get { return mAliases.SelectedItem as string; }
		}
	}
}
