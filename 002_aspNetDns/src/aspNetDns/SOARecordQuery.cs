/*
 * Keeps an SOA lookup ready. Resolve runs SOARecord.GetSOARecords with the stored host, servers
 * and timeout, then hands the result to the delegate.
 */
using aspNetDns;
using aspNetDns.Records;


using System;




class SOARecordQuery
{
  private SOARecordDelegate m_Delegate;
  private string[] m_servers;
  private int m_timeout;
  private string m_Host;

  /// <summary>
  /// A timeout of zero or less is not replaced with DnsQuery.DEFAULT_TIMEOUT here.
  /// </summary>
  public void Resolve()
  {
    m_Delegate(SOARecord.GetSOARecords(m_Host, m_servers, m_timeout));
  }

  public SOARecordQuery(string name, int timeout, string[] dnsIPAddresses, SOARecordDelegate soaDelegate)
  {
    this.m_Host = name;
    this.m_timeout = timeout;
    this.m_servers = dnsIPAddresses;
    this.m_Delegate = soaDelegate;
  }
}
