/*
 * Stores a mail-info lookup's host, servers, timeout and delegate. Resolve runs
 * MailInfoRecord.GetMailInfoRecords and passes the result on.
 */
using aspNetDns;
using aspNetDns.Records;


using System;




class MailInfoRecordQuery
{
  private MailInfoRecordDelegate m_Delegate;
  private string[] m_servers;
  private int m_timeout;
  private string m_Host;

  /// <summary>
  /// An exception from the lookup reaches Resolve's caller, and the delegate is then not invoked.
  /// </summary>
  public void Resolve()
  {
    m_Delegate(MailInfoRecord.GetMailInfoRecords(m_Host, m_servers, m_timeout));
  }

  public MailInfoRecordQuery(string name, int timeout, string[] dnsIPAddresses, MailInfoRecordDelegate mailInfoDelegate)
  {
    this.m_Host = name;
    this.m_timeout = timeout;
    this.m_servers = dnsIPAddresses;
    this.m_Delegate = mailInfoDelegate;
  }
}
