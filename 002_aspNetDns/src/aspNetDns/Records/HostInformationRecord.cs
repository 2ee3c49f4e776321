using System;
using System.Collections;
using System.Threading;

namespace aspNetDns.Records {
	/// <summary>
	/// Summary description for HostInformation.
	/// </summary>
	[CLSCompliant(true)]
	[Serializable]
	public class HostInformationRecord : ResourceRecord {
		private string cpu;
		private string os;

		public string CPU{ get{ return cpu; }}
		public string OS{ get{ return os; }}
		public override bool Equals(object obj) {
			HostInformationRecord hir = obj as HostInformationRecord;
			if ( hir == null ) {
				return false;
			}
			return base.Equals(hir) && ObjectEquality.AreEqual( this.CPU, hir.CPU ) && ObjectEquality.AreEqual( this.OS, hir.OS );
		}
		
		public override int GetHashCode() {
			// Both CPU and OS must be non-null here. The parsing constructor always sets both.
			return this.CPU.GetHashCode() ^ this.OS.GetHashCode();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="HostInformationRecord "/> class.
		/// </summary>
		public HostInformationRecord( string cpu, string os, ResourceRecord rr ) : base( rr.Name, rr.Data, rr.AnswerString, rr.TTL, rr.ResponseClass, DnsQueryType.HINFO ) {
			this.cpu = cpu;
			this.os = os;
		}

		///<summary>
		///  This constructor is used to create the HostInfo object
		///</summary>
		internal HostInformationRecord( string answerString, ResourceRecord rr ) : base( rr.Name, rr.Data, rr.AnswerString, rr.TTL, rr.ResponseClass, DnsQueryType.HINFO) {
			string temp = answerString;
			int nEndCPU = temp.IndexOf(StringDecoder.Decode("ᒕ")) ;

			if (nEndCPU > -1) 
			{
				// The CPU is the text up to, but not including, the separator.
				this.cpu = temp.Substring(0,nEndCPU);
			} 
			else 
			{
				// When no separator is found, the CPU is set to an empty string.
				this.cpu = Convert.ToString(@"");
			}

			// When no separator is found, nEndCPU is -1, so Remove(0, 0) keeps the whole answer as
			// the OS.
			temp = temp.Remove(0,nEndCPU+1);

			this.os = temp;
		}

		/// <summary>
		/// Gets an array of HostInfoRecords based on the name passed in.
		/// Uses the default time out and DNS Server.
		/// </summary>
		/// <returns>array of HostInfoRecords</returns>
		public static HostInformationRecord[] GetHostInformationRecords(string name) {
			// Every overload ends in the string-array form, which performs the query.
			return GetHostInformationRecords( name, DnsQuery.DEFAULT_TIMEOUT );
		}

		/// <summary>
		/// Gets an array of HostInfoRecords based on the name passed in.
		/// </summary>
		/// <returns>array of HostInfoRecords</returns>
		public static HostInformationRecord[] GetHostInformationRecords(string name, int timeout) {
			string[] dnsIPs = DnsQuery.GetDefaultDnsServers();
			return GetHostInformationRecords( name, dnsIPs, timeout );
		}

		/// <summary>
		/// Gets an array of HostInfoRecords based on the name and dns passed in.
		/// </summary>
		/// <returns>array of HostInfoRecords</returns>
		public static HostInformationRecord[] GetHostInformationRecords(string name, string dnsIPAddresses) {
			return GetHostInformationRecords( name, dnsIPAddresses, DnsQuery.DEFAULT_TIMEOUT );
		}

		/// <summary>
		/// Gets an array of HostInfoRecords based on the name and dns passed in.
		/// </summary>
		/// <returns>array of HostInfoRecords</returns>
		public static HostInformationRecord[] GetHostInformationRecords(string name, string dnsIPAddresses, int timeout) {
			// The server string is split into an array by SplitServerList.
			return GetHostInformationRecords( name, DnsQueryExecutor.SplitServerList( dnsIPAddresses ), timeout);
		}
		
		/// <summary>
		/// Gets an array of HostInfoRecords based on the name and dns passed in.
		/// </summary>
		/// <returns>array of HostInfoRecords</returns>
		public static HostInformationRecord[] GetHostInformationRecords(string name, string[] dnsIPAddresses) {
			return GetHostInformationRecords( name, dnsIPAddresses, DnsQuery.DEFAULT_TIMEOUT );
		}

		/// <summary>
		/// Gets an array of HostInfoRecords based on the name and dns passed in.
		/// </summary>
		/// <returns>array of HostInfoRecords</returns>
		public static HostInformationRecord[] GetHostInformationRecords(string name, string[] dnsIPAddresses ,int timeout) {
			ResourceRecord[] rr = DnsQueryExecutor.LookupRecords(name, DnsQueryType.HINFO, timeout, dnsIPAddresses);
			if ( rr == null ) {
				// A null query result gives an empty array rather than null.
				return new HostInformationRecord[0];
			}
			ArrayList hirList = new ArrayList();
			for ( int i = 0; i < rr.Length; i++ ) {
				string answerString = rr[i].AnswerString;
				// Each raw answer string is parsed by the internal constructor into CPU and OS.
				hirList.Add( new HostInformationRecord( answerString, rr[i] ) );
			}
			return (HostInformationRecord[])hirList.ToArray( typeof ( HostInformationRecord ) );
		}

		/// <summary>
		/// Gets an array of HostInfoRecords based on the name passed in asychronously
		/// </summary>
		public static void GetHostInformationRecordsAsync( string name, HostInformationRecordDelegate hostInfoDelegate ) {
			string[] dnsServers = DnsQuery.GetDefaultDnsServers();
			GetHostInformationRecordsAsync( name , DnsQuery.DEFAULT_TIMEOUT, dnsServers, hostInfoDelegate );
		}

		/// <summary>
		/// Gets an array of HostInfoRecords based on the name passed in asychronously.
		/// </summary>
		public static void GetHostInformationRecordsAsync(string name , int timeout, string[] dnsIPAddresses, HostInformationRecordDelegate hostInfoDelegate ) {
			HostInformationRecordQuery hirHelper = new HostInformationRecordQuery( name, timeout, dnsIPAddresses, hostInfoDelegate );
			// Runs on a new thread and this method returns immediately. Results are passed through
			// the helper.
			Thread t = new Thread ( new ThreadStart ( hirHelper.Resolve ) );
			t.Start();
		}
	}
}
