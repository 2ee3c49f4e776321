/*
 * Builds one COM add-in for the Office hosts listed in SupportedApps. It adds a temporary command
 * bar, event components that print to the console and cancel each host's before-close or
 * before-save action, and an Outlook option page that is also shown as an Inbox folder page. A
 * matching ProgID ties in ExtraModule. Components created in InitializeComponent belong to one
 * container, which GetContainer returns. The option page keeps a changed flag that Dirty reports
 * and Apply clears.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ObroVik.MSO;

namespace ObroVikExample
{
	/// <summary>
	/// An add-in for every Office host: a command bar, an events component per host whose handlers
	/// print what they get (each host's "before close" handler cancels the close), an Outlook
	/// option page and folder page, and an additional module with a bar of its own.
	/// </summary>
	[ProgId("ObroVikExample.AddinModule")]
	[Guid("5D0C7E3A-1B64-4F0E-9A57-2C3E8B41D6F2")]
	[ComVisible(true)]
	public class AddinModule : OBDELIXAddinModule
	{
		private IContainer components;
		private OBDELIXCommandBar exampleBar;
		private OBDELIXCommandBarButton helloButton;
		private OBDELIXOlFolderPage folderPage;
		private OBDELIXAddinAdditionalModuleItem extraModuleItem;

		public AddinModule()
		{
			InitializeComponent();
		}

		internal static void Say(string format, params object[] args)
		{
			// The prefix is joined to the format itself, so placeholders still count from {0}:
			// Say("x {0}", 5) prints "example: x 5". Flushing makes each line appear at once.
			Console.Out.WriteLine("example: " + format, args);
			Console.Out.Flush();
		}

		private static void Cancel(string what, OBDELIXHostBeforeActionEventArgs e)
		{
			e.Cancel = true;
			// The space and host object appear only when HostObject is not null, e.g. "Excel
			// WorkbookBeforeClose Book1: cancelled".
			Say("{0}{1}: cancelled", what, e.HostObject == null ? "" : " " + e.HostObject);
		}

		private void InitializeComponent()
		{
			components = new Container();
			exampleBar = new OBDELIXCommandBar(components);
			helloButton = new OBDELIXCommandBarButton(components);
			folderPage = new OBDELIXOlFolderPage(components);
			extraModuleItem = new OBDELIXAddinAdditionalModuleItem(components);

			helloButton.Caption = "Hello";
			helloButton.ControlTag = "ObroVikExample.Hello";
			helloButton.Temporary = true;
			helloButton.Click += sender => Say("Hello clicked in {0}", HostName);
			exampleBar.CommandBarName = "ObroVik Example";
			exampleBar.CommandBarTag = "ObroVikExample.Bar";
			exampleBar.Temporary = true;
			exampleBar.Controls.Add(helloButton);

			OBDELIXExcelAppEvents excel = new OBDELIXExcelAppEvents(components);
			excel.NewWorkbook += (s, wb) => Say("Excel NewWorkbook {0}", wb);
			excel.WorkbookActivate += (s, wb) => Say("Excel WorkbookActivate {0}", wb);
			excel.WindowActivate += (s, wb, wn) => Say("Excel WindowActivate {0} {1}", wb, wn);
			excel.WorkbookBeforeClose += (s, e) => Cancel("Excel WorkbookBeforeClose", e);

			OBDELIXWordAppEvents word = new OBDELIXWordAppEvents(components);
			word.Startup += (s, e) => Say("Word Startup");
			word.NewDocument += (s, doc) => Say("Word NewDocument {0}", doc);
			word.DocumentOpen += (s, doc) => Say("Word DocumentOpen {0}", doc);
			word.DocumentBeforeClose += (s, e) => Cancel("Word DocumentBeforeClose", e);

			OBDELIXPowerPointAppEvents powerPoint = new OBDELIXPowerPointAppEvents(components);
			powerPoint.NewPresentation += (s, p) => Say("PowerPoint NewPresentation {0}", p);
			powerPoint.PresentationBeforeSave += (s, e) => Cancel("PowerPoint PresentationBeforeSave", e);

			OBDELIXProjectAppEvents project = new OBDELIXProjectAppEvents(components);
			project.NewProject += (s, p) => Say("Project NewProject {0}", p);
			project.ProjectBeforeClose += (s, e) => Cancel("Project ProjectBeforeClose", e);

			OBDELIXPublisherAppEvents publisher = new OBDELIXPublisherAppEvents(components);
			publisher.DocumentOpen += (s, doc) => Say("Publisher DocumentOpen {0}", doc);
			publisher.DocumentBeforeClose += (s, e) => Cancel("Publisher DocumentBeforeClose", e);

			OBDELIXVisioAppEvents visio = new OBDELIXVisioAppEvents(components);
			visio.DocumentOpened += (s, doc) => Say("Visio DocumentOpened {0}", doc);
			visio.QueryCancelDocumentClose += (s, e) => Cancel("Visio QueryCancelDocumentClose", e);

			OBDELIXMapPointAppEvents mapPoint = new OBDELIXMapPointAppEvents(components);
			mapPoint.Open += (s, e) => Say("MapPoint Open");
			mapPoint.BeforeClose += (s, e) => Cancel("MapPoint BeforeClose", e);

			OBDELIXFrontPageAppEvents frontPage = new OBDELIXFrontPageAppEvents(components);
			frontPage.OnWebOpen += (s, web) => Say("FrontPage OnWebOpen {0}", web);
			frontPage.OnWebClose += (s, e) => Cancel("FrontPage OnWebClose", e);

			OBDELIXAccessAppEvents access = new OBDELIXAccessAppEvents(components);
			access.OpenDatabase += (s, e) => Say("Access OpenDatabase");
			access.CloseDatabase += (s, e) => Say("Access CloseDatabase");
			access.CurrentObjectChanged += (s, name, type, state) => Say("Access CurrentObjectChanged {0} {1} {2}", name, type, state);

			OBDELIXOutlookAppEvents outlook = new OBDELIXOutlookAppEvents(components);
			outlook.OptionPagesAdd += (s, pages) => Say("Outlook OptionPagesAdd");
			outlook.NamespaceOptionPagesAdd += (s, pages, folder) => Say("Outlook NamespaceOptionPagesAdd");

			// Outlook: the option page in Tools > Options, the same page in the Inbox's Properties.
			PageProgID = "ObroVikExample.OptionPage";
			PageTitle = "ObroVik Example";
			folderPage.PageProgID = "ObroVikExample.OptionPage";
			folderPage.PageTitle = "ObroVik Example Folder";
			folderPage.FolderName = "Personal Folders\\Inbox";
			FolderPages.Add(folderPage);

			extraModuleItem.ModuleProgID = "ObroVikExample.ExtraModule";
			Modules.Add(extraModuleItem);

			AddinName = "ObroVik Example";
			Description = "The example add-in of the ObroVik.MSO framework";
			SupportedApps = OBDELIXOfficeHostApp.ohaExcel | OBDELIXOfficeHostApp.ohaWord | OBDELIXOfficeHostApp.ohaOutlook
				| OBDELIXOfficeHostApp.ohaPowerPoint | OBDELIXOfficeHostApp.ohaAccess | OBDELIXOfficeHostApp.ohaProject
				| OBDELIXOfficeHostApp.ohaFrontPage | OBDELIXOfficeHostApp.ohaMapPoint | OBDELIXOfficeHostApp.ohaVisio
				| OBDELIXOfficeHostApp.ohaPublisher;
			AddinStartupComplete += (s, e) => Say("started in {0}", HostName);
		}

		/// <summary>
		/// This is null until the constructor has run InitializeComponent.
		/// </summary>
		public override IContainer GetContainer()
		{
			return components;
		}

		[ComRegisterFunction]
		public static void AddinRegister(Type t)
		{
			OBDELIXRegister(t);
		}

		[ComUnregisterFunction]
		public static void AddinUnregister(Type t)
		{
			OBDELIXUnregister(t);
		}
	}

	/// <summary>An additional module: its bar is merged into the add-in module's.</summary>
	[ProgId("ObroVikExample.ExtraModule")]
	[Guid("8A4F2C61-93D7-4E05-B1A8-6F20D9C3E417")]
	[ComVisible(true)]
	public class ExtraModule : OBDELIXAddinAdditionalModule
	{
		private readonly IContainer components = new Container();

		public ExtraModule()
		{
			// Passing the container registers these locals there, so GetContainer still reaches
			// them without fields.
			OBDELIXCommandBar bar = new OBDELIXCommandBar(components);
			OBDELIXCommandBarButton button = new OBDELIXCommandBarButton(components);
			button.Caption = "Extra";
			button.ControlTag = "ObroVikExample.Extra";
			button.Temporary = true;
			button.Click += sender => AddinModule.Say("Extra clicked");
			bar.CommandBarName = "ObroVik Example Extra";
			bar.CommandBarTag = "ObroVikExample.ExtraBar";
			bar.Temporary = true;
			bar.Controls.Add(button);
		}

		public override IContainer GetContainer()
		{
			return components;
		}
	}

	/// <summary>The Outlook option (and folder) page: a check box, applied when it changed.</summary>
	[ProgId("ObroVikExample.OptionPage")]
	[Guid("2B7E95D4-C06A-4F38-8E1B-7D54A3F9C260")]
	[ComVisible(true)]
	public class OptionPage : OBDELIXOlPropertyPage
	{
		private readonly CheckBox greet = new CheckBox();
		private bool changed;

		public OptionPage()
		{
			greet.Text = "Greet on start";
			greet.AutoSize = true;
			// Any toggle marks the page changed, then reports a status change so Dirty is checked
			// again.
			greet.CheckedChanged += (s, e) => { changed = true; OnStatusChange(); };
			Controls.Add(greet);
			Dirty += (s, e) => e.Dirty = changed;
			// Clearing the flag means Dirty reports false until the next toggle.
			Apply += (s, e) => { changed = false; AddinModule.Say("option page applied: greet={0}", greet.Checked); };
		}
	}
}
