/*
 * Defers an all-types lookup: the constructor keeps the host, servers, timeout and delegate, and
 * Resolve passes ALLRecord.GetALLRecord's result to that delegate.
 */
using aspNetDns;
using aspNetDns.Records;


using System;




class ALLRecordQuery
{
  private ALLRecordDelegate m_Delegate;
  private string[] m_servers;
  private int m_timeout;
  private string m_Host;

  /// <summary>
  /// The delegate gets the whole result object, not the ResourceRecord[] that DnsQuery builds from
  /// its RecordList.
  /// </summary>
  public void Resolve()
  {
    m_Delegate(ALLRecord.GetALLRecord(m_Host, m_servers, m_timeout));
  }

  public ALLRecordQuery(string name, int timeout, string[] dnsIPAddresses, ALLRecordDelegate allRecordDelegate)
  {
    this.m_Host = name;
    this.m_timeout = timeout;
    this.m_servers = dnsIPAddresses;
    this.m_Delegate = allRecordDelegate;
  }
}
