/*
 * Sets up a mailbox-rename lookup for later. Resolve calls
 * MailBoxRenameRecord.GetMailBoxRenameRecords with the stored host, servers and timeout and passes
 * on the result.
 */
using aspNetDns;
using aspNetDns.Records;


using System;




class MailBoxRenameRecordQuery
{
  private MailBoxRenameRecordDelegate m_Delegate;
  private string[] m_servers;
  private int m_timeout;
  private string m_Host;

  public void Resolve()
  {
    m_Delegate(MailBoxRenameRecord.GetMailBoxRenameRecords(m_Host, m_servers, m_timeout));
  }

  /// <summary>
  /// Arguments are stored without checks, and whatever they hold reaches the lookup when Resolve
  /// runs.
  /// </summary>
  public MailBoxRenameRecordQuery(string name, int timeout, string[] dnsIPAddresses, MailBoxRenameRecordDelegate mailBoxRenameRecordDelegate)
  {
    this.m_Host = name;
    this.m_timeout = timeout;
    this.m_servers = dnsIPAddresses;
    this.m_Delegate = mailBoxRenameRecordDelegate;
  }
}
