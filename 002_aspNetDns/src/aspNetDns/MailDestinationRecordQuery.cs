/*
 * Holds a mail-destination lookup's parameters and callback. Resolve runs
 * MailDestinationRecord.GetMailDestinationRecords and delivers the result to the callback.
 */
using aspNetDns;
using aspNetDns.Records;


using System;




class MailDestinationRecordQuery
{
  private MailDestinationRecordDelegate m_Delegate;
  private string[] m_servers;
  private int m_timeout;
  private string m_Host;

  /// <summary>
  /// Blocks the caller until the lookup returns, and the delegate runs on the same thread.
  /// </summary>
  public void Resolve()
  {
    m_Delegate(MailDestinationRecord.GetMailDestinationRecords(m_Host, m_servers, m_timeout));
  }

  public MailDestinationRecordQuery(string name, int timeout, string[] dnsIPAddresses, MailDestinationRecordDelegate mailBoxDestinationDelegate)
  {
    this.m_Host = name;
    this.m_timeout = timeout;
    this.m_servers = dnsIPAddresses;
    this.m_Delegate = mailBoxDestinationDelegate;
  }
}
