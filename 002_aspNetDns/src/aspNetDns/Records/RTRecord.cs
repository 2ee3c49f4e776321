/*
 * Turns route-through lookups into RTRecord objects that hold a numeric preference and a route
 * host. The synchronous overloads supply the default timeout and servers and converge on the
 * string-array overload. That overload fetches RT answers through DnsQueryExecutor.LookupRecords
 * and parses each one with the internal constructor. The async overloads pass the query and
 * delegate to an RTRecordQuery, whose Resolve runs on its own thread.
 */
using System;
using System.Collections;
using System.Threading;
namespace aspNetDns.Records
{
	/// <summary>
	/// Holds a route-through record parsed from "preference<separator>host".
	/// </summary>
	[Serializable]
	[CLSCompliant(true)]
	public class RTRecord :ResourceRecord
	{
		#region Private Fields
		private string routeHost;
		private int preference;
		#endregion Private Fields
	
		#region Public  Properties
 
		public string RouteHost
		{
			get {return routeHost;}
		}
		public int Preference
		{
			get {return preference;}
		}
		#endregion Public  Properties		

		#region Public Methods
		/// <summary>
		/// Requires the base record fields to match as well as the host and preference. Null, or
		/// any non-RTRecord object, gives false.
		/// </summary>
		public override bool Equals(object obj)
		{
			RTRecord rtRecord = obj as RTRecord;
 
			if (rtRecord == null)
				return false;
 
			return base.Equals(rtRecord) &&
				ObjectEquality.AreEqual(this.routeHost,rtRecord.RouteHost) && 
				ObjectEquality.AreEqual(this.preference,rtRecord.Preference);
		}
 
		/// <summary>
		/// Combines only the host and preference hashes with XOR, which keeps equal records on
		/// equal hashes.
		/// </summary>
		public override int GetHashCode()
			{
				return this.routeHost.GetHashCode() ^
					this.preference.GetHashCode();
			}
		#endregion Public Methods

		#region Constructor

		/// <summary>
		/// Takes already-parsed values and always sets the type to RT. The other base fields come
		/// straight from rr.
		/// </summary>
		public RTRecord(string routeHost, int preference, ResourceRecord rr):base ( rr.Name, rr.Data, rr.AnswerString, rr.TTL, rr.ResponseClass , DnsQueryType.RT)
		{
			this.routeHost	= routeHost;
			this.preference	= preference;
		}


		/// <summary>
		/// Without a separator the preference stays 0 and the host stays empty.
		/// </summary>
		internal RTRecord(string answerString, ResourceRecord rr):base ( rr.Name, rr.Data, rr.AnswerString, rr.TTL, rr.ResponseClass , DnsQueryType.RT)
		{
			routeHost			= "";
			preference		= 0;

			int colonIndex	= 0;
			string local	= answerString;

			colonIndex = local.IndexOf(StringDecoder.Decode("ᒕ"));
			// Preference and host are assigned together only inside this branch, so a record
			// cannot end up with one parsed and the other left at its default.
			if(colonIndex>-1)
			{
				preference = Convert.ToInt32 (local.Substring(0, colonIndex));
				#region code for removing the first token 
				// Everything after the first separator becomes the route host, for example
				// "10<separator>relay.example" gives preference 10 and host "relay.example".
				local = local.Remove(0, colonIndex +1);
				#endregion code for removing the first token 

				// Only the first separator is searched for, so any later separators stay inside
				// the host text.
				routeHost = local;
			}

		}
		#endregion Constructor
		
		#region Public Static Methods

		public static RTRecord[] GetRTRecords(string name )
		{
			return GetRTRecords(name,DnsQuery.DEFAULT_TIMEOUT );
		}


		/// <summary>
		/// Fills in the default server list from DnsQuery before delegating.
		/// </summary>
		public static RTRecord[] GetRTRecords(string name,int timeout )
		{
			string[] dnsIPAddresses;
			dnsIPAddresses		=	DnsQuery.GetDefaultDnsServers();
 
			return GetRTRecords ( name , dnsIPAddresses , timeout );
		}


		public static RTRecord[] GetRTRecords(string name,string dnsIPAddresses )
		{
			return GetRTRecords(name,dnsIPAddresses,DnsQuery.DEFAULT_TIMEOUT );
		}


		/// <summary>
		/// Splits the comma-style server string with DnsQueryExecutor.SplitServerList, then uses
		/// the array overload.
		/// </summary>
		public static RTRecord[] GetRTRecords(string name,string dnsIPAddresses ,int timeout )
		{
			return GetRTRecords(name , DnsQueryExecutor.SplitServerList(dnsIPAddresses) , timeout);
		}


		public static RTRecord[] GetRTRecords(string name,string[] dnsIPAddresses  )
		{
			return GetRTRecords(name,dnsIPAddresses,DnsQuery.DEFAULT_TIMEOUT );
		}


		/// <summary>
		/// All synchronous overloads end here. A null lookup result gives an empty array. Otherwise
		/// each raw answer, in order, yields exactly one RTRecord.
		/// </summary>
		public static RTRecord[] GetRTRecords(string name,string[] dnsIPAddresses ,int timeout )
		{
			ResourceRecord[] rrs	=	DnsQueryExecutor.LookupRecords(name,DnsQueryType.RT,timeout,dnsIPAddresses);
			if(rrs==null)
			{
				return new RTRecord[] {};
			}

			string			strAnswer;
			ArrayList final	=	new ArrayList();

			for(int i=0; i<rrs.Length ;i++)
			{
				strAnswer		=	rrs[i].AnswerString;
				final.Add(new RTRecord(strAnswer,rrs[i]));
			}
			return (RTRecord[]) final.ToArray( typeof(RTRecord) );
		}
		

		public static void GetRTRecordsAsync(string name,RTRecordDelegate rTDelegate)
		{
			string[] dnsIPAddresses;
			dnsIPAddresses = DnsQuery.GetDefaultDnsServers();
			GetRTRecordsAsync(name,DnsQuery.DEFAULT_TIMEOUT,dnsIPAddresses,rTDelegate);				
		}


		/// <summary>
		/// Starts an RTRecordQuery's Resolve on a new thread and returns at once. This method
		/// neither joins the thread nor calls the delegate itself.
		/// </summary>
		public static void GetRTRecordsAsync(string name ,int timeout ,string[] dnsIPAddresses ,RTRecordDelegate rTDelegate )
		{
			RTRecordQuery info = new RTRecordQuery(name, timeout, dnsIPAddresses, rTDelegate);
			Thread thread = new Thread(new ThreadStart( info.Resolve));
			thread.Start(); 
		}
		#endregion Public Methods
		
	}
}
