// DomainKeys example: signs a mail file or verifies one (needs tests/servers/start.sh running).
using System;
using System.IO;
using System.Text;
using DomainKeys;

class Program
{
	static int Main(string[] args)
	{
		// Reading and writing both use this encoding, so the mail's bytes are written back
		// unchanged after the signed header.
		Encoding encoding = Encoding.GetEncoding(Constants.default_email_encoding);
		if (args.Length == 3 && args[0] == "sign")
		{
			string mail = File.ReadAllText(args[1], encoding);
			MailSigner signer = new MailSigner();
			// If signing fails, the program returns 1 and writes no output file.
			if (!signer.signMail(mail)) return 1;
			// The output is the signed header placed in front of the unchanged mail.
			File.WriteAllText(args[2], signer.signedHeader + mail, encoding);
			Console.Write(signer.signedHeader);
			return 0;
		}
		if (args.Length == 2 && args[0] == "verify")
		{
			MailAnalyser analyser = new MailAnalyser();
			bool accepted = analyser.SignatureVerify(File.ReadAllText(args[1], encoding));
			Console.WriteLine("status: " + analyser.checkStatusStr);
			Console.WriteLine("test mode: " + analyser.TestMode);
			Console.WriteLine("accepted: " + accepted);
			// Verification returns 0 whether or not the signature is accepted; only wrong usage
			// returns 2.
			return 0;
		}
		Console.Error.WriteLine("usage: DomainKeysExample sign <in> <out> | verify <in>");
		return 2;
	}
}
