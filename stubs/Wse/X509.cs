// Stand-in for WSE 1.0's Microsoft.Web.Services.Security.X509 (Microsoft.Web.Services.dll), which no
// registry serves: the members 003_DomainKeys calls, handed on to System.Security.Cryptography.X509Certificates.
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Microsoft.Web.Services.Security.X509
{
	public class X509Certificate : X509Certificate2
	{
		public X509Certificate(X509Certificate2 certificate) : base(certificate) {}
		public X509Certificate(string fileName) : base(fileName) {}

		// The private key when the certificate has one, else the public key.
		public RSA Key
		{
			get { return (RSA)(HasPrivateKey ? PrivateKey : PublicKey.Key); }
		}

		public static X509Certificate CreateCertFromFile(string fileName)
		{
			return new X509Certificate(fileName);
		}
	}

	public class X509CertificateCollection : System.Collections.CollectionBase
	{
		public X509Certificate this[int index]
		{
			get { return (X509Certificate)List[index]; }
		}

		public int Add(X509Certificate certificate)
		{
			return List.Add(certificate);
		}
	}

	public class X509CertificateStore
	{
		private readonly X509Store store;

		private X509CertificateStore(X509Store store)
		{
			this.store = store;
		}

		public static X509CertificateStore LocalMachineStore(string storeName)
		{
			return new X509CertificateStore(new X509Store(storeName, StoreLocation.LocalMachine));
		}

		public bool OpenRead()
		{
			store.Open(OpenFlags.ReadOnly);
			return true;
		}

		// Exact, case-insensitive match of the subject in "C=…, …, E=…" order.
		public X509CertificateCollection FindCertificateBySubjectName(string subjectName)
		{
			X509CertificateCollection result = new X509CertificateCollection();
			foreach (X509Certificate2 certificate in store.Certificates)
				if (string.Equals(certificate.SubjectName.Decode(X500DistinguishedNameFlags.None), subjectName, System.StringComparison.OrdinalIgnoreCase))
					result.Add(new X509Certificate(certificate));
			return result;
		}

		public void Close()
		{
			store.Close();
		}
	}
}
