using System;
using System.Text;

namespace DortalixSDK
{
	/// <summary>
	///   Hex form of a string: its UTF-8 bytes, two upper-case digits each.
	/// </summary>
	public sealed class HexConvert
	{
		private HexConvert()
		{
		}

		public static string StringToHexStr( string text )
		{
			return BitConverter.ToString( Encoding.UTF8.GetBytes( null == text ? "" : text ) ).Replace( "-", "" );
		}
	}
}
