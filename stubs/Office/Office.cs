// Stand-in for the Office type library (Microsoft.Office.Core, office.dll): the command bar
// interfaces, COMAddIn and the Mso enums with Office's values, only the members the add-in
// framework (001_ObroVikMSO) and DorsaNix (004_DorsaNix) use. The working objects the host
// creates are in CommandBarsImpl.cs (namespace OfficeHost).
using System;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core
{
	/// <summary>
	/// Declares Office's command bar enums, delegates and interfaces as plain managed types. Unlike
	/// the interfaces in office.dll, these carry no ComImport or Guid attribute, so add-ins and the
	/// host's classes implement and call them as ordinary .NET interfaces and never go through COM.
	/// </summary>
	public enum MsoControlType
	{
		msoControlCustom = 0,
		msoControlButton = 1,
		msoControlEdit = 2,
		msoControlDropdown = 3,
		msoControlComboBox = 4,
		msoControlPopup = 10
	}

	public enum MsoComboStyle { msoComboNormal = 0, msoComboLabel = 1 }

	public enum MsoBarType { msoBarTypeNormal = 0, msoBarTypeMenuBar = 1, msoBarTypePopup = 2 }

	public enum MsoBarPosition
	{
		msoBarLeft = 0, msoBarTop = 1, msoBarRight = 2, msoBarBottom = 3,
		msoBarFloating = 4, msoBarPopup = 5, msoBarMenuBar = 6
	}

	[Flags]
	public enum MsoBarProtection
	{
		msoBarNoProtection = 0, msoBarNoCustomize = 1, msoBarNoResize = 2, msoBarNoMove = 4,
		msoBarNoChangeVisible = 8, msoBarNoChangeDock = 16, msoBarNoVerticalDock = 32, msoBarNoHorizontalDock = 64
	}

	public enum MsoControlOLEUsage
	{
		msoControlOLEUsageNeither = 0, msoControlOLEUsageServer = 1,
		msoControlOLEUsageClient = 2, msoControlOLEUsageBoth = 3
	}

	public enum MsoButtonStyle
	{
		msoButtonAutomatic = 0, msoButtonIcon = 1, msoButtonCaption = 2, msoButtonIconAndCaption = 3,
		msoButtonIconAndWrapCaption = 7, msoButtonIconAndCaptionBelow = 11, msoButtonWrapCaption = 14,
		msoButtonIconAndWrapCaptionBelow = 15
	}

	public delegate void _CommandBarButtonEvents_ClickEventHandler(CommandBarButton Ctrl, ref bool CancelDefault);
	public delegate void _CommandBarComboBoxEvents_ChangeEventHandler(CommandBarComboBox Ctrl);

	public interface _CommandBars
	{
		CommandBar this[object Index] { get; }
		CommandBar Add(object Name, object Position, object MenuBar, object Temporary);
		CommandBarControl FindControl(object Type, object Id, object Tag, object Visible);
	}

	public interface CommandBars : _CommandBars { }

	public interface CommandBar
	{
		bool AdaptiveMenu { get; set; }
		bool BuiltIn { get; }
		string Context { get; set; }
		CommandBarControls Controls { get; }
		bool Enabled { get; set; }
		int Height { get; }
		int Index { get; }
		int Left { get; set; }
		string Name { get; set; }
		string NameLocal { get; set; }
		object Parent { get; }
		MsoBarPosition Position { get; set; }
		MsoBarProtection Protection { get; set; }
		int RowIndex { get; set; }
		int Top { get; set; }
		MsoBarType Type { get; }
		bool Visible { get; set; }
		int Width { get; }
		void Delete();
		CommandBarControl FindControl(object Type, object Id, object Tag, object Visible, object Recursive);
	}

	public interface CommandBarControls
	{
		int Count { get; }
		CommandBarControl this[object Index] { get; }
		CommandBarControl Add(object Type, object Id, object Parameter, object Before, object Temporary);
	}

	public interface CommandBarControl
	{
		bool BeginGroup { get; set; }
		bool BuiltIn { get; }
		string Caption { get; set; }
		string DescriptionText { get; set; }
		bool Enabled { get; set; }
		int Height { get; set; }
		int HelpContextId { get; set; }
		string HelpFile { get; set; }
		int Id { get; }
		int Index { get; }
		bool IsPriorityDropped { get; }
		int Left { get; }
		MsoControlOLEUsage OLEUsage { get; set; }
		string OnAction { get; set; }
		string Parameter { get; set; }
		CommandBar Parent { get; }
		int Priority { get; set; }
		string Tag { get; set; }
		string TooltipText { get; set; }
		int Top { get; }
		MsoControlType Type { get; }
		bool Visible { get; set; }
		int Width { get; set; }
		void Delete(object Temporary);
		CommandBarControl Move(object Bar, object Before);
		void Reset();
	}

	public interface _CommandBarButton : CommandBarControl
	{
		int InstanceId { get; }
		stdole.IPictureDisp Picture { get; set; }
		MsoButtonStyle Style { get; set; }
	}

	public interface CommandBarButton : _CommandBarButton
	{
		event _CommandBarButtonEvents_ClickEventHandler Click;
	}

	public interface _CommandBarComboBox : CommandBarControl
	{
		int DropDownLines { get; set; }
		int DropDownWidth { get; set; }
		int ListCount { get; }
		int ListHeaderCount { get; set; }
		int ListIndex { get; set; }
		MsoComboStyle Style { get; set; }
		string Text { get; set; }
		void AddItem(string Text, object Index);
		void Clear();
		string get_List(int Index);
		void set_List(int Index, string pbstrItem);
		void RemoveItem(int Index);
	}

	public interface CommandBarComboBox : _CommandBarComboBox
	{
		event _CommandBarComboBoxEvents_ChangeEventHandler Change;
	}

	public interface CommandBarPopup : CommandBarControl
	{
		CommandBar CommandBar { get; }
		CommandBarControls Controls { get; }
	}

	public interface COMAddIn
	{
		string ProgId { get; }
	}
}
