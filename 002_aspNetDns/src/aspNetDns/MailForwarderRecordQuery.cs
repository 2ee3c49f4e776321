/*
 * Defers a mail-forwarder lookup. Resolve runs MailForwarderRecord.GetMailForwarderRecords with
 * the stored values and passes what it returns to the delegate.
 */
using aspNetDns;
using aspNetDns.Records;


using System;




class MailForwarderRecordQuery
{
  private MailForwarderRecordDelegate m_Delegate;
  private string[] m_servers;
  private int m_timeout;
  private string m_Host;

  /// <summary>
  /// The timeout reaches the lookup as given, without DnsQuery's fallback to DEFAULT_TIMEOUT for
  /// zero or negative values.
  /// </summary>
  public void Resolve()
  {
    m_Delegate(MailForwarderRecord.GetMailForwarderRecords(m_Host, m_servers, m_timeout));
  }

  public MailForwarderRecordQuery(string name, int timeout, string[] dnsIPAddresses, MailForwarderRecordDelegate mailForwarderDelegate)
  {
    this.m_Host = name;
    this.m_timeout = timeout;
    this.m_servers = dnsIPAddresses;
    this.m_Delegate = mailForwarderDelegate;
  }
}
