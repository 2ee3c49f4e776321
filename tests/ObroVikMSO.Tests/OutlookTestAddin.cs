/*
 * Builds an Outlook add-in module in InitializeComponent, where a container owns all of its parts.
 * These are an inspector bar holding a Stamp button and a Priority combo box, an explorer bar
 * holding a Count button and an Export pop-up with an As CSV button, and an Outlook events
 * component. Every handler formats a line through Say into Log with the prefix "addin: ". The
 * ItemSend handler cancels an item whose subject contains "[hold]". Captions and subjects are read
 * late-bound by property name.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;
using ObroVik.MSO;

namespace ObroVikMSO.Tests
{
	/// <summary>
	/// An Outlook add-in module as a designer would make it: an inspector bar with a button and a
	/// combo box, an explorer bar with a button and a pop-up holding a button, an Outlook events
	/// component. Each handler writes a line to Log; a mail whose subject holds "[hold]" is not
	/// sent. Run by the Outlook runtime tests and by outlook-session.txt in the host runner
	/// (stubs/OfficeHost).
	/// </summary>
	[Guid("5B0E3C1D-2F4A-4B7E-9C3A-8E1D2F6A7B21"), ProgId("ObroVikMSO.Tests.OutlookAddin"), ComVisible(true)]
	public class OutlookTestAddin : OBDELIXAddinModule
	{
		public const string StampTag = "obrovik-test-stamp", PriorityTag = "obrovik-test-priority", FolderTag = "obrovik-test-folder", CsvTag = "obrovik-test-csv";

		private IContainer components;
		internal OBDELIXOlInspectorCommandBar InspectorBar;
		internal OBDELIXCommandBarButton Stamp;
		internal OBDELIXCommandBarComboBox Priority;
		internal OBDELIXOlExplorerCommandBar ExplorerBar;
		internal OBDELIXCommandBarButton FolderButton;
		internal OBDELIXCommandBarPopup Export;
		internal OBDELIXCommandBarButton Csv;
		internal OBDELIXOutlookAppEvents OutlookEvents;
		/// <summary>
		/// Defaults to Console.Out; callers set it before connecting so they can compare the lines
		/// written.
		/// </summary>
		public TextWriter Log = Console.Out;

		public OutlookTestAddin()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.components = new Container();
			this.InspectorBar = new OBDELIXOlInspectorCommandBar(this.components);
			this.Stamp = new OBDELIXCommandBarButton(this.components);
			this.Priority = new OBDELIXCommandBarComboBox(this.components);
			this.ExplorerBar = new OBDELIXOlExplorerCommandBar(this.components);
			this.FolderButton = new OBDELIXCommandBarButton(this.components);
			this.Export = new OBDELIXCommandBarPopup(this.components);
			this.Csv = new OBDELIXCommandBarButton(this.components);
			this.OutlookEvents = new OBDELIXOutlookAppEvents(this.components);

			this.InspectorBar.CommandBarName = "Test Mail Bar";
			this.InspectorBar.CommandBarTag = "3a1c6f0e-5d2b-4e8a-9f47-1b6c2d8e0a51";
			this.InspectorBar.Controls.Add(this.Stamp);
			this.InspectorBar.Controls.Add(this.Priority);
			this.InspectorBar.Temporary = true;
			this.Stamp.Caption = "Stamp";
			this.Stamp.ControlTag = StampTag;
			this.Stamp.Temporary = true;
			this.Stamp.Click += sender => Say("Click \"{0}\" in \"{1}\"", this.Stamp.Caption, WindowOf(this.Stamp));
			this.Priority.Caption = "Priority";
			this.Priority.ControlTag = PriorityTag;
			this.Priority.Items.AddRange(new string[] { "Normal", "Urgent", "Private" });
			this.Priority.Temporary = true;
			this.Priority.Change += sender => Say("Change \"{0}\" in \"{1}\"", this.Priority.Text, WindowOf(this.Priority));

			this.ExplorerBar.CommandBarName = "Test Folder Bar";
			this.ExplorerBar.CommandBarTag = "7e2d9b14-0c6a-4f3e-8d51-a2b7c9e4f603";
			this.ExplorerBar.Controls.Add(this.FolderButton);
			this.ExplorerBar.Controls.Add(this.Export);
			this.ExplorerBar.Temporary = true;
			this.FolderButton.Caption = "Count";
			this.FolderButton.ControlTag = FolderTag;
			this.FolderButton.Temporary = true;
			this.FolderButton.Click += sender => Say("Click \"{0}\" in \"{1}\"", this.FolderButton.Caption, WindowOf(this.FolderButton));
			this.Export.Caption = "Export";
			this.Export.ControlTag = "obrovik-test-export";
			this.Export.Controls.Add(this.Csv);
			this.Export.Temporary = true;
			this.Csv.Caption = "As CSV";
			this.Csv.ControlTag = CsvTag;
			this.Csv.Temporary = true;
			this.Csv.Click += sender => Say("Click \"{0}\" in \"{1}\"", this.Csv.Caption, WindowOf(this.Csv));

			this.OutlookEvents.NewExplorer += (sender, explorer) => Say("NewExplorer \"{0}\"", Prop(explorer, "Caption"));
			this.OutlookEvents.NewInspector += (sender, inspector, folder) => Say("NewInspector \"{0}\" folder \"{1}\"", Prop(inspector, "Caption"), folder);
			this.OutlookEvents.InspectorActivate += (sender, inspector, folder) => Say("InspectorActivate \"{0}\"", Prop(inspector, "Caption"));
			this.OutlookEvents.InspectorClose += (sender, inspector, folder) => Say("InspectorClose \"{0}\"", Prop(inspector, "Caption"));
			this.OutlookEvents.ItemSend += delegate(object sender, OBDELIXOlItemSendEventArgs e)
			{
				e.Cancel = Prop(e.Item, "Subject").Contains("[hold]");
				Say("ItemSend \"{0}\"{1}", Prop(e.Item, "Subject"), e.Cancel ? ": cancelled" : "");
			};

			this.AddinName = "Outlook Test Add-in";
			this.SupportedApps = OBDELIXOfficeHostApp.ohaOutlook;
			this.AddinInitialize += (sender, e) => Say("AddinInitialize");
			this.AddinStartupComplete += (sender, e) => Say("AddinStartupComplete");
			this.AddinBeginShutdown += (sender, e) => Say("AddinBeginShutdown");
			this.AddinFinalize += (sender, e) => Say("AddinFinalize");
		}

		public override IContainer GetContainer()
		{
			return components;
		}

		[ComRegisterFunction]
		public static void AddinRegister(Type t) { OBDELIXRegister(t); }

		[ComUnregisterFunction]
		public static void AddinUnregister(Type t) { OBDELIXUnregister(t); }

		private void Say(string format, params object[] args)
		{
			// Flushing after each line makes the entry visible at once to whoever reads the
			// writer.
			Log.WriteLine("addin: " + format, args);
			Log.Flush();
		}

		internal static string Prop(object o, string name)
		{
			// Reads a public property by name through reflection; a null value comes back as an
			// empty string from Convert.ToString.
			return Convert.ToString(o.GetType().InvokeMember(name, BindingFlags.GetProperty, null, o, null));
		}

		/// <summary>The caption of the window (or pop-up) whose control the component is bound to.</summary>
		private static string WindowOf(OBDELIXCommandBarControl control)
		{
			// The control's Parent is its bar; that bar's Parent is the window for a top-level
			// control, but the pop-up control for one nested in a pop-up.
			return Prop(((CommandBarControl)control.ControlObj).Parent.Parent, "Caption");
		}
	}
}
