// Stand-in for Office's command bars and COM add-in list (Microsoft.Office.Core) and the add-in interface
// (Extensibility) (not Office code): bars and controls are kept in memory (as temporary ones), a button's Execute()
// fires its Click as a user's click would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core
{
	public enum MsoControlType { msoControlButton = 1, msoControlEdit = 2, msoControlDropdown = 3, msoControlComboBox = 4 }
	public enum MsoButtonStyle { msoButtonIconAndCaption = 3 }
	public enum MsoBarPosition { msoBarTop = 1, msoBarFloating = 4, msoBarMenuBar = 6 }

	public delegate void _CommandBarButtonEvents_ClickEventHandler(CommandBarButton Ctrl, ref bool CancelDefault);

	static class Arg
	{
		public static bool Given(object o) { return o != null && !(o is Missing); }
	}

	/// <summary>The command bars of an explorer or inspector window.</summary>
	public class CommandBars
	{
		readonly List<CommandBar> bars = new List<CommandBar>();
		readonly object parent;

		internal CommandBars(object parent, params string[] builtIn)
		{
			this.parent = parent;
			foreach (string name in builtIn)
				bars.Add(new CommandBar(this, name, name == "Menu Bar" ? MsoBarPosition.msoBarMenuBar : MsoBarPosition.msoBarTop, true));
		}

		public int Count { get { return bars.Count; } }
		public object Parent { get { return parent; } }

		/// <summary>By 1-based position, or by name (null when there is no bar of that name).</summary>
		public CommandBar this[object Index]
		{
			get
			{
				if (Index is string)
					return bars.FirstOrDefault(b => string.Equals(b.Name, (string)Index, StringComparison.OrdinalIgnoreCase));
				int i = Convert.ToInt32(Index);
				if (i < 1 || i > bars.Count)
					throw new COMException("Invalid procedure call or argument.");
				return bars[i - 1];
			}
		}

		/// <summary>Adds a toolbar (a name already used is refused, as Office does).</summary>
		public CommandBar Add(object Name = null, object Position = null, object MenuBar = null, object Temporary = null)
		{
			string name = Arg.Given(Name) ? Name.ToString() : "Custom " + (bars.Count(b => !b.BuiltIn) + 1);
			if (this[name] != null)
				throw new COMException("Invalid procedure call or argument: a command bar named " + name + " exists.");
			CommandBar bar = new CommandBar(this, name, Arg.Given(Position) ? (MsoBarPosition)Convert.ToInt32(Position) : MsoBarPosition.msoBarFloating, false);
			bars.Add(bar);
			return bar;
		}

		internal void Remove(CommandBar bar) { bars.Remove(bar); }
	}

	public class CommandBar
	{
		readonly CommandBars owner;

		internal CommandBar(CommandBars owner, string name, MsoBarPosition position, bool builtIn)
		{
			this.owner = owner;
			Name = name;
			BuiltIn = builtIn;
			Visible = builtIn;
			Controls = new CommandBarControls(this);
		}

		public string Name { get; set; }
		public bool Visible { get; set; }
		public bool BuiltIn { get; private set; }
		public CommandBarControls Controls { get; private set; }
		/// <summary>The window (Explorer or Inspector) the bar belongs to.</summary>
		public object Parent { get { return owner.Parent; } }

		public void Delete()
		{
			if (BuiltIn)
				throw new COMException("A built-in command bar cannot be deleted.");
			owner.Remove(this);
		}
	}

	public class CommandBarControls : IEnumerable
	{
		readonly List<CommandBarControl> list = new List<CommandBarControl>();
		readonly CommandBar bar;

		internal CommandBarControls(CommandBar bar)
		{
			this.bar = bar;
		}

		public CommandBar Parent { get { return bar; } }

		/// <summary>By 1-based position, or by caption.</summary>
		public CommandBarControl this[object Index]
		{
			get
			{
				CommandBarControl c = Index is string ? list.FirstOrDefault(x => string.Equals(x.Caption, (string)Index, StringComparison.OrdinalIgnoreCase))
					: Convert.ToInt32(Index) >= 1 && Convert.ToInt32(Index) <= list.Count ? list[Convert.ToInt32(Index) - 1] : null;
				if (c == null)
					throw new COMException("Invalid procedure call or argument.");
				return c;
			}
		}

		/// <summary>Adds a control: a button gives a CommandBarButton, a drop-down, combo box or edit box a CommandBarComboBox; Before is a 1-based position.</summary>
		public CommandBarControl Add(object Type = null, object Id = null, object Parameter = null, object Before = null, object Temporary = null)
		{
			MsoControlType type = Arg.Given(Type) ? (MsoControlType)Convert.ToInt32(Type) : MsoControlType.msoControlButton;
			CommandBarControl c;
			switch (type)
			{
				case MsoControlType.msoControlButton: c = new CommandBarButton(); break;
				case MsoControlType.msoControlEdit:
				case MsoControlType.msoControlDropdown:
				case MsoControlType.msoControlComboBox: c = new CommandBarComboBox(); break;
				default: c = new CommandBarControl(); break;
			}
			c.owner = this;
			c.Type = type;
			int at = Arg.Given(Before) ? Math.Max(0, Math.Min(list.Count, Convert.ToInt32(Before) - 1)) : list.Count;
			list.Insert(at, c);
			return c;
		}

		public IEnumerator GetEnumerator() { return list.ToList().GetEnumerator(); }
	}

	public class CommandBarControl
	{
		internal CommandBarControls owner;

		internal CommandBarControl()
		{
			Visible = true;
			Enabled = true;
			Width = 23;
		}

		public MsoControlType Type { get; internal set; }
		public string Caption { get; set; }
		public string TooltipText { get; set; }
		public bool Visible { get; set; }
		public bool Enabled { get; set; }
		public int Width { get; set; }
		/// <summary>The bar the control is on.</summary>
		public CommandBar Parent { get { return owner.Parent; } }
		/// <summary>The number of entries a user sees in the control (the list of a drop-down).</summary>
		public virtual int accChildCount { get { return 0; } }

		/// <summary>What a user's click does (a button fires Click).</summary>
		public virtual void Execute() { }
	}

	public class CommandBarButton : CommandBarControl
	{
		internal CommandBarButton() { }

		public MsoButtonStyle Style { get; set; }

		/// <summary>Takes the button's picture from the clipboard (the stand-in only notes it).</summary>
		public void PasteFace()
		{
		}

		public event _CommandBarButtonEvents_ClickEventHandler Click;

		/// <summary>Clicks the button: Click fires.</summary>
		public override void Execute()
		{
			if (Enabled)
				OutlookStandIn.Session.Raise(Click, "Click", this, false);
		}
	}

	public class CommandBarComboBox : CommandBarControl
	{
		readonly List<string> items = new List<string>();
		string text = "";
		int index;

		internal CommandBarComboBox()
		{
			Width = 100;
		}

		public override int accChildCount { get { return items.Count; } }

		/// <summary>The 1-based position of the chosen entry (0: none).</summary>
		public int ListIndex
		{
			get { return index; }
			set
			{
				if (value < 0 || value > items.Count)
					throw new COMException("Invalid procedure call or argument.");
				index = value;
				text = value == 0 ? "" : items[value - 1];
			}
		}

		/// <summary>The text shown: the chosen entry, or what was typed into a combo or edit box.</summary>
		public string Text
		{
			get { return text; }
			set
			{
				text = value ?? "";
				index = items.FindIndex(s => string.Equals(s, text, StringComparison.OrdinalIgnoreCase)) + 1;
			}
		}

		/// <summary>Adds an entry at a 1-based position (missing: at the end).</summary>
		public void AddItem(string Text, object Index = null)
		{
			int at = Arg.Given(Index) ? Math.Max(0, Math.Min(items.Count, Convert.ToInt32(Index) - 1)) : items.Count;
			items.Insert(at, Text);
			if (index > at)
				index++;
		}

		public void Clear()
		{
			items.Clear();
			index = 0;
			text = "";
		}

		public string get_List(int Index)
		{
			if (Index < 1 || Index > items.Count)
				throw new COMException("Invalid procedure call or argument.");
			return items[Index - 1];
		}
	}

	/// <summary>The COM add-ins registered for Outlook (under Software\Microsoft\Office\Outlook\Addins).</summary>
	public class COMAddIns
	{
		readonly List<COMAddIn> list;

		internal COMAddIns(List<COMAddIn> list)
		{
			this.list = list;
		}

		/// <summary>By 1-based position or by ProgId.</summary>
		public COMAddIn Item(object Index)
		{
			COMAddIn a = Index is string ? list.FirstOrDefault(x => string.Equals(x.ProgId, (string)Index, StringComparison.OrdinalIgnoreCase))
				: Convert.ToInt32(Index) >= 1 && Convert.ToInt32(Index) <= list.Count ? list[Convert.ToInt32(Index) - 1] : null;
			if (a == null)
				throw new COMException("The COM add-in " + Index + " is not registered.");
			return a;
		}
	}

	public class COMAddIn
	{
		internal COMAddIn(string progId, string description, bool connect)
		{
			ProgId = progId;
		}

		public string ProgId { get; private set; }
		/// <summary>The object the add-in offers to other programs.</summary>
		public object Object { get; set; }
	}
}

namespace Extensibility
{
	public enum ext_ConnectMode { ext_cm_Startup = 1 }
	public enum ext_DisconnectMode { ext_dm_HostShutdown = 0 }

	/// <summary>The interface an Office COM add-in implements; the host calls it.</summary>
	public interface IDTExtensibility2
	{
		void OnConnection(object Application, ext_ConnectMode ConnectMode, object AddInInst, ref Array custom);
		void OnDisconnection(ext_DisconnectMode RemoveMode, ref Array custom);
		void OnAddInsUpdate(ref Array custom);
		void OnStartupComplete(ref Array custom);
		void OnBeginShutdown(ref Array custom);
	}
}
