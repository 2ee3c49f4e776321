/*
 * Appends timestamped lines to a log file, indenting each line two spaces for every method entry
 * still open, so nested calls read as a tree. A single lock on the method stack guards both the
 * writer and the stack. Lines are only written between Open and Close. Close empties the stack, so
 * a reopened log starts again at zero indent.
 */
using System;
using System.Collections;
using System.IO;

namespace DortalixSDK
{
	/// <summary>
	///   The add-in's debug log, DorsaNix.log in the SDK data folder. Lines written before
	///   Open() or after Close() are dropped.
	/// </summary>
	public sealed class DebugLog
	{
		private static StreamWriter mWriter = null;
		private static Stack mMethods = new Stack();

		private DebugLog()
		{
		}

		public static string pPath
		{
			get
			{
				return Path.Combine( DortalixCommandLibInit.pDataFolder, "DorsaNix.log" );
			}
		}

		public static void Open()
		{
			lock( mMethods )
			{
				if( null == mWriter )
				{
					// Opens in append mode, and AutoFlush pushes each line to disk as soon as it
					// is written.
					mWriter = new StreamWriter( pPath, true );
					mWriter.AutoFlush = true;
				}
			}
			WriteLine( "Log opened." );
		}

		public static void Close()
		{
			// The closing line is written while the writer still exists, so it reaches the file.
			WriteLine( "Log closed." );
			lock( mMethods )
			{
				if( null != mWriter )
				{
					mWriter.Close();
					mWriter = null;
				}
				mMethods.Clear();
			}
		}

		public static void WriteLine( string text )
		{
			lock( mMethods )
			{
				if( null != mWriter )
				{
					mWriter.WriteLine( "{0:yyyy-MM-dd HH:mm:ss} {1}{2}", DateTime.Now, new string( ' ', 2 * mMethods.Count ), text );
				}
			}
		}

		public static void WriteLine( string format, params object[] args )
		{
			WriteLine( string.Format( format, args ) );
		}

		public static void BeginMethodEntry( string method )
		{
			// The entry line is written before the push and the exit line after the pop, so "> A"
			// and "< A" line up at the caller's depth.
			WriteLine( "> " + method );
			lock( mMethods )
			{
				mMethods.Push( method );
			}
		}

		public static void EndMethodEntry()
		{
			string method = "";
			lock( mMethods )
			{
				// An unmatched End logs "< " with an empty name instead of throwing.
				if( mMethods.Count > 0 )
				{
					method = (string)mMethods.Pop();
				}
			}
			WriteLine( "< " + method );
		}
	}
}
