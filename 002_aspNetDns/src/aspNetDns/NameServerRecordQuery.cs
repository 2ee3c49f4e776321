/*
 * Defers an NS lookup. Resolve queries through NameServerRecord.GetNameServerRecords using the
 * constructor's values and hands the records to the delegate.
 */
using aspNetDns;
using aspNetDns.Records;


using System;




class NameServerRecordQuery
{
  private NameServerRecordDelegate m_Delegate;
  private string[] m_servers;
  private int m_timeout;
  private string m_Host;

  /// <summary>
  /// Resolve returns nothing, so the delegate is the only way the records leave this class.
  /// </summary>
  public void Resolve()
  {
    m_Delegate(NameServerRecord.GetNameServerRecords(m_Host, m_servers, m_timeout));
  }

  public NameServerRecordQuery(string name, int timeout, string[] dnsIPAddresses, NameServerRecordDelegate nameServerDelegate)
  {
    this.m_Host = name;
    this.m_timeout = timeout;
    this.m_servers = dnsIPAddresses;
    this.m_Delegate = nameServerDelegate;
  }
}
