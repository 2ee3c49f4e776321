/*
 * Shows the SDK's message boxes with the add-in name, taken from the string table, as the default
 * caption. It also manages a single modeless working window held in a static field. ShowWorking
 * closes any current window before building a new one, so at most one is up at a time.
 * PrintDialogClose closes and disposes that window, and does nothing when none is open.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DortalixSDK
{
	/// <summary>
	///   The SDK's message boxes, and one modeless "working" window that PrintDialog and
	///   startProgressMeter put up and PrintDialogClose takes down.
	/// </summary>
	public sealed class MessageManager
	{
		private static Form mWorking = null;

		private MessageManager()
		{
		}

		public static void Error( string msg )
		{
			MessageBox.Show( msg, Blather.String( "OLAddinName" ), MessageBoxButtons.OK, MessageBoxIcon.Error );
		}

		public static DialogResult Confirm( string msg )
		{
			return Confirm( Blather.String( "OLAddinName" ), msg );
		}

		public static DialogResult Confirm( string caption, string msg )
		{
			return MessageBox.Show( msg, caption, MessageBoxButtons.OKCancel, MessageBoxIcon.Question );
		}

		public static void Notify( string caption, string msg )
		{
			MessageBox.Show( msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Information );
		}

		public static void Exception( string caption, string msg )
		{
			MessageBox.Show( msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Error );
		}

		public static void PrintDialog()
		{
			ShowWorking( "Preparing the secure message...", false );
		}

		public static void startProgressMeter()
		{
			ShowWorking( "Writing the secure package...", true );
		}

		public static void PrintDialogClose()
		{
			if( null != mWorking )
			{
				mWorking.Close();
				mWorking.Dispose();
				mWorking = null;
			}
		}

		private static void ShowWorking( string text, bool meter )
		{
			// Replaces any window that is already showing rather than stacking a second one.
			PrintDialogClose();

			mWorking = new Form();
			mWorking.Text = Blather.String( "OLAddinName" );
			mWorking.FormBorderStyle = FormBorderStyle.FixedDialog;
			// Without a control box the user cannot close the window; only PrintDialogClose
			// removes it.
			mWorking.ControlBox = false;
			mWorking.ShowInTaskbar = false;
			mWorking.StartPosition = FormStartPosition.CenterScreen;
			mWorking.ClientSize = new Size( 300, 70 );

			Label label = new Label();
			label.Text = text;
			label.SetBounds( 12, 12, 276, 20 );
			mWorking.Controls.Add( label );

			if( meter )
			{
				ProgressBar bar = new ProgressBar();
				// Marquee style animates without a progress value, since no progress is ever
				// reported.
				bar.Style = ProgressBarStyle.Marquee;
				bar.SetBounds( 12, 38, 276, 18 );
				mWorking.Controls.Add( bar );
			}

			mWorking.Show();
			// Lets the new window paint before the caller goes on with long work on the same
			// thread.
			Application.DoEvents();
		}
	}
}
