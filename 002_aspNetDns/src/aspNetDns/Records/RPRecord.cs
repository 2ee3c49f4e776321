/*
 * Turns responsible-person lookups into RPRecord objects. The synchronous GetRPRecords overloads
 * fill in the default timeout and servers and all end in the string-array overload. That overload
 * asks DnsQueryExecutor.LookupRecords for RP answers and builds one record per answer with the
 * internal parsing constructor. The async overloads hand the same inputs and a delegate to an
 * RPRecordQuery and run its Resolve on a new thread. Equality and hashing extend the base record
 * with the two parsed parts.
 */
using System;
using System.Collections;
using System.Threading;
namespace aspNetDns.Records
{
	/// <summary>
	/// Holds a responsible-person record whose answer string is split at the first separator into a
	/// mailbox name and a text part.
	/// </summary>
	[Serializable]
	[CLSCompliant(true)]
	public class RPRecord :ResourceRecord
	{
		#region Private Fields
		private string mailBoxName;
		private string text;
		#endregion Private Fields
	
		#region Public  Properties
 
		public string MailBoxName
		{
			get {return mailBoxName;}
		}
		public string Text
		{
			get {return text;}
		}
		#endregion Public  Properties		

		#region Public Methods
		/// <summary>
		/// An RP record matches only when the base fields and both parsed parts match. Null, or an
		/// object of another type, fails the as-cast and gives false.
		/// </summary>
		public override bool Equals(object obj)
		{
			RPRecord rpRecord = obj as RPRecord;
 
			if (rpRecord == null)
				return false;
 
			return base.Equals(rpRecord) &&
				ObjectEquality.AreEqual(this.mailBoxName,rpRecord.MailBoxName) && 
				ObjectEquality.AreEqual(this.text,rpRecord.Text);
		}
 
		/// <summary>
		/// Hashes only the two parsed parts, so records that are equal under Equals get the same
		/// value. Records that differ only in base fields may share a hash, and Equals still tells
		/// them apart.
		/// </summary>
		public override int GetHashCode()
			{
				return this.mailBoxName.GetHashCode() ^
					this.text.GetHashCode();
			}
		#endregion Public Methods

		#region Constructor

		/// <summary>
		/// Copies name, data, answer text, TTL and class from rr but always sets the type to RP,
		/// whatever rr held.
		/// </summary>
		public RPRecord(string mailBoxName, string text, ResourceRecord rr):base ( rr.Name, rr.Data, rr.AnswerString, rr.TTL, rr.ResponseClass , DnsQueryType.RP)
		{
			this.mailBoxName	= mailBoxName;
			this.text		= text;
		}


		/// <summary>
		/// Expects "mailbox<separator>text"; without a separator both fields stay empty rather than throwing.
		/// </summary>
		internal RPRecord(string answerString, ResourceRecord rr):base ( rr.Name, rr.Data, rr.AnswerString, rr.TTL, rr.ResponseClass , DnsQueryType.RP)
		{
			mailBoxName			= "";
			text			= "";

			string local = answerString;

			int colonIndex=0;

			// For "admin.example<separator>info.example" the index is 13, so MailBoxName becomes
			// "admin.example" and Text becomes "info.example".
			colonIndex = local.IndexOf(StringDecoder.Decode("ᒕ"));
			if(colonIndex>-1)
			{
				mailBoxName = local.Substring(0, colonIndex);
				#region code for removing the first token
				// Only the first separator splits, so any later separators remain inside the text part.
				local = local.Remove(0, colonIndex +1);
				#endregion code for removing the first token

				text= local;

			}
		}

		#endregion Constructor
		
		#region Public Static Methods

		public static RPRecord[] GetRPRecords(string name )
		{
			return GetRPRecords(name,DnsQuery.DEFAULT_TIMEOUT );
		}


		/// <summary>
		/// With no server given, the list comes from DnsQuery.GetDefaultDnsServers.
		/// </summary>
		public static RPRecord[] GetRPRecords(string name,int timeout )
		{
			string[] dnsIPAddresses;
			dnsIPAddresses = DnsQuery.GetDefaultDnsServers();
 
			return GetRPRecords ( name , dnsIPAddresses , timeout );
		}


		public static RPRecord[] GetRPRecords(string name,string dnsIPAddresses )
		{
			return GetRPRecords(name,dnsIPAddresses,DnsQuery.DEFAULT_TIMEOUT );
		}


		public static RPRecord[] GetRPRecords(string name,string dnsIPAddresses ,int timeout )
		{
			// The single server string is split by DnsQueryExecutor.SplitServerList before the
			// array overload runs.
			return GetRPRecords(name , DnsQueryExecutor.SplitServerList(dnsIPAddresses) , timeout);
		}


		public static RPRecord[] GetRPRecords(string name,string[] dnsIPAddresses  )
		{
			return GetRPRecords(name,dnsIPAddresses,DnsQuery.DEFAULT_TIMEOUT );
		}


		/// <summary>
		/// Every other synchronous overload ends here. A null lookup result becomes an empty array,
		/// not null, so callers can loop without a check. Otherwise the output keeps the count and
		/// order of the raw answers, one parsed record per answer.
		/// </summary>
		public static RPRecord[] GetRPRecords(string name,string[] dnsIPAddresses ,int timeout )
		{
			ResourceRecord[] rrs	=	DnsQueryExecutor.LookupRecords(name,DnsQueryType.RP,timeout,dnsIPAddresses);
			if(rrs==null)
			{
				return new RPRecord[] {};
			}

			string			strAnswer;
			ArrayList final	=	new ArrayList();

			for(int i=0; i<rrs.Length ;i++)
			{
				strAnswer		=	rrs[i].AnswerString;
				final.Add(new RPRecord(strAnswer,rrs[i]));
			}
			return (RPRecord[]) final.ToArray( typeof(RPRecord) );
		}
		

		public static void GetRPRecordsAsync(string name,RPRecordDelegate rPDelegate)
		{
			string[] dnsIPAddresses;
			dnsIPAddresses = DnsQuery.GetDefaultDnsServers();
			GetRPRecordsAsync(name,DnsQuery.DEFAULT_TIMEOUT,dnsIPAddresses,rPDelegate);				
		}


		/// <summary>
		/// Returns as soon as the thread starts, without waiting for the lookup. The delegate is
		/// only passed on to RPRecordQuery.
		/// </summary>
		public static void GetRPRecordsAsync(string name ,int timeout ,string[] dnsIPAddresses ,RPRecordDelegate rPDelegate )
		{
			RPRecordQuery info = new RPRecordQuery(name, timeout, dnsIPAddresses, rPDelegate);
			Thread thread = new Thread(new ThreadStart( info.Resolve));
			thread.Start(); 
		}
		#endregion Public Methods
		
	}
}
