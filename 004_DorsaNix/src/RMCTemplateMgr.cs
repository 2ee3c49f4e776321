using System;
using System.Collections;
using System.IO;
using System.Xml;

namespace DortalixSDK
{
	/// <summary>
	///   The rights templates, read from RMCTemplates.xml, which ships beside the add-in.
	/// </summary>
	public sealed class RMCTemplateMgr
	{
		private static RMCTemplateMgr mSingle = null;

		private ArrayList mTemplates = new ArrayList();

		private RMCTemplateMgr( string path )
		{
			XmlDocument doc = new XmlDocument();
			doc.Load( path );

			foreach( XmlElement element in doc.SelectNodes( "/templates/template" ) )
			{
				mTemplates.Add( element );
			}
		}

		public static RMCTemplateMgr pSingle
		{
			get
			{
				if( null == mSingle )
				{
					mSingle = new RMCTemplateMgr( pPath );
				}
				return mSingle;
			}
		}

		/// <summary>
		///   RMCTemplates.xml in the add-in's folder (the original one, not a shadow copy).
		/// </summary>
		public static string pPath
		{
			get
			{
				string assembly = new Uri( typeof( RMCTemplateMgr ).Assembly.CodeBase ).LocalPath;

				return Path.Combine( Path.GetDirectoryName( assembly ), "RMCTemplates.xml" );
			}
		}

		public IEnumerable pTemplateNames
		{
			get
			{
				ArrayList names = new ArrayList();
				foreach( XmlElement element in mTemplates )
				{
					names.Add( element.GetAttribute( "name" ) );
				}
				return names;
			}
		}

		/// <summary>
		///   A new template object for the named template, or null when there is none.
		/// </summary>
		public aRMCTemplate CreateTemplate( string name )
		{
			foreach( XmlElement element in mTemplates )
			{
				if( element.GetAttribute( "name" ) == name )
				{
					return new aRMCTemplate( name,
								 "true" == element.GetAttribute( "checkUnrenderable" ),
								 element.GetAttribute( "rights" ).Split( new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries ) );
				}
			}
			return null;
		}
	}
}
