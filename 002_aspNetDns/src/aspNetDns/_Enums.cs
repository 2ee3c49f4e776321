namespace aspNetDns {
	#region enum DnsQueryType
	/// <summary>
	/// Values are the DNS wire type codes, so they must not be renumbered; the entries are not in
	/// numeric order.
	/// </summary>
	public enum DnsQueryType : int {
		A     =  1, /*Host Address*/
		NS    =  2, /*A Authoritative name sever*/
		MD    =  3, /*A Mail destination (OBSOLETE - use MX)*/
		MF    =  4, /*A Mail forwarder (OBSOLETE - use MX)*/
		CNAME =  5, /*A Canonical name for an alias*/
		SOA   =  6, /*A Start of a zone of authority*/
		MB    =  7, /*A Mailbox domain name (EXPERIMENTAL)*/
		MG    =  8, /*A Mail group member (EXPERIMENTAL)*/
		MR    =  9, /*A Mail rename domain name (EXPERIMENTAL)*/
		NULL  = 10, /*A Null RR (EXPERIMENTAL)*/
		WKS   = 11, /*A Well known service description*/
		PTR   = 12, /*A Domain name pointer*/
		HINFO = 13, /*A Host information*/
		MINFO = 14, /*A Mailbox or mail list infomation*/
		MX    = 15, /*A Mail exchange*/
		TXT   = 16, /*A Text strings*/
		RP    = 17, /*A  Responsible Person DNS Resource Record RP [RFC1183]*/
		AFSDB = 18, /*A  AFS Data Base DNS Resource Record AFSDB [RFC1183]*/
		X25   = 19, /*A  X.25 DNS Resource Record X25 [RFC1183]*/
		ISDN  = 20, /*A  ISDN DNS Resource Record ISDN [RFC1183]*/
		RT    = 21, /*A  Route-Through DNS Resource Record RT [RFC1183]*/
		/// <summary>
		/// Codes skip 24, 25 and others between 21 and 36 that are not listed here.
		/// </summary>
		AAAA  = 28, /*A  IPv6 address*/
		SRV   = 33, /*A  Service*/
		/// <summary>
		/// 253 and 255 are query-only codes and have no matching stored record type.
		/// </summary>
		MAILB = 253,/*A     MAILB       Message*/
		ALL   = 255,/* A  Any Message*/
		KX    =  36,/*Key eXchange delegation record [RFC2230]*/
		NSAP  =  22,/*NSAP address, NSAP style A record [RFC1706]*/
		NSAPPTR = 23,/*Domain name pointer, NSAP style [RFC1348]*/
		PX    =  26,/*X.400 mail mapping information [RFC1664]*/
		GPOS  =  27 /*Geographical Position [RFC1712]*/
	}
	#endregion

	#region enum ResponseClassType
	/// <summary>
	/// Values are DNS class codes as sent on the wire.
	/// </summary>
	public enum ResponseClassType : int {
		Internet = 1,
		CSNET = 2,
		Chaos = 3,
		Hesiod = 4
	}
	#endregion
}
