// Stand-in for the ESS.Rendering document renderer (ESS.Rendering.PDFRenderer). The real
// renderer prints a document to PDF; this plain stand-in writes the input file's text to the
// output file.
using System.IO;

namespace ESS.Rendering
{
	public class PDFRenderer
	{
		private string mInputPath;

		public PDFRenderer( string inputPath )
		{
			mInputPath = inputPath;
		}

		public void PrintToFile( string outputPath )
		{
			File.WriteAllText( outputPath, File.ReadAllText( mInputPath ) );
		}
	}
}
