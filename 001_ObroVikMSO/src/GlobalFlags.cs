namespace ObroVik.MSO
{
	#region internal

	internal class GlobalFlags
	{
		public GlobalFlags() { }

		/// <summary>
		/// Static, so one value is shared process-wide; starts false until set.
		/// </summary>
		public static bool AddinInstallationCanceled = false;
	}

	#endregion
}
