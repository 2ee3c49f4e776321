/*
 * Declares the COM event interfaces through which Office hosts call back into managed code. A sink
 * implementing one of them is advised on a host object, and the host then invokes its members
 * through IDispatch. Where a DispId is given it must equal the host's own number, because dispatch
 * picks a member by that number, not by name or by position in the list. By-reference bool
 * parameters are how a handler answers the host, most often by cancelling the pending action.
 * IPropertyPage runs the other way: the add-in's page implements it and the host calls into it.
 */
using System;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
	// The COM source (event) interfaces the *_SinkHelper classes advise on, one per host, with the
	// IIDs of the hosts' own event interfaces. They are plain dispatch interfaces: the host calls
	// them through IDispatch by DispId. Where a host's DispIds are not given here, the CLR assigns
	// them and only a caller by name (as the Office stand-in) reaches the members.

	#region Word
	[Guid("000209FE-0000-0000-C000-000000000046")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[ComVisible(true)]
	public interface IWordApplicationEvents2
	{
		/// <summary>
		/// DispIds run from 1 to 14 with 5 absent. Each member is found by its own number, so
		/// declaration order is free, but renumbering a member would route Word's call to the wrong
		/// method or to none.
		/// </summary>
		[DispId(1)] void Startup();
		[DispId(2)] void Quit();
		[DispId(3)] void DocumentChange();
		[DispId(4)] void DocumentOpen(object doc);
		/// <summary>
		/// cancel travels by reference, so a true written by the sink goes back to Word and stops
		/// the close. DocumentBeforePrint below works the same way for printing.
		/// </summary>
		[DispId(6)] void DocumentBeforeClose(object doc, ref bool cancel);
		[DispId(7)] void DocumentBeforePrint(object doc, ref bool cancel);
		/// <summary>
		/// Both flags are by reference here, so a change to saveAsUI reaches Word along with
		/// cancel.
		/// </summary>
		[DispId(8)] void DocumentBeforeSave(object doc, ref bool saveAsUI, ref bool cancel);
		[DispId(9)] void NewDocument(object doc);
		[DispId(10)] void WindowActivate(object doc, object wn);
		[DispId(11)] void WindowDeactivate(object doc, object wn);
		/// <summary>
		/// sel is Word's selection object, typed only as object like every host argument in this
		/// file, so a handler needs late binding or a cast to use it.
		/// </summary>
		[DispId(12)] void WindowSelectionChange(object sel);
		[DispId(13)] void WindowBeforeRightClick(object sel, ref bool cancel);
		[DispId(14)] void WindowBeforeDoubleClick(object sel, ref bool cancel);
	}
	#endregion

	#region Office command bars
	/// <summary>
	/// One member only. OnUpdate carries no arguments, so the call tells the sink only that an
	/// update happened.
	/// </summary>
	[Guid("000C0352-0000-0000-C000-000000000046")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[ComVisible(true)]
	public interface ICommandBarsEvents
	{
		[DispId(1)] void OnUpdate();
	}
	#endregion

	#region Outlook
	/// <summary>
	/// DispIds start at 0xF002 here, and the same numbers recur with other meanings on the Outlook
	/// interfaces below. That is harmless because a DispId is only looked up within one interface.
	/// </summary>
	[Guid("0006304E-0000-0000-C000-000000000046")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[ComVisible(true)]
	public interface IOutlookApplicationEvents
	{
		/// <summary>
		/// A true in cancel keeps the item from being sent. OBDELIXOlItemSendEventArgs carries the
		/// same item and flag pair on the managed side.
		/// </summary>
		[DispId(0xF002)] void ItemSend(object item, ref bool cancel);
		[DispId(0xF003)] void NewMail();
		[DispId(0xF004)] void Reminder(object item);
		/// <summary>
		/// pages is the host's collection of Options pages, to which a handler adds objects
		/// implementing IPropertyPage.
		/// </summary>
		[DispId(0xF005)] void OptionsPagesAdd(object pages);
		[DispId(0xF006)] void Startup();
		[DispId(0xF007)] void Quit();
	}

	[Guid("0006308C-0000-0000-C000-000000000046")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[ComVisible(true)]
	public interface INameSpaceEvents
	{
		/// <summary>
		/// This uses the same 0xF005 as the application's OptionsPagesAdd but adds the folder
		/// argument. As separate interfaces, the two don't collide.
		/// </summary>
		[DispId(0xF005)] void OptionsPagesAdd(object pages, object folder);
	}

	/// <summary>
	/// NewExplorer and NewInspector pass the newly created window object, on which IExplorerEvents
	/// or IInspectorEvents can in turn be advised.
	/// </summary>
	[Guid("00063078-0000-0000-C000-000000000046")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[ComVisible(true)]
	public interface IExplorersEvents
	{
		[DispId(0xF001)] void NewExplorer(object explorer);
	}

	[Guid("00063079-0000-0000-C000-000000000046")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[ComVisible(true)]
	public interface IInspectorsEvents
	{
		[DispId(0xF001)] void NewInspector(object inspector);
	}

	[Guid("0006304F-0000-0000-C000-000000000046")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[ComVisible(true)]
	public interface IExplorerEvents
	{
		[DispId(0xF001)] void Activate();
		[DispId(0xF002)] void FolderSwitch();
		/// <summary>
		/// Before* members pass the target and a by-reference cancel. The explorer itself is not an
		/// argument, so OBDELIXOlExplorerBeforeFolderSwitchEventArgs and its view twin must get it
		/// from whoever raises them.
		/// </summary>
		[DispId(0xF003)] void BeforeFolderSwitch(object newFolder, ref bool cancel);
		[DispId(0xF004)] void ViewSwitch();
		[DispId(0xF005)] void BeforeViewSwitch(object newView, ref bool cancel);
		[DispId(0xF006)] void Deactivate();
		[DispId(0xF007)] void SelectionChange();
		[DispId(0xF008)] void Close();
	}

	/// <summary>
	/// Only Activate, Deactivate and Close are declared, reusing the explorer's numbers 0xF001,
	/// 0xF006 and 0xF008. Host calls with the numbers in between find no member here.
	/// </summary>
	[Guid("0006307D-0000-0000-C000-000000000046")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[ComVisible(true)]
	public interface IInspectorEvents
	{
		[DispId(0xF001)] void Activate();
		[DispId(0xF006)] void Deactivate();
		[DispId(0xF008)] void Close();
	}

	/// <summary>
	/// Outlook's PropertyPage interface, which an Options or folder-properties page implements.
	/// </summary>
	[Guid("0006307E-0000-0000-C000-000000000046")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	[ComVisible(true)]
	public interface IPropertyPage
	{
		/// <summary>
		/// This interface is dual: it is reached through IDispatch by these DispIds and also
		/// through its vtable, where declaration order is slot order. GetPageInfo, the Dirty getter
		/// and Apply must therefore stay in this sequence. helpFile and helpContext are by
		/// reference so the page can fill them in for the host.
		/// </summary>
		[DispId(0x2100)] void GetPageInfo(ref string helpFile, ref int helpContext);
		/// <summary>
		/// Read-only, so the vtable holds a single get slot for it between the two methods.
		/// </summary>
		[DispId(0x2101)] bool Dirty { get; }
		[DispId(0x2102)] void Apply();
	}
	#endregion

	#region Excel
	[Guid("00024413-0000-0000-C000-000000000046")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[ComVisible(true)]
	public interface IExcelApplicationEvents
	{
		/// <summary>
		/// The members are not in numeric order (0x61D comes first, and the window events follow
		/// the workbook ones). For an IDispatch-only interface that costs nothing, as long as each
		/// number matches Excel's.
		/// </summary>
		[DispId(0x61D)] void NewWorkbook(object workbook);
		[DispId(0x616)] void SheetSelectionChange(object sheet, object range);
		[DispId(0x617)] void SheetBeforeDoubleClick(object sheet, object range, ref bool cancel);
		[DispId(0x618)] void SheetBeforeRightClick(object sheet, object range, ref bool cancel);
		[DispId(0x619)] void SheetActivate(object sheet);
		[DispId(0x61A)] void SheetDeactivate(object sheet);
		[DispId(0x61B)] void SheetCalculate(object sheet);
		[DispId(0x61C)] void SheetChange(object sheet, object range);
		[DispId(0x61F)] void WorkbookOpen(object workbook);
		[DispId(0x620)] void WorkbookActivate(object workbook);
		[DispId(0x621)] void WorkbookDeactivate(object workbook);
		[DispId(0x622)] void WorkbookBeforeClose(object workbook, ref bool cancel);
		/// <summary>
		/// Unlike Word's, saveAsUI arrives by value here, so a sink can read it but a change stays
		/// local; only cancel goes back.
		/// </summary>
		[DispId(0x623)] void WorkbookBeforeSave(object workbook, bool saveAsUI, ref bool cancel);
		[DispId(0x624)] void WorkbookBeforePrint(object workbook, ref bool cancel);
		[DispId(0x625)] void WorkbookNewSheet(object workbook, object sheet);
		[DispId(0x626)] void WorkbookAddinInstall(object workbook);
		[DispId(0x627)] void WorkbookAddinUninstall(object workbook);
		/// <summary>
		/// WindowResize, WindowActivate and WindowDeactivate pass the workbook and then the window,
		/// in that order.
		/// </summary>
		[DispId(0x612)] void WindowResize(object workbook, object window);
		[DispId(0x614)] void WindowActivate(object workbook, object window);
		[DispId(0x615)] void WindowDeactivate(object workbook, object window);
		[DispId(0x73E)] void SheetFollowHyperlink(object sheet, object hyperlink);
	}
	#endregion

	#region PowerPoint
	[Guid("914934C2-5A91-11CF-8700-00AA0060263B")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[ComVisible(true)]
	public interface IPowerPointApplicationEvents
	{
		/// <summary>
		/// DispIds run from 2001 to 2022 in declaration order, so list order and number agree here.
		/// An inserted member still needs its own explicit number rather than shifting the others.
		/// </summary>
		[DispId(2001)] void WindowSelectionChange(object selection);
		[DispId(2002)] void WindowBeforeRightClick(object selection, ref bool cancel);
		[DispId(2003)] void WindowBeforeDoubleClick(object selection, ref bool cancel);
		[DispId(2004)] void PresentationClose(object presentation);
		[DispId(2005)] void PresentationSave(object presentation);
		[DispId(2006)] void PresentationOpen(object presentation);
		[DispId(2007)] void NewPresentation(object presentation);
		[DispId(2008)] void PresentationNewSlide(object slide);
		[DispId(2009)] void WindowActivate(object presentation, object documentWindow);
		[DispId(2010)] void WindowDeactivate(object presentation, object documentWindow);
		[DispId(2011)] void SlideShowBegin(object slideShowWindow);
		[DispId(2012)] void SlideShowNextBuild(object slideShowWindow);
		[DispId(2013)] void SlideShowNextSlide(object slideShowWindow);
		/// <summary>
		/// SlideShowEnd passes the presentation, not the slide-show window that the other SlideShow
		/// members receive.
		/// </summary>
		[DispId(2014)] void SlideShowEnd(object presentation);
		[DispId(2015)] void PresentationPrint(object presentation);
		[DispId(2016)] void SlideSelectionChanged(object slideRange);
		[DispId(2017)] void ColorSchemeChanged(object slideRange);
		/// <summary>
		/// Only cancel is offered; there is no saveAsUI flag as in Word or Excel.
		/// </summary>
		[DispId(2018)] void PresentationBeforeSave(object presentation, ref bool cancel);
		[DispId(2019)] void SlideShowNextClick(object slideShowWindow, object effect);
		[DispId(2020)] void AfterNewPresentation(object presentation);
		[DispId(2021)] void AfterPresentationOpen(object presentation);
		/// <summary>
		/// syncEventType stays an untyped object; its values are the host's and are not interpreted
		/// here.
		/// </summary>
		[DispId(2022)] void PresentationSync(object presentation, object syncEventType);
	}
	#endregion

	#region Project
	[Guid("7B7597D0-0C9F-11D0-8C43-00A0C904DCD4")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[ComVisible(true)]
	public interface IProjectApplicationEvents
	{
		/// <summary>
		/// Every Before* member ends in a by-reference cancel, so a true from the sink vetoes the
		/// delete, change, new, close, print or save.
		/// </summary>
		void NewProject(object project);
		void ProjectBeforeTaskDelete(object task, ref bool cancel);
		void ProjectBeforeResourceDelete(object resource, ref bool cancel);
		void ProjectBeforeAssignmentDelete(object assignment, ref bool cancel);
		/// <summary>
		/// pjField and newVal stay as object. OBDELIXProjectBeforeChangeEventArgs carries the same
		/// three values plus cancel.
		/// </summary>
		void ProjectBeforeTaskChange(object task, object pjField, object newVal, ref bool cancel);
		void ProjectBeforeResourceChange(object resource, object pjField, object newVal, ref bool cancel);
		void ProjectBeforeAssignmentChange(object assignment, object pjAssignmentField, object newVal, ref bool cancel);
		void ProjectBeforeTaskNew(object project, ref bool cancel);
		void ProjectBeforeResourceNew(object project, ref bool cancel);
		void ProjectBeforeAssignmentNew(object project, ref bool cancel);
		void ProjectBeforeClose(object project, ref bool cancel);
		void ProjectBeforePrint(object project, ref bool cancel);
		/// <summary>
		/// saveAsUi is by value, as in Excel, so only cancel returns to the host.
		/// </summary>
		void ProjectBeforeSave(object project, bool saveAsUi, ref bool cancel);
		void ProjectCalculate(object project);
	}
	#endregion

	#region Visio
	[Guid("000D0B00-0000-0000-C000-000000000046")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[ComVisible(true)]
	public interface IVisioApplicationEvents
	{
		/// <summary>
		/// No DispIds are given and most members take one host object typed as object, so a handler
		/// must cast or late-bind to reach the window, document, shape or cell.
		/// </summary>
		void AppActivated(object app);
		void AppDeactivated(object app);
		void AppObjActivated(object app);
		void AppObjDeactivated(object app);
		void BeforeQuit(object app);
		void BeforeModal(object app);
		void AfterModal(object app);
		void WindowOpened(object window);
		void SelectionChanged(object window);
		void BeforeWindowClosed(object window);
		void WindowActivated(object window);
		void BeforeWindowSelDelete(object window);
		void BeforeWindowPageTurn(object window);
		void WindowTurnedToPage(object window);
		void DocumentOpened(object doc);
		void DocumentCreated(object doc);
		void DocumentSaved(object doc);
		void DocumentSavedAs(object doc);
		void DocumentChanged(object doc);
		void BeforeDocumentClose(object doc);
		void StyleAdded(object style);
		void StyleChanged(object style);
		void BeforeStyleDelete(object style);
		void MasterAdded(object master);
		void MasterChanged(object master);
		void BeforeMasterDelete(object master);
		void PageAdded(object page);
		void PageChanged(object page);
		void BeforePageDelete(object page);
		void ShapeAdded(object shape);
		void BeforeSelectionDelete(object selection);
		void ShapeChanged(object shape);
		void SelectionAdded(object selection);
		void BeforeShapeDelete(object shape);
		void TextChanged(object shape);
		void CellChanged(object cell);
		/// <summary>
		/// sequenceNum is a C# long, 64 bits wide. OBDELIXVisioMarker_EventHandler uses the same
		/// width, so the value reaches handlers unchanged.
		/// </summary>
		void MarkerEvent(object app, long sequenceNum, string contextString);
		void NoEventsPending(object app);
		void VisioIsIdle(object app);
		void MustFlushScopeBeginning(object app);
		void MustFlushScopeEnded(object app);
		void RunModeEntered(object doc);
		void DesignModeEntered(object doc);
		void BeforeDocumentSave(object doc);
		void BeforeDocumentSaveAs(object doc);
		void FormulaChanged(object cell);
		void ConnectionsAdded(object connects);
		void ConnectionsDeleted(object connects);
		/// <summary>
		/// EnterScope and ExitScope share the scope id and description. ExitScope adds
		/// bErrOrCancelled, which OBDELIXVisioExitScope_EventHandler passes on as errOrCancelled.
		/// </summary>
		void EnterScope(object app, long nScopeID, string bstrDescription);
		void ExitScope(object app, long nScopeID, string bstrDescription, bool bErrOrCancelled);
		/// <summary>
		/// QueryCancel* members answer through lpboolRet: a true set by the sink is handed back to
		/// the host. Each is followed in this list by a matching *Canceled member.
		/// </summary>
		void QueryCancelQuit(object app, ref bool lpboolRet);
		void QuitCanceled(object app);
		void WindowChanged(object window);
		void ViewChanged(object window);
		void QueryCancelWindowClose(object window, ref bool lpboolRet);
		void WindowCloseCanceled(object window);
		void QueryCancelDocumentClose(object doc, ref bool lpboolRet);
		void DocumentCloseCanceled(object doc);
		void QueryCancelStyleDelete(object style, ref bool lpboolRet);
		void StyleDeleteCanceled(object style);
		void QueryCancelMasterDelete(object master, ref bool lpboolRet);
		void MasterDeleteCanceled(object master);
		void QueryCancelPageDelete(object page, ref bool lpboolRet);
		void PageDeleteCanceled(object page);
		void ShapeParentChanged(object shape);
		void BeforeShapeTextEdit(object shape);
		void ShapeExitedTextEdit(object shape);
		void QueryCancelSelectionDelete(object selection, ref bool lpboolRet);
		void SelectionDeleteCanceled(object selection);
		void QueryCancelUngroup(object selection, ref bool lpboolRet);
		void UngroupCanceled(object selection);
		void QueryCancelConvertToGroup(object selection, ref bool lpboolRet);
		void ConvertToGroupCanceled(object selection);
		void QueryCancelSuspend(object app, ref bool lpboolRet);
		void SuspendCanceled(object app);
		void BeforeSuspend(object app);
		void AfterResume(object app);
		/// <summary>
		/// This member also answers through its by-reference lpboolRet, and receives the message as
		/// an untyped object.
		/// </summary>
		void OnKeystrokeMessageForAddon(object msg, ref bool lpboolRet);
	}
	#endregion

	#region MapPoint
	[Guid("91848759-5033-4956-8E9C-B840F11C6045")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[ComVisible(true)]
	public interface IMapPointApplicationEvents
	{
		/// <summary>
		/// These members pass no host object, only flags: BeforeSave has saveAsUI by value and
		/// cancel by reference, and BeforeClose has only cancel.
		/// </summary>
		void New();
		void Open();
		void Quit();
		void BeforeSave(bool saveAsUI, ref bool cancel);
		void BeforeClose(ref bool cancel);
	}
	#endregion

	#region Publisher
	[Guid("00021240-0000-0000-C000-000000000046")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[ComVisible(true)]
	public interface IPublisherApplicationEvents
	{
		void WindowActivate(object window);
		void WindowDeactivate(object window);
		void WindowPageChange(object view);
		void Quit();
		void NewDocument(object document);
		void DocumentOpen(object document);
		void DocumentBeforeClose(object document, ref bool cancel);
		void MailMergeAfterMerge(object document);
		void MailMergeAfterRecordMerge(object document);
		/// <summary>
		/// startRecord and endRecord are long. OBDELIXPublisherBeforeMergeEventArgs stores them at
		/// that width and exposes them read-only.
		/// </summary>
		void MailMergeBeforeMerge(object document, long startRecord, long endRecord, ref bool cancel);
		void MailMergeBeforeRecordMerge(object document, ref bool cancel);
		void MailMergeDataSourceLoad(object document);
		void MailMergeWizardSendToCustom(object document);
		/// <summary>
		/// fromState is an int and reaches OBDELIXPublisherWizardStateChange_EventHandler as the
		/// same int.
		/// </summary>
		void MailMergeWizardStateChange(object document, int fromState);
		/// <summary>
		/// Here the by-reference flag is handled, not cancel, so the sink's answer to the host is
		/// written into handled.
		/// </summary>
		void MailMergeDataSourceValidate(object document, ref bool handled);
	}
	#endregion

	#region FrontPage
	[Guid("F5D15700-E9D8-11D1-B0DF-00C04FA30A8B")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[ComVisible(true)]
	public interface IFrontPageApplicationEvents
	{
		void OnWebNew(object web);
		void OnWebOpen(object web);
		void OnWebClose(object web, ref bool cancel);
		/// <summary>
		/// destination is the only plain string argument in this interface; every other argument is
		/// an object or a bool.
		/// </summary>
		void OnBeforeWebPublish(object web, string destination, ref bool cancel);
		/// <summary>
		/// success is by reference in both After members. OBDELIXHostAfterActionEventArgs gives
		/// handlers a settable Success for it.
		/// </summary>
		void OnAfterWebPublish(object web, ref bool success);
		void OnPageNew(object pageWindow);
		void OnPageOpen(object pageWindow);
		void OnPageClose(object pageWindow, ref bool cancel);
		/// <summary>
		/// Both saveAsUI and cancel are by reference, as in Word's DocumentBeforeSave.
		/// </summary>
		void OnBeforePageSave(object pageWindow, ref bool saveAsUI, ref bool cancel);
		void OnAfterPageSave(object pageWindow, ref bool success);
		void WindowActivate(object webWindow);
		void WindowDeactivate(object webWindow);
	}
	#endregion
}
