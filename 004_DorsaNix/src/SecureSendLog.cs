using System;
using System.IO;

namespace DortalixSDK
{
	/// <summary>
	///   Usage log of secure sends, SecureSend.log in the SDK data folder: one line per report,
	///   "time &lt;tab&gt; mode &lt;tab&gt; count" (mode 1 = Outlook).
	/// </summary>
	public sealed class SecureSendLog
	{
		private SecureSendLog()
		{
		}

		public static string pPath
		{
			get
			{
				return Path.Combine( DortalixCommandLibInit.pDataFolder, "SecureSend.log" );
			}
		}

		public static void Update( int mode, int count )
		{
			File.AppendAllText( pPath, string.Format( "{0:yyyy-MM-dd HH:mm:ss}\t{1}\t{2}{3}", DateTime.Now, mode, count, Environment.NewLine ) );
		}
	}
}
