using System;
using System.Collections;
namespace aspNetDns.Records
{
	/// <summary>
	/// Representes DNS null information as specified in RFC 1035.
	/// </summary>
	[Serializable]
	[CLSCompliant( true )] 
	public class NullRecord: ResourceRecord
	{
		private string anything;


		/// <summary>
		/// Returns certain data associated with the domain name.
		/// </summary>
		public string Anything
		{
			get
			{
				return this.anything;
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
			NullRecord nullRecord = obj as NullRecord;

			if( nullRecord == null )
			{
				return false;
			}

			// The base record fields and the data string must match.
			return base.Equals( nullRecord ) &&
				ObjectEquality.AreEqual( this.anything, nullRecord.Anything );
		}


		/// <summary>
		/// If overloaded, Seves as a hash function;
		/// Otherwise returns the hash code of the DNS record to use in hashing algorithms and 
		/// data structures like a hash table.
		/// </summary>
		public override int GetHashCode() 
		{
			// Hashes only the data string, which is consistent with Equals. This throws if it is
			// null.
			return this.anything.GetHashCode();
		}


		/// <summary>
		/// Initializes an instance of this class.
		/// </summary>
		/// <param name="anything">Data of unspecified format associated with the domain name.</param>
		/// <param name="resourceRecord">A resource record to copy from.</param>
		public NullRecord( 
			string anything, 
			ResourceRecord resourceRecord ) : base( 
				resourceRecord.Name,
				resourceRecord.Data,
				resourceRecord.AnswerString,
				resourceRecord.TTL,
				resourceRecord.ResponseClass,
				DnsQueryType.NULL )
		{
			this.anything = anything;
		}


		/// <summary>
		/// Finds null records for the specified domain
		/// or host name by using recursion and the default timeout.
		/// </summary>
		/// <param name="name">Fully qualified domain or host name.</param>
		/// <returns>
		/// A collection of null records.
		/// </returns> 
		public static NullRecord[] GetNullRecords( string name )
		{			
			// Default timeout, then default servers, then the array overload.
			return GetNullRecords( name, DnsQuery.DEFAULT_TIMEOUT );
		}


		/// <summary>
		/// Finds null records for the specified domain
		/// or host name by using recursion and the specified
		/// timeout.
		/// </summary>
		/// <param name="name">Fully qualified domain or host name.</param>
		/// <param name="timeout">Timeout in miliseconds.</param>
		/// <returns>
		/// A collection of null records.
		/// </returns> 
		public static NullRecord[] GetNullRecords( string name, int timeout )
		{							
			string[] dnsServers = DnsQuery.GetDefaultDnsServers();
			return GetNullRecords( name, dnsServers, timeout );
		}


		/// <summary>
		/// Finds null records for the specified domain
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
		/// A collection of null records.
		/// </returns> 
		public static NullRecord[] GetNullRecords( string name, string dnsIPAddresses )
		{		
			return GetNullRecords( name, dnsIPAddresses, DnsQuery.DEFAULT_TIMEOUT );
		}


		/// <summary>
		/// Finds null records for the specified domain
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
		/// A collection of null records.
		/// </returns> 
		public static NullRecord[] GetNullRecords( 
			string name, 
			string dnsIPAddresses,
			int timeout )
		{						
			// The comma-delimited string is split into an array here.
			return GetNullRecords( name, DnsQueryExecutor.SplitServerList( dnsIPAddresses ), timeout );
		}


		/// <summary>
		/// Finds null records for the specified domain
		/// or host name by using recursion and the default timeout.
		/// </summary>
		/// <param name="name">Fully qualified domain or host name.</param>
		/// <param name="dnsIPAddresses">
		/// Array of DNS servers to query.
		/// </param>
		/// <returns>
		/// A collection of null records.
		/// </returns> 
		public static NullRecord[] GetNullRecords( 
			string name, 
			string[] dnsIPAddresses )
		{		
			return GetNullRecords( name, dnsIPAddresses, DnsQuery.DEFAULT_TIMEOUT );
		}


		/// <summary>
		/// Finds null records for the specified domain
		/// or host name by using recursion and the specified
		/// timeout.
		/// </summary>
		/// <param name="name">Fully qualified domain or host name.</param>
		/// <param name="dnsIPAddresses">
		/// Array of DNS servers to query.
		/// </param>
		/// <param name="timeout">Timeout in miliseconds.</param>
		/// <returns>
		/// A collection of null records.
		/// </returns> 
		public static NullRecord[] GetNullRecords( 
			string name,
			string[] dnsIPAddresses, 
			int timeout )
		{					
			// Asks only for NULL answers.
			ResourceRecord[] rrs = 
				DnsQueryExecutor.LookupRecords( 
				name, 
				DnsQueryType.NULL, 
				timeout, 
				dnsIPAddresses );

			// A null result becomes an empty array, never null.
			if( rrs == null )
			{
				return new NullRecord[0];
			}

			ArrayList aRecords = new ArrayList();
			for( int i = 0; i < rrs.Length; i++ )
			{
				// The raw answer string is kept as the record's data without any interpretation.
				string answerString = rrs[i].AnswerString;
				aRecords.Add( 
					new NullRecord( answerString, rrs[i] ) );
			}			
			// The typed ToArray call makes the cast valid.
			return (NullRecord[])aRecords.ToArray( typeof( NullRecord ) );			
		}


		/// <summary>
		/// Finds null records for the specified domain
		/// or host name using the DNS and timeout settings desribed
		/// below.
		/// </summary>
		/// <param name="name">Fully qualified domain or host name.</param>
		/// <param name="nullRecordDelegate">A delegate to repsond to when the method completes.</param> 
		public static void GetNullRecordsAsync( 
			string name,
			NullRecordDelegate nullRecordDelegate )
		{	
			// The default servers are read on the calling thread.
			string[] dnsServers = DnsQuery.GetDefaultDnsServers();
			GetNullRecordsAsync( 
				name, 
				DnsQuery.DEFAULT_TIMEOUT,
				dnsServers,
				nullRecordDelegate );
		}

		
		/// <summary>
		/// Finds null records for the specified domain
		/// or host name by using the specified DNS and timeout
		/// settings.
		/// </summary>
		/// <param name="name">Fully qualified domain or host name.</param>
		/// <param name="timeout">Timeout in miliseconds.</param>
		/// <param name="dnsIPAddresses">Array of DNS servers to query.</param>
		/// <param name="nullDelegate">A delegate to repsond to when the method completes.</param> 
		public static void GetNullRecordsAsync( 
			string name, 
			int timeout, 
			string[] dnsIPAddresses, 
			NullRecordDelegate nullDelegate )
		{						
			// The query object carries the arguments to the worker thread, because ThreadStart
			// takes no parameters.
			NullRecordQuery nrState = 
				new NullRecordQuery(
				name,				
				timeout,
				dnsIPAddresses,
				nullDelegate );

			System.Threading.Thread dnsThread = 
				new System.Threading.Thread( 
				new System.Threading.ThreadStart( nrState.Resolve ) );

			// Starts a foreground thread and returns immediately. The delegate runs on the worker
			// thread.
			dnsThread.Start();			
		}

	} //End class
} //End namespace
