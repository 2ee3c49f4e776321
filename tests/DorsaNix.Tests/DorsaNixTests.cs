/*
 * Drives the DorsaNix add-in inside the OfficeHost Outlook application. The shared Host fixture
 * clears its home directory, registers Outlook and connects the add-in with the IDTExtensibility2
 * start-up calls. Each test then opens its own new mail window in that application and checks the
 * toolbar the add-in puts there while unlicensed, the licence prompt of a secure send, the
 * registry key from registration, or the InspectorContext date captions. A separate test runs a
 * whole session in an OfficeHost process with its own HOME and reads the logs it leaves. Test
 * parallelization is turned off because the tests share one registry and file tree.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using DorsaNix;
using Extensibility;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Win32;
using OfficeHost;
using OfficeHost.Outlook;
using Xunit;
using Form = System.Windows.Forms.Form;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DorsaNix.Tests
{
	/// <summary>DorsaNix connected to the Outlook stand-in, as Outlook starts it.</summary>
	public class Host
	{
		/// <summary>
		/// The static constructor checks this value before deleting the directory, so a run with
		/// another HOME stops before anything is removed.
		/// </summary>
		public const string Home = "/tmp/dorsanix-tests";   // dorsanix.runsettings gives the test host this HOME
		/// <summary>
		/// These three tags are what FindControl searches for to locate the send button, template
		/// combo box and date button in a mail window.
		/// </summary>
		public const string SendTag = "583f175b-26e0-4389-8356-502b7c6cc70e";
		public const string ComboTag = "9963bc22-0c0c-4698-aabf-3a4108464fc4";
		public const string DateTag = "c988cae9-7e5d-4d08-a1f7-44ac567fa0f4";

		public readonly ApplicationImpl App;
		public readonly AddinModule Module = new AddinModule();

		static Host()
		{
			// Before the first registry access: a fresh registry in which Outlook is installed.
			Assert.Equal(Home, Environment.GetEnvironmentVariable("HOME"));
			// The recursive delete also clears the item store under Home that earlier runs left
			// behind.
			if (Directory.Exists(Home)) Directory.Delete(Home, true);
			Registry.ClassesRoot.CreateSubKey(@"Outlook.Application\CLSID").SetValue("", Guid.NewGuid().ToString("B"));
		}

		public Host()
		{
			App = new ApplicationImpl(Path.Combine(Home, "store"));
			App.UserAddress = "alice@example.com";
			// An inbox window is already open before the add-in connects.
			App.Session.GetDefaultFolder(OlDefaultFolders.olFolderInbox).Display();
			Array custom = new object[0];
			IDTExtensibility2 addin = Module;
			// The ProgID given here is the same name used for the registry key in the registration
			// test. The three calls follow Outlook's start-up order.
			addin.OnConnection(App, ext_ConnectMode.ext_cm_Startup, new COMAddInImpl("DorsaNixShim.Proxy"), ref custom);
			addin.OnAddInsUpdate(ref custom);
			addin.OnStartupComplete(ref custom);
		}

		/// <summary>A new unsent mail in its own window (NewInspector, then Activate).</summary>
		public InspectorImpl NewMail()
		{
			MailItemImpl mail = (MailItemImpl)App.CreateItem(OlItemType.olMailItem);
			mail.Recipients.Add("bob@example.com").Type = (int)OlMailRecipientType.olTo;
			mail.Subject = "Figures";
			mail.Body = "Hello Bob";
			// Displaying the mail creates its inspector, which the add-in fills with its toolbar.
			mail.Display(false);
			return (InspectorImpl)mail.GetInspector;
		}

		public static T Control<T>(Inspector inspector, string tag)
		{
			// Only the tag argument is given, so the search is by tag alone. The cast to T throws
			// if the control found is of another kind.
			return (T)((CommandBarsImpl)inspector.CommandBars).FindControl(Missing.Value, Missing.Value, tag, Missing.Value);
		}

		/// <summary>Runs action while a Timer answers the first modal form it finds; returns that form's type name.</summary>
		public static string Answering(Action<Form> answer, Action action)
		{
			string seen = null;
			// This is a Windows Forms timer, so it ticks only while a message loop runs, such as
			// the modal dialog's own loop during action. The seen check makes it answer only the
			// first dialog.
			using (Timer timer = new Timer())
			{
				timer.Interval = 50;
				timer.Tick += delegate
				{
					foreach (Form f in System.Windows.Forms.Application.OpenForms)
						if (f.Visible && f.Modal && seen == null)
						{
							seen = f.GetType().Name;
							answer(f);
							return;
						}
				};
				timer.Start();
				action();
			}
			// This stays null if no modal form became visible while action ran.
			return seen;
		}

		public static T Find<T>(Form f, string name) where T : System.Windows.Forms.Control
		{
			// The search includes nested controls, and indexing [0] throws if the name is not
			// found.
			return (T)f.Controls.Find(name, true)[0];
		}
	}

	public class DorsaNixTests : IClassFixture<Host>
	{
		private readonly Host host;

		public DorsaNixTests(Host host)
		{
			this.host = host;
		}

		[Fact]
		public void TheExampleSessionRunsInTheOutlookStandInBehindTheLicenceGate()
		{
			// OfficeHost.exe, DorsaNix.dll and session.txt are taken from the test assembly's own
			// directory.
			string bin = Path.GetDirectoryName(new Uri(typeof(AddinModule).Assembly.CodeBase).LocalPath);
			string home = Path.Combine(Host.Home, "runner");
			ProcessStartInfo start = new ProcessStartInfo("mono", string.Format("\"{0}\" Outlook \"{1}\" \"{2}\"",
				Path.Combine(bin, "OfficeHost.exe"), Path.Combine(bin, "DorsaNix.dll"), Path.Combine(bin, "session.txt")));
			start.UseShellExecute = false;
			start.RedirectStandardOutput = true;
			start.EnvironmentVariables["HOME"] = home;
			start.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(home, "machine");
			start.EnvironmentVariables["OFFICEHOST_STORE"] = Path.Combine(home, "store");
			// With XDG_DATA_HOME removed, application data goes under the child's
			// HOME/.local/share, which is where the log paths below point.
			start.EnvironmentVariables.Remove("XDG_DATA_HOME");
			using (Process p = Process.Start(start))
			{
				// Reading all output before WaitForExit keeps a full pipe from blocking the child.
				p.StandardOutput.ReadToEnd();
				Assert.True(p.WaitForExit(60000));
			}

			string data = Path.Combine(home, ".local/share/Dortalix");
			string log = File.ReadAllText(Path.Combine(data, "DorsaNix.log"));
			Assert.Contains("Product not licensed.", log);
			// Neither toolbar handler appears in the log, so no toolbar control ran during the
			// unlicensed session.
			Assert.DoesNotContain("obdelixCommandBarComboBox1_Change", log);
			Assert.DoesNotContain("obdelixCommandBarButton3_Click", log);
			// The log ends with its closing line, so the add-in shut down without cutting the log
			// short.
			Assert.EndsWith("Log closed." + Environment.NewLine, log);
			Assert.EndsWith("\t1\t0" + Environment.NewLine, File.ReadAllText(Path.Combine(data, "SecureSend.log")));
		}

		[Fact]
		public void RegisteringWritesTheOutlookAddInKeyAndUnregisteringRemovesIt()
		{
			const string key = @"Software\Microsoft\Office\Outlook\AddIns\DorsaNixShim.Proxy";
			// Registration writes the key under HKCU, and unregistration deletes the whole key.
			AddinModule.AddinRegister(typeof(AddinModule));
			using (RegistryKey k = Registry.CurrentUser.OpenSubKey(key))
			{
				Assert.Equal("DorsaNix", k.GetValue("FriendlyName"));
				Assert.Equal(3, Convert.ToInt32(k.GetValue("LoadBehavior")));
				Assert.Equal(0, Convert.ToInt32(k.GetValue("CommandLineSafe")));
			}
			AddinModule.AddinUnregister(typeof(AddinModule));
			Assert.Null(Registry.CurrentUser.OpenSubKey(key));
		}

		[Fact]
		public void AnUnlicensedMailWindowGetsTheToolbarDisabledAndHiddenWithTheFirstTemplateAndTodaysCaption()
		{
			InspectorImpl inspector = host.NewMail();

			// The add-in's bar is the last one added to the window.
			CommandBarImpl bar = ((CommandBarsImpl)inspector.CommandBars).Bars[((CommandBarsImpl)inspector.CommandBars).Bars.Count - 1];
			Assert.Equal("Dortalix Email Toolbar", bar.Name);
			Assert.False(bar.Enabled);
			Assert.False(bar.Visible);
			CommandBarComboBox combo = Host.Control<CommandBarComboBox>(inspector, Host.ComboTag);
			Assert.Equal(3, combo.ListCount);
			// The combo box starts on its first entry, "Confidential".
			Assert.Equal("Confidential", combo.Text);
			Assert.Equal("Today to No expiration", Host.Control<CommandBarButton>(inspector, Host.DateTag).Caption);
		}

		[Fact]
		public void AUserReachesNoControlOfTheDisabledHiddenToolbar()
		{
			InspectorImpl inspector = host.NewMail();
			MailItemImpl mail = (MailItemImpl)inspector.CurrentItem;

			string seen = Host.Answering(f => f.Close(), () =>
			{
				// Pick and PerformClick return false for controls of a disabled, hidden bar. That
				// is why no dialog opens and the mail is left unsaved.
				Assert.False(Host.Control<CommandBarComboBoxImpl>(inspector, Host.ComboTag).Pick(3));
				Assert.False(Host.Control<CommandBarButtonImpl>(inspector, Host.DateTag).PerformClick());
				Assert.False(Host.Control<CommandBarButtonImpl>(inspector, Host.SendTag).PerformClick());
			});

			Assert.Null(seen);
			Assert.Equal("Confidential", Host.Control<CommandBarComboBox>(inspector, Host.ComboTag).Text);
			Assert.False(mail.Saved);
			Assert.True(inspector.IsOpen);
		}

		[Fact]
		public void HandleSendSecureSavesTheDraftAndTheLicencePromptWithNoAliasEndsOnlyByCancel()
		{
			InspectorImpl inspector = host.NewMail();
			MailItemImpl mail = (MailItemImpl)inspector.CurrentItem;
			// The file name comes from the SDK's string resource. Deleting the file first means
			// its absence at the end shows that the send wrote no such file.
			string ecc = Path.Combine(Path.GetTempPath(), DortalixSDK.Blather.String("OLAddinEmailECCName"));
			File.Delete(ecc);
			int aliases = -1;
			bool openAfterOk = false;
			bool result = true;

			string seen = Host.Answering(f =>
			{
				aliases = Host.Find<ListBox>(f, "mAliases").Items.Count;
				Host.Find<Button>(f, "mOK").PerformClick();
				// Clicking OK with no alias chosen must leave the prompt open, so only Cancel ends
				// it.
				openAfterOk = f.Visible && f.DialogResult == DialogResult.None;
				Host.Find<Button>(f, "mCancel").PerformClick();
			}, () => result = host.Module.HandleSendSecure());

			Assert.Equal("LicensePrompt", seen);
			Assert.Equal(0, aliases);
			Assert.True(openAfterOk);
			Assert.False(result);
			// The draft is saved before the prompt appears, and it is still on disk and still open
			// after the cancel.
			Assert.True(mail.Saved);
			Assert.True(File.Exists(mail.FilePath));
			Assert.False(mail.IsDeleted);
			Assert.True(inspector.IsOpen);
			Assert.False(File.Exists(ecc));
		}

		[Fact]
		public void OnlyAnUnsentMailInOutlookQualifies()
		{
			InspectorImpl inspector = host.NewMail();
			Assert.True(host.Module.QualifyInspector(inspector));
			Assert.False(host.Module.QualifyInspector(null));
			// A module that was never connected does not qualify even for a valid inspector.
			Assert.False(new AddinModule().QualifyInspector(inspector));

			MailItemImpl mail = (MailItemImpl)inspector.CurrentItem;
			mail.Send();
			// Once the mail has been sent, its inspector no longer qualifies.
			Assert.False(host.Module.QualifyInspector(mail.GetInspector));
		}

		[Fact]
		public void TheContextCaptionAndDatesFollowTheReleaseAndExpirySettings()
		{
			InspectorContext context = new InspectorContext();
			// By default, expiry is one month after release. Neither date is in use, so the
			// caption reads "Today to No expiration" and GetExpirationDate gives MaxValue.
			Assert.Equal(context.mReleaseDate.AddMonths(1), context.mExpirationDate);
			Assert.Equal("Today to No expiration", context.GetCaption());
			Assert.Equal(DateTime.MaxValue, context.GetExpirationDate());

			context.mUseReleaseDate = false;
			context.mUseExpirationDate = true;
			// An expiry at 23:00 today shows as "Today". With the release date switched off, the
			// start shows as "Now" and GetReleaseDate gives MinValue.
			context.mExpirationDate = DateTime.Today.AddHours(23);
			Assert.Equal("Now to Today", context.GetCaption());
			Assert.Equal(DateTime.MinValue, context.GetReleaseDate());

			DateTime release = new DateTime(2026, 12, 1), expiry = new DateTime(2027, 1, 1);
			context.mUseReleaseDate = true;
			context.mReleaseDate = release;
			context.mExpirationDate = expiry;
			// Explicit dates are shown as MM/dd/yy, for example 12/01/26 to 01/01/27.
			Assert.Equal(release.ToString("MM/dd/yy") + " to " + expiry.ToString("MM/dd/yy"), context.GetCaption());
			Assert.Equal(release, context.GetReleaseDate());
			Assert.Equal(expiry, context.GetExpirationDate());
		}
	}
}
