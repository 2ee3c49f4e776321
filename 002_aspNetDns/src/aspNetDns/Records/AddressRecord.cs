using System;
using System.Net;
using System.Collections;

namespace aspNetDns.Records
{
    /// <summary>
    /// <b>A</b> Resource Record
    /// </summary>
    [Serializable]
    [CLSCompliant(true)]
    public class AddressRecord : ResourceRecord
    {

        // fields
        private IPAddress ip;



        /// <summary>
        /// The IP address
        /// </summary>
        public IPAddress IP
        {
            get
            {
                return ip;
            }
            set
            {
                ip = value;
            }
        }


        /// <summary>
        /// Create an address record object.
        /// </summary>
        /// <param name="IP">The answer returned in the RDATA section as an IP address.</param>
        /// <param name="rr">The resource record object to copy from.</param>
        public AddressRecord(IPAddress IP, ResourceRecord rr):
            base(rr.Name,
                 rr.Data, 
                 rr.AnswerString,
                 rr.TTL, 
                 rr.ResponseClass, 
                 DnsQueryType.A)
        {
            ip = IP;
        }
        /// <summary>
        /// Create an address record object.  Used internal only.
        /// </summary>
        /// <param name="answerString">The answer returned in the RDATA section as a string</param>
        /// <param name="rr">The resource record object to copy from.</param>
        internal AddressRecord(string answerString, ResourceRecord rr):
            base(rr.Name,
                 rr.Data, 
                 rr.AnswerString,
                 rr.TTL, 
                 rr.ResponseClass, 
                 DnsQueryType.A)
        {
            // IPAddress.Parse throws FormatException when the answer string is not a valid
            // address. That exception comes out of GetAddressRecords.
            ip = IPAddress.Parse(answerString);
        }
  

        /// <summary>
        /// Compares two <b>A</b> record objects for similarity.
        /// </summary>
        /// <param name="obj">Object to compare to</param>
        /// <returns>True or false.</returns>
        public override bool Equals(object obj)
        {
            AddressRecord aRec = obj as AddressRecord;
            if (aRec == null){ return false; }
            // Requires both the base fields and the parsed IPAddress to match.
            return base.Equals(aRec) && ObjectEquality.AreEqual(ip, aRec.IP);
        }

        /// <summary>
        /// Returns a hash code for AddressRecord
        /// </summary>
        /// <returns>A hash code of type int</returns>
        public override int GetHashCode()
        {
            // Only the IP is hashed, which stays consistent with Equals since Equals also compares
            // the IP. A null IP throws here.
            return ip.GetHashCode();
        }


        /// <summary>
        /// Retrieve a list of  IP addresses for a given domain/host.
        /// </summary>
        /// <param name="name">Domain/host name to perform lookup on</param>
        /// <returns>An array of AddressRecords objects.</returns>
        public static AddressRecord[] GetAddressRecords(string name)
        {
            return GetAddressRecords(name, 
                                        DnsQuery.DEFAULT_TIMEOUT);
        }
        /// <summary>
        /// Retrieve a list of  IP addresses for a given domain/host.
        /// </summary>
        /// <param name="name">Domain/host name to perform lookup on</param>
        /// <param name="timeout">Query timeout value in seconds</param>
        /// <returns>An array of AddressRecords objects.</returns>
        public static AddressRecord[] GetAddressRecords(string name,
                                                            int timeout)
        {
            // Uses the servers configured for the machine when the caller gives none.
            string[] dnsip = DnsQuery.GetDefaultDnsServers();

            return GetAddressRecords(name,
                                          dnsip,
                                          timeout);
        }
        /// <summary>
        /// Retrieve a list of  IP addresses for a given domain/host.
        /// </summary>
        /// <param name="name">Domain/host name to perform lookup on</param>
        /// <param name="dnsIPAddresses">DNS server (comma seperated list) to which the DNS query uses</param>
        /// <returns>An array of AddressRecords objects.</returns>
        public static AddressRecord[] GetAddressRecords(string name,
                                                            string dnsIPAddresses)
        {
            return GetAddressRecords(name, 
                                        dnsIPAddresses, 
                                        DnsQuery.DEFAULT_TIMEOUT);
        }
        /// <summary>
        /// Retrieve a list of  IP addresses for a given domain/host.
        /// </summary>
        /// <param name="name">Domain/host name to perform lookup on</param>
        /// <param name="dnsIPAddresses">DNS server (comma seperated list) to which the DNS query uses</param>
        /// <param name="timeout">Query timeout value in seconds</param>
        /// <returns>An array of AddressRecords objects.</returns>
        public static AddressRecord[] GetAddressRecords(string name,
                                                            string dnsIPAddresses,
                                                            int timeout)
        {
            // The comma-separated server list is split once here, and then the lookup follows the
            // array overloads.
            return GetAddressRecords(name, 
                                        DnsQueryExecutor.SplitServerList(dnsIPAddresses), 
                                        timeout);
        }
        /// <summary>
        /// Retrieve a list of  IP addresses for a given domain/host.
        /// </summary>
        /// <param name="name">Domain/host name to perform lookup on</param>
        /// <param name="dnsIPAddresses">DNS servers to which the DNS query uses</param>
        /// <returns>An array of AddressRecords objects.</returns>
        public static AddressRecord[] GetAddressRecords(string name,
                                                           string[] dnsIPAddresses)
        {
            return GetAddressRecords(name, 
                                        dnsIPAddresses, 
                                        DnsQuery.DEFAULT_TIMEOUT);
        }
        /// <summary>
        /// Retrieve a list of  IP addresses for a given domain/host.
        /// </summary>
        /// <param name="name">Domain/host name to perform lookup on</param>
        /// <param name="dnsIPAddresses">DNS servers to which the DNS query uses</param>
        /// <param name="timeout">Query timeout value in seconds</param>
        /// <returns>An array of AddressRecords objects.</returns>
        public static AddressRecord[] GetAddressRecords(string name,
                                                           string[] dnsIPAddresses,
                                                           int timeout)
        {
            ResourceRecord[] rr = DnsQueryExecutor.LookupRecords(name,
                                                DnsQueryType.A,
                                                timeout,
                                                dnsIPAddresses);
            // A null result from the executor becomes an empty array, so callers never get null.
            if (rr == null) { return new AddressRecord[0]; }

            ArrayList list = new ArrayList();
            for(int iAr = 0; iAr < rr.Length; iAr++)
            {
                string answerString = rr[iAr].AnswerString;
                // The internal constructor parses each answer string into an IPAddress. One bad
                // answer therefore aborts the whole call.
                list.Add(new AddressRecord(answerString, rr[iAr]));
            }

            return (AddressRecord[])list.ToArray(typeof(AddressRecord));
        }



        /// <summary>
        /// Starts an asynchronous lookup.  Executes the delegate (supplied as 
        /// a parameter to method <b>GetAddressRecordsAsync()</b>) that returnes an array 
        /// of AddressRecord types known as <b>ARecordDelegate</b>.
        /// </summary>
        /// <param name="name">Resource record to query.</param>
        /// <param name="aRecordDelegate">Method automatically invoked when query has completed sucessfully.</param>
        public static void GetAddressRecordsAsync(string name, ARecordDelegate aRecordDelegate)
        {
            string[] dnsip = DnsQuery.GetDefaultDnsServers();

            // Fills in the default timeout and the configured servers, then starts the lookup on a
            // background thread.
            GetAddressRecordsAsync(name,
                                      DnsQuery.DEFAULT_TIMEOUT,
                                      dnsip,
                                      aRecordDelegate);

        }


        /// <summary>
        /// Starts an asynchronous lookup.  Executes the delegate (supplied as 
        /// a parameter to method <b>GetAddressRecordsAsync()</b>) that returnes an array 
        /// of AddressRecord types known as <b>ARecordDelegate</b>.
        /// </summary>
        /// <param name="name">Resource record to query.</param>
        /// <param name="timeout">Query timeout value.</param>
        /// <param name="dnsIPAddresses">List of DNS servers to query</param>
        /// <param name="arDelegate">Method automatically invoked when query has completed sucessfully.</param>
        public static void GetAddressRecordsAsync(string name,
                                                    int timeout,
                                                    string[] dnsIPAddresses,
                                                    ARecordDelegate arDelegate)
        {
            // Each call starts its own new thread. ARecordQuery invokes arDelegate on that thread,
            // so any UI or shared state it touches needs marshalling or locking.
            ARecordQuery ar_async =
                new ARecordQuery(name, timeout, dnsIPAddresses, arDelegate);
            System.Threading.Thread thread =
                    new System.Threading.Thread(
                            new System.Threading.ThreadStart(ar_async.Resolve));
            // The thread is not joined and nothing is returned to the caller.
            thread.Start();
        }

    } 
}
