/*
 * Prepares an MX lookup: the constructor records the host, timeout, servers and delegate, and
 * Resolve feeds MailExchangeRecord.GetMailExchangeRecords' result to the delegate.
 */
using aspNetDns;
using aspNetDns.Records;


using System;




class MailExchangeRecordQuery
{
  private MailExchangeRecordDelegate m_Delegate;
  private string[] m_servers;
  private int m_timeout;
  private string m_Host;

  /// <summary>
  /// The fields are never changed after construction, so repeated calls repeat the same query.
  /// </summary>
  public void Resolve()
  {
    m_Delegate(MailExchangeRecord.GetMailExchangeRecords(m_Host, m_servers, m_timeout));
  }

  public MailExchangeRecordQuery(string name, int timeout, string[] dnsIPAddresses, MailExchangeRecordDelegate mailExchangeDelegate)
  {
    this.m_Host = name;
    this.m_timeout = timeout;
    this.m_servers = dnsIPAddresses;
    this.m_Delegate = mailExchangeDelegate;
  }
}
