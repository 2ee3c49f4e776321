using System;
using System.Collections;
namespace aspNetDns.Records
{
	/// <summary>
	/// Represents DNS Mail box or mail list information as specified in RFC 1035.
	/// </summary>
	[Serializable]
	[CLSCompliant( true )] 
	public class MailInfoRecord: ResourceRecord
	{
		private string eMailBox;
		private string rMailBox;


		/// <summary>
		/// Mailbox that receives error messages related to the
		/// mail list or box.
		/// </summary>
		public string EMailBox
		{
			get
			{
				return this.eMailBox;
			}
		}
	
		
		/// <summary>
		/// Mailbox responsible for the mail list or box.
		/// </summary>
		public string RMailBox
		{
			get
			{
				return this.rMailBox;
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
			MailInfoRecord miRecord = obj as MailInfoRecord;

			if( miRecord == null )
			{
				return false;
			}

			// Both mailboxes must match, in addition to the base record fields.
			return base.Equals( miRecord ) &&
				ObjectEquality.AreEqual( this.eMailBox, miRecord.EMailBox ) &&
				ObjectEquality.AreEqual( this.rMailBox, miRecord.RMailBox );
		}


		/// <summary>
		/// If overloaded, Seves as a hash function;
		/// Otherwise returns the hash code of the DNS record to use in hashing algorithms and 
		/// data structures like a hash table.
		/// </summary>
		public override int GetHashCode() 
		{
			// XOR of both mailbox hashes stays consistent with Equals. This throws if either
			// mailbox is null.
			return this.eMailBox.GetHashCode() ^ this.rMailBox.GetHashCode();
		}


		/// <summary>
		/// Initializes an instance of this class.
		/// </summary>
		/// <param name="rmailBox">Mailbox responsible for the mail list or box.</param>
		/// <param name="emailBox">Mailbox that receives error messages for the mail list or box.</param>
		/// <param name="resourceRecord">A resource record to copy from.</param>
		public MailInfoRecord( 
			string rmailBox,
			string emailBox,
			ResourceRecord resourceRecord ) : base( 
				resourceRecord.Name,
				resourceRecord.Data,
				resourceRecord.AnswerString,
				resourceRecord.TTL,
				resourceRecord.ResponseClass,
				DnsQueryType.MINFO )
		{
			this.rMailBox = rmailBox;
			this.eMailBox = emailBox;
		}


		/// <summary>
		/// Initializes an instance of this class.
		/// </summary>
		/// <param name="answerString">The answer string.</param>
		/// <param name="resourceRecord">A resource record to copy from.</param>
		internal MailInfoRecord( string answerString, ResourceRecord resourceRecord ) : base(
			resourceRecord.Name,
			resourceRecord.Data,
			resourceRecord.AnswerString,
			resourceRecord.TTL,
			resourceRecord.ResponseClass,
			DnsQueryType.MINFO )
		{									
			// These defaults remain if the answer string contains no separator.
			this.rMailBox = StringDecoder.Decode( "" );
			this.eMailBox = StringDecoder.Decode( "" );

			string tempAnswerString = answerString;
			int offset = 0;			

			// Parses "rmailbox<separator>emailbox". For example, "a.host<separator>b.host" gives
			// RMailBox "a.host" and EMailBox "b.host".
			offset = tempAnswerString.IndexOf( StringDecoder.Decode( "ᒕ" ) );

			if( offset > -1 )
			{				
				this.rMailBox = tempAnswerString.Substring( 0, offset );
				// Removing offset + 1 characters drops the separator as well, which assumes the
				// separator is a single character. Everything after it, including any further
				// separators, becomes the error mailbox.
				tempAnswerString = tempAnswerString.Remove( 0, offset + 1 );
				this.eMailBox = tempAnswerString;
			}			
		}


		/// <summary>
		/// Finds Mail Informtion (MI) for the specified domain
		/// or host name by using recursion and the default timeout.
		/// </summary>
		/// <param name="name">Fully qualified domain or host name.</param>
		/// <returns>
		/// A collection of MI records.
		/// </returns> 
		public static MailInfoRecord[] GetMailInfoRecords( string name )
		{			
			// Default timeout, then default servers, then the array overload.
			return GetMailInfoRecords( name, DnsQuery.DEFAULT_TIMEOUT );
		}


		/// <summary>
		/// Finds Mail Informtion (MI) for the specified domain
		/// or host name by using recursion and the specified
		/// timeout.
		/// </summary>
		/// <param name="name">Fully qualified domain or host name.</param>
		/// <param name="timeout">Timeout in miliseconds.</param>
		/// <returns>
		/// A collection of MI records.
		/// </returns> 
		public static MailInfoRecord[] GetMailInfoRecords( string name, int timeout )
		{							
			string[] dnsServers = DnsQuery.GetDefaultDnsServers();
			return GetMailInfoRecords( name, dnsServers, timeout );
		}


		/// <summary>
		/// Finds Mail Informtion (MI) for the specified domain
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
		/// A collection of MI records.
		/// </returns> 
		public static MailInfoRecord[] GetMailInfoRecords( string name, string dnsIPAddresses )
		{		
			return GetMailInfoRecords( name, dnsIPAddresses, DnsQuery.DEFAULT_TIMEOUT );
		}


		/// <summary>
		/// Finds Mail Informtion (MI) for the specified domain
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
		/// A collection of MI records.
		/// </returns> 
		public static MailInfoRecord[] GetMailInfoRecords( 
			string name, 
			string dnsIPAddresses,
			int timeout )
		{						
			// The comma-delimited string is split into an array here.
			return GetMailInfoRecords( name, DnsQueryExecutor.SplitServerList( dnsIPAddresses ), timeout );
		}


		/// <summary>
		/// Finds Mail Informtion (MI) for the specified domain
		/// or host name by using recursion and the default timeout.
		/// </summary>
		/// <param name="name">Fully qualified domain or host name.</param>
		/// <param name="dnsIPAddresses">
		/// Array of DNS servers to query.
		/// </param>
		/// <returns>
		/// A collection of MI records.
		/// </returns> 
		public static MailInfoRecord[] GetMailInfoRecords( 
			string name, 
			string[] dnsIPAddresses )
		{		
			return GetMailInfoRecords( name, dnsIPAddresses, DnsQuery.DEFAULT_TIMEOUT );
		}


		/// <summary>
		/// Finds Mail Informtion (MI) for the specified domain
		/// or host name by using recursion and the specified
		/// timeout.
		/// </summary>
		/// <param name="name">Fully qualified domain or host name.</param>
		/// <param name="dnsIPAddresses">
		/// Array of DNS servers to query.
		/// </param>
		/// <param name="timeout">Timeout in miliseconds.</param>
		/// <returns>
		/// A collection of MI records.
		/// </returns> 
		public static MailInfoRecord[] GetMailInfoRecords( 
			string name,
			string[] dnsIPAddresses, 
			int timeout )
		{					
			// Asks only for MINFO answers.
			ResourceRecord[] rrs = 
				DnsQueryExecutor.LookupRecords( 
				name, 
				DnsQueryType.MINFO, 
				timeout, 
				dnsIPAddresses );

			// A null result becomes an empty array, never null.
			if( rrs == null )
			{
				return new MailInfoRecord[0];
			}

			string answerString;
			ArrayList mi = new ArrayList();
			for( int i = 0; i < rrs.Length; i++ )
			{
				// Each answer string is split into the two mailboxes by the internal constructor.
				answerString = rrs[i].AnswerString;
				mi.Add( 
					new MailInfoRecord( answerString, rrs[i] ) );
			}			
			// The typed ToArray call makes the cast valid.
			return (MailInfoRecord[])mi.ToArray( typeof( MailInfoRecord ) );			
		}


		/// <summary>
		/// Finds Mail Informtion (MI) for the specified domain
		/// or host name using the DNS and timeout settings desribed
		/// below.
		/// </summary>
		/// <param name="name">Fully qualified domain or host name.</param>
		/// <param name="mailInfoDelegate">A delegate to repsond to when the method completes.</param> 
		public static void GetMailInfoRecordsAsync( 
			string name,
			MailInfoRecordDelegate mailInfoDelegate )
		{	
			// The default servers are read on the calling thread.
			string[] dnsServers = DnsQuery.GetDefaultDnsServers();
			GetMailInfoRecordsAsync( 
				name, 
				DnsQuery.DEFAULT_TIMEOUT,
				dnsServers,
				mailInfoDelegate );
		}

		
		/// <summary>
		/// Finds Mail Information (MI) for the specified domain
		/// or host name by using the specified DNS and timeout
		/// settings.
		/// </summary>
		/// <param name="name">Fully qualified domain or host name.</param>
		/// <param name="timeout">Timeout in miliseconds.</param>
		/// <param name="dnsIPAddresses">Array of DNS servers to query.</param>
		/// <param name="mailInfoDelegate">A delegate to repsond to when the method completes.</param> 
		public static void GetMailInfoRecordsAsync( 
			string name, 
			int timeout, 
			string[] dnsIPAddresses, 
			MailInfoRecordDelegate mailInfoDelegate )
		{						
			// The query object carries the arguments to the worker thread, because ThreadStart
			// takes no parameters.
			MailInfoRecordQuery miState = 
				new MailInfoRecordQuery(
				name,				
				timeout,
				dnsIPAddresses,
				mailInfoDelegate );

			System.Threading.Thread dnsThread = 
				new System.Threading.Thread( 
				new System.Threading.ThreadStart( miState.Resolve ) );

			// Starts a foreground thread and returns immediately. The delegate runs on the worker
			// thread.
			dnsThread.Start();			
		}

	} //End class
} //End namespace
