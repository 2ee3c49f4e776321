/// <summary>
/// Byte offsets and sizes for ICMP datagrams read from a raw IPv4 socket, where a 20-byte IP header
/// comes before the 8-byte ICMP header.
/// </summary>
internal class PacketLayout
{
    internal PacketLayout()
    {
    }

    internal static readonly int IpHeaderLength = 20;
    internal static readonly int IcmpHeaderLength = 8;
    internal static readonly int TypeOffset = 20;
    internal static readonly int CodeOffset = 21;
    internal static readonly int ChecksumOffset = 22;
    internal static readonly int EchoDataOffset = 24;
    internal static readonly int ReplyDataOffset = 26;
    internal static readonly int DefaultPayloadLength = 32;
}
