/// <summary>
/// Builds the two fixed parts of an outgoing DNS query. BuildHeader returns a 12-byte header with a
/// random identifier and one question. BuildQuestion encodes a name followed by type and class, and
/// returns how many bytes of its buffer are used.
/// </summary>
internal class DnsQueryBuilder
{
    internal static byte[] BuildHeader()
    {
        byte[] header = new byte[12];
        System.Security.Cryptography.RandomNumberGenerator random = System.Security.Cryptography.RandomNumberGenerator.Create();
        byte[] identifier = new byte[2];
        random.GetBytes(identifier);
        ushort offset = 0;

        DnsWireFormat.EncodeUInt16(System.BitConverter.ToUInt16(identifier, 0)).CopyTo(header, 0);
        offset += 2;
        // The flags word is 256 (0x0100), so only the low bit of the high byte is set. The next
        // word sets the question count to 1, and the answer, authority and additional counts stay
        // zero.
        DnsWireFormat.EncodeUInt16(256).CopyTo(header, offset);
        offset += 2;
        DnsWireFormat.EncodeUInt16(1).CopyTo(header, offset);
        offset += 2;
        DnsWireFormat.EncodeUInt16(0).CopyTo(header, offset);
        offset += 2;
        DnsWireFormat.EncodeUInt16(0).CopyTo(header, offset);
        offset += 2;
        DnsWireFormat.EncodeUInt16(0).CopyTo(header, offset);

        return header;
    }

    internal static int BuildQuestion(string name, int queryType, out byte[] question)
    {
        byte[] buffer = new byte[255];
        // The encoded name's length is the offset where type and class are written, so the
        // returned buffer needs four free bytes after the name.
        int length = DnsWireFormat.EncodeDomainName(name, out buffer);

        DnsWireFormat.EncodeUInt16((ushort)queryType).CopyTo(buffer, length);
        length += 2;
        DnsWireFormat.EncodeUInt16(1).CopyTo(buffer, length);
        length += 2;
        question = buffer;

        return length;
    }
}
