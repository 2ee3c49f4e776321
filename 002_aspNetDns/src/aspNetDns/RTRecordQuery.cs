/*
 * Defers an RT lookup: Resolve calls RTRecord.GetRTRecords with the constructor's values and
 * passes what it returns to the delegate.
 */
using aspNetDns;
using aspNetDns.Records;


using System;




class RTRecordQuery
{
  private RTRecordDelegate m_Delegate;
  private string[] m_servers;
  private int m_timeout;
  private string m_Host;

  /// <summary>
  /// Each call repeats the lookup and invokes the delegate again.
  /// </summary>
  public void Resolve()
  {
    m_Delegate(RTRecord.GetRTRecords(m_Host, m_servers, m_timeout));
  }

  public RTRecordQuery(string name, int timeout, string[] dnsIPAddresses, RTRecordDelegate rTRecordDelegate)
  {
    this.m_Host = name;
    this.m_timeout = timeout;
    this.m_servers = dnsIPAddresses;
    this.m_Delegate = rTRecordDelegate;
  }
}
