/*
 * Runs the add-in framework inside the in-process Outlook object model from OfficeHost. Each test
 * builds a new application over its own temporary store with the Inbox explorer shown, then
 * connects an OutlookTestAddin through the same IDTExtensibility2 calls a host makes at startup.
 * It then works windows, items and command bar controls. The module's handlers write to one shared
 * StringWriter and report exceptions into a list, so the tests compare the exact sequence of log
 * lines and check that the list stays empty. Sinks counts event connections on the application,
 * the namespace, both collections and the given windows, which shows that disconnecting detaches
 * them. The static constructor makes RegistrationTests prepare the registry before anything here
 * touches it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Extensibility;
using Microsoft.Office.Core;
using ObroVik.MSO;
using OfficeHost;
using OfficeHost.Outlook;
using Xunit;
using Ol = Microsoft.Office.Interop.Outlook;

// The module tests share the file-backed registry of the test host (registry.runsettings).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ObroVikMSO.Tests
{
	/// <summary>The framework at run time in the Outlook stand-in, connected as the host connects it.</summary>
	public class OutlookRuntimeTests : IDisposable
	{
		/// <summary>
		/// A new GUID per test instance gives each test its own store directory, which Dispose
		/// removes again.
		/// </summary>
		readonly string store = Path.Combine(Path.GetTempPath(), "obrovik-outlook-" + Guid.NewGuid().ToString("N"));
		readonly ApplicationImpl outlook;
		readonly ExplorerImpl inbox;
		readonly StringWriter log = new StringWriter();
		readonly List<Exception> errors = new List<Exception>();
		/// <summary>
		/// Passed by ref to every IDTExtensibility2 call; it is an empty array because none of the
		/// tests hand custom data to the module.
		/// </summary>
		Array custom = new object[0];

		static OutlookRuntimeTests()
		{
			// Forces RegistrationTests' static constructor, which wipes and reseeds the
			// file-backed registry, to run before a module here connects; a class constructor runs
			// at most once, so the order holds whichever class the runner starts with.
			RuntimeHelpers.RunClassConstructor(typeof(RegistrationTests).TypeHandle);   // the fresh registry first
		}

		public OutlookRuntimeTests()
		{
			outlook = new ApplicationImpl(store);
			// Displaying the Inbox opens the first explorer, so ActiveExplorer returns it before
			// any module is connected.
			outlook.Session.GetDefaultFolder(Ol.OlDefaultFolders.olFolderInbox).Display();
			inbox = (ExplorerImpl)outlook.ActiveExplorer;
		}

		public void Dispose()
		{
			if (Directory.Exists(store)) Directory.Delete(store, true);
		}

		/// <summary>
		/// Connects a new module with OnConnection, OnAddInsUpdate and OnStartupComplete, in that
		/// order. setup runs before OnConnection, so changes to bars or handlers are in place when
		/// the framework connects the module; every OnError exception is collected in errors.
		/// </summary>
		OutlookTestAddin Start(Action<OutlookTestAddin> setup = null)
		{
			OutlookTestAddin module = new OutlookTestAddin { Log = log };
			module.OnError += e => errors.Add(e.Exception);
			if (setup != null) setup(module);
			IDTExtensibility2 addin = module;
			// The COMAddIn carries the ProgID that OutlookTestAddin declares.
			addin.OnConnection(outlook, ext_ConnectMode.ext_cm_Startup, new COMAddInImpl("ObroVikMSO.Tests.OutlookAddin"), ref custom);
			addin.OnAddInsUpdate(ref custom);
			addin.OnStartupComplete(ref custom);
			return module;
		}

		InspectorImpl NewMail(string subject)
		{
			// The new mail lies in Drafts, and Display(false) opens its inspector, which logs
			// NewInspector and then InspectorActivate before the inspector is returned.
			MailItemImpl item = (MailItemImpl)outlook.CreateItem(Ol.OlItemType.olMailItem);
			item.Subject = subject;
			item.Display(false);
			return (InspectorImpl)item.GetInspector;
		}

		static T Find<T>(WindowImpl window, string tag) where T : class
		{
			// Searches the window's bars by tag alone; the result is null when no control has that
			// tag or when the control found is not a T.
			return window.CommandBars.FindControl(Missing.Value, Missing.Value, tag, Missing.Value) as T;
		}

		string[] Lines()
		{
			// Empty entries are dropped, so the newline after the last entry adds no element, and
			// entry 0 is the first line logged.
			return log.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
		}

		int[] Sinks(params WindowImpl[] windows)
		{
			// Result order: application, namespace, explorers and inspectors, then one count per
			// window in the order given, using Inspector events for an InspectorImpl and Explorer
			// events for any other window.
			List<int> n = new List<int> { outlook.SinkCount(OutlookEvents.Application), outlook.Session.SinkCount(OutlookEvents.NameSpace),
				((ExplorersImpl)outlook.Explorers).SinkCount(OutlookEvents.Explorers), ((InspectorsImpl)outlook.Inspectors).SinkCount(OutlookEvents.Inspectors) };
			foreach (WindowImpl w in windows) n.Add(w.SinkCount(w is InspectorImpl ? OutlookEvents.Inspector : OutlookEvents.Explorer));
			return n.ToArray();
		}

		[Fact]
		public void TheLifeCycleRaisesTheModuleEventsAndDisconnectsEverySink()
		{
			OutlookTestAddin module = Start();
			InspectorImpl mail = NewMail("Open");
			// One sink on each of the four shared sources and on both windows.
			Assert.Equal(new[] { 1, 1, 1, 1, 1, 1 }, Sinks(inbox, mail));

			IDTExtensibility2 addin = module;
			addin.OnBeginShutdown(ref custom);
			addin.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
			// After OnBeginShutdown and OnDisconnection, all six counts are zero.
			Assert.Equal(new[] { 0, 0, 0, 0, 0, 0 }, Sinks(inbox, mail));
			Assert.Equal(new[] { "addin: AddinInitialize", "addin: AddinStartupComplete", "addin: NewExplorer \"Inbox - Microsoft Outlook\"",
				"addin: NewInspector \"Open - Message\" folder \"Personal Folders\\Drafts\"", "addin: InspectorActivate \"Open - Message\"",
				"addin: AddinBeginShutdown", "addin: AddinFinalize" }, Lines());
			Assert.Empty(errors);
		}

		[Fact]
		public void EachWindowGetsItsBarsAndItsControlsAreReboundWhenItIsActivated()
		{
			OutlookTestAddin module = Start();
			Assert.True(Find<CommandBarButtonImpl>(inbox, OutlookTestAddin.FolderTag).PerformClick());
			// Entries 0 to 2 are AddinInitialize, AddinStartupComplete and NewExplorer, so the
			// click is entry 3.
			Assert.Equal("addin: Click \"Count\" in \"Inbox - Microsoft Outlook\"", Lines()[3]);
			Assert.True(Find<CommandBarButtonImpl>(inbox, OutlookTestAddin.CsvTag).PerformClick());   // in the pop-up on the shown bar
			// WindowOf takes the parent of the control's bar, and for a control inside a pop-up
			// that is the pop-up, hence "Export" rather than the window caption.
			Assert.Equal("addin: Click \"As CSV\" in \"Export\"", Lines()[4]);
			// The inspector bar's Stamp button is not found in the explorer.
			Assert.Null(Find<CommandBarButtonImpl>(inbox, OutlookTestAddin.StampTag));
			InspectorImpl first = NewMail("First"), second = NewMail("Second");
			Assert.Null(Find<CommandBarButtonImpl>(first, OutlookTestAddin.FolderTag));
			// Each inspector gets its own bar, so the two Stamp controls are different host
			// objects.
			Assert.NotSame(Find<CommandBarButtonImpl>(first, OutlookTestAddin.StampTag), Find<CommandBarButtonImpl>(second, OutlookTestAddin.StampTag));

			// Pick counts items from 1: Pick(3) selects "Private" here, and Pick(2) below selects
			// "Urgent".
			Assert.True(Find<CommandBarComboBoxImpl>(second, OutlookTestAddin.PriorityTag).Pick(3));
			first.Activate();
			// Activating the first inspector rebinds the Priority component to that window's combo
			// box, which has nothing picked yet, so Text is empty although the second window shows
			// "Private".
			Assert.Equal("", module.Priority.Text);     // the framework now reads the first window's combo box
			Find<CommandBarComboBoxImpl>(first, OutlookTestAddin.PriorityTag).Pick(2);
			Find<CommandBarButtonImpl>(first, OutlookTestAddin.StampTag).PerformClick();
			// The rebound combo box still holds the three items set in InitializeComponent.
			Assert.Equal(3, module.Priority.ListCount);
			// The nine entries skipped are the three startup lines, the Count and As CSV clicks,
			// and the NewInspector and InspectorActivate pairs of both mails.
			Assert.Equal(new[] { "addin: Change \"Private\" in \"Second - Message\"", "addin: InspectorActivate \"First - Message\"",
				"addin: Change \"Urgent\" in \"First - Message\"", "addin: Click \"Stamp\" in \"First - Message\"" }, Lines().Skip(9));
			Assert.Empty(errors);
		}

		[Fact]
		public void InspectorEventsReachTheEventsComponentAndItemSendCanCancel()
		{
			Start();
			InspectorImpl held = NewMail("Wait [hold]"), ready = NewMail("Ready");
			((MailItemImpl)held.CurrentItem).Send();
			((MailItemImpl)ready.CurrentItem).Send();
			// Sending Ready closed its inspector, which reactivated the held one before this
			// close; the held mail stays unsent because its ItemSend handler set Cancel.
			held.Close(Ol.OlInspectorClose.olDiscard);
			Assert.False(((MailItemImpl)held.CurrentItem).Sent);
			Assert.True(((MailItemImpl)ready.CurrentItem).Sent);
			// Skips the three startup entries: AddinInitialize, AddinStartupComplete and
			// NewExplorer.
			Assert.Equal(new[] { "addin: NewInspector \"Wait [hold] - Message\" folder \"Personal Folders\\Drafts\"", "addin: InspectorActivate \"Wait [hold] - Message\"",
				"addin: NewInspector \"Ready - Message\" folder \"Personal Folders\\Drafts\"", "addin: InspectorActivate \"Ready - Message\"",
				"addin: ItemSend \"Wait [hold]\": cancelled", "addin: ItemSend \"Ready\"", "addin: InspectorClose \"Ready - Message\"",
				"addin: InspectorActivate \"Wait [hold] - Message\"", "addin: InspectorClose \"Wait [hold] - Message\"" }, Lines().Skip(3));
		}

		[Fact]
		public void ABarShowsOnlyForItsItemTypesAndFolders()
		{
			Start(m =>
			{
				// Limits the inspector bar to appointments and contacts, so a mail inspector keeps
				// it hidden.
				m.InspectorBar.ItemTypes = OBDELIXOlInspectorItemTypes.olAppointment | OBDELIXOlInspectorItemTypes.olContact;
				// Limits the explorer bar to the Sent Items folder, so it is hidden while the
				// Inbox is shown.
				m.ExplorerBar.FolderName = "Personal Folders\\Sent Items";
			});
			InspectorImpl mail = NewMail("Plain");
			Assert.False(mail.CommandBars["Test Mail Bar"].Visible);
			Assert.False(inbox.CommandBars["Test Folder Bar"].Visible);
			// Switching the explorer's folder makes the framework check the folder rule again and
			// show the bar.
			inbox.CurrentFolder = outlook.Session.FindFolder("Sent Items");
			Assert.True(inbox.CommandBars["Test Folder Bar"].Visible);
			Assert.Empty(errors);
		}

		[Fact]
		public void AHandlerThatThrowsIsReportedAndTheHostGoesOn()
		{
			Start(m =>
			{
				// Both added handlers throw, and the exceptions reach OnError in the order raised,
				// while the module's own handlers and the host's actions still run.
				m.OutlookEvents.NewInspector += (s, i, f) => { throw new InvalidOperationException("new inspector"); };
				m.Stamp.Click += s => { throw new InvalidOperationException("click"); };
			});
			InspectorImpl mail = NewMail("Still");
			// PerformClick returns true even though a Click handler threw.
			Assert.True(Find<CommandBarButtonImpl>(mail, OutlookTestAddin.StampTag).PerformClick());
			((MailItemImpl)mail.CurrentItem).Send();
			Assert.Equal(new[] { "new inspector", "click" }, errors.ConvertAll(e => e.Message));
			Assert.True(((MailItemImpl)mail.CurrentItem).Sent);
			Assert.Contains("addin: InspectorActivate \"Still - Message\"", Lines());
			Assert.Contains("addin: ItemSend \"Still\"", Lines());
		}

		[Fact]
		public void AControlWhoseHostControlIsGoneIsNoLongerConnected()
		{
			// A bar and a button made directly in the host with no module connected, to test the
			// component on its own.
			CommandBar hostBar = inbox.CommandBars.Add("Loose", Missing.Value, Missing.Value, true);
			CommandBarControl hostButton = hostBar.Controls.Add(MsoControlType.msoControlButton, Missing.Value, Missing.Value, Missing.Value, true);
			OBDELIXCommandBarButton button = new OBDELIXCommandBarButton();
			button.Caption = "Loose";
			button.ControlObj = hostButton;
			hostButton.Delete(true);   // no module: the reconnect has nothing to look in
			// With its host control deleted, the component reports itself as not connected but
			// keeps the caption it was given.
			Assert.False(button.IsConnected);
			Assert.Equal("Loose", button.Caption);
		}

		// The finalizer of a module nobody disposed releases nothing of the host or the components.
		[Fact]
		public void AModuleLeftToTheCollectorIsNotDisposedOnTheFinalizerThread()
		{
			// A one-element array lets the lambda in LeaveModule set a flag that the test still
			// reads after the module is gone.
			bool[] disposed = { false };
			LeaveModule(disposed);
			GC.Collect();
			GC.WaitForPendingFinalizers();
			// No Disposed handler ran while the module was finalized.
			Assert.False(disposed[0]);
		}

		/// <summary>
		/// NoInlining keeps the module in a separate frame, so no reference to it survives the call
		/// and the collector can finalize it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		static void LeaveModule(bool[] disposed)
		{
			new OutlookTestAddin().Disposed += (s, e) => disposed[0] = true;
		}

		[Fact]
		public void AfterABarIsDeletedTheIndexListHasNoGap()
		{
			OutlookTestAddin module = Start();
			// Three bars appended after the designer's bars, in the order a, b, c.
			OBDELIXCommandBar a = module.CommandBarAdd(typeof(OBDELIXCommandBar), "Extra A"), b = module.CommandBarAdd(typeof(OBDELIXCommandBar), "Extra B"),
				c = module.CommandBarAdd(typeof(OBDELIXCommandBar), "Extra C");
			// b sits right after a, and c right after b; for example, with a at 5, b is 6 and c is
			// 7.
			int count = module.CommandBarsCount, ia = module.CommandBarIndexOf(a);
			b.Dispose();   // while connected: deletes the bar from the host and from the module
			// The host no longer has a bar of that name, and its indexer throws COMException.
			Assert.Throws<System.Runtime.InteropServices.COMException>(() => inbox.CommandBars["Extra B"]);
			Assert.Equal(count - 1, module.CommandBarsCount);
			Assert.Equal(-1, module.CommandBarIndexOf(b));
			// c moves up into b's slot, so with a at 5, c is now 6.
			Assert.Same(c, module.CommandBars(ia + 1));
			OBDELIXCommandBar d = module.CommandBarAdd(typeof(OBDELIXCommandBar), "Extra D");
			Assert.Same(c, module.CommandBars(ia + 1));
			// d is appended after c, at 7 in the example, and the count is back to its value from
			// before b was removed.
			Assert.Equal(new[] { ia + 2, count }, new[] { module.CommandBarIndexOf(d), module.CommandBarsCount });
		}
	}
}
