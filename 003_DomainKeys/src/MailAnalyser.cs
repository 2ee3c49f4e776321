/*
 * Verifies a received message: SignatureVerify builds a Canonicalization, checks the signature
 * against the key published in DNS, and on failure looks up the sending domain's policy record.
 * The outcome has two parts: the returned boolean and checkStatus, which the checks set along the
 * way and which checkStatusHeader and checkStatusStr turn into text. The headersUtils field fills
 * during canonicalization and is read again for the charset.
 */
using System;

namespace DomainKeys
{

	public class MailAnalyser
	{
		private DomainKey_Status p_checkStatus;

		private HeadersUtils headersUtils=new HeadersUtils();
		public MailAnalyser()
		{
		}

		//Read only properties

		public DomainKey_Status checkStatus
		{
			get{return(p_checkStatus);}
		}

		private TestMode testMode=TestMode.None;

		public TestMode TestMode
		{
			get{return testMode;}
		}


		public string checkStatusHeader
		{
			get{
				// The status word is placed between two configured constants.
				string result=Constants.domainkeyHeaderStatusTag;
				switch (checkStatus)
				{
					case DomainKey_Status.good:
						result+="good";break;
					case DomainKey_Status.bad:
						result+="bad";break;
					case DomainKey_Status.nokey:
						result+="no key";break;
					case DomainKey_Status.revoked:
						result+="revoked";break;
					case DomainKey_Status.nosignature:
						result+="no signature";break;
					case DomainKey_Status.badformat:
						result+="bad format";break;
					case DomainKey_Status.nonparticipant:
						result+="non participant";break;
					case DomainKey_Status.rejected:
						result+="rejected";break;
					case DomainKey_Status.error:
						result+="error";break;
					default:
						result+="unknown";break;
				}
				result+=Constants.domainkeyHeaderStatusString;
				return(result);
			}
		}

		public string checkStatusStr
		{
			get
			{
				string result="";
				switch (checkStatus)
				{
					case DomainKey_Status.good:
						result+="good";break;
					case DomainKey_Status.bad:
						result+="bad";break;
					case DomainKey_Status.nokey:
						result+="no key";break;
					case DomainKey_Status.revoked:
						result+="revoked";break;
					case DomainKey_Status.nosignature:
						result+="no signature";break;
					case DomainKey_Status.badformat:
						result+="bad format";break;
					case DomainKey_Status.nonparticipant:
						result+="non participant";break;
					case DomainKey_Status.rejected:
						result+="rejected";break;
					case DomainKey_Status.error:
						result+="error";break;
					default:
						result+="unknown";break;
				}
				return(result);
			}
		}

		/// <summary>
		/// Returns false only when the signature check fails and the policy is '-'; a bad or
		/// missing signature under any other policy still returns true, with the reason left in
		/// checkStatus.
		/// </summary>
		public bool SignatureVerify(string mail)
		{
			Canonicalization canon=new Canonicalization(mail,headersUtils);
			if (checkSignature(canon)) return(true);
			// domainkeyBaseDomain puts the namespace in front of the sending domain, with no
			// selector.
			return(checkPolicy(canon.domainkeyBaseDomain,mail));
		}

		/// <summary>
		/// A found record in testing mode accepts the mail and mails a copy to any r= address; '~'
		/// and any other policy besides '-' accept it. With no record, one subdomain is removed and
		/// the lookup repeats until three labels remain, where a missing signature becomes
		/// nonparticipant.
		/// </summary>
		private bool checkPolicy(string domain,string mail)
		{
			DNSEntry entry=new DNSEntry();

			if(entry.buildFromDns(domain,false))
			{
				if (entry.testing_mode)
				{
					if (entry.reporting_email_address!="") sendmailReport(entry.reporting_email_address,mail);
					return(true);
				}
				if (entry.outbound_signing_policy=='~') return(true);
				if (entry.outbound_signing_policy=='-') {p_checkStatus=DomainKey_Status.rejected;return(false);}
			}
			else
			{
				//if we cannot find the dns, try without each subdomains until no more (minimum 2 domains like ebay.com)
				int level=domain.Split('.').Length;
				if (level<=3) 
				{
					if (p_checkStatus==DomainKey_Status.nosignature) 
						p_checkStatus=DomainKey_Status.nonparticipant;
				}
				else return(checkPolicy(removeSubdomain(domain,level),mail));
			}
			return(true);
		}

		/// <summary>
		/// Drops the first two labels and puts the namespace back in front: with a one-label
		/// namespace N, N.mail.example.com (4 labels) becomes N.example.com, whose 3 labels stop
		/// the recursion.
		/// </summary>
		private string removeSubdomain(string domain,int length)
		{
			string[] parts=domain.Split('.');
			string headname=string.Empty;
			for (int i=2;i<length;i++)headname+=parts[i]+".";
			
			return(Constants.dnsNamespace+"."+headname.TrimEnd(new char[]{'.'}));
		}

		private bool checkSignature(Canonicalization ca)
		{
			//Verify signature
			if (ca.domainkeySignature!=null)
			{
                HeaderEntry header=new HeaderEntry();
				if (header.build(ca.domainkeySignature))
				{
					//Check that the sending domain belongs to the signing domain, cannot sign an alien domain
					if (ca.sendingDomain==null || !("."+ca.sendingDomain.ToLower()).EndsWith("."+header.domain_name.ToLower()))
					{
						Logger.LogEvent(Logger.DomainKeysLogFile,"Error: Sender domain does not match domain found in domainKeys header: "+ca.sendingDomain+" <> "+header.domain_name);
						p_checkStatus=DomainKey_Status.badformat;
						return(false);
					}
                    DNSEntry entry=new DNSEntry();
					// This lookup requires a p= tag; an empty p= value marks a revoked key.
					if (entry.buildFromDns(header.domainKey_Domain)) 
					{
						if (entry.public_key_data.Trim()==string.Empty) //key revoked, no need to perform the check
						{
							p_checkStatus=DomainKey_Status.revoked;
							return(false);
						}
						// With no h= tag the list is null, and all headers below the signature are
						// canonicalized.
						string canonicalized=ca.canonicalize(header.canonicalization_algorithm,header.list_of_header_fields);
						Signing sign=new Signing();
						bool verified=sign.verifySignature(canonicalized,header.signature_data,entry.public_key_data,headersUtils.GetEncoding());
						// testMode is set only after a key record was found.
						testMode=(entry.testing_mode?TestMode.Testing:TestMode.Production);
						if (verified) p_checkStatus=DomainKey_Status.good;
						else p_checkStatus=DomainKey_Status.bad;
						return(verified);
					}
					else p_checkStatus=DomainKey_Status.nokey;
				}
				else p_checkStatus=DomainKey_Status.badformat;
			}
			else 
			{
				p_checkStatus=DomainKey_Status.nosignature;
				Logger.LogEvent(Logger.DomainKeysLogFile,"No header DomainKey-Signature found.");
			}


			return(false);
		}

			
		/// <summary>
		/// Sends the whole message as the body, with the current status in the subject; send errors
		/// are logged, not thrown.
		/// </summary>
		private void sendmailReport(string dest,string mail)
		{
			try
			{
				System.Net.Mail.SmtpClient smtp=new System.Net.Mail.SmtpClient(Constants.smtp_host,Constants.smtp_port);
				smtp.Send(Constants.report_sender_address,dest,"DomainKeys report: "+checkStatusStr,mail);
			}
			catch(Exception e)
			{
				Logger.LogEvent(Logger.LogLevel.WARNING,Logger.DomainKeysLogFile,"Error sending report to "+dest+": "+e.Message);
			}
		}
	}
}
