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
			StringBuilder sb = new StringBuilder();
			foreach( byte b in Encoding.UTF8.GetBytes( null == text ? "" : text ) )
			{
				sb.Append( b.ToString( "X2" ) );
			}
			return sb.ToString();
		}
	}
}
