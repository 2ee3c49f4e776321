// Example for aspNetDns (002): DNS lookups, ping, traceroute and whois through the library.
// Needs the local servers of tests/servers/start.sh; run as root for ping and trace.
using System;
using System.Reflection;
using aspNetDns;
using aspNetDns.Records;

class Program
{
    static int Main(string[] args)
    {
        // The lookup form needs at least a type and a name; a fourth argument, if present, is the
        // server to ask, and any arguments after it are ignored.
        if (args.Length >= 3 && args[0] == "lookup")
        {
            // The type is matched to a DnsQueryType name without regard to case, so "mx" and "MX"
            // both work; a name that is not in the enum makes Enum.Parse throw an
            // ArgumentException.
            DnsQueryType type = (DnsQueryType)Enum.Parse(typeof(DnsQueryType), args[1], true);
            DnsQuery query = args.Length > 3 ? new DnsQuery(args[3]) : new DnsQuery();
            ResourceRecord[] records = query.GetDnsRecords(type, args[2]);
            // The count prints as 0 when GetDnsRecords returns null instead of an array.
            Console.WriteLine("{0} {1}: {2} record(s)", type, args[2], records == null ? 0 : records.Length);
            // A null result becomes an empty array, so the loop is skipped instead of throwing.
            foreach (ResourceRecord record in records ?? new ResourceRecord[0])
            {
                Console.WriteLine("{0} ({1}) TTL {2}", record.Name, record.GetType().Name, record.TTL);
                // DeclaredOnly lists only the properties of the record's own class, not inherited
                // ones, so each record type shows just its own fields.
                foreach (PropertyInfo p in record.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    object value = p.GetValue(record, null);
                    // A byte array prints as its length, not as its contents.
                    Console.WriteLine("  {0} = {1}", p.Name, value is byte[] ? ((byte[])value).Length + " bytes" : value);
                }
            }
        }
        else if (args.Length == 2 && args[0] == "ping")
            Console.WriteLine(aspNetPing.IcmpClient.Ping(args[1]));
        else if (args.Length == 2 && args[0] == "trace")
            Console.WriteLine(aspNetTraceRoute.TraceRouteClient.Trace(args[1]));
        else if (args.Length == 3 && args[0] == "whois")
            Console.WriteLine(aspNetWhois.Whois.QueryNow(args[1], args[2]));
        else
        {
            // This also covers a known command with the wrong number of arguments; ping and trace
            // need exactly one host, and whois needs exactly a server and a query.
            Console.WriteLine("usage: DnsExample.exe lookup <TYPE> <name> [server] | ping <host> | trace <host> | whois <server> <query>");
            return 1;
        }
        return 0;
    }
}
