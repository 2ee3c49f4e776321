using System;
using System.Collections;
using System.Threading;

namespace aspNetDns.Records {
	/// <summary>
	/// Summary description for ISDNRecord.
	/// </summary>
	[CLSCompliant(true)]
	[Serializable]
	public class ISDNRecord : ResourceRecord {
		private string isdnNumber;
		private string subAddress;

		public string ISDNNumber{ get{ return isdnNumber; }}
		public string SubAddress{ get{ return subAddress; }}
		public override bool Equals(object obj) {
			ISDNRecord isdnr = obj as ISDNRecord;
			if ( isdnr == null ) {
				return false;
			}
			return base.Equals(isdnr) && ObjectEquality.AreEqual( this.ISDNNumber, isdnr.ISDNNumber ) && ObjectEquality.AreEqual( this.SubAddress, isdnr.SubAddress );
		}
		
		public override int GetHashCode() {
			// SubAddress may be null, so it counts as 0. ISDNNumber is always set by the parsing
			// constructor.
			return this.ISDNNumber.GetHashCode() ^ ( this.SubAddress == null ? 0 : this.SubAddress.GetHashCode() );
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ISDNRecord "/> class.
		/// </summary>

		public ISDNRecord(string isdnNumber, string subAddress, ResourceRecord rr ) : base( rr.Name, rr.Data, rr.AnswerString, rr.TTL, rr.ResponseClass, DnsQueryType.ISDN) {
			this.isdnNumber = isdnNumber;
			this.subAddress = subAddress;
		}

		/// <summary>
		/// Parses the answer string into an ISDN number and an optional sub address.
		/// </summary>
		internal ISDNRecord( string answerString, ResourceRecord rr ) : base(rr.Name, rr.Data, rr.AnswerString, rr.TTL, rr.ResponseClass, DnsQueryType.ISDN) {

			subAddress = null;
			isdnNumber = null;
			string temp = answerString;
			int currentPos = temp.IndexOf(StringDecoder.Decode("ᒕ")) ;

			// A separator at position 0 is handled the same as a missing one, so the whole text
			// becomes the number and the sub address stays null.
			if (currentPos > 0) {
				this.isdnNumber = temp.Substring(0, currentPos);
				temp = temp.Remove(0, currentPos+1);

				currentPos = temp.IndexOf(StringDecoder.Decode("ᒕ"));

				// The same rule applies to the remainder: without a later separator, everything
				// left becomes the sub address.
				if (currentPos > 0) {
					this.subAddress = temp.Substring(0, currentPos);
					// Any text after a second separator is dropped.
					temp = temp.Remove(0, currentPos+1);
				} else {
					this.subAddress = temp;
				}
			} else {
				this.isdnNumber = temp;
			}
		}

		/// <summary>
		/// Gets an array of ISDNRecords based on the name passed in.
		/// Uses the default time out and DNS Server.
		/// </summary>
		/// <returns>array of ISDNRecords</returns>
		public static ISDNRecord[] GetISDNRecords(string name) {
			// Every overload ends in the string-array form, which performs the query.
			return GetISDNRecords( name, DnsQuery.DEFAULT_TIMEOUT );
		}

		/// <summary>
		/// Gets an array of ISDNRecords based on the name passed in.
		/// </summary>
		/// <returns>array of ISDNRecords</returns>
		public static ISDNRecord[] GetISDNRecords(string name, int timeout) {
			string[] dnsIPs = DnsQuery.GetDefaultDnsServers();
			return GetISDNRecords( name, dnsIPs, timeout );
		}

		/// <summary>
		/// Gets an array of ISDNRecords based on the name and dns passed in.
		/// </summary>
		/// <returns>array of ISDNRecords</returns>
		public static ISDNRecord[] GetISDNRecords(string name, string dnsIPAddresses) {
			return GetISDNRecords( name, dnsIPAddresses, DnsQuery.DEFAULT_TIMEOUT );
		}

		/// <summary>
		/// Gets an array of ISDNRecords based on the name and dns passed in.
		/// </summary>
		/// <returns>array of ISDNRecords</returns>
		public static ISDNRecord[] GetISDNRecords(string name, string dnsIPAddresses, int timeout) {
			// The server string is split into an array by SplitServerList.
			return GetISDNRecords( name, DnsQueryExecutor.SplitServerList( dnsIPAddresses ), timeout);
		}
		
		/// <summary>
		/// Gets an array of ISDNRecords based on the name and dns passed in.
		/// </summary>
		/// <returns>array of ISDNRecords</returns>
		public static ISDNRecord[] GetISDNRecords(string name, string[] dnsIPAddresses) {
			return GetISDNRecords( name, dnsIPAddresses, DnsQuery.DEFAULT_TIMEOUT );
		}

		/// <summary>
		/// Gets an array of ISDNRecords based on the name and dns passed in.
		/// </summary>
		/// <returns>array of ISDNRecords</returns>
		public static ISDNRecord[] GetISDNRecords(string name, string[] dnsIPAddresses ,int timeout) {
			ResourceRecord[] rr = DnsQueryExecutor.LookupRecords(name, DnsQueryType.ISDN, timeout, dnsIPAddresses);
			if ( rr == null ) {
				// A null query result gives an empty array, never null.
				return new ISDNRecord[0];
			}
			string answerString;
			ArrayList isdnList = new ArrayList();
			for ( int i = 0; i < rr.Length; i++ ) {
				answerString = rr[i].AnswerString;
				// Each raw answer string is parsed by the internal constructor.
				isdnList.Add( new ISDNRecord( answerString, rr[i] ) );
			}
			return (ISDNRecord[])isdnList.ToArray( typeof ( ISDNRecord ) );
		}

		/// <summary>
		/// Gets an array of ISDNRecords based on the name passed in asychronously
		/// </summary>
		public static void GetISDNRecordsAsync( string name, ISDNRecordDelegate isdnDelegate ) {
			string[] dnsServers = DnsQuery.GetDefaultDnsServers();
			GetISDNRecordsAsync( name , DnsQuery.DEFAULT_TIMEOUT, dnsServers, isdnDelegate );
		}

		/// <summary>
		/// Gets an array of ISDNRecords based on the name passed in asychronously.
		/// </summary>
		public static void GetISDNRecordsAsync(string name , int timeout, string[] dnsIPAddresses, ISDNRecordDelegate isdnDelegate ) {
			ISDNRecordQuery isdnHelper = new ISDNRecordQuery( name, timeout, dnsIPAddresses, isdnDelegate );
			// The query runs on its own thread and this method returns before it ends.
			Thread t = new Thread ( new ThreadStart ( isdnHelper.Resolve ) );
			t.Start();
		}
	}
}
