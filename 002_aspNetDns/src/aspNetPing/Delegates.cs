using System;

#region IcmpType
namespace aspNetPing {
	/// <summary>
	/// IcmpTypes are how the Icmp protocol communicates to the calling application what the content of the packets are. 
	/// </summary>
	[CLSCompliant(true)]
	[Serializable]
	public enum IcmpType : byte {
		/// <summary>
		/// Echo Reply is an Icmp Packet of Type 0
		/// </summary>
		EchoReply = 0,

		/// <summary>
		/// Destination Unreachable is an Icmp Packet of Type 3
		/// </summary>
		DestinationUnreachable = 3,

		/// <summary>
		/// Source Quench is an Icmp Packet of Type 4
		/// </summary>
		SourceQuench = 4,

		/// <summary>
		/// Redirect is an Icmp Packet of Type 5
		/// </summary>
		Redirect = 5,

		/// <summary>
		/// Echo Request is an Icmp Packet of Type 8
		/// </summary>
		EchoRequest = 8,

		/// <summary>
		/// Time Exceeded is an Icmp Packet of Type 11
		/// </summary>
		TimeExceeded = 11,

		/// <summary>
		/// Parameter Problem is an Icmp Packet of Type 12
		/// </summary>
		ParameterProblem = 12,

		/// <summary>
		/// Timestamp Request is an Icmp Packet of Type 13
		/// </summary>
		TimestampRequest = 13,

		/// <summary>
		/// Timestamp Reply is an Icmp Packet of Type 14
		/// </summary>
		TimestampReply = 14,

		/// <summary>
		/// Information Request is an Icmp Packet of Type 15
		/// </summary>
		InformationRequest = 15,

		/// <summary>
		/// Information Reply is an Icmp Packet of Type 16
		/// </summary>
		InformationReply = 16
	};
	#endregion

	#region IcmpCode
	/// <summary>
	/// IcmpCode is the specific code (within the type) of IcmpPacket that is being transmitted
	/// </summary>
	[CLSCompliant(true)]
	[Serializable]
	public enum IcmpCode : byte {
		/// <summary>
		/// NetworkUnreachable has an IcmpCode of 0
		/// </summary>
		NetworkUnreachable = 0,
		/// <summary>
		/// HostUnreachable has an IcmpCode of 1
		/// </summary>
		HostUnreachable = 1,
		/// <summary>
		/// ProtocolUnreachable has an IcmpCode of 2
		/// </summary>
		ProtocolUnreachable = 2,
		/// <summary>
		/// PortUnreachable has an IcmpCode of 3
		/// </summary>
		PortUnreachable = 3,
		/// <summary>
		/// Fragmentation has an IcmpCode of 4
		/// </summary>
		Fragmentation = 4,
		/// <summary>
		/// SourceRouteFailed has an IcmpCode of 5
		/// </summary>
		SourceRouteFailed = 5,
		/// <summary>
		/// DestinationNetworkUnknown has an IcmpCode of 6
		/// </summary>
		DestinationNetworkUnknown = 6,
		/// <summary>
		/// DestinationHostUnknown has an IcmpCode of 7
		/// </summary>
		DestinationHostUnknown = 7,
		/// <summary>
		/// SourceHostIsolated has an IcmpCode of 8
		/// </summary>
		SourceHostIsolated = 8,
		/// <summary>
		/// NetworkCommunicationProhibited has an IcmpCode of 9
		/// </summary>
		NetworkCommunicationProhibited = 9,
		/// <summary>
		/// HostCommunicationProhibited has an IcmpCode of 10
		/// </summary>
		HostCommunicationProhibited = 10,
		/// <summary>
		/// NetworkUnreachableForType has an IcmpCode of 11
		/// </summary>
		NetworkUnreachableForType = 11,
		/// <summary>
		/// HostUnreachableForType has an IcmpCode of 12
		/// </summary>
		HostUnreachableForType = 12
	};
	#endregion

}


#region aspNetTraceRoute
namespace aspNetTraceRoute {
	/// <summary>
	/// This is the list of events a TraceRoute will thrown when running.
	/// </summary>
	[CLSCompliant(true)]
	[Serializable]
	public delegate void ReceivedReplyEventHandler(Object sender, ReceivedReplyEventArgs e);

}
#endregion
