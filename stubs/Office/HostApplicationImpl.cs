// Stand-in for the Application object of an Office host other than Outlook (Word, Excel,
// PowerPoint, Project, Publisher, Visio, MapPoint, FrontPage, Access): its Name, its command bars,
// the connection point of its application events, and the late-bound members add-ins read:
// Word's Documents, ActiveDocument, NormalTemplate, Templates, OrganizerCopy/OrganizerDelete;
// Excel's Workbooks, ActiveWorkbook, ActiveWindow; Access's CurrentProject, CurrentObjectName,
// CurrentObjectType, SysCmd; MapPoint's RemoveCommands. An event is raised by name with its
// arguments given as text (RaiseEvent).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace OfficeHost
{
	public class HostApplicationImpl : ConnectionPointContainer
	{
		private readonly Guid eventsIID;
		private readonly CommandBarsImpl commandBars;
		private readonly HostCollection documents = new HostCollection(), templates = new HostCollection();
		private readonly HostObject project;
		private int objectState;

		/// <param name="name">The host's Name, e.g. "Microsoft Word".</param>
		/// <param name="eventsIID">The IID of the host's application events interface.</param>
		public HostApplicationImpl(string name, Guid eventsIID) : base(eventsIID)
		{
			Name = name;
			this.eventsIID = eventsIID;
			commandBars = new CommandBarsImpl(this);
			NormalTemplate = new HostObject(this, "Normal.dot", "");
			templates.Add(NormalTemplate);
			project = new HostObject(this, "", "");
			CurrentObjectName = "";
			CurrentObjectType = -1;
		}

		public string Name { get; private set; }
		public Microsoft.Office.Core.CommandBars CommandBars { get { return commandBars; } }
		public bool HasQuit { get; private set; }

		/// <summary>Word's open documents and Excel's open workbooks (one list); the last opened is active.</summary>
		public HostCollection Documents { get { return documents; } }
		public HostCollection Workbooks { get { return documents; } }
		public HostObject ActiveDocument { get { return documents.Count == 0 ? null : (HostObject)documents.Item(documents.Count); } }
		public HostObject ActiveWorkbook { get { return ActiveDocument; } }
		public HostObject ActiveWindow { get { return ActiveDocument == null ? null : ActiveDocument.Window; } }

		/// <summary>Opens a document (workbook) with that text; it becomes the active one.</summary>
		public HostObject Open(string name, string text)
		{
			HostObject doc = new HostObject(this, name, text ?? "");
			documents.Add(doc);
			return doc;
		}

		// Word's templates and its Organizer (command bars are kept by the host, not per template).
		public HostObject NormalTemplate { get; private set; }
		public HostCollection Templates { get { return templates; } }
		public void OrganizerCopy(string Source, string Destination, string Name, int Object) { }
		public void OrganizerDelete(string Source, string Name, int Object) { }

		// Access: the open database and the current object (AcObjectType; -1 none).
		public HostObject CurrentProject { get { return project; } }
		public string CurrentObjectName { get; private set; }
		public int CurrentObjectType { get; private set; }

		public void OpenDatabase(string fullName)
		{
			project.FullName = fullName ?? "";
			project.IsConnected = !string.IsNullOrEmpty(fullName);
			SetCurrentObject("", -1, 0);
		}

		public void SetCurrentObject(string name, int type, int state)
		{
			CurrentObjectName = name;
			CurrentObjectType = type;
			objectState = state;
		}

		/// <summary>Access's SysCmd; only acSysCmdGetObjectState (10) of the current object.</summary>
		public object SysCmd(int Action, object Argument2, object Argument3)
		{
			if (Action != 10) throw new ArgumentException("SysCmd action " + Action + " is not supported");
			return Convert.ToInt32(Argument2) == CurrentObjectType && Convert.ToString(Argument3) == CurrentObjectName ? objectState : 0;
		}

		/// <summary>MapPoint: removes the commands the add-in added; the owners that asked are kept.</summary>
		public void RemoveCommands(object Owner)
		{
			CommandsRemovedBy.Add(Owner);
		}

		public readonly List<object> CommandsRemovedBy = new List<object>();

		public void Quit()
		{
			if (HasQuit) return;
			HasQuit = true;
			Raise(eventsIID, "Quit");
		}

		/// <summary>
		/// Raises an application event by name, with the arguments as text: a value argument is the
		/// text converted; an object argument is the open document of that name, or else an object
		/// so named (none without text). Returns the ref arguments as the sinks left them
		/// ("cancel=True").
		/// </summary>
		public string RaiseEvent(string name, params string[] words)
		{
			ParameterInfo[] ps = EventParameters(eventsIID, name);
			if (ps == null) throw new ArgumentException("no add-in handles the event " + name);
			object[] args = new object[ps.Length];
			for (int i = 0; i < ps.Length; i++)
			{
				Type t = ps[i].ParameterType.IsByRef ? ps[i].ParameterType.GetElementType() : ps[i].ParameterType;
				string w = i < words.Length ? words[i] : null;
				if (t == typeof(object)) args[i] = w == null ? null : (documents.Find(w) ?? new HostObject(this, w, ""));
				else if (w == null) args[i] = t.IsValueType ? Activator.CreateInstance(t) : null;
				else args[i] = Convert.ChangeType(w, t, CultureInfo.InvariantCulture);
			}
			Raise(eventsIID, name, args);
			StringBuilder s = new StringBuilder();
			for (int i = 0; i < ps.Length; i++)
				if (ps[i].ParameterType.IsByRef) s.Append(s.Length > 0 ? " " : "").Append(ps[i].Name).Append('=').Append(args[i]);
			return s.ToString();
		}
	}

	/// <summary>A host object read late-bound: a document, workbook, window, template or Access project.</summary>
	public class HostObject
	{
		private readonly HostApplicationImpl app;
		private HostObject window;

		public HostObject(HostApplicationImpl app, string name, string text)
		{
			this.app = app;
			Name = name;
			FullName = name;
			Words = new HostCollection();
			foreach (string w in text.Split(new char[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)) Words.Add(w);
		}

		public string Name { get; set; }
		public string FullName { get; set; }
		public bool Saved { get; set; }
		public bool IsConnected { get; set; }
		public HostCollection Words { get; private set; }
		public Microsoft.Office.Core.CommandBars CommandBars { get { return app.CommandBars; } }
		public HostObject Window { get { return window ?? (window = new HostObject(app, Name + ":1", "")); } }
		public override string ToString() { return Name; }
	}

	/// <summary>A host collection: Count and Item(index from 1).</summary>
	public class HostCollection
	{
		private readonly List<object> items = new List<object>();

		public int Count { get { return items.Count; } }
		public object Item(object Index) { return items[Convert.ToInt32(Index) - 1]; }
		public void Add(object item) { items.Add(item); }

		public HostObject Find(string name)
		{
			return items.Find(o => o is HostObject && ((HostObject)o).Name == name) as HostObject;
		}
	}
}
