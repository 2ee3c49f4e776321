using System;
using System.Collections;
namespace aspNetDns.Records
{
	/// <summary>
	/// Represents a DNS mail exchange record as defined in RFC 1035.
	/// </summary>
	[Serializable]
	[CLSCompliant( true )] 
	public class MailExchangeRecord: ResourceRecord
	{
		private string exchange;
		private int preference;


		/// <summary>
		/// A host name which specifies a host willing to act as a mail
		/// exchange for the owner name.
		/// </summary>
		public string Exchange
		{
			get
			{
				return this.exchange;
			}
		}		
	
		
		/// <summary>
		/// The preference given to this RR among others at the same owner.
		/// Lower values are preferred.
		/// </summary>
		public int Preference
		{
			get
			{
				return this.preference;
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
			// A null argument or an object of another type yields false rather than an exception.
			MailExchangeRecord mxRecord = obj as MailExchangeRecord;

			if( mxRecord == null )
			{
				return false;
			}

			// Exchange and preference must both match, in addition to the base record fields.
			return base.Equals( mxRecord ) &&
				ObjectEquality.AreEqual( this.exchange, mxRecord.Exchange ) &&
				ObjectEquality.AreEqual( this.preference, mxRecord.Preference );
		}


		/// <summary>
		/// If overloaded, Seves as a hash function;
		/// Otherwise returns the hash code of the DNS record to use in hashing algorithms and 
		/// data structures like a hash table.
		/// </summary>
		public override int GetHashCode() 
		{
			// XOR of both fields keeps equal records hashing equally. This throws if exchange is
			// null.
			return this.exchange.GetHashCode() ^ this.preference.GetHashCode();
		}


		/// <summary>
		/// Initializes an instance of this class.
		/// </summary>
		/// <param name="preference">The preference of this record amoung others at the same owner.</param>
		/// <param name="exchange">A host willing to act as a mail exchange for the owner name.</param>
		/// <param name="resourceRecord">A resource record to copy from.</param>
		public MailExchangeRecord( 
			int preference,
			string exchange,
			ResourceRecord resourceRecord ) : base( 
				resourceRecord.Name,
				resourceRecord.Data,
				resourceRecord.AnswerString,
				resourceRecord.TTL,
				resourceRecord.ResponseClass,
				DnsQueryType.MX )
		{
			this.exchange = exchange;
			this.preference = preference;
		}


		/// <summary>
		/// Initializes an instance of this class.
		/// </summary>
		/// <param name="answerString">The answer string.</param>
		/// <param name="resourceRecord">A resource record to copy from.</param>
		internal MailExchangeRecord( string answerString, ResourceRecord resourceRecord ) : base(
			resourceRecord.Name,
			resourceRecord.Data,
			resourceRecord.AnswerString,
			resourceRecord.TTL,
			resourceRecord.ResponseClass,
			DnsQueryType.MX )
		{									
			// Parses "preference<separator>exchange". For example, "10<separator>mail.host" gives
			// preference 10 and exchange "mail.host".
			string tempAnswerString = answerString;
			int offset = 0;
			// If no separator is found, preference stays 0 and the whole string becomes the
			// exchange.
			this.preference = 0;

			// The separator text comes from StringDecoder.Decode.
			offset = tempAnswerString.IndexOf( StringDecoder.Decode( "ᒕ" ) );

			if( offset > -1 )
			{				
				// int.Parse throws FormatException if the text before the separator is not an
				// integer, and OverflowException if it is out of the int range. Either error
				// aborts the whole lookup.
				this.preference = int.Parse( tempAnswerString.Substring( 0, offset ) );
				// Removing offset + 1 characters drops the separator as well, which assumes the
				// separator is a single character.
				tempAnswerString = tempAnswerString.Remove( 0, offset + 1 );
			}

			this.exchange = tempAnswerString;			
		}


		/// <summary>
		/// Finds Mail Exchange (MX) for the specified domain
		/// or host name by using recursion and the default timeout.
		/// </summary>
		/// <param name="name">Fully qualified domain or host name.</param>
		/// <returns>
		/// A collection of MX records.
		/// </returns> 
		public static MailExchangeRecord[] GetMailExchangeRecords( string name )
		{			
			// Default timeout, then default servers, then the array overload.
			return GetMailExchangeRecords( name, DnsQuery.DEFAULT_TIMEOUT );
		}


		/// <summary>
		/// Finds Mail Exchange (MX) for the specified domain
		/// or host name by using recursion and the specified
		/// timeout.
		/// </summary>
		/// <param name="name">Fully qualified domain or host name.</param>
		/// <param name="timeout">Timeout in miliseconds.</param>
		/// <returns>
		/// A collection of MX records.
		/// </returns> 
		public static MailExchangeRecord[] GetMailExchangeRecords( string name, int timeout )
		{							
			string[] dnsServers = DnsQuery.GetDefaultDnsServers();
			return GetMailExchangeRecords( name, dnsServers, timeout );
		}


		/// <summary>
		/// Finds Mail Exchange (MX) for the specified domain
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
		/// A collection of MX records.
		/// </returns> 
		public static MailExchangeRecord[] GetMailExchangeRecords( string name, string dnsIPAddresses )
		{		
			return GetMailExchangeRecords( name, dnsIPAddresses, DnsQuery.DEFAULT_TIMEOUT );
		}


		/// <summary>
		/// Finds Mail Exchange (MX) for the specified domain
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
		/// A collection of MX records.
		/// </returns> 
		public static MailExchangeRecord[] GetMailExchangeRecords( 
			string name, 
			string dnsIPAddresses,
			int timeout )
		{						
			// The comma-delimited string is split into an array here.
			return GetMailExchangeRecords( name, DnsQueryExecutor.SplitServerList( dnsIPAddresses ), timeout );
		}


		/// <summary>
		/// Finds Mail Exchange (MX) for the specified domain
		/// or host name by using recursion and the default timeout.
		/// </summary>
		/// <param name="name">Fully qualified domain or host name.</param>
		/// <param name="dnsIPAddresses">
		/// Array of DNS servers to query.
		/// </param>
		/// <returns>
		/// A collection of MX records.
		/// </returns> 
		public static MailExchangeRecord[] GetMailExchangeRecords( 
			string name, 
			string[] dnsIPAddresses )
		{		
			return GetMailExchangeRecords( name, dnsIPAddresses, DnsQuery.DEFAULT_TIMEOUT );
		}


		/// <summary>
		/// Finds Mail Exchange (MX) for the specified domain
		/// or host name by using recursion and the specified
		/// timeout.
		/// </summary>
		/// <param name="name">Fully qualified domain or host name.</param>
		/// <param name="dnsIPAddresses">
		/// Array of DNS servers to query.
		/// </param>
		/// <param name="timeout">Timeout in miliseconds.</param>
		/// <returns>
		/// A collection of MX records.
		/// </returns> 
		public static MailExchangeRecord[] GetMailExchangeRecords( 
			string name,
			string[] dnsIPAddresses, 
			int timeout )
		{					
			// Asks only for MX answers.
			ResourceRecord[] rrs = 
				DnsQueryExecutor.LookupRecords( 
				name, 
				DnsQueryType.MX, 
				timeout, 
				dnsIPAddresses );

			// A null result becomes an empty array, so callers always get an array.
			if( rrs == null )
			{
				return new MailExchangeRecord[0];
			}

			string answerString;
			ArrayList mx = new ArrayList();
			for( int i = 0; i < rrs.Length; i++ )
			{
				// Each answer string is parsed by the internal constructor into preference and
				// exchange. The records are not sorted by preference.
				answerString = rrs[i].AnswerString;
				mx.Add( 
					new MailExchangeRecord( answerString, rrs[i] ) );
			}			
			// The typed ToArray call is required for the cast to succeed.
			return (MailExchangeRecord[])mx.ToArray( typeof( MailExchangeRecord ) );			
		}


		/// <summary>
		/// Finds Mail Exchange (MX) for the specified domain
		/// or host name using the DNS and timeout settings desribed
		/// below.
		/// </summary>
		/// <param name="name">Fully qualified domain or host name.</param>
		/// <param name="mailExchangeDelegate">A delegate to repsond to when the method completes.</param> 
		public static void GetMailExchangeRecordsAsync( 
			string name,
			MailExchangeRecordDelegate mailExchangeDelegate )
		{	
			// The default servers are captured before the worker thread starts.
			string[] dnsServers = DnsQuery.GetDefaultDnsServers();
			GetMailExchangeRecordsAsync( 
				name, 
				DnsQuery.DEFAULT_TIMEOUT,
				dnsServers,
				mailExchangeDelegate );
		}

		
		/// <summary>
		/// Finds Mail Exchange (MX) for the specified domain
		/// or host name by using the specified DNS and timeout
		/// settings.
		/// </summary>
		/// <param name="name">Fully qualified domain or host name.</param>
		/// <param name="timeout">Timeout in miliseconds.</param>
		/// <param name="dnsIPAddresses">Array of DNS servers to query.</param>
		/// <param name="mailExchangeDelegate">A delegate to repsond to when the method completes.</param> 
		public static void GetMailExchangeRecordsAsync( 
			string name, 
			int timeout, 
			string[] dnsIPAddresses, 
			MailExchangeRecordDelegate mailExchangeDelegate )
		{						
			// The query object carries the arguments to the worker thread, because ThreadStart
			// takes no parameters.
			MailExchangeRecordQuery mxState = 
				new MailExchangeRecordQuery(
				name,				
				timeout,
				dnsIPAddresses,
				mailExchangeDelegate );

			System.Threading.Thread dnsThread = 
				new System.Threading.Thread( 
				new System.Threading.ThreadStart( mxState.Resolve ) );

			// Starts a foreground thread and returns immediately. The delegate is called on the
			// worker thread.
			dnsThread.Start();			
		}

	} //End class
} //End namespace
