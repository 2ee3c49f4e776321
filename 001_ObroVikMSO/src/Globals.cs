using System;
using System.Globalization;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
	#region internal

	internal class Globals
	{
		public Globals() { }

		/// <summary>
		/// Static, so one value is shared process-wide; starts false until set.
		/// </summary>
		public static bool AddinInstallationCanceled = false;

		/// <summary>
		/// Case-insensitive equality of two strings (null equals null).
		/// </summary>
		public static bool CompareOBDELIXStrings(string s1, string s2)
		{
			return string.Compare(s1, s2, true, CultureInfo.InvariantCulture) == 0;
		}

		/// <summary>
		/// Case-insensitive position of sub in s, or -1 (also when either is null).
		/// </summary>
		public static int IndexOfOBDELIXString(string s, string sub)
		{
			if (s == null || sub == null) return -1;
			return s.IndexOf(sub, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Releases a COM object; managed objects (and null) are left alone.
		/// </summary>
		public static void ReleaseComObject(object o)
		{
			if (o != null && Marshal.IsComObject(o))
				Marshal.ReleaseComObject(o);
		}
	}

	#endregion
}
