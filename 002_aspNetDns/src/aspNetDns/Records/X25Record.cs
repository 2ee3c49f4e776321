/*
 * Turns X25 lookups into X25Record objects whose single value is the answer text, with a trailing
 * copy of the record name cut off in some cases. The synchronous overloads supply the default
 * timeout and servers and end in the string-array overload, which builds one record per
 * LookupRecords answer. The async overloads start an X25RecordQuery's Resolve on a new thread with
 * the caller's delegate.
 */
using System;
using System.Collections;
using System.Threading;

namespace aspNetDns.Records
{
	/// <summary>
	/// Keeps one address string per answer. Its parsing constructor is public and does the same
	/// trailing-name trim as TextRecord.
	/// </summary>
	[Serializable]
	[CLSCompliant(true)]
	public class X25Record :ResourceRecord
	{
		#region Private Fields
		private string psdnAddress;
		#endregion Private Fields
	
		#region Public  Properties
 
		public string PsdnAddress
		{
			get {return psdnAddress;}
		}
		#endregion Public  Properties		

		#region Public Methods
		/// <summary>
		/// Matches when the base record fields and the address string match. Null, or any other
		/// type, gives false.
		/// </summary>
		public override bool Equals(object obj)
		{
			X25Record x25Record = obj as X25Record;
 
			if (x25Record == null)
				return false;
 
			return base.Equals(x25Record) &&
				ObjectEquality.AreEqual(this.psdnAddress,x25Record.PsdnAddress);
		}
 
		/// <summary>
		/// Hashes only the address string, so records that are equal under Equals hash alike.
		/// </summary>
		public override int GetHashCode()
			{
				return this.psdnAddress.GetHashCode();
			}
		#endregion Public Methods

		#region Constructor

		/// <summary>
		/// The base receives rr.AnswerString as is, so only PsdnAddress reflects the trimming
		/// below.
		/// </summary>
		public X25Record(string answerString, ResourceRecord rr):base ( rr.Name, rr.Data, rr.AnswerString, rr.TTL, rr.ResponseClass , DnsQueryType.X25)
		{
			string local			= answerString ;
			int quotesIndex			= answerString.IndexOf("\"");

			// An answer no longer than the record name is kept whole.
			if((quotesIndex>-1) && (local.Length>rr.Name.Length) && (local.Substring(local.Length-rr.Name.Length) == rr.Name))
			{
				// Trimming needs a quote in the answer and an answer that ends with the record
				// name. It removes the name and the one character before it, whatever that
				// character is. For example, with name "x.example" (9 characters), "\"311\"
				// x.example" (15 characters) keeps its first 5 characters, "\"311\"".
				answerString	= local.Substring(0, local.Length-rr.Name.Length-1);
			}

			this.psdnAddress = answerString;
		}
		#endregion Constructor
		
		#region Public Static Methods

		public static X25Record[] GetX25Records(string name )
		{
			return GetX25Records(name,DnsQuery.DEFAULT_TIMEOUT );
		}


		/// <summary>
		/// Uses DnsQuery.GetDefaultDnsServers when no server is given.
		/// </summary>
		public static X25Record[] GetX25Records(string name,int timeout )
		{
			string[] dnsIPAddresses;
			dnsIPAddresses = DnsQuery.GetDefaultDnsServers();
 
			return GetX25Records ( name , dnsIPAddresses , timeout );
		}


		public static X25Record[] GetX25Records(string name,string dnsIPAddresses )
		{
			return GetX25Records(name,dnsIPAddresses,DnsQuery.DEFAULT_TIMEOUT );
		}


		/// <summary>
		/// Splits the server string with DnsQueryExecutor.SplitServerList before using the array
		/// overload.
		/// </summary>
		public static X25Record[] GetX25Records(string name,string dnsIPAddresses ,int timeout )
		{
			return GetX25Records(name , DnsQueryExecutor.SplitServerList(dnsIPAddresses) , timeout);
		}


		public static X25Record[] GetX25Records(string name,string[] dnsIPAddresses  )
		{
			return GetX25Records(name,dnsIPAddresses,DnsQuery.DEFAULT_TIMEOUT );
		}


		/// <summary>
		/// All synchronous overloads end here. A null lookup result gives an empty array. Otherwise
		/// each answer, in order, becomes one X25Record.
		/// </summary>
		public static X25Record[] GetX25Records(string name,string[] dnsIPAddresses ,int timeout )
		{
			ResourceRecord[] rrs	=	DnsQueryExecutor.LookupRecords(name,DnsQueryType.X25,timeout,dnsIPAddresses);
			if(rrs==null)
			{
				return new X25Record[] {};
			}

			ArrayList final	=	new ArrayList();

			for(int i=0; i<rrs.Length ;i++)
			{
				string strAnswer=	rrs[i].AnswerString;
				final.Add(new X25Record(strAnswer,rrs[i]));
			}
			return (X25Record[]) final.ToArray( typeof(X25Record) );
		}
		

		public static void GetX25RecordsAsync(string name,X25RecordDelegate x25Delegate)
		{
			string[] dnsIPAddresses;
			dnsIPAddresses = DnsQuery.GetDefaultDnsServers();
			GetX25RecordsAsync(name,DnsQuery.DEFAULT_TIMEOUT,dnsIPAddresses,x25Delegate);				
		}


		/// <summary>
		/// Returns once the thread running X25RecordQuery.Resolve has started. The lookup and the
		/// delegate call are left to that object.
		/// </summary>
		public static void GetX25RecordsAsync(string name ,int timeout ,string[] dnsIPAddresses ,X25RecordDelegate x25Delegate )
		{
			X25RecordQuery info = new X25RecordQuery(name, timeout, dnsIPAddresses, x25Delegate);
			Thread thread = new Thread(new ThreadStart( info.Resolve));
			thread.Start(); 
		}
		#endregion Public Methods
		
	}
}
