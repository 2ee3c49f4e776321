using System;
using System.IO;

namespace DortalixSDK
{
	/// <summary>
	///   Starts the SDK. Nothing is left to do here: the debug log and the secure-send log make
	///   the per-user data folder before they write, and the rights templates load on first use
	///   (RMCTemplateMgr.pSingle).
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
		}
	}
}
