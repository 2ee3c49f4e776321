/*
 * Tests how an add-in module registers itself and how it reads its host when connected. The static
 * constructor empties the file-backed registry under the test HOME and marks some hosts as
 * installed through HKCR ProgID CLSID keys. CallRegasmFunction then runs the module's register or
 * unregister methods by reflection, as regasm would. One test checks that add-in keys under HKCU
 * are written only for hosts that are both supported and installed, and are removed again. The
 * other connects the module to a HostApp and checks the host type derived from its Name and the
 * recorded first start. Both unregister in finally, so the seeded registry stays clean.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Extensibility;
using Microsoft.Win32;
using ObroVik.MSO;
using Xunit;

namespace ObroVikMSO.Tests
{
	/// <summary>An add-in module as a designer would make it: settings in the constructor, regasm's functions.</summary>
	[Guid("0C1A4E52-7B0D-4C61-9E5A-3F0D6B2A9C11"), ProgId("ObroVikMSO.Tests.Addin"), ComVisible(true)]
	public class TestAddinModule : OBDELIXAddinModule
	{
		private Container components = new Container();

		public TestAddinModule()
		{
			AddinName = "Test Add-in";
			Description = "Registered by the tests";
			// Of these four, only Outlook, Visio and Project are seeded as installed, so Word gets
			// no add-in key.
			SupportedApps = OBDELIXOfficeHostApp.ohaWord | OBDELIXOfficeHostApp.ohaOutlook
				| OBDELIXOfficeHostApp.ohaVisio | OBDELIXOfficeHostApp.ohaProject;
		}

		public override IContainer GetContainer() { return components; }

		[ComRegisterFunction]
		public static void Register(Type t) { OBDELIXRegister(t); }

		[ComUnregisterFunction]
		public static void Unregister(Type t) { OBDELIXUnregister(t); }
	}

	/// <summary>A host's Application object as far as the module reads it.</summary>
	public class HostApp
	{
		private readonly string name;
		public HostApp(string name) { this.name = name; }
		/// <summary>
		/// From the Name "Microsoft Office Project", the module derives HostType ohaProject and
		/// HostName "Project".
		/// </summary>
		public string Name { get { return name; } }
	}

	public class RegistrationTests
	{
		const string Home = "/tmp/obrovik-mso-tests";   // registry.runsettings gives the test host this HOME
		const string ProgID = "ObroVikMSO.Tests.Addin";

		static RegistrationTests()
		{
			// Before the first registry access: a fresh registry, in which some hosts are installed as
			// an Office setup marks them (HKCR\<ProgID>\CLSID).
			Assert.Equal(Home, Environment.GetEnvironmentVariable("HOME"));
			// Removing the directory discards any registry an earlier run left there.
			if (Directory.Exists(Home)) Directory.Delete(Home, true);
			// Word is left out although TestAddinModule supports it, and PowerPoint is installed
			// although the module does not support it; each key's default value is a new braced
			// GUID.
			foreach (string app in new[] { "Outlook", "Visio", "PowerPoint", "MSProject" })
				Registry.ClassesRoot.CreateSubKey(app + ".Application\\CLSID").SetValue("", Guid.NewGuid().ToString("B"));
		}

		static void CallRegasmFunction(Type attribute)
		{
			// Invokes every public static method that carries the attribute, passing the module
			// type, as regasm does.
			foreach (MethodInfo m in typeof(TestAddinModule).GetMethods(BindingFlags.Public | BindingFlags.Static))
				if (m.IsDefined(attribute, false))
					m.Invoke(null, new object[] { typeof(TestAddinModule) });
		}

		static RegistryKey AddinKey(string appKey)
		{
			// OpenSubKey returns null when the key is absent, which the tests use to show that no
			// key was written.
			return Registry.CurrentUser.OpenSubKey(appKey + "\\AddIns\\" + ProgID);
		}

		[Fact]
		public void RegisteringWritesTheAddInKeysOfInstalledSupportedHostsAndUnregisteringRemovesThem()
		{
			CallRegasmFunction(typeof(ComRegisterFunctionAttribute));
			try
			{
				foreach (string appKey in new[] { @"Software\Microsoft\Office\Outlook", @"Software\Microsoft\Office\MS Project", @"Software\Microsoft\Visio" })
				{
					using (RegistryKey key = AddinKey(appKey))
					{
						Assert.NotNull(key);
						Assert.Equal("Test Add-in", key.GetValue("FriendlyName"));
						Assert.Equal("Registered by the tests", key.GetValue("Description"));
						// Registration stores LoadBehavior 3, CommandLineSafe 0 and a start mode
						// of "FirstStart" for each host.
						Assert.Equal(3, key.GetValue("LoadBehavior"));
						Assert.Equal(0, key.GetValue("CommandLineSafe"));
						Assert.Equal("FirstStart", key.GetValue("OBDELIXStartMode"));
					}
				}
				Assert.Null(AddinKey(@"Software\Microsoft\Office\Word"));        // supported, not installed
				Assert.Null(AddinKey(@"Software\Microsoft\Office\PowerPoint"));  // installed, not supported
			}
			finally
			{
				CallRegasmFunction(typeof(ComUnregisterFunctionAttribute));
			}
			Assert.Null(AddinKey(@"Software\Microsoft\Office\Outlook"));
			Assert.Null(AddinKey(@"Software\Microsoft\Visio"));
		}

		static TestAddinModule Connect(string hostName, out OBDELIXStartMode modeAtStartup)
		{
			TestAddinModule module = new TestAddinModule();
			// An initial -1 shows that AddinStartupComplete has not set the mode yet.
			OBDELIXStartMode mode = (OBDELIXStartMode)(-1);
			// Any error the module reports fails the test by throwing, with the reported exception
			// as its inner exception.
			module.OnError += e => { throw new Exception("OnError", e.Exception); };
			module.AddinStartupComplete += (s, e) => mode = module.StartMode;
			Array custom = new object[0];
			((IDTExtensibility2)module).OnConnection(new HostApp(hostName), ext_ConnectMode.ext_cm_AfterStartup, null, ref custom);
			modeAtStartup = mode;
			return module;
		}

		[Fact]
		public void TheHostNameGivesTheHostTypeAndTheFirstStartIsRecorded()
		{
			CallRegasmFunction(typeof(ComRegisterFunctionAttribute));
			try
			{
				OBDELIXStartMode mode;
				TestAddinModule module = Connect("Microsoft Office Project", out mode);
				Assert.Equal(OBDELIXOfficeHostApp.ohaProject, module.HostType);
				Assert.Equal("Project", module.HostName);
				// The first connection sees smFirstStart and then rewrites the Project key's start
				// mode to "Normal".
				Assert.Equal(OBDELIXStartMode.smFirstStart, mode);
				using (RegistryKey key = AddinKey(@"Software\Microsoft\Office\MS Project"))
					Assert.Equal("Normal", key.GetValue("OBDELIXStartMode"));
			}
			finally
			{
				CallRegasmFunction(typeof(ComUnregisterFunctionAttribute));
			}
		}
	}
}
