using System;
using System.Collections;
namespace aspNetDns.Records
{
	/// <summary>
	/// Represents DNS records for Mail Box-related information.
	/// </summary>
	[Serializable]
	[CLSCompliant( true )] 
	public class MailBRecord: CompositeRecord
	{
		/// <summary>
		/// Initializes an instance of this class.
		/// </summary>
		/// <param name="compositeRecord">
		/// A composite record containing mail box-related records
		/// pertaining to a specified domain name.
		/// </param>
		public MailBRecord( CompositeRecord compositeRecord ) : base (
			compositeRecord.ARecords,
			compositeRecord.WKSRecords,
			compositeRecord.HINFORecords,
			compositeRecord.MINFORecords,
			compositeRecord.MXRecords,
			compositeRecord.TXTRecords,
			compositeRecord.RPRecords,
			compositeRecord.AFSDBRecords,
			compositeRecord.X25Records,
			compositeRecord.ISDNRecords,
			compositeRecord.RTRecords,
			compositeRecord.AAAARecords,
			compositeRecord.MBRecords,
			compositeRecord.MGRecords,
			compositeRecord.MRRecords,
			compositeRecord.SOARecords,
			compositeRecord.NSRecords,
			compositeRecord.CNAMERecords ){ }


		/// <summary>
		/// Finds Mail box (MAILB) information for the specified domain
		/// or host name by using recursion and the default timeout.
		/// </summary>
		/// <param name="name">Fully qualified domain or host name.</param>
		/// <returns>
		/// The mail box-related records for the specified	
		/// domain name.
		/// </returns>
		public static MailBRecord GetMailBRecord( string name )
		{			
			// Delegates to the timeout overload, which also chooses the default DNS servers, so
			// this call uses both defaults.
			return GetMailBRecord( name, DnsQuery.DEFAULT_TIMEOUT );
		}


		/// <summary>
		/// Finds Mail box (MAILB) information for the specified domain
		/// or host name by using recursion and the specified
		/// timeout.
		/// </summary>
		/// <param name="name">Fully qualified domain or host name.</param>
		/// <param name="timeout">Timeout in miliseconds.</param>
		/// <returns>
		/// The mail box-related records for the specified	
		/// domain name.
		/// </returns>
		public static MailBRecord GetMailBRecord( string name, int timeout )
		{							
			// The default servers are read on every call, so a change in system DNS settings shows
			// up in the next lookup.
			string[] dnsServers = DnsQuery.GetDefaultDnsServers();
			return GetMailBRecord( name, dnsServers, timeout );
		}


		/// <summary>
		/// Finds Mail box (MAILB) information for the specified domain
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
		/// The mail box-related records for the specified	
		/// domain name.
		/// </returns>
		public static MailBRecord GetMailBRecord( string name, string dnsIPAddresses )
		{		
			return GetMailBRecord( name, dnsIPAddresses, DnsQuery.DEFAULT_TIMEOUT );
		}


		/// <summary>
		/// Finds Mail box (MAILB) information for the specified domain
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
		/// The mail box-related records for the specified	
		/// domain name.
		/// </returns>
		public static MailBRecord GetMailBRecord( string name, string dnsIPAddresses, int timeout )
		{								
			// The comma-delimited list is split into an array here. Every string overload ends in
			// the array overload, so the query logic lives in one place.
			return GetMailBRecord( name, DnsQueryExecutor.SplitServerList( dnsIPAddresses ), timeout );
		}


		/// <summary>
		/// Finds Mail box (MAILB) information for the specified domain
		/// or host name by using recursion and the default timeout.
		/// </summary>
		/// <param name="name">Fully qualified domain or host name.</param>
		/// <param name="dnsIPAddresses">
		/// Array of DNS servers to query.
		/// </param>
		/// <returns>
		/// The mail box-related records for the specified	
		/// domain name.
		/// </returns>
		public static MailBRecord GetMailBRecord( string name, string[] dnsIPAddresses )
		{		
			return GetMailBRecord( name, dnsIPAddresses, DnsQuery.DEFAULT_TIMEOUT );
		}


		/// <summary>
		/// Finds Mail box (MAILB) information for the specified domain
		/// or host name by using recursion and the specified
		/// timeout.
		/// </summary>
		/// <param name="name">Fully qualified domain or host name.</param>
		/// <param name="dnsIPAddresses">
		/// Array of DNS servers to query.
		/// </param>
		/// <param name="timeout">Timeout in miliseconds.</param>
		/// <returns>
		/// The mail box-related records for the specified	
		/// domain name.
		/// </returns>
		public static MailBRecord GetMailBRecord( string name, string[] dnsIPAddresses, int timeout )
		{
			// A MAILB query can return records of many types, which is why the result is a
			// composite record rather than an array of one record type.
			ResourceRecord[] rrs = 
				DnsQueryExecutor.LookupRecords( 
				name, 
				DnsQueryType.MAILB, 
				timeout, 
				dnsIPAddresses );

			// With no answer, every list in the returned record is null, not empty. Callers must
			// check for null before counting or looping over any of the record lists.
			CompositeRecord compositeRecord = 
				new CompositeRecord( null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null );

			// A null result from the executor is the only case that yields the all-null record. A
			// non-null, zero-length result still gets empty lists.
			if( rrs == null )
			{
				return new MailBRecord( compositeRecord );
			}

			// Each record type gets its own fresh list so the dispatcher has somewhere to add each
			// answer. The placeholder built above is not used on this path.
			compositeRecord = 
				new CompositeRecord( new ArrayList(), new ArrayList(), new ArrayList(),
				new ArrayList(), new ArrayList(), new ArrayList(), new ArrayList(),
				new ArrayList(), new ArrayList(), new ArrayList(), new ArrayList(),
				new ArrayList(), new ArrayList(), new ArrayList(), new ArrayList(),
				new ArrayList(), new ArrayList(), new ArrayList() );

			MailBRecord mailBRecord = new MailBRecord( compositeRecord );

			for( int i = 0; i < rrs.Length; i++ )
			{
				// The dispatcher places each answer by its answer string into the matching list of
				// mailBRecord. Answers are added in the order the executor returned them.
				RecordDispatcher.AddRecord( rrs[i].AnswerString, mailBRecord, rrs[i] );
			}			
			return mailBRecord;			
		}


		/// <summary>
		/// Finds Mail box (MAILB) information for the specified domain
		/// or host name using the DNS and timeout settings desribed
		/// below.
		/// </summary>
		/// <param name="name">Fully qualified domain or host name.</param>
		/// <param name="mailBDelegate">A delegate to repsond to when the method completes.</param>
		public static void GetMailBRecordAsync( string name, MailBRecordDelegate mailBDelegate )
		{
			// The default servers are captured on the calling thread before the worker thread
			// starts, so later setting changes do not affect this lookup.
			string[] dnsServers = DnsQuery.GetDefaultDnsServers();
			GetMailBRecordAsync( name, DnsQuery.DEFAULT_TIMEOUT, dnsServers, mailBDelegate );
		}

		
		/// <summary>
		/// Finds Mail box (MAILB) information for the specified domain
		/// or host name by using the specified DNS and timeout
		/// settings.
		/// </summary>
		/// <param name="name">Fully qualified domain or host name.</param>
		/// <param name="timeout">Timeout in miliseconds.</param>
		/// <param name="dnsIPAddresses">Array of DNS servers to query.</param>
		/// <param name="mailBDelegate">A delegate to repsond to when the method completes.</param>
		public static void GetMailBRecordAsync( 
			string name, 
			int timeout, 
			string[] dnsIPAddresses, 
			MailBRecordDelegate mailBDelegate )
		{		
			// The query object carries the name, timeout, servers and callback to the worker
			// thread, because ThreadStart takes no arguments.
			MailBRecordQuery mbbState = 
				new MailBRecordQuery(
				name, 
				timeout,
				dnsIPAddresses,
				mailBDelegate );

			// One new thread per call, with no pooling. A new Thread is a foreground thread by
			// default, so an unfinished lookup keeps the process alive.
			System.Threading.Thread dnsThread = 
				new System.Threading.Thread( 
				new System.Threading.ThreadStart( mbbState.Resolve ) );

			// Returns at once without waiting. The callback runs on the worker thread, not on the
			// caller's thread, so any UI or request-bound work it does must be marshalled back.
			dnsThread.Start();			
		}

	} //End class
} //End namespace
