/*
 * Converts between DNS wire-format bytes and strings. The readers decode big-endian integers, IPv4
 * and IPv6 addresses, and length-prefixed label sequences from a response buffer, and the encoders
 * build a name and 16-bit fields for a query. Readers that take the offset by ref move it past the
 * bytes they consume, so callers can read fields one after another. Readers that take it by value
 * leave the caller's position unchanged.
 */
using System;
using System.Text;

internal class DnsWireFormat {
    internal static string ReadUInt16AsString(byte[] data, ref int offset) {
        // Big-endian, high byte first: bytes 0x01 0x02 give 1*256+2 = 258, returned as the text
        // "258".
        int value = data[offset++] * 256;
        value += data[offset++];
        return Convert.ToString(value);
    }
    /// <summary>
    /// The offset is taken by value, so the caller must step past the four bytes itself.
    /// </summary>
    internal static string ReadIPv4Address(byte[] data, int offset) {
        string address = data[offset++].ToString();
        address = address + StringDecoder.Decode("ᒗ") + data[offset++].ToString();
        address = address + StringDecoder.Decode("ᒗ") + data[offset++].ToString();
        address = address + StringDecoder.Decode("ᒗ") + data[offset++].ToString();
        return address;
    }
    internal static string ReadIPv6Address(byte[] data, int offset) {
        string address = string.Empty;
        for (int group = 0; group < 8; group++) {
            if (group > 0) {
                address += StringDecoder.Decode("ᒣ");
            }
            // Each group is two big-endian bytes written in hexadecimal without leading zeros, so
            // 0x00 0x0A gives "a". Runs of zero groups are not shortened.
            address += Convert.ToString(data[offset] * 256 + data[offset + 1], 16);
            offset += 2;
        }
        return address;
    }
    /// <summary>
    /// The returned count is the number of bytes actually used, while encoded is the whole 255-byte
    /// buffer. Callers must copy only that prefix. For example, "ab.c" gives 2 'a' 'b' 1 'c' 0, a
    /// count of 7.
    /// </summary>
    internal static int EncodeDomainName(string name, out byte[] encoded) {
        byte[] buffer = new byte[255];
        byte[] labelBytes;
        int length = 0;
        if (name == StringDecoder.Decode("")) {
            // An empty name is the root, which encodes as a single zero byte: the terminator
            // written below.
            buffer[length] = 0;
        } else {
            string label = StringDecoder.Decode("");
            for (int i = 0; i < name.Length; i++) {
                if (name[i] == '.') {
                    // Convert.ToByte throws for a label longer than 255 characters, and writing
                    // past 255 bytes throws an index exception.
                    buffer[length++] = Convert.ToByte(label.Length);
                    labelBytes = Encoding.ASCII.GetBytes(label);
                    for (int j = 0; j < labelBytes.Length; j++) {
                        buffer[length++] = labelBytes[j];
                    }
                    label = StringDecoder.Decode("");
                } else {
                    label += name[i];
                }
            }
            // This writes the final label when there is no trailing dot. With a trailing dot the
            // label is already written and nothing is added.
            if (label != StringDecoder.Decode("")) {
                buffer[length++] = Convert.ToByte(label.Length);
                labelBytes = Encoding.ASCII.GetBytes(label);
                for (int j = 0; j < labelBytes.Length; j++) {
                    buffer[length++] = labelBytes[j];
                }
            }
        }
        buffer[length++] = 0;
        encoded = buffer;
        return length;
    }
    internal static byte[] EncodeUInt16(ushort value) {
        byte[] bytes = new byte[2];
        bytes[0] = (byte)(value / 256);
        bytes[1] = (byte)(value % 256);
        return bytes;
    }
    internal static ushort ReadUInt16(byte[] data, ref int offset) {
        // A byte past the end of the array reads as zero instead of throwing, and the offset
        // advances only over bytes that exist.
        byte high = data.Length > offset ? data[offset++] : (byte)0;
        byte low = data.Length > offset ? data[offset++] : (byte)0;
        return (ushort)(high * 256 + low);
    }
    internal static int ReadUInt32(byte[] data, int offset) {
        int value = 0;
        for (int i = 0; i < 4; i++) {
            byte current = data.Length > offset + i ? data[offset + i] : (byte)0;
            value = value * 256 + current;
        }
        return value;
    }
    internal static string ReadDomainName(byte[] data, ref int offset, int length) {
        string name = StringDecoder.Decode("");
        // The start position is remembered so that only pointers to earlier bytes are followed,
        // which keeps recursion from looping.
        int start = offset;
        int end = Math.Min(length, data.Length);
        while (true) {
            if (offset < 0 || offset >= data.Length) {
                break;
            }
            int labelLength = data[offset++];
            // Reading ends at the zero-length terminator or once the offset reaches the caller's
            // length limit.
            if (labelLength == 0 || offset >= length) {
                break;
            }
            if (name != StringDecoder.Decode("")) {
                name += StringDecoder.Decode("ᒗ");
            }
            // When the top two bits are set, the byte starts a compression pointer. Its low 6 bits
            // and the next byte form the target, so 0xC0 0x0C points to offset 12.
            if ((labelLength & 192) == 192) {
                if (offset >= end) {
                    break;
                }
                int pointer;
                if (labelLength > 192) {
                    pointer = (labelLength & 63) * 256 + data[offset++];
                } else {
                    pointer = data[offset++];
                }
                // The pointer is a separate variable, so the outer offset stays just after the two
                // pointer bytes. A pointer at or beyond start ends the name without adding the
                // labels it points to.
                if (pointer < start) {
                    name += ReadDomainName(data, ref pointer, length);
                }
                break;
            }
            // A label that runs past the limit ends the name, leaving the offset just after its
            // length byte.
            if (offset + labelLength > end) {
                break;
            }
            name += Encoding.ASCII.GetString(data, offset, labelLength);
            offset += labelLength;
        }
        return name;
    }
    /// <summary>
    /// Like ReadDomainName except that it does not handle compression pointers and joins the labels
    /// with nothing between them, as the character-strings of a text record are joined. A length
    /// byte of 0xC0 or more is read as an ordinary label.
    /// </summary>
    internal static string ReadUncompressedName(byte[] data, ref int offset, int length) {
        string name = StringDecoder.Decode("");
        int end = Math.Min(length, data.Length);
        while (true) {
            if (offset < 0 || offset >= data.Length) {
                break;
            }
            int labelLength = data[offset++];
            if (labelLength == 0 || offset >= length) {
                break;
            }
            if (offset + labelLength > end) {
                break;
            }
            name += Encoding.ASCII.GetString(data, offset, labelLength);
            offset += labelLength;
        }
        return name;
    }
}
