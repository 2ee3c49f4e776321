/*
 * Holds one DNS key or policy record: buildFromDns fetches the TXT strings for a name and joins
 * them, and buildEntry parses the semicolon-separated tags into the public fields. Fields keep
 * their initial values when a tag is absent.
 */
using System;

namespace DomainKeys
{
	public class DNSEntry
	{
        public string public_key_data="";
        /// <summary>
        /// A record with no t= tag counts as testing.
        /// </summary>
        public bool testing_mode=true;
        public string reporting_email_address="";
        public char outbound_signing_policy='~';
        public string notes="";
        public string key_type="rsa";
        public int granularity_of_the_key=0;

		public bool buildFromDns(string domain)
		{
			return(buildFromDns(domain,true));
		}

		/// <summary>
		/// False when the lookup returns nothing or throws; the exception is logged, not passed on.
		/// Policy lookups pass false because they need no p= tag.
		/// </summary>
		public bool buildFromDns(string domain,bool checkMandatoryFields)
		{

			try
			{
				System.Collections.ArrayList entries=DnsResolver.GetTxtRecord(domain);

				//Join all stings into one
				string candidate=string.Empty;
				foreach(string s in entries)
					candidate+=s;

                // The strings are joined with no separator, so a record split over several strings
                // is read as one.
                if (candidate!=string.Empty)
				{
                    return(buildEntry(candidate,checkMandatoryFields));
				}
			}
			catch(Exception e)
			{
				Logger.LogEvent(Logger.LogLevel.WARNING,Logger.DomainKeysLogFile,"Error getDomainKeysDNSEntry: "+e.Message);
			}
			return(false);
		}

		private bool buildEntry(string dnsline,bool checkMandatoryFields)
		{
			if (dnsline==null || dnsline.Trim()=="") return(false);

			string[] res=dnsline.Split(';');
			string param;
			bool keyTagFound=false;

			foreach (string s in res)
			{
				param=s.Trim();
				if (param.StartsWith("p=")) keyTagFound=true; //an empty p= is a revoked key, not a missing one
				// Pieces shorter than three characters are skipped, so an empty p= leaves
				// public_key_data empty, which the verifier reads as a revoked key.
				if (param=="" || param.Length<3) continue;
				// Only the first character picks the tag and the value starts after the second, so
				// each piece is expected to look like x=value.
				switch(param[0])
				{
					case 'p':
						public_key_data=param.Substring(2).Trim();
						break;
					case 't':
						// Any t= value other than y turns testing mode off.
						testing_mode=(param.Substring(2).Trim()=="y"?true:false);
						break;
					case 'r':
						reporting_email_address=param.Substring(2).Trim();
						break;
					case 'o':
						outbound_signing_policy=param.Substring(2).Trim()[0];
						break;
					case 'n':
						notes=param.Substring(2).Trim();
						break;
					case 'k':
						key_type=param.Substring(2).Trim();
						break;
					case 'g':
						// A non-numeric g= value leaves the granularity unchanged.
						try{granularity_of_the_key=System.Convert.ToInt32(param.Substring(2).Trim());}
						catch{}
						break;
					default:
						Logger.LogEvent(Logger.LogLevel.WARNING,Logger.DomainKeysLogFile,"Unknown tag: "+param);
						break;
				}
            
			}
			if (checkMandatoryFields && !keyTagFound) return(false);
			return(true);
		}

		private void displayEntry()
		{
			System.Console.WriteLine("public_key_data: "+public_key_data);
			System.Console.WriteLine("testing_mode: "+testing_mode);
			System.Console.WriteLine("reporting_email_address: "+reporting_email_address);
			System.Console.WriteLine("outbound_signing_policy: "+outbound_signing_policy);
			System.Console.WriteLine("notes: "+notes);
			System.Console.WriteLine("key_type: "+key_type);
			System.Console.WriteLine("granularity_of_the_key: "+granularity_of_the_key);
		}
	}
}
