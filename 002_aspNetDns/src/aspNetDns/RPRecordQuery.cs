/*
 * Stores an RP lookup's parameters and delegate. Resolve runs RPRecord.GetRPRecords and delivers
 * the result to the delegate.
 */
using aspNetDns;
using aspNetDns.Records;


using System;




class RPRecordQuery
{
  private RPRecordDelegate m_Delegate;
  private string[] m_servers;
  private int m_timeout;
  private string m_Host;

  /// <summary>
  /// No input checks come before the lookup, unlike DnsQuery.GetDnsRecords.
  /// </summary>
  public void Resolve()
  {
    m_Delegate(RPRecord.GetRPRecords(m_Host, m_servers, m_timeout));
  }

  public RPRecordQuery(string name, int timeout, string[] dnsIPAddresses, RPRecordDelegate rPRecordDelegate)
  {
    this.m_Host = name;
    this.m_timeout = timeout;
    this.m_servers = dnsIPAddresses;
    this.m_Delegate = rPRecordDelegate;
  }
}
