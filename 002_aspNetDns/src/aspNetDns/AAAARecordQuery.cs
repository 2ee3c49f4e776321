/*
 * Captures an AAAA lookup's host, servers, timeout and callback so that Resolve can run it later
 * and pass the records to that callback.
 */
using aspNetDns;
using aspNetDns.Records;









using System;




class AAAARecordQuery
{
  private AAAARecordDelegate m_Delegate;
  private string[] m_servers;
  private int m_timeout;
  private string m_Host;

  /// <summary>
  /// Runs synchronously. DnsQuery's null checks and its default for a non-positive timeout are not
  /// applied on this path.
  /// </summary>
  public void Resolve()
  {
    m_Delegate(AAAARecord.GetAAAARecords(m_Host, m_servers, m_timeout));
  }

  public AAAARecordQuery(string name, int timeout, string[] dnsIPAddresses, AAAARecordDelegate aAAARecordDelegate)
  {
    this.m_Host = name;
    this.m_timeout = timeout;
    this.m_servers = dnsIPAddresses;
    this.m_Delegate = aAAARecordDelegate;
  }
}
