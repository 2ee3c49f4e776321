using System;
using System.IO;

namespace DortalixSDK
{
	/// <summary>
	///   Starts the SDK: makes the per-user data folder that the debug log and the secure-send
	///   log write to. The rights templates load on first use (RMCTemplateMgr.pSingle).
	/// </summary>
	public sealed class DortalixCommandLibInit
	{
		private DortalixCommandLibInit()
		{
		}

		/// <summary>
		///   The per-user data folder: &lt;LocalApplicationData&gt;\Dortalix.
		/// </summary>
		public static string pDataFolder
		{
			get
			{
				return Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.LocalApplicationData ), "Dortalix" );
			}
		}

		public static void Init()
		{
			Directory.CreateDirectory( pDataFolder );
		}
	}
}
