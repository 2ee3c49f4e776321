/*
 * Keeps a mail-group lookup ready to run. Resolve calls MailGroupRecord.GetMailGroupRecords and
 * sends its result to the stored delegate.
 */
using aspNetDns;
using aspNetDns.Records;


using System;




class MailGroupRecordQuery
{
  private MailGroupRecordDelegate m_Delegate;
  private string[] m_servers;
  private int m_timeout;
  private string m_Host;

  public void Resolve()
  {
    m_Delegate(MailGroupRecord.GetMailGroupRecords(m_Host, m_servers, m_timeout));
  }

  /// <summary>
  /// The array is stored by reference, so edits the caller makes before Resolve change the servers
  /// that are queried.
  /// </summary>
  public MailGroupRecordQuery(string name, int timeout, string[] dnsIPAddresses, MailGroupRecordDelegate mailGroupDelegate)
  {
    this.m_Host = name;
    this.m_timeout = timeout;
    this.m_servers = dnsIPAddresses;
    this.m_Delegate = mailGroupDelegate;
  }
}
