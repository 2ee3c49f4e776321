/*
 * Keeps a host-information lookup's host, servers, timeout and callback. Resolve runs
 * HostInformationRecord.GetHostInformationRecords and gives its result to the callback.
 */
using aspNetDns;
using aspNetDns.Records;


using System;




class HostInformationRecordQuery
{
  private HostInformationRecordDelegate m_Delegate;
  private string m_Host;
  private string[] m_servers;
  private int m_timeout;

  /// <summary>
  /// No null or empty-server check happens before the lookup, unlike DnsQuery.GetDnsRecords, which
  /// throws ArgumentNullException first.
  /// </summary>
  public void Resolve()
  {
    m_Delegate(HostInformationRecord.GetHostInformationRecords(m_Host, m_servers, m_timeout));
  }

  public HostInformationRecordQuery(string name, int timeout, string[] dnsIPAddresses, HostInformationRecordDelegate hostInfoRecordDelegate)
  {
    this.m_Host = name;
    this.m_timeout = timeout;
    this.m_servers = dnsIPAddresses;
    this.m_Delegate = hostInfoRecordDelegate;
  }
}
