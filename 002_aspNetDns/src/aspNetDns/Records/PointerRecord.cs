using System;
using System.Collections;
namespace aspNetDns.Records
{
	/// <summary>
	/// Representes DNS pointer information as specified in RFC 1035.
	/// </summary>
	[Serializable]
	[CLSCompliant( true )] 
	public class PointerRecord: ResourceRecord
	{
		private string pointerName;


		/// <summary>
		/// Returns the name as specified by the pointer.
		/// </summary>
		public string PointerName
		{
			get
			{
				return this.pointerName;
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
			PointerRecord ptr = obj as PointerRecord;

			if( ptr == null )
			{
				return false;
			}

			// The base record fields and the pointer name must match.
			return base.Equals( ptr ) &&
				ObjectEquality.AreEqual( this.pointerName, ptr.PointerName );
		}


		/// <summary>
		/// If overloaded, Seves as a hash function;
		/// Otherwise returns the hash code of the DNS record to use in hashing algorithms and 
		/// data structures like a hash table.
		/// </summary>
		public override int GetHashCode() 
		{
			// Hashes only the pointer name, which is consistent with Equals. This throws if it is
			// null.
			return this.pointerName.GetHashCode();
		}


		/// <summary>
		/// Initializes an instance of this class.
		/// </summary>
		/// <param name="pointerName">Name specified by the pointer.</param>
		/// <param name="resourceRecord">A resource record to copy from.</param>
		public PointerRecord( 
			string pointerName, 
			ResourceRecord resourceRecord ) : base( 
				resourceRecord.Name,
				resourceRecord.Data,
				resourceRecord.AnswerString,
				resourceRecord.TTL,
				resourceRecord.ResponseClass,
				DnsQueryType.PTR )
		{
			this.pointerName = pointerName;
		}

		/// <summary>
		/// Finds pointer name (PTR) for the specified domain
		/// or host name by using recursion and the default timeout.
		/// </summary>
		/// <param name="name">Fully qualified domain or host name.</param>
		/// <returns>
		/// A collection of PTR records.
		/// </returns> 
		public static PointerRecord[] GetPointerRecords( string name )
		{			
			// Default timeout, then default servers, then the array overload.
			return GetPointerRecords( name, DnsQuery.DEFAULT_TIMEOUT );
		}


		/// <summary>
		/// Finds pointer name (PTR) for the specified domain
		/// or host name by using recursion and the specified
		/// timeout.
		/// </summary>
		/// <param name="name">Fully qualified domain or host name.</param>
		/// <param name="timeout">Timeout in miliseconds.</param>
		/// <returns>
		/// A collection of PTR records.
		/// </returns> 
		public static PointerRecord[] GetPointerRecords( string name, int timeout )
		{							
			string[] dnsServers = DnsQuery.GetDefaultDnsServers();
			return GetPointerRecords( name, dnsServers, timeout );
		}


		/// <summary>
		/// Finds pointer name (PTR) for the specified domain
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
		/// A collection of PTR records.
		/// </returns> 
		public static PointerRecord[] GetPointerRecords( string name, string dnsIPAddresses )
		{		
			return GetPointerRecords( name, dnsIPAddresses, DnsQuery.DEFAULT_TIMEOUT );
		}


		/// <summary>
		/// Finds pointer name (PTR) for the specified domain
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
		/// A collection of PTR records.
		/// </returns> 
		public static PointerRecord[] GetPointerRecords( 
			string name, 
			string dnsIPAddresses,
			int timeout )
		{						
			// The comma-delimited string is split into an array here.
			return GetPointerRecords( name, DnsQueryExecutor.SplitServerList( dnsIPAddresses ), timeout );
		}


		/// <summary>
		/// Finds pointer name (PTR) for the specified domain
		/// or host name by using recursion and the default timeout.
		/// </summary>
		/// <param name="name">Fully qualified domain or host name.</param>
		/// <param name="dnsIPAddresses">
		/// Array of DNS servers to query.
		/// </param>
		/// <returns>
		/// A collection of PTR records.
		/// </returns> 
		public static PointerRecord[] GetPointerRecords( 
			string name, 
			string[] dnsIPAddresses )
		{		
			return GetPointerRecords( name, dnsIPAddresses, DnsQuery.DEFAULT_TIMEOUT );
		}


		/// <summary>
		/// Finds pointer name (PTR) for the specified domain
		/// or host name by using recursion and the specified
		/// timeout.
		/// </summary>
		/// <param name="name">Fully qualified domain or host name.</param>
		/// <param name="dnsIPAddresses">
		/// Array of DNS servers to query.
		/// </param>
		/// <param name="timeout">Timeout in miliseconds.</param>
		/// <returns>
		/// A collection of PTR records.
		/// </returns> 
		public static PointerRecord[] GetPointerRecords( 
			string name,
			string[] dnsIPAddresses, 
			int timeout )
		{					
			// Asks only for PTR answers. The name is passed through exactly as given, with no
			// reverse-address form built here.
			ResourceRecord[] rrs = 
				DnsQueryExecutor.LookupRecords( 
				name, 
				DnsQueryType.PTR, 
				timeout, 
				dnsIPAddresses );

			// A null result becomes an empty array, never null.
			if( rrs == null )
			{
				return new PointerRecord[0];
			}

			ArrayList ptr = new ArrayList();
			for( int i = 0; i < rrs.Length; i++ )
			{
				// The raw answer string is stored unparsed as the pointer name.
				string answerString = rrs[i].AnswerString;
				ptr.Add( 
					new PointerRecord( answerString, rrs[i] ) );
			}			
			// The typed ToArray call makes the cast valid.
			return (PointerRecord[])ptr.ToArray( typeof( PointerRecord ) );			
		}


		/// <summary>
		/// Finds pointer name (PTR) for the specified domain
		/// or host name using the DNS and timeout settings desribed
		/// below.
		/// </summary>
		/// <param name="name">Fully qualified domain or host name.</param>
		/// <param name="pointerDelegate">A delegate to repsond to when the method completes.</param> 
		public static void GetPointerRecordsAsync( 
			string name,
			PointerRecordDelegate pointerDelegate )
		{	
			// The default servers are read on the calling thread.
			string[] dnsServers = DnsQuery.GetDefaultDnsServers();
			GetPointerRecordsAsync( 
				name, 
				DnsQuery.DEFAULT_TIMEOUT,
				dnsServers,
				pointerDelegate );
		}

		
		/// <summary>
		/// Finds pointer name (PTR) for the specified domain
		/// or host name by using the specified DNS and timeout
		/// settings.
		/// </summary>
		/// <param name="name">Fully qualified domain or host name.</param>
		/// <param name="timeout">Timeout in miliseconds.</param>
		/// <param name="dnsIPAddresses">Array of DNS servers to query.</param>
		/// <param name="pointerDelegate">A delegate to repsond to when the method completes.</param> 
		public static void GetPointerRecordsAsync( 
			string name, 
			int timeout, 
			string[] dnsIPAddresses, 
			PointerRecordDelegate pointerDelegate )
		{						
			// The query object carries the arguments to the worker thread, because ThreadStart
			// takes no parameters.
			PointerRecordQuery ptrState = 
				new PointerRecordQuery(
				name,				
				timeout,
				dnsIPAddresses,
				pointerDelegate );

			System.Threading.Thread dnsThread = 
				new System.Threading.Thread( 
				new System.Threading.ThreadStart( ptrState.Resolve ) );

			// Starts a foreground thread and returns immediately. The delegate runs on the worker
			// thread.
			dnsThread.Start();			
		}

	} //End class
} //End namespace
