// Tests of aspNetDns (002) against the servers of tests/servers/start.sh: BIND on 127.0.0.1:53 with
// the test zone, stubs/MailB on 127.0.0.2:53, stubs/Whois on 127.0.0.1:43. Run as root.
using System;
using System.ComponentModel;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using aspNetDns;
using aspNetDns.Records;
using Xunit;

/// <summary>
/// Runs the DNS, ping, traceroute and whois clients against live local servers and checks what they
/// return. Each DNS test runs a real query, then reads the parsed record objects or the typed lists
/// of the composite records. The ping and traceroute tests read ICMP packets on loopback, where the
/// socket also sees the echo requests it sent. The Inline and OtherThread classes act as the
/// clients' SynchronizingObject: Inline runs each marshalled event call at once, while OtherThread
/// runs it on another thread.
/// </summary>
public class AspNetDnsTests
{
    const string Server = "127.0.0.1";
    const string OtherLoopback = "127.0.0.3";  // answers ping; a socket connected to it reads only its replies

    [Theory]
    [InlineData(DnsQueryType.A, "host.mail.example", "IP", "192.0.2.10")]
    [InlineData(DnsQueryType.AAAA, "host.mail.example", "Address", "2001:db8:0:0:0:0:0:10")]
    [InlineData(DnsQueryType.NS, "mail.example", "NSName", "ns1.mail.example")]
    [InlineData(DnsQueryType.CNAME, "www.mail.example", "CanonicalName", "host.mail.example")]
    [InlineData(DnsQueryType.SOA, "mail.example", "Serial", "2024010101")]
    [InlineData(DnsQueryType.MB, "user.mail.example", "MailBoxName", "host.mail.example")]
    [InlineData(DnsQueryType.MG, "user.mail.example", "MailGroupName", "member.mail.example")]
    [InlineData(DnsQueryType.MR, "user.mail.example", "NewName", "renamed.mail.example")]
    [InlineData(DnsQueryType.MD, "host.mail.example", "MailDestinationName", "mx.mail.example")]
    [InlineData(DnsQueryType.MF, "host.mail.example", "MailForwarderName", "mx.mail.example")]
    [InlineData(DnsQueryType.NULL, "host.mail.example", "Anything", "DE-AD-BE-EF")]
    [InlineData(DnsQueryType.WKS, "host.mail.example", "IPAddress", "192.0.2.10")]
    [InlineData(DnsQueryType.PTR, "192.0.2.10", "PointerName", "host.mail.example")]
    [InlineData(DnsQueryType.HINFO, "host.mail.example", "CPU", "PC-Intel")]
    [InlineData(DnsQueryType.MINFO, "user.mail.example", "RMailBox", "admin.mail.example")]
    [InlineData(DnsQueryType.MX, "host.mail.example", "Preference", "20")]
    [InlineData(DnsQueryType.TXT, "host.mail.example", "TextData", "v=test; text")]
    [InlineData(DnsQueryType.TXT, "quote.mail.example", "TextData", "say \"hi\"")]  // quoted, shorter than the name
    [InlineData(DnsQueryType.RP, "host.mail.example", "MailBoxName", "admin.mail.example")]
    [InlineData(DnsQueryType.AFSDB, "host.mail.example", "ServerName", "afs.mail.example")]
    [InlineData(DnsQueryType.X25, "host.mail.example", "PsdnAddress", "311061700956")]
    [InlineData(DnsQueryType.ISDN, "host.mail.example", "SubAddress", "004")]
    [InlineData(DnsQueryType.RT, "host.mail.example", "RouteHost", "relay.mail.example")]
    [InlineData(DnsQueryType.SRV, "_ldap._tcp.mail.example", "PortNumber", "389")]
    public void EachTypeParsesItsRecord(DnsQueryType type, string name, string field, string expected)
    {
        // Records come back as the base type. Single requires exactly one answer, so the zone must
        // hold exactly one record of each tested type for each name.
        ResourceRecord[] records = new DnsQuery(Server).GetDnsRecords(type, name);
        Assert.Single(records);
        // The property is looked up on the record's runtime type, so one theory covers every
        // record class. Convert.ToString lets numeric fields compare with the string column: for
        // example, Preference 20 becomes "20".
        Assert.Equal(expected, Convert.ToString(records[0].GetType().GetProperty(field).GetValue(records[0], null)));
    }

    [Fact]
    public void AnyFillsTheTypedListsIncludingCname()
    {
        ALLRecord all = ALLRecord.GetALLRecord("host.mail.example", Server);
        // RecordList holds every record of the ANY answer, whatever its type. HINFORecords holds
        // only the host information records from that same answer.
        Assert.Equal(11, all.RecordList.Count);
        Assert.Equal("Linux", ((HostInformationRecord)all.HINFORecords[0]).OS);
        Assert.Single(ALLRecord.GetALLRecord("www.mail.example", Server).CNAMERecords);
    }

    [Fact]
    public void CompositeEqualsItsCopy()
    {
        ALLRecord all = ALLRecord.GetALLRecord("host.mail.example", Server);
        // The copy constructor must produce an object that Equals reports as equal to its source.
        Assert.True(new ALLRecord(all).Equals(all));
    }

    [Fact]
    public void MailBReturnsMailboxGroupAndRename()
    {
        MailBRecord mailb = MailBRecord.GetMailBRecord("user.mail.example", "127.0.0.2");
        Assert.Equal("host.mail.example", ((MailBoxRecord)mailb.MBRecords[0]).MailBoxName);
        Assert.Single(mailb.MGRecords);
        Assert.Single(mailb.MRRecords);
        // BIND answers the MAILB query type with an empty array, not null. The mailbox records
        // above therefore come only from the server on 127.0.0.2.
        Assert.Empty(new DnsQuery(Server).GetDnsRecords(DnsQueryType.MAILB, "user.mail.example"));
    }

    [Fact]
    public void AsyncLookupCallsTheDelegateWithTheArray()
    {
        TextRecord[] result = null;
        ManualResetEvent done = new ManualResetEvent(false);
        // The callback receives the typed array on another thread. The event lets the test wait
        // for it, with a 10 s cap that is longer than the 5000 passed to the lookup.
        TextRecord.GetTextRecordsAsync("host.mail.example", 5000, new[] { Server }, r => { result = r; done.Set(); });
        Assert.True(done.WaitOne(10000));
        Assert.Equal("v=test; text", result[0].TextData);
    }

    [Fact]
    public void DefaultServersComeFromTheRegistry()
    {
        // The parameterless DnsQuery uses these default servers, so the local server must be among
        // them.
        Assert.Contains(Server, DnsQuery.GetDefaultDnsServers());
        // The cast only succeeds if GetDnsRecords builds a TextRecord[] at runtime for TXT
        // queries.
        TextRecord[] txt = (TextRecord[])new DnsQuery().GetDnsRecords(DnsQueryType.TXT, "host.mail.example");
        Assert.Equal("v=test; text", txt[0].AnswerString);
    }

    [Fact]
    public void NameWithoutRecordsGivesEmptyAndUnparsedTypesNull()
    {
        // An unknown name gives an empty array; so does MX for a name that has only a CNAME.
        Assert.Empty(new DnsQuery(Server).GetDnsRecords(DnsQueryType.A, "nothing.mail.example"));
        Assert.Empty(MailExchangeRecord.GetMailExchangeRecords("www.mail.example", Server));
        // GPOS is a type the library does not parse, so GetDnsRecords gives null rather than an
        // empty array.
        Assert.Null(new DnsQuery(Server).GetDnsRecords(DnsQueryType.GPOS, "host.mail.example"));
    }

    [Theory]
    [InlineData("127.0.0.9 ; 127.0.0.1", true)]  // list split on ';' or ',', spaces dropped, tried in order
    [InlineData("127.0.0.9", false)]             // no server answering
    public void ServerListIsTriedInOrder(string servers, bool found)
    {
        DnsQuery query = new DnsQuery(servers);
        query.TimeOut = 500;
        if (found)
            Assert.Single(query.GetDnsRecords(DnsQueryType.A, "host.mail.example"));
        else
            Assert.ThrowsAny<Exception>(() => query.GetDnsRecords(DnsQueryType.A, "host.mail.example"));
    }

    [Fact]
    public void PingGetsEchoReplies()
    {
        aspNetPing.ReplyPacketCollection replies = new aspNetPing.IcmpClient().Execute(Server, 2, 0);
        Assert.True(replies.PacketType() >= 1);  // on loopback the socket also reads its own requests
        // Both requests get replies, so the received count equals the requested count of 2.
        Assert.Equal(2, replies.RecievedCount);
        Assert.Contains("Percent Lost", replies.ToString());
    }

    [Fact]
    public void PingReadsTheFieldsOfItsOwnEchoRequests()
    {
        aspNetPing.IcmpClient client = new aspNetPing.IcmpClient();
        aspNetPing.ReplyPacketCollection replies = client.Execute(Server, 2, 0);
        int requests = 0;
        foreach (aspNetPing.ReplyPacket reply in replies)
            if (reply.Type == aspNetPing.IcmpType.EchoRequest)
            {
                requests++;
                // The echo requests the client sent carry identifier 1 and the client's Message
                // text in ASCII.
                Assert.Equal(1, reply.Identifier);
                Assert.Equal(client.Message, Encoding.ASCII.GetString(reply.Message));
            }
        Assert.True(requests >= 1);  // on loopback the socket reads its own requests
    }

    [Fact]
    public void PingWithSynchronizingObjectSendsTheChangedPacket()
    {
        // The test passes only if the client waits for the marshalled BeforeSend handler before
        // sending. A BeginInvoke here runs 100 ms later, after the packet has already gone out.
        aspNetPing.IcmpClient client = new aspNetPing.IcmpClient { SynchronizingObject = new OtherThread() };
        client.BeforeSend += (s, e) => e.Packet.Message = Encoding.ASCII.GetBytes("changed by the handler");
        aspNetPing.ReplyPacketCollection replies = client.Execute(OtherLoopback, 1, 0);
        Assert.False(replies[0].TimedOut);
        Assert.Equal("changed by the handler", Encoding.ASCII.GetString(replies[0].Message));
    }

    [Fact]
    public void PingWithSynchronizingObjectStopsWhenAHandlerCancels()
    {
        aspNetPing.IcmpClient client = new aspNetPing.IcmpClient { SynchronizingObject = new OtherThread() };
        client.Received += (s, e) => e.Cancel = true;
        IAsyncResult run = client.BeginExecute(Server, 0, 100, null, null);  // count 0: until cancelled
        // The wait returns true only if the cancel set in Received ended the loop, since count 0
        // never ends by itself.
        bool ended = run.AsyncWaitHandle.WaitOne(5000);
        client.Dispose();  // ends a loop that went on
        Assert.True(ended);
        // The test requires that a run ended by cancel returns an empty collection.
        Assert.Empty(client.EndExecute(run));
    }

    [Fact]
    public void TraceRouteDoesEveryHopAndLogsPackets()
    {
        aspNetTraceRoute.TraceRouteClient client = new aspNetTraceRoute.TraceRouteClient();
        // Inline runs WriteLogEntry on the calling thread, so lastEntry is already set when
        // TraceRoute returns.
        client.Logger = new PacketLog { InMemory = true, SynchronizingObject = new Inline() };
        string lastEntry = null;
        client.Logger.WriteLogEntry += (s, e) => lastEntry = e.LogEntry;
        aspNetTraceRoute.TraceRouteReplyCollection hops = client.TraceRoute(Server, 1, true);
        // Loopback is reached at the first hop, so exactly one hop is listed.
        Assert.Equal(1, hops.Count);
        Assert.False(hops[0].TimedOut);
        Assert.Equal("localhost", hops[0].HostName);
        Assert.Contains("RECEIVED BINARY DATA", client.Logger.ToString());
        Assert.NotNull(lastEntry);
    }

    [Fact]
    public void WhoisAnswersFromTheServerAndFiresItsEvent()
    {
        // With Inline, QueryEvent fires before Query returns, so fired can be checked right after.
        aspNetWhois.Whois whois = new aspNetWhois.Whois(Server, "mail.example") { SynchronizingObject = new Inline() };
        string fired = null;
        whois.QueryEvent += (s, e) => fired = e.Results;
        Assert.Contains("Example Registrar", whois.Query());
        Assert.Contains("Example Registrar", fired);
        Assert.Contains("No match", aspNetWhois.Whois.QueryNow(Server, "nothing.example", 5000));
        // Nothing listens on port 4343, so the connection is refused and Query throws
        // SocketException.
        whois.Port = 4343;
        Assert.Throws<SocketException>(() => whois.Query());
    }

    [Fact]
    public void ProductInfoIsVersionAndNoTrial()
    {
        DnsQuery dns = new DnsQuery(Server);
        string version = typeof(DnsQuery).Assembly.GetName().Version.ToString();
        Assert.Equal(version, dns.VersionNumber());
        Assert.Equal(version, new aspNetPing.IcmpClient().VersionNumber());
        // No trial: the texts carry no expiry date.
        foreach (string text in new[] { dns.ExpirationDate(), new aspNetWhois.Whois().ExpirationDate(),
                                        new aspNetPing.IcmpClient().ExpirationDate(), new aspNetTraceRoute.TraceRouteClient().ExpirationDate() })
            Assert.Matches(@"^\D+$", text);
    }

    // Runs marshalled event calls at once, as a form's SynchronizingObject would on its thread.
    class Inline : ISynchronizeInvoke
    {
        /// <summary>
        /// Returning true makes the clients route every event call through this object.
        /// </summary>
        public bool InvokeRequired { get { return true; } }
        /// <summary>
        /// The call has already run, so there is nothing to wait on and null is returned.
        /// </summary>
        public IAsyncResult BeginInvoke(Delegate method, object[] args) { method.DynamicInvoke(args); return null; }
        public object EndInvoke(IAsyncResult result) { return null; }
        public object Invoke(Delegate method, object[] args) { return method.DynamicInvoke(args); }
    }

    // Runs marshalled event calls on a thread of its own, as a busy form's thread would: a call queued by
    // BeginInvoke runs a moment later, Invoke waits for the call.
    class OtherThread : ISynchronizeInvoke
    {
        public bool InvokeRequired { get { return true; } }
        public IAsyncResult BeginInvoke(Delegate method, object[] args)
        {
            // The 100 ms delay on a pool thread stands for a busy UI thread. The caller is not
            // held up by it.
            ThreadPool.QueueUserWorkItem(_ => { Thread.Sleep(100); method.DynamicInvoke(args); });
            return null;
        }
        public object EndInvoke(IAsyncResult result) { return null; }
        public object Invoke(Delegate method, object[] args)
        {
            object result = null;
            // A new thread runs the call while Join blocks the caller. The caller therefore
            // resumes only after the handler has finished, and it gets the handler's return value.
            Thread thread = new Thread(() => result = method.DynamicInvoke(args));
            thread.Start();
            thread.Join();
            return result;
        }
    }
}
