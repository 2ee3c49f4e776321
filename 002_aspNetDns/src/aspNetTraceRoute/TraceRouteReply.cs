/*
 * Holds the result of one traceroute hop and an ordered list of such results.
 * TraceRouteClient.TraceRoute builds one TraceRouteReply per hop, fills in its per-packet times
 * and the minimum, average and maximum derived from them, then adds it to a
 * TraceRouteReplyCollection that it returns in hop order. The collection wraps an ArrayList behind
 * a typed IList and can render itself as text, one line per hop, or as a DataTable.
 */
namespace aspNetTraceRoute
{
	using System;
	using System.Collections;
	using System.Data;
	using System.Text;

	using aspNetPing;

	/// <summary>
	/// Summary description for TraceRouteReply.
	/// </summary>
	[Serializable]
	[CLSCompliant(true)]
	public class TraceRouteReply : ReplyPacket
	{
		/// <summary>
		/// Average, max and min start at -1, meaning no packet of the hop got a timed reply;
		/// TraceRoute only overwrites them from non-negative ReplyTimes entries, so a hop with
		/// every packet lost keeps -1 in all three.
		/// </summary>
		private int aveTime = -1;
		private int hop;
		/// <summary>
		/// Stays empty until a reply arrives; TraceRoute's socket error handler checks for an empty
		/// Host to decide whether the hop still has no reply and should be marked timed out.
		/// </summary>
		private string host = String.Empty;
		private string hostName = String.Empty;
		private int maxTime = -1;
		private int minTime = -1;
		/// <summary>
		/// One entry per packet sent to the hop, in send order, with -1 for a packet that got no
		/// reply; for example {12, -1, 15} gives min 12, max 15 and average 27 / 2 = 13 by integer
		/// division.
		/// </summary>
		private int[] replyTimes;

		/// <summary>
		/// TraceRoute uses this as the placeholder reply for a hop before any packet comes back.
		/// </summary>
		internal TraceRouteReply() : base()
		{
		}


		public TraceRouteReply( Byte[] data, int size, int replyTime ) : base( data, size, replyTime )
		{
		}


		public int AveTime
		{
			get { return (this.aveTime); }
			set { this.aveTime = value; }
		}


		public int Hop
		{
			get { return (this.hop); }
			set { this.hop = value; }
		}


		public string Host
		{
			get { return (this.host); }
			set { this.host = value; }
		}


		public string HostName
		{
			get { return (this.hostName); }
			set { this.hostName = value; }
		}


		public int MaxTime
		{
			get { return (this.maxTime); }
			set { this.maxTime = value; }
		}


		public int MinTime
		{
			get { return (this.minTime); }
			set { this.minTime = value; }
		}


		public int[] ReplyTimes
		{
			get { return (this.replyTimes); }
			set { this.replyTimes = value; }
		}


		public override string ToString()
		{
			const string ReplyLine = @"{0,-4}{1,-5}{2,-5}{3,-5} {4}";
			const string ReplyLineWithName = @"{0,-4}{1,-5}{2,-5}{3,-5} {4} ({5})";
			const string TimeOut = @"Request timed out!";

			// An average of -1 is the all-lost case, so the line shows only the timeout text,
			// without hop number or address.
			if( this.aveTime == -1 )
			{
				return( TimeOut );
			}
			else
			{
				string line = string.Empty;
				if( this.hostName.Length > 0 )
				{
					line = string.Format( ReplyLineWithName, this.hop, this.minTime, this.aveTime, this.maxTime, this.hostName, this.host );
				}
				else
				{
					line = string.Format( ReplyLine, this.hop, this.minTime, this.aveTime, this.maxTime, this.host );
				}
				return( line );
			}
		}

	}


	/// <summary>
	/// Strongly typed collection.
	/// </summary>
	[Serializable]
	[CLSCompliant(true)]
	public class TraceRouteReplyCollection : IList
	{
		/// <summary>
		/// Holds the replies in insertion order; GetReplyList returns this same list, so changes
		/// made through it show in the collection.
		/// </summary>
		private ArrayList _packages;

		public TraceRouteReplyCollection() : this( 5 )
		{
		}

		public TraceRouteReplyCollection( int initialCount )
		{
			_packages = new ArrayList( initialCount );
		}

		public bool Contains( TraceRouteReply traceRouteReply )
		{
			return (_packages.Contains( traceRouteReply ));
		}

		bool IList.Contains(Object TraceRouteReply)
		{
			return (_packages.Contains( TraceRouteReply ));
		}

		public TraceRouteReply this[int index]
		{
			get { return (TraceRouteReply)_packages[index]; }
			set { _packages[index] = value; }
		}

		object IList.this[int index]
		{
			get { return (TraceRouteReply)this[index]; }
			set 
			{ 
				if( value is TraceRouteReply  )
				{
					this[index] = (TraceRouteReply)value; 
				}
			}
		}

		public void CopyTo(Array array, int index)
		{
			// There must be room for every element from index onward: with a 10-slot array and
			// Count 3, index 7 fits and index 8 throws.
			if( array.Length - index >= Count )
			{
				for( int i = 0; i < Count; i++ )
				{
					array.SetValue( _packages[i], index + i );
				}
			}
			else
			{
				throw new ArgumentException("The source collection contains more elements than the "
					+ "array has capacity for. The length of the array and index must be large enough "
					+ "to accomodate the copy.", "array");
			}
		}

		public void CopyTo(TraceRouteReplyCollection traceRouteReplies)
		{
			// Appends to whatever the target already holds; nothing in the target is removed.
			traceRouteReplies.GetReplyList().AddRange( this.GetReplyList() );
		}

		internal ArrayList GetReplyList()
		{
			return (_packages);
		}

		public int Count
		{
			get { return (_packages.Count); }
		}

		public bool IsSynchronized
		{
			get { return (_packages.IsSynchronized); }
		}

		public Object SyncRoot
		{
			get { return (_packages.SyncRoot); }
		}

		public int Add(TraceRouteReply traceRouteReply)
		{
			return _packages.Add( traceRouteReply );
		}

		/// <summary>
		/// A wrong-typed object is not added and -1 is returned; the IList indexer setter and
		/// IList.Remove ignore such an object, while IList.Insert throws.
		/// </summary>
		int IList.Add(Object Object)
		{
			if( Object is TraceRouteReply )
			{
				return (Add( (TraceRouteReply)Object ));
			}
			else
			{
				return (-1);
			}
		}

		public void Clear()
		{
			_packages.Clear();
		}

		public int IndexOf( TraceRouteReply traceRouteReply )
		{
			return (_packages.IndexOf( traceRouteReply ));
		}

		int IList.IndexOf(Object Object)
		{
			return (_packages.IndexOf( Object ));
		}

		public void Insert(int index, TraceRouteReply traceRouteReply)
		{
			_packages.Insert( index, traceRouteReply );
		}
    
		void IList.Insert(int Index, object Object)
		{
			if( Object is TraceRouteReply )
			{
				_packages.Insert( Index, Object );
			}
			else
			{
				throw new ArgumentException("The object attempting to be added to this strongly "
					+ "type collection does not contain the correct type. Only objects of type "
					+ "TraceRouteReply can be inserted into the collection.", "Object");
			}
		}

		public bool IsFixedSize
		{
			get { return (_packages.IsFixedSize); }
		}

		public bool IsReadOnly
		{
			get { return (_packages.IsReadOnly); }
		}

		public void Remove( TraceRouteReply traceRouteReply )
		{
			_packages.Remove( traceRouteReply );
		}

		void IList.Remove(Object Object)
		{
			if( Object is TraceRouteReply )
			{
				_packages.Remove( Object );
			}
		}

		public void RemoveAt(int index)
		{
			_packages.RemoveAt( index );
		}

		public IEnumerator GetEnumerator()
		{
			return (_packages.GetEnumerator());
		}

		public IEnumerator GetEnumerator(int index, int count)
		{
			return (_packages.GetEnumerator( index, count ));
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			for( int i = 0; i < _packages.Count; i++ )
			{
				sb.Append( _packages[i].ToString() + Environment.NewLine );
			}
			return (sb.ToString());
		}


		public DataTable ToDataTable()
		{
			return (ToDataTable( "ReplyTimeTable" ));
		}

		public DataTable ToDataTable(string tableName)
		{
			DataTable table = GetTable( tableName );
			// Cells are set by position, so this order must match the column order in GetTable;
			// HostName fills the column named Address, and Host fills the column named Host.
			foreach( TraceRouteReply pkt in this )
			{
				DataRow row = table.NewRow();
				row[0] = pkt.Hop;
				row[1] = pkt.MinTime;
				row[2] = pkt.AveTime;
				row[3] = pkt.MaxTime;
				row[4] = pkt.HostName;
				row[5] = pkt.Host;
				table.Rows.Add( row );
			}
			return (table);
		}


		private DataTable GetTable(string tableName)
		{
			DataTable table = new DataTable( tableName );
			DataColumn column;

				column = new DataColumn( "Hop", System.Type.GetType( "System.Int32" ) );
				table.Columns.Add( column );

				// The time columns are strings, so the int times are stored as text and a fully
				// lost hop shows "-1".
				column = new DataColumn( "MinTime", System.Type.GetType( "System.String" ) );
				table.Columns.Add( column );

				column = new DataColumn( "AveTime", System.Type.GetType( "System.String" ) );
				table.Columns.Add( column );

				column = new DataColumn( "MaxTime", System.Type.GetType( "System.String" ) );
				table.Columns.Add( column );

				column = new DataColumn( "Address", System.Type.GetType( "System.String" ) );
				table.Columns.Add( column );

				column = new DataColumn( "Host", System.Type.GetType( "System.String" ) );
				table.Columns.Add( column );

			return (table);
		}
	}

}
