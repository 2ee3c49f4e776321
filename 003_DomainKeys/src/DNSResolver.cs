/*
 * Looks up the TXT records for a name with the aspNetDns library and returns each record's answer
 * string; any failure gives an empty list instead of an exception.
 */
using System.Collections;


namespace DomainKeys
{
	public class DnsResolver
	{
        public DnsResolver()
        {
        }

		public static ArrayList GetTxtRecord(string domain)
		{
			ArrayList result=new ArrayList();
			try
			{
                aspNetDns.DnsQuery dns=new aspNetDns.DnsQuery();
                dns.HostName=domain;
                aspNetDns.Records.TextRecord[] textRecords = (aspNetDns.Records.TextRecord[])dns.GetDnsRecords(aspNetDns.DnsQueryType.TXT);
                if (textRecords.Length>0)
                {
                    foreach(aspNetDns.Records.TextRecord record in textRecords)
                        result.Add(record.AnswerString);
                }
			}
			catch{}
			return(result);
		}
	}
}
