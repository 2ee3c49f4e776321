/*
 * Declares an empty internal class with only a parameterless constructor.
 */
using ObroVik.MSO;
using Microsoft.Win32;

namespace ObroVik.MSO
{
	internal class _Debug
	{
		public _Debug() {}
	}
}
