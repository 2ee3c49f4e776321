/// <summary>
/// Turns the data of resource records in a DNS response into single strings, with fields joined by
/// a decoded separator. Each reader takes the whole message, a start position and a data length. It
/// moves a local position forward through DnsWireFormat helpers, so fields must be read in wire
/// order. ReadRecordClass and ReadTimeToLive instead read fields at fixed distances from an offset.
/// </summary>
internal class DnsResponseReader
{
    internal static int ReadRecordClass(byte[] data, int offset)
    {
        // Class is read four bytes past offset and the TTL six bytes past it, so both readers
        // expect the same offset base.
        int position = offset + 4;
        return DnsWireFormat.ReadUInt16(data, ref position);
    }

    internal static int ReadTimeToLive(byte[] data, int offset)
    {
        return DnsWireFormat.ReadUInt32(data, offset + 6);
    }

    internal static string ReadSoaData(byte[] data, int position, int dataLength)
    {
        string result = DnsWireFormat.ReadDomainName(data, ref position, dataLength);

        result += StringDecoder.Decode("ᒕ") + DnsWireFormat.ReadDomainName(data, ref position, dataLength);

        // The five trailing SOA numbers are 32-bit, and each is read as two 16-bit halves in turn.
        for (int index = 1; index <= 5; index++)
        {
            // The high half is multiplied by 65536 and added to the low half, so halves 1 and 2
            // give 65538. A high half of 32768 or more wraps the int to a negative value.
            int value = DnsWireFormat.ReadUInt16(data, ref position) * 65536 + DnsWireFormat.ReadUInt16(data, ref position);
            result += StringDecoder.Decode("ᒕ") + value.ToString();
        }

        return result;
    }

    internal static string ReadSingleByteData(byte[] data, int position, int dataLength)
    {
        // Reads four address bytes, then the single byte that follows them at position + 4.
        string result = DnsWireFormat.ReadIPv4Address(data, position);

        result += StringDecoder.Decode("ᒕ");
        result += data[position + 4].ToString();

        return result;
    }

    internal static string ReadTwoStrings(byte[] data, int position, int dataLength)
    {
        return DnsWireFormat.ReadDomainName(data, ref position, dataLength) + StringDecoder.Decode("ᒕ") + DnsWireFormat.ReadDomainName(data, ref position, dataLength);
    }

    /// <summary>
    /// Character-strings (a length byte, then the text) up to the end of the data, joined by one
    /// separator.
    /// </summary>
    internal static string ReadCharacterStrings(byte[] data, int position, int dataLength)
    {
        string result = null;
        while (position < dataLength)
        {
            // dataLength is compared with position, so it acts as an end index. Clamping keeps a
            // length byte that claims too much inside that end: with end 10 and position 5, a
            // claim of 20 at byte 5 becomes min(20, 4) = 4, and the loop then stops.
            int length = System.Math.Min(data[position++], dataLength - position);
            string text = System.Text.Encoding.ASCII.GetString(data, position, length);
            result = result == null ? text : result + StringDecoder.Decode("ᒕ") + text;
            position += length;
        }
        // If no string was read, the result is an empty string, not null.
        return result ?? string.Empty;
    }

    internal static string ReadPriorityString(byte[] data, int position, int dataLength)
    {
        // A 16-bit number comes first, followed by a domain name.
        int priority = DnsWireFormat.ReadUInt16(data, ref position);

        return priority.ToString() + StringDecoder.Decode("ᒕ") + DnsWireFormat.ReadDomainName(data, ref position, dataLength);
    }

    internal static string ReadFourStrings(byte[] data, int position, int dataLength)
    {
        // Three 16-bit numbers, each already formatted as text, come before a single domain name.
        string result = DnsWireFormat.ReadUInt16AsString(data, ref position);

        result += StringDecoder.Decode("ᒕ") + DnsWireFormat.ReadUInt16AsString(data, ref position);

        result += StringDecoder.Decode("ᒕ") + DnsWireFormat.ReadUInt16AsString(data, ref position);

        result += StringDecoder.Decode("ᒕ") + DnsWireFormat.ReadDomainName(data, ref position, dataLength);

        return result;
    }

    internal static string ReadThreeStrings(byte[] data, int position, int dataLength)
    {
        // Three domain names are read back to back, each starting where the previous one ended.
        string result = DnsWireFormat.ReadDomainName(data, ref position, dataLength);

        result += StringDecoder.Decode("ᒕ") + DnsWireFormat.ReadDomainName(data, ref position, dataLength);

        result += StringDecoder.Decode("ᒕ") + DnsWireFormat.ReadDomainName(data, ref position, dataLength);

        return result;
    }

    internal static string ReadNumberAndTwoStrings(byte[] data, int position, int dataLength)
    {
        // A 16-bit number comes first, followed by two domain names.
        int number = DnsWireFormat.ReadUInt16(data, ref position);
        string result = number.ToString();

        result += StringDecoder.Decode("ᒕ") + DnsWireFormat.ReadDomainName(data, ref position, dataLength);

        result += StringDecoder.Decode("ᒕ") + DnsWireFormat.ReadDomainName(data, ref position, dataLength);

        return result;
    }
}
