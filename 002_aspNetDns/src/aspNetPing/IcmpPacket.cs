/*
 * Represents an ICMP echo message in both directions. The public constructor builds an outgoing
 * echo request with identifier 1 and sequence 1. The internal constructor parses a received
 * datagram that still begins with its IPv4 header, using PacketLayout offsets. ToBytes lays out
 * the fields and message with BitConverter. ComputeChecksum sums that same layout, and SaveToFile
 * writes either the received bytes or the serialised packet as Base64.
 */
using System;
using System.Text;
using System.IO;

namespace aspNetPing
{
    [System.Serializable]
    [System.CLSCompliantAttribute(true)]
    public class IcmpPacket
    {
        private IcmpType type;

        private IcmpCode code;

        private ushort checksum;

        private byte[] message;

        private ushort identifier;

        private ushort sequenceNumber;

        private byte[] replyData;

        public IcmpType Type
        {
            get
            {
                return this.type;
            }
            set
            {
                this.type = value;
            }
        }

        public IcmpCode Code
        {
            get
            {
                return this.code;
            }
            set
            {
                this.code = value;
            }
        }

        [System.CLSCompliantAttribute(false)]
        public ushort Checksum
        {
            get
            {
                return this.checksum;
            }
            set
            {
                this.checksum = value;
            }
        }

        public byte[] Message
        {
            get
            {
                return this.message;
            }
            set
            {
                this.message = value;
            }
        }

        [System.CLSCompliantAttribute(false)]
        public ushort Identifier
        {
            get
            {
                return this.identifier;
            }
            set
            {
                this.identifier = value;
            }
        }

        public byte[] ReplyData
        {
            get
            {
                return this.replyData;
            }
        }

        [System.CLSCompliantAttribute(false)]
        public ushort SequenceNumber
        {
            get
            {
                return this.sequenceNumber;
            }
            set
            {
                this.sequenceNumber = value;
            }
        }

        public IcmpPacket()
        {
            this.identifier = 1;
            this.sequenceNumber = 1;
            this.type = IcmpType.EchoRequest;
            this.code = IcmpCode.NetworkUnreachable;
        }

        internal IcmpPacket(byte[] data, int length)
        {
            // Keeps the whole receive buffer, including the IP header and any bytes beyond length.
            this.replyData = data;
            this.type = (IcmpType)data[PacketLayout.TypeOffset];
            this.code = (IcmpCode)data[PacketLayout.CodeOffset];
            // The checksum is read at byte 22 in host byte order.
            this.checksum = System.BitConverter.ToUInt16(data, PacketLayout.ChecksumOffset);
            int offset = PacketLayout.EchoDataOffset;
            switch (this.type)
            {
                case IcmpType.EchoRequest:
                    // Echo requests carry identifier and sequence at 24, as echo replies do.
                    offset = PacketLayout.EchoDataOffset;
                    break;
                case IcmpType.TimeExceeded:
                    // The offset is 20 + 8 + 24 = 52. A time-exceeded message carries the outer IP
                    // and ICMP headers (28 bytes) and then a copy of the original request's IP
                    // header. Identifier and sequence are therefore read from that embedded echo
                    // header; any other type keeps offset 24.
                    offset = PacketLayout.IpHeaderLength + PacketLayout.IcmpHeaderLength + PacketLayout.EchoDataOffset;
                    break;
            }
            this.ReadEchoFields(data, offset, length);
        }

        public byte[] ToBytes()
        {
            if (this.message == null)
            {
                this.message = new byte[0];
            }
            // The 8-byte header comes first, then the message, then one trailing zero byte.
            byte[] bytes = new byte[this.message.Length + 9];
            // On a little-endian machine the first byte of the short is its low byte, so only the
            // type value is copied.
            System.Buffer.BlockCopy(System.BitConverter.GetBytes((short)((byte)this.type)), 0, bytes, 0, 1);
            System.Buffer.BlockCopy(System.BitConverter.GetBytes((short)((byte)this.code)), 0, bytes, 1, 1);
            // Checksum, identifier and sequence are written in host byte order. ComputeChecksum
            // reads them back the same way.
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(this.checksum), 0, bytes, 2, 2);
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(this.identifier), 0, bytes, 4, 2);
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(this.sequenceNumber), 0, bytes, 6, 2);
            System.Buffer.BlockCopy(this.message, 0, bytes, 8, this.message.Length);
            return bytes;
        }

        public void SaveToFile(string filename)
        {
            if (filename == null || filename.Length == 0)
            {
                // Null and empty file names both throw ArgumentNullException.
                throw new System.ArgumentNullException(StringDecoder.Decode("ᓏᓒᓕᓎᓗᓊᓖᓎ"), StringDecoder.Decode("ᓏᓒᓕᓎᓗᓊᓖᓎᒉᓌᓊᓗᓗᓘᓝᒉᓋᓎᒉᓗᓞᓕᓕᒉᓘᓛᒉᓊᒉᓣᓎᓛᓘᒉᓕᓎᓗᓐᓝᓑᒉᓜᓝᓛᓒᓗᓐᒗ"));
            }
            byte[] data = this.replyData;
            if (data == null || data.Length == 0)
            {
                // With no received data, the packet's own serialised bytes are saved instead.
                data = this.ToBytes();
            }
            if (data == null || data.Length == 0)
            {
                throw new System.ArgumentNullException(StringDecoder.Decode("ᒻᓎᓙᓕᓢᒭᓊᓝᓊ"), StringDecoder.Decode("ᒷᓘᒉᓍᓊᓝᓊᒉᓠᓊᓜᒉᓏᓘᓞᓗᓍᒉᓏᓘᓛᒉᓝᓑᓒᓜᒉᓙᓊᓌᓔᓎᓝᒗ"));
            }
            string encoded = System.Convert.ToBase64String(data);
            // StreamWriter creates the file or overwrites an existing one.
            System.IO.StreamWriter writer = new System.IO.StreamWriter(filename);
            writer.WriteLine(encoded);
            writer.Flush();
            writer.Close();
        }

        internal void ComputeChecksum()
        {
            // Zeroing the checksum first keeps the old value out of the sum.
            this.checksum = 0;
            uint sum = 0u;
            byte[] bytes = this.ToBytes();
            // Sums 16-bit words over the header and message. With a 33-byte message the last word
            // starts at index 40, so the trailing zero byte from ToBytes pads it.
            for (int length = this.Message.Length + PacketLayout.IcmpHeaderLength, index = 0; index < length; index += 2)
            {
                sum += System.Convert.ToUInt32(System.BitConverter.ToUInt16(bytes, index));
            }
            // Folds carries back into the low 16 bits. For example, 0x2FFFF becomes 0x10001, the
            // second fold gives 0x10002, and the ushort cast of its complement is 0xFFFD.
            sum = (sum >> 16) + (sum & 65535u);
            sum += sum >> 16;
            this.checksum = (ushort)~sum;
        }

        private void ReadEchoFields(byte[] data, int offset, int length)
        {
            this.identifier = System.BitConverter.ToUInt16(data, offset);
            this.sequenceNumber = System.BitConverter.ToUInt16(data, offset + 2);
            // For a 60-byte echo reply at offset 24, the message is 60 - 28 = 32 bytes. A length
            // of zero or less leaves Message unchanged.
            int messageLength = length - (offset + 4);
            if (messageLength > 0)
            {
                this.message = new byte[messageLength];
                System.Buffer.BlockCopy(data, offset + 4, this.Message, 0, messageLength);
            }
        }
    }
}
