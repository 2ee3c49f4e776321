// Stand-in for the command bars of an Office host window: the working objects behind the
// Microsoft.Office.Core interfaces (bars, controls, buttons, combo boxes, pop-ups, COMAddIn).
// A host stand-in creates one CommandBarsImpl per window; PerformClick, Pick and TypeText
// raise Click and Change as a user's action in Office does, and only where a user can reach the
// control: it is enabled, on a bar that is enabled and shown.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;

namespace OfficeHost
{
	internal static class Arg
	{
		public static bool Given(object o)
		{
			return o != null && !(o is System.Reflection.Missing);
		}

		/// <summary>An optional flag: false when not given.</summary>
		public static bool Flag(object o)
		{
			return Given(o) && Convert.ToBoolean(o);
		}

		public static COMException Invalid()
		{
			return new COMException("Invalid procedure call or argument", unchecked((int)0x800A0005));
		}

		public static COMException Deleted()
		{
			return new COMException("The object has been deleted.", unchecked((int)0x80004005));
		}
	}

	public class CommandBarsImpl : ConnectionPointContainer, CommandBars
	{
		// ICommandBarsEvents (OnUpdate).
		public static readonly Guid CommandBarsEventsIID = new Guid("000C0352-0000-0000-C000-000000000046");

		private readonly List<CommandBarImpl> bars = new List<CommandBarImpl>();
		private readonly object parent;

		/// <summary>A window's bars: the host's built-in "Menu Bar" and "Standard".</summary>
		public CommandBarsImpl(object parent) : base(CommandBarsEventsIID)
		{
			this.parent = parent;
			AddBuiltIn("Menu Bar", MsoBarType.msoBarTypeMenuBar);
			AddBuiltIn("Standard", MsoBarType.msoBarTypeNormal);
		}

		public object Parent { get { return parent; } }

		public CommandBar this[object Index]
		{
			get
			{
				if (Index is string)
				{
					CommandBarImpl bar = bars.Find(b => string.Equals(b.Name, (string)Index, StringComparison.OrdinalIgnoreCase)
						|| string.Equals(b.NameLocal, (string)Index, StringComparison.OrdinalIgnoreCase));
					if (bar == null) throw Arg.Invalid();
					return bar;
				}
				int i = Convert.ToInt32(Index);
				if (i < 1 || i > bars.Count) throw Arg.Invalid();
				return bars[i - 1];
			}
		}

		public CommandBar Add(object Name, object Position, object MenuBar, object Temporary)
		{
			string name = Arg.Given(Name) ? (string)Name : "Custom " + (bars.Count + 1);
			if (bars.Exists(b => string.Equals(b.Name, name, StringComparison.OrdinalIgnoreCase))) throw Arg.Invalid();
			bool menu = Arg.Flag(MenuBar);
			CommandBarImpl bar = new CommandBarImpl(this, name, menu ? MsoBarType.msoBarTypeMenuBar : MsoBarType.msoBarTypeNormal, false);
			if (Arg.Given(Position)) bar.Position = (MsoBarPosition)Convert.ToInt32(Position);
			else if (menu) bar.Position = MsoBarPosition.msoBarMenuBar;
			// The Temporary flag is only stored here and nothing removes the bar later, whereas
			// Office deletes a temporary bar when the host application closes.
			bar.Temporary = Arg.Flag(Temporary);
			bars.Add(bar);
			return bar;
		}

		/// <summary>A bar the host itself has (built in: it cannot be deleted).</summary>
		private void AddBuiltIn(string name, MsoBarType type)
		{
			CommandBarImpl bar = new CommandBarImpl(this, name, type, true);
			bar.Visible = true;
			bars.Add(bar);
		}

		public CommandBarControl FindControl(object Type, object Id, object Tag, object Visible)
		{
			foreach (CommandBarImpl bar in bars)
			{
				CommandBarControl c = bar.FindControl(Type, Id, Tag, Visible, true);
				if (c != null) return c;
			}
			return null;
		}

		/// <summary>The bars, for a host that shows them.</summary>
		public IList<CommandBarImpl> Bars { get { return bars.AsReadOnly(); } }

		internal int IndexOf(CommandBarImpl bar) { return bars.IndexOf(bar) + 1; }
		internal void Remove(CommandBarImpl bar) { bars.Remove(bar); }
	}

	public class CommandBarImpl : CommandBar
	{
		private readonly CommandBarsImpl owner;
		private readonly CommandBarControlsImpl controls;
		internal CommandBarPopupImpl popup;
		private bool deleted;
		private string name, nameLocal, context = "";
		private bool visible, enabled = true, adaptiveMenu;
		private int left, top, width = 200, height = 26, rowIndex = 1;
		private MsoBarPosition position = MsoBarPosition.msoBarTop;
		private MsoBarProtection protection;
		private readonly MsoBarType type;
		private readonly bool builtIn;

		internal CommandBarImpl(CommandBarsImpl owner, string name, MsoBarType type, bool builtIn)
		{
			this.owner = owner;
			this.name = this.nameLocal = name;
			this.type = type;
			this.builtIn = builtIn;
			controls = new CommandBarControlsImpl(this);
			if (type == MsoBarType.msoBarTypePopup) position = MsoBarPosition.msoBarPopup;
		}

		public bool Temporary { get; set; }

		internal bool IsDeleted
		{
			get { return deleted || (popup != null && popup.IsDeleted); }
		}

		internal void Live()
		{
			if (IsDeleted) throw Arg.Deleted();
		}

		public bool AdaptiveMenu { get { Live(); return adaptiveMenu; } set { Live(); adaptiveMenu = value; } }
		public bool BuiltIn { get { Live(); return builtIn; } }
		public string Context { get { Live(); return context; } set { Live(); context = value; } }
		public CommandBarControls Controls { get { Live(); return controls; } }
		public bool Enabled { get { Live(); return enabled; } set { Live(); enabled = value; } }
		/// <summary>
		/// Height here stays at its starting value of 26, and Width stays at 200, because nothing
		/// lays the bar out; in Office both give the bar's actual size in pixels.
		/// </summary>
		public int Height { get { Live(); return height; } }
		public int Index { get { Live(); return popup != null ? 0 : owner.IndexOf(this); } }
		public int Left { get { Live(); return left; } set { Live(); left = value; } }
		public string Name { get { Live(); return name; } set { Live(); name = value; } }
		public string NameLocal { get { Live(); return nameLocal; } set { Live(); nameLocal = value; } }
		public object Parent { get { Live(); return popup != null ? (object)popup : owner.Parent; } }
		public MsoBarPosition Position { get { Live(); return position; } set { Live(); position = value; } }
		public MsoBarProtection Protection { get { Live(); return protection; } set { Live(); protection = value; } }
		public int RowIndex { get { Live(); return rowIndex; } set { Live(); rowIndex = value; } }
		public int Top { get { Live(); return top; } set { Live(); top = value; } }
		public MsoBarType Type { get { Live(); return type; } }
		public bool Visible { get { Live(); return visible; } set { Live(); visible = value; } }
		public int Width { get { Live(); return width; } }

		public void Delete()
		{
			Live();
			if (builtIn || popup != null) throw Arg.Invalid();
			owner.Remove(this);
			deleted = true;
		}

		public CommandBarControl FindControl(object Type, object Id, object Tag, object Visible, object Recursive)
		{
			Live();
			bool onlyVisible = Arg.Flag(Visible);
			bool recursive = Arg.Flag(Recursive);
			for (int i = 1; i <= controls.Count; i++)
			{
				CommandBarControlImpl c = controls.At(i);
				if (onlyVisible && !c.Visible) continue;
				if ((!Arg.Given(Type) || (int)c.Type == Convert.ToInt32(Type))
					&& (!Arg.Given(Id) || c.Id == Convert.ToInt32(Id))
					&& (!Arg.Given(Tag) || c.Tag == Convert.ToString(Tag)))
					return c;
				if (recursive && c is CommandBarPopupImpl)
				{
					CommandBarControl found = ((CommandBarPopupImpl)c).CommandBar.FindControl(Type, Id, Tag, Visible, Recursive);
					if (found != null) return found;
				}
			}
			return null;
		}
	}

	public class CommandBarControlsImpl : CommandBarControls
	{
		private readonly CommandBarImpl bar;
		private readonly List<CommandBarControlImpl> list = new List<CommandBarControlImpl>();

		internal CommandBarControlsImpl(CommandBarImpl bar)
		{
			this.bar = bar;
		}

		public int Count { get { bar.Live(); return list.Count; } }

		internal CommandBarControlImpl At(int i) { return list[i - 1]; }

		public CommandBarControl this[object Index]
		{
			get
			{
				bar.Live();
				if (Index is string)
				{
					CommandBarControlImpl c = list.Find(x => string.Equals(x.Caption, (string)Index, StringComparison.OrdinalIgnoreCase));
					if (c == null) throw Arg.Invalid();
					return c;
				}
				int i = Convert.ToInt32(Index);
				if (i < 1 || i > list.Count) throw Arg.Invalid();
				return list[i - 1];
			}
		}

		public CommandBarControl Add(object Type, object Id, object Parameter, object Before, object Temporary)
		{
			bar.Live();
			MsoControlType type = Arg.Given(Type) ? (MsoControlType)Convert.ToInt32(Type) : MsoControlType.msoControlButton;
			// An Id other than 1 is only stored, so the new control has no caption or action;
			// Office instead adds a copy of that built-in control with its own caption and action.
			int id = Arg.Given(Id) ? Convert.ToInt32(Id) : 1;
			CommandBarControlImpl c;
			switch (type)
			{
				case MsoControlType.msoControlButton: c = new CommandBarButtonImpl(); break;
				case MsoControlType.msoControlEdit:
				case MsoControlType.msoControlDropdown:
				case MsoControlType.msoControlComboBox: c = new CommandBarComboBoxImpl(type); break;
				case MsoControlType.msoControlPopup: c = new CommandBarPopupImpl(); break;
				default: c = new CommandBarControlImpl(type); break;
			}
			c.Init(id, Arg.Flag(Temporary));
			Insert(c, Before);
			if (Arg.Given(Parameter)) c.Parameter = Convert.ToString(Parameter);
			return c;
		}

		internal void Insert(CommandBarControlImpl c, object before)
		{
			int at = Arg.Given(before) ? Convert.ToInt32(before) : list.Count + 1;
			if (at < 1 || at > list.Count + 1) throw Arg.Invalid();
			list.Insert(at - 1, c);
			c.owner = this;
		}

		internal void Remove(CommandBarControlImpl c) { list.Remove(c); }
		internal int IndexOf(CommandBarControlImpl c) { return list.IndexOf(c) + 1; }
		internal CommandBarImpl Bar { get { return bar; } }
	}

	public class CommandBarControlImpl : CommandBarControl
	{
		private static int lastInstanceId;

		internal CommandBarControlsImpl owner;
		private bool deleted;
		private readonly MsoControlType type;
		private int id = 1;
		private string caption = "", descriptionText = "", helpFile = "", onAction = "", parameter = "", tag = "", tooltipText = "";
		private bool beginGroup, enabled = true, visible = true;
		private int height = 22, width = 23, helpContextId, priority = 1;
		private MsoControlOLEUsage oleUsage = MsoControlOLEUsage.msoControlOLEUsageBoth;

		public CommandBarControlImpl(MsoControlType type)
		{
			this.type = type;
			InstanceId = System.Threading.Interlocked.Increment(ref lastInstanceId);
		}

		internal void Init(int id, bool temporary)
		{
			this.id = id;
			Temporary = temporary;
		}

		public bool Temporary { get; set; }
		public int InstanceId { get; private set; }

		internal bool IsDeleted
		{
			get { return deleted || owner == null || owner.Bar.IsDeleted; }
		}

		protected void Live()
		{
			if (IsDeleted) throw Arg.Deleted();
		}

		/// <summary>Whether a user can act on the control: it is enabled and shown, and its bar is within reach. A bar is
		/// within reach when it is enabled and shown, or, for a pop-up's bar, enabled with its pop-up control within reach.</summary>
		internal bool UserCanReach
		{
			get
			{
				CommandBarImpl bar = owner.Bar;
				return Enabled && Visible && bar.Enabled && (bar.popup != null ? bar.popup.UserCanReach : bar.Visible);
			}
		}

		public bool BeginGroup { get { Live(); return beginGroup; } set { Live(); beginGroup = value; } }
		public bool BuiltIn { get { Live(); return id != 1; } }
		public string Caption { get { Live(); return caption; } set { Live(); caption = value ?? ""; } }
		public string DescriptionText { get { Live(); return descriptionText; } set { Live(); descriptionText = value ?? ""; } }
		public bool Enabled { get { Live(); return enabled; } set { Live(); enabled = value; } }
		public int Height { get { Live(); return height; } set { Live(); height = value; } }
		public int HelpContextId { get { Live(); return helpContextId; } set { Live(); helpContextId = value; } }
		public string HelpFile { get { Live(); return helpFile; } set { Live(); helpFile = value ?? ""; } }
		public int Id { get { Live(); return id; } }
		public int Index { get { Live(); return owner.IndexOf(this); } }
		/// <summary>
		/// This stub always reports false, whereas in Office the property is true when the control
		/// is hidden because its bar is too small to show it.
		/// </summary>
		public bool IsPriorityDropped { get { Live(); return false; } }
		/// <summary>
		/// In this stub Left is the control's 1-based place in the bar minus one, times its width
		/// (the third control with width 23 gives 46), and Top is always 0; Office gives both as
		/// distances in pixels from the screen's edges.
		/// </summary>
		public int Left { get { Live(); return (Index - 1) * width; } }
		public MsoControlOLEUsage OLEUsage { get { Live(); return oleUsage; } set { Live(); oleUsage = value; } }
		public string OnAction { get { Live(); return onAction; } set { Live(); onAction = value ?? ""; } }
		public string Parameter { get { Live(); return parameter; } set { Live(); parameter = value ?? ""; } }
		public CommandBar Parent { get { Live(); return owner.Bar; } }
		public int Priority { get { Live(); return priority; } set { Live(); priority = value; } }
		public string Tag { get { Live(); return tag; } set { Live(); tag = value ?? ""; } }
		public string TooltipText { get { Live(); return tooltipText; } set { Live(); tooltipText = value ?? ""; } }
		public int Top { get { Live(); return 0; } }
		public MsoControlType Type { get { Live(); return type; } }
		public bool Visible { get { Live(); return visible; } set { Live(); visible = value; } }
		public int Width { get { Live(); return width; } set { Live(); width = value; } }

		/// <summary>
		/// The Temporary argument is ignored and the control is removed for good; in Office,
		/// passing true removes it only for the current session.
		/// </summary>
		public void Delete(object Temporary)
		{
			Live();
			owner.Remove(this);
			deleted = true;
		}

		public CommandBarControl Move(object Bar, object Before)
		{
			Live();
			CommandBarImpl target = Arg.Given(Bar) ? (CommandBarImpl)Bar : owner.Bar;
			target.Live();
			owner.Remove(this);
			((CommandBarControlsImpl)target.Controls).Insert(this, Before);
			return this;
		}

		public void Reset()
		{
			Live();
			if (BuiltIn) { caption = ""; enabled = true; visible = true; }
		}

		/// <summary>Invokes each handler of an event apart: a failing handler does not stop the host.</summary>
		internal static void RaiseEach(Delegate handlers, object[] args)
		{
			if (handlers == null) return;
			foreach (Delegate d in handlers.GetInvocationList())
			{
				try
				{
					d.Method.Invoke(d.Target, args);
				}
				catch (System.Reflection.TargetInvocationException e)
				{
					Console.Error.WriteLine("host: event handler failed: {0}: {1}", e.InnerException.GetType().Name, e.InnerException.Message);
				}
			}
		}
	}

	public class CommandBarButtonImpl : CommandBarControlImpl, CommandBarButton
	{
		private MsoButtonStyle style = MsoButtonStyle.msoButtonAutomatic;
		private stdole.IPictureDisp picture;

		public CommandBarButtonImpl() : base(MsoControlType.msoControlButton) { }

		public event _CommandBarButtonEvents_ClickEventHandler Click;

		public stdole.IPictureDisp Picture { get { Live(); return picture; } set { Live(); picture = value; } }
		public MsoButtonStyle Style { get { Live(); return style; } set { Live(); style = value; } }

		/// <summary>A user's click: raises Click unless the user cannot reach the button. Returns whether it was raised.</summary>
		public bool PerformClick()
		{
			if (!UserCanReach) return false;
			// The second argument is the CancelDefault flag; this stub never reads its value after
			// the handlers run, while in Office a handler that sets it to true stops the button's
			// built-in action.
			RaiseEach(Click, new object[] { this, false });
			return true;
		}

	}

	public class CommandBarComboBoxImpl : CommandBarControlImpl, CommandBarComboBox
	{
		private readonly List<string> items = new List<string>();
		private int listIndex, dropDownLines, dropDownWidth, listHeaderCount = -1;
		private string text = "";
		private MsoComboStyle style = MsoComboStyle.msoComboNormal;

		public CommandBarComboBoxImpl(MsoControlType type) : base(type) { }

		public event _CommandBarComboBoxEvents_ChangeEventHandler Change;

		public int DropDownLines { get { Live(); return dropDownLines; } set { Live(); dropDownLines = value; } }
		public int DropDownWidth { get { Live(); return dropDownWidth; } set { Live(); dropDownWidth = value; } }
		public int ListCount { get { Live(); return items.Count; } }
		public int ListHeaderCount { get { Live(); return listHeaderCount; } set { Live(); listHeaderCount = value; } }
		public MsoComboStyle Style { get { Live(); return style; } set { Live(); style = value; } }

		public int ListIndex
		{
			get { Live(); return listIndex; }
			set
			{
				Live();
				if (value < 0 || value > items.Count) throw Arg.Invalid();
				listIndex = value;
				text = value == 0 ? "" : items[value - 1];
			}
		}

		public string Text
		{
			get { Live(); return text; }
			set
			{
				Live();
				text = value ?? "";
				listIndex = items.IndexOf(text) + 1;
			}
		}

		public void AddItem(string Text, object Index)
		{
			Live();
			int at = Arg.Given(Index) ? Convert.ToInt32(Index) : items.Count + 1;
			if (at < 1 || at > items.Count + 1) throw Arg.Invalid();
			items.Insert(at - 1, Text ?? "");
			if (listIndex >= at) listIndex++;
		}

		public void Clear()
		{
			Live();
			items.Clear();
			listIndex = 0;
		}

		public string get_List(int Index)
		{
			Live();
			if (Index < 1 || Index > items.Count) throw Arg.Invalid();
			return items[Index - 1];
		}

		public void set_List(int Index, string pbstrItem)
		{
			Live();
			if (Index < 1 || Index > items.Count) throw Arg.Invalid();
			items[Index - 1] = pbstrItem ?? "";
			if (listIndex == Index) text = items[Index - 1];
		}

		public void RemoveItem(int Index)
		{
			Live();
			if (Index < 1 || Index > items.Count) throw Arg.Invalid();
			items.RemoveAt(Index - 1);
			if (listIndex == Index) { listIndex = 0; text = ""; }
			else if (listIndex > Index) listIndex--;
		}

		/// <summary>A user picks item <paramref name="index"/> (1-based): raises Change unless the user cannot reach the box.</summary>
		public bool Pick(int index)
		{
			return UserChange(() => ListIndex = index);
		}

		/// <summary>A user types <paramref name="value"/> into the box: raises Change unless the user cannot reach the box.</summary>
		public bool TypeText(string value)
		{
			return UserChange(() => Text = value);
		}

		private bool UserChange(Action change)
		{
			if (!UserCanReach) return false;
			change();
			RaiseEach(Change, new object[] { this });
			return true;
		}
	}

	public class CommandBarPopupImpl : CommandBarControlImpl, CommandBarPopup
	{
		private readonly CommandBarImpl commandBar;

		internal CommandBarPopupImpl() : base(MsoControlType.msoControlPopup)
		{
			commandBar = new CommandBarImpl(null, "", MsoBarType.msoBarTypePopup, false);
			commandBar.popup = this;
		}

		public CommandBar CommandBar { get { Live(); return commandBar; } }
		public CommandBarControls Controls { get { Live(); return commandBar.Controls; } }
	}

	public class COMAddInImpl : COMAddIn
	{
		public COMAddInImpl(string progId)
		{
			ProgId = progId;
		}

		public string ProgId { get; private set; }
	}
}
