// Stand-in for the client of the Dortalix licence service (DortalixSDK.LicenseClientAPI).
// The service is not available here, so this client ALWAYS refuses: not licensed, no
// licensed e-mail alias, a limited licence with a size limit of 0 bytes. No key, setting or
// call changes these answers.
using System;

namespace DortalixSDK
{
	public sealed class LicenseClientAPI
	{
		private static LicenseClientAPI mSingle = new LicenseClientAPI();

		private LicenseClientAPI()
		{
		}

		public static LicenseClientAPI pSingle
		{
			get { return mSingle; }
		}

		/// <summary>
		///   Re-reads the licence state. There is no service to ask, so nothing is stored.
		/// </summary>
		public void Init()
		{
		}

		public bool IsLicensed()
		{
			return false;
		}

		public bool HasEmailAlias( string address )
		{
			return false;
		}

		public string[] pEmailAliasNameList
		{
			get { return new string[0]; }
		}

		public bool IsLimited()
		{
			return true;
		}

		public long GetFileSizeLimitInBytes()
		{
			return 0;
		}
	}
}
