using System;
using System.IO;

namespace DortalixSDK
{
	/// <summary>
	///   File type checks. Renderable files are those the renderer (ESS.Rendering.PDFRenderer)
	///   reads: text, HTML and RTF.
	/// </summary>
	public sealed class FileInfoUtil
	{
		private static readonly string[] mRenderable = { ".txt", ".htm", ".html", ".rtf" };

		private FileInfoUtil()
		{
		}

		public static bool IsRenderableFileType( string path )
		{
			string ext = Path.GetExtension( path ).ToLowerInvariant();

			return Array.IndexOf( mRenderable, ext ) >= 0;
		}
	}
}
