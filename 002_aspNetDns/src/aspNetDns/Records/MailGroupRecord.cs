using System;
using System.Collections;
namespace aspNetDns.Records
{
	/// <summary>
	/// Representes DNS Mail Group information as specified in RFC 1035.
	/// </summary>
	[Serializable]
	[CLSCompliant( true )] 
	public class MailGroupRecord: ResourceRecord
	{
		private string mailGroupName;


		/// <summary>
		/// Returns the domain name of a mailbox that is a member
		/// of the mail group.
		/// </summary>
		public string MailGroupName
		{
			get
			{
				return this.mailGroupName;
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
			MailGroupRecord mg = obj as MailGroupRecord;

			if( mg == null )
			{
				return false;
			}

			// The base record fields and the member name must match.
			return base.Equals( mg ) &&
				ObjectEquality.AreEqual( this.mailGroupName, mg.MailGroupName );
		}


		/// <summary>
		/// If overloaded, Seves as a hash function;
		/// Otherwise returns the hash code of the DNS record to use in hashing algorithms and 
		/// data structures like a hash table.
		/// </summary>
		public override int GetHashCode() 
		{
			// Hashes only the member name, which is consistent with Equals. This throws if the
			// name is null.
			return this.mailGroupName.GetHashCode();
		}


		/// <summary>
		/// Initializes an instance of this class.
		/// </summary>
		/// <param name="mailGroupName">Name of a mail group member.</param>
		/// <param name="resourceRecord">A resource record to copy from.</param>
		public MailGroupRecord( 
			string mailGroupName, 
			ResourceRecord resourceRecord ) : base( 
				resourceRecord.Name,
				resourceRecord.Data,
				resourceRecord.AnswerString,
				resourceRecord.TTL,
				resourceRecord.ResponseClass,
				DnsQueryType.MG )
		{
			this.mailGroupName = mailGroupName;
		}


		/// <summary>
		/// Finds Mail Group (MG) for the specified domain
		/// or host name by using recursion and the default timeout.
		/// </summary>
		/// <param name="name">Fully qualified domain or host name.</param>
		/// <returns>
		/// A collection of MG records.
		/// </returns> 
		public static MailGroupRecord[] GetMailGroupRecords( string name )
		{			
			// Default timeout, then default servers, then the array overload.
			return GetMailGroupRecords( name, DnsQuery.DEFAULT_TIMEOUT );
		}


		/// <summary>
		/// Finds Mail Group (MG) for the specified domain
		/// or host name by using recursion and the specified
		/// timeout.
		/// </summary>
		/// <param name="name">Fully qualified domain or host name.</param>
		/// <param name="timeout">Timeout in miliseconds.</param>
		/// <returns>
		/// A collection of MG records.
		/// </returns> 
		public static MailGroupRecord[] GetMailGroupRecords( string name, int timeout )
		{							
			string[] dnsServers = DnsQuery.GetDefaultDnsServers();
			return GetMailGroupRecords( name, dnsServers, timeout );
		}


		/// <summary>
		/// Finds Mail Group (MG) for the specified domain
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
		/// A collection of MG records.
		/// </returns> 
		public static MailGroupRecord[] GetMailGroupRecords( string name, string dnsIPAddresses )
		{		
			return GetMailGroupRecords( name, dnsIPAddresses, DnsQuery.DEFAULT_TIMEOUT );
		}


		/// <summary>
		/// Finds Mail Group (MG) for the specified domain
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
		/// A collection of MG records.
		/// </returns> 
		public static MailGroupRecord[] GetMailGroupRecords( 
			string name, 
			string dnsIPAddresses,
			int timeout )
		{						
			// The comma-delimited string is split into an array here.
			return GetMailGroupRecords( name, DnsQueryExecutor.SplitServerList( dnsIPAddresses ), timeout );
		}


		/// <summary>
		/// Finds Mail Group (MG) for the specified domain
		/// or host name by using recursion and the default timeout.
		/// </summary>
		/// <param name="name">Fully qualified domain or host name.</param>
		/// <param name="dnsIPAddresses">
		/// Array of DNS servers to query.
		/// </param>
		/// <returns>
		/// A collection of MG records.
		/// </returns> 
		public static MailGroupRecord[] GetMailGroupRecords( 
			string name, 
			string[] dnsIPAddresses )
		{		
			return GetMailGroupRecords( name, dnsIPAddresses, DnsQuery.DEFAULT_TIMEOUT );
		}


		/// <summary>
		/// Finds Mail Group (MG) for the specified domain
		/// or host name by using recursion and the specified
		/// timeout.
		/// </summary>
		/// <param name="name">Fully qualified domain or host name.</param>
		/// <param name="dnsIPAddresses">
		/// Array of DNS servers to query.
		/// </param>
		/// <param name="timeout">Timeout in miliseconds.</param>
		/// <returns>
		/// A collection of MG records.
		/// </returns> 
		public static MailGroupRecord[] GetMailGroupRecords( 
			string name,
			string[] dnsIPAddresses, 
			int timeout )
		{					
			// Asks only for MG answers.
			ResourceRecord[] rrs = 
				DnsQueryExecutor.LookupRecords( 
				name, 
				DnsQueryType.MG, 
				timeout, 
				dnsIPAddresses );

			// A null result becomes an empty array, never null.
			if( rrs == null )
			{
				return new MailGroupRecord[0];
			}

			ArrayList mg = new ArrayList();
			for( int i = 0; i < rrs.Length; i++ )
			{
				// The raw answer string is stored unparsed as the group member name.
				string answerString = rrs[i].AnswerString;
				mg.Add( 
					new MailGroupRecord( answerString, rrs[i] ) );
			}			
			// The typed ToArray call makes the cast valid.
			return (MailGroupRecord[])mg.ToArray( typeof( MailGroupRecord ) );			
		}


		/// <summary>
		/// Finds Mail Group (MG) for the specified domain
		/// or host name using the DNS and timeout settings desribed
		/// below.
		/// </summary>
		/// <param name="name">Fully qualified domain or host name.</param>
		/// <param name="mailGroupDelegate">A delegate to repsond to when the method completes.</param> 
		public static void GetMailGroupRecordsAsync( 
			string name,
			MailGroupRecordDelegate mailGroupDelegate )
		{	
			// The default servers are read on the calling thread.
			string[] dnsServers = DnsQuery.GetDefaultDnsServers();
			GetMailGroupRecordsAsync( 
				name, 
				DnsQuery.DEFAULT_TIMEOUT,
				dnsServers,
				mailGroupDelegate );
		}

		
		/// <summary>
		/// Finds Mail Group (MG) for the specified domain
		/// or host name by using the specified DNS and timeout
		/// settings.
		/// </summary>
		/// <param name="name">Fully qualified domain or host name.</param>
		/// <param name="timeout">Timeout in miliseconds.</param>
		/// <param name="dnsIPAddresses">Array of DNS servers to query.</param>
		/// <param name="mailGroupDelegate">A delegate to repsond to when the method completes.</param> 
		public static void GetMailGroupRecordsAsync( 
			string name, 
			int timeout, 
			string[] dnsIPAddresses, 
			MailGroupRecordDelegate mailGroupDelegate )
		{						
			// The query object carries the arguments to the worker thread, because ThreadStart
			// takes no parameters.
			MailGroupRecordQuery mgState = 
				new MailGroupRecordQuery(
				name,				
				timeout,
				dnsIPAddresses,
				mailGroupDelegate );

			System.Threading.Thread dnsThread = 
				new System.Threading.Thread( 
				new System.Threading.ThreadStart( mgState.Resolve ) );

			// Starts a foreground thread and returns immediately. The delegate runs on the worker
			// thread.
			dnsThread.Start();			
		}

	} //End class
} //End namespace
