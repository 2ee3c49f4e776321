using System;
using System.Collections;
using System.Threading;

namespace aspNetDns.Records {
	/// <summary>
	/// Summary description for ALLRecord.
	/// </summary>
	[CLSCompliant(true)]
	[Serializable]
	public class ALLRecord : CompositeRecord {
		/// <summary>
		/// Initializes a new instance of the <see cref="ALLRecord "/> class.
		/// </summary>
		public ALLRecord(CompositeRecord cr) : base(cr.ARecords, cr.WKSRecords, cr.HINFORecords, cr.MINFORecords, cr.MXRecords, cr.TXTRecords, cr.RPRecords, cr.AFSDBRecords, cr.X25Records, cr.ISDNRecords, cr.RTRecords, cr.AAAARecords, cr.MBRecords, cr.MGRecords, cr.MRRecords, cr.SOARecords, cr.NSRecords, cr.CNAMERecords) {}

		/// <summary>
		/// Gets an instance of the ALLRecord based on the name passed in.
		/// Uses the default time out and DNS Server.
		/// </summary>
		/// <returns>ALLRecord</returns>
		public static ALLRecord GetALLRecord(string name) {
			// All overloads end in the string-array form below, which does the query.
			return GetALLRecord( name, DnsQuery.DEFAULT_TIMEOUT );
		}

		/// <summary>
		/// Gets an instance of the ALLRecord based on the name passed in.
		/// </summary>
		/// <returns>ALLRecord</returns>
		public static ALLRecord GetALLRecord(string name, int timeout) {
			string[] dnsIPs = DnsQuery.GetDefaultDnsServers();
			return GetALLRecord( name, dnsIPs, timeout );
		}

		/// <summary>
		/// Gets an instance of the ALLRecord based on the name and dns passed in.
		/// </summary>
		/// <returns>ALLRecord</returns>
		public static ALLRecord GetALLRecord(string name, string dnsIPAddresses) {
			return GetALLRecord( name, dnsIPAddresses, DnsQuery.DEFAULT_TIMEOUT );
		}

		/// <summary>
		/// Gets an instance of the ALLRecord based on the name and dns passed in.
		/// </summary>
		/// <returns>ALLRecord</returns>
		public static ALLRecord GetALLRecord(string name, string dnsIPAddresses, int timeout) {
			// The comma or semicolon separated server string is split into an array by SplitServerList
			// before querying.
			return GetALLRecord( name, DnsQueryExecutor.SplitServerList( dnsIPAddresses ), timeout);
		}
		
		/// <summary>
		/// Gets an instance of the ALLRecord based on the name and dns passed in.
		/// </summary>
		/// <returns>ALLRecord</returns>
		public static ALLRecord GetALLRecord(string name, string[] dnsIPAddresses) {
			return GetALLRecord( name, dnsIPAddresses, DnsQuery.DEFAULT_TIMEOUT );
		}

		/// <summary>
		/// Gets an instance of the ALLRecord based on the name and dns passed in.
		/// </summary>
		/// <returns>ALLRecord</returns>
		public static ALLRecord GetALLRecord(string name, string[] dnsIPAddresses ,int timeout) {
			ResourceRecord[] rr = DnsQueryExecutor.LookupRecords(name, DnsQueryType.ALL, timeout, dnsIPAddresses);
			// When the query returns null, every typed list on the result is null rather than
			// empty.
			CompositeRecord cr = new CompositeRecord(null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null);
			if ( rr == null ) {
				return new ALLRecord( cr );
			}
			// With a result, every list starts empty so RecordDispatcher can append to any of
			// them.
			cr = new CompositeRecord(new ArrayList(),new ArrayList(),new ArrayList(),new ArrayList(),new ArrayList(),new ArrayList(),new ArrayList(),new ArrayList(),new ArrayList(),new ArrayList(),new ArrayList(),new ArrayList(),new ArrayList(),new ArrayList(),new ArrayList(),new ArrayList(),new ArrayList(),new ArrayList());
			ALLRecord ar = new ALLRecord(cr);
			for ( int i = 0; i < rr.Length; i++ ) {
				// The answer string picks which typed list of the composite each raw record goes
				// into.
				RecordDispatcher.AddRecord( rr[i].AnswerString, ar, rr[i] );
			}
			return ar;
		}

		/// <summary>
		/// Gets ALLRecord asychronously.
		/// </summary>
		public static void GetALLRecordAsync(string name, ALLRecordDelegate aLLDelegate ) {
			// Default servers are read on the calling thread, before the worker thread starts.
			string[] dnsServers = DnsQuery.GetDefaultDnsServers();
			GetALLRecordAsync( name , DnsQuery.DEFAULT_TIMEOUT, dnsServers, aLLDelegate );
		}

		/// <summary>
		/// Gets ALLRecord asychronously.
		/// </summary>
		public static void GetALLRecordAsync(string name , int timeout, string[] dnsIPAddresses, ALLRecordDelegate aLLDelegate ) {
			ALLRecordQuery alRecordHelper = new ALLRecordQuery( name, timeout, dnsIPAddresses, aLLDelegate );
			// The lookup runs on a new thread, and this method returns before it ends. Results are
			// passed through the helper built above.
			Thread t = new Thread ( new ThreadStart ( alRecordHelper.Resolve ) );
			t.Start();
		}	
	}
}
