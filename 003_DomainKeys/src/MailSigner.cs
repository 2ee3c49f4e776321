/*
 * Signs outgoing mail for the configured domain. It refuses messages that already carry a
 * signature header or come from another domain, then canonicalizes the configured headers and the
 * body, signs the result and keeps the rebuilt signature header in signedHeader.
 */
using System;
using System.Collections;
using System.Security.Cryptography;

using Microsoft.Web.Services.Security;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Web.Services.Security.X509;

namespace DomainKeys
{
	public class MailSigner
	{
		private System.Collections.ArrayList list_of_header_fields;
		private string p_signedHeader;

		public MailSigner()
		{
			list_of_header_fields=Constants.list_of_header_fields;
		}
		
		
		public bool signMail(string mail)
		{
			HeadersUtils headersUtils=new HeadersUtils();
			Canonicalization canon=new Canonicalization(mail,headersUtils);
			if (canon.domainkeySignature!=null & canon.domainkeySignature!="")
			{
				Logger.LogEvent(Logger.DomainKeysLogFile,"Skipping signing, DomainKey Signature already present !");
				return(false);
			}
			// Accepts the configured domain or any subdomain; only the sending domain is
			// lowercased, so the constant must be lowercase to match.
			if (canon.sendingDomain==null || !("."+canon.sendingDomain.ToLower()).EndsWith("."+Constants.domain_name))
			{
				//Skip emails of domains we do not handle
				Logger.LogEvent(Logger.DomainKeysLogFile,"Skipping signing, Domain is not handled by us: "+(canon.sendingDomain!=null?canon.sendingDomain:"null"));
				return(false);
			}

          string canon_data=canon.canonicalize(Constants.canonicalization_algorithm, list_of_header_fields);
          // h= lists only the configured headers present in the mail, in the configured order,
          // which is the order canonicalize used, so a verifier rebuilds the same text.
          System.Collections.ArrayList activeHeader=canon.getPresentHeaders(list_of_header_fields);
          Signing sign=new Signing();
          string sig=sign.createSignature(canon_data,headersUtils.GetEncoding());

          HeaderEntry signature=new HeaderEntry();
		  signature.canonicalization_algorithm=Constants.canonicalization_algorithm;
		  signature.list_of_header_fields=activeHeader;
		  signature.signature_data=sig;
		  signature.domain_name=Constants.domain_name;
		  signature.selector=Constants.selector;
		  signature.query_method=Constants.query_method;
		  signature.algorithm=Constants.algorithm;
		  // rebuiltHeader is null if selector, domain or signature is empty, so signedHeader can
		  // be null after signMail returns true.
		  p_signedHeader=signature.rebuiltHeader;
		  	    	  
          return(true);
			
		}

		public string signedHeader
		{
			get{return(p_signedHeader);}
		}
	}
}
