using System;
using System.Collections;
using System.IO;
using System.Xml;

namespace DortalixSDK
{
	/// <summary>
	///   A rights template; builds and writes one protected package (.ecc).
	///
	///   The .ecc file is an XML document:
	///   &lt;ecc version="1" template="NAME"&gt;
	///     &lt;group name="Authors"&gt;&lt;member address="..." /&gt;&lt;/group&gt;
	///     &lt;group name="Recipients"&gt;&lt;member address="..." kind="to|bcc" /&gt;...&lt;/group&gt;
	///     &lt;folder name="Attachments"&gt;&lt;file name="a.txt"&gt;BASE64&lt;/file&gt;...&lt;/folder&gt;
	///     &lt;message name="x.nan"&gt;BASE64&lt;/message&gt;
	///     &lt;rights name="NAME" group="Recipients"&gt;&lt;right&gt;View&lt;/right&gt;...&lt;/rights&gt;
	///     &lt;rights name="No Rights" group="Recipients" /&gt;
	///     &lt;timing release="ISO 8601" expire="ISO 8601" before="RIGHTS" during="RIGHTS" after="RIGHTS" /&gt;
	///   &lt;/ecc&gt;
	///   Authors hold every right; the recipients' rights follow the timing: "before" until the
	///   release date, "during" until the expiry date, "after" from then on.
	/// </summary>
	public class aRMCTemplate
	{
		private string mName;
		private bool mCheckUnrenderable;
		private string[] mRights;

		private XmlDocument mDoc = null;
		private XmlElement mRecipients;

		internal aRMCTemplate( string name, bool checkUnrenderable, string[] rights )
		{
			mName = name;
			mCheckUnrenderable = checkUnrenderable;
			mRights = rights;
		}

		public string pName
		{
			get { return mName; }
		}

		public bool pShouldCheckForUnrenderableFiles
		{
			get { return mCheckUnrenderable; }
		}

		public void CreateRMC( string authorEmail, string authorsGroup, string recipientsGroup )
		{
			mDoc = new XmlDocument();

			XmlElement root = Add( mDoc, "ecc" );
			root.SetAttribute( "version", "1" );
			root.SetAttribute( "template", mName );

			Add( Group( authorsGroup ), "member" ).SetAttribute( "address", authorEmail );
			mRecipients = Group( recipientsGroup );
		}

		public void AddRecipients( IList to, IList bcc )
		{
			AddMembers( mRecipients, to, "to" );
			AddMembers( mRecipients, bcc, "bcc" );
		}

		/// <summary>
		///   Packs the files into the named folder of the package. The third list is not used.
		/// </summary>
		public void AddAttachments( string folder, IList files, IList unused )
		{
			XmlElement element = Add( mDoc.DocumentElement, "folder" );
			element.SetAttribute( "name", folder );

			foreach( string path in files )
			{
				AddFile( Add( element, "file" ), path );
			}
		}

		public void AddMainMessage( string path )
		{
			AddFile( Add( mDoc.DocumentElement, "message" ), path );
		}

		public void SetRights()
		{
			XmlElement rights = Add( mDoc.DocumentElement, "rights" );
			rights.SetAttribute( "name", mName );
			rights.SetAttribute( "group", mRecipients.GetAttribute( "name" ) );
			foreach( string right in mRights )
			{
				Add( rights, "right" ).InnerText = right;
			}

			XmlElement none = Add( mDoc.DocumentElement, "rights" );
			none.SetAttribute( "name", "No Rights" );
			none.SetAttribute( "group", mRecipients.GetAttribute( "name" ) );
		}

		public void SetTimingRights( DateTime release, DateTime expire, string before, string during, string after )
		{
			XmlElement timing = Add( mDoc.DocumentElement, "timing" );
			timing.SetAttribute( "release", XmlConvert.ToString( release, XmlDateTimeSerializationMode.Unspecified ) );
			timing.SetAttribute( "expire", XmlConvert.ToString( expire, XmlDateTimeSerializationMode.Unspecified ) );
			timing.SetAttribute( "before", before );
			timing.SetAttribute( "during", during );
			timing.SetAttribute( "after", after );
		}

		public void SaveRMC( string path )
		{
			mDoc.Save( path );
		}

		private XmlElement Group( string name )
		{
			XmlElement group = Add( mDoc.DocumentElement, "group" );
			group.SetAttribute( "name", name );
			return group;
		}

		private static void AddMembers( XmlElement group, IList addresses, string kind )
		{
			foreach( string address in addresses )
			{
				XmlElement member = Add( group, "member" );
				member.SetAttribute( "address", address );
				member.SetAttribute( "kind", kind );
			}
		}

		private static void AddFile( XmlElement element, string path )
		{
			element.SetAttribute( "name", Path.GetFileName( path ) );
			element.InnerText = Convert.ToBase64String( File.ReadAllBytes( path ) );
		}

		private static XmlElement Add( XmlNode parent, string name )
		{
			XmlDocument doc = ( parent as XmlDocument ) ?? parent.OwnerDocument;

			return (XmlElement)parent.AppendChild( doc.CreateElement( name ) );
		}
	}
}
