/*
 * Sends ICMP echo requests over a raw IPv4 socket and collects the replies. Execute checks the
 * host and prepares one packet that it reuses for every send, then creates, resolves and connects
 * a socket. Its loop raises BeforeSend, recomputes the checksum, sends, waits for one datagram or
 * a socket error, raises Received, optionally sleeps, and stores the reply. It stops when count is
 * reached or a handler cancels. The socket field is shared by CreateSocket, Execute, CloseSocket
 * and Dispose. BeginExecute and EndExecute run Execute through a delegate's asynchronous call, and
 * the static Ping helpers wrap a short-lived client.
 */
using System;

namespace aspNetPing
{
    [System.Serializable]
    [System.CLSCompliantAttribute(true)]
    public class IcmpClient : System.IDisposable
    {
        private int count;

        private string host;

        private string message;

        private IcmpPacket packet;

        /// <summary>
        /// Pause in milliseconds between sends; only values above zero cause a sleep.
        /// </summary>
        private int pause;

        /// <summary>
        /// Timeout in milliseconds, applied as both the send and the receive timeout when the
        /// socket is created.
        /// </summary>
        private int timeout;

        /// <summary>
        /// TTL for outgoing packets; -1 leaves the socket's default in place.
        /// </summary>
        private int timeToLive;

        private System.ComponentModel.ISynchronizeInvoke synchronizingObject;

        private System.Net.Sockets.Socket socket;

        private BeforeSendEventHandler beforeSendHandler;

        private ReceivedEventHandler receivedHandler;

        /// <summary>
        /// Receive buffer size. The constructor resets it to -1, and any value below 1 makes
        /// Execute size the buffer from the packet.
        /// </summary>
        private int receivedLength = 65507;

        private bool disposed = false;

        public int Count
        {
            get
            {
                return this.count;
            }
            set
            {
                this.count = value;
            }
        }

        public string Host
        {
            get
            {
                return this.host;
            }
            set
            {
                this.host = value;
            }
        }

        public string Message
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

        public IcmpPacket Packet
        {
            get
            {
                return this.packet;
            }
            set
            {
                this.packet = value;
            }
        }

        public int Pause
        {
            get
            {
                return this.pause;
            }
            set
            {
                this.pause = value;
            }
        }

        public int ReceivedLength
        {
            get
            {
                return this.receivedLength;
            }
            set
            {
                this.receivedLength = value;
            }
        }

        public int Timeout
        {
            get
            {
                return this.timeout;
            }
            set
            {
                this.timeout = value;
            }
        }

        public int TTL
        {
            get
            {
                return this.timeToLive;
            }
            set
            {
                this.timeToLive = value;
            }
        }

        public System.ComponentModel.ISynchronizeInvoke SynchronizingObject
        {
            get
            {
                return this.synchronizingObject;
            }
            set
            {
                this.synchronizingObject = value;
            }
        }

        /// <summary>
        /// The Synchronized add and remove accessors lock on the client instance while the handler
        /// list is changed.
        /// </summary>
        public event BeforeSendEventHandler BeforeSend
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this.beforeSendHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                this.beforeSendHandler -= value;
            }
        }

        public event ReceivedEventHandler Received
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this.receivedHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                this.receivedHandler -= value;
            }
        }

        /// <summary>
        /// With a synchronizing object the handler runs through Invoke, which waits for it, so
        /// changes a handler makes come before the checksum and the send.
        /// </summary>
        protected virtual void OnBeforeSend(BeforeSendEventArgs e)
        {
            if (this.beforeSendHandler != null)
            {
                if (this.synchronizingObject != null)
                {
                    this.synchronizingObject.Invoke(this.beforeSendHandler, new object[] {this, e});
                }
                else
                {
                    this.beforeSendHandler(this, e);
                }
            }
        }

        /// <summary>
        /// When marshalled, the handler runs through Invoke, which waits for it, so a cancel set
        /// there is seen by Execute.
        /// </summary>
        protected virtual void OnReceived(ReceivedEventArgs e)
        {
            if (this.receivedHandler != null)
            {
                if (this.synchronizingObject != null)
                {
                    this.synchronizingObject.Invoke(this.receivedHandler, new object[] {this, e});
                }
                else
                {
                    this.receivedHandler(this, e);
                }
            }
        }

        /// <summary>
        /// Throws when ExpirationGuard reports it is outside its period. Otherwise it sets
        /// defaults: 4 echoes, 3000 ms timeout, no pause, default TTL.
        /// </summary>
        public IcmpClient()
        {
            if (!ExpirationGuard.IsWithinTrialPeriod())
            {
                throw new Exception(StringDecoder.Decode("ᒽᓑᓒᓜᒉᒜᒙᒉᓍᓊᓢᒉᓎᓟᓊᓕᓞᓊᓝᓒᓘᓗᒉᓟᓎᓛᓜᓒᓘᓗᒉᓘᓏᒉᓊᓜᓙᒷᓎᓝᒭᓗᓜᒉᒑᒉᓑᓝᓝᓙᒣᒘᒘᓠᓠᓠᒗᓊᓜᓙᒷᓎᓝᒭᓗᓜᒗᓌᓘᓖᒉᒒᒉᓑᓊᓜᒉᓎᓡᓙᓒᓛᓎᓍᒉᓘᓗᒉ") + ExpirationGuard.ExpiryDate().ToShortDateString());
            }
            this.receivedLength = -1;
            this.count = 4;
            string text = StringDecoder.Decode("ᒭᓊᓝᓊᒉᓏᓛᓘᓖᒉ") + System.Net.Dns.GetHostName();
            // The text is padded with dots to 32 characters, so a 20-character text gets 12 dots.
            // Longer text is kept as it is.
            if (text.Length < PacketLayout.DefaultPayloadLength)
            {
                text += new string('.', PacketLayout.DefaultPayloadLength - text.Length);
            }
            this.message = text;
            this.timeout = 3000;
            this.pause = -1;
            this.timeToLive = -1;
        }

        /// <summary>
        /// The finalizer goes through the same Dispose path, so a client that was never disposed
        /// still closes its socket.
        /// </summary>
        ~IcmpClient()
        {
            Dispose();
        }

        /// <summary>
        /// A second call does nothing. Errors from shutting down or closing the socket are
        /// swallowed, and the client is marked disposed in all cases.
        /// </summary>
        public virtual void Dispose()
        {
            if (!this.disposed)
            {
                try
                {
                    try
                    {
                        if (this.socket != null)
                        {
                            this.socket.Shutdown(System.Net.Sockets.SocketShutdown.Both);
                            this.socket.Close();
                            this.socket = null;
                        }
                    }
                    catch
                    {
                    }
                }
                finally
                {
                    this.disposed = true;
                    System.GC.SuppressFinalize(this);
                }
            }
        }

        /// <summary>
        /// Execute runs on a thread-pool thread through the delegate. The callback and state go to
        /// BeginInvoke unchanged.
        /// </summary>
        public System.IAsyncResult BeginExecute(string host, int count, int pause, System.AsyncCallback callback, object state)
        {
            IcmpClient.ExecuteDelegate executeDelegate = new IcmpClient.ExecuteDelegate(Execute);
            System.IAsyncResult asyncResult = executeDelegate.BeginInvoke(host, count, pause, callback, state);
            return asyncResult;
        }

        public ReplyPacketCollection EndExecute(System.IAsyncResult result)
        {
            // The cast needs the IAsyncResult returned by BeginExecute, since its AsyncDelegate
            // leads back to the ExecuteDelegate.
            IcmpClient.ExecuteDelegate executeDelegate = (IcmpClient.ExecuteDelegate)((System.Runtime.Remoting.Messaging.AsyncResult)result).AsyncDelegate;
            if (!result.IsCompleted)
            {
                // Blocks until Execute finishes. EndInvoke then returns its replies or rethrows
                // its exception.
                result.AsyncWaitHandle.WaitOne();
            }
            return executeDelegate.EndInvoke(result);
        }

        public ReplyPacketCollection Execute()
        {
            // Uses the stored host and count and passes no pause.
            return Execute(this.host, this.count);
        }

        public ReplyPacketCollection Execute(string host)
        {
            return Execute(host, this.count);
        }

        public ReplyPacketCollection Execute(string host, int count)
        {
            return Execute(host, count, -1);
        }

        public ReplyPacketCollection Execute(string host, int count, int pause)
        {
            // A null host and an empty host both throw ArgumentNullException, each with its own
            // message.
            if (host == null)
            {
                throw new System.ArgumentNullException(StringDecoder.Decode("ᒱᓘᓜᓝ"), StringDecoder.Decode("ᒽᓑᓎᒉᓑᓘᓜᓝᒉᓝᓘᒉᒐᓙᓒᓗᓐᒐᒉᓘᓛᒉᓎᓡᓎᓌᓞᓝᓎᒉᓊᓐᓊᓒᓗᓜᓝᒉᓌᓊᓗᓗᓘᓝᒉᓋᓎᒉᓗᓞᓕᓕᒗ"));
            }
            if (host.Length == 0)
            {
                throw new System.ArgumentNullException(StringDecoder.Decode("ᒱᓘᓜᓝ"), StringDecoder.Decode("ᒽᓑᓎᒉᓑᓘᓜᓝᒉᓝᓘᒉᒐᓙᓒᓗᓐᒐᒉᓘᓛᒉᓎᓡᓎᓌᓞᓝᓎᒉᓊᓐᓊᓒᓗᓜᓝᒉᓌᓊᓗᓗᓘᓝᒉᓋᓎᒉᓊᒉᓣᓎᓛᓘᒉᓕᓎᓗᓐᓝᓑᒉᓜᓝᓛᓒᓗᓐᒗ"));
            }
            // The host is stored so that a later call to Execute with no arguments targets it
            // again.
            this.host = host;
            // A packet set through Packet is reused and changed across calls, so its sequence
            // number keeps counting up. With no such packet, a new one is made each call and not
            // stored.
            IcmpPacket echoPacket = this.packet;
            if (echoPacket == null)
            {
                echoPacket = new IcmpPacket();
            }
            byte[] messageBytes;
            // The message text fills the packet only if the packet has no message yet.
            if (echoPacket.Message == null)
            {
                messageBytes = System.Text.Encoding.ASCII.GetBytes(this.message);
                echoPacket.Message = messageBytes;
            }
            ReplyPacketCollection replies;
            // A count of zero or less gives an unbounded loop that ends only when a Received
            // handler cancels.
            if (count > 0)
            {
                replies = new ReplyPacketCollection(count);
            }
            else
            {
                replies = new ReplyPacketCollection();
            }
            int sent = 1;
            this.CreateSocket();
            // If resolving or connecting throws here, the socket just created stays in the field
            // until CloseSocket or Dispose runs.
            System.Net.IPEndPoint endPoint = this.ResolveEndPoint(host);
            System.Net.EndPoint remoteEndPoint = endPoint;
            this.socket.Connect(remoteEndPoint);
            while (true)
            {
                BeforeSendEventArgs beforeSendArgs;
                if (this.beforeSendHandler != null)
                {
                    beforeSendArgs = new BeforeSendEventArgs(echoPacket);
                    this.OnBeforeSend(beforeSendArgs);
                }
                // The checksum is computed after BeforeSend, so handler edits to the packet are
                // covered by it.
                echoPacket.ComputeChecksum();
                int bufferLength = this.receivedLength;
                if (bufferLength < 1)
                {
                    // A 32-byte message gives 32 + 20 + 8 = 60 bytes, room for the IP header, the
                    // ICMP header and an echoed message of the same size.
                    bufferLength = echoPacket.Message.Length + PacketLayout.IpHeaderLength + PacketLayout.IcmpHeaderLength;
                }
                // Only the 8-byte header and the message are sent, even though ToBytes returns one
                // byte more.
                int sendLength = echoPacket.Message.Length + PacketLayout.IcmpHeaderLength;
                // TickCount is in milliseconds. Subtracting two ints gives the right elapsed time
                // even across a wrap.
                int startTicks = System.Environment.TickCount;
                this.socket.SendTo(echoPacket.ToBytes(), sendLength, System.Net.Sockets.SocketFlags.None, endPoint);
                ReplyPacket reply = new ReplyPacket();
                try
                {
                    byte[] buffer = new byte[bufferLength];
                    // No identifier or sequence check is made: the first datagram the socket
                    // receives becomes the reply.
                    int receivedBytes = this.socket.ReceiveFrom(buffer, ref remoteEndPoint);
                    int endTicks = System.Environment.TickCount;
                    int elapsed = endTicks - startTicks;
                    reply = new ReplyPacket(buffer, receivedBytes, elapsed);
                }
                catch (System.Net.Sockets.SocketException exception)
                {
                    reply.TimedOut = true;
                    reply.Exception = exception;
                }
                if (this.receivedHandler != null)
                {
                    ReceivedEventArgs receivedArgs = new ReceivedEventArgs(reply);
                    this.OnReceived(receivedArgs);
                    // Cancelling skips the sleep and leaves this reply out of the collection, but
                    // CloseSocket still runs after the loop.
                    if (receivedArgs.Cancel)
                    {
                        break;
                    }
                }
                // The pause also follows the last reply, before the count check.
                if (pause > 0)
                {
                    System.Threading.Thread.Sleep(pause);
                }
                replies.Add(reply);
                // With count 4, replies are added for sent = 1 to 4, and the loop breaks right
                // after the fourth.
                if (count > 0 && sent >= count)
                {
                    break;
                }
                // The sequence number is a ushort, so it wraps from 65535 to 0.
                echoPacket.SequenceNumber += 1;
                sent++;
            }
            // An exception from SendTo leaves the method before this line, so the socket stays
            // open until Dispose.
            this.CloseSocket();
            return replies;
        }

        public string ExpirationDate()
        {
            if (ExpirationGuard.TrialEnabled)
            {
                // The check's return value is discarded here.
                ExpirationGuard.IsWithinTrialPeriod();
                return StringDecoder.Decode("ᓊᓜᓙᒷᓎᓝᒹᓒᓗᓐᒉᓎᓡᓙᓒᓛᓎᓜᒉᓘᓗᒉ") + ExpirationGuard.ExpiryDate().ToShortDateString();
            }
            return StringDecoder.Decode("ᒽᓑᓒᓜᒉᓒᓜᒉᓊᒉᓏᓞᓕᓕᓢᒉᓏᓞᓗᓌᓝᓒᓘᓗᓊᓕᒉᓕᓒᓌᓎᓗᓜᓎᒉᓘᓏᒉᓊᓜᓙᒷᓎᓝᒹᓒᓗᓐ");
        }

        public string VersionNumber()
        {
            // Reports the version of the assembly that contains this code.
            System.Version version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            return version.ToString();
        }

        public static ReplyPacketCollection Ping(string host)
        {
            return Ping(host, 4, -1);
        }

        public static ReplyPacketCollection Ping(string host, int count)
        {
            return Ping(host, count, -1);
        }

        /// <summary>
        /// A new client per call; it is disposed here, which also closes its socket after a failure.
        /// </summary>
        public static ReplyPacketCollection Ping(string host, int count, int pause)
        {
            // A new client is created for each call, so Ping never touches a caller's Packet or
            // handlers.
            using (IcmpClient client = new IcmpClient())
            {
                return client.Execute(host, count, pause);
            }
        }

        private void CreateSocket()
        {
            // Raw ICMP sockets usually need elevated privileges on the host.
            this.socket = new System.Net.Sockets.Socket(System.Net.Sockets.AddressFamily.InterNetwork, System.Net.Sockets.SocketType.Raw, System.Net.Sockets.ProtocolType.Icmp);
            this.socket.SetSocketOption(System.Net.Sockets.SocketOptionLevel.Socket, System.Net.Sockets.SocketOptionName.SendTimeout, this.timeout);
            this.socket.SetSocketOption(System.Net.Sockets.SocketOptionLevel.Socket, System.Net.Sockets.SocketOptionName.ReceiveTimeout, this.timeout);
            // TTL is set only when a value of zero or more was given.
            if (this.timeToLive > -1)
            {
                this.socket.SetSocketOption(System.Net.Sockets.SocketOptionLevel.IP, System.Net.Sockets.SocketOptionName.IpTimeToLive, this.timeToLive);
            }
        }

        private void CloseSocket()
        {
            if (this.socket != null)
            {
                // Unlike Dispose, this path lets a Shutdown or Close error propagate to Execute's
                // caller.
                this.socket.Shutdown(System.Net.Sockets.SocketShutdown.Both);
                this.socket.Close();
                this.socket = null;
            }
        }

        private System.Net.IPEndPoint ResolveEndPoint(string hostName)
        {
            System.Net.IPEndPoint endPoint = null;
            try
            {
                // The first resolved address is used. Port 0 is given because ICMP has no ports.
                System.Net.IPHostEntry hostEntry = System.Net.Dns.Resolve(hostName);
                endPoint = new System.Net.IPEndPoint(hostEntry.AddressList[0], 0);
            }
            catch (System.Exception exception)
            {
                // Any resolution error is rethrown as an IcmpException whose message holds the
                // host name and the original exception's full text.
                string[] parts = new string[5];
                parts[0] = StringDecoder.Decode("ᒽᓑᓎᒉᓏᓘᓕᓕᓘᓠᓒᓗᓐᒉᓎᓛᓛᓘᓛᒉᓘᓌᓌᓞᓛᓛᓎᓍᒉᓠᓑᓒᓕᓎᒉᓊᓝᓝᓎᓖᓙᓝᓒᓗᓐᒉᓝᓘᒉᓛᓎᓜᓘᓕᓟᓎᒉᓝᓑᓎᒉᓛᓎᓖᓘᓝᓎᒉᒑ");
                parts[1] = hostName;
                parts[2] = StringDecoder.Decode("ᒒᒉᓎᓗᓍᓙᓘᓒᓗᓝᒉᓄ");
                parts[3] = exception.ToString();
                parts[4] = StringDecoder.Decode("ᓆ");
                throw new IcmpException(string.Concat(parts));
            }
            return endPoint;
        }

        /// <summary>
        /// Matches Execute(host, count, pause) so that BeginExecute can call it asynchronously.
        /// </summary>
        private delegate ReplyPacketCollection ExecuteDelegate(string host, int count, int pause);
    }
}
