using System;
using System.Collections;
namespace aspNetDns.Records
{
	/// <summary>
	/// Representes DNS Mail Forwarder information as specified in RFC 1035.
	/// </summary>
	[Serializable]
	[CLSCompliant( true )] 
	public class MailForwarderRecord: ResourceRecord
	{
		private string mailForwarderName;


		/// <summary>
		/// Returns the domain name of a host that has a mail
		/// agent for the domain.
		/// </summary>
		public string MailForwarderName
		{
			get
			{
				return this.mailForwarderName;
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
			// A null argument or a non-MailForwarderRecord compares unequal.
			MailForwarderRecord mdb = obj as MailForwarderRecord;

			if( mdb == null )
			{
				return false;
			}

			// The base record fields and the forwarder name must match.
			return base.Equals( mdb ) &&
				ObjectEquality.AreEqual( this.mailForwarderName, mdb.MailForwarderName );
		}


		/// <summary>
		/// If overloaded, Seves as a hash function;
		/// Otherwise returns the hash code of the DNS record to use in hashing algorithms and 
		/// data structures like a hash table.
		/// </summary>
		public override int GetHashCode() 
		{
			// Hashes only the forwarder name, which is consistent with Equals. This throws if the
			// name is null.
			return this.mailForwarderName.GetHashCode();
		}


		/// <summary>
		/// Initializes an instance of this class.
		/// </summary>
		/// <param name="mailForwarderName">Name of a mail forwarder.</param>
		/// <param name="resourceRecord">A resource record to copy from.</param>
		public MailForwarderRecord( 
			string mailForwarderName, 
			ResourceRecord resourceRecord ) : base( 
				resourceRecord.Name,
				resourceRecord.Data,
				resourceRecord.AnswerString,
				resourceRecord.TTL,
				resourceRecord.ResponseClass,
				DnsQueryType.MF )
		{
			this.mailForwarderName = mailForwarderName;
		}


		/// <summary>
		/// Finds Mail Forwarder (MF) for the specified domain
		/// or host name by using recursion and the default timeout.
		/// </summary>
		/// <param name="name">Fully qualified domain or host name.</param>
		/// <returns>
		/// A collection of MF records.
		/// </returns> 
		public static MailForwarderRecord[] GetMailForwarderRecords( string name )
		{			
			// Default timeout, then default servers, then the array overload.
			return GetMailForwarderRecords( name, DnsQuery.DEFAULT_TIMEOUT );
		}


		/// <summary>
		/// Finds Mail Forwarder (MF) for the specified domain
		/// or host name by using recursion and the specified
		/// timeout.
		/// </summary>
		/// <param name="name">Fully qualified domain or host name.</param>
		/// <param name="timeout">Timeout in miliseconds.</param>
		/// <returns>
		/// A collection of MF records.
		/// </returns> 
		public static MailForwarderRecord[] GetMailForwarderRecords( string name, int timeout )
		{							
			string[] dnsServers = DnsQuery.GetDefaultDnsServers();
			return GetMailForwarderRecords( name, dnsServers, timeout );
		}


		/// <summary>
		/// Finds Mail Forwarder (MF) for the specified domain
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
		/// A collection of MF records.
		/// </returns> 
		public static MailForwarderRecord[] GetMailForwarderRecords( string name, string dnsIPAddresses )
		{		
			return GetMailForwarderRecords( name, dnsIPAddresses, DnsQuery.DEFAULT_TIMEOUT );
		}


		/// <summary>
		/// Finds Mail Forwarder (MF) for the specified domain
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
		/// A collection of MF records.
		/// </returns> 
		public static MailForwarderRecord[] GetMailForwarderRecords( 
			string name, 
			string dnsIPAddresses,
			int timeout )
		{						
			// The comma-delimited string is split into an array here.
			return GetMailForwarderRecords( name, DnsQueryExecutor.SplitServerList( dnsIPAddresses ), timeout );
		}


		/// <summary>
		/// Finds Mail Forwarder (MF) for the specified domain
		/// or host name by using recursion and the default timeout.
		/// </summary>
		/// <param name="name">Fully qualified domain or host name.</param>
		/// <param name="dnsIPAddresses">
		/// Array of DNS servers to query.
		/// </param>
		/// <returns>
		/// A collection of MF records.
		/// </returns> 
		public static MailForwarderRecord[] GetMailForwarderRecords( 
			string name, 
			string[] dnsIPAddresses )
		{		
			return GetMailForwarderRecords( name, dnsIPAddresses, DnsQuery.DEFAULT_TIMEOUT );
		}


		/// <summary>
		/// Finds Mail Forwarder (MF) for the specified domain
		/// or host name by using recursion and the specified
		/// timeout.
		/// </summary>
		/// <param name="name">Fully qualified domain or host name.</param>
		/// <param name="dnsIPAddresses">
		/// Array of DNS servers to query.
		/// </param>
		/// <param name="timeout">Timeout in miliseconds.</param>
		/// <returns>
		/// A collection of MF records.
		/// </returns> 
		public static MailForwarderRecord[] GetMailForwarderRecords( 
			string name,
			string[] dnsIPAddresses, 
			int timeout )
		{					
			// Asks only for MF answers.
			ResourceRecord[] rrs = 
				DnsQueryExecutor.LookupRecords( 
				name, 
				DnsQueryType.MF, 
				timeout, 
				dnsIPAddresses );

			// A null result becomes an empty array, never null.
			if( rrs == null )
			{
				return new MailForwarderRecord[0];
			}

			ArrayList mf = new ArrayList();
			for( int i = 0; i < rrs.Length; i++ )
			{
				// The raw answer string is stored as the forwarder name without any parsing.
				string answerString = rrs[i].AnswerString;
				mf.Add( 
					new MailForwarderRecord( answerString, rrs[i] ) );
			}			
			// The typed ToArray call makes the cast valid.
			return (MailForwarderRecord[])mf.ToArray( typeof( MailForwarderRecord ) );			
		}


		/// <summary>
		/// Finds Mail Forwarder (MF) for the specified domain
		/// or host name using the DNS and timeout settings desribed
		/// below.
		/// </summary>
		/// <param name="name">Fully qualified domain or host name.</param>
		/// <param name="mailForwarderDelegate">A delegate to repsond to when the method completes.</param> 
		public static void GetMailForwarderRecordsAsync( 
			string name,
			MailForwarderRecordDelegate mailForwarderDelegate )
		{	
			// The default servers are read on the calling thread.
			string[] dnsServers = DnsQuery.GetDefaultDnsServers();
			GetMailForwarderRecordsAsync( 
				name, 
				DnsQuery.DEFAULT_TIMEOUT,
				dnsServers,
				mailForwarderDelegate );
		}

		
		/// <summary>
		/// Finds Mail Forwarder (MF) for the specified domain
		/// or host name by using the specified DNS and timeout
		/// settings.
		/// </summary>
		/// <param name="name">Fully qualified domain or host name.</param>
		/// <param name="timeout">Timeout in miliseconds.</param>
		/// <param name="dnsIPAddresses">Array of DNS servers to query.</param>
		/// <param name="mailForwarderDelegate">A delegate to repsond to when the method completes.</param> 
		public static void GetMailForwarderRecordsAsync( 
			string name, 
			int timeout, 
			string[] dnsIPAddresses, 
			MailForwarderRecordDelegate mailForwarderDelegate )
		{						
			// The query object carries the arguments to the worker thread, because ThreadStart
			// takes no parameters.
			MailForwarderRecordQuery mfState = 
				new MailForwarderRecordQuery(
				name,				
				timeout,
				dnsIPAddresses,
				mailForwarderDelegate );

			System.Threading.Thread dnsThread = 
				new System.Threading.Thread( 
				new System.Threading.ThreadStart( mfState.Resolve ) );

			// Starts a foreground thread and returns immediately. Results arrive through the
			// delegate, on the worker thread.
			dnsThread.Start();			
		}

	} //End class
} //End namespace
