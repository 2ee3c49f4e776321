/*
 * Sends one DNS question over UDP and turns the matching answer records into ResourceRecord
 * objects. LookupRecords is the entry point. It builds an executor and rewrites a dotted IPv4
 * query to its in-addr.arpa name. It then writes the header and question into the shared recBytes
 * buffer and calls QueryRaw, which runs Connect and then DisConnect. Connect leaves the reply in
 * that same buffer, so the response is read from recBytes. Each answer is then parsed by
 * readRecord.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using aspNetDns;
using aspNetDns.Records;

internal class DnsQueryExecutor : IDisposable {
    //Socket  objects for connections
    private Socket udpSocket;
    /// <summary>
    /// An 8 KiB buffer that holds the outgoing query first and is then overwritten by the reply
    /// datagram.
    /// </summary>
    private byte[] recBytes;
    /// <summary>
    /// Maps each kept answer's position in the answer section to its text, and is cleared at the
    /// start of each lookup.
    /// </summary>
    private SortedList nsList;

    /// <summary>
    /// Construction fails with an exception when ExpirationGuard.IsWithinTrialPeriod returns false,
    /// so LookupRecords never gets an executor in that case.
    /// </summary>
    private DnsQueryExecutor() {
        if (!ExpirationGuard.IsWithinTrialPeriod()) {
            throw new Exception("Operational retransmission of register.OperationalDate for aspNetDns from : " + ExpirationGuard.ExpiryDate().ToShortDateString());
        }
        recBytes = new byte[0x2000];
        this.nsList = new SortedList();
    }

    ~DnsQueryExecutor() {
        this.Dispose();
    }

    /// <summary>
    /// Tries the servers in array order and stops at the first one whose reply carries the query's
    /// id. If every server fails, it throws one exception that lists each server's failure message.
    /// TimeOut is applied to both send and receive.
    /// </summary>
    private void Connect(string[] NameServer, int TimeOut, int queryLength) {
        bool answered = false;
        string failures = string.Empty;
        byte[] query = new byte[queryLength];
        // The query is copied out first because Receive writes the reply into recBytes over the
        // query bytes.
        Array.Copy(this.recBytes, query, queryLength);
        for (int i = 0; i < NameServer.Length; i++) {
            try {
                this.udpSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                this.udpSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, TimeOut);
                this.udpSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.SendTimeout, TimeOut);
                // Parse throws on an entry that is not an IP address, so that server is recorded
                // as a failure and the next one is tried.
                this.udpSocket.Connect(new IPEndPoint(IPAddress.Parse(NameServer[i]), 0x35));
                this.udpSocket.Send(query, 0, queryLength, SocketFlags.None);
                // A datagram whose id is not the query's is no answer to it, so the next one is awaited.
                do {
                    this.udpSocket.Receive(this.recBytes, 0x2000, SocketFlags.None);
                } while (this.recBytes[0] != query[0] || this.recBytes[1] != query[1]);
                answered = true;
                break;
            } catch (Exception exception) {
                // Only the failed socket is closed here; after a break the answered socket stays
                // open for DisConnect.
                if (this.udpSocket != null) {
                    this.udpSocket.Close();
                }
                failures =
                    failures
                    + "Try to connect NameServer : "
                    + NameServer[i]
                    + Environment.NewLine
                    + "Message : "
                    + exception.Message
                    + Environment.NewLine;
            }
        }
        if (!answered) {
            throw new Exception(
                "Couldn't connect NameServers"
                + Environment.NewLine
                + "TryList : "
                + Environment.NewLine
                + failures);
        }
    }

    /// <summary>
    /// The reply is left in recBytes, which LookupRecords reads. The returned array is newly
    /// allocated and never filled here.
    /// </summary>
    public byte[] QueryRaw(int Len, int TimeOut, string[] NameServer) {
        byte[] buffer = new byte[0x2000];
        this.Connect(NameServer, TimeOut, Len);
        this.DisConnect();
        return buffer;
    }

    public void Dispose() {
        this.DisConnect();
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// When no socket exists, the null access is swallowed by the empty catch, so Dispose and the
    /// finalizer can call this repeatedly.
    /// </summary>
    private void DisConnect() {
        try {
            if (this.udpSocket.Connected) {
                this.udpSocket.Shutdown(SocketShutdown.Both);
                this.udpSocket.Close();
            }
        } catch {
        }
        this.udpSocket = null;
    }

    /// <summary>
    /// Parses one resource record at offset and always advances offset past its data, so the caller
    /// can step through the answers even when a record is dropped. It returns an empty string when
    /// the owner name differs from nodeName, when the type does not fit the query, or when the type
    /// has no case below.
    /// </summary>
    private string readRecord(byte[] recBytes, ref int offset, string nodeName, DnsQueryType queryType) {
        string answer = "";
        string ownerName = DnsWireFormat.ReadDomainName(recBytes, ref offset, 0x2000);
        DnsQueryType recordType = (DnsQueryType)DnsWireFormat.ReadUInt16(recBytes, ref offset);
        // Skips the 2-byte class and the 4-byte TTL between the type and the data length.
        offset += 6;
        int dataLength = DnsWireFormat.ReadUInt16(recBytes, ref offset);
        int index = offset;
        offset += dataLength;
        if (nodeName == ownerName) {
            // ALL and MAILB accept any record type for the name, and the switch below then decides
            // which types produce text.
            if (((recordType == queryType) || (queryType == DnsQueryType.ALL)) || (queryType == DnsQueryType.MAILB)) {
                switch (recordType) {
                    case DnsQueryType.A:
                        answer = DnsWireFormat.ReadIPv4Address(recBytes, index);
                        break;

                    case DnsQueryType.NS:
                    case DnsQueryType.MD:
                    case DnsQueryType.MF:
                    case DnsQueryType.CNAME:
                    case DnsQueryType.MB:
                    case DnsQueryType.MG:
                    case DnsQueryType.MR:
                    case DnsQueryType.PTR:
                    case DnsQueryType.X25:
                    case DnsQueryType.NSAP:
                    case DnsQueryType.NSAPPTR:
                        answer = DnsWireFormat.ReadDomainName(recBytes, ref index, offset);
                        break;

                    case DnsQueryType.AAAA:
                        answer = DnsWireFormat.ReadIPv6Address(recBytes, index);
                        break;

                    case DnsQueryType.SOA:
                        answer = DnsResponseReader.ReadSoaData(recBytes, index, offset);
                        break;

                    case DnsQueryType.WKS:
                        answer = DnsResponseReader.ReadSingleByteData(recBytes, index, offset);
                        break;

                    case DnsQueryType.HINFO:
                    case DnsQueryType.ISDN:
                        answer = DnsResponseReader.ReadCharacterStrings(recBytes, index, offset);
                        break;

                    case DnsQueryType.NULL:
                        answer = BitConverter.ToString(recBytes, index, dataLength);
                        break;

                    case DnsQueryType.MINFO:
                    case DnsQueryType.RP:
                        answer = DnsResponseReader.ReadTwoStrings(recBytes, index, offset);
                        break;

                    case DnsQueryType.MX:
                    case DnsQueryType.AFSDB:
                    case DnsQueryType.RT:
                    case DnsQueryType.KX:
                        answer = DnsResponseReader.ReadPriorityString(recBytes, index, offset);
                        break;

                    case DnsQueryType.TXT:
                        answer = DnsWireFormat.ReadUncompressedName(recBytes, ref index, offset);
                        break;

                    case DnsQueryType.SRV:
                        answer = DnsResponseReader.ReadFourStrings(recBytes, index, offset);
                        break;

                    case DnsQueryType.GPOS:
                        answer = DnsResponseReader.ReadThreeStrings(recBytes, index, offset);
                        break;

                    case DnsQueryType.PX:
                        answer = DnsResponseReader.ReadNumberAndTwoStrings(recBytes, index, offset);
                        break;
                }
                // For ALL or MAILB, the record type's numeric value and a semicolon are prefixed,
                // so the caller can tell the mixed types apart.
                if (this.IsCompositeType(queryType)) {
                    answer = Convert.ToString((int)recordType) + ";" + answer;
                }
            }
            return answer;
        }
        return "";
    }

    private bool IsCompositeType(DnsQueryType type) {
        return ((type == DnsQueryType.ALL) || (type == DnsQueryType.MAILB));
    }

    private bool verify_IP(string ip) {
        int dotCount = 0;
        string allowed = "0123456789.";
        bool isAddress = true;
        for (int i = 0; i < ip.Length; i++) {
            if (allowed.IndexOf(ip[i]) == -1) {
                isAddress = false;
                break;
            }
            if (ip[i] == '.') {
                dotCount++;
            }
        }
        if (dotCount != 3) {
            isAddress = false;
        }
        return isAddress;
    }

    private string ReverseIP(string query) {
        string reversed = "";
        query = "." + query;
        for (int i = query.LastIndexOf("."); i >= 0; i = query.LastIndexOf(".")) {
            reversed = reversed + query.Substring(i, query.Length - i);
            query = query.Remove(i, query.Length - i);
        }
        if ((reversed.Length > 0) && (reversed[0] == '.')) {
            reversed = reversed.Remove(0, 1);
        }
        return reversed;
    }

    /// <summary>
    /// Spaces are removed before splitting on commas and semicolons, so "a, b;c" gives three
    /// entries. Empty entries such as those from "a,,b" are kept.
    /// </summary>
    internal static string[] SplitServerList(string dnsServers) {
        char[] separator = new char[]
                          {
                              Convert.ToChar(","),
                              Convert.ToChar(";")
                          };
        dnsServers = dnsServers.Replace(" ", string.Empty);
        return dnsServers.Split(separator);
    }

    /// <summary>
    /// Returns null when the response code is non-zero or no answer matches. Each record gets the
    /// requested type, not the record's own type.
    /// </summary>
    internal static ResourceRecord[] LookupRecords(string query, DnsQueryType type, int timeout, string[] ns) {
        DnsQueryExecutor executor = new DnsQueryExecutor();
        ArrayList answers = new ArrayList();
        ArrayList classes = new ArrayList();
        ArrayList ttls = new ArrayList();
        ArrayList records = new ArrayList();
        executor.nsList.Clear();
        if (executor.verify_IP(query)) {
            query = executor.ReverseIP(query) + ".in-addr.arpa";
        }
        DnsQueryBuilder.BuildHeader().CopyTo(executor.recBytes, 0);
        byte[] question;
        int queryLength = 12;
        int questionLength = DnsQueryBuilder.BuildQuestion(query, (int)type, out question);
        question.CopyTo(executor.recBytes, queryLength);
        queryLength += questionLength;
        executor.QueryRaw(queryLength, timeout, ns);
        // Bytes 2 and 3 of the reply hold the flags; their low four bits are the response code,
        // and zero means no error.
        int offset = 2;
        int flags = DnsWireFormat.ReadUInt16(executor.recBytes, ref offset);
        if ((flags & 15) == 0) {
            int questionCount = DnsWireFormat.ReadUInt16(executor.recBytes, ref offset);
            int answerCount = DnsWireFormat.ReadUInt16(executor.recBytes, ref offset);
            // The authority and additional counts are read only to move offset; their records are
            // never parsed.
            DnsWireFormat.ReadUInt16(executor.recBytes, ref offset);
            DnsWireFormat.ReadUInt16(executor.recBytes, ref offset);
            int position = 12;
            if (questionCount > 0) {
                for (int i = 1; i <= questionCount; i++) {
                    // Scans to a zero byte or a byte with its top two bits set. For a name ending
                    // in a zero byte, adding 5 then skips that byte and the 4 bytes of type and
                    // class.
                    while (((executor.recBytes[position] != 0) && ((executor.recBytes[position] & 0xc0) != 0xc0))) {
                        position++;
                    }
                    position += 5;
                }
            }
            if (answerCount > 0) {
                for (int i = 1; i <= answerCount; i++) {
                    // Class and TTL are read at position before readRecord moves it past the
                    // record.
                    int recordClass = DnsResponseReader.ReadRecordClass(executor.recBytes, position);
                    int ttl = DnsResponseReader.ReadTimeToLive(executor.recBytes, position);
                    string answer = executor.readRecord(executor.recBytes, ref position, query, type);
                    if (answer != "") {
                        classes.Add(recordClass);
                        ttls.Add(ttl);
                        executor.nsList.Add(i, answer);
                        answers.Add(answer);
                    }
                }
            }
        }
        if (answers.Count == 0) {
            return null;
        }
        string[] answerStrings = new string[answers.Count];
        for (int i = 0; i < answers.Count; i++) {
            answerStrings[i] = Convert.ToString(answers[i]);
        }
        for (int i = 0; i < answers.Count; i++) {
            // Every record receives the same query name and the whole reply buffer.
            records.Add(new ResourceRecord(query, executor.recBytes, answerStrings[i], (int)ttls[i], (ResponseClassType)classes[i], type));
        }
        ResourceRecord[] recordArray = new ResourceRecord[records.Count];
        for (int i = 0; i < records.Count; i++) {
            recordArray[i] = (ResourceRecord)records[i];
        }
        return recordArray;
    }
}
