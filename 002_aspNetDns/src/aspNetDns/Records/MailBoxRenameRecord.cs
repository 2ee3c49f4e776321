using System;
using System.Collections;
using System.Threading;
namespace aspNetDns.Records {
	/// <summary>
	/// Summary description for MailBoxRenameRecord.
	/// </summary>
	[CLSCompliant(true)]
	[Serializable]
	public class MailBoxRenameRecord : ResourceRecord {
		private string newName;
		public string NewName{ get{ return newName; }}
		public override bool Equals(object obj) {
			MailBoxRenameRecord mbrr = obj as MailBoxRenameRecord;
			if ( mbrr == null ) {
				return false;
			}
			return base.Equals(mbrr) && ObjectEquality.AreEqual( this.NewName, mbrr.NewName );
		}
		
		public override int GetHashCode() {
			// Uses only the new name for the hash.
			return this.NewName.GetHashCode();
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="MailBoxRenameRecord "/> class.
		/// </summary>
		public MailBoxRenameRecord(string newName, ResourceRecord rr) : base( rr.Name, rr.Data, rr.AnswerString, rr.TTL, rr.ResponseClass, DnsQueryType.MR ) {
			// Stored as given; the query path passes the whole answer string.
			this.newName = newName;
		}
		/// <summary>
		/// Gets an array of MailBoxRenameRecords based on the name passed in.
		/// Uses the default time out and DNS Server.
		/// </summary>
		/// <returns>array of MailBoxRenameRecords</returns>
		public static MailBoxRenameRecord[] GetMailBoxRenameRecords(string name) {
			// Every overload ends in the string-array form, which performs the query.
			return GetMailBoxRenameRecords( name, DnsQuery.DEFAULT_TIMEOUT );
		}
		/// <summary>
		/// Gets an array of MailBoxRenameRecords based on the name passed in.
		/// </summary>
		/// <returns>array of MailBoxRenameRecords</returns>
		public static MailBoxRenameRecord[] GetMailBoxRenameRecords(string name, int timeout) {
			string[] dnsIPs = DnsQuery.GetDefaultDnsServers();
			return GetMailBoxRenameRecords( name, dnsIPs, timeout );
		}
		/// <summary>
		/// Gets an array of MailBoxRenameRecords based on the name and dns passed in.
		/// </summary>
		/// <returns>array of MailBoxRenameRecords</returns>
		public static MailBoxRenameRecord[] GetMailBoxRenameRecords(string name, string dnsIPAddresses) {
			return GetMailBoxRenameRecords( name, dnsIPAddresses, DnsQuery.DEFAULT_TIMEOUT );
		}
		/// <summary>
		/// Gets an array of MailBoxRenameRecords based on the name and dns passed in.
		/// </summary>
		/// <returns>array of MailBoxRenameRecords</returns>
		public static MailBoxRenameRecord[] GetMailBoxRenameRecords(string name, string dnsIPAddresses, int timeout) {
			// The server string is split into an array by SplitServerList.
			return GetMailBoxRenameRecords( name, DnsQueryExecutor.SplitServerList( dnsIPAddresses ), timeout);
		}
		
		/// <summary>
		/// Gets an array of MailBoxRenameRecords based on the name and dns passed in.
		/// </summary>
		/// <returns>array of MailBoxRenameRecords</returns>
		public static MailBoxRenameRecord[] GetMailBoxRenameRecords(string name, string[] dnsIPAddresses) {
			return GetMailBoxRenameRecords( name, dnsIPAddresses, DnsQuery.DEFAULT_TIMEOUT );
		}
		/// <summary>
		/// Gets an array of MailBoxRenameRecords based on the name and dns passed in.
		/// </summary>
		/// <returns>array of MailBoxRenameRecords</returns>
		public static MailBoxRenameRecord[] GetMailBoxRenameRecords(string name, string[] dnsIPAddresses ,int timeout) {
			ResourceRecord[] rr = DnsQueryExecutor.LookupRecords(name, DnsQueryType.MR, timeout, dnsIPAddresses);
			if ( rr == null ) {
				// A null query result gives an empty array, never null.
				return new MailBoxRenameRecord[0];
			}
			ArrayList mrrList = new ArrayList();
			for ( int i = 0; i < rr.Length; i++ ) {
				string answerString = rr[i].AnswerString;
				// The whole answer string becomes the new name, with no parsing.
				mrrList.Add( new MailBoxRenameRecord( answerString, rr[i] ) );
			}
			return (MailBoxRenameRecord[])mrrList.ToArray( typeof ( MailBoxRenameRecord ) );
		}
		/// <summary>
		/// Gets an array of MailBoxRenameRecords based on the name passed in asychronously
		/// </summary>
		public static void GetMailBoxRenameRecordsAsync( string name, MailBoxRenameRecordDelegate mailBoxRenameDelegate ) {
			// Default servers are read on the calling thread, before the worker starts.
			string[] dnsServers = DnsQuery.GetDefaultDnsServers();
			GetMailBoxRenameRecordsAsync( name , DnsQuery.DEFAULT_TIMEOUT, dnsServers, mailBoxRenameDelegate );
		}
		/// <summary>
		/// Gets an array of MailBoxRenameRecords based on the name passed in asychronously.
		/// </summary>
		public static void GetMailBoxRenameRecordsAsync(string name , int timeout, string[] dnsIPAddresses, MailBoxRenameRecordDelegate mailBoxRenameDelegate ) {
			MailBoxRenameRecordQuery mrrHelper = new MailBoxRenameRecordQuery( name, timeout, dnsIPAddresses, mailBoxRenameDelegate );
			// The query runs on a new thread and this method returns before the lookup ends.
			// Results are passed through the helper.
			Thread t = new Thread ( new ThreadStart ( mrrHelper.Resolve ) );
			t.Start();
		}
	}
}
