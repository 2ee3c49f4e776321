using System;
using System.Net;
using System.Net.Sockets;
using System.Data;
using Microsoft.Win32;
using aspNetDns.Records;
using System.Reflection;




namespace aspNetDns
{
  /// <summary>
  /// Entry point for record lookups. Each instance holds a host name, a list of DNS servers and a
  /// timeout, which the shorter GetDnsRecords overloads fall back on.
  /// </summary>
  public class DnsQuery
  {
    #region public static variables
    /// <summary>
    /// Used by GetDnsRecords whenever the timeout it receives is zero or negative. It is public and
    /// mutable, so changing it affects every later call in the process.
    /// </summary>
    public static int DEFAULT_TIMEOUT = 10000;
    #endregion

    #region private variables
    private string[] m_DnsServers;
    private string m_HostName;
    /// <summary>
    /// Starts at the same value as DEFAULT_TIMEOUT but is a separate copy, so later changes to
    /// DEFAULT_TIMEOUT do not reach instances already created.
    /// </summary>
    private int m_TimeOut = 10000; // Default timeout is 10 seconds
    #endregion

    #region public properties
    public string[] DnsServers
    {
      get { return m_DnsServers; }
      set { m_DnsServers = value; }
    }

    public string HostName
    {
      get { return m_HostName; }
      set { m_HostName = value; }
    }

    public int TimeOut
    {
      get { return m_TimeOut; }
      set { m_TimeOut = value; }
    }
    #endregion

    #region constructors
    /// <summary>
    /// Create an instance of aspNetDns.DnsQuery
    /// </summary>
    public DnsQuery()
    {
      // Get default DNS Servers from the registry.
      this.DnsServers = GetDefaultDnsServers();
    }

    /// <summary>
    /// Create an instance of aspNetDns.DnsQuery
    /// </summary>
    /// <param name="dnsIPAddresses">array of DNS Server addresses</param>
    public DnsQuery(string dnsIPAddresses)
    {
      // Unlike the other constructors, this one assigns the field directly. The string is turned
      // into an array by DnsQueryExecutor.SplitServerList.
      m_DnsServers = DnsQueryExecutor.SplitServerList(dnsIPAddresses);
    }

    /// <summary>
    /// Create an instance of aspNetDns.DnsQuery
    /// </summary>
    /// <param name="dnsIPAddresses">array of DNS Server addresses</param>
    public DnsQuery(string[] dnsIPAddresses)
    {
      // The caller's array is stored as given, not copied, so later changes to it are seen by this
      // instance.
      this.DnsServers = dnsIPAddresses;
    }
    #endregion

    #region public methods
    #region info methods
    /// <summary>
    /// Returns a message built from decoded text. The expiry date is appended only when the trial
    /// is enabled.
    /// </summary>
    public String ExpirationDate()
    {
      if (ExpirationGuard.TrialEnabled)
      {
        // Called before the expiry date is read; its return value is discarded.
        ExpirationGuard.IsWithinTrialPeriod();
        return StringDecoder.Decode("ᓊᓜᓙᒷᓎᓝᒭᓗᓜᒉᓎᓡᓙᓒᓛᓎᓜᒉᓘᓗᒉ") + ExpirationGuard.ExpiryDate().ToShortDateString();
      }
      else
      {
        return StringDecoder.Decode("ᒽᓑᓒᓜᒉᓒᓜᒉᓊᒉᓏᓞᓕᓕᓢᒉᓏᓞᓗᓌᓝᓒᓘᓗᓊᓕᒉᓕᓒᓌᓎᓗᓜᓎᒉᓘᓏᒉᓊᓜᓙᒷᓎᓝᒭᓗᓜ");
      }
    }

    public string VersionNumber()
    {
      Version v = Assembly.GetExecutingAssembly().GetName().Version;
      return v.ToString();
    }
    #endregion

    #region Dns servers
    /// <summary>
    /// GetDefaultDnsServers gets a list of DNS Servers from the registry.
    /// </summary>
    /// <returns>list of DNS Servers</returns>
    public static string[] GetDefaultDnsServers()
    {
      //  Opens the requested key with read-only access.
      RegistryKey rkey = Registry.LocalMachine.OpenSubKey(StringDecoder.Decode("ᒼᓢᓜᓝᓎᓖᓅᒬᓞᓛᓛᓎᓗᓝᒬᓘᓗᓝᓛᓘᓕᒼᓎᓝᓅᒼᓎᓛᓟᓒᓌᓎᓜᓅᒽᓌᓙᓒᓙᓅᒹᓊᓛᓊᓖᓎᓝᓎᓛᓜ"));
      // firstServer is read only in the subkey walk below; only servers is returned.
      string firstServer = "";
      string[] servers = new string[2];
      string lists;
      try
      {
        // Any failure here, including a missing value, is caught and treated as an empty string so
        // the next source is tried.
        lists = rkey.GetValue(StringDecoder.Decode("ᒭᓑᓌᓙᒷᓊᓖᓎᒼᓎᓛᓟᓎᓛ")).ToString();
      }
      catch
      {
        lists = "";
      }
      // The first registry value wins. The later sources are read only when it is null or empty.
      if (lists != null && lists != "")
      {
        servers = lists.Split(StringDecoder.Decode("ᒉ").ToCharArray());
        // Every early return closes the key first; the later lookup opens a new key.
        rkey.Close();
        return servers;
      }
      else
      {
        try
        {
          // Second source, used only when the first value was empty or unreadable.
          lists = rkey.GetValue(StringDecoder.Decode("ᒷᓊᓖᓎᒼᓎᓛᓟᓎᓛ")).ToString();
        }
        catch
        {
          lists = "";
        }
        if (lists != null && lists != "")
        {
          servers = lists.Split(StringDecoder.Decode("ᒉ").ToCharArray());
          firstServer = servers[0];
          rkey.Close();
          return servers;
        }
        else
        {
          rkey.Close();
        }
      }



      // Get the sub-key for read-only access.
      rkey = Registry.LocalMachine.OpenSubKey(StringDecoder.Decode("ᒼᓢᓜᓝᓎᓖᓅᒬᓞᓛᓛᓎᓗᓝᒬᓘᓗᓝᓛᓘᓕᒼᓎᓝᓅᒼᓎᓛᓟᓒᓌᓎᓜᓅᒽᓌᓙᓒᓙᓅᒹᓊᓛᓊᓖᓎᓝᓎᓛᓜᓅᒲᓗᓝᓎᓛᓏᓊᓌᓎᓜ"));

      //  Retrieves an array of strings that contains all the sub key names.
      string[] keynames = rkey.GetSubKeyNames();

      // Walks the subkeys in the order GetSubKeyNames returns them and stops at the first one
      // whose first entry is non-empty.
      for (int i = 0; i < keynames.Length; i++)
      {
        // Get the sub-key for read-only access.
        RegistryKey subKey = rkey.OpenSubKey(keynames[i]);

        string temp;
        try
        {
          // A subkey without this value, or one that fails to read, counts as empty and is
          // skipped.
          temp = subKey.GetValue(StringDecoder.Decode("ᒷᓊᓖᓎᒼᓎᓛᓟᓎᓛ")).ToString();
        }
        catch
        {
          temp = "";
        }
        if (temp != "")
        {
          // The separator is chosen by whether the value contains the first character; otherwise
          // the same separator as above is used.
          if (temp.IndexOf(StringDecoder.Decode("ᒕ")) > -1)
          {
            servers = temp.ToString().Split(StringDecoder.Decode("ᒕ").ToCharArray());
          }
          else
          {
            servers = temp.ToString().Split(StringDecoder.Decode("ᒉ").ToCharArray());
          }
          firstServer = servers[0];
          if (firstServer != "")
          {
            subKey.Close();
            break;
          }
        }
        // Reached only for subkeys that did not end the loop, so each opened subkey is closed
        // exactly once.
        subKey.Close();
      }

      // Close the registry key handle.
      rkey.Close();

      // A missing or empty first entry or the all-zero IPv4 address counts as no configured server,
      // and an exception is thrown instead of returning an unusable list.
      if (servers[0] != null && servers[0] != "" && servers[0] != "0.0.0.0")
      {
        return servers;
      }
      else
      {
        throw new Exception(StringDecoder.Decode("ᒽᓑᓒᓜᒉᓌᓘᓖᓙᓞᓝᓎᓛᒉᓑᓊᓜᒉᓗᓘᒉᓌᓘᓗᓏᓒᓐᓞᓛᓎᓍᒉᒭᒷᒼᒉᒼᓎᓛᓟᓎᓛᒊ"));
      }
    }
    #endregion

    #region Primary GetDnsRecords methods
    /// <summary>
    /// Gets the DNS Records for the given DNS record type.
    /// </summary>
    /// <param name="recordType">type of DNS record</param>
    /// <returns>resource record array</returns>
    public ResourceRecord[] GetDnsRecords(DnsQueryType recordType)
    {
      // Uses the instance's host, servers and timeout. A null host name throws
      // ArgumentNullException from the full overload below.
      return GetDnsRecords(recordType, this.m_HostName, this.m_DnsServers, this.m_TimeOut);
    }

    /// <summary>
    /// Gets the DNS Records for the given DNS record type.
    /// </summary>
    /// <param name="recordType">type of DNS record</param>
    /// <param name="hostName">name of host</param>
    /// <returns>resource record array</returns>
    public ResourceRecord[] GetDnsRecords(DnsQueryType recordType, string hostName)
    {
      return GetDnsRecords(recordType, hostName, this.m_DnsServers, this.m_TimeOut);
    }

    /// <summary>
    /// Gets the DNS Records for the given DNS record type.
    /// </summary>
    /// <param name="recordType">type of DNS record</param>
    /// <param name="hostName">name of host</param>
    /// <param name="dnsIPAddresses">DNS server IP addresses</param>
    /// <returns>resource record array</returns>
    public ResourceRecord[] GetDnsRecords(DnsQueryType recordType, string hostName, string dnsIPAddresses)
    {
      // The server string is converted on every call; the instance's servers are ignored.
      return GetDnsRecords(recordType, hostName, DnsQueryExecutor.SplitServerList(dnsIPAddresses), this.m_TimeOut);
    }

    /// <summary>
    /// Gets the DNS Records for the given DNS record type.
    /// </summary>
    /// <param name="recordType">type of DNS record</param>
    /// <param name="hostName">name of host</param>
    /// <param name="dnsIPAddresses">DNS server IP addresses</param>
    /// <returns>resource record array</returns>
    public ResourceRecord[] GetDnsRecords(DnsQueryType recordType, string hostName, string[] dnsIPAddresses)
    {
      return GetDnsRecords(recordType, hostName, dnsIPAddresses, this.m_TimeOut);
    }

    /// <summary>
    /// Gets the DNS Records for the given DNS record type.
    /// </summary>
    /// <param name="recordType">type of DNS record</param>
    /// <param name="hostName">name of host</param>
    /// <param name="dnsIPAddresses">DNS server IP addresses</param>
    /// <param name="timeOut">timeout to use with request to DNS server</param>
    /// <returns>resource record array</returns>
    public ResourceRecord[] GetDnsRecords(DnsQueryType recordType, string hostName, string dnsIPAddresses, int timeOut)
    {
      // Same as above, but with an explicit timeout; zero or negative still falls back to
      // DEFAULT_TIMEOUT.
      return GetDnsRecords(recordType, hostName, DnsQueryExecutor.SplitServerList(dnsIPAddresses), timeOut);
    }

    /// <summary>
    /// Gets the DNS Records for the given DNS record type.
    /// </summary>
    /// <param name="recordType">type of DNS record</param>
    /// <param name="hostName">name of host</param>
    /// <param name="dnsIPAddresses">DNS server IP addresses</param>
    /// <param name="timeOut">timeout to use with request to DNS server</param>
    /// <returns>resource record array</returns>
    public ResourceRecord[] GetDnsRecords(DnsQueryType recordType, string hostName, string[] dnsIPAddresses, int timeOut)
    {
      // Always validate input to catch errors earlier.
      if (hostName == null)
      {
        throw new ArgumentNullException(nameof(hostName), StringDecoder.Decode("ᒽᓑᓎᒉᓑᓘᓜᓝᓗᓊᓖᓎᒉᓌᓊᓗᓗᓘᓝᒉᓋᓎᒉᓗᓞᓕᓕᒗ"));
      }
      // Always validate input to catch errors earlier.
      if (dnsIPAddresses == null || dnsIPAddresses.Length == 0)
      {
        // An empty array is rejected the same way as null, so there is always at least one server
        // to query.
        throw new ArgumentNullException(StringDecoder.Decode("ᒭᓗᓜᒉᓜᓎᓛᓟᓎᓛᒉᒲᒹᒪᓍᓍᓛᓎᓜᓜᓎᓜᒉᓌᓊᓗᓗᓘᓝᒉᓋᓎᒉᓗᓞᓕᓕᒉᓘᓛᒉᓊᒉᓣᓎᓛᓘᒉᓕᓎᓗᓐᓝᓑᒉᓊᓛᓛᓊᓢᒗ"));
      }

      // Check to see whether the developer assigned a timeout value. If not, use the default
      if (timeOut <= 0)
      {
        // Example: timeOut = 0 or -5 becomes DEFAULT_TIMEOUT (10000 unless changed); 3000 is kept.
        timeOut = DnsQuery.DEFAULT_TIMEOUT;
      }

      // Resource record array to hold results.
      ResourceRecord[] Records = null;

      // Check for record type, and perform necessary actions.
      switch (recordType)
      {
        case DnsQueryType.A:
          Records = AddressRecord.GetAddressRecords(hostName, dnsIPAddresses, timeOut);
          break;
        case DnsQueryType.AAAA:
          Records = AAAARecord.GetAAAARecords(hostName, dnsIPAddresses, timeOut);
          break;
        case DnsQueryType.AFSDB:
          Records = AFSDBRecord.GetAFSDBRecords(hostName, dnsIPAddresses, timeOut);
          break;
        case DnsQueryType.CNAME:
          Records = CanonicalNameRecord.GetCanonicalNameRecords(hostName, dnsIPAddresses, timeOut);
          break;
        case DnsQueryType.HINFO:
          Records = HostInformationRecord.GetHostInformationRecords(hostName, dnsIPAddresses, timeOut);
          break;
        case DnsQueryType.ISDN:
          Records = ISDNRecord.GetISDNRecords(hostName, dnsIPAddresses, timeOut);
          break;
        case DnsQueryType.MB:
          Records = MailBoxRecord.GetMailBoxRecords(hostName, dnsIPAddresses, timeOut);
          break;
        case DnsQueryType.MR:
          Records = MailBoxRenameRecord.GetMailBoxRenameRecords(hostName, dnsIPAddresses, timeOut);
          break;
        case DnsQueryType.MD:
          Records = MailDestinationRecord.GetMailDestinationRecords(hostName, dnsIPAddresses, timeOut);
          break;
        case DnsQueryType.MX:
          Records = MailExchangeRecord.GetMailExchangeRecords(hostName, dnsIPAddresses, timeOut);
          break;
        case DnsQueryType.MF:
          Records = MailForwarderRecord.GetMailForwarderRecords(hostName, dnsIPAddresses, timeOut);
          break;
        case DnsQueryType.MG:
          Records = MailGroupRecord.GetMailGroupRecords(hostName, dnsIPAddresses, timeOut);
          break;
        case DnsQueryType.MINFO:
          Records = MailInfoRecord.GetMailInfoRecords(hostName, dnsIPAddresses, timeOut);
          break;
        case DnsQueryType.NS:
          Records = NameServerRecord.GetNameServerRecords(hostName, dnsIPAddresses, timeOut);
          break;
        case DnsQueryType.NULL:
          Records = NullRecord.GetNullRecords(hostName, dnsIPAddresses, timeOut);
          break;
        case DnsQueryType.PTR:
          Records = PointerRecord.GetPointerRecords(hostName, dnsIPAddresses, timeOut);
          break;
        case DnsQueryType.RP:
          Records = RPRecord.GetRPRecords(hostName, dnsIPAddresses, timeOut);
          break;
        case DnsQueryType.RT:
          Records = RTRecord.GetRTRecords(hostName, dnsIPAddresses, timeOut);
          break;
        case DnsQueryType.SOA:
          Records = SOARecord.GetSOARecords(hostName, dnsIPAddresses, timeOut);
          break;
        case DnsQueryType.SRV:
          Records = SRVRecord.GetSRVRecords(hostName, dnsIPAddresses, timeOut);
          break;
        case DnsQueryType.TXT:
          Records = TextRecord.GetTextRecords(hostName, dnsIPAddresses, timeOut);
          break;
        case DnsQueryType.WKS:
          Records = WellKnownServicesRecord.GetWellKnownServicesRecords(hostName, dnsIPAddresses, timeOut);
          break;
        case DnsQueryType.X25:
          Records = X25Record.GetX25Records(hostName, dnsIPAddresses, timeOut);
          break;


        // ALL and MAILB return a single object whose RecordList is flattened into a ResourceRecord
        // array.
        case DnsQueryType.ALL:
          // Special request. Use a different method.
          Records = ALLRecord.GetALLRecord(hostName, dnsIPAddresses, timeOut).RecordList.ToArray(typeof(ResourceRecord)) as ResourceRecord[];
          break;
        case DnsQueryType.MAILB:
          // Special request. Use a different method.
          Records = MailBRecord.GetMailBRecord(hostName, dnsIPAddresses, timeOut).RecordList.ToArray(typeof(ResourceRecord)) as ResourceRecord[];
          break;


        // NSAP, NSAPPTR, PX and GPOS, and any type not listed, leave Records null, so callers must
        // handle a null result.
        case DnsQueryType.NSAP:
          break;
        case DnsQueryType.NSAPPTR:
          break;
        case DnsQueryType.PX:
          break;
        case DnsQueryType.GPOS:
          break;
      }
      return Records;
    }
    #endregion
    #endregion
  }
}
