namespace aspNetPing
{
    using System;
    using System.Net;
    /// <summary>
    /// Creates and holds a ICMP Replay Packet
    /// </summary>
    [CLSCompliant(true), Serializable]
	public class ReplyPacket : IcmpPacket
	{
        // ***** Reply Packet Section ***** //
        #region Internal Variables
        /// <summary>
        /// Flag if this packet has timed out
        /// </summary>
        private bool m_blnTimedOut;
        /// <summary>
        /// IPAddress for the destination IP
        /// </summary>
        private IPAddress m_ipDestination;
        /// <summary>
        /// IPAddress for the source IP
        /// </summary>
        private IPAddress m_ipSource;
        /// <summary>
        /// Time-to-Live for this packet
        /// </summary>
        private int m_intTtl;
        /// <summary>
        /// The last error that occured for this packet
        /// </summary>
        private Exception m_exception;
        /// <summary>
        /// Milliseconds from time packet was sent to reply recieved
        /// </summary>
        private int intReplyTime = 0;
        #endregion

        #region Class Constructor(s)
        /// <summary>
        /// Instatiate the Reply Packet Class
        /// </summary>
        internal ReplyPacket()
        { }

        /// <summary>
        /// Instatiate the Reply Packet Class and set initial properties
        /// </summary>
        /// <param name="data">Received Bytes in data with packet data</param>
        /// <param name="size">Length of recieved packet</param>
        public ReplyPacket(byte[] data, int size) : base(data, size)
        {
            // Bytes 12 to 15 of the received data are read as the IPv4 source address and 16 to 19
            // as the destination, so data must hold the IP header and be at least 20 bytes long or
            // this throws IndexOutOfRangeException.
            string strIpAdd = System.String.Format("{0}.{1}.{2}.{3}", data[12], data[13], data[14], data[15]);
            m_ipSource = IPAddress.Parse(strIpAdd);
            strIpAdd = System.String.Format("{0}.{1}.{2}.{3}", data[16], data[17], data[18], data[19]);
            m_ipDestination = IPAddress.Parse(strIpAdd);
            // Byte 8 of the IP header is the hop limit, so the stored value is always 0 to 255.
            m_intTtl = data[8];
        }

        /// <summary>
        /// Instatiate the Reply Packet Class and set initial properties
        /// </summary>
        /// <param name="data">Received Bytes in data with packet data</param>
        /// <param name="size">Length of recieved packet</param>
        /// <param name="replyTime">Milliseconds from time packet was sent to reply recieved</param>
        public ReplyPacket(byte[] data, int size, int replyTime) : this(data, size)
        {
            // Only this constructor clears the time-out flag explicitly; a reply built with the
            // two-argument constructor keeps a reply time of 0.
            intReplyTime = replyTime;
            m_blnTimedOut = false;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Millisconds from packet was sent until reply was received
        /// </summary>
        public int ReplyTime
        {
            get { return intReplyTime; }
            set { intReplyTime = value; }
        }

		/// <summary>
		/// Flag if this packet has timed out.
		/// </summary>
		public bool TimedOut
		{
			get { return m_blnTimedOut; }
			set { m_blnTimedOut = value; }
		}
		
		/// <summary>
		/// IPAddress for the destination IP
		/// </summary>
		public IPAddress Destination
		{
			get { return m_ipDestination; }
			set { m_ipDestination = value; }
		}
			
		/// <summary>
		/// IPAddress for the source IP
		/// </summary>
		public IPAddress Source
		{
			get { return m_ipSource; }
			set { m_ipSource = value; }
		}

		/// <summary>
		/// Time-to-Live for this packet
		/// </summary>
		public int TTL
		{
			get { return m_intTtl; }
			set { m_intTtl = value; }
		}

        /// <summary>
        /// The last error that occured for this packet.
        /// </summary>
        public Exception Exception
        {
            get { return m_exception; }
            set { m_exception = value; }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// returns string version of reply packet object
        /// </summary>
        public override string ToString()
        {
            string strData = "{0}:{4}:{1}_{5}:{2}ms:{3}TTL";
            // A timed-out packet prints a fixed text, so its source, time and TTL never show.
            if(m_blnTimedOut)
                return "Request Timed Out";
            return string.Format(strData, Source, Message.Length, ReplyTime, TTL, Type, SequenceNumber);
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// returns string version of reply packet object
        /// </summary>
        internal string Describe()
        {
            // Builds on ToString, so a timed-out packet still gets its type, id and code lines
            // appended.
            string returnString = ToString();
            returnString += "\nType = " + Type.ToString();
            returnString += "\nId = " + Identifier.ToString();
            returnString += "\nCode = " + Code.ToString();
            returnString += "\n";
            return returnString;
        }
        #endregion
    }
}
