/*
 * Defers a well-known-services lookup. Resolve calls
 * WellKnownServicesRecord.GetWellKnownServicesRecords and hands its result to a delegate of type
 * WKSRecordDelegate.
 */
using aspNetDns;
using aspNetDns.Records;


using System;




class WellKnownServicesRecordQuery
{
  private WKSRecordDelegate m_Delegate;
  private string[] m_servers;
  private int m_timeout;
  private string m_Host;

  /// <summary>
  /// No validation or timeout defaulting happens before the lookup, unlike in
  /// DnsQuery.GetDnsRecords.
  /// </summary>
  public void Resolve()
  {
    m_Delegate(WellKnownServicesRecord.GetWellKnownServicesRecords(m_Host, m_servers, m_timeout));
  }

  public WellKnownServicesRecordQuery(string name, int timeout, string[] dnsIPAddresses, WKSRecordDelegate wksDelegate)
  {
    this.m_Host = name;
    this.m_timeout = timeout;
    this.m_servers = dnsIPAddresses;
    this.m_Delegate = wksDelegate;
  }
}
