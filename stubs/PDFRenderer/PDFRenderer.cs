// Stand-in for the ESS.Rendering PDF renderer (ESS.Rendering.PDFRenderer). The real
// renderer prints a document to PDF; this one reads the input file's text (text, HTML with
// the tags dropped, RTF with the control words dropped) and writes it as a plain PDF of
// Letter pages in Helvetica.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace ESS.Rendering
{
	public class PDFRenderer
	{
		private const int LinesPerPage = 60;
		private const int LineWidth = 95;

		private string mInputPath;

		public PDFRenderer( string inputPath )
		{
			mInputPath = inputPath;
		}

		public void PrintToFile( string outputPath )
		{
			List<string> lines = Wrap( ReadText( mInputPath ) );
			int pages = Math.Max( 1, ( lines.Count + LinesPerPage - 1 ) / LinesPerPage );

			// Objects: 1 catalog, 2 page tree, 3 font, then a page and its content per page.
			List<string> objects = new List<string>();
			objects.Add( "<< /Type /Catalog /Pages 2 0 R >>" );
			StringBuilder kids = new StringBuilder();
			for( int p = 0; p < pages; p++ )
			{
				kids.AppendFormat( "{0} 0 R ", 4 + 2 * p );
			}
			objects.Add( string.Format( "<< /Type /Pages /Kids [{0}] /Count {1} >>", kids.ToString().Trim(), pages ) );
			objects.Add( "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>" );

			for( int p = 0; p < pages; p++ )
			{
				StringBuilder content = new StringBuilder( "BT /F1 10 Tf 12 TL 50 742 Td\n" );
				for( int i = p * LinesPerPage; i < Math.Min( lines.Count, ( p + 1 ) * LinesPerPage ); i++ )
				{
					content.Append( "(" ).Append( Escape( lines[ i ] ) ).Append( ") Tj T*\n" );
				}
				content.Append( "ET" );

				objects.Add( string.Format( "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Resources << /Font << /F1 3 0 R >> >> /Contents {0} 0 R >>", 5 + 2 * p ) );
				objects.Add( string.Format( "<< /Length {0} >>\nstream\n{1}\nendstream", content.Length, content ) );
			}

			Encoding latin1 = Encoding.GetEncoding( 28591 );
			using( FileStream file = new FileStream( outputPath, FileMode.Create, FileAccess.Write ) )
			{
				List<long> offsets = new List<long>();
				Write( file, latin1, "%PDF-1.4\n" );
				for( int i = 0; i < objects.Count; i++ )
				{
					offsets.Add( file.Position );
					Write( file, latin1, string.Format( "{0} 0 obj\n{1}\nendobj\n", i + 1, objects[ i ] ) );
				}

				long xref = file.Position;
				StringBuilder tail = new StringBuilder();
				tail.AppendFormat( "xref\n0 {0}\n0000000000 65535 f \n", objects.Count + 1 );
				foreach( long offset in offsets )
				{
					tail.AppendFormat( "{0:D10} 00000 n \n", offset );
				}
				tail.AppendFormat( "trailer\n<< /Size {0} /Root 1 0 R >>\nstartxref\n{1}\n%%EOF\n", objects.Count + 1, xref );
				Write( file, latin1, tail.ToString() );
			}
		}

		private static string ReadText( string path )
		{
			string text = File.ReadAllText( path );
			string ext = Path.GetExtension( path ).ToLowerInvariant();

			if( ext == ".htm" || ext == ".html" )
			{
				text = Regex.Replace( text, @"<(script|style)[^>]*>.*?</\1>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase );
				text = Regex.Replace( text, @"<(br|/p|/div|/tr|/h\d)[^>]*>", "\n", RegexOptions.IgnoreCase );
				text = WebUtility.HtmlDecode( Regex.Replace( text, "<[^>]*>", "" ) );
			}
			else if( ext == ".rtf" )
			{
				text = Regex.Replace( text, @"\\par[d]?", "\n" );
				text = Regex.Replace( text, @"\{\\\*[^{}]*\}|\\[a-z]+-?\d* ?|[{}]", "" );
			}
			return text;
		}

		private static List<string> Wrap( string text )
		{
			List<string> lines = new List<string>();
			foreach( string raw in text.Replace( "\r\n", "\n" ).Replace( '\r', '\n' ).Split( '\n' ) )
			{
				string line = raw.Replace( "\t", "    " );
				while( line.Length > LineWidth )
				{
					int cut = line.LastIndexOf( ' ', LineWidth );
					if( cut <= 0 )
					{
						cut = LineWidth;
					}
					lines.Add( line.Substring( 0, cut ) );
					line = line.Substring( cut ).TrimStart();
				}
				lines.Add( line );
			}
			return lines;
		}

		private static string Escape( string line )
		{
			StringBuilder sb = new StringBuilder();
			foreach( char c in line )
			{
				if( c == '\\' || c == '(' || c == ')' )
				{
					sb.Append( '\\' ).Append( c );
				}
				else
				{
					sb.Append( c < 256 ? c : '?' );
				}
			}
			return sb.ToString();
		}

		private static void Write( Stream stream, Encoding encoding, string text )
		{
			byte[] bytes = encoding.GetBytes( text );
			stream.Write( bytes, 0, bytes.Length );
		}
	}
}
