using System;
using System.IO;

namespace DortalixSDK
{
	/// <summary>
	///   Starts the SDK: makes the per-user data folder (debug log, secure-send log) and loads
	///   the rights templates.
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
			RMCTemplateMgr.Load();
		}
	}
}
