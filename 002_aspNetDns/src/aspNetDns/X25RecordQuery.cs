/*
 * Holds an X25 lookup's inputs and delegate. Resolve calls X25Record.GetX25Records with them and
 * forwards the result.
 */
using aspNetDns;
using aspNetDns.Records;


using System;




class X25RecordQuery
{
  private X25RecordDelegate m_Delegate;
  private string[] m_servers;
  private int m_timeout;
  private string m_Host;

  /// <summary>
  /// Runs on the caller's thread, and the delegate receives exactly what the lookup returns.
  /// </summary>
  public void Resolve()
  {
    m_Delegate(X25Record.GetX25Records(m_Host, m_servers, m_timeout));
  }

  public X25RecordQuery(string name, int timeout, string[] dnsIPAddresses, X25RecordDelegate x25RecordDelegate)
  {
    this.m_Host = name;
    this.m_timeout = timeout;
    this.m_servers = dnsIPAddresses;
    this.m_Delegate = x25RecordDelegate;
  }
}
