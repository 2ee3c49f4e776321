/*
 * Holds the tags of a signature header in both directions: build parses a received header value
 * into the fields, and rebuiltHeader writes the fields back out as a header line for MailSigner.
 * Algorithm, canonicalization and query method start from configured defaults, so a parsed header
 * that omits them takes those values.
 */
using System;

namespace DomainKeys
{
	public class HeaderEntry
	{
        public string algorithm=Constants.algorithm;
        public string signature_data="";
        public string canonicalization_algorithm=Constants.canonicalization_algorithm_default_if_not_specified;
        public string domain_name="";
        public System.Collections.ArrayList list_of_header_fields=null;
        public string query_method=Constants.query_method;
        public string selector="";

		/// <summary>
		/// The key record name: selector s1 and domain example.com give s1, then the namespace,
		/// then example.com, joined by dots.
		/// </summary>
		public string domainKey_Domain
		{
			get{
					if (selector!="") return(selector+"."+Constants.dnsNamespace+"."+domain_name);
					else return(Constants.dnsNamespace+"."+domain_name);}
		}

		/// <summary>
		/// Null if selector, domain or signature is empty. The h= and b= tags start on folded lines
		/// (CRLF plus tab), and the trailing space is trimmed so the line ends in ';' and CRLF.
		/// </summary>
		public string rebuiltHeader
		{
			get
			{
				string result=Constants.domainkeyHeaderTag;
				if (algorithm.Trim()!="") result+="a="+algorithm.Trim()+"; ";
				if (canonicalization_algorithm.Trim()!="") result+="c="+canonicalization_algorithm.Trim()+"; ";
				if (selector.Trim()!="") result+="s="+selector.Trim()+"; ";
				else return(null);
				if (domain_name.Trim()!="") result+="d="+domain_name.Trim()+"; ";
				else return(null);
				if (query_method.Trim()!="") result+="q="+query_method.Trim()+"; ";
				if (list_of_header_fields!=null && list_of_header_fields.Count>0) 
				{
					string headerlist="";
					// Example: [from, subject] becomes 'from:subject'.
					foreach (string hf in list_of_header_fields) headerlist+=hf+":";
					result+="\r\n\th="+headerlist.TrimEnd(new char[]{':'})+"; ";
				}
				if (signature_data.Trim()!="") result+="\r\n\tb="+signature_data.Trim()+"; ";
				else return(null);
                return(result.Trim()+"\r\n");
			}
		}

		public bool build(string headerline)
		{
			if (headerline==null || headerline.Trim()=="") 
			{
				Logger.LogEvent(Logger.DomainKeysLogFile,"Header line is empty.");
				return(false);
			}

			string[] res=headerline.Split(';');
			string param;

			foreach (string s in res)
			{
				param=s.Trim();
				// Pieces shorter than three characters are skipped, only the first character
				// selects the tag, and the value is everything after the second character,
				// trimmed.
				if (param=="" || param.Length<3) continue;
				switch(param[0])
				{
					case 'a':
						algorithm=param.Substring(2).Trim();
						break;
					case 'b':
						signature_data=param.Substring(2).Trim();
						break;
					case 'c':
						canonicalization_algorithm=param.Substring(2).Trim();
						break;
					case 'd':
						domain_name=param.Substring(2).Trim();
						break;
					case 'h':
						// Repeated h= tags append to the same list instead of replacing it.
						try{if (list_of_header_fields==null) list_of_header_fields=new System.Collections.ArrayList();
							list_of_header_fields.AddRange(param.Substring(2).Trim().Split(':'));}catch{}
						break;
					case 'q':
						query_method=param.Substring(2).Trim();
						break;
					case 's':
						selector=param.Substring(2).Trim();
						break;
					default:
						Logger.LogEvent(Logger.LogLevel.WARNING,Logger.DomainKeysLogFile,"Unknown tag: "+param);
						break;
				}
            
			}
			// b=, d= and s= are required; a header missing any of them fails to build.
			if (signature_data=="") 
			{
				Logger.LogEvent(Logger.DomainKeysLogFile,"No signature data found.");
				return(false);
			}
			if (domain_name=="") 
			{
				Logger.LogEvent(Logger.DomainKeysLogFile,"No domain_name found.");
				return(false);
			}
			if (selector=="") 
			{
				Logger.LogEvent(Logger.DomainKeysLogFile,"No selector found.");
				return(false);
			}
			return(true);
		}

		private void displayEntry()
		{
			System.Console.WriteLine("algorithm: "+algorithm);
			System.Console.WriteLine("signature_data: "+signature_data);
			System.Console.WriteLine("canonicalization_algorithm: "+canonicalization_algorithm);
			System.Console.WriteLine("domain_name: "+domain_name);
			System.Console.Write("list_of_header_fields: ");
			foreach (string s in list_of_header_fields) System.Console.Write(s+":");
			System.Console.WriteLine("");
			System.Console.WriteLine("query_method: "+query_method);
			System.Console.WriteLine("selector: "+selector);
		}
	}
}
