/*
 * Carries a whois query's domain name, the server asked and the result text to event handlers; the
 * parameterless constructor leaves all three null for setting through the properties.
 */
namespace aspNetWhois
{
	using System;


	/// <summary>
	/// Provides data for a whois query event.
	/// </summary>
	[Serializable]
	[CLSCompliant(true)]
	public class QueryEventArgs : EventArgs
	{
		private string domainName;
		private string results;
		private string server;


		public string DomainName
		{
			get { return (this.domainName); }
			set { this.domainName = value; }
		}

		public string Results
		{
			get { return (this.results); }
			set { this.results = value; }
		}

		public string Server
		{
			get { return (this.server); }
			set { this.server = value; }
		}


		public QueryEventArgs() : base()
		{
		}


		/// <summary>
		/// The arguments come in the order domain, server, results, which is not the order of the
		/// fields above.
		/// </summary>
		public QueryEventArgs( string domainName, string server, string results ) : this()
		{
			this.domainName = domainName;
			this.server = server;
			this.results = results;
		}


	}
}
