using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System;
using System.ComponentModel;

namespace aspNetWhois {
	[CLSCompliant(true)]
	[Serializable]
	public class Whois : IDisposable {
		#region Member Variables

		private Encoding _encoding;
		private int _port;
		private string _domainName;
		private string _server;

		private ISynchronizeInvoke _synchronizedInvoke;
		private int _openSocketTimeout;
		private Socket _socket = null;
		#endregion

		#region Member Fields

		/// <summary>
		/// Encoding used to when processing the stream
		/// </summary>
		public Encoding StreamEncoding {
			get {return this._encoding;}
			set {this._encoding = value;}
		}

		/// <summary>
		/// Port to query
		/// </summary>
		public int Port {
			get {return this._port;}
			set {this._port = value;}
		}

		/// <summary>
		/// Domain Name to query
		/// </summary>
		public string DomainName {
			get {return this._domainName;}
			set {this._domainName = value;}
		}

		/// <summary>
		/// Server to query
		/// </summary>
		public string Server {
			get {return this._server;}
			set {this._server = value;}
		}

		/// <summary>
		/// Gets or sets the object used to marshal the event handler calls issued after this operation complete.
		/// </summary>
		public ISynchronizeInvoke SynchronizingObject {
			get {return this._synchronizedInvoke;}
			set {this._synchronizedInvoke = value;}
		}

		/// <summary>
		/// Gets or sets the timeout in milliseconds for the connect and receive socket calls.
		/// </summary>
		public int Timeout {
			get {return this._openSocketTimeout;}
			set {this._openSocketTimeout = value;}
		}

		#endregion

		#region Member Events
		public event QueryEventHandler QueryEvent;
		#endregion

		#region Member Event Helpers

		/// <summary>
		/// This method will call the attached event handler delegates.
		/// </summary>
		/// <param name="e">QueryEventArgs object containing arguments for the event</param>
		private void FireQueryEvent(QueryEventArgs e) {
			if (this.QueryEvent != null) {
				// Should we call the callback directly or marshal the call.
				if (this._synchronizedInvoke != null) {
					this._synchronizedInvoke.BeginInvoke(this.QueryEvent, new object[] {this, e});
				} else {
					this.QueryEvent(this, e);
				}
			}
		}
		#endregion

		#region Destroy

		private int _bufferSize = 8192;

		/// <summary>
		/// In addition to the destructor we need a Dispose method since we have resources to dispose
		/// </summary>
		public virtual void Dispose() {
			// Guarded so a second call, including from the finalizer, does nothing.
			if (!this._disposed) {
				try {
					if (this._socket != null) {
						this._socket.Shutdown(SocketShutdown.Both);
						this._socket.Close();

						this._socket = null;
					}
				} catch {
				} finally {
					// The object has been manually disposed.
					this._disposed = true;
					// Since this object has been disposed, the finalizer for the object is no
					// longer necessary since all of the resource cleanup has occurred.
					GC.SuppressFinalize(this);
				}
			}
		}

		/// <summary>
		/// This is the class destructor.
		/// </summary>
		~Whois(){
			this.Dispose();
		}

		/// <summary>
		/// Have we already had Dispose called?
		/// </summary>
		private bool _disposed = false;
		#endregion

		/// <summary>
		/// Whois Constructor
		/// </summary>
		public Whois() {
			// Construction fails with an exception once the trial check reports the period is
			// over; every constructor and QueryNow pass through here.
			if (!ExpirationGuard.IsWithinTrialPeriod()) {
				throw new Exception(StringDecoder.Decode("ᒽᓑᓒᓜᒉᒜᒙᒉᓍᓊᓢᒉᓎᓟᓊᓕᓞᓊᓝᓒᓘᓗᒉᓟᓎᓛᓜᓒᓘᓗᒉᓘᓏᒉᓊᓜᓙᒷᓎᓝᒭᓗᓜᒉᒑᒉᓑᓝᓝᓙᒣᒘᒘᓠᓠᓠᒗᓊᓜᓙᒷᓎᓝᒭᓗᓜᒗᓌᓘᓖᒉᒒᒉᓑᓊᓜᒉᓎᓡᓙᓒᓛᓎᓍᒉᓘᓗᒉ") + ExpirationGuard.ExpiryDate().ToShortDateString());
			}

			this._port = 43;
			// Timeout defaults to 20000 ms and applies to send and receive, not to Connect.
			this._openSocketTimeout = 20000;
			this._encoding = System.Text.Encoding.ASCII;
		}

		/// <summary>
		/// Whois Constructor
		/// </summary>
		public Whois(string server) : this() {
			this._server = server;
		}

		/// <summary>
		/// Whois Constructor
		/// </summary>
		public Whois(string server, string domainName) : this() {
			this._domainName = domainName;
			this._server = server;
		}

		#region AsynQuery
		private delegate string QueryCallback();

		/// <summary>
		/// Runs Query on a thread-pool thread through the delegate; EndQuery rethrows any exception
		/// Query raised.
		/// </summary>
		public IAsyncResult BeginQuery(AsyncCallback callback, object state) {
			QueryCallback method = new QueryCallback(this.Query);
			IAsyncResult result = method.BeginInvoke(callback, state);

			return result;
		}

		public string EndQuery(IAsyncResult result) {
			// The result must come from BeginQuery on a delegate, since the cast to AsyncResult
			// fails otherwise.
			QueryCallback method = (QueryCallback)((System.Runtime.Remoting.Messaging.AsyncResult)result).AsyncDelegate;
			return method.EndInvoke(result); 
		}

		#endregion

		#region Query

		/// <summary>
		/// This method will perform the Whois query using the objects member settings.
		/// </summary>
		public string Query() {
			if (this._server == null) {
				throw new ArgumentNullException(StringDecoder.Decode("ᒼᓎᓛᓟᓎᓛ"), StringDecoder.Decode("ᒼᓎᓛᓟᓎᓛᒉᓌᓊᓗᓗᓘᓝᒉᓋᓎᒉᓗᓞᓕᓕᒗ"));
			}

			if (this._domainName == null) {
				throw new ArgumentNullException(StringDecoder.Decode("ᒭᓘᓖᓊᓒᓗᒷᓊᓖᓎ"), StringDecoder.Decode("ᒭᓘᓖᓊᓒᓗᒷᓊᓖᓎᒉᓌᓊᓗᓗᓘᓝᒉᓋᓎᒉᓗᓞᓕᓕᒗ"));
			}

			this.OpenSocket(this._server, this._port);
			// The request line is the domain name followed by a terminator and nothing else; the
			// whole reply is read until the server closes the connection.
			this._socket.Send(this._encoding.GetBytes(this._domainName + StringDecoder.Decode("ᑶᑳ")));	
			int bytesRead = 0;

			System.Text.StringBuilder results = new StringBuilder();
			byte[] buffer = new byte[this._bufferSize];

			bytesRead = this._socket.Receive(buffer);
			int newBytesRead = 0;

			// Receive returns zero only when the peer has closed the stream, so the loop ends on
			// close; a receive timeout throws instead and leaves the socket open until the next
			// OpenSocket or Dispose.
			do {
				// Each chunk is decoded separately, so with a multi-byte StreamEncoding a
				// character split across two receives would decode wrongly; ASCII, the default, is
				// unaffected.
				results.Append(this._encoding.GetString(buffer, 0, bytesRead));
				newBytesRead = this._socket.Receive(buffer);
				bytesRead = newBytesRead;
			} while (newBytesRead > 0);

			// The socket is closed before the event fires, so handlers never see an open
			// connection.
			this.CloseSocket();
			if (this.QueryEvent != null) {
				QueryEventArgs qea = new QueryEventArgs();
				qea.Server = this._server;
				qea.DomainName = this._domainName;
				qea.Results = results.ToString();
				this.FireQueryEvent(qea);
			}

			return results.ToString();
		}

		/// <summary>
		/// This method is used to create Whois queries without initializing a new instance of this class
		/// </summary>
		/// <param name="server">Server to query</param>
		/// <param name="domainName">Domain Name to query</param>
		public static string QueryNow(string server, string domainName) {
			// The instance created here is disposed, which also closes its socket when Query
			// fails.
			using (Whois w = new Whois(server, domainName)) {
				return w.Query();
			}
		}

		/// <summary>
		/// This method is used to create Whois queries without initializing a new instance of this class
		/// </summary>
		/// <param name="server">Server to query</param>
		/// <param name="domainName">Domain Name to query</param>
		/// <param name="timeout">Time in milliseconds of how long the query should take before timing out</param>
		public static string QueryNow(string server, string domainName, int timeout) {
			using (Whois w = new Whois(server, domainName)) {
				w.Timeout = timeout;
				return w.Query();
			}
		}
		#endregion

		/// <summary>
		/// Date the Class Will Expire
		/// </summary>
		public string ExpirationDate() {
			if (ExpirationGuard.TrialEnabled) {
				ExpirationGuard.IsWithinTrialPeriod();
				return StringDecoder.Decode("ᓊᓜᓙᒷᓎᓝᓀᓑᓘᓒᓜᒉᓎᓡᓙᓒᓛᓎᓜᒉᓘᓗᒉ") + ExpirationGuard.ExpiryDate().ToShortDateString();
			}
			return StringDecoder.Decode("ᒽᓑᓒᓜᒉᓒᓜᒉᓊᒉᓏᓞᓕᓕᓢᒉᓏᓞᓗᓌᓝᓒᓘᓗᓊᓕᒉᓕᓒᓌᓎᓗᓜᓎᒉᓘᓏᒉᓊᓜᓙᒷᓎᓝᓀᓑᓘᓒᓜ");
		}

		/// <summary>
		/// Returns the Version number of the Assembly
		/// </summary>
		public string VersionNumber() {
			Version v = Assembly.GetExecutingAssembly().GetName().Version;
			return v.ToString();
		}

		private void OpenSocket(string server, int port) {
			if (this._socket != null) {
				this.CloseSocketEndPoints();
			}

			// Only the first resolved address is used, and the socket is IPv4, so a first address
			// that is IPv6 fails to connect.
			IPHostEntry ipHE = Dns.Resolve(server);
			IPEndPoint ipEndPoint = new IPEndPoint(ipHE.AddressList[0], port);

			this._socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

			// Set Timeout values
			this._socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.SendTimeout, this._openSocketTimeout);
			this._socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, this._openSocketTimeout);

			// Attempt Connection
			this._socket.Connect(ipEndPoint);
		}

		/// <summary>
		/// Swallows any error so a failed close never masks the query result.
		/// </summary>
		private void CloseSocket() {
			try {
				this.CloseSocketEndPoints();
			} catch {}
		}
		
		private void CloseSocketEndPoints() {
			if (this._socket != null) {
				try {
					this._socket.Shutdown(SocketShutdown.Both);
					this._socket.Close();
					this._socket = null;
				} catch {
				}
			}
		}
	}
}
