using System;
using System.Collections;
using System.Threading;

namespace aspNetDns.Records {
	/// <summary>
	/// Summary description for MailBoxRecord.
	/// </summary>
	[CLSCompliant(true)]
	[Serializable]
	public class MailBoxRecord : ResourceRecord {
		private string mailBoxName;

		public string MailBoxName{ get{ return mailBoxName; }}
	
		public override bool Equals(object obj) {
			MailBoxRecord mbr = obj as MailBoxRecord;
			if ( mbr == null ) {
				return false;
			}
			return base.Equals(mbr) && ObjectEquality.AreEqual( this.MailBoxName, mbr.MailBoxName );
		}
		
		public override int GetHashCode() {
			// Uses only the mailbox name for the hash.
			return this.MailBoxName.GetHashCode();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MailBoxRecord "/> class.
		/// </summary>
		public MailBoxRecord(string mailBoxName, ResourceRecord rr) : base( rr.Name, rr.Data, rr.AnswerString, rr.TTL, rr.ResponseClass, DnsQueryType.MB ) {
			// The name is stored as given; the query path passes the whole answer string.
			this.mailBoxName = mailBoxName;
		}

		/// <summary>
		/// Gets an array of MailBoxRecords based on the name passed in.
		/// Uses the default time out and DNS Server.
		/// </summary>
		/// <returns>array of MailBoxRecords</returns>
		public static MailBoxRecord[] GetMailBoxRecords(string name) {
			// Every overload ends in the string-array form, which performs the query.
			return GetMailBoxRecords( name, DnsQuery.DEFAULT_TIMEOUT );
		}

		/// <summary>
		/// Gets an array of MailBoxRecords based on the name passed in.
		/// </summary>
		/// <returns>array of MailBoxRecords</returns>
		public static MailBoxRecord[] GetMailBoxRecords(string name, int timeout) {
			string[] dnsIPs = DnsQuery.GetDefaultDnsServers();
			return GetMailBoxRecords( name, dnsIPs, timeout );
		}

		/// <summary>
		/// Gets an array of MailBoxRecords based on the name and dns passed in.
		/// </summary>
		/// <returns>array of MailBoxRecords</returns>
		public static MailBoxRecord[] GetMailBoxRecords(string name, string dnsIPAddresses) {
			return GetMailBoxRecords( name, dnsIPAddresses, DnsQuery.DEFAULT_TIMEOUT );
		}

		/// <summary>
		/// Gets an array of MailBoxRecords based on the name and dns passed in.
		/// </summary>
		/// <returns>array of MailBoxRecords</returns>
		public static MailBoxRecord[] GetMailBoxRecords(string name, string dnsIPAddresses, int timeout) {
			// The server string is split into an array by SplitServerList.
			return GetMailBoxRecords( name, DnsQueryExecutor.SplitServerList( dnsIPAddresses ), timeout);
		}
		
		/// <summary>
		/// Gets an array of MailBoxRecords based on the name and dns passed in.
		/// </summary>
		/// <returns>array of MailBoxRecords</returns>
		public static MailBoxRecord[] GetMailBoxRecords(string name, string[] dnsIPAddresses) {
			return GetMailBoxRecords( name, dnsIPAddresses, DnsQuery.DEFAULT_TIMEOUT );
		}

		/// <summary>
		/// Gets an array of MailBoxRecords based on the name and dns passed in.
		/// </summary>
		/// <returns>array of MailBoxRecords</returns>
		public static MailBoxRecord[] GetMailBoxRecords(string name, string[] dnsIPAddresses ,int timeout) {
			ResourceRecord[] rr = DnsQueryExecutor.LookupRecords(name, DnsQueryType.MB, timeout, dnsIPAddresses);
			if ( rr == null ) {
				// A null query result gives an empty array rather than null.
				return new MailBoxRecord[0];
			}
			ArrayList mbList = new ArrayList();
			for ( int i = 0; i < rr.Length; i++ ) {
				string answerString = rr[i].AnswerString;
				// The whole answer string becomes the mailbox name, with no parsing.
				mbList.Add( new MailBoxRecord( answerString, rr[i] ) );
			}
			return (MailBoxRecord[])mbList.ToArray( typeof ( MailBoxRecord ) );
		}

		/// <summary>
		/// Gets an array of MailBoxRecords based on the name passed in asychronously
		/// </summary>
		public static void GetMailBoxRecordsAsync( string name, MailBoxRecordDelegate mailBoxDelegate ) {
			// Default servers are read on the calling thread, before the worker starts.
			string[] dnsServers = DnsQuery.GetDefaultDnsServers();
			GetMailBoxRecordsAsync( name , DnsQuery.DEFAULT_TIMEOUT, dnsServers, mailBoxDelegate );
		}

		/// <summary>
		/// Gets an array of MailBoxRecords based on the name passed in asychronously.
		/// </summary>
		public static void GetMailBoxRecordsAsync(string name , int timeout, string[] dnsIPAddresses, MailBoxRecordDelegate mailBoxDelegate ) {
			MailBoxRecordQuery mbrHelper = new MailBoxRecordQuery( name, timeout, dnsIPAddresses, mailBoxDelegate );
			// The query runs on a new thread and this method returns at once. Results go out
			// through the helper.
			Thread t = new Thread ( new ThreadStart ( mbrHelper.Resolve ) );
			t.Start();
		}
	}	
}
