using System;
using System.Collections;
namespace aspNetDns.Records
{
	/// <summary>
	/// Representes DNS Mail Destination information as specified in RFC 1035.
	/// </summary>
	[Serializable]
	[CLSCompliant( true )] 
	public class MailDestinationRecord: ResourceRecord
	{
		private string mailDestinationName;


		/// <summary>
		/// Returns the domain name of a host that has a mail
		/// agent for the domain.
		/// </summary>
		public string MailDestinationName
		{
			get
			{
				return this.mailDestinationName;
			}
		}


		/// <summary>
		/// If overloaded, determines whether two ojbects are identical;
		/// Otherwise perfoms a reference equality check.
		/// </summary>
		/// <param name="obj">Object to compare.</param>
		/// <returns>True if the objects are identical; Otherwise, false.</returns> 
		public override bool Equals( object obj )
		{
			// The "as" cast yields null for both a null argument and an object of another type, so
			// both cases compare unequal instead of throwing.
			MailDestinationRecord mdb = obj as MailDestinationRecord;

			if( mdb == null )
			{
				return false;
			}

			// Both the shared resource-record fields and the destination name must match.
			return base.Equals( mdb ) &&
				ObjectEquality.AreEqual( this.mailDestinationName, mdb.MailDestinationName );
		}


		/// <summary>
		/// If overloaded, Seves as a hash function;
		/// Otherwise returns the hash code of the DNS record to use in hashing algorithms and 
		/// data structures like a hash table.
		/// </summary>
		public override int GetHashCode() 
		{
			// Uses only the destination name, so records that are equal also hash equally. This
			// throws if the name is null.
			return this.mailDestinationName.GetHashCode();
		}


		/// <summary>
		/// Initializes an instance of this class.
		/// </summary>
		/// <param name="mailDestinationName">Name of a mail destination.</param>
		/// <param name="resourceRecord">A resource record to copy from.</param>
		public MailDestinationRecord( 
			string mailDestinationName, 
			ResourceRecord resourceRecord ) : base( 
				resourceRecord.Name,
				resourceRecord.Data,
				resourceRecord.AnswerString,
				resourceRecord.TTL,
				resourceRecord.ResponseClass,
				DnsQueryType.MD )
		{
			this.mailDestinationName = mailDestinationName;
		}


		/// <summary>
		/// Finds Mail Destination (MDs) for the specified domain
		/// or host name by using recursion and the default timeout.
		/// </summary>
		/// <param name="name">Fully qualified domain or host name.</param>
		/// <returns> 
		/// A collection of MDs.
		/// </returns> 
		public static MailDestinationRecord[] GetMailDestinationRecords( string name )
		{			
			// Same default chain as the other record types: default timeout, then default servers,
			// then the array overload.
			return GetMailDestinationRecords( name, DnsQuery.DEFAULT_TIMEOUT );
		}


		/// <summary>
		/// Finds Mail Destination (MDs) for the specified domain
		/// or host name by using recursion and the specified
		/// timeout.
		/// </summary>
		/// <param name="name">Fully qualified domain or host name.</param>
		/// <param name="timeout">Timeout in miliseconds.</param>
		/// <returns>
		/// A collection of MDs.
		/// </returns> 
		public static MailDestinationRecord[] GetMailDestinationRecords( string name, int timeout )
		{							
			string[] dnsServers = DnsQuery.GetDefaultDnsServers();
			return GetMailDestinationRecords( name, dnsServers, timeout );
		}


		/// <summary>
		/// Finds Mail Destination (MDs) for the specified domain
		/// or host name by using recursion and the System.DNS
		/// settings on the system the running code is on, if
		/// applicable. Otherwise the settings of the default as
		/// configured in the Web/Network properties in IIS is used.
		/// </summary>
		/// <param name="name">Fully qualified domain or host name.</param>
		/// <param name="dnsIPAddresses">
		/// List of comma-delimited DNS servers to query.
		/// </param>
		/// <returns>
		/// A collection of MDs.
		/// </returns> 
		public static MailDestinationRecord[] GetMailDestinationRecords( string name, string dnsIPAddresses )
		{		
			return GetMailDestinationRecords( name, dnsIPAddresses, DnsQuery.DEFAULT_TIMEOUT );
		}


		/// <summary>
		/// Finds Mail Destination (MDs) for the specified domain
		/// or host name by using recursion, the System.DNS
		/// settings on the system the running code is on, if
		/// applicable, and the specified timeout. Otherwise the
		/// settings of the default as configured in the Web/Network
		/// properties in IIS is used.
		/// </summary>
		/// <param name="name">Fully qualified domain or host name.</param>
		/// <param name="dnsIPAddresses">
		/// List of comma-delimited DNS servers to query.
		/// </param>
		/// <param name="timeout">Timeout in miliseconds.</param>
		/// <returns>
		/// A collection of MDs.
		/// </returns> 
		public static MailDestinationRecord[] GetMailDestinationRecords( 
			string name, 
			string dnsIPAddresses,
			int timeout )
		{						
			// A comma-delimited string is split here. From this point the string and array paths
			// behave the same.
			return GetMailDestinationRecords( name, DnsQueryExecutor.SplitServerList( dnsIPAddresses ), timeout );
		}


		/// <summary>
		/// Finds Mail Destination (MDs) for the specified domain
		/// or host name by using recursion and the default timeout.
		/// </summary>
		/// <param name="name">Fully qualified domain or host name.</param>
		/// <param name="dnsIPAddresses">
		/// Array of DNS servers to query.
		/// </param>
		/// <returns>
		/// A collection of MDs.
		/// </returns> 
		public static MailDestinationRecord[] GetMailDestinationRecords( 
			string name, 
			string[] dnsIPAddresses )
		{		
			return GetMailDestinationRecords( name, dnsIPAddresses, DnsQuery.DEFAULT_TIMEOUT );
		}


		/// <summary>
		/// Finds Mail Destination (MDs) for the specified domain
		/// or host name by using recursion and the specified
		/// timeout.
		/// </summary>
		/// <param name="name">Fully qualified domain or host name.</param>
		/// <param name="dnsIPAddresses">
		/// Array of DNS servers to query.
		/// </param>
		/// <param name="timeout">Timeout in miliseconds.</param>
		/// <returns>
		/// A collection of MDs.
		/// </returns> 
		public static MailDestinationRecord[] GetMailDestinationRecords( 
			string name,
			string[] dnsIPAddresses, 
			int timeout )
		{					
			// The query type is fixed to MD, so only mail destination answers are requested.
			ResourceRecord[] rrs = 
				DnsQueryExecutor.LookupRecords( 
				name, 
				DnsQueryType.MD, 
				timeout, 
				dnsIPAddresses );

			// A null result becomes an empty array, so callers never receive null from this
			// method.
			if( rrs == null )
			{
				return new MailDestinationRecord[0];
			}

			ArrayList md = new ArrayList();
			for( int i = 0; i < rrs.Length; i++ )
			{
				// The whole answer string is used as the destination name. It is not split or
				// parsed.
				string answerString = rrs[i].AnswerString;
				md.Add( 
					new MailDestinationRecord( answerString, rrs[i] ) );
			}			
			// ToArray with the element type produces a typed array that the cast can accept.
			// Without the type, the cast would fail at run time.
			return (MailDestinationRecord[])md.ToArray( typeof( MailDestinationRecord ) );			
		}


		/// <summary>
		/// Finds Mail Destination (MDs) for the specified domain
		/// or host name using the DNS and timeout settings desribed
		/// below.
		/// </summary>
		/// <param name="name">Fully qualified domain or host name.</param>
		/// <param name="mailBoxDestinationDelegate">A delegate to repsond to when the method completes.</param> 
		public static void GetMailDestinationRecordsAsync( 
			string name,
			MailDestinationRecordDelegate mailBoxDestinationDelegate )
		{	
			// The default servers are read on the calling thread before the worker thread starts.
			string[] dnsServers = DnsQuery.GetDefaultDnsServers();
			GetMailDestinationRecordsAsync( 
				name, 
				DnsQuery.DEFAULT_TIMEOUT,
				dnsServers,
				mailBoxDestinationDelegate );
		}

		
		/// <summary>
		/// Finds Mail Destination (MDs) for the specified domain
		/// or host name by using the specified DNS and timeout
		/// settings.
		/// </summary>
		/// <param name="name">Fully qualified domain or host name.</param>
		/// <param name="timeout">Timeout in miliseconds.</param>
		/// <param name="dnsIPAddresses">Array of DNS servers to query.</param>
		/// <param name="mailBoxDestinationDelegate">A delegate to repsond to when the method completes.</param> 
		public static void GetMailDestinationRecordsAsync( 
			string name, 
			int timeout, 
			string[] dnsIPAddresses, 
			MailDestinationRecordDelegate mailBoxDestinationDelegate )
		{						
			// The query object carries the arguments to the worker thread, because ThreadStart
			// takes no parameters.
			MailDestinationRecordQuery mdState = 
				new MailDestinationRecordQuery(
				name,				
				timeout,
				dnsIPAddresses,
				mailBoxDestinationDelegate );

			System.Threading.Thread dnsThread = 
				new System.Threading.Thread( 
				new System.Threading.ThreadStart( mdState.Resolve ) );

			// Starts a foreground thread and returns immediately. Results arrive only through the
			// delegate, on the worker thread.
			dnsThread.Start();			
		}

	} //End class
} //End namespace
