/*
 * Turns start-of-authority lookups into SOARecord objects with a primary name server, a mailbox
 * and five integer timers. The internal constructor walks the answer text field by field: each
 * step takes the text before the next separator and then cuts it off, so the fields must appear in
 * a fixed order. The static overloads fill in default servers and timeout and end in the
 * string-array overload, which parses one record per LookupRecords answer. The async overloads run
 * an SOARecordQuery's Resolve on a new thread with the caller's delegate.
 */
using System;
using System.Collections;
using System.Threading;

namespace aspNetDns.Records
{
	/// <summary>
	/// Holds a start-of-authority record parsed from seven separator-joined fields in a fixed order.
	/// </summary>
	[Serializable]
	[CLSCompliant(true)]
	public class SOARecord :ResourceRecord
	{
		#region Private Fields
		private string primaryNameServer;
		private int refresh;
		private int retry;
		private int expire;
		private int minimumTTL;
		private string mailBox;
		private int serial;

		#endregion Private Fields

		#region Public  Properties
		public string PrimaryNameServer
		{
			get {return primaryNameServer;}
		}
		public string Mailbox
		{
			get {return mailBox;}
		}
		public int Serial
		{
			get {return serial;}
		}

		public int Refresh
		{
			get {return refresh;}
		}
		public int Retry
		{
			get {return retry;}
		}
		public int Expire
		{
			get {return expire;}
		}
		public int MinimumTTL
		{
			get {return minimumTTL;}
		}
		#endregion Public  Properties		

		#region Public Methods
		/// <summary>
		/// Compares all seven parsed values along with the base record fields. Null, or an object
		/// of another type, gives false.
		/// </summary>
		public override bool Equals(object obj)
		{
			SOARecord soaRecord = obj as SOARecord;
 
			if (soaRecord == null)
				return false;
 
			return base.Equals(soaRecord) &&
				ObjectEquality.AreEqual(this.expire,soaRecord.Expire) && 
				ObjectEquality.AreEqual(this.mailBox,soaRecord.Mailbox) && 
				ObjectEquality.AreEqual(this.minimumTTL,soaRecord.MinimumTTL) && 
				ObjectEquality.AreEqual(this.primaryNameServer,soaRecord.PrimaryNameServer) && 
				ObjectEquality.AreEqual(this.refresh,soaRecord.Refresh) && 
				ObjectEquality.AreEqual(this.retry,soaRecord.Retry) && 
				ObjectEquality.AreEqual(this.serial,soaRecord.Serial);
		}
 
		/// <summary>
		/// XORs the hashes of all seven parsed fields. Base fields are left out, which still keeps
		/// equal records on equal hashes.
		/// </summary>
		public override int GetHashCode()
			{
				return this.expire.GetHashCode() ^
				this.mailBox.GetHashCode() ^
				this.minimumTTL.GetHashCode() ^
				this.primaryNameServer.GetHashCode() ^
				this.refresh.GetHashCode() ^
				this.retry.GetHashCode() ^
				this.serial.GetHashCode();
			}
		#endregion Public Methods

		#region Constructor

		/// <summary>
		/// The parameter order (server, mailbox, serial, refresh, retry, expire, minimum) matches
		/// the order in which the parsing constructor reads the fields. The type is always set to
		/// SOA.
		/// </summary>
		public SOARecord(string primaryNameServer, string mailBox, int serial,  int refresh, int retry, int expire, int minimumTTL, ResourceRecord rr):base ( rr.Name, rr.Data, rr.AnswerString, rr.TTL, rr.ResponseClass , DnsQueryType.SOA)
		{
			this.primaryNameServer		= primaryNameServer;
			this.mailBox				= mailBox;
			this.serial					= serial;
			this.refresh				= refresh;
			this.retry					= retry;
			this.expire					= expire;
			this.minimumTTL				= minimumTTL;
		}


		/// <summary>
		/// Expects server, mailbox, serial, refresh, retry, expire, minimum, joined by the separator.
		/// Each numeric field falls back to 0 when it does not parse, for example a refresh "x" gives 0.
		/// </summary>
		internal SOARecord(string answerString, ResourceRecord rr):base ( rr.Name, rr.Data, rr.AnswerString, rr.TTL, rr.ResponseClass , DnsQueryType.SOA)
		{
			// Defaults are set first, so any field the text does not supply stays "" or 0.
			this.primaryNameServer		= "";
			this.mailBox				= "";
			this.serial					= 0;
			this.refresh				= 0;
			this.retry					= 0;
			this.expire					= 0;
			this.minimumTTL				= 0;

			string local				= answerString;
			int colonIndex				= 0;

			// For
			// "ns.example<separator>admin.example<separator>7<separator>3600<separator>600<separator>86400<separator>300"
			// the steps give server "ns.example", mailbox "admin.example", serial 7, refresh 3600,
			// retry 600, expire 86400 and minimum TTL 300.
			colonIndex = local.IndexOf(StringDecoder.Decode("ᒕ"));
			if(colonIndex>-1)
			{
				// If the answer has no separator at all, every field keeps its default, and the
				// whole text is tried as the minimum TTL at the end.
				primaryNameServer = local.Substring(0, colonIndex);
			}
			#region code for removing the first token 
			// When no separator is found, colonIndex is -1 and Remove(0, 0) removes nothing, so the
			// same text is tried again as the next field.
			local = local.Remove(0, colonIndex +1);
			#endregion code for removing the first token 

			colonIndex = local.IndexOf(StringDecoder.Decode("ᒕ"));
			if(colonIndex>-1)
			{
				mailBox = local.Substring(0, colonIndex);
			}
			#region code for removing the first token 
			local = local.Remove(0, colonIndex +1);
			#endregion code for removing the first token 

			// Convert.ToInt32 throws for text that is not an integer or that is outside the Int32
			// range, such as a value above 2147483647. The catch turns either case into 0.
			// Refresh, retry and expire below follow the same rule.
			colonIndex = local.IndexOf(StringDecoder.Decode("ᒕ"));
			if(colonIndex>-1)
			{
				try 
				{
					serial = Convert.ToInt32 (local.Substring(0, colonIndex));
				}
				catch (Exception) 
				{
					serial = 0;
				}
			}
			#region code for removing the first token 
			local = local.Remove(0, colonIndex +1);
			#endregion code for removing the first token 

			colonIndex = local.IndexOf(StringDecoder.Decode("ᒕ"));
			if(colonIndex>-1)
			{
				try 
				{
					refresh = Convert.ToInt32 (local.Substring(0, colonIndex));
				}
				catch (Exception) 
				{
					refresh = 0;
				}
			}
			#region code for removing the first token 
			local = local.Remove(0, colonIndex +1);
			#endregion code for removing the first token 

			colonIndex = local.IndexOf(StringDecoder.Decode("ᒕ"));
			if(colonIndex>-1)
			{
				try 
				{
					retry = Convert.ToInt32 (local.Substring(0, colonIndex));
				}
				catch (Exception) 
				{
					retry = 0;
				}
			}
			#region code for removing the first token 
			local = local.Remove(0, colonIndex +1);
			#endregion code for removing the first token 

			colonIndex = local.IndexOf(StringDecoder.Decode("ᒕ"));
			if(colonIndex>-1)
			{
				try 
				{
					expire = Convert.ToInt32 (local.Substring(0, colonIndex));
				}
				catch (Exception) 
				{
					expire = 0;
				}
			}
			#region code for removing the first token 
			local = local.Remove(0, colonIndex +1);
			#endregion code for removing the first token 

			// The minimum TTL is whatever remains after the six fields before it, with no trailing
			// separator.
			try 
			{
				// Because a missing separator leaves the text in place, a short answer shifts
				// values. For example, "ns<separator>mb<separator>5" leaves serial through expire
				// at 0 and puts 5 here as the minimum TTL.
				minimumTTL = Convert.ToInt32 (local);
			}
			catch (Exception) 
			{
				minimumTTL = 0;
			}
		}
		#endregion Constructor
		
		#region Public Static Methods

		public static SOARecord[] GetSOARecords(string name )
		{
			return GetSOARecords(name,DnsQuery.DEFAULT_TIMEOUT );
		}


		/// <summary>
		/// Uses DnsQuery.GetDefaultDnsServers when the caller names no server.
		/// </summary>
		public static SOARecord[] GetSOARecords(string name,int timeout )
		{
			string[] dnsIPAddresses;
			dnsIPAddresses = DnsQuery.GetDefaultDnsServers();
 
			return GetSOARecords ( name , dnsIPAddresses , timeout );
		}


		public static SOARecord[] GetSOARecords(string name,string dnsIPAddresses )
		{
			return GetSOARecords(name,dnsIPAddresses,DnsQuery.DEFAULT_TIMEOUT );
		}


		/// <summary>
		/// Splits the server string via DnsQueryExecutor.SplitServerList before querying.
		/// </summary>
		public static SOARecord[] GetSOARecords(string name,string dnsIPAddresses ,int timeout )
		{
			return GetSOARecords(name , DnsQueryExecutor.SplitServerList(dnsIPAddresses) , timeout);
		}


		public static SOARecord[] GetSOARecords(string name,string[] dnsIPAddresses  )
		{
			return GetSOARecords(name,dnsIPAddresses,DnsQuery.DEFAULT_TIMEOUT );
		}


		/// <summary>
		/// All synchronous overloads end here. A null lookup result becomes an empty array.
		/// Otherwise each answer, in order, is parsed into one SOARecord by the internal
		/// constructor.
		/// </summary>
		public static SOARecord[] GetSOARecords(string name,string[] dnsIPAddresses ,int timeout )
		{
			ResourceRecord[] rrs	=	DnsQueryExecutor.LookupRecords(name,DnsQueryType.SOA,timeout,dnsIPAddresses);
			if(rrs==null)
			{
				return new SOARecord[] {};
			}

			string			strAnswer;
			ArrayList final	=	new ArrayList();

			for(int i=0; i<rrs.Length ;i++)
			{
				strAnswer		=	rrs[i].AnswerString;
				final.Add(new SOARecord(strAnswer,rrs[i]));
			}
			return (SOARecord[]) final.ToArray( typeof(SOARecord) );
		}
		

		public static void GetSOARecordsAsync(string name,SOARecordDelegate sOADelegate)
		{
			string[] dnsIPAddresses;
			dnsIPAddresses = DnsQuery.GetDefaultDnsServers();
			GetSOARecordsAsync(name,DnsQuery.DEFAULT_TIMEOUT,dnsIPAddresses,sOADelegate);				
		}


		/// <summary>
		/// Returns right after starting the thread. The lookup and any use of soaDelegate happen
		/// inside SOARecordQuery.Resolve.
		/// </summary>
		public static void GetSOARecordsAsync(string name ,int timeout ,string[] dnsIPAddresses ,SOARecordDelegate soaDelegate )
		{
			SOARecordQuery info = new SOARecordQuery(name, timeout, dnsIPAddresses, soaDelegate);
			Thread thread = new Thread(new ThreadStart( info.Resolve));
			thread.Start(); 
		}
		#endregion Public Methods
		
	}
}
