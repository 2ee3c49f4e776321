/*
 * Holds the inputs for a NULL-type record lookup and, on Resolve, passes
 * NullRecord.GetNullRecords' result to the stored delegate.
 */
using aspNetDns;
using aspNetDns.Records;


using System;




class NullRecordQuery
{
  private NullRecordDelegate m_Delegate;
  private string[] m_servers;
  private int m_timeout;
  private string m_Host;

  /// <summary>
  /// Runs on the caller's thread and returns after the delegate does.
  /// </summary>
  public void Resolve()
  {
    m_Delegate(NullRecord.GetNullRecords(m_Host, m_servers, m_timeout));
  }

  public NullRecordQuery(string name, int timeout, string[] dnsIPAddresses, NullRecordDelegate nullDelegate)
  {
    this.m_Host = name;
    this.m_timeout = timeout;
    this.m_servers = dnsIPAddresses;
    this.m_Delegate = nullDelegate;
  }
}
