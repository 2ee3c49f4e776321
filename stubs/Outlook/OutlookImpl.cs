// Stand-in for the Outlook host program: working Application, NameSpace, folders (directories on
// disk), explorers and inspectors (each window with its own command bars), mail items, recipients,
// attachments and property pages, with the host's COM connection points and events. The Office host
// runner (stubs/OfficeHost) drives it; tests may create it directly.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;

namespace OfficeHost.Outlook
{
	/// <summary>The interface IDs of Outlook's event interfaces (their connection points).</summary>
	public static class OutlookEvents
	{
		public static readonly Guid Application = new Guid("0006304E-0000-0000-C000-000000000046");
		public static readonly Guid NameSpace = new Guid("0006308C-0000-0000-C000-000000000046");
		public static readonly Guid Explorers = new Guid("00063078-0000-0000-C000-000000000046");
		public static readonly Guid Inspectors = new Guid("00063079-0000-0000-C000-000000000046");
		public static readonly Guid Explorer = new Guid("0006304F-0000-0000-C000-000000000046");
		public static readonly Guid Inspector = new Guid("0006307D-0000-0000-C000-000000000046");
	}

	public class ApplicationImpl : ConnectionPointContainer, Application
	{
		private readonly NameSpaceImpl session;
		private readonly ExplorersImpl explorers;
		private readonly InspectorsImpl inspectors;
		// Open windows, the topmost last.
		private readonly List<WindowImpl> windows = new List<WindowImpl>();
		private WindowImpl active;

		/// <param name="storeDirectory">The directory that holds the mail store's folders.</param>
		public ApplicationImpl(string storeDirectory) : base(OutlookEvents.Application)
		{
			UserName = Environment.UserName;
			// The sender address is the Windows user name with "@localhost" appended, not an
			// account address as in Outlook.
			UserAddress = Environment.UserName + "@localhost";
			session = new NameSpaceImpl(this, storeDirectory);
			explorers = new ExplorersImpl();
			inspectors = new InspectorsImpl(this);
		}

		/// <summary>The current user (the sender of saved mail).</summary>
		public string UserName { get; set; }
		public string UserAddress { get; set; }
		public bool HasQuit { get; private set; }

		public string Name { get { return "Microsoft Outlook"; } }
		public Explorers Explorers { get { return explorers; } }
		public Inspectors Inspectors { get { return inspectors; } }
		public NameSpaceImpl Session { get { return session; } }

		public Inspector ActiveInspector { get { return (Inspector)windows.FindLast(w => w is InspectorImpl); } }
		public Explorer ActiveExplorer { get { return (Explorer)windows.FindLast(w => w is ExplorerImpl); } }
		/// <summary>The window that has the focus (the last activated one still open).</summary>
		public WindowImpl ActiveWindow { get { return active; } }
		public IList<WindowImpl> Windows { get { return windows.AsReadOnly(); } }

		Inspector _Application.ActiveInspector() { return ActiveInspector; }
		Explorer _Application.ActiveExplorer() { return ActiveExplorer; }

		public object CreateItem(object ItemType)
		{
			// Only olMailItem is created here; every other item type throws E_NOTIMPL, while
			// Outlook creates appointments, contacts, tasks and the other item types.
			if (Convert.ToInt32(ItemType) != (int)OlItemType.olMailItem)
				throw new COMException("Only mail items are supported by this host.", unchecked((int)0x80004001));
			return new MailItemImpl(this);
		}

		object _Application.CreateItem(OlItemType ItemType) { return CreateItem(ItemType); }

		public NameSpace GetNamespace(string Type)
		{
			if (!string.Equals(Type, "MAPI", StringComparison.OrdinalIgnoreCase))
				throw new COMException("Unknown namespace " + Type, unchecked((int)0x80070057));
			return session;
		}

		/// <summary>Closes every window, then raises Quit.</summary>
		public void Quit()
		{
			if (HasQuit) return;
			for (int i = windows.Count - 1; i >= 0; i--)
			{
				if (i >= windows.Count) continue;
				InspectorImpl insp = windows[i] as InspectorImpl;
				if (insp != null) insp.Close(OlInspectorClose.olDiscard);
				else ((ExplorerImpl)windows[i]).Close();
			}
			Raise(OutlookEvents.Application, "Quit");
			HasQuit = true;
		}

		public void RaiseStartup() { Raise(OutlookEvents.Application, "Startup"); }

		/// <summary>The Options dialog is being built: add-ins add their pages.</summary>
		public PropertyPagesImpl RaiseOptionsPagesAdd()
		{
			PropertyPagesImpl pages = new PropertyPagesImpl();
			Raise(OutlookEvents.Application, "OptionsPagesAdd", pages);
			return pages;
		}

		/// <summary>ItemSend; returns whether a sink cancelled the send.</summary>
		internal bool RaiseItemSend(MailItemImpl item)
		{
			object[] args = { item, false };
			Raise(OutlookEvents.Application, "ItemSend", args);
			return (bool)args[1];
		}

		internal bool IsOpen(WindowImpl w) { return windows.Contains(w); }

		internal void ShowWindow(WindowImpl w)
		{
			if (!windows.Contains(w))
			{
				if (w is InspectorImpl) inspectors.Opened((InspectorImpl)w);
				else explorers.Opened((ExplorerImpl)w);
				windows.Insert(0, w);
			}
			ActivateWindow(w);
		}

		internal void ActivateWindow(WindowImpl w)
		{
			if (active == w) return;
			if (!windows.Contains(w)) { ShowWindow(w); return; }
			WindowImpl previous = active;
			active = null;
			if (previous != null) previous.RaiseWindowEvent("Deactivate");
			windows.Remove(w);
			windows.Add(w);
			active = w;
			w.RaiseWindowEvent("Activate");
		}

		internal void CloseWindow(WindowImpl w)
		{
			if (!windows.Contains(w)) return;
			if (active == w)
			{
				active = null;
				w.RaiseWindowEvent("Deactivate");
			}
			w.RaiseWindowEvent("Close");
			windows.Remove(w);
			if (active == null && windows.Count > 0) ActivateWindow(windows[windows.Count - 1]);
		}
	}

	public class NameSpaceImpl : ConnectionPointContainer, NameSpace
	{
		private readonly ApplicationImpl app;
		private readonly MAPIFolderImpl root;
		private readonly Dictionary<int, MAPIFolderImpl> defaults = new Dictionary<int, MAPIFolderImpl>();

		internal NameSpaceImpl(ApplicationImpl app, string storeDirectory) : base(OutlookEvents.NameSpace)
		{
			this.app = app;
			root = new MAPIFolderImpl(app, "Personal Folders", this, storeDirectory);
			AddDefault(OlDefaultFolders.olFolderDeletedItems, "Deleted Items");
			AddDefault(OlDefaultFolders.olFolderOutbox, "Outbox");
			AddDefault(OlDefaultFolders.olFolderSentMail, "Sent Items");
			AddDefault(OlDefaultFolders.olFolderInbox, "Inbox");
			AddDefault(OlDefaultFolders.olFolderDrafts, "Drafts");
		}

		private void AddDefault(OlDefaultFolders type, string name)
		{
			defaults[(int)type] = new MAPIFolderImpl(app, name, root, Path.Combine(root.Directory, name));
		}

		public object Parent { get { return app; } }

		public MAPIFolder GetDefaultFolder(object FolderType)
		{
			MAPIFolderImpl folder;
			// Only the five folders set up in the constructor exist here, so any other type
			// throws; Outlook also gives Calendar, Contacts, Tasks and its other default folders.
			if (!defaults.TryGetValue(Convert.ToInt32(FolderType), out folder))
				throw new COMException("No such default folder", unchecked((int)0x80070057));
			return folder;
		}

		MAPIFolder _NameSpace.GetDefaultFolder(OlDefaultFolders FolderType) { return GetDefaultFolder(FolderType); }

		internal MAPIFolderImpl Folder(OlDefaultFolders type) { return defaults[(int)type]; }

		/// <summary>A folder by name (the store's root or a default folder), or null.</summary>
		public MAPIFolderImpl FindFolder(string name)
		{
			if (string.Equals(root.Name, name, StringComparison.OrdinalIgnoreCase)) return root;
			foreach (MAPIFolderImpl f in defaults.Values)
				if (string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase)) return f;
			return null;
		}

		/// <summary>A folder's Properties dialog is being built: add-ins add their pages.</summary>
		public PropertyPagesImpl RaiseOptionsPagesAdd(MAPIFolderImpl folder)
		{
			PropertyPagesImpl pages = new PropertyPagesImpl();
			Raise(OutlookEvents.NameSpace, "OptionsPagesAdd", pages, folder);
			return pages;
		}
	}

	/// <summary>A mail folder kept as a directory; each saved item is a text file in it.</summary>
	public class MAPIFolderImpl : MAPIFolder
	{
		private readonly ApplicationImpl app;
		private readonly object parent;
		private string name;

		internal MAPIFolderImpl(ApplicationImpl app, string name, object parent, string directory)
		{
			this.app = app;
			this.name = name;
			this.parent = parent;
			Directory = directory;
		}

		public string Directory { get; private set; }
		public OlItemType DefaultItemType { get { return OlItemType.olMailItem; } }
		public string Name { get { return name; } set { name = value; } }
		public object Parent { get { return parent; } }

		/// <summary>
		/// DisplayMode is ignored here, while Outlook uses it to choose how the new explorer's
		/// folder list is shown.
		/// </summary>
		public Explorer GetExplorer(object DisplayMode) { return new ExplorerImpl(app, this); }

		public void Display() { new ExplorerImpl(app, this).Display(); }
	}

	public class ExplorersImpl : ConnectionPointContainer, Explorers
	{
		internal ExplorersImpl() : base(OutlookEvents.Explorers) { }

		internal void Opened(ExplorerImpl e)
		{
			Raise(OutlookEvents.Explorers, "NewExplorer", e);
		}
	}

	public class InspectorsImpl : ConnectionPointContainer, Inspectors
	{
		internal InspectorsImpl(ApplicationImpl app) : base(OutlookEvents.Inspectors) { }

		internal void Opened(InspectorImpl i)
		{
			Raise(OutlookEvents.Inspectors, "NewInspector", i);
		}
	}

	/// <summary>An Outlook window (explorer or inspector) with its own command bars.</summary>
	public abstract class WindowImpl : ConnectionPointContainer
	{
		protected readonly ApplicationImpl app;
		private readonly Guid eventsIID;
		private readonly CommandBarsImpl commandBars;

		protected WindowImpl(ApplicationImpl app, Guid eventsIID) : base(eventsIID)
		{
			this.app = app;
			this.eventsIID = eventsIID;
			commandBars = new CommandBarsImpl(this);
		}

		public CommandBars CommandBars { get { return commandBars; } }
		public abstract string Caption { get; }
		public bool IsOpen { get { return app.IsOpen(this); } }

		public void Activate() { app.ActivateWindow(this); }

		internal void RaiseWindowEvent(string name, params object[] args) { Raise(eventsIID, name, args); }
	}

	public class ExplorerImpl : WindowImpl, Explorer
	{
		private MAPIFolder folder;
		private object view = "Messages";

		internal ExplorerImpl(ApplicationImpl app, MAPIFolderImpl folder) : base(app, OutlookEvents.Explorer)
		{
			this.folder = folder;
		}

		public override string Caption { get { return folder.Name + " - Microsoft Outlook"; } }

		/// <summary>Setting it is a user's folder switch: BeforeFolderSwitch (may cancel), then FolderSwitch.</summary>
		public MAPIFolder CurrentFolder
		{
			get { return folder; }
			set
			{
				object[] args = { value, false };
				RaiseWindowEvent("BeforeFolderSwitch", args);
				if ((bool)args[1]) return;
				folder = value;
				RaiseWindowEvent("FolderSwitch");
			}
		}

		/// <summary>Setting it is a user's view switch: BeforeViewSwitch (may cancel), then ViewSwitch.</summary>
		public object CurrentView
		{
			get { return view; }
			set
			{
				object[] args = { value, false };
				RaiseWindowEvent("BeforeViewSwitch", args);
				if ((bool)args[1]) return;
				view = value;
				RaiseWindowEvent("ViewSwitch");
			}
		}

		public void Close() { app.CloseWindow(this); }
		public void Display() { app.ShowWindow(this); }
	}

	public class InspectorImpl : WindowImpl, Inspector
	{
		private readonly MailItemImpl item;

		internal InspectorImpl(ApplicationImpl app, MailItemImpl item) : base(app, OutlookEvents.Inspector)
		{
			this.item = item;
		}

		public override string Caption { get { return (item.Subject == "" ? "Untitled" : item.Subject) + " - Message"; } }
		public object CurrentItem { get { return item; } }

		public OlEditorType EditorType
		{
			get
			{
				switch (item.BodyFormat)
				{
					case OlBodyFormat.olFormatPlain: return OlEditorType.olEditorText;
					case OlBodyFormat.olFormatRichText: return OlEditorType.olEditorRTF;
					default: return OlEditorType.olEditorHTML;
				}
			}
		}

		/// <summary>
		/// Always false in this stub, whereas Outlook returns true when Word is the inspector's
		/// editor.
		/// </summary>
		public bool IsWordMail() { return false; }

		public void Close(object SaveMode)
		{
			// olPromptForSave closes without saving and without asking here, while Outlook asks
			// the user whether to save.
			if (Convert.ToInt32(SaveMode) == (int)OlInspectorClose.olSave && !item.Sent && !item.IsDeleted) item.Save();
			app.CloseWindow(this);
		}

		void Inspector.Close(OlInspectorClose SaveMode) { Close(SaveMode); }

		/// <summary>
		/// Modal is ignored here, while Outlook shows the inspector modally when it is true.
		/// </summary>
		public void Display(object Modal) { app.ShowWindow(this); }
	}

	public class MailItemImpl : MailItem
	{
		private readonly ApplicationImpl app;
		private readonly RecipientsImpl recipients = new RecipientsImpl();
		private readonly AttachmentsImpl attachments = new AttachmentsImpl();
		private InspectorImpl inspector;
		private MAPIFolderImpl folder;
		private string subject = "", body = "";
		private OlBodyFormat bodyFormat = OlBodyFormat.olFormatHTML;

		internal MailItemImpl(ApplicationImpl app)
		{
			this.app = app;
			EntryID = Guid.NewGuid().ToString("N").ToUpperInvariant();
			SenderEmailAddress = "";
			SenderName = "";
		}

		public Attachments Attachments { get { return attachments; } }
		public Recipients Recipients { get { return recipients; } }
		public OlObjectClass Class { get { return OlObjectClass.olMail; } }
		public string EntryID { get; private set; }
		public bool Saved { get; private set; }
		public bool Sent { get; private set; }
		public bool IsDeleted { get; private set; }
		public string SenderEmailAddress { get; private set; }
		public string SenderName { get; private set; }
		public object Parent { get { return folder ?? app.Session.Folder(OlDefaultFolders.olFolderDrafts); } }
		/// <summary>The file the item is stored in, once saved.</summary>
		public string FilePath { get { return folder == null ? null : Path.Combine(folder.Directory, EntryID + ".txt"); } }

		public string Subject { get { return subject; } set { subject = value ?? ""; Saved = false; } }

		public string Body
		{
			get { return body; }
			set { body = value ?? ""; Saved = false; }
		}

		/// <summary>
		/// Read-only here and built from the plain Body inside a pre element, while Outlook's
		/// HTMLBody can be set and holds its own HTML.
		/// </summary>
		public string HTMLBody
		{
			get
			{
				return "<html><body><pre>" + System.Security.SecurityElement.Escape(body) + "</pre></body></html>";
			}
		}

		public OlBodyFormat BodyFormat { get { return bodyFormat; } set { bodyFormat = value; Saved = false; } }

		public Inspector GetInspector
		{
			get
			{
				if (inspector == null) inspector = new InspectorImpl(app, this);
				return inspector;
			}
		}

		private void Live()
		{
			if (IsDeleted) throw new COMException("The item has been moved or deleted.", unchecked((int)0x8004010F));
		}

		public void Display(object Modal)
		{
			Live();
			GetInspector.Display(Modal);
		}

		public void Close(object SaveMode)
		{
			if (inspector != null && inspector.IsOpen) inspector.Close(SaveMode);
			else if (Convert.ToInt32(SaveMode) == (int)OlInspectorClose.olSave) Save();
		}

		void MailItem.Close(OlInspectorClose SaveMode) { Close(SaveMode); }

		public void Save()
		{
			Live();
			SenderEmailAddress = app.UserAddress;
			SenderName = app.UserName;
			File(folder ?? app.Session.Folder(OlDefaultFolders.olFolderDrafts));
			Saved = true;
		}

		/// <summary>ItemSend (a sink may cancel); then the item is sent, filed in Sent Items and its window closes.</summary>
		public void Send()
		{
			// No recipient check is made here, though Outlook refuses to send an item with no
			// recipients; the item also goes straight to Sent Items instead of passing through the
			// Outbox.
			Live();
			if (app.RaiseItemSend(this)) return;
			SenderEmailAddress = app.UserAddress;
			SenderName = app.UserName;
			Sent = true;
			File(app.Session.Folder(OlDefaultFolders.olFolderSentMail));
			Saved = true;
			if (inspector != null && inspector.IsOpen) inspector.Close(OlInspectorClose.olDiscard);
		}

		/// <summary>Moves the item to Deleted Items (from there: deletes it for good).</summary>
		public void Delete()
		{
			Live();
			MAPIFolderImpl deleted = app.Session.Folder(OlDefaultFolders.olFolderDeletedItems);
			if (folder == deleted) Unfile();
			else File(deleted);
			IsDeleted = true;
		}

		public void SaveAs(string Path, object Type)
		{
			Live();
			// The default olMSG, like olDoc, olTemplate and the card and calendar types, writes
			// this stub's text form instead of Outlook's MSG file or the named format.
			OlSaveAsType type = Type == null || Type is Missing ? OlSaveAsType.olMSG : (OlSaveAsType)Convert.ToInt32(Type);
			switch (type)
			{
				case OlSaveAsType.olHTML: System.IO.File.WriteAllText(Path, HTMLBody, new UTF8Encoding(false)); break;
				case OlSaveAsType.olRTF: System.IO.File.WriteAllText(Path, Rtf(), Encoding.ASCII); break;
				case OlSaveAsType.olTXT: System.IO.File.WriteAllText(Path, Headers(false) + "\r\n" + body, new UTF8Encoding(false)); break;
				default: Write(Path); break;
			}
		}

		private void File(MAPIFolderImpl target)
		{
			Unfile();
			folder = target;
			Write(FilePath);
		}

		private void Unfile()
		{
			if (folder == null) return;
			if (System.IO.File.Exists(FilePath)) System.IO.File.Delete(FilePath);
			string dir = System.IO.Path.ChangeExtension(FilePath, ".attachments");
			if (System.IO.Directory.Exists(dir)) System.IO.Directory.Delete(dir, true);
			folder = null;
		}

		private string Headers(bool all)
		{
			StringBuilder s = new StringBuilder();
			if (SenderEmailAddress != "") s.AppendFormat("From: {0} <{1}>\r\n", SenderName, SenderEmailAddress);
			string[] names = { "From", "To", "Cc", "Bcc" };
			for (int type = 1; type <= 3; type++)
			{
				string list = recipients.Addresses(type);
				if (list != "") s.AppendFormat("{0}: {1}\r\n", names[type], list);
			}
			s.AppendFormat("Subject: {0}\r\n", subject);
			if (all)
			{
				for (int i = 1; i <= attachments.Count; i++) s.AppendFormat("Attachment: {0}\r\n", attachments.Item(i).FileName);
				if (Sent) s.AppendFormat("Sent: {0:u}\r\n", DateTime.Now);
			}
			return s.ToString();
		}

		// The stored form: headers, a blank line, the body; attachments in "<file>.attachments".
		private void Write(string path)
		{
			System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
			System.IO.File.WriteAllText(path, Headers(true) + "\r\n" + body, new UTF8Encoding(false));
			if (attachments.Count == 0) return;
			string dir = System.IO.Path.ChangeExtension(path, ".attachments");
			System.IO.Directory.CreateDirectory(dir);
			for (int i = 1; i <= attachments.Count; i++)
			{
				Attachment a = attachments.Item(i);
				a.SaveAsFile(System.IO.Path.Combine(dir, a.FileName));
			}
		}

		private string Rtf()
		{
			StringBuilder s = new StringBuilder("{\\rtf1\\ansi ");
			foreach (char c in body)
			{
				if (c == '\\' || c == '{' || c == '}') s.Append('\\').Append(c);
				else if (c == '\n') s.Append("\\par ");
				else if (c == '\r') continue;
				else if (c > 127) s.Append("\\u").Append((int)c).Append('?');
				else s.Append(c);
			}
			return s.Append('}').ToString();
		}
	}

	public class RecipientsImpl : Recipients
	{
		private readonly List<RecipientImpl> list = new List<RecipientImpl>();

		public int Count { get { return list.Count; } }

		public Recipient Add(string Name)
		{
			// No name resolution takes place here, so the name passed in becomes the Address as it
			// stands, while Outlook resolves a name to an address.
			RecipientImpl r = new RecipientImpl(Name);
			list.Add(r);
			return r;
		}

		public Recipient Item(object Index)
		{
			// Index must convert to a 1-based number here, while Outlook's Item also accepts a
			// recipient's name.
			return list[Convert.ToInt32(Index) - 1];
		}

		internal string Addresses(int type)
		{
			List<string> a = new List<string>();
			foreach (RecipientImpl r in list) if (r.Type == type) a.Add(r.Address);
			return string.Join("; ", a.ToArray());
		}
	}

	public class RecipientImpl : Recipient
	{
		internal RecipientImpl(string address)
		{
			Address = address ?? "";
			Type = (int)OlMailRecipientType.olTo;
		}

		public string Address { get; private set; }
		public int Type { get; set; }
	}

	public class AttachmentsImpl : Attachments
	{
		private readonly List<AttachmentImpl> list = new List<AttachmentImpl>();

		public int Count { get { return list.Count; } }

		/// <summary>Attaches a copy of the file <paramref name="Source"/> (a path), as Outlook does.</summary>
		public Attachment Add(object Source, object Type, object Position, object DisplayName)
		{
			// Source must be a file path here, and Type, Position and DisplayName are ignored,
			// while Outlook also accepts an Outlook item as Source.
			string path = (string)Source;
			AttachmentImpl a = new AttachmentImpl(System.IO.Path.GetFileName(path), File.ReadAllBytes(path));
			list.Add(a);
			return a;
		}

		public Attachment Item(object Index)
		{
			return list[Convert.ToInt32(Index) - 1];
		}
	}

	public class AttachmentImpl : Attachment
	{
		private readonly byte[] data;

		internal AttachmentImpl(string fileName, byte[] data)
		{
			this.data = data;
			FileName = fileName;
		}

		public string FileName { get; private set; }
		public void SaveAsFile(string Path) { File.WriteAllBytes(Path, data); }
	}

	/// <summary>The pages of an Options or folder Properties dialog: a page is given as an object or
	/// a ProgID (created from the type with that [ProgId] among the loaded assemblies).</summary>
	public class PropertyPagesImpl : PropertyPages
	{
		private readonly List<object> pages = new List<object>();
		private readonly List<string> titles = new List<string>();

		public int Count { get { return pages.Count; } }
		public IList<string> Titles { get { return titles.AsReadOnly(); } }

		public void Add(object Page, string Title)
		{
			if (Page is string) Page = Create((string)Page);
			pages.Add(Page);
			titles.Add(Title ?? "");
		}

		public object Item(object Index) { return pages[Convert.ToInt32(Index) - 1]; }

		private static object Create(string progId)
		{
			// ProgIDs are looked up on types in the loaded assemblies instead of in the COM
			// registry that Outlook uses.
			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = asm.GetTypes(); }
				catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type t in types)
				{
					if (t == null) continue;
					foreach (ProgIdAttribute p in t.GetCustomAttributes(typeof(ProgIdAttribute), false))
						if (string.Equals(p.Value, progId, StringComparison.OrdinalIgnoreCase)) return Activator.CreateInstance(t);
				}
			}
			throw new COMException("Class not registered: " + progId, unchecked((int)0x80040154));
		}
	}
}
