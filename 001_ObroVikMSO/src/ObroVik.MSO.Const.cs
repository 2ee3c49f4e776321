/*
 * Declares the shared enums, event-handler delegate signatures and string tables that the rest of
 * the ObroVik.MSO namespace builds on. Enums marked Flags give each member its own bit, so several
 * members can be combined with bitwise OR and tested with AND. The other enums are plain codes
 * compared by equality. The three host arrays in Consts are parallel: one index selects a host's
 * name, registry key and ProgID together, so a host must be added or moved in all three arrays and
 * in OBDELIXOfficeHostApp at the same position.
 */
using System;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
	#region Common Enums
	#region OBDELIXLoadBehavior Enum
	/// <summary>
	/// Each non-zero member is a separate bit, so behaviors combine. For example, lbConnected |
	/// lbLoadAtStartup gives 0x3.
	/// </summary>
	[Flags()]
	public enum OBDELIXLoadBehavior
	{
		/// <summary>
		/// Because this value is zero, value &amp; lbDisconnected is always 0. Test for it by
		/// equality with the whole value, not with a bit mask.
		/// </summary>
		lbDisconnected = 0x0,
		lbConnected = 0x1,
		lbLoadAtStartup = 0x2,
		lbLoadOnDemand = 0x8,
		/// <summary>
		/// Example: lbConnected | lbLoadAtStartup | lbConnectFirstTime = 0x1 | 0x2 | 0x10 = 0x13.
		/// </summary>
		lbConnectFirstTime = 0x10
	}
	#endregion

	#region  OBDELIXConnectMode Enum

	/// <summary>
	/// These are sequential codes from 0 to 5, not flags, so a single value holds exactly one mode.
	/// </summary>
	public enum OBDELIXConnectMode
	{
		obdelix_cm_AfterStartup = 0,
		obdelix_cm_Startup = 1,
		obdelix_cm_External = 2,
		obdelix_cm_CommandLine = 3,
		obdelix_cm_Solution = 4,
		obdelix_cm_UISetup = 5
	}

	#endregion

	#region  OBDELIXDisconnectMode Enum

	/// <summary>
	/// These are sequential codes from 0 to 3; a value names one reason and is compared by
	/// equality.
	/// </summary>
	public enum OBDELIXDisconnectMode
	{
		obdelix_dm_HostShutdown = 0,
		obdelix_dm_UserClosed = 1,
		obdelix_dm_UISetupComplete = 2,
		obdelix_dm_SolutionClosed = 3
	} 

	#endregion

	#region OBDELIXOfficeHostApp Enum
	/// <summary>
	/// Each host is one bit, so a set of hosts is an OR, such as ohaExcel | ohaWord = 0x3. The
	/// table index is the declaration position, not the bit value: ohaAccess is 0x10 (16) but sits
	/// at position 5, matching "Access" at index 5 in the Consts arrays.
	/// </summary>
	[Flags()]
	public enum OBDELIXOfficeHostApp
	{
		ohaUnknown = 0x0,
		ohaExcel = 0x1,
		ohaWord = 0x2,
		ohaOutlook = 0x4,
		ohaPowerPoint = 0x8,
		ohaAccess = 0x10,
		ohaProject = 0x20,
		ohaFrontPage = 0x40, 
		ohaMapPoint = 0x80, 
		ohaVisio = 0x100,
		ohaPublisher = 0x200
	}
	#endregion

	#region ADXOLItemTypeAction Enum

	/// <summary>
	/// These are plain codes rather than flags, so one value selects a single action.
	/// </summary>
	public enum ADXOLItemTypeAction
	{
		obdelixOlActionNone = 0,
		obdelixOlActionShow = 1,
		obdelixOlActionEnable = 2
	}

	#endregion

	#region  OBDELIXMsoCommandBarButtonHyperlinkType Enum

	public enum OBDELIXMsoCommandBarButtonHyperlinkType
	{
		obdelixMsoCommandBarButtonHyperlinkNone = 0,
		obdelixMsoCommandBarButtonHyperlinkOpen = 1,
		obdelixMsoCommandBarButtonHyperlinkInsertPicture = 2
	}

	#endregion
	
	#region OBDELIXMsoButtonState Enum

	/// <summary>
	/// A button's state is one of these three values, never a combination.
	/// </summary>
	public enum OBDELIXMsoButtonState
	{
		obdelixMsoButtonUp = 0,
		obdelixMsoButtonDown = 1,
		obdelixMsoButtonMixed = 2
	}
	#endregion

	#region OBDELIXMsoButtonStyle Enum

	/// <summary>
	/// These are ordinal styles from 0 to 7; each value is one style, compared by equality.
	/// </summary>
	public enum OBDELIXMsoButtonStyle
	{
		obdelixMsoButtonAutomatic = 0,
		obdelixMsoButtonIcon = 1,
		obdelixMsoButtonCaption = 2,
		obdelixMsoButtonIconAndCaption = 3,
		obdelixMsoButtonIconAndWrapCaption = 4,
		obdelixMsoButtonIconAndCaptionBelow = 5,
		obdelixMsoButtonWrapCaption = 6,
		obdelixMsoButtonIconAndWrapCaptionBelow = 7
	}
	#endregion

	#region OBDELIXMsoComboStyle Enum

	public enum OBDELIXMsoComboStyle
	{
		obdelixMsoComboNormal = 0,
		obdelixMsoComboLabel = 1
	}
	#endregion

	#region OBDELIXOlExplorerItemTypes Enum
	/// <summary>
	/// This has one bit per Outlook item class, so a filter for mail and contacts is olMailItem |
	/// olContactItem = 0x5.
	/// </summary>
	[Flags()]
	public enum OBDELIXOlExplorerItemTypes 
	{
		olUnknownItem = 0x0000,
		olMailItem = 0x0001,
		olAppointmentItem = 0x0002,
		olContactItem = 0x0004,
		olTaskItem = 0x0008,
		olJournalItem = 0x0010,
		olNoteItem = 0x0020,
		olPostItem = 0x0040,
		olDistributionListItem = 0x0080
	}
	#endregion
	#endregion

	#region Access Enums
	#region OBDELIXAcObjectType Enum

	/// <summary>
	/// obdelixAcDefault is -1, outside the 0 to 10 range of actual object types.
	/// </summary>
	public enum OBDELIXAcObjectType
	{
		obdelixAcDefault = -1,
		obdelixAcTable = 0,
		obdelixAcQuery = 1,
		obdelixAcForm = 2,
		obdelixAcReport = 3,
		obdelixAcMacro = 4,
		obdelixAcModule = 5,
		obdelixAcDataAccessPage = 6,
		obdelixAcServerView = 7,
		obdelixAcDiagram = 8,
		obdelixAcStoredProcedure = 9,
		obdelixAcFunction = 10
	}
	#endregion

	#region OBDELIXAcObjectState Enum
	/// <summary>
	/// States combine. An object that is both open and modified is acObjStateOpen | acObjStateDirty
	/// = 0x3.
	/// </summary>
	[Flags()]
	public enum OBDELIXAcObjectState
	{
		acObjStateDefault = 0x0,
		acObjStateOpen = 0x1,
		acObjStateDirty = 0x2,
		acObjStateNew = 0x4
	}
	#endregion
	#endregion

	#region Event Handlers

	/// <summary>
	/// ComVisible(false) keeps this delegate, and each one below, out of what the assembly exposes
	/// to COM.
	/// </summary>
	[ComVisible(false)]
	public delegate void OBDELIXAccessObjectChanged_EventHandler(object sender, string name, OBDELIXAcObjectType objType, OBDELIXAcObjectState objState);

	[ComVisible(false)]
	public delegate void OBDELIXAction_EventHandler(object sender);

	[ComVisible(false)]
	public delegate void OBDELIXChange_EventHandler(object sender);

	[ComVisible(false)]
	public delegate void OBDELIXClick_EventHandler(object sender);

	/// <summary>
	/// This handler has no sender parameter, unlike the others, so everything reaches it through
	/// the event arguments.
	/// </summary>
	[ComVisible(false)]
	public delegate void OBDELIXError_EventHandler(OBDELIXErrorEventArgs e);

	[ComVisible(false)]
	public delegate void OBDELIXEvents_EventHandler(object sender, System.EventArgs e);

	[ComVisible(false)]
	public delegate void OBDELIXFrontPageBeforeWebPublish_EventHandler(object sender, OBDELIXFrontPageBeforeWebPublishEventArgs e);

	/// <summary>
	/// The host object is typed as object, so handlers cast it to the host's own type.
	/// </summary>
	[ComVisible(false)]
	public delegate void OBDELIXHostActiveObject_EventHandler(object sender, object hostObj);

	[ComVisible(false)]
	public delegate void OBDELIXHostAfterAction_EventHandler(object sender, OBDELIXHostAfterActionEventArgs e);

	[ComVisible(false)]
	public delegate void OBDELIXHostBeforeAction_EventHandler(object sender, OBDELIXHostBeforeActionEventArgs e);

	[ComVisible(false)]
	public delegate void OBDELIXHostBeforeSave_EventHandler(object sender, OBDELIXHostBeforeSaveEventArgs e);

	[ComVisible(false)]
	public delegate void OBDELIXHostWindow_EventHandler(object sender, object hostObj, object window);

	#endregion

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
		/// <summary>
		/// The implicit values are 0, 1 and 2, in the same order as obdelixStartModeNames. Casting
		/// a mode to int indexes its name, and default(OBDELIXStartMode) is smFirstStart.
		/// </summary>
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
		/// <summary>
		/// Zero means no class matched.
		/// </summary>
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
		/// <summary>
		/// This is the highest bit, so all members together give 0xFFF.
		/// </summary>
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
