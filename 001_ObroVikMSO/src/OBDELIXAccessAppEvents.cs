namespace ObroVik.MSO
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Represents the Microsoft Access events. Access has no application event source, so the
	/// module polls the host on a timer (AccessTick) and raises these. Handler exceptions are
	/// reported through AddinModule.DoError.
	/// </summary>
	[ToolboxItem(false)]
	[DesignTimeVisible(true)]
	[ComVisible(false)]
	[ToolboxBitmap(typeof(OBDELIXAccessAppEvents), "Access.bmp")]
	public class OBDELIXAccessAppEvents : OBDELIXBaseAppEvents
	{
		public OBDELIXAccessAppEvents(System.ComponentModel.IContainer container)
		{
			container.Add(this);
		}

		public OBDELIXAccessAppEvents()
		{
		}

		/// <summary>
		/// Occurs when a database is opened, or another database replaces the open one.
		/// </summary>
		[Category("Application")]
		public event EventHandler OpenDatabase;

		/// <summary>
		/// Occurs when the open database is closed or replaced.
		/// </summary>
		[Category("Application")]
		public event EventHandler CloseDatabase;

		/// <summary>
		/// Occurs when the name, type or state of the current database object changes.
		/// </summary>
		[Category("Application")]
		public event OBDELIXAccessObjectChanged_EventHandler CurrentObjectChanged;

		/// <summary>
		/// Occurs on a timer tick in which the current object did not change.
		/// </summary>
		[Category("Application")]
		public event EventHandler AccessIdle;

		[Browsable(false)]
		public override string ClassName
		{
			get { return "Microsoft Access Events"; }
		}

		internal void DoOpenDatabase()
		{
			DoEvent(OpenDatabase);
		}

		internal void DoCloseDatabase()
		{
			DoEvent(CloseDatabase);
		}

		internal void DoCurrentObjectChanged(string name, OBDELIXAcObjectType objType, OBDELIXAcObjectState objState)
		{
			if (CurrentObjectChanged != null)
				try
				{
					CurrentObjectChanged(this, name, objType, objState);
				}
				catch (Exception ex)
				{
					AddinModule.DoError(ex);
				}
		}

		internal void DoAccessIdle()
		{
			DoEvent(AccessIdle);
		}
	}
}
