using System;
using System.Collections;
using System.IO;

namespace DortalixSDK
{
	/// <summary>
	///   The add-in's string table. The strings ship inside the add-in as the embedded
	///   resource DortalixSDK.Blather.txt ("key=value" lines). An unknown key answers itself,
	///   so a caption is never null.
	/// </summary>
	public sealed class Blather
	{
		private static readonly Hashtable mStrings = Load();

		private Blather()
		{
		}

		public static string String( string key )
		{
			string text = mStrings[ key ] as string;

			return ( null == text ) ? key : text;
		}

		public static string String( string key, params object[] args )
		{
			return string.Format( String( key ), args );
		}

		private static Hashtable Load()
		{
			Hashtable strings = new Hashtable();
			Stream stream = typeof( Blather ).Assembly.GetManifestResourceStream( "DortalixSDK.Blather.txt" );

			using( StreamReader reader = new StreamReader( stream ) )
			{
				string line;
				while( null != ( line = reader.ReadLine() ) )
				{
					int eq = line.IndexOf( '=' );
					if( ( eq > 0 ) && ( false == line.StartsWith( "#" ) ) )
					{
						strings[ line.Substring( 0, eq ).Trim() ] = line.Substring( eq + 1 ).Trim();
					}
				}
			}
			return strings;
		}
	}
}
