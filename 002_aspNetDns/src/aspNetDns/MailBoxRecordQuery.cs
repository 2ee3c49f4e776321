/*
 * Stores the inputs for a mailbox record lookup. Resolve performs it with
 * MailBoxRecord.GetMailBoxRecords and hands the records to the delegate.
 */
using aspNetDns;
using aspNetDns.Records;


using System;




class MailBoxRecordQuery
{
  private MailBoxRecordDelegate m_Delegate;
  private string[] m_servers;
  private int m_timeout;
  private string m_Host;

  /// <summary>
  /// The delegate is invoked directly, so a null delegate makes Resolve throw
  /// NullReferenceException.
  /// </summary>
  public void Resolve()
  {
    m_Delegate(MailBoxRecord.GetMailBoxRecords(m_Host, m_servers, m_timeout));
  }

  public MailBoxRecordQuery(string name, int timeout, string[] dnsIPAddresses, MailBoxRecordDelegate mailBoxRecordDelegate)
  {
    this.m_Host = name;
    this.m_timeout = timeout;
    this.m_servers = dnsIPAddresses;
    this.m_Delegate = mailBoxRecordDelegate;
  }
}
