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
    private byte[] recBytes;
    private SortedList nsList;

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

    private void Connect(string[] NameServer, int TimeOut, int Port) {
        bool flag = false;
        string str = string.Empty;
        byte[] query = new byte[Port];
        Array.Copy(this.recBytes, query, Port);
        for (int i = 0; i < NameServer.Length; i++) {
            try {
                this.udpSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                this.udpSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, TimeOut);
                this.udpSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.SendTimeout, TimeOut);
                this.udpSocket.Connect(new IPEndPoint(IPAddress.Parse(NameServer[i]), 0x35));
                this.udpSocket.Send(query, 0, Port, SocketFlags.None);
                // A datagram whose id is not the query's is no answer to it, so the next one is awaited.
                do {
                    this.udpSocket.Receive(this.recBytes, 0x2000, SocketFlags.None);
                } while (this.recBytes[0] != query[0] || this.recBytes[1] != query[1]);
                flag = true;
                break;
            } catch (Exception exception) {
                if (this.udpSocket != null) {
                    this.udpSocket.Close();
                }
                str =
                    str
                    + "Try to connect NameServer : "
                    + NameServer[i]
                    + Environment.NewLine
                    + "Message : "
                    + exception.Message
                    + Environment.NewLine;
            }
        }
        if (!flag) {
            throw new Exception(
                "Couldn't connect NameServers"
                + Environment.NewLine
                + "TryList : "
                + Environment.NewLine
                + str);
        }
    }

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

    private string readRecord(byte[] recBytes, ref int offset, string nodeName, DnsQueryType Type) {
        string str = "";
        string str2 = DnsWireFormat.ReadDomainName(recBytes, ref offset, 0x2000);
        DnsQueryType type = (DnsQueryType)DnsWireFormat.ReadUInt16(recBytes, ref offset);
        offset += 6;
        int num = DnsWireFormat.ReadUInt16(recBytes, ref offset);
        int index = offset;
        offset += num;
        if (nodeName == str2) {
            if (((type == Type) || (Type == DnsQueryType.ALL)) || (Type == DnsQueryType.MAILB)) {
                switch (type) {
                    case DnsQueryType.A:
                        str = DnsWireFormat.ReadIPv4Address(recBytes, index);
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
                        str = DnsWireFormat.ReadDomainName(recBytes, ref index, offset);
                        break;

                    case DnsQueryType.AAAA:
                        str = DnsWireFormat.ReadIPv6Address(recBytes, index);
                        break;

                    case DnsQueryType.SOA:
                        str = DnsResponseReader.ReadSoaData(recBytes, index, offset);
                        break;

                    case DnsQueryType.WKS:
                        str = DnsResponseReader.ReadSingleByteData(recBytes, index, offset);
                        break;

                    case DnsQueryType.HINFO:
                    case DnsQueryType.ISDN:
                        str = DnsResponseReader.ReadCharacterStrings(recBytes, index, offset);
                        break;

                    case DnsQueryType.NULL:
                        str = BitConverter.ToString(recBytes, index, num);
                        break;

                    case DnsQueryType.MINFO:
                    case DnsQueryType.RP:
                        str = DnsResponseReader.ReadTwoStrings(recBytes, index, offset);
                        break;

                    case DnsQueryType.MX:
                    case DnsQueryType.AFSDB:
                    case DnsQueryType.RT:
                    case DnsQueryType.KX:
                        str = DnsResponseReader.ReadPriorityString(recBytes, index, offset);
                        break;

                    case DnsQueryType.TXT:
                        str = DnsWireFormat.ReadUncompressedName(recBytes, ref index, offset);
                        break;

                    case DnsQueryType.SRV:
                        str = DnsResponseReader.ReadFourStrings(recBytes, index, offset);
                        break;

                    case DnsQueryType.GPOS:
                        str = DnsResponseReader.ReadThreeStrings(recBytes, index, offset);
                        break;

                    case DnsQueryType.PX:
                        str = DnsResponseReader.ReadNumberAndTwoStrings(recBytes, index, offset);
                        break;
                }
                if (this.verifyTypes(Type)) {
                    str = Convert.ToString((int)type) + ";" + str;
                }
            }
            return str;
        }
        return "";
    }

    private bool verifyTypes(DnsQueryType type) {
        return ((type == DnsQueryType.ALL) || (type == DnsQueryType.MAILB));
    }

    private bool verify_IP(string ip) {
        int num = 0;
        string str = "0123456789.";
        bool flag = true;
        for (int i = 0; i < ip.Length; i++) {
            if (str.IndexOf(ip[i]) == -1) {
                flag = false;
                break;
            }
            if (ip[i] == '.') {
                num++;
            }
        }
        if (num != 3) {
            flag = false;
        }
        return flag;
    }

    private string wrevIP(string query) {
        string str2 = "";
        query = "." + query;
        for (int i = query.LastIndexOf("."); i >= 0; i = query.LastIndexOf(".")) {
            str2 = str2 + query.Substring(i, query.Length - i);
            query = query.Remove(i, query.Length - i);
        }
        if ((str2.Length > 0) && (str2[0] == '.')) {
            str2 = str2.Remove(0, 1);
        }
        return str2;
    }

    internal static string[] SplitServerList(string dnsServers) {
        char[] chArray1 = new char[]
                          {
                              Convert.ToChar(","),
                              Convert.ToChar(";")
                          };
        char[] separator = chArray1;
        dnsServers = dnsServers.Replace(" ", string.Empty);
        return dnsServers.Split(separator);
    }

    internal static ResourceRecord[] LookupRecords(string query, DnsQueryType type, int retries, string[] ns) {
        DnsQueryExecutor executor = new DnsQueryExecutor();
        ArrayList list = new ArrayList();
        ArrayList list2 = new ArrayList();
        ArrayList list3 = new ArrayList();
        ArrayList list4 = new ArrayList();
        executor.nsList.Clear();
        if (executor.verify_IP(query)) {
            query = executor.wrevIP(query) + ".in-addr.arpa";
        }
        DnsQueryBuilder.BuildHeader().CopyTo(executor.recBytes, 0);
        byte[] buffer;
        int dstOffset = 12;
        int num2 = DnsQueryBuilder.BuildQuestion(query, (int)type, out buffer);
        buffer.CopyTo(executor.recBytes, dstOffset);
        dstOffset += num2;
        executor.QueryRaw(dstOffset, retries, ns);
        int offset = 2;
        int num3 = DnsWireFormat.ReadUInt16(executor.recBytes, ref offset);
        byte num4 = (byte)(num3 & 15);
        if (num4 == 0) {
            int num9;
            int num6 = DnsWireFormat.ReadUInt16(executor.recBytes, ref offset);
            int num7 = DnsWireFormat.ReadUInt16(executor.recBytes, ref offset);
            DnsWireFormat.ReadUInt16(executor.recBytes, ref offset);
            DnsWireFormat.ReadUInt16(executor.recBytes, ref offset);
            int num5 = 12;
            if (num6 > 0) {
                for (num9 = 1; num9 <= num6; num9++) {
                    while (((executor.recBytes[num5] != 0) && ((executor.recBytes[num5] & 0xc0) != 0xc0))) {
                        num5++;
                    }
                    num5 += 5;
                }
            }
            if (num7 > 0) {
                for (num9 = 1; num9 <= num7; num9++) {
                    int num10 = DnsResponseReader.ReadIdentifier(executor.recBytes, num5);
                    int num11 = DnsResponseReader.ReadSequenceNumber(executor.recBytes, num5);
                    string str = executor.readRecord(executor.recBytes, ref num5, query, type);
                    if (str != "") {
                        list2.Add(num10);
                        list3.Add(num11);
                        executor.nsList.Add(num9, str);
                        list.Add(str);
                    }
                }
            }
        }
        if (list.Count == 0) {
            return null;
        }
        string[] strArray = new string[list.Count];
        for (num2 = 0; num2 < list.Count; num2++) {
            strArray[num2] = Convert.ToString(list[num2]);
        }
        for (num2 = 0; num2 < list.Count; num2++) {
            list4.Add(new ResourceRecord(query, executor.recBytes, strArray[num2], (int)list3[num2], (ResponseClassType)list2[num2], type));
        }
        ResourceRecord[] recordArray = new ResourceRecord[list4.Count];
        for (num2 = 0; num2 < list4.Count; num2++) {
            recordArray[num2] = (ResourceRecord)list4[num2];
        }
        return recordArray;
    }
}
