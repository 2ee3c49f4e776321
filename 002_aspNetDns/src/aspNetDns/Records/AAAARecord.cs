using System;
using System.Collections;

namespace aspNetDns.Records
{

    /// <summary>
    /// <b>AAAA</b> Resource Record
    /// </summary>
    [Serializable]
    [CLSCompliant(true)]
    public class AAAARecord : ResourceRecord
    {

        // fields
        private string address;


        /// <summary>
        /// The IPv6 address to string
        /// </summary>
        public string Address
        {
            get
            {
                return address;
            }
        }


        /// <summary>
        /// Compares two <b>AAAA</b> record objects for similarity.
        /// </summary>
        /// <param name="obj">Object to compare to</param>
        /// <returns>True or false.</returns>
        public override bool Equals(object obj)
        {
            AAAARecord aRec = obj as AAAARecord;
            if (aRec == null) { return false; }
            return base.Equals(aRec) && ObjectEquality.AreEqual(address, aRec.Address);
        }

        /// <summary>
        /// Returns a hash code for AAAARecord
        /// </summary>
        /// <returns>A hash code of type int</returns>
        public override int GetHashCode()
        {
            // Only the address is hashed. Equal records still hash the same, because Equals also
            // requires the addresses to match. A null address throws here.
            return address.GetHashCode();
        }


        /// <summary>
        /// Create an AAAARecord object.
        /// </summary>
        /// <param name="address">The IPv6 address as a string.</param>
        /// <param name="rr">The RecordResource object to copy from.</param>
        public AAAARecord(string address, ResourceRecord rr):
            base(rr.Name,
                 rr.Data, 
                 rr.AnswerString,
                 rr.TTL, 
                 rr.ResponseClass, 
                 DnsQueryType.AAAA)
        {
            this.address = address;
        }


        /// <summary>
        /// Retrieve a list of  IP(v6) addresses for a given domain/host.
        /// </summary>
        /// <param name="name">Domain/host name to perform lookup on</param>
        /// <returns>An array of AAAARecords objects.</returns>
        public static AAAARecord[] GetAAAARecords(string name)
        {
            return GetAAAARecords(name,
                                     DnsQuery.DEFAULT_TIMEOUT);
        }
        /// <summary>
        /// Retrieve a list of  IP(v6) addresses for a given domain/host.
        /// </summary>
        /// <param name="name">Domain/host name to perform lookup on</param>
        /// <param name="timeout">Query timeout value in seconds</param>
        /// <returns>An array of AAAARecords objects.</returns>
        public static AAAARecord[] GetAAAARecords(string name,
                                                        int timeout)
        {
            // Uses the servers configured for the machine when the caller gives none.
            string[] dnsip = DnsQuery.GetDefaultDnsServers();

            return GetAAAARecords(name,
                                     dnsip,
                                     timeout);
        }
        /// <summary>
        /// Retrieve a list of  IP(v6) addresses for a given domain/host.
        /// </summary>
        /// <param name="name">Domain/host name to perform lookup on</param>
        /// <param name="dnsIPAddresses">DNS server (comma seperated list) to which the DNS query uses</param>
        /// <returns>An array of AAAARecords objects.</returns>
        public static AAAARecord[] GetAAAARecords(string name,
                                                        string dnsIPAddresses)
        {
            return GetAAAARecords(name, 
                                    dnsIPAddresses, 
                                    DnsQuery.DEFAULT_TIMEOUT);
        }
        /// <summary>
        /// Retrieve a list of  IP(v6) addresses for a given domain/host.
        /// </summary>
        /// <param name="name">Domain/host name to perform lookup on</param>
        /// <param name="dnsIPAddresses">DNS server (comma seperated list) to which the DNS query uses</param>
        /// <param name="timeout">Query timeout value in seconds</param>
        /// <returns>An array of AAAARecords objects.</returns>
        public static AAAARecord[] GetAAAARecords(string name,
                                                        string dnsIPAddresses,
                                                        int timeout)
        {
            // A comma-separated server string is split into the array form, and the lookup then
            // follows the same path as the array overloads.
            return GetAAAARecords(name, 
                                    DnsQueryExecutor.SplitServerList(dnsIPAddresses), 
                                    timeout);
        }
        /// <summary>
        /// Retrieve a list of  IP(v6) addresses for a given domain/host.
        /// </summary>
        /// <param name="name">Domain/host name to perform lookup on</param>
        /// <param name="dnsIPAddresses">DNS servers to which the DNS query uses</param>
        /// <returns>An array of AAAARecords objects.</returns>
        public static AAAARecord[] GetAAAARecords(string name,
                                                        string[] dnsIPAddresses)
        {
            return GetAAAARecords(name, 
                                    dnsIPAddresses, 
                                    DnsQuery.DEFAULT_TIMEOUT);
        }
        /// <summary>
        /// Retrieve a list of  IP(v6) addresses for a given domain/host.
        /// </summary>
        /// <param name="name">Domain/host name to perform lookup on</param>
        /// <param name="dnsIPAddresses">DNS servers to which the DNS query uses</param>
        /// <param name="timeout">Query timeout value in seconds</param>
        /// <returns>An array of AAAARecords objects.</returns>
        public static AAAARecord[] GetAAAARecords(string name,
                                                    string[] dnsIPAddresses,
                                                       int timeout)
        {
            ResourceRecord[] rr = DnsQueryExecutor.LookupRecords(name,
                                                DnsQueryType.AAAA,
                                                timeout,
                                                dnsIPAddresses);
            // A null result from the executor becomes an empty array, so callers never get null.
            if (rr == null) { return new AAAARecord[0]; }

            ArrayList list = new ArrayList();
            for(int iAr = 0; iAr < rr.Length; iAr++)
            {
                string answerString = rr[iAr].AnswerString;
                // The answer string is used as the address text exactly as the executor formatted
                // it. It is not parsed or validated here.
                list.Add(new AAAARecord(answerString, rr[iAr]));
            }

            return (AAAARecord[])list.ToArray(typeof(AAAARecord));
        }



        /// <summary>
        /// Starts an asynchronous lookup.  Executes the delegate (supplied as 
        /// a parameter to method <b>GetAAAARecordsAsync()</b>) that returnes an array 
        /// of AAAARecord types known as <b>AAAARecordDelegate</b>.
        /// </summary>
        public static void GetAAAARecordsAsync(string name,
                                               AAAARecordDelegate aAAADelegate)
        {
            string[] dnsip = DnsQuery.GetDefaultDnsServers();

            GetAAAARecordsAsync(name,
                                DnsQuery.DEFAULT_TIMEOUT,
                                dnsip,
                                aAAADelegate);

        }


        /// <summary>
        /// Starts an asynchronous lookup.  Executes the delegate (supplied as 
        /// a parameter to method <b>GetAAAARecordsAsync()</b>) that returnes an array 
        /// of AAAARecord types known as <b>AAAARecordDelegate</b>.
        /// </summary>
        public static void GetAAAARecordsAsync(string name,
                                               int timeout,
                                               string[] dnsIPAddresses,
                                               AAAARecordDelegate aAAADelegate)
        {
            // Each call starts its own new thread. The AAAARecordQuery object holds the arguments
            // and invokes the delegate on that thread, not on the caller's thread.
            AAAARecordQuery aRecordAsync =
                new AAAARecordQuery(name, timeout, dnsIPAddresses, aAAADelegate);
            System.Threading.Thread thread =
                    new System.Threading.Thread(
                            new System.Threading.ThreadStart(aRecordAsync.Resolve));
            // The thread is not joined and nothing is returned, so results arrive only through the
            // delegate.
            thread.Start();
        }

    }
}
