using System;
using System.Collections;
using System.Threading;

namespace aspNetDns.Records {
	/// <summary>
	/// Summary description for CanonicalNameRecord.
	/// </summary>
	[CLSCompliant(true)]
	[Serializable]
	public class CanonicalNameRecord : ResourceRecord {
		private string canonicalName;

		public string CanonicalName { get{ return canonicalName; }}

		public override bool Equals(object obj) {
			CanonicalNameRecord cr = obj as CanonicalNameRecord;
			if ( cr == null ) {
				return false;
			}
			return base.Equals(cr) && ObjectEquality.AreEqual( this.CanonicalName, cr.CanonicalName );
		}
		
		public override int GetHashCode() {
			// Uses only the canonical name, so records with the same name share a hash code.
			return this.CanonicalName.GetHashCode();
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="CanonicalNameRecord "/> class.
		/// </summary>
		public CanonicalNameRecord(string canonicalName, ResourceRecord rr) : base( rr.Name, rr.Data, rr.AnswerString, rr.TTL, rr.ResponseClass, DnsQueryType.CNAME ) {
			// The name comes from the caller; the query path passes the whole answer string.
			this.canonicalName = canonicalName;
		}

		/// <summary>
		/// Gets an array of CanonicalNameRecords based on the name passed in.
		/// Uses the default time out and DNS Server.
		/// </summary>
		/// <returns>array of CanonicalNameRecords</returns>
		public static CanonicalNameRecord[] GetCanonicalNameRecords(string name) {
			// Every overload ends in the string-array form, which performs the query.
			return GetCanonicalNameRecords( name, DnsQuery.DEFAULT_TIMEOUT );
		}

		/// <summary>
		/// Gets an array of CanonicalNameRecords based on the name passed in.
		/// Allows for you to specify a timeout value.
		/// </summary>
		/// <returns>array of CanonicalNameRecords</returns>
		public static CanonicalNameRecord[] GetCanonicalNameRecords(string name, int timeout) {
			string[] dnsIPs = DnsQuery.GetDefaultDnsServers();
			return GetCanonicalNameRecords( name, dnsIPs, timeout );
		}

		/// <summary>
		/// Gets an array of CanonicalNameRecords based on the name and dnsServers passed in.
		/// </summary>
		/// <returns>array of CanonicalNameRecords</returns>
		public static CanonicalNameRecord[] GetCanonicalNameRecords(string name, string dnsIPAddresses) {
			return GetCanonicalNameRecords( name, dnsIPAddresses, DnsQuery.DEFAULT_TIMEOUT );
		}

		/// <summary>
		/// Gets an array of CanonicalNameRecords based on the name and dnsServers passed in.
		/// Allows for you to specify a timeout value.
		/// </summary>
		/// <returns>array of CanonicalNameRecords</returns>
		public static CanonicalNameRecord[] GetCanonicalNameRecords(string name, string dnsIPAddresses, int timeout) {
			// The server string is split into an array by SplitServerList.
			return GetCanonicalNameRecords( name, DnsQueryExecutor.SplitServerList( dnsIPAddresses ), timeout);
		}
		
		/// <summary>
		/// Gets an array of CanonicalNameRecords based on the name and dnsServers passed in.
		/// </summary>
		/// <returns>array of CanonicalNameRecords</returns>
		public static  CanonicalNameRecord[] GetCanonicalNameRecords(string name, string[] dnsIPAddresses) {
			return GetCanonicalNameRecords( name, dnsIPAddresses, DnsQuery.DEFAULT_TIMEOUT );
		}

		/// <summary>
		/// Gets an array of CanonicalNameRecords based on the name and dnsServers passed in.
		/// Allows for you to specify a timeout value.
		/// </summary>
		/// <returns>array of CanonicalNameRecords</returns>
		public static  CanonicalNameRecord[] GetCanonicalNameRecords(string name, string[] dnsIPAddresses ,int timeout) {
			ResourceRecord[] rr = DnsQueryExecutor.LookupRecords(name, DnsQueryType.CNAME, timeout, dnsIPAddresses);
			if ( rr == null ) {
				// A null query result gives an empty array, never null.
				return new CanonicalNameRecord[0];
			}
			ArrayList cnrList = new ArrayList();
			for ( int i = 0; i < rr.Length; i++ ) {
				// The whole answer string becomes the canonical name, with no parsing or trimming.
				string answerString = rr[i].AnswerString;
				cnrList.Add( new CanonicalNameRecord( answerString, rr[i] ) );
			}
			// ToArray with the element type returns a typed array that callers can use directly.
			return (CanonicalNameRecord[])cnrList.ToArray( typeof ( CanonicalNameRecord ) );
		}

		/// <summary>
		/// Gets an array of CanonicalNameRecords based on the name passed in asychronously
		/// </summary>
		public static void GetCanonicalNameRecordsAsync( string name, CanonicalNameRecordDelegate cNameDelegate ) {
			// Default servers are resolved on the calling thread, before the worker starts.
			string[] dnsServers = DnsQuery.GetDefaultDnsServers();
			GetCanonicalNameRecordsAsync( name , DnsQuery.DEFAULT_TIMEOUT, dnsServers, cNameDelegate );
		}

		/// <summary>
		/// Gets an array of CanonicalNameRecords based on the name passed in asychronously.
		/// </summary>
		public static void GetCanonicalNameRecordsAsync(string name , int timeout, string[] dnsIPAddresses, CanonicalNameRecordDelegate cNameDelegate ) {
			CanonicalNameRecordQuery cnrHelper = new CanonicalNameRecordQuery( name, timeout, dnsIPAddresses, cNameDelegate );
			// The query runs on its own thread and this method returns at once. Results reach the
			// delegate through the helper.
			Thread t = new Thread ( new ThreadStart ( cnrHelper.Resolve ) );
			t.Start();
		}
	}
}
