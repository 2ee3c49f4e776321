using System;
using System.IO;
using System.Text;
using System.ComponentModel;
using System.Reflection;
using System.Globalization;

namespace aspNetDns {
	/// <summary>
	/// Writes Packet Request and Response to file while the Ping or TraceRoute is in Progress
	/// </summary>
	[CLSCompliant(true)]
	[Serializable]
	public class PacketLog {

		#region Events

		[NonSerialized] private WriteLogEntryEventHandler _writeLogEntryEvent;
		public event WriteLogEntryEventHandler WriteLogEntry {
			add {this._writeLogEntryEvent += value;}
			remove {this._writeLogEntryEvent -= value;}
		}

		/// <summary>
		/// This method will call the attached event handler delegates.
		/// </summary>
		/// <param name="e">WriteLogEntryEventArgs object containing arguments for the event</param>
		protected virtual void OnWriteLogEntry(WriteLogEntryEventArgs e) {
			if (this._writeLogEntryEvent != null) {
				// Should we call the callback directly or marshal the call.
				if (this._synchronizedInvoke != null) {
					this._synchronizedInvoke.BeginInvoke(this._writeLogEntryEvent, new object[] {this, e});
				} else {
					this._writeLogEntryEvent(this, e);
				}
			}
		}
		#endregion

		private bool _enabled;
		private Encoding _encoding;

		#region Properties

		/// <summary>
		/// When Enabled is set to false the PacketLog does not function.  True is the default
		/// value of enabled.
		/// </summary>
		public bool Enabled {
			get {return this._enabled;}
			set {this._enabled = value;}
		}

		/// <summary>
		/// Encoding object is used for encoding log entry.
		/// </summary>
		public Encoding Encoding {
			get {return this._encoding;}
			set {this._encoding = value;}
		}

		private bool _inMemory;
		/// <summary>
		/// If InMemory is true then a StringBuilder that holds the packet log resides in memory.  The logs can be
		/// obtained from the ToString or ToString(true) methods.  The default value is false.
		/// </summary>
		public bool InMemory {
			get {return this._inMemory;}
			set {
				// The buffer is created only once and kept when InMemory is switched off, so
				// earlier entries remain readable.
				if ((value) && (this._sb == null)) {
					this._sb = new StringBuilder();
				}
				this._inMemory = value;
			}
		}

		private bool _overWrite;
		/// <summary>
		/// If OverWrite is set to true then the PacketLog will delete the file on its first
		/// write operation, thus overwriting any existing file.
		/// </summary>
		public bool Overwrite {
			get {return this._overWrite;}
			set {this._overWrite = value;}
		}

		private string _path;
		/// <summary>
		/// Path and filename is used by PacketLog for log output
		/// </summary>
		public string Path {
			get {return this._path;}
			set {this._path = value;}
		}

		private string _lastEntry;
		/// <summary>
		/// What was the most recent entry written to either file memory stream or anywhere else
		/// </summary>
		public string LastEntry {
			get {return this._lastEntry;}
			set {this._lastEntry = value;}
		}

		private bool _sendToASPNETTrace;
		/// <summary>
		/// Does the contents of the PacketLog get sent to the ASP.NET Trace object?
		/// </summary>
		public bool SendToASPNETTrace {
			get {return this._sendToASPNETTrace;}
			set {this._sendToASPNETTrace = value;}
		}

		#region SynchronizingObject
		private ISynchronizeInvoke _synchronizedInvoke;
		public ISynchronizeInvoke SynchronizingObject {
			get {return this._synchronizedInvoke;}
			set {this._synchronizedInvoke = value;}
		}
		#endregion
		#endregion

		private StringBuilder _sb;

		/// <summary>
		/// Has the log header been written.
		/// </summary>
		private bool _logHeader;

		/// <summary>
		/// Has the original log file been deleted.
		/// </summary>
		private bool _deletedOriginalLog = false;


		/// <summary>
		/// Default parameterless constructor of the PacketLog class
		/// </summary>
		public PacketLog() {
			this._enabled = true;
			this._encoding = Encoding.Default;
			this._inMemory = false;
			this._overWrite = false;
			this._path = null;
			this._lastEntry = string.Empty;
			this._sendToASPNETTrace = false;
			this._logHeader = false;
		}

		/// <summary>
		/// Parameterized PacketLog constructor
		/// </summary>
		/// <param name="path">Where log file is to created</param>
		public PacketLog(string path) : this() {
			// An empty path is rejected here, although the Path property accepts null or empty and
			// then disables file output.
			if ((path == null) || (path.Length == 0)) {
				throw new ArgumentNullException(StringDecoder.Decode("ᓙᓊᓝᓑ"), StringDecoder.Decode("ᓙᓊᓝᓑᒉᓌᓊᓗᓗᓘᓝᒉᓋᓎᒉᓗᓞᓕᓕᒉᓘᓛᒉᓊᒉᓣᓎᓛᓘᒉᓕᓎᓗᓝᓑᒉᓜᓝᓛᓒᓗᓐᒗ"));
			}

			this._path = path;
		}

		/// <summary>
		/// this method will write a string to the log as a complete line.
		/// </summary>
		/// <param name="line">Text to enter in log</param>
		public void WriteLineToLog(string line) {
			this.WriteEntry(line + StringDecoder.Decode("ᑶᑳ"), true);
		}

		/// <summary>
		/// This method writes text to log as a new entry.
		/// </summary>
		/// <param name="text">Text to enter in log</param>
		public void WriteToLog(string text) {
			this.WriteEntry(text, true);
		}

		#region ToString
		/// <summary>
		/// Print the contents of the memory based log file or the empty string of there are no logs in memory.
		/// </summary>
		public override string ToString() {
			return this.ToString(false);
		}

		/// <summary>
		/// Print the contents of the memory based log file or the empty string of there are no logs in memory.
		/// </summary>
		/// <param name="reset">Will reset memory based log file.</param>
		public string ToString(bool reset) {
			// With no memory buffer a fixed message is returned instead of the empty string.
			if (this._sb != null) {
				string retVal = this._sb.ToString();
				if (reset) {
					// Reset swaps in a new buffer after reading, so entries written later are kept
					// separately.
					this._sb = new StringBuilder();
				}
				return retVal;
			} else {
				return StringDecoder.Decode("ᒲᓗᒉᓖᓎᓖᓘᓛᓢᒉᓕᓘᓐᓐᓒᓗᓐᒉᓠᓊᓜᒉᓗᓘᓝᒉᓎᓗᓊᓋᓕᓎᓍᒉᓏᓘᓛᒉᓝᓑᓒᓜᒉᒶᒱᒽᒵᓘᓐᒗ");
			}
		}
		#endregion

		#region Log Writing Methods

		/// <summary>
		/// This method will actually commit the logging.
		/// </summary>
		/// <param name="text">Text to write to the log</param> 
		/// <param name="newSentence">Add a new line to the beginning of the text</param>
		internal void WriteEntry(string text, bool newSentence) {
			if (!this._enabled) {
				return;
			}

			// if no output is configured, there must be no packet log, so don't tax the system (and possibly overflow memory) creating a string that's not going anywhere.
			if ((this._inMemory) || (((this._path != null) && (this._path.Length > 0)) || (this._writeLogEntryEvent != null) || (this._sendToASPNETTrace))) {

				string header = string.Empty;

				if (newSentence) {
					DateTime dt = DateTime.Now;
					// With newSentence the entry starts on a new line with an invariant-culture
					// time and a three-digit millisecond field, so 5 ms prints as 005.
					header = StringDecoder.Decode("ᑶᑳᓄᒉ") + dt.ToString(StringDecoder.Decode("ᒽ"), DateTimeFormatInfo.InvariantInfo) + StringDecoder.Decode("ᒗ") + dt.Millisecond.ToString(StringDecoder.Decode("ᒙᒙᒙ")) + StringDecoder.Decode("ᒉᓆ");
				}

				string result = string.Empty;

				// The header is written once per instance; the leading line break is stripped
				// first so the log does not open with a blank line.
				if (!this._logHeader) {
					if (header.StartsWith(StringDecoder.Decode("ᑶᑳ"))) {
						header = header.Substring(2);
					}
					// Write a log header to the output
					result = header + StringDecoder.Decode("ᒖᒖᒖᒖᒉᓊᓜᓙᓗᒷᓎᓝᒭᒷᒼ") + this.VersionNumber() + StringDecoder.Decode("ᒉᓤ") + DateTime.Now.ToLongDateString() + StringDecoder.Decode("ᓦᒉᒖᒖᒖᒖᒖᑶᑳ");
					this._logHeader = true;
				}

				result += header + text;
				// LastEntry includes the header text when this is the first entry.
				this._lastEntry = result;

				// Trace output needs a current HTTP request; outside one it is skipped silently.
				if (this._sendToASPNETTrace && System.Web.HttpContext.Current != null) {
					System.Web.HttpContext.Current.Trace.Write(result);
				}
				if (this._inMemory) {
					this._sb.Append(result);
				}

				if ((this._path != null) && (this._path.Length > 0)) {
					// Delete existing log if OverWrite is true.
					if (this._overWrite && !this._deletedOriginalLog) {
						File.Delete(this._path);
						this._deletedOriginalLog = true;
					}

					// A new appending writer is opened and closed on every entry, so the file is
					// never held open between writes.
					StreamWriter sw = CreateStreamWriter(this._path);
					sw.Write(result);
					sw.Flush();
					sw.Close();
					sw = null;
				}

				if (this._writeLogEntryEvent != null) {
					WriteLogEntryEventArgs wlee = new WriteLogEntryEventArgs(result);
					this.OnWriteLogEntry(wlee);
				}
			}
		}

		/// <summary>
		/// Returns the Version number of the Assembly
		/// </summary>
		private string VersionNumber() {
			Version v = Assembly.GetExecutingAssembly().GetName().Version;
			return v.ToString();
		}

		/// <summary>
		/// Create a StreamWriter object using the members of this objects
		/// </summary>
		/// <param name="path">File System path of stream</param>
		/// <returns>StreamWriter to seek end of stream</returns>
		private StreamWriter CreateStreamWriter(string path) {
			return new StreamWriter(path, true, this._encoding);
		}
		#endregion
	}

	/// <summary>
	/// WriteLogEntryEventArgs provide data for WriteEvents
	/// </summary>
	[CLSCompliant(true)]
	[Serializable]
	public class WriteLogEntryEventArgs : EventArgs {
		private string _logEntry;

		#region Properties
		public string LogEntry {
			get {return this._logEntry;}
			set {this._logEntry = value;}
		}
		#endregion

		#region Constructors
		public WriteLogEntryEventArgs() {
		}

		public WriteLogEntryEventArgs(string logEntry) {
			this._logEntry = logEntry;
		}
		#endregion
	}
}
