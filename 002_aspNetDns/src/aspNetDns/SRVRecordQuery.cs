/*
 * Packages an SRV lookup: the constructor stores its inputs, and Resolve forwards
 * SRVRecord.GetSRVRecords' result to the stored delegate.
 */
using aspNetDns;
using aspNetDns.Records;


using System;




class SRVRecordQuery
{
  private SRVRecordDelegate m_Delegate;
  private string[] m_servers;
  private int m_timeout;
  private string m_Host;

  /// <summary>
  /// If the lookup throws, the exception reaches the caller and the delegate is skipped.
  /// </summary>
  public void Resolve()
  {
    m_Delegate(SRVRecord.GetSRVRecords(m_Host, m_servers, m_timeout));
  }

  public SRVRecordQuery(string name, int timeout, string[] dnsIPAddresses, SRVRecordDelegate sRVRecordDelegate)
  {
    this.m_Host = name;
    this.m_timeout = timeout;
    this.m_servers = dnsIPAddresses;
    this.m_Delegate = sRVRecordDelegate;
  }
}
