// Stand-in for Outlook's Application, NameSpace, Explorer (with its Outlook Bar) and Inspectors (not Outlook code):
// the host's window objects hold what a user would see; their events fire when the stand-in does the thing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;
using OutlookStandIn;

namespace Microsoft.Office.Interop.Outlook
{
	public class Application
	{
		readonly NameSpace mapi = new NameSpace();
		readonly Explorer explorer;
		readonly Inspectors inspectors = new Inspectors();
		readonly COMAddIns addIns;

		internal Application(List<COMAddIn> addIns)
		{
			this.addIns = new COMAddIns(addIns);
			explorer = new Explorer(OutlookStandIn.Session.Wrap(OutlookStandIn.Session.DefaultFolder(OlDefaultFolders.olFolderInbox)));
		}

		/// <summary>Outlook 2003.</summary>
		public string Version { get { return "11.0.0.8169"; } }
		public NameSpace Session { get { return mapi; } }
		public Inspectors Inspectors { get { return inspectors; } }
		public COMAddIns COMAddIns { get { return addIns; } }

		/// <summary>The MAPI namespace (the only one Outlook has).</summary>
		public NameSpace GetNamespace(string Type)
		{
			if (!string.Equals(Type, "MAPI", StringComparison.OrdinalIgnoreCase))
				throw new COMException("Namespace " + Type + " is not supported.");
			return mapi;
		}

		/// <summary>A new unsaved item; Save() puts it into the default folder of its kind (a mail into Drafts).</summary>
		public object CreateItem(OlItemType ItemType)
		{
			return OutlookStandIn.Session.NewItem(ItemType);
		}

		public Explorer ActiveExplorer() { return explorer; }

		public Inspector ActiveInspector() { return inspectors.Count > 0 ? inspectors.Item(inspectors.Count) : null; }

		/// <summary>Closes Outlook's windows and marks the application as quitting.</summary>
		public void Quit()
		{
			while (inspectors.Count > 0)
				inspectors.Item(1).Close(OlInspectorClose.olDiscard);
		}

		/// <summary>Fires when a mail is sent (MailItem.Send), before it leaves; Cancel keeps it.</summary>
		public event ApplicationEvents_11_ItemSendEventHandler ItemSend;

		internal void FireItemSend(object item, ref bool cancel)
		{
			object[] args = { item, cancel };
			OutlookStandIn.Session.Raise(ItemSend, "ItemSend", args);
			cancel = (bool)args[1];
		}

		/// <summary>Fires when mail arrives (Session.Deliver), with the EntryIDs of the received items, comma-separated.</summary>
		public event ApplicationEvents_11_NewMailExEventHandler NewMailEx;

		internal void FireNewMailEx(string entryIDCollection)
		{
			OutlookStandIn.Session.Raise(NewMailEx, "NewMailEx", entryIDCollection);
		}
	}

	public class NameSpace
	{
		internal NameSpace() { }

		/// <summary>The top folders of the stores of the profile (the default store first).</summary>
		public Folders Folders { get { return new Folders(null); } }

		public MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType)
		{
			return OutlookStandIn.Session.Wrap(OutlookStandIn.Session.DefaultFolder(FolderType));
		}

		/// <summary>The folder with that entry id, in whatever open store it is.</summary>
		public MAPIFolder GetFolderFromID(string EntryIDFolder, object EntryIDStore = null)
		{
			FolderData f = OutlookStandIn.Session.FolderById(EntryIDFolder);
			if (f == null)
				throw new COMException("The operation failed. An object could not be found. (folder " + EntryIDFolder + ")");
			return OutlookStandIn.Session.Wrap(f);
		}

		/// <summary>The item with that entry id, in whatever open store it is (the store id is not needed to find it).</summary>
		public object GetItemFromID(string EntryIDItem, object EntryIDStore = null)
		{
			IStoredItem item = OutlookStandIn.Session.FindItem(EntryIDItem);
			if (item == null)
				throw new COMException("The operation failed. An object could not be found. (item " + EntryIDItem + ")");
			return item;
		}

		/// <summary>Takes the store whose top folder is given out of the profile (its file stays).</summary>
		public void RemoveStore(MAPIFolder Folder)
		{
			OutlookStandIn.Session.RemoveStore(Folder.data);
		}

		/// <summary>The Select Folder dialog: prints what it shows; the stand-in user picks the Inbox.</summary>
		public MAPIFolder PickFolder()
		{
			MAPIFolder inbox = GetDefaultFolder(OlDefaultFolders.olFolderInbox);
			Console.WriteLine("[Outlook] Select Folder dialog: " + string.Join(", ", OutlookStandIn.Session.Roots.Select(r => r.Name)) + " - chosen: " + inbox.FolderPath);
			return inbox;
		}
	}

	public class Explorer
	{
		MAPIFolder current;
		readonly List<object> selection = new List<object>();
		readonly CommandBars bars;
		readonly Panes panes = new Panes();

		internal Explorer(MAPIFolder folder)
		{
			current = folder;
			bars = new CommandBars(this, "Menu Bar", "Standard", "Advanced", "Web");
		}

		/// <summary>The folder shown; setting another one fires FolderSwitch (and clears the selection).</summary>
		public MAPIFolder CurrentFolder
		{
			get { return current; }
			set
			{
				if (value == null || value == current)
					return;
				current = value;
				selection.Clear();
				OutlookStandIn.Session.Raise(FolderSwitch, "FolderSwitch");
			}
		}

		public Selection Selection { get { return new Selection(selection); } }
		public CommandBars CommandBars { get { return bars; } }
		public Panes Panes { get { return panes; } }

		/// <summary>Selects an item in the explorer (as the user clicking it with Ctrl).</summary>
		public void AddToSelection(object Item)
		{
			if (!selection.Contains(Item))
				selection.Add(Item);
		}

		public void ClearSelection() { selection.Clear(); }

		public event ExplorerEvents_FolderSwitchEventHandler FolderSwitch;
	}

	public class Selection
	{
		readonly List<object> items;

		internal Selection(List<object> items)
		{
			this.items = new List<object>(items);
		}

		public int Count { get { return items.Count; } }

		public object Item(object Index)
		{
			int i = Convert.ToInt32(Index);
			if (i < 1 || i > items.Count)
				throw new COMException("Array index out of bounds.");
			return items[i - 1];
		}
	}

	/// <summary>The panes of an explorer; the Outlook Bar is "OutlookBar".</summary>
	public class Panes
	{
		readonly OutlookBarPane bar = new OutlookBarPane();

		internal Panes() { }

		public object Item(object Index)
		{
			if (string.Equals(Convert.ToString(Index), "OutlookBar", StringComparison.OrdinalIgnoreCase) || Convert.ToString(Index) == "1")
				return bar;
			throw new COMException("The pane " + Index + " is not shown.");
		}
	}

	public class OutlookBarPane
	{
		internal OutlookBarPane() { }

		public OutlookBarStorage Contents { get { return new OutlookBarStorage(); } }
	}

	/// <summary>The groups and shortcuts of the Outlook Bar; kept in the profile (shortcuts.txt) across starts.</summary>
	public class OutlookBarStorage
	{
		internal static readonly List<OutlookBarGroup> groups = new List<OutlookBarGroup>();
		static string file;

		internal OutlookBarStorage() { }

		public OutlookBarGroups Groups { get { return new OutlookBarGroups(); } }

		internal static void Load(string path)
		{
			file = path;
			groups.Clear();
			if (!File.Exists(path))
			{
				AddDefaults("Outlook Shortcuts", OlDefaultFolders.olFolderInbox, OlDefaultFolders.olFolderCalendar, OlDefaultFolders.olFolderContacts,
					OlDefaultFolders.olFolderTasks, OlDefaultFolders.olFolderDeletedItems);
				AddDefaults("My Shortcuts", OlDefaultFolders.olFolderDrafts, OlDefaultFolders.olFolderSentMail);
				AddDefaults("Other Shortcuts");
				Save();
				return;
			}
			foreach (string line in File.ReadAllLines(path))
			{
				string[] f = line.Split('\t');
				if (f[0] == "group" && f.Length > 1)
					groups.Add(new OutlookBarGroup(f[1]));
				else if (f[0] == "shortcut" && f.Length > 2 && groups.Count > 0)
					groups[groups.Count - 1].shortcuts.Add(new OutlookBarShortcut(f[1], f[2]));
			}
		}

		static void AddDefaults(string name, params OlDefaultFolders[] folders)
		{
			OutlookBarGroup g = new OutlookBarGroup(name);
			foreach (OlDefaultFolders f in folders)
			{
				FolderData d = OutlookStandIn.Session.DefaultFolder(f);
				g.shortcuts.Add(new OutlookBarShortcut(d.Name, d.EntryID));
			}
			groups.Add(g);
		}

		internal static void Save()
		{
			List<string> lines = new List<string>();
			foreach (OutlookBarGroup g in groups)
			{
				lines.Add("group\t" + g.Name);
				lines.AddRange(g.shortcuts.Select(s => "shortcut\t" + s.Name + "\t" + s.target));
			}
			File.WriteAllLines(file, lines);
		}
	}

	public class OutlookBarGroups
	{
		internal OutlookBarGroups() { }

		public int Count { get { return OutlookBarStorage.groups.Count; } }

		/// <summary>By 1-based position or by name.</summary>
		public OutlookBarGroup Item(object Index)
		{
			List<OutlookBarGroup> list = OutlookBarStorage.groups;
			OutlookBarGroup g = Index is string ? list.FirstOrDefault(x => string.Equals(x.Name, (string)Index, StringComparison.OrdinalIgnoreCase))
				: Convert.ToInt32(Index) >= 1 && Convert.ToInt32(Index) <= list.Count ? list[Convert.ToInt32(Index) - 1] : null;
			if (g == null)
				throw new COMException("The group " + Index + " does not exist.");
			return g;
		}

		/// <summary>A 1-based insert position (missing: at the end) as a list index.</summary>
		internal static int Position(object index, int count)
		{
			if (index == null || index is Missing)
				return count;
			return Math.Max(0, Math.Min(count, Convert.ToInt32(index) - 1));
		}
	}

	public class OutlookBarGroup
	{
		internal readonly List<OutlookBarShortcut> shortcuts = new List<OutlookBarShortcut>();

		internal OutlookBarGroup(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }
		public OutlookBarShortcuts Shortcuts { get { return new OutlookBarShortcuts(this); } }
	}

	public class OutlookBarShortcuts
	{
		readonly OutlookBarGroup group;

		internal OutlookBarShortcuts(OutlookBarGroup group)
		{
			this.group = group;
		}

		public int Count { get { return group.shortcuts.Count; } }

		public OutlookBarShortcut Item(object Index)
		{
			int i = Convert.ToInt32(Index);
			if (i < 1 || i > group.shortcuts.Count)
				throw new COMException("Array index out of bounds.");
			return group.shortcuts[i - 1];
		}

		/// <summary>Adds a shortcut to a folder (or a path or URL) at a 1-based position (missing: at the end).</summary>
		public OutlookBarShortcut Add(object Target, string Name, object Index = null)
		{
			MAPIFolder folder = Target as MAPIFolder;
			OutlookBarShortcut s = new OutlookBarShortcut(Name, folder != null ? folder.EntryID : Convert.ToString(Target));
			group.shortcuts.Insert(OutlookBarGroups.Position(Index, group.shortcuts.Count), s);
			OutlookBarStorage.Save();
			return s;
		}
	}

	public class OutlookBarShortcut
	{
		internal readonly string target;	// a folder's entry id, or a path / URL

		internal OutlookBarShortcut(string name, string target)
		{
			Name = name;
			this.target = target;
		}

		public string Name { get; private set; }
		/// <summary>The folder the shortcut opens (or its path / URL text).</summary>
		public object Target
		{
			get
			{
				FolderData f = OutlookStandIn.Session.FolderById(target);
				return f != null ? (object)OutlookStandIn.Session.Wrap(f) : target;
			}
		}
	}

	public class Inspectors
	{
		readonly List<Inspector> open = new List<Inspector>();

		internal Inspectors() { }

		public int Count { get { return open.Count; } }

		public Inspector Item(object Index)
		{
			int i = Convert.ToInt32(Index);
			if (i < 1 || i > open.Count)
				throw new COMException("Array index out of bounds.");
			return open[i - 1];
		}

		/// <summary>Opens a window for the item; NewInspector fires.</summary>
		public Inspector Add(object Item)
		{
			Inspector i = new Inspector(Item, this);
			open.Add(i);
			OutlookStandIn.Session.Raise(NewInspector, "NewInspector", i);
			return i;
		}

		public event InspectorsEvents_NewInspectorEventHandler NewInspector;

		/// <summary>The item's window: the one open already, else a new one.</summary>
		internal Inspector Show(object item)
		{
			return open.FirstOrDefault(i => i.CurrentItem == item) ?? Add(item);
		}

		internal void CloseAll(object item)
		{
			open.RemoveAll(i => i.CurrentItem == item);
		}

		internal void Closed(Inspector i)
		{
			open.Remove(i);
		}
	}

	public class Inspector
	{
		readonly Inspectors owner;
		readonly CommandBars bars;

		internal Inspector(object item, Inspectors owner)
		{
			CurrentItem = item;
			this.owner = owner;
			bars = new CommandBars(this, "Menu Bar", "Standard");
		}

		public object CurrentItem { get; private set; }
		public CommandBars CommandBars { get { return bars; } }
		/// <summary>Closes the window (saving the item first with olSave).</summary>
		public void Close(OlInspectorClose SaveMode)
		{
			StoredItem s = CurrentItem as StoredItem;
			if (SaveMode == OlInspectorClose.olSave && s != null)
				s.Save();
			owner.Closed(this);
		}
	}
}
