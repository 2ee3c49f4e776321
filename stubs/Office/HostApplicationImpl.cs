// Stand-in for the Application object of an Office host other than Outlook (Word, Excel,
// PowerPoint, ...): its Name, its command bars and the connection point of its application events.
// Host-specific members (documents, workbooks, ...) are not there; the framework's late-bound
// reads of them fail as for a host in that state.
using System;

namespace OfficeHost
{
	public class HostApplicationImpl : ConnectionPointContainer
	{
		private readonly Guid eventsIID;
		private readonly CommandBarsImpl commandBars;

		/// <param name="name">The host's Name, e.g. "Microsoft Word".</param>
		/// <param name="eventsIID">The IID of the host's application events interface.</param>
		public HostApplicationImpl(string name, Guid eventsIID) : base(eventsIID)
		{
			Name = name;
			this.eventsIID = eventsIID;
			commandBars = new CommandBarsImpl(this);
			commandBars.AddBuiltIn("Menu Bar", Microsoft.Office.Core.MsoBarType.msoBarTypeMenuBar);
			commandBars.AddBuiltIn("Standard", Microsoft.Office.Core.MsoBarType.msoBarTypeNormal);
		}

		public string Name { get; private set; }
		public Microsoft.Office.Core.CommandBars CommandBars { get { return commandBars; } }
		public bool HasQuit { get; private set; }

		/// <summary>Word's Documents and Excel's Workbooks: the host has none open.</summary>
		public EmptyCollection Documents { get { return new EmptyCollection(); } }
		public EmptyCollection Workbooks { get { return new EmptyCollection(); } }

		public class EmptyCollection
		{
			public int Count { get { return 0; } }
		}

		public void Quit()
		{
			if (HasQuit) return;
			HasQuit = true;
			Raise(eventsIID, "Quit");
		}

		/// <summary>Raises an application event by name, as the host does.</summary>
		public void RaiseEvent(string name, params object[] args)
		{
			Raise(eventsIID, name, args);
		}
	}
}
