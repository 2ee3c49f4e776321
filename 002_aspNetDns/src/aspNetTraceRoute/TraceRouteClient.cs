namespace aspNetTraceRoute
{
	using System;
	using System.Web;
	using System.Data;
	using System.Security;
	using System.Security.Cryptography;
	using System.Net;
	using System.Net.Sockets;
	using System.Text;
	using System.Diagnostics;
	using System.ComponentModel;
	using System.Reflection;
	using System.Runtime.CompilerServices;
	using System.Runtime.Remoting.Messaging;

	using aspNetDns;
	using aspNetPing;


	/// <summary>
	///		Performs TraceRoutes and abstracts all the complexity of 
	///		ICMP requests into an easy to use component.
	/// </summary>
	[Serializable]
	[CLSCompliant(true)]
	public class TraceRouteClient
	{

		private bool _disposed = false;
		private string host = null;
		private int hops = 30;
		private IcmpPacket packet = null;

		private int stopCount;
		private bool reverseLookup;
		private ISynchronizeInvoke synchronizingObject = null;
		private int packetsPerHop = 3;
		private int timeout = 2000;
		private PacketLog logger;
		/// <summary>
		/// Largest ICMP payload in one IPv4 datagram: 65,535 - 20 (IP header) - 8 (ICMP header) =
		/// 65,507. This is used as the size of the receive buffer.
		/// </summary>
		private int payloadSize = 65507; // 65,535 bytes for a whole Ping packet minus 20 byte for Header minus 8 for ICMP
		
		//
		// Events
		//

		private ReceivedReplyEventHandler receivedReply;
		public event aspNetTraceRoute.ReceivedReplyEventHandler ReceivedReply
		{
			// Synchronized add and remove lock the instance, so handlers can be attached from
			// other threads.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				receivedReply += value;;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				receivedReply -= value;;
			}
		}

		/// <summary>
		/// Raises the <see cref="ReceivedReply"/> event.
		/// </summary>
		/// <param name="e"><see cref="ReceivedReplyEventArgs"/> that contains the event data</param>
		protected virtual void OnReceivedReply(ReceivedReplyEventArgs e)
		{
			if( receivedReply != null )
			{
				if( synchronizingObject != null )
				{
					// With a synchronizing object the handler runs through Invoke, which waits for
					// it, so a Cancel set inside that handler is seen in time to stop the trace.
					synchronizingObject.Invoke(receivedReply, new object[]{this, e});
				}
				else
				{
					receivedReply(this, e);
				}
			}
		}


		/// <summary>
		/// Recieved packet logger
		/// </summary>
		public PacketLog Logger
		{
			get { return (this.logger); }
			set { this.logger = value; }
		}


		/// <summary>
		/// Hostname to TraceRoute.
		/// </summary>
		public string Host
		{
			get { return (this.host); }
			set { this.host = value; }
		}


		/// <summary>
		/// Max hops.
		/// </summary>
		public int Hops
		{
			get { return (this.hops); }
			set 
			{ 
				// Negative values throw; 0 is allowed, and a trace with 0 hops sends nothing.
				if( value < 0 )
				{
					throw new ArgumentOutOfRangeException("hops", "Hops cannot be less than 0");
				}
				else
				{
					this.hops = value;
				}
			}
		}


		/// <summary>
		/// Icmp packet.
		/// </summary>
		public IcmpPacket Packet
		{
			get { return (this.packet); }
			set { this.packet = value; }
		}


		/// <summary>
		/// Icmp packet identifier.
		/// </summary>
		[CLSCompliant(false)]
		public UInt16 Identifier
		{
			get 
			{ 
				// With no packet set, the identifier reads 0. Setting it creates the packet on
				// demand.
				if( this.packet == null )
				{
					return (0);
				}
				else
				{
					return( this.packet.Identifier );
				}
			}
			set 
			{
				if( this.packet == null )
				{
					this.packet = new IcmpPacket();
				}
				this.packet.Identifier = value;
			}
		}


		/// <summary>
		/// Number of packets to send per Hop.
		/// </summary>
		public int PacketsPerHop
		{
			get { return (this.packetsPerHop); }
			set { this.packetsPerHop = value; }
		}

		
		/// <summary>
		/// <para><b>true</b> to do a reverse lookup on all IP addresses when performing the 
		/// tracert. Performing a reverse lookup is much slower, this includes a delay
		/// for the Dns entry to be resolved.</para>
		/// <para><b>false</b> to not do a reverse lookup on all IP addresses. Only the
		/// initial tracert Host is done using a reverse lookup. The tracert is much
		/// faster since no reverse lookups are performed.</para>
		/// </summary>
		public bool ReverseLookup
		{
			get { return (this.reverseLookup); }
			set { this.reverseLookup = value; }
		}


		/// <summary>
		/// The number of trips to zero before stopping the Tracert.
		/// </summary>
		public int StopCount
		{
			get { return (this.stopCount); }
			set { this.stopCount = value; }
		}


		/// <summary>
		/// Synchronizing object. Either set it or set the event-handler directly.
		/// </summary>
		public ISynchronizeInvoke SynchronizingObject
		{
			get { return (this.synchronizingObject); }
			set { this.synchronizingObject = value; }
		}


		/// <summary>
		/// Max time to wait for a reply.
		/// </summary>
		public int Timeout
		{
			get { return (this.timeout); }
			set { this.timeout = value; }
		}


		/// <summary>
		/// The evaluation check runs before anything else, so construction throws once the trial
		/// period has ended. The static Trace helpers construct a client, so they throw too.
		/// </summary>
		public TraceRouteClient()
		{
			// verify support
			if( !ExpirationGuard.IsWithinTrialPeriod() )
			{
				throw new Exception("This software was provided by evbeTec.com, demo version"
					+ " expired on "
					+ ExpirationGuard.ExpiryDate().ToShortDateString());
			}

			// set defaults
			this.timeout = 2000;
			this.hops = 30;
			this.reverseLookup = false;
			this.stopCount = 5;
			this.packetsPerHop = 3;
		}


		/// <summary>
		/// Destructor for TraceRouteClient
		/// </summary>
		~TraceRouteClient()
		{ 
			// The finalizer only calls Dispose. Dispose holds no unmanaged state; it only marks
			// the object disposed and suppresses finalization.
			Dispose();
		}


		/// <summary>
		/// Cleans up the object and prepares it for garbage collection.
		/// </summary>
		public virtual void Dispose()
		{
			if( !this._disposed )
			{
				this._disposed = true;
				GC.SuppressFinalize(this);
			}
		}


		/// <summary>
		/// Performs TraceRouteClient using the current configuration. All configurable
		/// properties will be used.
		/// </summary>
		public TraceRouteReplyCollection TraceRoute()
		{
			return TraceRoute( this.host, this.hops, this.reverseLookup );
		}


		/// <summary>
		/// Performs TraceRouteClient using the current configuration but overriding
		/// the host. All configurable properties will be used.
		/// </summary>
		public TraceRouteReplyCollection TraceRoute(string host)
		{
			return TraceRoute( host, this.hops, this.reverseLookup );
		}


		/// <summary>
		/// Performs TraceRouteClient using the current configuration but overriding
		/// the host and hops. All configurable properties will be used.
		/// </summary>
		public TraceRouteReplyCollection TraceRoute(string host, int hops)
		{
			return TraceRoute( host, hops, this.reverseLookup );
		}


		/// <summary>
		/// Performs TraceRouteClient using the current configuration but overriding
		/// the host, hops, and reverse lookup whether or not it is done.
		/// All configurable properties will be used.
		/// </summary>
		public TraceRouteReplyCollection TraceRoute(string host, int hops, bool reverseLookup)
		{
			if( host == null )
			{
				throw new ArgumentNullException("host", "host must be set to a valid ip address or internet host name.");
			}
			else if( host.Length == 0 )
			{
				throw new ArgumentNullException("host", "host cannot be an empty string. host must be set to a valid ip address or internet host name.");
			}
			else if( hops < 0 )
			{
				throw new ArgumentOutOfRangeException("hops", "Hops cannot be less than 0");
			}

			TraceRouteReplyCollection replies = new TraceRouteReplyCollection();
			int zeroHops = 0;

			// make sure the Packet object is created
			if( this.packet == null )
			{
				this.packet = new IcmpPacket();
			}

			// make sure there is something in the message packet
			if( this.packet.Message == null )
			{
				// A packet that already has a Message keeps it; only a null Message gets the
				// default text.
				this.packet.Message = GetPingMessage();
			}

			this.WriteLog("TraceRouteClient: begin tracert");

			// fire up the tracert; the host is resolved before the socket exists, so a host that
			// does not resolve leaves no socket open
			this.WriteLog("TraceRouteClient: resolving host ip address: " + host);
			IPEndPoint endPoint = ResolveIPEndPoint(host);
			EndPoint referenceEndPoint = endPoint;

			// create a socket for sending Ping requests 
			Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Raw, ProtocolType.Icmp);
			// Receive and send timeouts both come from Timeout, in milliseconds, so one silent hop
			// can take up to PacketsPerHop × Timeout; with the defaults that is 3 × 2000 = 6
			// seconds.
			socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, this.timeout);
			socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.SendTimeout, this.timeout);

			// loop through the hops doing one at a time
			for(int hop = 1; hop <= hops; hop++ )
			{
				this.WriteLog("TraceRouteClient: doing a hop on hop number: " + hop.ToString());

				// set the IP TTL for this hop of the tracert
				socket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.IpTimeToLive, hop);

				TraceRouteReply reply = new TraceRouteReply();

				// Each slot starts at -1, meaning "no reply"; the min, max and average pass and
				// the stop-count check skip any slot still at -1, so a packet that timed out never
				// counts as a time.
				int[] times = new int[this.PacketsPerHop];
				for( int t = 0; t < times.Length; t++ )
				{
					times[t] = -1;
				}
				bool responded = false;

				// iterate over the packets per hop
				for( int p = 0; p < this.PacketsPerHop; p++ )
				{
					// update the Ping packet for the next request
					this.packet.ComputeChecksum();

					try
					{
						this.WriteLog("TraceRouteClient: sending trip number: " + p.ToString());

						// record the start time
						int start = Environment.TickCount;

						// send the ping packet
						socket.SendTo( this.packet.ToBytes(), endPoint );

						// get data buffer
						Byte[] data = new Byte[payloadSize];

						// receive the response
						this.WriteLog("TraceRouteClient: receiving response packet");
						// ReceiveFrom overwrites referenceEndPoint with the sender of the reply.
						// For a TTL that expires early this is the router on the path, which
						// becomes the hop's Host.
						int bytesReceived = socket.ReceiveFrom( data, ref referenceEndPoint);

						this.WriteLog( data, 0, bytesReceived );

						// record the ending time
						int stop = Environment.TickCount;

						// calculate the roundtrip time
						int replyTime = stop - start;

						// create reply packet
						reply = new TraceRouteReply( data, bytesReceived, replyTime );
						reply.Hop = hop;
						times[p] = replyTime;
						// set the ip address
						reply.Host = ((IPEndPoint) referenceEndPoint).Address.ToString();

						if( reverseLookup )
						{
							string address = reply.Host;
							this.WriteLog("TraceRouteClient: doing reverse Dns: " + address);
							string hostName = String.Empty;
							// a failed reverse lookup leaves HostName empty; the reply itself still counts
							try
							{
								hostName = Dns.GetHostByAddress( address ).HostName;
							}
							catch( SocketException dnsError )
							{
								this.WriteLog("TraceRouteClient: reverse Dns lookup failed: " + dnsError.Message);
							}
							this.WriteLog("TraceRouteClient: result of reverse Dns lookup: " + hostName);

							// populate the HostName field
							reply.HostName = hostName;
						}

						// Only an echo reply from the target ends the trace. Replies from routers
						// along the way are other ICMP types, so they leave responded false and
						// the trace moves on to the next TTL.
						if( reply.Type == IcmpType.EchoReply )
						{
							responded = true;
						}

						this.WriteLog("TraceRouteClient: writing log of packet data: " + reply.Describe());
					}
					catch( SocketException e )
					{
						this.WriteLog("TraceRouteClient: Socket Exception occurred: " + e.ToString());
						this.WriteLog("TraceRouteClient: the socket ErrorCode is: " + e.ErrorCode.ToString());

						Exception inner = e.InnerException;
						while( inner != null )
						{
							this.WriteLog("TraceRouteClient: inner exception from above: " + inner.ToString() + "\r\n--------------------------------------------------\r\n");
							inner = inner.InnerException;
						}

						// a reply already received for this hop is kept; only this packet's time
						// counts as timed out
						if( reply.Host.Length == 0 )
						{
							reply.Identifier = 0;
							reply.TimedOut = true;
							reply.Exception = e;
							reply.Hop = hop;
						}
						times[p] = -1;
					}

					// increment the sequence number for the next request
					this.packet.SequenceNumber += 1;

				} // end iterating over packets per hop

				// fill the reply times array
				reply.ReplyTimes = new int[times.Length];
				times.CopyTo( reply.ReplyTimes, 0 );

				// do the min, max, ave time calculations
				int total = 0;
				int totalPackets = 0;
				for( int z = 0; z < times.Length; z++ )
				{
					if( times[z] > -1 )
					{
						if( reply.MinTime == -1 )
						{
							reply.MinTime = times[z];
						}
						else if( times[z] < reply.MinTime )
						{
							reply.MinTime = times[z];
						}

						if( reply.MaxTime == -1 )
						{
							reply.MaxTime = times[z];
						}
						else if( times[z] > reply.MaxTime )
						{
							reply.MaxTime = times[z];
						}

						totalPackets++;
						total = total + times[z];
					}
				}
				if( totalPackets > 0 )
				{
					// Integer division truncates; for times 10, 11 and 13 the average is 34 / 3 =
					// 11. If every packet timed out, AveTime stays -1, which ToString reports as a
					// timed-out request.
					reply.AveTime = total / totalPackets;
				}

				// if event was captured
				if( this.receivedReply != null )
				{
					// call the event and pass the current icmp recieved packet
					ReceivedReplyEventArgs e = new ReceivedReplyEventArgs( reply );
					OnReceivedReply(e);

					// if the user set the cancel property then we'll 
					// just stop now and store the icmp response packet in history
					if( e.Cancel )
					{
						replies.Add( reply );

						// abort the tracert and return the history
						socket.Close();
						return (replies);
					}
				}

				// add the last reply
				replies.Add( reply );

				// we are done, found the host
				if( responded )
				{
					break;
				}

				// next up, perform logic to enable stopping the trace if X responses
				// in a row do not give us a result.
				bool silent = true;
				// A hop counts as silent only if every packet in it timed out; one reply resets
				// the run of silent hops to zero.
				for( int z = 0; z < times.Length; z++ )
				{
					if( times[z] > -1 )
					{
						silent = false;
						break;
					}
				}

				if( silent )
				{
					zeroHops++;
				}
				else
				{
					zeroHops = 0;
				}

				// This uses equality, so the trace stops once exactly stopCount silent hops in a
				// row have been seen. With the default of 5, five silent TTLs in a row end the
				// trace even if the hop limit has not been reached.
				if( this.stopCount == zeroHops )
				{
					break;
				}

			}

			if( socket != null )
			{
				socket.Shutdown( SocketShutdown.Both );
				socket.Close();
				socket = null;
			}

			return (replies);
		}


		/// <summary>
		/// For evaluation versions this method returns the date the control expires.
		/// For all other versions it returns a fixed message.
		/// </summary>
		public string ExpirationDate()
		{
			if( ExpirationGuard.TrialEnabled )
			{
				// Called for its side effect before the expiry date is read; the result is not
				// used.
				ExpirationGuard.IsWithinTrialPeriod();
				return ("The current evaluation version would expire on : " + ExpirationGuard.ExpiryDate().ToShortDateString());
			}
			else
			{
				return ("No support issued - module not initialized.");
			}
		}


		/// <summary>
		/// Write a line of text to the logger if it exists.
		/// </summary>
		public void WriteLog( string text )
		{
			if( this.logger != null )
			{
				this.logger.WriteToLog( text );
			}
		}


		/// <summary>
		/// Write a line of text plus a carriage return to the logger if 
		/// it exists.
		/// </summary>
		public void WriteLogLine(string line)
		{
			if( this.logger != null )
			{
				this.logger.WriteLineToLog( line );
			}
		}


		/// <summary>
		/// Write bytes to the log in the form of Base64 encoded string.
		/// </summary>
		public void WriteLog(Byte[] data, int offset, int length)
		{
			if( this.logger != null )
			{
				if( data == null || data.Length == 0 )
				{
					// no data written
					this.WriteLog("==== NO PACKET DATA ====");
				}
				else
				{
					string text = "==== RECEIVED BINARY DATA ..." + Environment.NewLine;
					// Only the received length is encoded, not the whole buffer of payloadSize
					// bytes.
					text = text + Convert.ToBase64String( data, offset, length );

					// end of packet received data
					text = text + Environment.NewLine + " ====" + Environment.NewLine;

					// write the data
					WriteLog( text );
				}
			}
		}


		/// <summary>
		/// Get the developers release version number for this software.
		/// </summary>
		public string VersionNumber()
		{
			Version version = Assembly.GetExecutingAssembly().GetName().Version;
			return (version.ToString());
		}
		

		#region Public Asyncronous methods ---------------------------------------

		private delegate TraceRouteReplyCollection TraceRouteInvoker( string host, int hops, bool reverseLookup );


		/// <summary>
		/// Performs multiple TraceRoutes asynchronously to the respective hosts.
		/// </summary>
		public IAsyncResult BeginTraceRoute(string host, int hops, bool reverseLookup, AsyncCallback callback, Object state)
		{
			TraceRouteInvoker caller = new TraceRouteInvoker(TraceRoute);
			IAsyncResult asyncResult = caller.BeginInvoke( host, hops, reverseLookup, callback, state );
			return (asyncResult);
		}


		/// <summary>
		/// Gets the results of the call to BeginTraceRoute.
		/// </summary>
		public TraceRouteReplyCollection EndTraceRoute(IAsyncResult result)
		{
			// This cast only works for a result returned by BeginTraceRoute on a delegate of this
			// type; any other IAsyncResult fails here.
			TraceRouteInvoker caller = (TraceRouteInvoker)((AsyncResult)result).AsyncDelegate;
			if( !result.IsCompleted )
			{
				result.AsyncWaitHandle.WaitOne();
			}
			return (caller.EndInvoke(result));
		}

		#endregion // Public Asyncronous methods ----------------------------------
		

		#region Public Static methods -------------------------------------

		/// <summary>
		/// Use this static method to execute a command line TraceRoute. TraceRoutes
		/// the specified host and uses all default options.
		/// </summary>
		public static TraceRouteReplyCollection Trace(string host)
		{
			// [step]
			// instantiate a new tracert class using the default constructor
			TraceRouteClient client = new TraceRouteClient();

			// [step]
			// call the tracert instance method passing needed parameters and return result 
			// and debugging information.
			return client.TraceRoute( host );
		}


		/// <summary>
		/// Use this static method to execute a command line TraceRoute. TraceRoutes
		/// the specified host and hop count and uses all default options.
		/// </summary>
		public static TraceRouteReplyCollection Trace(string host, int hops)
		{
			// [step]
			// instantiate a new tracert class using the default constructor
			TraceRouteClient client = new TraceRouteClient();

			// [step]
			// call the tracert instance method passing needed parameters and return result 
			// and debugging information.
			return client.TraceRoute( host, hops );
		}


		/// <summary>
		/// Use this static method to execute a command line TraceRoute. TraceRoutes
		/// the specified host and hop count whether or not to do a reverse lookup
		/// and uses all default options.
		/// </summary>
		public static TraceRouteReplyCollection Trace(string host, int hops, bool reverseLookup)
		{
			// [step]
			// instantiate a new tracert class using the default constructor
			TraceRouteClient client = new TraceRouteClient();

			// [step]
			// call the tracert instance method passing needed parameters and return result 
			// and debugging information.
			return client.TraceRoute( host, hops, reverseLookup );
		}


		#endregion // Public Static methods ----------------------------------


		#region Private Instance methods -------------------------


		IPEndPoint ResolveIPEndPoint(string host)
		{
			IPEndPoint endPoint = null;
			try
			{
				// resolve the host, but if it is an ip address then the correct ip will be set
				IPHostEntry hostEntry = Dns.Resolve( host );
				// Only the first resolved address is used. Port 0 is given because raw ICMP
				// sockets have no port.
				endPoint = new IPEndPoint( hostEntry.AddressList[0], 0 );
			}
			catch( Exception exp )
			{
				// Any failure to resolve, including an empty address list, comes back as an
				// IcmpException that names the host.
				throw new IcmpException( "TraceRouteClient error, cannot TraceRoute to host. Host name is not a valid IP address or "
					+  "there was a problem looking up the reverse Dns entry for host: \"" + host + "\".  Exception message was: " + exp.ToString() + ".");
			}
			return (endPoint);
		}


		byte[] GetPingMessage()
		{
			return( Encoding.ASCII.GetBytes( "Hello, world!" ) );
		}


		#endregion // Private Instance methods -------------------------

    }

}
