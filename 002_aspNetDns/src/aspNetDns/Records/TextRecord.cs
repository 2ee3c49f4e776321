/*
 * Turns TXT lookups into TextRecord objects whose single value is the answer text, with a trailing
 * copy of the record name cut off in some cases. The static overloads choose the default servers
 * and timeout and end in the string-array overload, which builds one record per LookupRecords
 * answer. The async overloads start a TextRecordQuery's Resolve on a new thread.
 */
using System;
using System.Collections;
using System.Threading;
namespace aspNetDns.Records
{
	/// <summary>
	/// Holds one text value per answer. Unlike most record types in this namespace, its parsing
	/// constructor is public.
	/// </summary>
	[Serializable]
	[CLSCompliant(true)]
	public class TextRecord :ResourceRecord
	{
		#region Private Fields
		private string textData;
		#endregion Private Fields
	
		#region Public  Properties
 
		public string TextData
		{
			get {return textData;}
		}
		#endregion Public  Properties		

		#region Public Methods
		/// <summary>
		/// Matches when the base record fields and the text value match. Null, or any other type,
		/// gives false.
		/// </summary>
		public override bool Equals(object obj)
		{
			TextRecord txtRecord = obj as TextRecord;
 
			if (txtRecord == null)
				return false;
 
			return base.Equals(txtRecord) &&
				ObjectEquality.AreEqual(this.textData,txtRecord.TextData);
		}
 
		/// <summary>
		/// Hashes only the text value, which keeps records that are equal under Equals on the same
		/// hash.
		/// </summary>
		public override int GetHashCode()
			{
				return this.textData.GetHashCode();
			}
		#endregion Public Methods

		#region Constructor

		/// <summary>
		/// The base receives rr.AnswerString untouched, so only TextData reflects the trimming
		/// below.
		/// </summary>
		public TextRecord(string answerString,ResourceRecord rr):base ( rr.Name, rr.Data, rr.AnswerString, rr.TTL, rr.ResponseClass , DnsQueryType.TXT)
		{
			string local			= answerString ;
			int quotesIndex			= local.IndexOf("\"");

			// An answer no longer than the name is kept whole.
			if((quotesIndex>-1) && (local.Length>rr.Name.Length) && (local.Substring(local.Length-rr.Name.Length) == rr.Name) )
			{
				// Trimming needs a quote somewhere in the answer and an answer that ends with the
				// name. It drops the name plus the one character before it, whatever that
				// character is. With name "a.example" (9 characters), "\"hi\" a.example" (14
				// characters) becomes its first 4 characters, "\"hi\"", with the quotes kept.
				answerString	= local.Substring(0, local.Length-rr.Name.Length-1);
			}
			this.textData			= answerString ;
		}
		#endregion Constructor
		
		#region Public Static Methods

		public static TextRecord[] GetTextRecords(string name )
		{
			return GetTextRecords(name,DnsQuery.DEFAULT_TIMEOUT );
		}


		/// <summary>
		/// Uses DnsQuery.GetDefaultDnsServers when no server is supplied.
		/// </summary>
		public static TextRecord[] GetTextRecords(string name,int timeout )
		{
			string[] dnsIPAddresses;
			dnsIPAddresses = DnsQuery.GetDefaultDnsServers();
 
			return GetTextRecords ( name , dnsIPAddresses , timeout );
		}


		public static TextRecord[] GetTextRecords(string name,string dnsIPAddresses )
		{
			return GetTextRecords(name,dnsIPAddresses,DnsQuery.DEFAULT_TIMEOUT );
		}


		/// <summary>
		/// The single server string is split by DnsQueryExecutor.SplitServerList before the array
		/// overload is called.
		/// </summary>
		public static TextRecord[] GetTextRecords(string name,string dnsIPAddresses ,int timeout )
		{
			return GetTextRecords(name , DnsQueryExecutor.SplitServerList(dnsIPAddresses) , timeout);
		}


		public static TextRecord[] GetTextRecords(string name,string[] dnsIPAddresses  )
		{
			return GetTextRecords(name,dnsIPAddresses,DnsQuery.DEFAULT_TIMEOUT );
		}


		/// <summary>
		/// All synchronous overloads end here. A null lookup result becomes an empty array.
		/// Otherwise each answer, in order, becomes one TextRecord.
		/// </summary>
		public static TextRecord[] GetTextRecords(string name,string[] dnsIPAddresses ,int timeout )
		{
			ResourceRecord[] rrs	=	DnsQueryExecutor.LookupRecords(name,DnsQueryType.TXT,timeout,dnsIPAddresses);

			if(rrs==null)
			{
				return new TextRecord[] {};
			}

			ArrayList final		=	new ArrayList();

			for(int i=0; i<rrs.Length ;i++)
			{
				string strAnswer=	rrs[i].AnswerString;
				final.Add(new TextRecord(strAnswer,rrs[i]));
			}
			return (TextRecord[]) final.ToArray( typeof(TextRecord) );
		}
		

		public static void GetTextRecordsAsync(string name,TextRecordDelegate textDelegate)
		{
			string[] dnsIPAddresses;
			dnsIPAddresses = DnsQuery.GetDefaultDnsServers();
			GetTextRecordsAsync(name,DnsQuery.DEFAULT_TIMEOUT,dnsIPAddresses,textDelegate);				
		}


		/// <summary>
		/// Returns once the thread running TextRecordQuery.Resolve has started. Nothing here waits
		/// for it.
		/// </summary>
		public static void GetTextRecordsAsync(string name ,int timeout ,string[] dnsIPAddresses ,TextRecordDelegate textDelegate )
		{
			TextRecordQuery info = new TextRecordQuery(name, timeout, dnsIPAddresses, textDelegate);
			Thread thread = new Thread(new ThreadStart( info.Resolve));
			thread.Start(); 
		}
		#endregion Public Methods
		
	}
}
