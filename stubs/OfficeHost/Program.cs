// Stand-in for an Office host program (Outlook, Word, Excel, ...): marks the host installed in the
// registry, registers a COM add-in assembly (as regasm would, then its [ComRegisterFunction]),
// loads the add-ins listed under the host's AddIns key and connects them through
// IDTExtensibility2, then lets a user or a script drive the host with commands on standard input
// (or from a file), one a line. Usage:
//   mono OfficeHost.exe <Host> <addin.dll> [script]
// Commands (Outlook): new mail to=a@x;b@y cc=... bcc=... subject=... body=... attach=path[;path]
//   windows | activate <n> | close <n> [save] | explorer [folder] | folder <name> | view <name>
//   send [n] | options | folderprops <folder>
// Commands (other hosts): event <Name> [arg ...] (raises an application event; prints the ref
//   arguments that come back) | database [path] (Access: opens, or without a path closes, the
//   database) | object <name> <AcObjectType> [state] (Access: the current object)
// Commands (every host): show | click <tag> | pick <tag> <index|text> | type <tag> <text>
//   dialog [button or check box text | close] | quit
// Word and Excel start with the documents (workbooks) named in OFFICEHOST_OPEN (files, ';'
// between them; their text is the content), else with a blank Document1 (Book1).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Extensibility;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Win32;
using OfficeHost.Outlook;
using Application = System.Windows.Forms.Application;

namespace OfficeHost
{
	/// <summary>
	/// Drives one Office host from a stream of command lines. HostInfo matches the host argument by
	/// key, by name, or by key without "MS " to get its ProgID, AddIns registry path and events
	/// IID. Runner then registers the add-in assembly and builds either the Outlook application or
	/// a HostApplicationImpl as the object handed to OnConnection. It connects the add-ins listed
	/// for startup. A background thread queues input lines under a lock, and a 20 ms WinForms timer
	/// on the UI thread runs one per tick; each running command raises depth and starts a timer of
	/// its own, so later commands can answer a modal dialog it opens. A quit only sets a flag and
	/// closes forms, and the add-ins are shut down once depth is back to zero.
	/// </summary>
	internal class HostInfo
	{
		public string Key, ProgID, Name, EventsIID;
		public bool OfficeKey = true;

		public static readonly HostInfo[] All = {
			new HostInfo { Key = "Outlook", ProgID = "Outlook.Application", Name = "Microsoft Outlook" },
			new HostInfo { Key = "Excel", ProgID = "Excel.Application", Name = "Microsoft Excel", EventsIID = "00024413-0000-0000-C000-000000000046" },
			new HostInfo { Key = "Word", ProgID = "Word.Application", Name = "Microsoft Word", EventsIID = "000209FE-0000-0000-C000-000000000046" },
			new HostInfo { Key = "PowerPoint", ProgID = "PowerPoint.Application", Name = "Microsoft PowerPoint", EventsIID = "914934C2-5A91-11CF-8700-00AA0060263B" },
			new HostInfo { Key = "Access", ProgID = "Access.Application", Name = "Microsoft Access", EventsIID = "00000000-0000-0000-0000-000000000000" },
			new HostInfo { Key = "MS Project", ProgID = "MSProject.Application", Name = "Microsoft Project", EventsIID = "7B7597D0-0C9F-11D0-8C43-00A0C904DCD4" },
			new HostInfo { Key = "FrontPage", ProgID = "FrontPage.Application", Name = "Microsoft FrontPage", EventsIID = "F5D15700-E9D8-11D1-B0DF-00C04FA30A8B" },
			new HostInfo { Key = "MapPoint", ProgID = "MapPoint.Application", Name = "Microsoft MapPoint", EventsIID = "91848759-5033-4956-8E9C-B840F11C6045", OfficeKey = false },
			new HostInfo { Key = "Visio", ProgID = "Visio.Application", Name = "Microsoft Visio", EventsIID = "000D0B00-0000-0000-C000-000000000046", OfficeKey = false },
			new HostInfo { Key = "Publisher", ProgID = "Publisher.Application", Name = "Microsoft Publisher", EventsIID = "00021240-0000-0000-C000-000000000046" },
		};

		public string AddInsPath
		{
			get { return (OfficeKey ? @"Software\Microsoft\Office\" : @"Software\Microsoft\") + Key + @"\AddIns"; }
		}

		public static HostInfo Find(string name)
		{
			foreach (HostInfo h in All)
				if (string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase) || string.Equals(h.Name, name, StringComparison.OrdinalIgnoreCase)
					|| string.Equals(h.Key.Replace("MS ", ""), name, StringComparison.OrdinalIgnoreCase))
					return h;
			return null;
		}
	}

	internal static class Program
	{
		[STAThread]
		private static int Main(string[] args)
		{
			HostInfo host = args.Length >= 2 ? HostInfo.Find(args[0]) : null;
			if (host == null)
			{
				Console.Error.WriteLine("usage: OfficeHost.exe <Outlook|Word|Excel|PowerPoint|Access|Project|FrontPage|MapPoint|Visio|Publisher> <addin.dll> [script]");
				return 2;
			}
			return new Runner(host, Path.GetFullPath(args[1]), args.Length > 2 ? args[2] : null).Run();
		}
	}

	internal class Runner
	{
		private class AddIn
		{
			public string ProgID;
			public IDTExtensibility2 Module;
		}

		private readonly HostInfo host;
		private readonly string addinPath, script;
		private readonly Queue<string> commands = new Queue<string>();
		private readonly List<AddIn> addins = new List<AddIn>();
		private readonly List<WindowImpl> windowIds = new List<WindowImpl>();
		private ApplicationImpl outlook;
		private HostApplicationImpl other;
		private object app;
		private int depth;
		private bool quitPending, done;

		public Runner(HostInfo host, string addinPath, string script)
		{
			this.host = host;
			this.addinPath = addinPath;
			this.script = script;
		}

		private static void Say(string format, params object[] args)
		{
			Console.Out.WriteLine(format, args);
			Console.Out.Flush();
		}

		public int Run()
		{
			Application.EnableVisualStyles();
			string addinDir = Path.GetDirectoryName(addinPath);
			AppDomain.CurrentDomain.AssemblyResolve += delegate(object s, ResolveEventArgs e)
			{
				string name = new AssemblyName(e.Name).Name;
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
					if (a.GetName().Name == name) return a;
				string file = Path.Combine(addinDir, name + ".dll");
				return File.Exists(file) ? Assembly.LoadFrom(file) : null;
			};

			// An Office install registers its Application class.
			using (RegistryKey k = Registry.ClassesRoot.CreateSubKey(host.ProgID + @"\CLSID"))
				k.SetValue("", StandInClsid(host.ProgID));

			Assembly asm = Assembly.LoadFrom(addinPath);
			Register(asm);

			if (host.Key == "Outlook")
			{
				string store = Environment.GetEnvironmentVariable("OFFICEHOST_STORE");
				if (string.IsNullOrEmpty(store)) store = Path.Combine(Path.GetTempPath(), "OfficeHost-Outlook");
				outlook = new ApplicationImpl(store);
				string user = Environment.GetEnvironmentVariable("OFFICEHOST_USER");
				if (!string.IsNullOrEmpty(user)) outlook.UserAddress = user;
				app = outlook;
				Say("host: {0}, store {1}, user {2}", outlook.Name, store, outlook.UserAddress);
				outlook.Session.GetDefaultFolder(OlDefaultFolders.olFolderInbox).Display();
			}
			else
			{
				app = other = new HostApplicationImpl(host.Name, new Guid(host.EventsIID));
				Say("host: {0}", other.Name);
				if (host.Key == "Word" || host.Key == "Excel")
				{
					string open = Environment.GetEnvironmentVariable("OFFICEHOST_OPEN");
					if (string.IsNullOrEmpty(open)) open = host.Key == "Word" ? "Document1" : "Book1";
					foreach (string f in open.Split(';'))
						Say("host: open {0}", other.Open(Path.GetFileName(f), File.Exists(f) ? File.ReadAllText(f) : "").Name);
				}
			}
			SyncWindows();

			Connect(asm);
			if (outlook != null) outlook.RaiseStartup();

			Thread reader = new Thread(ReadCommands);
			reader.IsBackground = true;
			reader.Start();
			System.Windows.Forms.Timer timer = StartTimer();
			Application.Run(new ApplicationContext());
			timer.Dispose();
			return 0;
		}

		// Mono does not fire a timer again while its Tick runs: each running command gets a timer of
		// its own for the commands that come while it waits in a modal dialog.
		private System.Windows.Forms.Timer StartTimer()
		{
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			timer.Interval = 20;
			timer.Tick += Tick;
			timer.Start();
			return timer;
		}

		/// <summary>
		/// Office registers a fixed CLSID for each host's Application class. This one is instead
		/// the MD5 hash of the ProgID read as a GUID: it is the same for a host on every run, but
		/// it is not Office's own.
		/// </summary>
		private static string StandInClsid(string progId)
		{
			using (MD5 md5 = MD5.Create())
				return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(progId))).ToString("B").ToUpperInvariant();
		}

		// What regasm /codebase does: the class keys of each add-in class, then its [ComRegisterFunction].
		private void Register(Assembly asm)
		{
			foreach (Type t in asm.GetTypes())
			{
				if (!t.IsClass || !t.IsPublic || t.IsAbstract || t.IsGenericType || t.GetConstructor(Type.EmptyTypes) == null) continue;
				// Class keys are written only for COM-visible classes that implement
				// IDTExtensibility2 or carry a ProgIdAttribute, whereas regasm registers every
				// COM-visible public class that has a public parameterless constructor.
				if (!ComVisible(t) || !(typeof(IDTExtensibility2).IsAssignableFrom(t) || t.IsDefined(typeof(ProgIdAttribute), false))) continue;
				string progId = ProgIdOf(t) ?? t.FullName;
				string clsid = t.GUID.ToString("B").ToUpperInvariant();
				using (RegistryKey k = Registry.ClassesRoot.CreateSubKey(progId + @"\CLSID")) k.SetValue("", clsid);
				using (RegistryKey k = Registry.ClassesRoot.CreateSubKey(@"CLSID\" + clsid))
				{
					k.SetValue("", t.FullName);
					using (RegistryKey p = k.CreateSubKey("ProgId")) p.SetValue("", progId);
					using (RegistryKey s = k.CreateSubKey("InprocServer32"))
					{
						s.SetValue("", "mscoree.dll");
						s.SetValue("ThreadingModel", "Both");
						s.SetValue("Class", t.FullName);
						s.SetValue("Assembly", asm.FullName);
						s.SetValue("RuntimeVersion", asm.ImageRuntimeVersion);
						s.SetValue("CodeBase", new Uri(addinPath).AbsoluteUri);
					}
				}
				for (Type b = t; b != null; b = b.BaseType)
				{
					MethodInfo fn = Array.Find(b.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
						m => m.IsDefined(typeof(ComRegisterFunctionAttribute), false));
					if (fn == null) continue;
					Say("host: registering {0} ({1})", t.FullName, progId);
					// A registration function that throws is reported and the next type still gets
					// registered, where regasm would stop with an error.
					try { fn.Invoke(null, new object[] { fn.GetParameters()[0].ParameterType == typeof(string) ? @"HKEY_CLASSES_ROOT\CLSID\" + clsid : (object)t }); }
					catch (TargetInvocationException e) { Say("host: registration of {0} failed: {1}", t.FullName, e.InnerException.Message); }
					break;
				}
			}
		}

		private static bool ComVisible(Type t)
		{
			object[] a = t.GetCustomAttributes(typeof(ComVisibleAttribute), false);
			if (a.Length == 0) a = t.Assembly.GetCustomAttributes(typeof(ComVisibleAttribute), false);
			return a.Length == 0 || ((ComVisibleAttribute)a[0]).Value;
		}

		private static string ProgIdOf(Type t)
		{
			object[] a = t.GetCustomAttributes(typeof(ProgIdAttribute), false);
			return a.Length == 0 ? null : ((ProgIdAttribute)a[0]).Value;
		}

		// The host reads its AddIns keys and connects each add-in that loads at startup.
		private void Connect(Assembly asm)
		{
			List<string> progIds = new List<string>();
			foreach (RegistryKey root in new RegistryKey[] { Registry.CurrentUser, Registry.LocalMachine })
			{
				using (RegistryKey key = root.OpenSubKey(host.AddInsPath))
				{
					if (key == null) continue;
					foreach (string name in key.GetSubKeyNames())
					{
						if (progIds.Contains(name)) continue;
						using (RegistryKey a = key.OpenSubKey(name))
						{
							int lb = Convert.ToInt32(a.GetValue("LoadBehavior", 0));
							if ((lb & 2) == 0) { Say("host: {0}: LoadBehavior {1}, not loaded at startup", name, lb); continue; }
							progIds.Add(name);
						}
					}
				}
			}

			// An Office host creates an add-in from the CLSID its ProgID is registered with. Here
			// the class is looked up by ProgIdAttribute among the given assembly's types instead,
			// and a ProgID that names none of them is matched against the ShimProgID property of
			// an instance of each candidate.
			List<Type> candidates = new List<Type>(Array.FindAll(asm.GetTypes(), t => t.IsClass && !t.IsAbstract
				&& typeof(IDTExtensibility2).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null));
			Dictionary<Type, object> made = new Dictionary<Type, object>();
			Array custom = new object[0];
			foreach (string progId in progIds)
			{
				object module = null;
				string realId = null;
				Type type = candidates.Find(t => string.Equals(ProgIdOf(t), progId, StringComparison.OrdinalIgnoreCase));
				if (type != null) { module = Make(made, type); realId = ProgIdOf(type); }
				else
				{
					// A shim's ProgID: the module whose ShimProgID names it.
					foreach (Type t in candidates)
					{
						object m = Make(made, t);
						PropertyInfo shim = t.GetProperty("ShimProgID");
						string shimId = m == null || shim == null ? null : Convert.ToString(shim.GetValue(m, null));
						if (string.Equals(shimId, progId, StringComparison.OrdinalIgnoreCase)) { module = m; type = t; realId = shimId; break; }
					}
				}
				if (module == null) { Say("host: {0}: no such add-in in {1}", progId, Path.GetFileName(addinPath)); continue; }
				made.Remove(type);
				COMAddInImpl comAddIn = new COMAddInImpl(realId);
				Say("host: OnConnection {0} ({1})", realId, type.FullName);
				try { ((IDTExtensibility2)module).OnConnection(app, ext_ConnectMode.ext_cm_Startup, comAddIn, ref custom); }
				catch (System.Exception e) { Say("host: {0} failed to connect: {1}", progId, e); continue; }
				addins.Add(new AddIn { ProgID = realId, Module = (IDTExtensibility2)module });
			}
			// Instances made only to read ShimProgID are disposed here, whereas Office creates no
			// object for an add-in it does not connect.
			foreach (object unused in made.Values)
				if (unused is IDisposable) ((IDisposable)unused).Dispose();
			foreach (AddIn a in addins) Call(a, "OnAddInsUpdate", () => a.Module.OnAddInsUpdate(ref custom));
			foreach (AddIn a in addins) Call(a, "OnStartupComplete", () => a.Module.OnStartupComplete(ref custom));
		}

		private object Make(Dictionary<Type, object> made, Type t)
		{
			object m;
			if (made.TryGetValue(t, out m)) return m;
			try { m = Activator.CreateInstance(t); }
			catch (TargetInvocationException e) { Say("host: creating {0} failed: {1}", t.FullName, e.InnerException); }
			return made[t] = m;
		}

		private delegate void Step();

		private static void Call(AddIn a, string what, Step step)
		{
			Say("host: {0} {1}", what, a.ProgID);
			try { step(); }
			catch (System.Exception e) { Say("host: {0} of {1} failed: {2}", what, a.ProgID, e); }
		}

		private void Shutdown()
		{
			CloseDialogs();
			if (outlook != null) outlook.Quit();
			else other.Quit();
			Array custom = new object[0];
			foreach (AddIn a in addins) Call(a, "OnBeginShutdown", () => a.Module.OnBeginShutdown(ref custom));
			foreach (AddIn a in addins) Call(a, "OnDisconnection", () => a.Module.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom));
			Say("host: quit");
			done = true;
			Application.ExitThread();
		}

		private void ReadCommands()
		{
			TextReader input = script != null ? new StreamReader(script) : Console.In;
			string line;
			while ((line = input.ReadLine()) != null)
				lock (commands) commands.Enqueue(line);
			lock (commands) commands.Enqueue("quit");
		}

		// Runs one command a tick on the UI thread. A command that opens a modal dialog runs the
		// dialog's message loop, in which the next ticks run the next commands (e.g. "dialog OK").
		private void Tick(object sender, EventArgs e)
		{
			if (done) return;
			if (quitPending)
			{
				if (depth == 0) Shutdown();
				else CloseDialogs();
				return;
			}
			// While a command runs, the next one waits for the modal dialog it may open (not for
			// an add-in's DoEvents).
			if (depth > 0 && !ModalOpen()) return;
			string line;
			lock (commands)
			{
				if (commands.Count == 0) return;
				line = commands.Dequeue().Trim();
			}
			if (line == "" || line.StartsWith("#")) return;
			depth++;
			System.Windows.Forms.Timer nested = StartTimer();
			try
			{
				Say("> {0}", line);
				Execute(line);
			}
			catch (System.Exception ex)
			{
				Say("error: {0}", ex is TargetInvocationException ? ex.InnerException.Message : ex.Message);
			}
			finally
			{
				nested.Dispose();
				depth--;
			}
		}

		private void Execute(string line)
		{
			string[] w = line.Split(new char[] { ' ' }, 2);
			string cmd = w[0].ToLowerInvariant(), rest = w.Length > 1 ? w[1].Trim() : "";
			SyncWindows();
			switch (cmd)
			{
				case "quit": quitPending = true; CloseDialogs(); return;
				case "show": Show(); return;
				case "click": ClickControl(rest); return;
				case "pick": PickControl(rest, false); return;
				case "type": PickControl(rest, true); return;
				case "dialog": AnswerDialog(rest); return;
			}
			if (outlook == null)
			{
				string[] a = rest.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				switch (cmd)
				{
					case "event":
						if (a.Length == 0) throw new ArgumentException("usage: event <Name> [arg ...]");
						string[] words = new string[a.Length - 1];
						Array.Copy(a, 1, words, 0, words.Length);
						string refs = other.RaiseEvent(a[0], words);
						Say("event {0}{1}", a[0], refs == "" ? "" : ": " + refs);
						return;
					case "database": other.OpenDatabase(rest); Say(rest == "" ? "database closed" : "database {0}", rest); Pump(600); return;
					case "object":
						other.SetCurrentObject(a[0], int.Parse(a[1]), a.Length > 2 ? int.Parse(a[2]) : 1);
						Say("current object {0} type {1}", a[0], a[1]);
						Pump(600);
						return;
				}
				throw new ArgumentException("unknown command " + cmd);
			}
			switch (cmd)
			{
				case "new": NewMail(rest); break;
				case "windows": ListWindows(); break;
				case "activate": Window(rest).Activate(); break;
				case "close":
				{
					string[] a = rest.Split(' ');
					WindowImpl win = Window(a[0]);
					if (win is InspectorImpl) ((InspectorImpl)win).Close(a.Length > 1 && a[1] == "save" ? OlInspectorClose.olSave : OlInspectorClose.olDiscard);
					else ((ExplorerImpl)win).Close();
					break;
				}
				case "explorer":
					Folder(rest == "" ? "Inbox" : rest).GetExplorer(Missing.Value).Display();
					break;
				case "folder": ActiveExplorer().CurrentFolder = Folder(rest); Say("folder: {0}", ActiveExplorer().CurrentFolder.Name); break;
				case "view": ActiveExplorer().CurrentView = rest; Say("view: {0}", ActiveExplorer().CurrentView); break;
				case "send":
				{
					Inspector insp = rest == "" ? outlook.ActiveInspector : Window(rest) as Inspector;
					if (insp == null) throw new ArgumentException("no inspector " + rest);
					MailItemImpl item = (MailItemImpl)insp.CurrentItem;
					item.Send();
					Say(item.Sent ? "sent: {0}" : "send cancelled", item.FilePath);
					break;
				}
				case "options": ShowPages("Options", outlook.RaiseOptionsPagesAdd()); break;
				case "folderprops": ShowPages(rest + " Properties", outlook.Session.RaiseOptionsPagesAdd(Folder(rest))); break;
				default: throw new ArgumentException("unknown command " + cmd);
			}
			SyncWindows();
		}

		// Access add-ins poll the host on a timer: the new state stays a while before the next command.
		private static void Pump(int ms)
		{
			DateTime end = DateTime.Now.AddMilliseconds(ms);
			while (DateTime.Now < end) { Application.DoEvents(); Thread.Sleep(10); }
		}

		private void SyncWindows()
		{
			if (outlook == null) return;
			foreach (WindowImpl win in outlook.Windows)
				if (!windowIds.Contains(win))
				{
					windowIds.Add(win);
					Say("window {0}: {1} \"{2}\"", windowIds.Count, win is InspectorImpl ? "inspector" : "explorer", win.Caption);
				}
		}

		private WindowImpl Window(string id)
		{
			int n = int.Parse(id);
			if (n < 1 || n > windowIds.Count || !windowIds[n - 1].IsOpen) throw new ArgumentException("no open window " + id);
			return windowIds[n - 1];
		}

		private ExplorerImpl ActiveExplorer()
		{
			ExplorerImpl e = (ExplorerImpl)outlook.ActiveExplorer;
			if (e == null) throw new ArgumentException("no explorer open");
			return e;
		}

		private MAPIFolderImpl Folder(string name)
		{
			MAPIFolderImpl f = outlook.Session.FindFolder(name);
			if (f == null) throw new ArgumentException("no folder " + name);
			return f;
		}

		private void ListWindows()
		{
			for (int i = 0; i < windowIds.Count; i++)
				if (windowIds[i].IsOpen)
					Say("{0} {1} {2} \"{3}\"", windowIds[i] == outlook.ActiveWindow ? "*" : " ", i + 1,
						windowIds[i] is InspectorImpl ? "inspector" : "explorer", windowIds[i].Caption);
		}

		private void NewMail(string args)
		{
			if (!args.StartsWith("mail")) throw new ArgumentException("usage: new mail to=... subject=... body=... attach=...");
			MailItemImpl item = (MailItemImpl)outlook.CreateItem(OlItemType.olMailItem);
			MatchCollection keys = Regex.Matches(args, @"(?:^|\s)(to|cc|bcc|subject|body|attach|format)=");
			for (int i = 0; i < keys.Count; i++)
			{
				int start = keys[i].Index + keys[i].Length;
				int end = i + 1 < keys.Count ? keys[i + 1].Index : args.Length;
				string value = args.Substring(start, end - start).Trim();
				string key = keys[i].Groups[1].Value;
				string[] list = value.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
				switch (key)
				{
					case "to": case "cc": case "bcc":
						foreach (string r in list)
							item.Recipients.Add(r.Trim()).Type = key == "to" ? 1 : key == "cc" ? 2 : 3;
						break;
					case "subject": item.Subject = value; break;
					case "body": item.Body = value.Replace("\\n", "\n"); break;
					case "format": item.BodyFormat = value == "text" ? OlBodyFormat.olFormatPlain : value == "rtf" ? OlBodyFormat.olFormatRichText : OlBodyFormat.olFormatHTML; break;
					case "attach":
						foreach (string p in list) item.Attachments.Add(Path.GetFullPath(p.Trim()), Missing.Value, Missing.Value, Missing.Value);
						break;
				}
			}
			item.Display(false);
		}

		private CommandBarsImpl ActiveBars(out string where)
		{
			if (outlook == null) { where = other.Name; return (CommandBarsImpl)other.CommandBars; }
			WindowImpl win = outlook.ActiveWindow;
			if (win == null) throw new ArgumentException("no active window");
			where = string.Format("window {0} {1} \"{2}\"", windowIds.IndexOf(win) + 1, win is InspectorImpl ? "inspector" : "explorer", win.Caption);
			return (CommandBarsImpl)win.CommandBars;
		}

		private CommandBarControl Control(string tag)
		{
			string where;
			CommandBarControl c = ActiveBars(out where).FindControl(Missing.Value, Missing.Value, tag, Missing.Value);
			if (c == null) throw new ArgumentException("no control with tag " + tag + " in " + where);
			return c;
		}

		private void ClickControl(string tag)
		{
			CommandBarButtonImpl b = Control(tag) as CommandBarButtonImpl;
			if (b == null) throw new ArgumentException(tag + " is not a button");
			Say(b.PerformClick() ? "clicked \"{0}\"" : "error: \"{0}\" is disabled or on a disabled or hidden bar: not clicked", b.Caption);
		}

		private void PickControl(string args, bool typed)
		{
			string[] a = args.Split(new char[] { ' ' }, 2);
			CommandBarComboBoxImpl c = Control(a[0]) as CommandBarComboBoxImpl;
			if (c == null) throw new ArgumentException(a[0] + " is not a combo box");
			string value = a.Length > 1 ? a[1] : "";
			bool raised;
			int index;
			if (typed) raised = c.TypeText(value);
			else if (int.TryParse(value, out index)) raised = c.Pick(index);
			else
			{
				index = 0;
				for (int i = 1; i <= c.ListCount; i++) if (c.get_List(i) == value) index = i;
				if (index == 0) throw new ArgumentException("no item \"" + value + "\"");
				raised = c.Pick(index);
			}
			Say(raised ? "picked \"{0}\"" : "error: combo box is disabled or on a disabled or hidden bar: unchanged \"{0}\"", c.Text);
		}

		private void Show()
		{
			string where;
			CommandBarsImpl bars = ActiveBars(out where);
			Say("{0}", where);
			foreach (CommandBarImpl bar in bars.Bars)
			{
				Say("  bar \"{0}\" visible={1} enabled={2}{3}", bar.Name, bar.Visible, bar.Enabled, bar.BuiltIn ? " built-in" : "");
				ShowControls(bar.Controls, "    ");
			}
		}

		private void ShowControls(CommandBarControls controls, string indent)
		{
			for (int i = 1; i <= controls.Count; i++)
			{
				CommandBarControl c = controls[i];
				StringBuilder s = new StringBuilder();
				s.AppendFormat("{0}{1} tag=\"{2}\" caption=\"{3}\" enabled={4} visible={5}", indent,
					c.Type.ToString().Replace("msoControl", "").ToLowerInvariant(), c.Tag, c.Caption, c.Enabled, c.Visible);
				CommandBarComboBox combo = c as CommandBarComboBox;
				if (combo != null)
				{
					s.AppendFormat(" text=\"{0}\" items=[", combo.Text);
					for (int j = 1; j <= combo.ListCount; j++) s.Append(j > 1 ? "|" : "").Append(combo.get_List(j));
					s.Append("]");
				}
				Say("{0}", s);
				if (c is CommandBarPopup) ShowControls(((CommandBarPopup)c).Controls, indent + "  ");
			}
		}

		private static Form TopDialog()
		{
			Form top = null;
			foreach (Form f in Application.OpenForms)
				if (f.Visible && (top == null || f.Modal || !top.Modal)) top = f;
			return top;
		}

		private static bool ModalOpen()
		{
			foreach (Form f in Application.OpenForms)
				if (f.Visible && f.Modal) return true;
			return false;
		}

		private static void CloseDialogs()
		{
			List<Form> open = new List<Form>();
			foreach (Form f in Application.OpenForms) open.Add(f);
			for (int i = open.Count - 1; i >= 0; i--)
			{
				Say("host: closing \"{0}\"", open[i].Text);
				open[i].Close();
			}
		}

		// Answers the dialog on top as a user can: clicks its shown, enabled button with that text,
		// ticks that check box, or closes the window ("close"); without a text, prints what it shows.
		private void AnswerDialog(string text)
		{
			Form f = TopDialog();
			if (f == null) throw new ArgumentException("no dialog open");
			List<Control> all = new List<Control>();
			Collect(f, all);
			if (text == "")
			{
				Say("dialog \"{0}\"", f.Text);
				foreach (Control c in all)
					if (c.Visible && c.Text != "" && !(c is Form) && !(c is Panel) && !(c is TabPage) && !(c is GroupBox))
						Say("  {0}: {1}", c.GetType().Name, c.Text.Replace("\n", " ").Replace("\r", ""));
				return;
			}
			foreach (Control c in all)
			{
				if (!c.Visible || !c.Enabled) continue;
				CheckBox cb = c as CheckBox;
				if (cb != null && string.Equals(cb.Text.Replace("&", ""), text, StringComparison.OrdinalIgnoreCase))
				{
					Say("dialog \"{0}\": {1} {2}", f.Text, cb.Checked ? "unchecked" : "checked", text);
					cb.Checked = !cb.Checked;
					return;
				}
				Button b = c as Button;
				if (b != null && string.Equals(b.Text.Replace("&", ""), text, StringComparison.OrdinalIgnoreCase))
				{
					Say("dialog \"{0}\": {1}", f.Text, text);
					b.PerformClick();
					return;
				}
			}
			if (!string.Equals(text, "close", StringComparison.OrdinalIgnoreCase))
				throw new ArgumentException("no button \"" + text + "\" to press in \"" + f.Text + "\"");
			Say("dialog \"{0}\": closed", f.Text);
			f.Close();
		}

		private static void Collect(Control c, List<Control> all)
		{
			all.Add(c);
			foreach (Control child in c.Controls) Collect(child, all);
		}

		// Outlook's Options / folder Properties dialog with the add-ins' pages: OK applies the
		// pages that say they are dirty.
		private static void ShowPages(string title, PropertyPagesImpl pages)
		{
			Say("{0}: {1} page(s) added", title, pages.Count);
			if (pages.Count == 0) return;
			using (Form f = new Form())
			{
				f.Text = title;
				f.Size = new System.Drawing.Size(480, 400);
				TabControl tabs = new TabControl();
				tabs.Dock = DockStyle.Fill;
				for (int i = 1; i <= pages.Count; i++)
				{
					TabPage tp = new TabPage(pages.Titles[i - 1]);
					Control page = pages.Item(i) as Control;
					if (page != null) { page.Dock = DockStyle.Fill; tp.Controls.Add(page); }
					tabs.TabPages.Add(tp);
				}
				Button ok = new Button(), cancel = new Button();
				ok.Text = "OK";
				ok.DialogResult = DialogResult.OK;
				cancel.Text = "Cancel";
				cancel.DialogResult = DialogResult.Cancel;
				FlowLayoutPanel buttons = new FlowLayoutPanel();
				buttons.Dock = DockStyle.Bottom;
				buttons.FlowDirection = FlowDirection.RightToLeft;
				buttons.Height = 36;
				buttons.Controls.Add(cancel);
				buttons.Controls.Add(ok);
				f.Controls.Add(tabs);
				f.Controls.Add(buttons);
				if (f.ShowDialog() != DialogResult.OK) { Say("{0}: cancelled", title); return; }
				for (int i = 1; i <= pages.Count; i++)
				{
					object page = pages.Item(i);
					// Outlook calls a page through its PropertyPage interface (IID 0006307E-…).
					Type t = Array.Find(page.GetType().GetInterfaces(), x => x.GUID == new Guid("0006307E-0000-0000-C000-000000000046"));
					if (t == null) throw new ArgumentException("page \"" + pages.Titles[i - 1] + "\" is not a PropertyPage");
					bool dirty = Convert.ToBoolean(t.GetProperty("Dirty").GetValue(page, null));
					if (dirty) t.GetMethod("Apply").Invoke(page, null);
					Say("page \"{0}\": {1}", pages.Titles[i - 1], dirty ? "applied" : "unchanged");
				}
			}
		}
	}
}
