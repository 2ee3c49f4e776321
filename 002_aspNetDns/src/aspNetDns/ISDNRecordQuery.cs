/*
 * Lets an ISDN record lookup be set up now and run later through Resolve, which forwards
 * ISDNRecord.GetISDNRecords' result to the delegate.
 */
using aspNetDns;
using aspNetDns.Records;


using System;




class ISDNRecordQuery
{
  private ISDNRecordDelegate m_Delegate;
  private string[] m_servers;
  private int m_timeout;
  private string m_Host;

  /// <summary>
  /// Any exception from the lookup or the delegate propagates to Resolve's caller.
  /// </summary>
  public void Resolve()
  {
    m_Delegate(ISDNRecord.GetISDNRecords(m_Host, m_servers, m_timeout));
  }

  public ISDNRecordQuery(string name, int timeout, string[] dnsIPAddresses, ISDNRecordDelegate iSDNRecordDelegate)
  {
    this.m_Host = name;
    this.m_timeout = timeout;
    this.m_servers = dnsIPAddresses;
    this.m_Delegate = iSDNRecordDelegate;
  }
}
