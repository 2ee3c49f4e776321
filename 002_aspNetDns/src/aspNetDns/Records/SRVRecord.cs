/*
 * Turns service-locator lookups into SRVRecord objects with priority, weight, port and host. The
 * internal constructor reads the three numbers in that order, cutting each off at its separator,
 * and keeps whatever text remains as the host. The synchronous overloads supply the default
 * timeout and servers and end in the string-array overload, which parses one record per
 * LookupRecords answer. The async overloads start an SRVRecordQuery's Resolve on a new thread with
 * the caller's delegate.
 */
using System;
using System.Collections;
using System.Threading;
namespace aspNetDns.Records
{
	/// <summary>
	/// Holds a service-locator record parsed from priority, weight, port and host.
	/// </summary>
	[Serializable]
	[CLSCompliant(true)]
	public class SRVRecord :ResourceRecord
	{
		#region Private Fields
		private string hostName;
		private int priority;
		private int weight;
		private int portNumber;
		#endregion Private Fields
	
		#region Public  Properties
 
		public string HostName
		{
			get {return hostName;}
		}
		public int Priority
		{
			get {return priority;}
		}
		public int PortNumber
		{
			get {return portNumber;}
		}
		public int Weight
		{
			get {return weight;}
		}
		#endregion Public  Properties		

		#region Public Methods
		/// <summary>
		/// Requires matching base fields plus host, port, priority and weight. Null, or an object
		/// of another type, gives false.
		/// </summary>
		public override bool Equals(object obj)
		{
			SRVRecord srvRecord = obj as SRVRecord;
 
			if (srvRecord == null)
				return false;
 
			return base.Equals(srvRecord) &&
				ObjectEquality.AreEqual(this.hostName,srvRecord.HostName) && 
				ObjectEquality.AreEqual(this.portNumber,srvRecord.PortNumber) && 
				ObjectEquality.AreEqual(this.priority,srvRecord.Priority) && 
				ObjectEquality.AreEqual(this.weight,srvRecord.Weight);
		}
 
		/// <summary>
		/// XORs the hashes of the four parsed fields, so records that are equal under Equals hash
		/// alike.
		/// </summary>
		public override int GetHashCode()
			{
				return this.hostName.GetHashCode() ^
					this.portNumber.GetHashCode() ^
					this.priority.GetHashCode() ^
					this.weight.GetHashCode();
			}
		#endregion Public Methods

		#region Constructor

		/// <summary>
		/// The argument order here is host, priority, weight, port, which differs from the
		/// priority, weight, port, host order of the answer text.
		/// </summary>
		public SRVRecord(string hostName, int priority, int weight, int portnumber, ResourceRecord rr):base ( rr.Name, rr.Data, rr.AnswerString, rr.TTL, rr.ResponseClass , DnsQueryType.SRV)
		{
			this.hostName	= hostName;
			this.priority	= priority;
			this.weight		= weight;
			this.portNumber	= portnumber;
		}


		internal SRVRecord(string answerString, ResourceRecord rr):base ( rr.Name, rr.Data, rr.AnswerString, rr.TTL, rr.ResponseClass , DnsQueryType.SRV)
		{
			// hostName gets no default here because the last step always assigns the remaining
			// text to it.
			int colonIndex	= 0;
			priority		= 0;
			weight			= 0;
			portNumber		= 0;
			string local	= answerString;


			// With no separator at all, for example "svc.example" alone, priority, weight and port
			// stay 0 and the whole text becomes the host.
			colonIndex = local.IndexOf(StringDecoder.Decode("ᒕ"));
			if(colonIndex>-1)
			{
				try 
				{
					// Text that is not an integer, or is outside the Int32 range, sets priority to
					// 0. The weight below follows the same rule.
					priority = Convert.ToInt32 (local.Substring(0, colonIndex));
				}
				catch (Exception) 
				{
					priority = 0;
				}
			}
			#region code for removing the first token 
			// When no separator is found, Remove(0, 0) leaves the string unchanged, so the same text
			// feeds the next field.
			local = local.Remove(0, colonIndex +1);
			#endregion code for removing the first token 

			colonIndex = local.IndexOf(StringDecoder.Decode("ᒕ"));
			if(colonIndex>-1)
			{
				try 
				{
					weight = Convert.ToInt32 (local.Substring(0, colonIndex));
				}
				catch (Exception) 
				{
					weight = 0;
				}
			}
			#region code for removing the first token 
			local = local.Remove(0, colonIndex +1);
			#endregion code for removing the first token 

			// The third field is read as the port only when a separator follows it. Otherwise
			// portNumber stays 0 and the text is left for the host.
			colonIndex = local.IndexOf(StringDecoder.Decode("ᒕ"));
			if(colonIndex>-1)
			{
				portNumber = Convert.ToInt32 (local.Substring(0, colonIndex));
			}
			#region code for removing the first token 
			local = local.Remove(0, colonIndex +1);
			#endregion code for removing the first token 

			// The host is whatever remains after three separators, for example
			// "0<separator>5<separator>443<separator>svc.example" gives host "svc.example" and port 443.
			hostName = local;

		}
		#endregion Constructor
		
		#region Public Static Methods

		public static SRVRecord[] GetSRVRecords(string name )
		{
			return GetSRVRecords(name,DnsQuery.DEFAULT_TIMEOUT );
		}


		/// <summary>
		/// Fills in the default servers from DnsQuery before delegating.
		/// </summary>
		public static SRVRecord[] GetSRVRecords(string name,int timeout )
		{
			string[] dnsIPAddresses;
			dnsIPAddresses = DnsQuery.GetDefaultDnsServers();
 
			return GetSRVRecords ( name , dnsIPAddresses , timeout );
		}


		public static SRVRecord[] GetSRVRecords(string name,string dnsIPAddresses )
		{
			return GetSRVRecords(name,dnsIPAddresses,DnsQuery.DEFAULT_TIMEOUT );
		}


		/// <summary>
		/// Splits the server string with DnsQueryExecutor.SplitServerList and continues with the
		/// array overload.
		/// </summary>
		public static SRVRecord[] GetSRVRecords(string name,string dnsIPAddresses ,int timeout )
		{
			return GetSRVRecords(name , DnsQueryExecutor.SplitServerList(dnsIPAddresses) , timeout);
		}


		public static SRVRecord[] GetSRVRecords(string name,string[] dnsIPAddresses  )
		{
			return GetSRVRecords(name,dnsIPAddresses,DnsQuery.DEFAULT_TIMEOUT );
		}


		/// <summary>
		/// All synchronous overloads end here. A null lookup result gives an empty array. Otherwise
		/// there is one SRVRecord per raw answer, in the same order.
		/// </summary>
		public static SRVRecord[] GetSRVRecords(string name,string[] dnsIPAddresses ,int timeout )
		{
			ResourceRecord[] rrs	=	DnsQueryExecutor.LookupRecords(name,DnsQueryType.SRV,timeout,dnsIPAddresses);
			if(rrs==null)
			{
				return new SRVRecord[] {};
			}

			string			strAnswer;
			ArrayList final	=	new ArrayList();

			for(int i=0; i<rrs.Length ;i++)
			{
				strAnswer		=	rrs[i].AnswerString;
				final.Add(new SRVRecord(strAnswer,rrs[i]));
			}
			return (SRVRecord[]) final.ToArray( typeof(SRVRecord) );
		}
		

		public static void GetSRVRecordsAsync(string name,SRVRecordDelegate sRVDelegate)
		{
			string[] dnsIPAddresses;
			dnsIPAddresses = DnsQuery.GetDefaultDnsServers();
			GetSRVRecordsAsync(name,DnsQuery.DEFAULT_TIMEOUT,dnsIPAddresses,sRVDelegate);				
		}


		/// <summary>
		/// Starts SRVRecordQuery.Resolve on a new thread and returns without waiting; the delegate
		/// goes to the query object.
		/// </summary>
		public static void GetSRVRecordsAsync(string name ,int timeout ,string[] dnsIPAddresses ,SRVRecordDelegate sRVDelegate )
		{
			SRVRecordQuery info = new SRVRecordQuery(name, timeout, dnsIPAddresses, sRVDelegate);
			Thread thread = new Thread(new ThreadStart( info.Resolve));
			thread.Start(); 
		}
		#endregion Public Methods
		
	}
}
