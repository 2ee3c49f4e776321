/*
 * Type converters for property grids and designers. The host-set converter turns an integer bit
 * mask into semicolon-separated host names for display, and parses such a string back into an
 * OBDELIXOfficeHostApp flag set. The three collection converters show a fixed placeholder label
 * for a collection instead of its contents, and pass every other request to CollectionConverter.
 */
namespace ObroVik.MSO {
	using System;
	using System.ComponentModel;
	using System.Collections;
	using System.Globalization;
	using Microsoft.Office.Core;

	//**********************************************************
	internal class OBDELIXHostAppSetConvertor : TypeConverter {
		/// <summary>
		/// Reports true for every destination type; ConvertTo handles only string and hands all
		/// other types to the base converter.
		/// </summary>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type sourceType) {
			return true;
		}
		/// <summary>
		/// The shown text comes from the property itself, read through context, and the value
		/// argument is not used, so context must carry a PropertyDescriptor and an Instance. Each
		/// of the ten bits adds one name plus ';'. For example, a mask of 3 sets bits 1 and 2 and
		/// gives two names joined by a single semicolon.
		/// </summary>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType){
			if (destinationType == typeof(string)) {
				int oHostApp = (int) context.PropertyDescriptor.GetValue(context.Instance);
				string sHosts = ((oHostApp & 1) == 1 ? "Excel;": "")
					+ ((oHostApp & 2) == 2 ? "Word;" : "")
					+ ((oHostApp & 4) == 4 ? "Outlook;" : "")
					+ ((oHostApp & 8) == 8 ? "PowerPoint;" : "")
					+ ((oHostApp & 16) == 16 ? "Access;" : "")
					+ ((oHostApp & 32) == 32 ? "Project;" : "")
					+ ((oHostApp & 64) == 64 ? "FrontPage;" : "")
					+ ((oHostApp & 128) == 128 ? "MapPoint;" : "")
					+ ((oHostApp & 256) == 256 ? "Visio;" : "")
					+ ((oHostApp & 512) == 512 ? "Publisher;" : "");
				// Every appended name ends with ';', so the last character is always the trailing
				// separator and is removed. A mask of 0, or one with no bit from 1 to 512, yields
				// "Unknown".
				if (sHosts.Length > 0) {
					if (sHosts[sHosts.Length - 1] == ';') {
						sHosts = sHosts.Remove(sHosts.Length - 1, 1);}
				} 
				else
					sHosts = "Unknown";
				return sHosts;
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
		/// <summary>
		/// Accepts any source type; ConvertFrom parses only strings and passes other values to the
		/// base converter.
		/// </summary>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType){
			return true;
		}
		/// <summary>
		/// Searches the string for each host name and ORs in the matching flag; a string with no
		/// name gives ohaUnknown. Matching depends on Globals.IndexOfOBDELIXString, which is given
		/// upper-case names.
		/// </summary>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value){
			if (value is string) {
				OBDELIXOfficeHostApp oHostApps = OBDELIXOfficeHostApp.ohaUnknown;
				string lst = (string) value;
				// Each name is tested on its own and its flag is ORed in, so order does not matter
				// and a repeated name sets nothing twice. The string "Unknown" matches no name and
				// leaves ohaUnknown.
				if (Globals.IndexOfOBDELIXString(lst, "EXCEL")>= 0)
					oHostApps = oHostApps | OBDELIXOfficeHostApp.ohaExcel;
				if (Globals.IndexOfOBDELIXString(lst, "WORD")>= 0)
					oHostApps = oHostApps | OBDELIXOfficeHostApp.ohaWord; 
				if (Globals.IndexOfOBDELIXString(lst, "OUTLOOK")>= 0)
					oHostApps = oHostApps | OBDELIXOfficeHostApp.ohaOutlook; 
				if (Globals.IndexOfOBDELIXString(lst, "POWERPOINT")>= 0)
					oHostApps = oHostApps | OBDELIXOfficeHostApp.ohaPowerPoint; 
				if (Globals.IndexOfOBDELIXString(lst, "ACCESS")>= 0)
					oHostApps = oHostApps | OBDELIXOfficeHostApp.ohaAccess; 
				if (Globals.IndexOfOBDELIXString(lst, "PROJECT")>= 0)
					oHostApps = oHostApps | OBDELIXOfficeHostApp.ohaProject; 
				if (Globals.IndexOfOBDELIXString(lst, "FRONTPAGE")>= 0)
					oHostApps = oHostApps | OBDELIXOfficeHostApp.ohaFrontPage; 
				if (Globals.IndexOfOBDELIXString(lst, "MAPPOINT")>= 0)
					oHostApps = oHostApps | OBDELIXOfficeHostApp.ohaMapPoint; 
				if (Globals.IndexOfOBDELIXString(lst, "VISIO")>= 0)
					oHostApps = oHostApps | OBDELIXOfficeHostApp.ohaVisio; 
				if (Globals.IndexOfOBDELIXString(lst, "PUBLISHER")>= 0)
					oHostApps = oHostApps | OBDELIXOfficeHostApp.ohaPublisher;   
				
				return oHostApps;
			}
			return base.ConvertFrom(context, culture, value);
		}
	}
	//**********************************************************
	internal class OBDELIXCommandBarControlCollectionConverter : CollectionConverter{
		/// <summary>
		/// Any collection is shown as the fixed label when the target is string; a non-collection
		/// value or another destination type goes to the base converter.
		/// </summary>
		public override object ConvertTo(ITypeDescriptorContext context, 
			CultureInfo culture, object value, Type destinationType) {
			if (destinationType == typeof(string) && value is ICollection) {
				return "(Controls)";
			}
			else
				return base.ConvertTo (context, culture, value, destinationType);
		}
	}
	//*******************************************************************
	internal class OBDELIXStringCollectionConverter:CollectionConverter {
		public override object ConvertTo(ITypeDescriptorContext context, 
			CultureInfo culture, object value, Type destinationType) {
			if (destinationType == typeof(string) && value is ICollection) {
				return "(Strings)";
			}
			else
				return base.ConvertTo (context, culture, value, destinationType);
		}
	}
	//*******************************************************************
	internal class OBDELIXOlFolderPageCollectionConverter:CollectionConverter {
		public override object ConvertTo(ITypeDescriptorContext context, 
			CultureInfo culture, object value, Type destinationType) {
			if (destinationType == typeof(string) && value is ICollection) {
				return "(Pages)";
			}
			else
				return base.ConvertTo (context, culture, value, destinationType);
		}
	}
}
