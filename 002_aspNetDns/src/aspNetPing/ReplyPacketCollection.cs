namespace aspNetPing
{
    using System;
	using System.Text;
	using System.Collections;
    using System.Data;

	/// <summary>
	/// Holds a collect of reply packets
	/// </summary>
    [CLSCompliant(true), Serializable]
	public class ReplyPacketCollection : IList
	{
		private ArrayList p_RPackets;
		private decimal m_percentLost;
        private int m_minMS = 0;
        private int m_maxMS = 0;
        private int m_aveMS = 0;
        
        /// <summary>
        /// Instatiate the ReplyPacket Collection Class
        /// </summary>
		public ReplyPacketCollection() : this(5) { }

        /// <summary>
        /// Instatiate the ReplyPacket Collection Class
        /// </summary>
        /// <param name="initialCount">Initial Number of slot</param>
		public ReplyPacketCollection(int initialCount)
		{
			p_RPackets = new ArrayList(initialCount);
		}

        /// <summary>
        /// Determines if a reply is in the collection.
        /// </summary>
        /// <param name="replyPacket">Reply Packet</param>
        /// <returns>true or false</returns>
		public bool Contains(ReplyPacket replyPacket) 
		{
			return p_RPackets.Contains(replyPacket);
		}
		bool IList.Contains(object ReplyPacket) 
		{
			return p_RPackets.Contains(ReplyPacket);
		}

		/// <summary>
		/// Retrieves an item from the collection.
		/// </summary>
		public ReplyPacket this[int index] 
		{
			get { return (ReplyPacket) p_RPackets[index]; }
			set { p_RPackets[index] = value; }
		}
		object IList.this[int index] 
		{
			get { return this[index]; }
			// Non-ReplyPacket values are silently ignored instead of raising an error.
			set { if (value is ReplyPacket) this[index] = (ReplyPacket) value; }
		}
        
        /// <summary>
        /// copies all the ReplyPacket, with the index to start copying at, to the given Array
        /// </summary>
        /// <param name="array">The Array to Copy To</param>
        /// <param name="index">Starting Index</param>
		public void CopyTo(Array array, int index) 
		{
			// Only the space from index to the end is checked; a negative index passes this check
			// and then fails in SetValue.
			if (array.Length - index >= Count) 
			{
				for (int i=0; i<Count; i++) 
				{
					array.SetValue(p_RPackets[i], index+i);
				}
			}
			else
				throw new ArgumentException("Can not copy collection, too small.", "");
		}

		/// <summary>
		/// copies all the ReplyPacket in the collection to the given ReplyPacketCollection
		/// </summary>
		/// <param name="replyPackets">the collection to copy to</param>
		public void CopyTo(ReplyPacketCollection replyPackets) 
		{
			// Appends to the target's list rather than replacing it, so items already in the
			// target are kept.
			replyPackets.GetReplyList().AddRange(GetReplyList());
		}

		/// <summary>
		/// Hands out the live list, so changes made through it affect this collection directly.
		/// </summary>
		internal ArrayList GetReplyList() 
		{
			return p_RPackets;
		}
		
		/// <summary>
		/// returns the amount of ReplyPackets in the collection
		/// </summary>
		public int Count 
		{
			get { return p_RPackets.Count; }
		}

		/// <summary>
		/// returns if the collection is synchronized
		/// </summary>
		public bool IsSynchronized 
		{
			get { return p_RPackets.IsSynchronized; }
		}

		public object SyncRoot 
		{
			get { return p_RPackets.SyncRoot; }
		}

        /// <summary>
        /// Adds a ReplyPacket to the end of the collection.
        /// </summary>
        /// <param name="replyPacket">Reply Packet</param>
		public int Add(ReplyPacket replyPacket) 
		{
            return p_RPackets.Add(replyPacket);
		}
        int IList.Add(object Object) 
		{
			// Returns -1 for a non-ReplyPacket, leaving the list unchanged.
			if (Object is ReplyPacket) 
				return Add((ReplyPacket) Object); 
			else
				return -1;
		}

        /// <summary>
        /// removes all items from the collection
        /// </summary>
        public void Clear() 
		{
            p_RPackets.Clear();
		}

        /// <summary>
        /// returns the index of the specified ReplyPacket
        /// </summary>
        /// <param name="replyPacket">ReplyPacket to find the index of</param>
        /// <returns>the index of the ReplyPacket</returns>
        public int IndexOf(ReplyPacket replyPacket) 
		{ return p_RPackets.IndexOf(replyPacket); }

        int IList.IndexOf(object Object) 
		{ return p_RPackets.IndexOf(Object); }

        /// <summary>
        /// inserts the ReplyPacket at the index
        /// </summary>
        /// <param name="index">the index to insert at</param>
        /// <param name="replyPacket">the ReplyPacket to insert</param>
        public void Insert(int index, ReplyPacket replyPacket) 
		{
            p_RPackets.Insert(index, replyPacket);
		}
        void IList.Insert(int Index, object Object) 
		{
			if (Object is ReplyPacket) 
			{ 
                // Unlike IList.Add, a wrong type here throws instead of returning a failure code.
                p_RPackets.Insert(Index, Object); 
			} 
			else 
				throw new ArgumentException("Only type of ReplyPacket can be inserted.", "Object"); 
		}
        
		/// <summary>
		/// is fixed size
		/// </summary>
		public bool IsFixedSize 
		{
            get { return p_RPackets.IsFixedSize; }
		}

		/// <summary>
		/// is readonly
		/// </summary>
		public bool IsReadOnly 
		{
			get { return p_RPackets.IsReadOnly; }
		}

        /// <summary>
        /// removes the specified ReplyPacket from the collection
        /// </summary>
        /// <param name="replyPacket">ReplyPacket to remove</param>
        public void Remove(ReplyPacket replyPacket) 
		{
            p_RPackets.Remove(replyPacket);
		}
        void IList.Remove(object Object) 
		{
			// Objects of other types are skipped without an error.
			if (Object is ReplyPacket) 
                p_RPackets.Remove(Object);
		}

        /// <summary>
        /// removes the ReplyPacket at the index
        /// </summary>
        /// <param name="index">the index to remove the ReplyPacket from</param>
        public void RemoveAt(int index) 
		{
            p_RPackets.RemoveAt(index);
		}

        /// <summary>
        /// returns the enumerator of all the ReplyPackets in the collection
        /// </summary>
        /// <returns>the IEnumerator of all the ReplyPackets in the collection</returns>
        public IEnumerator GetEnumerator() 
		{
			return p_RPackets.GetEnumerator();
        }

        /// <summary>
        /// returns the enumerator of all the ReplyPackets in the collection, starting at the index
        /// </summary>
        /// <param name="index">the index to start enumerating through the list of ReplyPackets</param>
        /// <param name="count">the amount of ReplyPackets to return</param>
        /// <returns>the IEnumerator of all the ReplyPackets in the collection</returns>
        public IEnumerator GetEnumerator(int index, int count)
        {
            return p_RPackets.GetEnumerator(index, count);
        }
		
        /// <summary>
        /// returns a table of all the ReplyPackets in this collection
        /// </summary>
        /// <returns>a DataTable containing all the ReplyPackets in this collection</returns>
        public DataTable ToDataTable()
		{
            return ToDataTable("ReplyPackets");
		}
			
        /// <summary>
        /// returns a table of all the ReplyPackets in this collection, with the table name given
        /// </summary>
        /// <param name="tableName">The Name of the new data table with the information</param>
        /// <returns>a DataTable containing all the ReplyPackets in this collection, with the given table name</returns>
        public DataTable ToDataTable(string tableName)
        {
            DataTable table = createDataTable(tableName);
            DataRow row;
            foreach (ReplyPacket replyPacket in this)
            {
                row = table.NewRow();
                // Column order must match createDataTable: Source, Bytes, Time, TTL, Sequence#,
                // Type.
                row[0] = replyPacket.Source;
                // A timed-out packet has no message.
                row[1] = replyPacket.Message == null ? 0 : replyPacket.Message.Length;
                row[2] = replyPacket.ReplyTime;
                row[3] = replyPacket.TTL;
                row[4] = replyPacket.SequenceNumber;
                row[5] = replyPacket.Type;
                table.Rows.Add(row);
            }
            return table;
        }

        /// <summary>
        /// returns string version of replypacket collection object
        /// </summary>
        public override string ToString()
        {
            System.Text.StringBuilder str = new System.Text.StringBuilder();
            foreach (ReplyPacket Packets in this)
            {
                str.Append(Packets.ToString() + "\r\n");
            }
            // Min, max and average are reset first, as their properties do, so a summary with no
            // reply shows 0 and not values from an earlier call.
            m_minMS = m_maxMS = m_aveMS = 0;
            calcStats();

			str.Append("\r\n" +
                "Total ReplyPackets :    " + p_RPackets.Count + "\r\n" +
				"Total Recieved     :    " + RecievedCount + "\r\n" + 
				"Total Lost         :    " + TimedOutCount + "\r\n" +
                "Percent Lost       :    " + m_percentLost + "%\r\n" +
                "Minimum time in MS :    " + m_minMS + "\r\n" +
                "Maximum time in MS :    " + m_maxMS + "\r\n" +
                "Average time in MS :    " + m_aveMS);

			return str.ToString();
        }

		/// <summary>
		/// Recieved ReplyPackets.
		/// </summary>
		public int RecievedCount
		{ 
			get
			{
				// Cannot go below zero since timed-out packets are a subset of the list; the clamp
				// only guards that rule.
				int retVal = (p_RPackets.Count - TimedOutCount);
				if(retVal < 0)
					retVal = 0;
				return retVal;
			}
		}

		/// <summary>
		/// Replies with TimedOut set to true.
		/// </summary>
		public int TimedOutCount
		{ 
			get
			{
				int retVal = 0;
                foreach (ReplyPacket Packets in this)
				{
					if(Packets.TimedOut)
						retVal ++;
				}
				return retVal;
			}
		}

        /// <summary>
        /// packet type count from the collection
        /// </summary>
        public int PacketType()
        {
            return PacketType(IcmpType.EchoReply);
        }

        /// <summary>
        /// packet type count from the collection
        /// </summary>
        public int PacketType(IcmpType icmpType)
        {
            int retVal = 0;
            foreach (ReplyPacket Packets in this)
            {
                // Timed-out packets are excluded even when their type matches.
                if(!Packets.TimedOut && Packets.Type == icmpType)
                    retVal ++;
            }
            return retVal;
        }

        /// <summary>
        /// Minimum time in milliseconds taken for a reply
        /// </summary>
        public int MinMS
        {
            get
            {
                // The field is reset first because calcStats only assigns it when at least one
                // reply arrived, so an all-timed-out collection reports 0.
                m_minMS = 0;
                calcStats();
                return m_minMS;
            }
        }

        /// <summary>
        /// Maximum time in milliseconds taken for a reply
        /// </summary>
        public int MaxMS
        {
            get
            {
                m_maxMS = 0;
                calcStats();
                return m_maxMS;
            }
        }

        /// <summary>
        /// average time in milliseconds taken for a reply
        /// </summary>
        public int AveMS
        {
            get
            {
                // Reset first for the same reason; without it an earlier average would survive
                // once every packet has timed out.
                m_aveMS = 0;
                calcStats();
                return m_aveMS;
            }
        }

		/// <summary>
		/// Percentage of lost ReplyPackets.
		/// </summary>
		public decimal PercentLost
		{ 
			get
			{
				m_percentLost = 0;
                calcStats();
				return m_percentLost;
			}
		}
        
        private void calcStats()
        {
            int total = 0;
            bool first = false;
            int aveTime = 0;
            foreach (ReplyPacket Packets in this)
            {
                if(!Packets.TimedOut)
                {
                    aveTime += Packets.ReplyTime;
                    total++;
                    if(!first)
                    {
                        first = true;
                        m_minMS = Packets.ReplyTime;
                        m_maxMS = Packets.ReplyTime;
                    }
                    else
                    {
                        if(Packets.ReplyTime < m_minMS)
                            m_minMS = Packets.ReplyTime;
                        if(Packets.ReplyTime > m_maxMS)
                            m_maxMS = Packets.ReplyTime;
                    }
                }
            }
            // With no replies received, min, max and average keep their previous values and loss
            // is 100, including for an empty collection.
            if(first && total > 0)
            {
                // Integer division truncates, e.g. times 10, 11 and 12 total 33 and average 11,
                // while 10 and 11 average 10.
                m_aveMS = aveTime / total;
                // Loss counts every packet not received against the full count, e.g. 4 sent with 3
                // replies gives (4 - 3) / 4 * 100 = 25.
                m_percentLost = (((decimal)p_RPackets.Count - (decimal)total) / (decimal)p_RPackets.Count) * (decimal)100;
            }
            else
                m_percentLost = 100;
        }

        //used by ToDataTable
        private DataTable createDataTable(string tableName)
        {
            DataTable table = new DataTable(tableName);

            DataColumn column;

            Type colType = System.Type.GetType("System.String");
            column = new DataColumn("Source", colType);
            table.Columns.Add(column);

            colType = System.Type.GetType("System.Int32");
            column = new DataColumn("Bytes", colType);
            table.Columns.Add(column);

            colType = System.Type.GetType("System.Int32");
            column = new DataColumn("Time", colType);
            table.Columns.Add(column);

            colType = System.Type.GetType("System.Int32");
            column = new DataColumn("TTL", colType);
            table.Columns.Add(column);

            colType = System.Type.GetType("System.Int32");
            column = new DataColumn("Sequence#", colType);
            table.Columns.Add(column);

            colType = System.Type.GetType("System.String");
            column = new DataColumn("Type", colType);
            table.Columns.Add(column);

            return table;
        }
    }
}
