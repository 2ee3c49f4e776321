using System;
using System.Collections;
namespace aspNetDns.Records
{
	/// <summary>
	/// Representes DNS name server information as specified in RFC 1035.
	/// </summary>
	[Serializable]
	[CLSCompliant( true )] 
	public class NameServerRecord: ResourceRecord
	{
		private string nsName;


		/// <summary>
		/// Returns the domain name of a host that has a name
		/// server for the domain.
		/// </summary>
		public string NSName
		{
			get
			{
				return this.nsName;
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
			// A null argument or another type compares unequal.
			NameServerRecord ns = obj as NameServerRecord;

			if( ns == null )
			{
				return false;
			}

			// The base record fields and the name server name must match.
			return base.Equals( ns ) &&
				ObjectEquality.AreEqual( this.nsName, ns.NSName );
		}


		/// <summary>
		/// If overloaded, Seves as a hash function;
		/// Otherwise returns the hash code of the DNS record to use in hashing algorithms and 
		/// data structures like a hash table.
		/// </summary>
		public override int GetHashCode() 
		{
			// Hashes only the name server name, which is consistent with Equals. This throws if
			// the name is null.
			return this.nsName.GetHashCode();
		}


		/// <summary>
		/// Initializes an instance of this class.
		/// </summary>
		/// <param name="nsName">Name of a name server.</param>
		/// <param name="resourceRecord">A resource record to copy from.</param>
		public NameServerRecord( 
			string nsName, 
			ResourceRecord resourceRecord ) : base( 
				resourceRecord.Name,
				resourceRecord.Data,
				resourceRecord.AnswerString,
				resourceRecord.TTL,
				resourceRecord.ResponseClass,
				DnsQueryType.NS )
		{
			this.nsName = nsName;
		}


		/// <summary>
		/// Finds Name Servers (NS) for the specified domain
		/// or host name by using recursion and the default timeout.
		/// </summary>
		/// <param name="name">Fully qualified domain or host name.</param>
		/// <returns>
		/// A collection of NS records.
		/// </returns> 
		public static NameServerRecord[] GetNameServerRecords( string name )
		{			
			// Default timeout, then default servers, then the array overload.
			return GetNameServerRecords( name, DnsQuery.DEFAULT_TIMEOUT );
		}


		/// <summary>
		/// Finds Name Servers (NS) for the specified domain
		/// or host name by using recursion and the specified
		/// timeout.
		/// </summary>
		/// <param name="name">Fully qualified domain or host name.</param>
		/// <param name="timeout">Timeout in miliseconds.</param>
		/// <returns>
		/// A collection of NS records.
		/// </returns> 
		public static NameServerRecord[] GetNameServerRecords( string name, int timeout )
		{							
			string[] dnsServers = DnsQuery.GetDefaultDnsServers();
			return GetNameServerRecords( name, dnsServers, timeout );
		}


		/// <summary>
		/// Finds Name Servers (NS) for the specified domain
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
		/// A collection of NS records.
		/// </returns> 
		public static NameServerRecord[] GetNameServerRecords( string name, string dnsIPAddresses )
		{		
			return GetNameServerRecords( name, dnsIPAddresses, DnsQuery.DEFAULT_TIMEOUT );
		}


		/// <summary>
		/// Finds Name Servers (NS) for the specified domain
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
		/// A collection of NS records.
		/// </returns> 
		public static NameServerRecord[] GetNameServerRecords( 
			string name, 
			string dnsIPAddresses,
			int timeout )
		{						
			// The comma-delimited string is split into an array here.
			return GetNameServerRecords( name, DnsQueryExecutor.SplitServerList( dnsIPAddresses ), timeout );
		}


		/// <summary>
		/// Finds Name Servers (NS) for the specified domain
		/// or host name by using recursion and the default timeout.
		/// </summary>
		/// <param name="name">Fully qualified domain or host name.</param>
		/// <param name="dnsIPAddresses">
		/// Array of DNS servers to query.
		/// </param>
		/// <returns>
		/// A collection of NS records.
		/// </returns> 
		public static NameServerRecord[] GetNameServerRecords( 
			string name, 
			string[] dnsIPAddresses )
		{		
			return GetNameServerRecords( name, dnsIPAddresses, DnsQuery.DEFAULT_TIMEOUT );
		}


		/// <summary>
		/// Finds Name Servers (NS) for the specified domain
		/// or host name by using recursion and the specified
		/// timeout.
		/// </summary>
		/// <param name="name">Fully qualified domain or host name.</param>
		/// <param name="dnsIPAddresses">
		/// Array of DNS servers to query.
		/// </param>
		/// <param name="timeout">Timeout in miliseconds.</param>
		/// <returns>
		/// A collection of NS records.
		/// </returns> 
		public static NameServerRecord[] GetNameServerRecords( 
			string name,
			string[] dnsIPAddresses, 
			int timeout )
		{					
			// Asks only for NS answers.
			ResourceRecord[] rrs = 
				DnsQueryExecutor.LookupRecords( 
				name, 
				DnsQueryType.NS, 
				timeout, 
				dnsIPAddresses );

			// A null result becomes an empty array, never null.
			if( rrs == null )
			{
				return new NameServerRecord[0];
			}

			ArrayList ns = new ArrayList();
			for( int i = 0; i < rrs.Length; i++ )
			{
				// The raw answer string is stored unparsed as the server name.
				string answerString = rrs[i].AnswerString;
				ns.Add( 
					new NameServerRecord( answerString, rrs[i] ) );
			}			
			// The typed ToArray call makes the cast valid.
			return (NameServerRecord[])ns.ToArray( typeof( NameServerRecord ) );			
		}


		/// <summary>
		/// Finds Name Servers (NS) for the specified domain
		/// or host name using the DNS and timeout settings desribed
		/// below.
		/// </summary>
		/// <param name="name">Fully qualified domain or host name.</param>
		/// <param name="nameServerDelegate">A delegate to repsond to when the method completes.</param> 
		public static void GetNameServerRecordsAsync( 
			string name,
			NameServerRecordDelegate nameServerDelegate )
		{	
			// The default servers are read on the calling thread.
			string[] dnsServers = DnsQuery.GetDefaultDnsServers();
			GetNameServerRecordsAsync( 
				name, 
				DnsQuery.DEFAULT_TIMEOUT,
				dnsServers,
				nameServerDelegate );
		}

		
		/// <summary>
		/// Finds Name Servers (NS) for the specified domain
		/// or host name by using the specified DNS and timeout
		/// settings.
		/// </summary>
		/// <param name="name">Fully qualified domain or host name.</param>
		/// <param name="timeout">Timeout in miliseconds.</param>
		/// <param name="dnsIPAddresses">Array of DNS servers to query.</param>
		/// <param name="nameServerDelegate">A delegate to repsond to when the method completes.</param> 
		public static void GetNameServerRecordsAsync( 
			string name, 
			int timeout, 
			string[] dnsIPAddresses, 
			NameServerRecordDelegate nameServerDelegate )
		{						
			// The query object carries the arguments to the worker thread, because ThreadStart
			// takes no parameters.
			NameServerRecordQuery nsState = 
				new NameServerRecordQuery(
				name,				
				timeout,
				dnsIPAddresses,
				nameServerDelegate );

			System.Threading.Thread dnsThread = 
				new System.Threading.Thread( 
				new System.Threading.ThreadStart( nsState.Resolve ) );

			// Starts a foreground thread and returns immediately. The delegate runs on the worker
			// thread.
			dnsThread.Start();			
		}

	} //End class
} //End namespace
