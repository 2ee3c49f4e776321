/*
 * Packages a CNAME lookup: fields set once by the constructor feed
 * CanonicalNameRecord.GetCanonicalNameRecords inside Resolve, and its result goes straight to the
 * stored delegate.
 */
using aspNetDns;
using aspNetDns.Records;


using System;




class CanonicalNameRecordQuery
{
  private CanonicalNameRecordDelegate m_Delegate;
  private string[] m_servers;
  private int m_timeout;
  private string m_Host;

  /// <summary>
  /// A timeout of zero or less is passed through unchanged. DnsQuery.GetDnsRecords would swap in
  /// DEFAULT_TIMEOUT, but this path does not.
  /// </summary>
  public void Resolve()
  {
    m_Delegate(CanonicalNameRecord.GetCanonicalNameRecords(m_Host, m_servers, m_timeout));
  }

  public CanonicalNameRecordQuery(string name, int timeout, string[] dnsIPAddresses, CanonicalNameRecordDelegate canonicalNameRecordDelegate)
  {
    this.m_Host = name;
    this.m_timeout = timeout;
    this.m_servers = dnsIPAddresses;
    this.m_Delegate = canonicalNameRecordDelegate;
  }
}
