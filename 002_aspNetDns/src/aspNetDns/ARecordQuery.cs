/*
 * Wraps an A record lookup so it can run later: Resolve calls AddressRecord.GetAddressRecords with
 * the stored values and forwards the result.
 */
using aspNetDns;
using aspNetDns.Records;


using System;




class ARecordQuery
{
  private ARecordDelegate m_Delegate;
  private string[] m_servers;
  private int m_timeout;
  private string m_Host;

  public void Resolve()
  {
    m_Delegate(AddressRecord.GetAddressRecords(m_Host, m_servers, m_timeout));
  }

  /// <summary>
  /// The server array reference is kept as given, so later changes to that array affect what
  /// Resolve queries.
  /// </summary>
  public ARecordQuery(string name, int timeout, string[] dnsIPAddresses, ARecordDelegate aRecordDelegate)
  {
    this.m_Host = name;
    this.m_timeout = timeout;
    this.m_servers = dnsIPAddresses;
    this.m_Delegate = aRecordDelegate;
  }


}
