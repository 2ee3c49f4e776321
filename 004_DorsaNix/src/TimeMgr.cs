using System;

namespace DortalixSDK
{
	/// <summary>
	///   Date comparisons at a given precision.
	/// </summary>
	public sealed class TimeMgr
	{
		public enum ePrecision
		{
			eDate
		}

		private TimeMgr()
		{
		}

		public static bool IsEqual( DateTime a, DateTime b, ePrecision precision )
		{
			// eDate: the same calendar day, whatever the time of day.
			return a.Date == b.Date;
		}
	}
}
