using System;
using System.Security.Cryptography;

namespace DomainKeys
{
	/// <summary>
	/// This class wraps all signing and verification funcionality
	/// of the library. Signing is also produces DNS specfic data
	/// format.
	/// </summary>
	public class Signing
	{		
		/// <summary>
		/// Shared by every Signing instance. It is loaded on the first createSignature call and
		/// reused for the rest of the process lifetime.
		/// </summary>
		private static Microsoft.Web.Services.Security.X509.X509Certificate x509cert=null;

		public Signing()
		{
		}

		/// <summary>
		/// Verifies signature. Expects that signature is
		/// in DNS format.
		/// </summary>
		public bool verifySignature(string mail, string signature, string publicKey, string encodingString)
		{
			SHA1Managed sha=new SHA1Managed();
			
			//DNS specifies that canonicalized mail message is always in iso-8859-1 encoding.
			System.Text.Encoding encoding=System.Text.Encoding.GetEncoding(Constants.default_email_encoding);

			//But DomainKeys recommendation tells us to use 'c' tag to specify different encoding.
			if(encodingString!=string.Empty)
			{
				try
				{
					// If the 'c' tag names an encoding this system does not know, GetEncoding
					// throws, the exception is swallowed and iso-8859-1 stays in effect.
					encoding=System.Text.Encoding.GetEncoding(encodingString);
				}
				catch{}
			}

			// The hash covers the mail bytes in the encoding chosen above, so the text must be
			// encoded exactly as it was when signed.
			byte [] hash=sha.ComputeHash(encoding.GetBytes(mail));

			RSACryptoServiceProvider rsadecrypt=new RSACryptoServiceProvider();
			RSAParameters key=this.getKey(publicKey);
			if (key.Modulus==null) return false; //undecodable key: the signature cannot be good
			rsadecrypt.ImportParameters(key);

			RSAPKCS1SignatureDeformatter deformat=new RSAPKCS1SignatureDeformatter(rsadecrypt);
			deformat.SetHashAlgorithm("SHA1");
			
			//this should not be needed, due magically System.Convert would handle
			//the padding automatically. But apparently it does not work that way
			for(;signature.Length%4!=0;signature+="=");
			
			// After the padding loop the length is a multiple of four. For example, a
			// 130-character value gains two '=' characters and becomes 132.
			byte[] signature_data=System.Convert.FromBase64String(signature);
			if(deformat.VerifySignature(hash,signature_data))return true;
    		else return false;
		}

		private RSAParameters getKey(string strKey)
		{
			//DNS key may come without base64 padding.
			//Apparently System.Convert counts it as an error, so lets fix it here
			for(;strKey.Length%4!=0;strKey+="=");
			//But DNS key still comes as base64 so convert it
			byte[] keybytes=System.Convert.FromBase64String(strKey);

			RSAPubKeyData x509key=new RSAPubKeyData();
			RSAParameters keyparams=new RSAParameters();
			
			// On decode failure only a warning is logged, and the returned RSAParameters has no
			// exponent or modulus set.
			if(!x509key.DecodeSubjectPublicKeyInfo(keybytes))
				Logger.LogEvent(Logger.LogLevel.WARNING,Logger.DomainKeysLogFile,"FAILED to decode as X.509 SubjectPublicKeyInfo: " + strKey);
			else {
				//transfer key into RSAParameters format
				keyparams.Exponent = x509key.keyexponent;
				keyparams.Modulus = x509key.keymodulus;
			}
			return keyparams;
		}

		/// <summary>
		/// Signs given email message. Key is loaded from certificate store.
		/// Produces base64 signature that is ready to be put into message or DNS
		/// </summary>
		public string createSignature(string mail, string encodingString)
		{
			// Only the first call reads the certificate store. Later calls log and reuse the
			// cached certificate.
			if(x509cert==null)           // if in a static cache of the key, dont reload again.
				x509cert=certLoader.loadCertFromStore();
			else
                Logger.LogEvent(Logger.DomainKeysLogFile,"Using Cert in static cache: "+x509cert.GetName());


			SHA1Managed sha=new SHA1Managed();
			//same encoding as verifySignature: the mail's charset if this system knows it, else iso-8859-1
			System.Text.Encoding encoding=System.Text.Encoding.GetEncoding(Constants.default_email_encoding);
			if(encodingString!=string.Empty) try{encoding=System.Text.Encoding.GetEncoding(encodingString);}catch{}
			byte [] hash=sha.ComputeHash(encoding.GetBytes(mail));

			RSACryptoServiceProvider rsacrypt=new RSACryptoServiceProvider();
			// Passing true exports the private key, which is needed to create the signature.
			rsacrypt.ImportParameters(x509cert.Key.ExportParameters(true));
			RSAPKCS1SignatureFormatter format=new RSAPKCS1SignatureFormatter(rsacrypt);
			format.SetHashAlgorithm("SHA1");
			
			byte[] signature_data=format.CreateSignature(hash);
			return System.Convert.ToBase64String(signature_data);
		}
	}
}
