/*
 * Tests the ObroVikMSO add-in module against OfficeHost host applications. HostsTestModule builds
 * every component in its constructor and records the events and errors that reach it in Log. Each
 * test connects a new module to a generic host or to the Outlook application through the
 * IDTExtensibility2 calls, then raises host events or opens databases and dialogs. It then checks
 * Log, the host's bar names, its event sink counts and the property pages added. Access has no
 * event source, so its tests poll by pumping messages until the expected entry appears in Log.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Extensibility;
using ObroVik.MSO;
using OfficeHost;
using OfficeHost.Outlook;
using Xunit;

namespace ObroVikMSO.Tests
{
	/// <summary>An add-in for every host: an events component per host, a bar, an Outlook option page and
	/// folder page, an additional module; what reaches it goes to Log.</summary>
	[Guid("A3C1E0B2-5D47-4F6A-8B19-0E2D7C4F5A63"), ProgId("ObroVikMSO.Tests.HostsAddin"), ComVisible(true)]
	public class HostsTestModule : OBDELIXAddinModule
	{
		/// <summary>
		/// Each component is created with this container and reaches the base class through
		/// GetContainer.
		/// </summary>
		private readonly Container components = new Container();
		public readonly List<string> Log = new List<string>();

		public HostsTestModule()
		{
			OBDELIXCommandBar bar = new OBDELIXCommandBar(components);
			bar.CommandBarName = "Hosts Test";
			bar.CommandBarTag = "HostsTest.Bar";
			// Both the module's bar and the extra module's bar are marked Temporary.
			bar.Temporary = true;
			OBDELIXExcelAppEvents excel = new OBDELIXExcelAppEvents(components);
			excel.NewWorkbook += (s, wb) => Log.Add("NewWorkbook " + wb);
			excel.WorkbookActivate += (s, wb) => Log.Add("WorkbookActivate " + wb);
			excel.WindowActivate += (s, wb, wn) => Log.Add("WindowActivate " + wb);
			OBDELIXWordAppEvents word = new OBDELIXWordAppEvents(components);
			word.DocumentOpen += (s, doc) => Log.Add("DocumentOpen " + doc);
			word.NewDocument += (s, doc) => Log.Add("NewDocument " + doc);
			new OBDELIXPowerPointAppEvents(components);
			new OBDELIXProjectAppEvents(components);
			new OBDELIXPublisherAppEvents(components);
			new OBDELIXVisioAppEvents(components);
			new OBDELIXMapPointAppEvents(components);
			new OBDELIXFrontPageAppEvents(components);
			OBDELIXAccessAppEvents access = new OBDELIXAccessAppEvents(components);
			access.OpenDatabase += (s, e) => Log.Add("OpenDatabase");
			access.CloseDatabase += (s, e) => Log.Add("CloseDatabase");
			// These entries have the form the Access test waits for, for example
			// "CurrentObjectChanged Customers obdelixAcForm acObjStateOpen, acObjStateDirty".
			access.CurrentObjectChanged += (s, name, type, state) => Log.Add("CurrentObjectChanged " + name + " " + type + " " + state);
			new OBDELIXOutlookAppEvents(components);
			PageProgID = "ObroVikMSO.Tests.HostsPage";
			PageTitle = "Test Options";
			OBDELIXOlFolderPage folderPage = new OBDELIXOlFolderPage(components);
			folderPage.PageProgID = "ObroVikMSO.Tests.HostsPage";
			folderPage.PageTitle = "Test Folder";
			// The folder page names only Inbox, so other folders' Properties dialogs do not get
			// it.
			folderPage.FolderName = "Personal Folders\\Inbox";
			FolderPages.Add(folderPage);
			OBDELIXAddinAdditionalModuleItem item = new OBDELIXAddinAdditionalModuleItem(components);
			item.ModuleProgID = "ObroVikMSO.Tests.HostsExtraModule";
			Modules.Add(item);
			SupportedApps = (OBDELIXOfficeHostApp)0x3FF;
			// Errors go into Log with the prefix "error", and several tests check that no such
			// entry exists.
			OnError += e => Log.Add("error " + e.Exception.Message);
		}

		public override IContainer GetContainer() { return components; }

		public T Component<T>() where T : class
		{
			// This returns the first component of type T, or null if there is none. The tests call
			// it by reflection because they know the type only at runtime.
			foreach (IComponent c in components.Components) if (c is T) return (T)c;
			return null;
		}
	}

	[ProgId("ObroVikMSO.Tests.HostsExtraModule")]
	public class HostsTestExtraModule : OBDELIXAddinAdditionalModule
	{
		private readonly Container components = new Container();

		public HostsTestExtraModule()
		{
			OBDELIXCommandBar bar = new OBDELIXCommandBar(components);
			bar.CommandBarName = "Hosts Test Extra";
			bar.CommandBarTag = "HostsTest.ExtraBar";
			bar.Temporary = true;
		}

		public override IContainer GetContainer() { return components; }
	}

	[ProgId("ObroVikMSO.Tests.HostsPage")]
	public class HostsTestPage : OBDELIXOlPropertyPage
	{
		public bool Changed, Applied;

		public HostsTestPage()
		{
			// The host asks whether the page is Dirty, and the answer is just Changed; Apply only
			// records that it ran.
			Dirty += (s, e) => e.Dirty = Changed;
			Apply += (s, e) => Applied = true;
		}
	}

	public class HostsTests
	{
		static HostsTests()
		{
			// The registration tests start from an empty registry: before these write to it.
			RuntimeHelpers.RunClassConstructor(typeof(RegistrationTests).TypeHandle);
		}

		static HostsTestModule Connect(object app)
		{
			HostsTestModule module = new HostsTestModule();
			IDTExtensibility2 addin = module;
			Array custom = new object[0];
			// No add-in instance object is passed, so the module is connected as the host would
			// connect it at start-up.
			addin.OnConnection(app, ext_ConnectMode.ext_cm_Startup, null, ref custom);
			addin.OnAddInsUpdate(ref custom);
			addin.OnStartupComplete(ref custom);
			return module;
		}

		static void Disconnect(HostsTestModule module)
		{
			Array custom = new object[0];
			((IDTExtensibility2)module).OnBeginShutdown(ref custom);
			((IDTExtensibility2)module).OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
		}

		static List<string> BarNames(HostApplicationImpl app)
		{
			List<string> names = new List<string>();
			foreach (CommandBarImpl bar in ((CommandBarsImpl)app.CommandBars).Bars) names.Add(bar.Name);
			return names;
		}

		// Per host: the events component gets the event the host raises, its handler's cancel comes
		// back; Word and Excel replay their open documents at start-up (Word: more than one word is an
		// opened document, else a new one).
		[Theory]
		[InlineData("Microsoft Excel", "00024413-0000-0000-C000-000000000046", typeof(OBDELIXExcelAppEvents), "Book1", "", "NewWorkbook Book1|WorkbookActivate Book1|WindowActivate Book1", "WorkbookBeforeClose Book1")]
		[InlineData("Microsoft Word", "000209FE-0000-0000-C000-000000000046", typeof(OBDELIXWordAppEvents), "Report", "two words", "DocumentOpen Report", "DocumentBeforeClose Report")]
		[InlineData("Microsoft Word", "000209FE-0000-0000-C000-000000000046", typeof(OBDELIXWordAppEvents), "Document1", "", "NewDocument Document1", "DocumentBeforeClose Document1")]
		[InlineData("Microsoft PowerPoint", "914934C2-5A91-11CF-8700-00AA0060263B", typeof(OBDELIXPowerPointAppEvents), null, null, "", "PresentationBeforeSave P1")]
		[InlineData("Microsoft Project", "7B7597D0-0C9F-11D0-8C43-00A0C904DCD4", typeof(OBDELIXProjectAppEvents), null, null, "", "ProjectBeforeClose Plan")]
		[InlineData("Microsoft Publisher", "00021240-0000-0000-C000-000000000046", typeof(OBDELIXPublisherAppEvents), null, null, "", "DocumentBeforeClose Pub")]
		[InlineData("Microsoft Visio", "000D0B00-0000-0000-C000-000000000046", typeof(OBDELIXVisioAppEvents), null, null, "", "QueryCancelDocumentClose Drawing1")]
		[InlineData("Microsoft MapPoint", "91848759-5033-4956-8E9C-B840F11C6045", typeof(OBDELIXMapPointAppEvents), null, null, "", "BeforeClose")]
		[InlineData("Microsoft FrontPage", "F5D15700-E9D8-11D1-B0DF-00C04FA30A8B", typeof(OBDELIXFrontPageAppEvents), null, null, "", "OnWebClose Web1")]
		public void AHostsEventReachesItsComponentAndTheCancelComesBack(string hostName, string iid, Type component, string openName, string openText, string startup, string raise)
		{
			HostApplicationImpl app = new HostApplicationImpl(hostName, new Guid(iid));
			// Opening a document before connecting lets the start-up replay log it.
			if (openName != null) app.Open(openName, openText);
			HostsTestModule module = Connect(app);
			// Start-up log entries are joined with '|'. Hosts that replay nothing leave the string
			// empty.
			Assert.Equal(startup, string.Join("|", module.Log));

			// The raise column holds the event name, optionally followed by one argument, for
			// example "WorkbookBeforeClose Book1".
			string[] words = raise.Split(' ');
			object seen = "none";
			// Component<T> is closed over the runtime type by reflection, because a generic
			// argument cannot come from a Type value.
			object events = typeof(HostsTestModule).GetMethod("Component").MakeGenericMethod(component).Invoke(module, null);
			component.GetEvent(words[0]).AddEventHandler(events, new OBDELIXHostBeforeAction_EventHandler((s, e) => { seen = e.HostObject; e.Cancel = true; }));
			// The string ends in "=True" when the Cancel set by the handler reached the host.
			string refs = app.RaiseEvent(words[0], words.Length > 1 ? new[] { words[1] } : new string[0]);
			Assert.EndsWith("=True", refs);
			// Events without an argument, such as MapPoint's BeforeClose, must leave HostObject
			// null.
			Assert.Equal(words.Length > 1 ? words[1] : null, seen == null ? null : seen.ToString());
			// One sink is connected for the host's event interface while connected, and none after
			// disconnection.
			Assert.Equal(1, app.SinkCount(new Guid(iid)));

			Disconnect(module);
			Assert.Equal(0, app.SinkCount(new Guid(iid)));
			// For MapPoint, the module must be the first to call the host's command removal. For
			// the other hosts, the bar is still listed after shutdown.
			if (hostName.EndsWith("MapPoint")) Assert.Same(module, app.CommandsRemovedBy[0]);
			else Assert.Contains("Hosts Test", BarNames(app));
			Assert.DoesNotContain(module.Log, l => l.StartsWith("error"));
		}

		// Access has no event source: the module polls it, installs its bars when a database opens
		// and reports the current object's changes.
		[Fact]
		public void AccessIsPolledForItsDatabaseAndCurrentObject()
		{
			HostApplicationImpl app = new HostApplicationImpl("Microsoft Access", Guid.Empty);
			HostsTestModule module = Connect(app);
			// For Access, bars are installed only once a database is open, not at connection.
			Assert.DoesNotContain("Hosts Test", BarNames(app));

			app.OpenDatabase("/tmp/Sales.mdb");
			WaitFor(module, "OpenDatabase");
			Assert.Contains("Hosts Test", BarNames(app));
			app.SetCurrentObject("Customers", 2, 3);
			// Type 2 prints as obdelixAcForm, and state 3 prints as two flag names, so Open and
			// Dirty together give 3.
			WaitFor(module, "CurrentObjectChanged Customers obdelixAcForm acObjStateOpen, acObjStateDirty");
			// A null path closes the database.
			app.OpenDatabase(null);
			WaitFor(module, "CloseDatabase");
			Disconnect(module);
		}

		// A tick whose late-bound read fails (the host is busy) leaves the polling running.
		[Fact]
		public void AccessIsPolledAgainAfterATickWhoseReadFailed()
		{
			BusyAccess app = new BusyAccess();
			HostsTestModule module = Connect(app);
			app.Busy = true;
			DateTime end = DateTime.Now.AddSeconds(10);
			// The loop pumps messages until at least one poll has hit the busy host, giving up
			// after 10 s.
			while (app.Refused == 0 && DateTime.Now < end) { Application.DoEvents(); Thread.Sleep(10); }
			app.Busy = false;
			app.OpenDatabase("/tmp/Sales.mdb");
			WaitFor(module, "OpenDatabase");
			Disconnect(module);
		}

		class BusyAccess : HostApplicationImpl
		{
			public bool Busy;
			public int Refused;

			public BusyAccess() : base("Microsoft Access", Guid.Empty) { }

			/// <summary>
			/// This property hides the base one: while Busy it counts the read and throws a
			/// COMException.
			/// </summary>
			public new HostObject CurrentProject
			{
				get
				{
					if (!Busy) return base.CurrentProject;
					Refused++;
					throw new COMException("The application is busy.", unchecked((int)0x8001010A));
				}
			}
		}

		static void WaitFor(HostsTestModule module, string entry)
		{
			DateTime end = DateTime.Now.AddSeconds(10);
			while (!module.Log.Contains(entry) && DateTime.Now < end) { Application.DoEvents(); Thread.Sleep(10); }
			// The entry must be the last one in Log, not just present somewhere. If the wait times
			// out, the assertion shows the actual last entry.
			Assert.Equal(entry, module.Log[module.Log.Count - 1]);
		}

		// Enabled additional modules bring their bars into the host with the module's own.
		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void AnEnabledAdditionalModulesBarIsInstalledWithTheModules(bool enabled)
		{
			HostApplicationImpl app = new HostApplicationImpl("Microsoft PowerPoint", new Guid("914934C2-5A91-11CF-8700-00AA0060263B"));
			HostsTestModule module = new HostsTestModule();
			// Enabled is set before connecting, because the additional modules are set up during
			// connection.
			module.Modules[0].Enabled = enabled;
			Array custom = new object[0];
			((IDTExtensibility2)module).OnConnection(app, ext_ConnectMode.ext_cm_AfterStartup, null, ref custom);
			Assert.Contains("Hosts Test", BarNames(app));
			Assert.Equal(enabled, BarNames(app).Contains("Hosts Test Extra"));
			// The additional module's object is created only when it is enabled.
			Assert.Equal(enabled, module.Modules[0].Module is HostsTestExtraModule);
			Disconnect(module);
		}

		static ApplicationImpl Outlook(out HostsTestModule module)
		{
			// Each call uses a new store directory, so Outlook tests share no stored items.
			string store = Path.Combine(Path.GetTempPath(), "obrovik-hosts-tests-" + Guid.NewGuid().ToString("N"));
			ApplicationImpl outlook = new ApplicationImpl(store);
			module = Connect(outlook);
			return outlook;
		}

		// Outlook's Options dialog gets the module's page; the host applies it when it says it is dirty.
		[Fact]
		public void TheOptionPageIsAddedToOutlooksOptionsAndApplied()
		{
			HostsTestModule module;
			ApplicationImpl outlook = Outlook(out module);
			PropertyPagesImpl pages = outlook.RaiseOptionsPagesAdd();
			Assert.Equal(new[] { "Test Options" }, pages.Titles);
			// Pages are numbered from 1, as in Outlook's collection.
			HostsTestPage page = Assert.IsType<HostsTestPage>(pages.Item(1));
			// Dirty is read through the interface, which raises the page's Dirty event and so
			// reflects Changed.
			Assert.False(((IPropertyPage)page).Dirty);
			page.Changed = true;
			Assert.True(((IPropertyPage)page).Dirty);
			((IPropertyPage)page).Apply();
			Assert.True(page.Applied);
			Disconnect(module);
		}

		// A folder's Properties dialog gets the folder page only for the folders the page names.
		[Theory]
		[InlineData("Inbox", 1)]
		[InlineData("Drafts", 0)]
		public void TheFolderPageIsAddedToItsFoldersProperties(string folder, int count)
		{
			HostsTestModule module;
			ApplicationImpl outlook = Outlook(out module);
			// The Properties dialog is raised for the named folder, and the page is added only
			// when that folder matches its FolderName.
			PropertyPagesImpl pages = outlook.Session.RaiseOptionsPagesAdd(outlook.Session.FindFolder(folder));
			Assert.Equal(count, pages.Count);
			if (count > 0)
			{
				Assert.Equal("Test Folder", pages.Titles[0]);
				Assert.IsType<HostsTestPage>(pages.Item(1));
			}
			Assert.DoesNotContain(module.Log, l => l.StartsWith("error"));
			Disconnect(module);
		}
	}
}
