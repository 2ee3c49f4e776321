/*
 * Defers a MAILB lookup and passes MailBRecord.GetMailBRecord's result object to the stored
 * delegate when Resolve is called.
 */
using aspNetDns;
using aspNetDns.Records;


using System;




class MailBRecordQuery
{
  private MailBRecordDelegate m_Delegate;
  private string[] m_servers;
  private int m_timeout;
  private string m_Host;

  /// <summary>
  /// Unlike DnsQuery, this does not turn the RecordList into a ResourceRecord[]; the delegate
  /// receives the object itself.
  /// </summary>
  public void Resolve()
  {
    m_Delegate(MailBRecord.GetMailBRecord(m_Host, m_servers, m_timeout));
  }

  public MailBRecordQuery(string name, int timeout, string[] dnsIPAddresses, MailBRecordDelegate mailBRecordDelegate)
  {
    this.m_Host = name;
    this.m_timeout = timeout;
    this.m_servers = dnsIPAddresses;
    this.m_Delegate = mailBRecordDelegate;
  }
}
