/*
 * Splits a raw message once through HeadersUtils, keeps the unfolded header lines and the body,
 * and finds the signature header and the sending domain from them. When a signature header exists,
 * only the headers below it count for the sending domain and for canonicalization; otherwise all
 * headers do. canonicalize picks the requested headers, appends the body and applies the simple or
 * nofws form.
 */
using System;

namespace DomainKeys
{
	public class Canonicalization
	{
		private System.Collections.ArrayList header;
		private string body;
		private string p_domainkeySignature;		
		private string p_sendingDomain;

		public Canonicalization(string mail, HeadersUtils headers)
		{
			header=headers.ExtractHeader(mail);
			body=headers.Body;
			// getHeader lowercases each header line but not the name, so the tag is lowercased
			// here; the result is the text after the tag, or null.
			p_domainkeySignature=getHeader(header,Constants.domainkeyHeaderTag.Trim().ToLower());
            p_sendingDomain=getSendingDomain();
		}

		public string domainkeySignature
		{
			get{return(p_domainkeySignature);}
		}

		public string sendingDomain
		{
			get{return(p_sendingDomain);}
		}
		public string domainkeyBaseDomain
		{
			get{return(Constants.dnsNamespace+"."+p_sendingDomain);}
		}

		private string getSendingDomain()
		{
			System.Collections.ArrayList evaluateHeader=signedHeaders;
			if (evaluateHeader==null) evaluateHeader=header;
			string fromHeaderValue=getHeader(evaluateHeader,Constants.fromHeader);
			string senderHeaderValue=getHeader(evaluateHeader,Constants.senderHeader);
			string replyToHeaderValue=getHeader(evaluateHeader,Constants.replyToHeader);

			//using Sender: if it exist  else Reply-to: if it exists else take from:
			if (senderHeaderValue!=null) return (extractDomain(senderHeaderValue));
			else if (replyToHeaderValue!=null) return (extractDomain(replyToHeaderValue));
			else if (fromHeaderValue!=null) return (extractDomain(fromHeaderValue));
			else return(null);
        
		}

		/// <summary>
		/// First match wins, by prefix on the lowercased line; the name must already be lowercase,
		/// and the value is the rest of the line, trimmed.
		/// </summary>
		private string getHeader(System.Collections.ArrayList headerList,string name)
		{

			foreach (string param in headerList)
				if (param.ToLower().StartsWith(name))
					return(param.Substring(name.Length).Trim());
			return(null);
		}

		private string extractDomain(string emailAddress)
		{
			System.Text.RegularExpressions.Regex rl=new System.Text.RegularExpressions.Regex(@"[\.\w\-]+\@[\w\-]+[\.\w\-]+",System.Text.RegularExpressions.RegexOptions.Singleline);
			
			System.Text.RegularExpressions.Match fromMatch=rl.Match(emailAddress);
			
			if (fromMatch.Groups.Count==0) return(null);
			string fromAddress=fromMatch.Groups[0].ToString();

			Logger.LogEvent(Logger.DomainKeysLogFile,"From: "+fromAddress);
			
			System.Text.RegularExpressions.Regex rdomain=new System.Text.RegularExpressions.Regex(@"^*@(?<domain>\S+)");
			if (rdomain.IsMatch(fromAddress))
			{	
				return(rdomain.Match(fromAddress).Result("${domain}"));
			}
			else return(null);
		}

		public string canonicalize(string method,System.Collections.ArrayList headersUsed)
		{
			string result="";
			System.Collections.ArrayList evaluateHeader=signedHeaders;
			if (evaluateHeader==null) evaluateHeader=header;

            // A null list means the signature had no h= tag, so every evaluated header is included
            // in message order.
            if (headersUsed==null)
			foreach (string headerentry in evaluateHeader)
			{
				result+=headerentry+"\r\n";
			}
			else
			{
				// Output follows the order of headersUsed, not the message, and every line with a
				// matching name is included, so a repeated header appears once per occurrence.
				foreach (string canonEntry in headersUsed)
				foreach (string headerentry in evaluateHeader)
				{
					if (headerentry.ToLower().StartsWith(canonEntry.ToLower()+":")) 
						result+=headerentry+"\r\n";
				}
			}
			result+="\r\n"+body;

			if (method.ToLower().Equals("simple")) return(canon_simple(result));
			else if (method.ToLower().Equals("nofws")) return(canon_nofws(result));
			else
			{
				Logger.LogEvent(Logger.LogLevel.WARNING,Logger.DomainKeysLogFile,"Unknown canonicalization method: "+method);
				return(null);
			}
		}

		/// <summary>
		/// Checks the full header list, not only headers below a signature; names must be lowercase
		/// to match, and the input order is kept.
		/// </summary>
		public System.Collections.ArrayList getPresentHeaders(System.Collections.ArrayList requiredList)
		{
			System.Collections.ArrayList result=new System.Collections.ArrayList();
			foreach (string s in requiredList)
				if (getHeader(header,s)!=null) result.Add(s);

			return(result);
		}

		/// <summary>
		/// Example: with four headers and the signature header at index 1, GetRange(2, 2) returns
		/// the last two. Null rather than an empty list means no signature header, and callers then
		/// fall back to all headers.
		/// </summary>
		private System.Collections.ArrayList signedHeaders
		{
			get
			{
				int indexSignature;
				bool domainKeyHeaderFound=false;
				for(indexSignature=0;indexSignature<header.Count;indexSignature++)
				{
					if (header[indexSignature].ToString().ToLower().StartsWith(Constants.domainkeyHeaderTag.Trim().ToLower())) 
					{
						domainKeyHeaderFound=true;
						break;
					}
				}
				if (domainKeyHeaderFound==false) return(null);
				System.Collections.ArrayList res=new System.Collections.ArrayList();
				res.AddRange(header.GetRange(indexSignature+1,header.Count-indexSignature-1));
                return(res);
			}
		}

		/// <summary>
		/// Every line ending becomes CRLF and all trailing CR and LF characters collapse to one
		/// CRLF, so text ending in two CRLFs ends in one.
		/// </summary>
		private string canon_simple(string mail)
		{
			string res="";
			res=mail.Replace("\r","");
			res=res.Replace("\n","\r\n");
			res=res.TrimEnd("\r\n".ToCharArray());
			res+="\r\n";
			return(res);
		}

		/// <summary>
		/// Same as canon_simple, but first removes every space and tab anywhere in the headers and
		/// body.
		/// </summary>
		private string canon_nofws(string mail)
		{
			string res="";
			res=mail.Replace("\r","");
			res=res.Replace("\t","");
			res=res.Replace(" ","");
			res=res.Replace("\n","\r\n");
			res=res.TrimEnd("\r\n".ToCharArray());
			res+="\r\n";

			return(res);
		}


	}
}
