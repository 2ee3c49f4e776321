/*
 * Stores the inputs for an AFSDB lookup. Resolve later runs AFSDBRecord.GetAFSDBRecords with them
 * and hands the result to the stored delegate.
 */
using aspNetDns;
using aspNetDns.Records;


using System;




class AFSDBRecordQuery
{
  private AFSDBRecordDelegate m_Delegate;
  private string[] m_servers;
  private int m_timeout;
  private string m_Host;

  /// <summary>
  /// Each call repeats the lookup and invokes the delegate again on the calling thread.
  /// </summary>
  public void Resolve()
  {
    m_Delegate(AFSDBRecord.GetAFSDBRecords(m_Host, m_servers, m_timeout));
  }

  public AFSDBRecordQuery(string name, int timeout, string[] dnsIPAddresses, AFSDBRecordDelegate aFSDBRecordDelegate)
  {
    this.m_Host = name;
    this.m_timeout = timeout;
    this.m_servers = dnsIPAddresses;
    this.m_Delegate = aFSDBRecordDelegate;
  }
}
