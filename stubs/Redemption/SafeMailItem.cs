// Stand-in for Redemption's SafeMailItem and SafeRecipient (the Outlook Object Model
// Guard-free access to a mail item): reads the recipients of the Outlook item it wraps,
// here the Outlook stand-in's MailItem.
using System;
using System.Collections;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace Redemption
{
	public class SafeMailItem
	{
		private object mItem;

		public object Item
		{
			get { return mItem; }
			set { mItem = value; }
		}

		/// <summary>
		///   The item's recipients in their order, as SafeRecipient.
		/// </summary>
		public IEnumerable Recipients
		{
			get
			{
				Outlook.Recipients recipients = ( (Outlook.MailItem)mItem ).Recipients;
				ArrayList list = new ArrayList();

				for( int i = 1; i <= recipients.Count; i++ )
				{
					list.Add( new SafeRecipient( recipients.Item( i ) ) );
				}
				return list;
			}
		}
	}

	public class SafeRecipient
	{
		private Outlook.Recipient mRecipient;

		internal SafeRecipient( Outlook.Recipient recipient )
		{
			mRecipient = recipient;
		}

		public int Type
		{
			get { return mRecipient.Type; }
		}

		public string Address
		{
			get { return mRecipient.Address; }
		}
	}
}
