/*
 * Registers and unregisters a COM add-in with the host applications it supports, runs the
 * setup-time installer steps, and supplies the COM event sinks that link the add-in module to host
 * application, command bar and explorer events. OBDELIXRegister fixes the CLSID's InprocServer32
 * path and then calls AddinRegister for each supported, installed host; OBDELIXUnregister mirrors
 * it through AddinUnregister. The installer hooks register the shared library and the add-in
 * assembly, record the add-in under an InstalledProducts registry key, and RemoveLibrary undoes
 * these steps on uninstall or rollback using that key and the GACInstall reference count. Each
 * sink helper holds a connection point and cookie: ConnectTo advises, RemoveConnection unadvises,
 * and Dispose or the finalizer ends the link, while events go to an optional subscriber and their
 * COM arguments are released.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Globalization;
using System.Configuration.Install;
using System.Collections;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.Win32;
using ObroVik.MSO;

namespace ObroVik.MSO {
public partial class OBDELIXAddinModule : System.Configuration.Install.Installer, Extensibility.IDTExtensibility2
{
	#region registration
	/// <summary>
	/// Writes the add-in's registration values for every host that is both set in SupportedApps and
	/// installed, first waiting for any running instance of that host to close when alerts are
	/// shown and the call is not from Visual Studio.
	/// </summary>
	internal void AddinRegister(string progID, Type t, bool isFromVS) {
		RegistryKey regKey = null;
		// The loop walks the ten single-bit flags 1, 2, 4 … 512; with SupportedApps = 5, only the
		// hosts for flags 1 and 4 are handled.
		for (int app = 1; app <= 512; app *= 2) {
			if ((((int)SupportedApps & app) == app) && IsHostAppInstalled((OBDELIXOfficeHostApp)app)) {
				if (DisplayAlerts && !isFromVS) {
					bool appClosed;
					object runningApp;
					string appProgID = Consts.obdelixOfficeProgIDs[IndexOfApp((OBDELIXOfficeHostApp)app)];
					// Repeats until GetActiveObject finds no running instance and throws, leaving
					// runningApp null; each instance it does find is released at once so that the
					// check itself keeps no reference to the host.
					do {
						appClosed = true;
						runningApp = null;
						try {
							runningApp = Marshal.GetActiveObject(appProgID);
						} catch {}
						if (null != runningApp) {
							appClosed = false;
							Globals.ReleaseComObject(runningApp);
							if (MessageBox.Show("You have " + Consts.obdelixOfficeAppNames[IndexOfApp((OBDELIXOfficeHostApp)app)] + " runing at the moment. Please close the application.",
								AddinName, MessageBoxButtons.RetryCancel, MessageBoxIcon.Warning) == DialogResult.Cancel) {
								// Setting this flag lets OnAfterInstall tell a user cancel apart
								// from other failures and rethrow it rather than asking to
								// continue.
								Globals.AddinInstallationCanceled = true;
								throw new ApplicationException("The registration process has been canceled.");
							}
						}
					} while (!appClosed);
				}
				// Registry errors for the current user are swallowed, so a failed write for one
				// host does not stop the loop or the machine-wide write.
				try {
					regKey = Registry.CurrentUser.CreateSubKey(GetRegKey((OBDELIXOfficeHostApp)app, progID));
					if (null != regKey) {
						regKey.SetValue("FriendlyName", (AddinName != string.Empty) ? AddinName : this.GetType().Name);
						regKey.SetValue("Description", Description);
						regKey.SetValue("CommandLineSafe", 0);
						// OBDELIXStartMode is written only under the current user; the machine-wide
						// key below omits it.
						regKey.SetValue("OBDELIXStartMode", Consts.obdelixStartModeNames[0]);
						regKey.SetValue("LoadBehavior", (int)LoadBehavior);
						regKey.Close();
					}
				} catch {
					if (null != regKey)
						regKey.Close();
				}
				// The machine-wide key is tried on its own, so its failure (for example from
				// missing rights) leaves the current-user key in place.
				if (RegisterForAllUsers) {
					try {
						regKey = Registry.LocalMachine.CreateSubKey(GetRegKey((OBDELIXOfficeHostApp)app, progID));
						if (null != regKey) {
							regKey.SetValue("FriendlyName", (AddinName != string.Empty) ? AddinName : this.GetType().Name);
							regKey.SetValue("Description", Description);
							regKey.SetValue("CommandLineSafe", 0);
							regKey.SetValue("LoadBehavior", (int)LoadBehavior);
							regKey.Close();
						}
					} catch {
						if (null != regKey)
							regKey.Close();
					}
				}
			}
		}
	}

	/// <summary>
	/// Static registration entry point taking the add-in type; it first repairs the CLSID's server
	/// path and then, outside DEVENV, creates a module instance to write the host keys.
	/// </summary>
	public static void OBDELIXRegister(Type t) {
		string progID = string.Empty;
		RegistryKey clsidKey = null;
		RegistryKey serverKey = null;
		string serverPath;
		try {
			// The "B" format adds the braces the CLSID key name needs, as in CLSID\{…}.
			clsidKey = Registry.ClassesRoot.OpenSubKey("CLSID\\" + t.GUID.ToString("B"), false);
			if (null != clsidKey) {
				serverKey = clsidKey.OpenSubKey("InprocServer32", true);
				if (null != serverKey) {
					serverPath = (string)serverKey.GetValue("", string.Empty);
					// Only a bare "mscoree.dll" value is replaced by its full path in the system
					// folder; a value that already holds a path is left alone, and the comparison
					// ignores case.
					if (string.Compare(serverPath, "mscoree.dll", true, new CultureInfo("en-US")) == 0)
						serverKey.SetValue("", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), "mscoree.dll"));
					serverKey.Close();
					serverKey = null;
				}
				clsidKey.Close();
			}
		} catch {
			if (null != serverKey)
				serverKey.Close();
			if (null != clsidKey)
				clsidKey.Close();
		}
		if (Globals.IndexOfOBDELIXString(Process.GetCurrentProcess().ProcessName, "DEVENV") == -1) {
			// If the type has more than one matching attribute the last one wins; with no
			// ProgIdAttribute nothing is registered.
			foreach (Attribute attr in t.GetCustomAttributes(false)) {
				if (Globals.CompareOBDELIXStrings(attr.GetType().FullName, "System.Runtime.InteropServices.ProgIdAttribute"))
					progID = (attr as ProgIdAttribute).Value;
			}
			if (progID != string.Empty) {
				OBDELIXAddinModule module = null;
				try {
					// A non-empty ShimProgID takes the place of the type's ProgID as the name of
					// the host keys, and the module is disposed in the finally block even when
					// AddinRegister throws because of a cancel.
					module = Activator.CreateInstance(t) as OBDELIXAddinModule;
					if (module.ShimProgID == string.Empty)
						module.AddinRegister(progID, t, false);
					else
						module.AddinRegister(module.ShimProgID, t, false);
				} finally {
					if (null != module)
						module.Dispose();
				}
			}
		}
	}

	/// <summary>
	/// Deletes the add-in's host keys for every installed host, whatever SupportedApps holds, so
	/// keys left from an earlier, wider host set are removed as well.
	/// </summary>
	internal void AddinUnregister(string progID) {
		RegistryKey regKey = null;
		for (int app = 1; app <= 512; app *= 2) {
			if (IsHostAppInstalled((OBDELIXOfficeHostApp)app)) {
				try {
					// The read-only open checks that the progID key exists; only then is the
					// parent key opened writable and the tree deleted, which keeps
					// DeleteSubKeyTree from being called on a missing key.
					regKey = Registry.CurrentUser.OpenSubKey(GetRegKey((OBDELIXOfficeHostApp)app, progID), false);
					if (null != regKey) {
						regKey.Close();
						regKey = Registry.CurrentUser.OpenSubKey(GetRegKey((OBDELIXOfficeHostApp)app, ""), true);
						if (null != regKey) {
							regKey.DeleteSubKeyTree(progID);
							regKey.Close();
						}
					}
				} catch {
					if (null != regKey)
						regKey.Close();
				}
				if (RegisterForAllUsers) {
					// Resetting the variable keeps the catch below from closing the current-user
					// key a second time.
					regKey = null;
					try {
						regKey = Registry.LocalMachine.OpenSubKey(GetRegKey((OBDELIXOfficeHostApp)app, progID), false);
						if (null != regKey) {
							regKey.Close();
							regKey = Registry.LocalMachine.OpenSubKey(GetRegKey((OBDELIXOfficeHostApp)app, ""), true);
							if (null != regKey) {
								regKey.DeleteSubKeyTree(progID);
								regKey.Close();
							}
						}
					} catch {
						if (null != regKey)
							regKey.Close();
					}
				}
			}
		}
	}

	public static void OBDELIXUnregister(Type t) {
		// Uninstall does nothing inside DEVENV, matching OBDELIXRegister.
		if (Globals.IndexOfOBDELIXString(Process.GetCurrentProcess().ProcessName, "DEVENV") == -1) {
			string progID = string.Empty;
			foreach (Attribute attr in t.GetCustomAttributes(false)) {
				if (Globals.CompareOBDELIXStrings(attr.GetType().FullName, "System.Runtime.InteropServices.ProgIdAttribute"))
					progID = (attr as ProgIdAttribute).Value;
			}
			if (progID != string.Empty) {
				OBDELIXAddinModule module = null;
				try {
					module = Activator.CreateInstance(t) as OBDELIXAddinModule;
					// UninstallControls runs before the host keys are removed, while the module
					// still has its registration.
					module.UninstallControls();
					if (module.ShimProgID == string.Empty)
						module.AddinUnregister(progID);
					else
						module.AddinUnregister(module.ShimProgID);
				} finally {
					if (null != module)
						module.Dispose();
				}
			}
		}
	}

	/// <summary>
	/// For each type registered from the assembly, replaces a bare InprocServer32 value with the
	/// full system path of mscoree.dll, but only where the CLSID's ProgID key still matches the
	/// type's own ProgID.
	/// </summary>
	private void SetFullPathForMscoree(Assembly assembly, RegistrationServices regService) {
		Guid typeGuid = Guid.Empty;
		string progID, registeredProgID;
		RegistryKey regKey = null;
		Type[] types = regService.GetRegistrableTypesInAssembly(assembly);
		foreach (Type type in types) {
			try {
				typeGuid = type.GUID;
				progID = regService.GetProgIdForType(type);
				if ((typeGuid != Guid.Empty) && (progID != string.Empty)) {
					// Guid.ToString() gives the form without braces, so the braces are added by
					// hand to build the key name.
					regKey = Registry.ClassesRoot.OpenSubKey("CLSID\\{" + typeGuid.ToString() + "}\\ProgID", false);
					if (null != regKey) {
						registeredProgID = (string)regKey.GetValue("", string.Empty);
						regKey.Close();
						// The ProgID check leaves untouched any CLSID key that now belongs to
						// another registration.
						if (Globals.CompareOBDELIXStrings(registeredProgID, progID)) {
							regKey = Registry.ClassesRoot.OpenSubKey("CLSID\\{" + typeGuid.ToString() + "}\\InprocServer32", true);
							if (null != regKey) {
								regKey.SetValue("", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), "mscoree.dll"));
								regKey.Close();
							}
						}
					}
				}
			} catch {
				// Failures are handled per type, so one bad type does not stop the remaining ones.
				if (null != regKey)
					regKey.Close();
			}
		}
	}
	#endregion

	#region installer
	/// <summary>
	/// After install, registers the shared library (when it is not already in the GACInstall
	/// cache), adds it to that cache with the add-in path as reference, then registers the add-in
	/// assembly and records it; each failure asks the user whether to go on.
	/// </summary>
	protected override void OnAfterInstall(IDictionary savedState) {
		// The "Addin" installer parameter holds the add-in assembly path; ObroVik.MSO.dll is
		// expected in the same folder.
		string addinPath = this.Context.Parameters["Addin"];
		// A missing or empty Addin parameter skips all registration and only runs the base
		// handler.
		if ((null != addinPath) && (addinPath != string.Empty)) {
			string addinFolder = Path.GetDirectoryName(addinPath);
			RegistrationServices regServices = new RegistrationServices();
			Assembly libAssembly = Assembly.LoadFrom(Path.Combine(addinFolder, "ObroVik.MSO.dll"));
			if (!GACInstall.IsInstalled(libAssembly.FullName)) {
				try {
					regServices.RegisterAssembly(libAssembly, AssemblyRegistrationFlags.None);
					// The path fix has to follow RegisterAssembly, which writes the InprocServer32
					// values it then rewrites.
					SetFullPathForMscoree(libAssembly, regServices);
					TypelibExporter exporter = new TypelibExporter();
					UCOMITypeLib typeLib = exporter.ExportAssembly(libAssembly);
					// The exported type library is registered from the folder of its TLB file.
					if (null != typeLib)
						Win32.RegisterTypeLib(typeLib, exporter.TLBName, Path.GetDirectoryName(exporter.TLBName));
				} catch (Exception ex) {
					DoErrorQuestion(ex.Message, ex.Source, 1);
				}
			}
			try {
				GACInstall.AddAssemblyToCache(Path.Combine(addinFolder, "ObroVik.MSO.dll"), addinPath);
			} catch (Exception ex) {
				DoErrorQuestion(ex.Message, ex.Source, 2);
			}
			try {
				Assembly addinAssembly = Assembly.LoadFrom(addinPath);
				// SetCodeBase stores the add-in's file location in the registration; a false
				// result means the assembly had no registrable types and is reported with code 3.
				if (regServices.RegisterAssembly(addinAssembly, AssemblyRegistrationFlags.SetCodeBase)) {
					SetFullPathForMscoree(addinAssembly, regServices);
					try {
						// This key, named from the library's and add-in's full names, records the
						// add-in as a user of the library; RemoveLibrary deletes it and drops the
						// library key once no add-ins remain.
						RegistryKey regKey = Registry.LocalMachine.CreateSubKey("Software\\Pelnonia\\InstalledProducts\\" + libAssembly.FullName + "\\" + addinAssembly.FullName);
						if (null != regKey)
							regKey.Close();
					} catch {}
				} else
					DoErrorQuestion("The assembly " + addinAssembly.FullName + " contains no eligible types.", "ObroVik .NET", 3);
			} catch (Exception ex) {
				// A cancel from AddinRegister fails the install outright instead of offering to
				// continue.
				if (Globals.AddinInstallationCanceled)
					throw new ApplicationException("The registration process has been canceled.");
				DoErrorQuestion(ex.Message, ex.Source, 4);
			}
		}
		base.OnAfterInstall(savedState);
	}

	/// <summary>
	/// Shows the error with its code, for example "… The error code is 2.", and throws when the
	/// user picks No, which fails the installer step; Yes returns and installation continues.
	/// </summary>
	private void DoErrorQuestion(string message, string source, int code) {
		if (MessageBox.Show(message + " The error code is " + code.ToString() + ".\r\nClick 'Yes' to continue.", source,
			MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.No)
			throw new Exception(message);
	}

	/// <summary>
	/// Undoes OnAfterInstall: removes the add-in's InstalledProducts entry, unregisters the add-in,
	/// and removes or keeps the shared library by its GACInstall reference count.
	/// </summary>
	private void RemoveLibrary(string addinPath, string progIds) {
		bool noProductsLeft = false;
		if ((null != addinPath) && (addinPath != string.Empty)) {
			RegistryKey regKey = null;
			Assembly addinAssembly = Assembly.LoadFrom(addinPath);
			Assembly libAssembly = Assembly.LoadFrom(Path.Combine(Path.GetDirectoryName(addinPath), "ObroVik.MSO.dll"));
			try {
				try {
					// Deletes this add-in's entry under the library key; DeleteSubKey throws if
					// the entry is missing, which the outer catch swallows.
					regKey = Registry.LocalMachine.OpenSubKey("Software\\Pelnonia\\InstalledProducts\\" + libAssembly.FullName, true);
					if (null != regKey)
						regKey.DeleteSubKey(addinAssembly.FullName);
				} finally {
					if (null != regKey)
						regKey.Close();
				}
				regKey = null;
				try {
					regKey = Registry.LocalMachine.OpenSubKey("Software\\Pelnonia\\InstalledProducts\\" + libAssembly.FullName, false);
					// An empty library key means no other add-in still records use of this
					// library.
					if ((null != regKey) && (regKey.GetSubKeyNames().Length == 0))
						noProductsLeft = true;
				} finally {
					if (null != regKey)
						regKey.Close();
				}
				regKey = null;
				if (noProductsLeft) {
					try {
						regKey = Registry.LocalMachine.OpenSubKey("Software\\Pelnonia\\InstalledProducts", true);
						if (null != regKey)
							regKey.DeleteSubKey(libAssembly.FullName, false);
					} finally {
						if (null != regKey)
							regKey.Close();
					}
				}
			} catch {}
			RegistrationServices regServices = new RegistrationServices();
			try {
				regServices.UnregisterAssembly(addinAssembly);
			} catch {}
			// A failed lookup leaves the count at 0.
			int refCount = 0;
			try {
				refCount = GACInstall.GetReferenceCount(libAssembly.FullName);
			} catch {}
			// The library is unregistered only when this add-in holds the last reference or the
			// count is unknown: a count of 1 gives 0 and passes, a count of 2 gives 1 and keeps
			// the library registered for the other user.
			if (refCount - 1 <= 0) {
				try {
					Guid typeLibID = Marshal.GetTypeLibGuidForAssembly(libAssembly);
					try {
						// The type library is unregistered by its GUID and the library's major and
						// minor version numbers.
						Win32.UnRegisterTypeLib(ref typeLibID, (ushort)libAssembly.GetName().Version.Major, (ushort)libAssembly.GetName().Version.Minor, 0,
							System.Runtime.InteropServices.SYSKIND.SYS_WIN32);
					} catch {}
					string libFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles);
					libFolder = Path.Combine(libFolder, "Pelnonia\\ObroVik.NET\\" + libAssembly.FullName);
					if (Directory.Exists(libFolder))
						Directory.Delete(libFolder, true);
					regServices.UnregisterAssembly(libAssembly);
				} catch {}
			}
			// With a count of 0 nothing is removed from the cache; otherwise only this add-in's
			// reference, keyed by addinPath, is removed.
			if (refCount > 0) {
				try {
					GACInstall.RemoveAssemblyFromCache(libAssembly.FullName, addinPath);
				} catch {}
			}
		}
	}

	/// <summary>
	/// Cleanup errors are swallowed so that uninstall continues and the base handler still runs.
	/// </summary>
	protected override void OnBeforeUninstall(IDictionary savedState) {
		try {
			RemoveLibrary(this.Context.Parameters["Addin"], this.Context.Parameters["ProgId"]);
		} catch {}
		base.OnBeforeUninstall(savedState);
	}

	/// <summary>
	/// Uses the same cleanup as uninstall, so a failed install removes whatever it had registered.
	/// </summary>
	protected override void OnBeforeRollback(IDictionary savedState) {
		try {
			RemoveLibrary(this.Context.Parameters["Addin"], this.Context.Parameters["ProgId"]);
		} catch {}
		base.OnBeforeRollback(savedState);
	}
	#endregion

#region SinkHelper classes

#region WordApplicationEvents_SinkHelper
	/// <summary>
	/// This class exposes the COM object Application Events to .NET event subscribers.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
  public class WordApplicationEvents_SinkHelper : IWordApplicationEvents2, IDisposable
  {
		#region fields
		/// <summary>
		/// Connection point found for the event interface; RemoveConnection releases and clears it.
		/// </summary>
		UCOMIConnectionPoint m_oConnectionPoint;
    /// <summary>
    /// Cookie returned by Advise and needed by Unadvise; 0 means not connected, and ConnectTo
    /// refuses to connect again while it is non-zero.
    /// </summary>
    int m_Cookie;
		OBDELIXAddinModule owner;
    private bool disposed = false;
    /// <summary>
    /// Optional subscriber; when null, events are still received and their COM arguments still
    /// released.
    /// </summary>
    OBDELIXWordAppEvents events = null;
		#endregion

		#region ctor
    public WordApplicationEvents_SinkHelper(OBDELIXAddinModule owner)
    {
			m_oConnectionPoint = null;
			m_Cookie = 0;
			this.owner = owner;
    }
		#endregion

		#region dtor
		/// <summary>
		/// The finalizer runs Dispose, which unadvises the sink before the connection point is
		/// released.
		/// </summary>
		~WordApplicationEvents_SinkHelper()	{
			Dispose();
    }

		/// <summary>
		/// Executes the necessary cleanup when the ObroVik module is disposed by the garbage collector.
		/// </summary>
    public void Dispose()   {
      // The disposed flag makes repeated calls, including the one from the finalizer, do nothing;
      // owner is cleared before the connection is removed.
      if (!disposed)       {
        disposed = true;
				owner = null;
				RemoveConnection();
				// RemoveConnection clears the field after releasing it, so a sink that was still
				// connected is not released twice.
				if (null != m_oConnectionPoint) {
					Globals.ReleaseComObject(m_oConnectionPoint);
				}
      }

      GC.SuppressFinalize(this);
    }
		#endregion

		#region properties
		internal OBDELIXAddinModule Owner
		{
			get
			{
				return owner;
			}
		}
		#endregion

		#region methods

		#region connecting event handlers
		/// <summary>
		/// Finds the connection point on the host object and advises this sink; it returns false if
		/// already connected, if the object is not a connection point container (the cast throws
		/// and is caught), or if Advise yields no cookie.
		/// </summary>
		internal bool ConnectTo(object app, object events)
		{
			if (m_Cookie != 0)
				return false;
			// An events object of another type is ignored and any earlier subscriber stays in
			// place.
			if (events is OBDELIXWordAppEvents)
				this.events = events as OBDELIXWordAppEvents;
			try
			{
				Guid oIID_IAppEvents = new Guid("{" + "000209FE-0000-0000-C000-000000000046" + "}");
				UCOMIConnectionPointContainer oConnectionPointContainer = (UCOMIConnectionPointContainer)app;
				oConnectionPointContainer.FindConnectionPoint(ref oIID_IAppEvents, out m_oConnectionPoint);
				if (null != m_oConnectionPoint) {
					m_oConnectionPoint.Advise(this, out m_Cookie);
				}
				oConnectionPointContainer = null;
			}
			catch	{
				return false;
			}
			// DoStartup is raised here, right after a successful connect, and only when a
			// subscriber is set.
			if ((0 < m_Cookie) && (null != this.events))
				this.events.DoStartup();
			return (0 < m_Cookie);
		}

		/// <summary>
		/// Unadvise errors are ignored so the connection point is always released and the cookie
		/// reset, which lets ConnectTo connect again.
		/// </summary>
		internal void RemoveConnection() {
			if (0 != m_Cookie) {
				if (null != m_oConnectionPoint) {
					try {
						m_oConnectionPoint.Unadvise(m_Cookie);
					} catch {}
					Globals.ReleaseComObject(m_oConnectionPoint);
					m_oConnectionPoint = null;
					m_Cookie = 0;
				}
			}
		}
		#endregion

		#region firing application events
    /// <summary>
    /// Each handler forwards to the subscriber, passing cancel by reference so the subscriber can
    /// cancel the action, then releases the COM argument.
    /// </summary>
    void IWordApplicationEvents2.DocumentBeforeClose(object doc, ref bool cancel)
    {
			if (null != events)
				events.DoDocumentBeforeClose(doc, ref cancel);
			Globals.ReleaseComObject(doc);
    }

    void IWordApplicationEvents2.DocumentBeforePrint(object doc, ref bool cancel)
    {
			if (null != events)
				events.DoDocumentBeforePrint(doc, ref cancel);
			Globals.ReleaseComObject(doc);
		}

    void IWordApplicationEvents2.DocumentBeforeSave(object doc, ref bool saveAsUI, ref bool cancel)
    {
			if (null != events)
				events.DoDocumentBeforeSave(doc, ref saveAsUI, ref cancel);
			Globals.ReleaseComObject(doc);
		}

    void IWordApplicationEvents2.DocumentChange()
    {
			if (null != events)
				events.DoDocumentChange();
		}

		/// <summary>
		/// Internal entry point that the DocumentOpen handler also uses; doc is released on return,
		/// so callers must not use it afterwards.
		/// </summary>
		internal void DoDocumentOpen(object doc) {
			if (null != events)
				events.DoDocumentOpen(doc);
			Globals.ReleaseComObject(doc);
		}

    void IWordApplicationEvents2.DocumentOpen(object doc) {
			DoDocumentOpen(doc);
		}

		internal void DoNewDocument(object doc)	{
			if (null != events)
				events.DoNewDocument(doc);
			Globals.ReleaseComObject(doc);
		}

    void IWordApplicationEvents2.NewDocument(object doc) {
			DoNewDocument(doc);
		}

    void IWordApplicationEvents2.Quit()
    {
			if (null != events)
				events.DoQuit();
		}

    void IWordApplicationEvents2.Startup()
    {
			if (null != events)
				events.DoStartup();
		}

    /// <summary>
    /// On activation, reloads the command bars for the window's document (or, with no document, for
    /// the host application) and reconnects the module's command bars and built-in controls before
    /// forwarding the event.
    /// </summary>
    void IWordApplicationEvents2.WindowActivate(object doc, object wn)
    {
			try {
				if (null != doc) {
					try {
						owner.CommandBarsObj = doc.GetType().InvokeMember("CommandBars",
							BindingFlags.GetProperty, null, doc, null) as Microsoft.Office.Core._CommandBars;
					}	catch {}
				} else {
					try {
						owner.CommandBarsObj = owner.HostApplication.GetType().InvokeMember("CommandBars", 
							BindingFlags.GetProperty, null, owner.HostApplication, null) as Microsoft.Office.Core._CommandBars;
					} catch {}
				}
				if (null != owner.GetContainer()) {
					OBDELIXCommandBar oCB = null;
					// Explorer and inspector command bars are skipped; a bar is handled only when
					// its SupportedApps includes the host type, for example 6 & 2 = 2 is handled
					// while 6 & 8 = 0 is skipped.
					foreach (IComponent component in owner.GetCommandBarByNameList().GetValueList()) {
						if (!(component is OBDELIXOlExplorerCommandBar) && !(component is OBDELIXOlInspectorCommandBar)) {
							if (component is OBDELIXCommandBar) {
								oCB = (component as OBDELIXCommandBar);
								oCB.AddinModule = owner;
								if ((oCB.SupportedApps & owner.HostType) == owner.HostType) {
									oCB.CommandBarObj = owner.FindCommandBarObj(oCB.CommandBarName);
									// A bar not yet connected is added; one already connected only
									// has its controls reconnected to the freshly found bar
									// object.
									if (!oCB._IsConnected)
										owner.InternalAddCmdBar(oCB, true);
									else
										oCB.ReconnectControls();
								}
							}
						}
					}
					foreach (IComponent component in owner.GetBuiltInControlTagList().GetValueList()) {
						if (component is OBDELIXBuiltInControl) {
							owner.InternalAddBuiltInControl(component as OBDELIXBuiltInControl);
						}
					}
				}
			} finally {
				// CommandBarsObj is cleared in finally so no command bars reference is kept after
				// the event, even if the reconnection throws.
				owner.CommandBarsObj = null;
			}
			if (null != events)
				events.DoWindowActivate(doc, wn);
			Globals.ReleaseComObject(doc);
			Globals.ReleaseComObject(wn);
		}

    void IWordApplicationEvents2.WindowBeforeDoubleClick(object sel, ref bool cancel)
    {
			if (null != events)
				events.DoWindowBeforeDoubleClick(sel, ref cancel);
			Globals.ReleaseComObject(sel);
		}

    void IWordApplicationEvents2.WindowBeforeRightClick(object sel, ref bool cancel)
    {
			if (null != events)
				events.DoWindowBeforeRightClick(sel, ref cancel);
			Globals.ReleaseComObject(sel);
		}

    void IWordApplicationEvents2.WindowDeactivate(object doc, object wn)
    {
			if (null != events)
				events.DoWindowDeactivate(doc, wn);
			Globals.ReleaseComObject(doc);
			Globals.ReleaseComObject(wn);
    }

    void IWordApplicationEvents2.WindowSelectionChange(object sel)
    {
			if (null != events)
				events.DoWindowSelectionChange(sel);
			Globals.ReleaseComObject(sel);
    }
		#endregion

		#endregion
	
	} //WordApplicationEvents_SinkHelper
#endregion

#region CommandBarsEvents_SinkHelper
	/// <summary>
	/// This class exposes the COM CommandBars Events to .NET event subscribers.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public class CommandBarsEvents_SinkHelper : ICommandBarsEvents, IDisposable
	{
		#region fields
		/// <summary>
		/// Same connection pattern as the application sink, but ConnectTo uses a safe cast and
		/// raises no startup event.
		/// </summary>
		UCOMIConnectionPoint m_oConnectionPoint;
		int m_Cookie;
		OBDELIXAddinModule owner;
		private bool disposed = false;
		OBDELIXOutlookAppEvents events = null;
		#endregion

		#region ctor
		public CommandBarsEvents_SinkHelper(OBDELIXAddinModule owner)
		{
			m_oConnectionPoint = null;
			m_Cookie = 0;
			this.owner = owner;
		}

		~CommandBarsEvents_SinkHelper()
		{
			Dispose();
		}
		#endregion

		#region public methods
		/// <summary>
		/// Executes the necessary cleanup when the ObroVik module is disposed by the garbage collector.
		/// </summary>
		public void Dispose()
		{
			if (!disposed) {
				disposed = true;
				owner = null;
				RemoveConnection();
				if (null != m_oConnectionPoint) {
					Globals.ReleaseComObject(m_oConnectionPoint);
				}
			}

			GC.SuppressFinalize(this);
		}
		#endregion

		#region public properties
		/// <summary>
		/// True once Advise has returned a cookie and until RemoveConnection resets it.
		/// </summary>
		public bool IsConnected
		{
			get	{
				return m_Cookie > 0;
			}
		}
		#endregion

		#region methods

		#region connecting event handlers
		/// <summary>
		/// A null commandBars object or one that is not a connection point container returns false
		/// without any exception.
		/// </summary>
		internal bool ConnectTo(object commandBars, object events) {
			if (m_Cookie != 0)
				return false;
			if (events is OBDELIXOutlookAppEvents)
				this.events = events as OBDELIXOutlookAppEvents;
			try
			{
				if (null != commandBars) {
					Guid oIID_IAppEvents = new Guid("{" + "000C0352-0000-0000-C000-000000000046" + "}");
					UCOMIConnectionPointContainer oConnectionPointContainer = commandBars as UCOMIConnectionPointContainer;
					if (null != oConnectionPointContainer) {
						oConnectionPointContainer.FindConnectionPoint(ref oIID_IAppEvents, out m_oConnectionPoint);
						if (null != m_oConnectionPoint) {
							m_oConnectionPoint.Advise(this, out m_Cookie);
						}
						oConnectionPointContainer = null;
					}
				}
			}
			catch	{
				return false;
			}
			return m_Cookie > 0;
		}

		internal void RemoveConnection() {
			if (0 != m_Cookie) {
				if (null != m_oConnectionPoint) {
					try {
						m_oConnectionPoint.Unadvise(m_Cookie);
					}
					catch {}
					Globals.ReleaseComObject(m_oConnectionPoint);
					m_oConnectionPoint = null;
					m_Cookie = 0;
				}
			}
		}
		#endregion

		#region firing application events

    /// <summary>
    /// Forwards command bar updates to the subscriber, which is set only when it is an
    /// OBDELIXOutlookAppEvents object.
    /// </summary>
    void ICommandBarsEvents.OnUpdate()
    {
			if (null != events)
				events.DoCommandBarsUpdate();
    }

		#endregion

		#endregion

	} //CommandBarsEvents_SinkHelper

#endregion

#region OlApplicationEvents_SinkHelper
	/// <summary>
	/// This class exposes the COM OutlookApp Events to .NET event subscribers.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public class OlApplicationEvents_SinkHelper : IOutlookApplicationEvents, IDisposable
	{
		#region fields
		UCOMIConnectionPoint m_oConnectionPoint;
		int m_Cookie;
		OBDELIXAddinModule owner;
		private bool disposed = false;
		OBDELIXOutlookAppEvents events = null;
		#endregion

		#region ctor
		public OlApplicationEvents_SinkHelper(OBDELIXAddinModule owner)	{
			m_oConnectionPoint = null;
			m_Cookie = 0;
			this.owner = owner;
		}
		#endregion

		#region dtor
		~OlApplicationEvents_SinkHelper()
		{
			Dispose();
		}

		/// <summary>
		/// Executes the necessary cleanup when the ObroVik module is disposed by the garbage collector.
		/// </summary>
		public void Dispose()
		{
			if (!disposed) {
				disposed = true;
				owner = null;
				RemoveConnection();
				if (null != m_oConnectionPoint) {
					Globals.ReleaseComObject(m_oConnectionPoint);
				}
			}
			GC.SuppressFinalize(this);
		}
		#endregion

		#region connecting event handlers
		internal bool ConnectTo(object app, object events) {
			if (m_Cookie != 0)
				return false;
			if (events is OBDELIXOutlookAppEvents)
				this.events = events as OBDELIXOutlookAppEvents;
			try
			{
				// The IID selects the application event interface on the host object; the rest
				// follows the same pattern as the other sinks.
				Guid oIID_IAppEvents = new Guid("{" + "0006304E-0000-0000-C000-000000000046" + "}");
				UCOMIConnectionPointContainer oConnectionPointContainer = (UCOMIConnectionPointContainer)app;
				oConnectionPointContainer.FindConnectionPoint(ref oIID_IAppEvents, out m_oConnectionPoint);
				if (null != m_oConnectionPoint) {
					m_oConnectionPoint.Advise(this, out m_Cookie);
				}
				oConnectionPointContainer = null;
			}
			catch	{
				return false;
			}
			// As with the other application sink, startup reaches the subscriber here rather than
			// through the Startup handler, which is empty.
			if ((0 < m_Cookie) && (null != this.events))
				this.events.DoStartup();
			return (0 < m_Cookie);
		}

		internal void RemoveConnection() {
			if (0 != m_Cookie) {
				if (null != m_oConnectionPoint) {
					try {
						m_oConnectionPoint.Unadvise(m_Cookie);
					}
					catch {}
					Globals.ReleaseComObject(m_oConnectionPoint);
					m_oConnectionPoint = null;
					m_Cookie = 0;
				}
			}
		}
		#endregion

		#region firing application events

    void IOutlookApplicationEvents.ItemSend(object item, ref bool cancel)
    {
			if (null != events)
				events.DoItemSend(item, ref cancel);
			Globals.ReleaseComObject(item);
		}

    void IOutlookApplicationEvents.NewMail()
    {
			if (null != events)
				events.DoNewMail();
    }

    void IOutlookApplicationEvents.Reminder(object item)
    {
			if (null != events)
				events.DoReminder(item);
			Globals.ReleaseComObject(item);
    }

    /// <summary>
    /// When the module names a property page ProgID, adds that page through a late-bound Add call,
    /// titled with PageTitle or "New Page" when it is empty; errors go to owner.DoError and do not
    /// stop the subscriber from being told.
    /// </summary>
    void IOutlookApplicationEvents.OptionsPagesAdd(object pages) {
			// A null pages object is not forwarded to the subscriber at all.
			if (null != pages) {
				if (string.Empty != owner.PageProgID) {
					try {
						string strPageTitle = "New Page"; 
						if (string.Empty != owner.PageTitle)
							strPageTitle = owner.PageTitle;
						pages.GetType().InvokeMember("Add", BindingFlags.InvokeMethod, null, pages, new object[] {owner.PageProgID, strPageTitle});
					} catch(Exception ex) {
						owner.DoError(ex);
					}
				}
				if (null != events)
					events.DoOptionPagesAdd(pages);
				Globals.ReleaseComObject(pages);
			}
    }

    void IOutlookApplicationEvents.Startup()
    {
    }

    void IOutlookApplicationEvents.Quit()
    {
			if (null != events)
				events.DoQuit();
    }
		#endregion

	} //OlApplicationEvents_SinkHelper
#endregion

#region OlExplorersEvents_SinkHelper
	/// <summary>
	/// This class exposes the COM Outlook.Explorers Events to .NET event subscribers.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public partial class OlExplorersEvents_SinkHelper : IExplorersEvents, IDisposable {
		#region fields
		UCOMIConnectionPoint m_oConnectionPoint;
		int m_Cookie;
		OBDELIXAddinModule owner;
		/// <summary>
		/// List created in the constructor and exposed through ExplorerList.
		/// </summary>
		ArrayList explorerList;
		private bool disposed = false;
		/// <summary>
		/// Explorers object held by the sink; Dispose releases it after removing the connection.
		/// </summary>
		private object _explorers = null;
		OBDELIXOutlookAppEvents events = null;
		#endregion

		#region ctor
		public OlExplorersEvents_SinkHelper(OBDELIXAddinModule owner) {
			m_oConnectionPoint = null;
			m_Cookie = 0;
			this.owner = owner;
			explorerList = new ArrayList();
		}
		#endregion

		#region dtor

		~OlExplorersEvents_SinkHelper() {
			Dispose();
		}

		/// <summary>
		/// Executes the necessary cleanup when the ObroVik module is disposed by the garbage collector.
		/// </summary>
		public void Dispose() {
			// Releases the explorers object as well as the connection point, under the same
			// once-only guard as the other sinks.
			if (!disposed) {
				disposed = true;
				owner = null;
				RemoveConnection();
				if (null != _explorers) {
					Globals.ReleaseComObject(_explorers);
				}
				if (null != m_oConnectionPoint) {
					Globals.ReleaseComObject(m_oConnectionPoint);
				}
			}
			GC.SuppressFinalize(this);
		}
		#endregion

		#region properties
		internal OBDELIXAddinModule Owner {
			get {
				return owner;
			}
		}

		internal ArrayList ExplorerList {
			get {
				return explorerList;
			}
		}
		#endregion

	} //OlExplorersEvents_SinkHelper
#endregion

#endregion

} //OBDELIXAddinModule

} //ObroVik.MSO
