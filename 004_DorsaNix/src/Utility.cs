using System;
using System.Collections;
using System.IO;
using System.Text;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace DortalixSDK
{
	/// <summary>
	///   Outlook helpers of the SDK: sender and recipients (read through Redemption), attachment
	///   files, the saved message body and the body of the outgoing protected mail.
	/// </summary>
	public sealed class Utility
	{
		private Utility()
		{
		}

		/// <summary>
		///   The originator among the item's recipients, else the item's sender address (known
		///   once the item is saved).
		/// </summary>
		public static string GetSenderAddress( Outlook.MailItem mailItem )
		{
			foreach( Redemption.SafeRecipient recip in SafeRecipients( mailItem ) )
			{
				if( (int)Outlook.OlMailRecipientType.olOriginator == recip.Type )
				{
					return recip.Address;
				}
			}
			return mailItem.SenderEmailAddress;
		}

		/// <summary>
		///   Saves the attachment to a file in the temporary folder and returns its path.
		/// </summary>
		public static string GetAttachmentPath( Outlook.Attachment attachment )
		{
			string folder = Path.Combine( Path.GetTempPath(), "DorsaNix Attachments" );
			Directory.CreateDirectory( folder );

			string path = Path.Combine( folder, attachment.FileName );
			attachment.SaveAsFile( path );
			return path;
		}

		/// <summary>
		///   The addresses of the To and Cc recipients.
		/// </summary>
		public static IList GetRecipients( Outlook.MailItem mailItem )
		{
			return Addresses( mailItem, Outlook.OlMailRecipientType.olTo, Outlook.OlMailRecipientType.olCC );
		}

		/// <summary>
		///   The addresses of the Bcc recipients.
		/// </summary>
		public static IList GetBCCRecipients( Outlook.MailItem mailItem )
		{
			return Addresses( mailItem, Outlook.OlMailRecipientType.olBCC, Outlook.OlMailRecipientType.olBCC );
		}

		/// <summary>
		///   Saves the item in the inspector's editor format (text, RTF, else HTML) at path with
		///   the matching extension, and returns that path.
		/// </summary>
		public static string SaveEmailBody( Outlook.Inspector inspector, Outlook.MailItem mailItem, string path )
		{
			string extension = "htm";
			Outlook.OlSaveAsType type = Outlook.OlSaveAsType.olHTML;

			if( Outlook.OlEditorType.olEditorText == inspector.EditorType )
			{
				extension = "txt";
				type = Outlook.OlSaveAsType.olTXT;
			}
			else if( Outlook.OlEditorType.olEditorRTF == inspector.EditorType )
			{
				extension = "rtf";
				type = Outlook.OlSaveAsType.olRTF;
			}

			path = Path.ChangeExtension( path, extension );
			mailItem.SaveAs( path, type );
			return path;
		}

		/// <summary>
		///   Special character fix: dates in the saved headers can carry the Unicode
		///   left-to-right and right-to-left marks (U+200E, U+200F), which the renderer cannot
		///   print. They are removed from the file.
		/// </summary>
		public static void FixDates( string path )
		{
			string text;
			Encoding encoding;

			using( StreamReader reader = new StreamReader( path, Encoding.Default, true ) )
			{
				text = reader.ReadToEnd();
				encoding = reader.CurrentEncoding;
			}

			string fixedText = text.Replace( "\u200E", "" ).Replace( "\u200F", "" );
			if( fixedText != text )
			{
				File.WriteAllText( path, fixedText, encoding );
			}
		}

		/// <summary>
		///   The body of the outgoing mail that carries the protected package.
		/// </summary>
		public static string EmailMessageBody( string hexAuthor )
		{
			return "This message is protected. Open the attached .ecc file with the Dortalix reader to read it."
				+ Environment.NewLine + Environment.NewLine
				+ "Author: " + hexAuthor + Environment.NewLine;
		}

		private static IEnumerable SafeRecipients( Outlook.MailItem mailItem )
		{
			Redemption.SafeMailItem safe = new Redemption.SafeMailItem();
			safe.Item = mailItem;
			return safe.Recipients;
		}

		private static IList Addresses( Outlook.MailItem mailItem, Outlook.OlMailRecipientType first, Outlook.OlMailRecipientType second )
		{
			ArrayList addresses = new ArrayList();
			foreach( Redemption.SafeRecipient recip in SafeRecipients( mailItem ) )
			{
				if( ( (int)first == recip.Type ) || ( (int)second == recip.Type ) )
				{
					addresses.Add( recip.Address );
				}
			}
			return addresses;
		}
	}
}
