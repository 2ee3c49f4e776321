/*
 * Splits a message at its first blank line into unfolded header lines and a body, coping with
 * CRLF, bare LF and doubled-CR endings, then reads the charset from the stored headers.
 */
using System;
using System.Collections;

namespace DomainKeys
{
	public class HeadersUtils
	{
		private ArrayList headers=new ArrayList();
		private string body=string.Empty;

		public HeadersUtils()
		{
		}

		/// <summary>
		/// Headers are appended to this instance's list, which is never cleared, and that same list
		/// is returned.
		/// </summary>
		public ArrayList ExtractHeader(string fullPart)
		{
			//Extract all Headers and create a table entry for each

			string rawheaders=string.Empty;
			int pos=fullPart.IndexOf("\r\n\r\n");
			int pos2=fullPart.IndexOf("\n\n");
			if (pos<0 && pos2<0) pos2=fullPart.IndexOf("\r\r\n\r\r\n");
			// A separator at position 0 counts as none, so the whole text becomes the body.
			// Otherwise pos2 becomes the separator length (2, 4 or 6): 'A: 1\r\nB: 2\r\n\r\nbody'
			// has CRLFCRLF at 10, so the lines are split on CRLF and the body is 'body'.
			if (pos>0 || pos2>0)
			{
				// take into account poorly formatted messages
				if (pos2>0 && pos2<pos) {pos=pos2;pos2=2;}
				else if (pos<=0) {pos=pos2;pos2=(fullPart.IndexOf("\r\r\n\r\r\n")==pos?6:2);}
				else pos2=4; //standard formatted message
				
				rawheaders=fullPart.Substring(0,pos);
				rawheaders=rawheaders.TrimStart("\r\n ".ToCharArray());

				body=fullPart.Substring(pos+pos2);
				System.Text.RegularExpressions.Regex ra;
				if (pos2==4)ra=new System.Text.RegularExpressions.Regex(@"\r\n");
				else ra=new System.Text.RegularExpressions.Regex(@"\n");
				foreach (string sHeader in ra.Split(rawheaders)) //system tokenizer seems not working properly
				{
					// A folded line loses its leading whitespace and is joined with nothing
					// between, so 'Subject: a' plus ' b' becomes 'Subject: ab'.
					if (sHeader.StartsWith(" ") || sHeader.StartsWith("\t"))
					{
						//Continuation line
						if (headers.Count<=0) Logger.LogEvent(Logger.DomainKeysLogFile,"Error: continuation line this.headers with no starting line this.headers !");
						else headers[headers.Count-1]=headers[headers.Count-1]+sHeader.TrimStart(" \t".ToCharArray());
					}
					else
					{
						// Lines with no colon after the first character are dropped.
						pos=sHeader.IndexOf(":");
						if (pos>0) headers.Add(sHeader);
						else Logger.LogEvent(Logger.DomainKeysLogFile,"Error bad formatted this.headers on: "+sHeader);
					}
				}
			}else body=fullPart;
			return(headers);
		}

		public string Body
		{
			get
			{
				return(body);
			}
		}

		/// <summary>
		/// Splits headers starting with the content-type constant on ';' and returns the value
		/// after '=' of the first parameter starting with the charset constant, quotes removed:
		/// charset="utf-8" gives utf-8. Empty when none.
		/// </summary>
		public string GetEncoding()
		{
			string encoding=string.Empty;
			foreach(string headerentry in headers)
				if (headerentry.ToLower().StartsWith(Constants.header_content_type.ToLower()))
				{
					string[] result=headerentry.Split(new char[]{';'});
					foreach(string entry in result)
						if (entry.Trim().ToLower().StartsWith(Constants.header_content_type_charset))
						{
							if (entry=="" || entry.Length<3)
							{
								continue;
							}
							if (entry.IndexOf("=")!=-1) return(entry.Substring(entry.IndexOf("=")+1).Trim().Trim('"'));
						}
				}
			return(encoding);
		}

	}
}
