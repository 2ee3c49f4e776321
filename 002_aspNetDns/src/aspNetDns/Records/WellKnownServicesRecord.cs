/*
 * Turns well-known-services lookups into WellKnownServicesRecord objects with an IP address, a
 * protocol byte and a byte bitmap. The internal constructor takes the address and protocol from
 * the answer text, split at the first separator, and fills the bitmap by copying bytes from the
 * raw data starting at offset 54. The synchronous overloads supply the default timeout and servers
 * and end in the string-array overload, which parses one record per LookupRecords answer. The
 * async overloads run a WellKnownServicesRecordQuery's Resolve on a new thread.
 */
using System;
using System.Net;
using System.Collections;
using System.Threading;
namespace aspNetDns.Records
{
	/// <summary>
	/// Unlike the string-based record types here, part of its value, the bitmap, comes straight
	/// from the raw data bytes rather than from the answer text.
	/// </summary>
	[Serializable]
	[CLSCompliant(true)]
	public class WellKnownServicesRecord :ResourceRecord
	{
		#region Private Fields
		/// <summary>
		/// After parsing this is always 8192 bytes long, whatever the raw data length. Bytes that
		/// are not copied stay zero.
		/// </summary>
		private byte[] bitMap;
		private IPAddress ipAddress;
		private byte protocol;
		#endregion Private Fields
	
		#region Public  Properties
 
		public IPAddress IPAddress
		{
			get {return ipAddress;}
		}
		public byte Protocol
		{
			get {return protocol;}
		}
		public byte[] BitMap
		{
			get {return bitMap;}
		}
		#endregion Public  Properties		

		#region Public Methods
		/// <summary>
		/// Requires matching base fields plus bitmap, address and protocol; the comparisons are
		/// delegated to ObjectEquality.AreEqual.
		/// </summary>
		public override bool Equals(object obj)
		{
			WellKnownServicesRecord wksRecord = obj as WellKnownServicesRecord;
 
			if (wksRecord == null)
				return false;
 
			return base.Equals(wksRecord) &&
				ObjectEquality.AreEqual(this.bitMap,wksRecord.BitMap) && 
				ObjectEquality.AreEqual(this.ipAddress,wksRecord.IPAddress) && 
				ObjectEquality.AreEqual(this.protocol,wksRecord.Protocol);
		}
 
		public override int GetHashCode()
			{
				// The address is checked for null because the parsing constructor sets it to null
				// when parsing fails.
				return this.bitMap.GetHashCode() ^
					(this.ipAddress == null ? 0 : this.ipAddress.GetHashCode()) ^
					this.protocol.GetHashCode();
			}
		#endregion Public Methods

		#region Constructor

		public WellKnownServicesRecord(IPAddress ipAddress, byte protocol, byte[] bitMap, ResourceRecord rr):base ( rr.Name, rr.Data, rr.AnswerString, rr.TTL, rr.ResponseClass , DnsQueryType.WKS)
		{
			this.ipAddress	= ipAddress;
			this.protocol	= protocol;
			this.bitMap		= bitMap;
		}


		internal WellKnownServicesRecord(string answerString, ResourceRecord rr):base ( rr.Name, rr.Data, rr.AnswerString, rr.TTL, rr.ResponseClass , DnsQueryType.WKS)
		{
			string local = answerString;
			string strIPAddress = "";
			string protocol = "";
			int colonIndex = 0;
			bitMap = new byte[8192];

			int bitMapLength = 0;
			// Copying happens only when the raw data has more than 54 bytes. For example, 100
			// bytes of data copies 46 bytes into bitMap[0..45]. The cap of 8138 is 8192 minus 54,
			// which keeps the copy within the buffer.
			if(rr.Data != null && rr.Data.Length > 54)
			{
				bitMapLength = Math.Min(8138, rr.Data.Length - 54);
			}
			if(bitMapLength > 0)
				System.Array.Copy(rr.Data, 54,bitMap,0,bitMapLength);

			colonIndex = local.IndexOf(StringDecoder.Decode("ᒕ"));
			if(colonIndex>-1)
			{
				strIPAddress = local.Substring(0, colonIndex);
			}
			// Without a separator, Remove(0, 0) keeps the whole answer and it becomes the protocol
			// text, leaving the address empty.
			local = local.Remove(0, colonIndex +1);

			protocol = local;
			try
			{
				// IPAddress.Parse throws on empty or malformed text, including the no-separator
				// case where the address text stays "". The catch leaves ipAddress null instead of
				// failing the constructor.
				this.ipAddress = IPAddress.Parse(strIPAddress);
			}
			catch (Exception)
			{
				this.ipAddress	= null;
			}
			// An empty protocol text skips conversion and leaves the byte at its default of 0.
			if(protocol != "")
			{
				try
				{
					// Convert.ToByte accepts 0 to 255. "6" gives 6, while "300" or non-numeric
					// text throws and is caught as 0.
					this.protocol	= Convert.ToByte(protocol);
				}
				catch (Exception)
				{
					this.protocol	= 0;
				}
			}
		}
		#endregion Constructor
		
		#region Public Static Methods

		public static WellKnownServicesRecord[] GetWellKnownServicesRecords(string name )
		{
			return GetWellKnownServicesRecords(name,DnsQuery.DEFAULT_TIMEOUT );
		}


		/// <summary>
		/// Fills in the default server list from DnsQuery.
		/// </summary>
		public static WellKnownServicesRecord[] GetWellKnownServicesRecords(string name,int timeout )
		{
			string[] dnsIPAddresses;
			dnsIPAddresses = DnsQuery.GetDefaultDnsServers();
 
			return GetWellKnownServicesRecords ( name , dnsIPAddresses , timeout );
		}


		public static WellKnownServicesRecord[] GetWellKnownServicesRecords(string name,string dnsIPAddresses )
		{
			return GetWellKnownServicesRecords(name,dnsIPAddresses,DnsQuery.DEFAULT_TIMEOUT );
		}


		/// <summary>
		/// Splits the server string via DnsQueryExecutor.SplitServerList first.
		/// </summary>
		public static WellKnownServicesRecord[] GetWellKnownServicesRecords(string name,string dnsIPAddresses ,int timeout )
		{
			return GetWellKnownServicesRecords(name , DnsQueryExecutor.SplitServerList(dnsIPAddresses) , timeout);
		}


		public static WellKnownServicesRecord[] GetWellKnownServicesRecords(string name,string[] dnsIPAddresses  )
		{
			return GetWellKnownServicesRecords(name,dnsIPAddresses,DnsQuery.DEFAULT_TIMEOUT );
		}


		/// <summary>
		/// All synchronous overloads end here. A null lookup result gives an empty array. Otherwise
		/// there is one record per answer, in order.
		/// </summary>
		public static WellKnownServicesRecord[] GetWellKnownServicesRecords(string name,string[] dnsIPAddresses ,int timeout )
		{
			ResourceRecord[] rrs	=	DnsQueryExecutor.LookupRecords(name,DnsQueryType.WKS,timeout,dnsIPAddresses);
			if(rrs==null)
			{
				return new WellKnownServicesRecord[] {};
			}

			string			strAnswer;
			ArrayList final	=	new ArrayList();

			for(int i=0; i<rrs.Length ;i++)
			{
				strAnswer		=	rrs[i].AnswerString;
				final.Add(new WellKnownServicesRecord(strAnswer,rrs[i]));
			}
			return (WellKnownServicesRecord[]) final.ToArray( typeof(WellKnownServicesRecord) );
		}
		

		public static void GetWellKnownServicesRecordsAsync(string name,WKSRecordDelegate wKSDelegate)
		{
			string[] dnsIPAddresses;
			dnsIPAddresses = DnsQuery.GetDefaultDnsServers();
			GetWellKnownServicesRecordsAsync(name,DnsQuery.DEFAULT_TIMEOUT,dnsIPAddresses,wKSDelegate);				
		}


		/// <summary>
		/// Starts WellKnownServicesRecordQuery.Resolve on a new thread and returns immediately; the
		/// delegate is held by the query object.
		/// </summary>
		public static void GetWellKnownServicesRecordsAsync(string name ,int timeout ,string[] dnsIPAddresses ,WKSRecordDelegate wKSDelegate )
		{
			WellKnownServicesRecordQuery info = new WellKnownServicesRecordQuery(name, timeout, dnsIPAddresses, wKSDelegate);
			Thread thread = new Thread(new ThreadStart( info.Resolve));
			thread.Start(); 
		}
		#endregion Public Methods
		
	}
}
