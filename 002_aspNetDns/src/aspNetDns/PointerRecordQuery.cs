/*
 * Sets up a PTR lookup for later. Resolve calls PointerRecord.GetPointerRecords with the stored
 * host, servers and timeout and forwards the result.
 */
using aspNetDns;
using aspNetDns.Records;


using System;




class PointerRecordQuery
{
  private PointerRecordDelegate m_Delegate;
  private string[] m_servers;
  private int m_timeout;
  private string m_Host;

  /// <summary>
  /// The host string is passed as given, and no reverse-name conversion happens here.
  /// </summary>
  public void Resolve()
  {
    m_Delegate(PointerRecord.GetPointerRecords(m_Host, m_servers, m_timeout));
  }

  public PointerRecordQuery(string name, int timeout, string[] dnsIPAddresses, PointerRecordDelegate pointerDelegate)
  {
    this.m_Host = name;
    this.m_timeout = timeout;
    this.m_servers = dnsIPAddresses;
    this.m_Delegate = pointerDelegate;
  }
}
