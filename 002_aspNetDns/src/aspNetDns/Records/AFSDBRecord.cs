using System;
using System.Collections;

namespace aspNetDns.Records
{

    /// <summary>
    /// <b>AFSDBRecord</b> record
    /// </summary>
    [Serializable]
    [CLSCompliant(true)]
    public class AFSDBRecord : ResourceRecord
    {
        // fields
        int serverSubType;
        string serverName;

        /// <summary>
        /// The AFS server subtype (1=AFS version 3.0, 2=DCE/DFS).
        /// </summary>
        public int ServerSubType
        {
            get
            {
                return serverSubType;
            }
        }
        /// <summary>
        /// The server name for the subset AFS or DCE cell
        /// </summary>
        public string ServerName
        {
            get
            {
                return serverName;
            }
        }


        /// <summary>
        /// Compares two <b>AFSDBRecord</b> objects for similarity.
        /// </summary>
        /// <param name="obj">Object to compare to</param>
        /// <returns>True or false.</returns>
        public override bool Equals(object obj)
        {
            AFSDBRecord afsdbRec = obj as AFSDBRecord;

            if(afsdbRec == null) { return false; }

            // Subtype and server name are compared on top of the base fields.
            return base.Equals(afsdbRec) &&
                ObjectEquality.AreEqual(serverSubType, afsdbRec.ServerSubType)
                && ObjectEquality.AreEqual(serverName, afsdbRec.ServerName);
        }

        /// <summary>
        /// Returns a hash code for AFSDBRecord
        /// </summary>
        /// <returns>A hash code of type int</returns>
        public override int GetHashCode()
        {
            // A null serverName throws here. The hash uses only the fields that Equals also
            // compares, so equal records hash the same.
            return serverName.GetHashCode() ^ serverSubType.GetHashCode();
        }


        /// <summary>
        /// Creates AFSDBRecord object.
        /// </summary>
        /// <param name="serverSubType">The AFS server subtype.</param>
        /// <param name="serverName">The server name.</param>
        /// <param name="rr">The resource record object to copy from.</param>
        public AFSDBRecord(int serverSubType, string serverName, ResourceRecord rr):
            base(rr.Name,
                 rr.Data,
                 rr.AnswerString,
                 rr.TTL,
                 rr.ResponseClass,
                 DnsQueryType.AFSDB)
        {
            this.serverSubType = serverSubType;
            this.serverName = serverName;
        }
        /// <summary>
        /// Creates AFSDBRecord object.  Used internal only.
        /// </summary>
        /// <param name="answerString">The answer returned in the RDATA section as a string.</param>
        /// <param name="rr">The resource record object to copy from.</param>
        internal AFSDBRecord(string answerString, ResourceRecord rr) :
            base(rr.Name,
                 rr.Data,
                 rr.AnswerString,
                 rr.TTL,
                 rr.ResponseClass,
                 DnsQueryType.AFSDB)
        {
            int ASCII;
            // The answer string is expected to be the subtype number, then a single separator
            // character, then the server name. If the separator is missing, IndexOf returns -1 and
            // Substring throws ArgumentOutOfRangeException.
            ASCII = answerString.IndexOf(StringDecoder.Decode("ᒕ"));
            // Convert.ToInt32 throws FormatException if the text before the separator is not a
            // number.
            serverSubType = Convert.ToInt32(answerString.Substring(0, ASCII));
            // Drops the subtype and the one separator character, so everything after them becomes
            // the server name.
            answerString = answerString.Remove(0, ASCII + 1);
            serverName = answerString;
        }


        /// <summary>
        /// Retrieve a list of  AFSDB records for a given domain/host.
        /// </summary>
        /// <param name="name">Domain/host name to perform lookup on</param>
        /// <returns>An array of AFSDBRecord objects.</returns>
        public static AFSDBRecord[] GetAFSDBRecords(string name)
        {
            return GetAFSDBRecords(name,
                                     DnsQuery.DEFAULT_TIMEOUT);
        }
        /// <summary>
        /// Retrieve a list of  AFSDB records for a given domain/host.
        /// </summary>
        /// <param name="name">Domain/host name to perform lookup on</param>
        /// <param name="timeout">Query timeout value in seconds</param>
        /// <returns>An array of AFSDBRecord objects.</returns>
        public static AFSDBRecord[] GetAFSDBRecords(string name, int timeout)
        {
            // Uses the servers configured for the machine when the caller gives none.
            string[] dnsip = DnsQuery.GetDefaultDnsServers();

            return GetAFSDBRecords(name,
                                      dnsip,
                                      timeout);
        }
        /// <summary>
        /// Retrieve a list of  AFSDB records for a given domain/host.
        /// </summary>
        /// <param name="name">Domain/host name to perform lookup on</param>
        /// <param name="dnsIPAddresses">DNS server (comma seperated list) to which the DNS query uses</param>
        /// <returns>An array of AFSDBRecord objects.</returns>
        public static AFSDBRecord[] GetAFSDBRecords(string name,
                                                        string dnsIPAddresses)
        {
            return GetAFSDBRecords(name, 
                                    dnsIPAddresses, 
                                    DnsQuery.DEFAULT_TIMEOUT);
        }
        /// <summary>
        /// Retrieve a list of  AFSDB records for a given domain/host.
        /// </summary>
        /// <param name="name">Domain/host name to perform lookup on</param>
        /// <param name="dnsIPAddresses">DNS server (comma seperated list) to which the DNS query uses</param>
        /// <param name="timeout">Query timeout value in seconds</param>
        /// <returns>An array of AFSDBRecord objects.</returns>
        public static AFSDBRecord[] GetAFSDBRecords(string name, string dnsIPAddresses, int timeout)
        {
            // The comma-separated server list is split once here, and then the lookup follows the
            // array overloads.
            return GetAFSDBRecords(name, 
                                    DnsQueryExecutor.SplitServerList(dnsIPAddresses), 
                                    timeout);
        }
        /// <summary>
        /// Retrieve a list of  AFSDB records for a given domain/host.
        /// </summary>
        /// <param name="name">Domain/host name to perform lookup on</param>
        /// <param name="dnsIPAddresses">DNS servers to which the DNS query uses</param>
        /// <returns>An array of AFSDBRecord objects.</returns>
        public static AFSDBRecord[] GetAFSDBRecords(string name, string[] dnsIPAddresses)
        {
            return GetAFSDBRecords(name, 
                                    dnsIPAddresses, 
                                    DnsQuery.DEFAULT_TIMEOUT);
        }
        /// <summary>
        /// Retrieve a list of  AFSDB records for a given domain/host.
        /// </summary>
        /// <param name="name">Domain/host name to perform lookup on</param>
        /// <param name="dnsIPAddresses">DNS servers to which the DNS query uses</param>
        /// <param name="timeout">Query timeout value in seconds</param>
        /// <returns>An array of AFSDBRecord objects.</returns>
        public static AFSDBRecord[] GetAFSDBRecords(string name, string[] dnsIPAddresses, int timeout)
        {
            ResourceRecord[] rr = DnsQueryExecutor.LookupRecords(name,
                                                DnsQueryType.AFSDB,
                                                timeout,
                                                dnsIPAddresses);
            // A null result from the executor becomes an empty array, so callers never get null.
            if (rr == null) { return new AFSDBRecord[0]; }

            ArrayList list = new ArrayList();
            for(int iAr = 0; iAr < rr.Length; iAr++)
            {
                string answerString = rr[iAr].AnswerString;
                // A malformed answer string throws in the constructor and aborts the whole lookup
                // instead of skipping that record.
                list.Add(new AFSDBRecord(answerString, rr[iAr]));
            }

            return (AFSDBRecord[])list.ToArray(typeof(AFSDBRecord));
        }



        /// <summary>
        /// Starts an asynchronous lookup.  Executes the delegate (supplied as 
        /// a parameter to method <b>GetAFSDBRecordsAsync()</b>) that returnes an array 
        /// of AFSDBRecord types known as <b>AFSDBRecordDelegate</b>.
        /// </summary>
        public static void GetAFSDBRecordsAsync(string name,
                                                AFSDBRecordDelegate aFSDBDelegate)
        {
            string[] dnsip = DnsQuery.GetDefaultDnsServers();

            // Fills in the default timeout and the configured servers, then starts the lookup on a
            // background thread.
            GetAFSDBRecordsAsync(name,
                                    DnsQuery.DEFAULT_TIMEOUT,
                                    dnsip,
                                    aFSDBDelegate);
        }


        /// <summary>
        /// Starts an asynchronous lookup.  Executes the delegate (supplied as 
        /// a parameter to method <b>GetAFSDBRecordsAsync()</b>) that returnes an array 
        /// of AFSDBRecord types known as <b>AFSDBRecordDelegate</b>.
        /// </summary>
        public static void GetAFSDBRecordsAsync(string name,
                                                int timeout,
                                                string[] dnsIPAddresses,
                                                AFSDBRecordDelegate aFSDBDelegate)
        {
            // Each call starts its own new thread. AFSDBRecordQuery invokes the delegate on that
            // thread.
            AFSDBRecordQuery aFSDBRecordAsync =
                new AFSDBRecordQuery(name, timeout, dnsIPAddresses, aFSDBDelegate);
            System.Threading.Thread thread =
                    new System.Threading.Thread(
                            new System.Threading.ThreadStart(
                                        aFSDBRecordAsync.Resolve));
            // The thread is not joined, so results reach the caller only through the delegate.
            thread.Start();
        }

    }
}
