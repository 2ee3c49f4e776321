/*
 * Declares callback signatures across four namespaces: sender-and-arguments event handlers for
 * whois results, ping sends and receipts, and packet-log entries, plus one delegate per DNS record
 * kind that is handed the parsed records.
 */
namespace aspNetWhois {
	using System;
	using System.Net.Sockets;

	/// <summary>
	/// Whois.Query raises this only when a handler is attached, passing the server, the domain name
	/// and the full response text. If SynchronizingObject is set, the call is queued through
	/// BeginInvoke, so the handler may run after Query has returned.
	/// </summary>
	[CLSCompliant(true)]
	[Serializable]
	public delegate void QueryEventHandler(object sender, QueryEventArgs e);
}

namespace aspNetPing {
	using System;
	using System.Net.Sockets;

	[CLSCompliant(true)]
	[Serializable]
	public delegate void ReceivedEventHandler(object sender, ReceivedEventArgs e);
	
	[CLSCompliant(true)]
	[Serializable]
	public delegate void BeforeSendEventHandler(object sender, BeforeSendEventArgs e);
}

namespace aspNetDns {
	using System;
	using System.Net.Sockets;

	/// <summary>
	/// Address records arrive as an array, so a single callback can receive several records of the
	/// same type.
	/// </summary>
	[CLSCompliant(true)]
	[Serializable]
	public delegate void ARecordDelegate(aspNetDns.Records.AddressRecord[] addressRecord);
	
	/// <summary>
	/// PacketLog raises this after each written entry with the same text it stores in LastEntry,
	/// which on the first entry includes the one-time log header. Dispatch follows the same
	/// SynchronizingObject rule as the whois event.
	/// </summary>
	[CLSCompliant(true)]
	[Serializable]
	public delegate void WriteLogEntryEventHandler(Object sender, WriteLogEntryEventArgs e);
}

namespace aspNetDns {
	using System;
	using System.Net.Sockets;

	[CLSCompliant(true)]
	[Serializable]
	public delegate void AAAARecordDelegate(aspNetDns.Records.AAAARecord[] aaaaRecord);
	
	[CLSCompliant(true)]
	[Serializable]
	public delegate void AFSDBRecordDelegate(aspNetDns.Records.AFSDBRecord[] afsdbRecord);
	
	/// <summary>
	/// This delegate and MailBRecordDelegate take one record object instead of an array, unlike
	/// every other record delegate here.
	/// </summary>
	[CLSCompliant(true)]
	[Serializable]
	public delegate void ALLRecordDelegate(aspNetDns.Records.ALLRecord allRecord);

	[CLSCompliant(true)]
	[Serializable]
	public delegate void CanonicalNameRecordDelegate(aspNetDns.Records.CanonicalNameRecord[] canonicalNameRecord);

	[CLSCompliant(true)]
	[Serializable]
	public delegate void HostInformationRecordDelegate(aspNetDns.Records.HostInformationRecord[] hostInformationRecord);

	[CLSCompliant(true)]
	[Serializable]
	public delegate void ISDNRecordDelegate(aspNetDns.Records.ISDNRecord[] isdnRecord);

	[CLSCompliant(true)]
	[Serializable]
	public delegate void MailBRecordDelegate(aspNetDns.Records.MailBRecord mailbRecord);
	
	[CLSCompliant(true)]
	[Serializable]
	public delegate void MailExchangeRecordDelegate(aspNetDns.Records.MailExchangeRecord[] mailExchangeRecord);

	[CLSCompliant(true)]
	[Serializable]
	public delegate void MailForwarderRecordDelegate(aspNetDns.Records.MailForwarderRecord[] mailForwarderRecord);

	[CLSCompliant(true)]
	[Serializable]
	public delegate void MailGroupRecordDelegate(aspNetDns.Records.MailGroupRecord[] mailGroupRecord);

	[CLSCompliant(true)]
	[Serializable]
	public delegate void MailInfoRecordDelegate(aspNetDns.Records.MailInfoRecord[] mailInfoRecord);

	[CLSCompliant(true)]
	[Serializable]
	public delegate void NameServerRecordDelegate(aspNetDns.Records.NameServerRecord[] nameServerRecord);

	[CLSCompliant(true)]
	[Serializable]
	public delegate void NullRecordDelegate(aspNetDns.Records.NullRecord[] nullRecord);

	[CLSCompliant(true)]
	[Serializable]
	public delegate void PointerRecordDelegate(aspNetDns.Records.PointerRecord[] pointerRecord);
	
	[CLSCompliant(true)]
	[Serializable]
	public delegate void RPRecordDelegate(aspNetDns.Records.RPRecord[] rpRecord);

	[CLSCompliant(true)]
	[Serializable]
	public delegate void RTRecordDelegate(aspNetDns.Records.RTRecord[] rtRecord);

	[CLSCompliant(true)]
	[Serializable]
	public delegate void SOARecordDelegate(aspNetDns.Records.SOARecord[] soaRecord);

	[CLSCompliant(true)]
	[Serializable]
	public delegate void SRVRecordDelegate(aspNetDns.Records.SRVRecord[] srvRecord);

	[CLSCompliant(true)]
	[Serializable]
	public delegate void TextRecordDelegate(aspNetDns.Records.TextRecord[] textRecord);

	/// <summary>
	/// Named after the WKS query type, value 11, but its parameter type is WellKnownServicesRecord.
	/// </summary>
	[CLSCompliant(true)]
	[Serializable]
	public delegate void WKSRecordDelegate(aspNetDns.Records.WellKnownServicesRecord[] wksRecord);

	[CLSCompliant(true)]
	[Serializable]
	public delegate void X25RecordDelegate(aspNetDns.Records.X25Record[] x25Record);
}
