/*
 * Loads an X509 certificate through the WSE classes, either from a file or as the first match for
 * the configured subject name in the local machine's personal store.
 */
using System;
using Microsoft.Web.Services.Security.X509;
using Microsoft.Web.Services.Security;

namespace DomainKeys
{
	public class certLoader
	{
		static public Microsoft.Web.Services.Security.X509.X509Certificate loadCertFromFile(string filename)
		{
            // An empty name or a file that fails to load gives null; the load error is logged.
            if (filename=="") return(null);
            try 
            { 
                return(Microsoft.Web.Services.Security.X509.X509Certificate.CreateCertFromFile(filename));
            }
            catch (Exception e) {Logger.LogEvent(Logger.DomainKeysLogFile,"Not valid binary DER or Base64 X509 certificate format: "+e.Message);}
    	    return(null);

		}

		static public Microsoft.Web.Services.Security.X509.X509Certificate loadCertFromStore()
		{

			X509CertificateStore machinestore=X509CertificateStore.LocalMachineStore("My");
			machinestore.OpenRead();
			// Only the first certificate found is used; null when none matches.
			X509CertificateCollection collection =machinestore.FindCertificateBySubjectName(Constants.certificateSubjectName);
			if (collection.Count>0) 
			{
				Logger.LogEvent(Logger.DomainKeysLogFile,"Loading: "+collection[0].GetName());	
				machinestore.Close();
                return(collection[0]);
			}
            else return(null);
		}

		/// <summary>
		/// Prints the name, issuer, serial number, expiry and Base64 public key to the console.
		/// </summary>
		private static void showCertInfo(X509Certificate x509cert)
		{
			//Display CERT Info
			System.Console.WriteLine("Name: "+x509cert.GetName());
			System.Console.WriteLine("Issuer: "+x509cert.GetIssuerName());
			System.Console.WriteLine("Serial Number: "+x509cert.GetSerialNumberString());
			System.Console.WriteLine("Expiration Date: "+x509cert.GetExpirationDateString());
			//Display CERT publickey
			byte[] publickey=x509cert.GetPublicKey();
			string b64public=System.Convert.ToBase64String(publickey);
			System.Console.WriteLine("PublicKey: "+b64public);

		}
	}
}
