using System;

namespace ObroVik.MSO
{
	#region Consts

	/// <summary>
	/// Tables indexed by the position of a member among OBDELIXOfficeHostApp's fields (IndexOfApp):
	/// Unknown, Excel, Word, Outlook, PowerPoint, Access, Project, FrontPage, MapPoint, Visio,
	/// Publisher. Entry 0 matches no host name, so an unknown host stays ohaUnknown.
	/// </summary>
	internal static class Consts
	{
		/// <summary>Short host names; a host's Name or ProductName contains one of them.</summary>
		internal static readonly string[] obdelixOfficeAppNames = new string[] {
			"<none>", "Excel", "Word", "Outlook", "PowerPoint", "Access",
			"Project", "FrontPage", "MapPoint", "Visio", "Publisher" };

		/// <summary>Registry key names under Software\Microsoft\Office (MapPoint, Visio: Software\Microsoft).</summary>
		internal static readonly string[] obdelixOfficeAppKeys = new string[] {
			"<none>", "Excel", "Word", "Outlook", "PowerPoint", "Access",
			"MS Project", "FrontPage", "MapPoint", "Visio", "Publisher" };

		/// <summary>ProgIDs of the hosts' Application objects.</summary>
		internal static readonly string[] obdelixOfficeProgIDs = new string[] {
			"<none>", "Excel.Application", "Word.Application", "Outlook.Application",
			"PowerPoint.Application", "Access.Application", "MSProject.Application",
			"FrontPage.Application", "MapPoint.Application", "Visio.Application",
			"Publisher.Application" };

		/// <summary>OBDELIXStartMode values in the enum's order, none a substring of another.</summary>
		internal static readonly string[] obdelixStartModeNames = new string[] {
			"FirstStart", "Normal", "Uninstall" };
	}

	#endregion

	#region Enums

	/// <summary>
	/// How the add-in starts: first start after registration, a normal start, or uninstalling.
	/// </summary>
	public enum OBDELIXStartMode
	{
		smFirstStart,
		smNormal,
		smUninstall
	}

	/// <summary>
	/// Item classes of an Outlook inspector; CheckOlInspectorItemTypes maps an item's
	/// OlObjectClass to one of these bits.
	/// </summary>
	[Flags()]
	public enum OBDELIXOlInspectorItemTypes
	{
		olUnknown = 0x0000,
		olMail = 0x0001,
		olAppointment = 0x0002,
		olContact = 0x0004,
		olTask = 0x0008,
		olJournal = 0x0010,
		olNote = 0x0020,
		olPost = 0x0040,
		olDistributionList = 0x0080,
		olMeetingRequest = 0x0100,
		olTaskRequest = 0x0200,
		olReport = 0x0400,
		olDocument = 0x0800
	}

	/// <summary>Outlook's default folders (Outlook's values).</summary>
	public enum OlDefaultFolders
	{
		olFolderInbox = 6
	}

	/// <summary>Outlook's item types (Outlook's values).</summary>
	public enum OlItemType
	{
		olMailItem = 0
	}

	#endregion
}
