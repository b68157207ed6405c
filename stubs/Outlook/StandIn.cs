// Stand-in for Outlook's MAPI store (not Outlook code): the property bags, stores and session that the
// Outlook object-model stand-in, the Redemption/ProfMan stand-ins and the stand-in host share.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Binary;
using Microsoft.Win32;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace OutlookStandIn
{
	/// <summary>A recipient of a mail (Type: 1 To, 2 CC, 3 BCC, as OlMailRecipientType).</summary>
	[Serializable]
	public class RecipientData
	{
		public string Name;
		public string Address;
		public string AddressType = "SMTP";
		public int Type = 1;
	}

	/// <summary>An attachment of a mail: its display name and content.</summary>
	[Serializable]
	public class AttachmentData
	{
		public string DisplayName;
		public string FileName;
		public byte[] Data;
	}

	/// <summary>
	/// What every stored item (contact, mail, appointment, task) holds: built-in properties by their Outlook
	/// name ("FirstName", "Subject", "Start", "Body", "SenderName", "SenderEmailAddress", ...), user properties by
	/// their name (these are the named properties of the public-strings set), recipients and attachments.
	/// Names compare case-insensitively.
	/// </summary>
	[Serializable]
	public class PropertyData
	{
		public string EntryID;
		public string MessageClass;
		public Dictionary<string, object> Props = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
		public Dictionary<string, object> UserProps = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
		public List<RecipientData> Recipients = new List<RecipientData>();
		public List<AttachmentData> Attachments = new List<AttachmentData>();
	}

	/// <summary>Implemented by ContactItem, MailItem, AppointmentItem and TaskItem of the stand-in.</summary>
	public interface IStoredItem
	{
		PropertyData Data { get; }
		/// <summary>Writes the item to its folder's store (as Save() does).</summary>
		void Save();
	}

	/// <summary>Implemented by the stand-in's Items: the items of the collection in their current order.</summary>
	public interface IItemList
	{
		IList<IStoredItem> ItemList { get; }
	}

	/// <summary>A folder of an open store (in memory; the store file keeps it as a FolderRecord).</summary>
	internal class FolderData
	{
		public string EntryID;
		public string Name;
		public int ItemType;	// the OlItemType of the items it holds
		public int Role;	// the OlDefaultFolders value of a default folder, else 0
		public bool WebViewOn;
		public string WebViewURL;
		public List<FolderData> Folders = new List<FolderData>();
		public List<PropertyData> Items = new List<PropertyData>();
		public FolderData Parent;
		public StoreData Store;
	}

	/// <summary>An open store (what a PST file is to Outlook): its id, its folder tree, the id counter, its file.</summary>
	internal class StoreData
	{
		public string StoreID;
		public int NextId;
		public FolderData Root;
		public string Path;
		public int Records;	// records in the file (it is compacted when they far outnumber the items)

		/// <summary>A new entry id of this store: flags, the store's uid, a kind ("01" folder, "07" item), a number.</summary>
		public string NewId(string kind)
		{
			NextId++;
			return "00000000" + StoreID.Substring(8) + kind + NextId.ToString("X8");
		}
	}

	// The records a store file is made of, in the order they were written: the folder tree (the last one counts),
	// an item as saved into a folder (the last one of an entry id counts), an item taken out of the store.
	[Serializable]
	internal class Record
	{
		public int NextId;
	}

	[Serializable]
	internal class FolderRecord
	{
		public string EntryID, Name, WebViewURL;
		public int ItemType, Role;
		public bool WebViewOn;
		public List<FolderRecord> Folders = new List<FolderRecord>();
	}

	[Serializable]
	internal class TreeRecord : Record
	{
		public string StoreID;
		public FolderRecord Root;
	}

	[Serializable]
	internal class ItemRecord : Record
	{
		public string FolderID;
		public PropertyData Data;
	}

	[Serializable]
	internal class RemoveRecord : Record
	{
		public string EntryID;
	}

	/// <summary>The running stand-in Outlook: its Application, the MAPI profile and its stores.</summary>
	public static class Session
	{
		const string ProfileFile = "profile.txt";
		const string DefaultStoreFile = "Outlook.pst";
		const string ShortcutsFile = "shortcuts.txt";

		static Outlook.Application application;
		static string profileDir;
		static string userName, userAddress;
		static readonly List<StoreData> stores = new List<StoreData>();
		static readonly Dictionary<string, PropertyData> itemsById = new Dictionary<string, PropertyData>(StringComparer.OrdinalIgnoreCase);
		static readonly Dictionary<string, FolderData> foldersById = new Dictionary<string, FolderData>(StringComparer.OrdinalIgnoreCase);
		static readonly Dictionary<PropertyData, FolderData> location = new Dictionary<PropertyData, FolderData>();
		static readonly Dictionary<PropertyData, StoredItem> itemObjects = new Dictionary<PropertyData, StoredItem>();
		static readonly Dictionary<FolderData, Outlook.MAPIFolder> folderObjects = new Dictionary<FolderData, Outlook.MAPIFolder>();
		static readonly object sync = new object();

		/// <summary>Counts the changes of folder contents; Items objects follow their folder by it.</summary>
		internal static int Version;

		/// <summary>The Application the host created (null before).</summary>
		public static Outlook.Application Application { get { return application; } }

		/// <summary>The name of the current MAPI profile.</summary>
		public static string ProfileName { get { return "Outlook"; } }

		/// <summary>The store files of the profile (the default store first).</summary>
		public static IList<string> StorePaths { get { return stores.Select(s => s.Path).ToList(); } }

		/// <summary>The profile's user (the sender of the mails sent); kept in the profile.</summary>
		public static string UserName { get { return userName; } }
		public static string UserAddress { get { return userAddress; } }

		/// <summary>
		/// Starts Outlook with the profile kept in profileDirectory: opens the default store (Outlook.pst, made with
		/// its default folders on the first start) and the stores recorded in profile.txt, and creates the Application
		/// (its COM add-ins are those registered under Software\Microsoft\Office\Outlook\Addins).
		/// </summary>
		public static Outlook.Application Start(string profileDirectory)
		{
			profileDir = System.IO.Path.GetFullPath(profileDirectory);
			Directory.CreateDirectory(profileDir);
			stores.Clear();
			itemsById.Clear();
			foldersById.Clear();
			location.Clear();
			itemObjects.Clear();
			folderObjects.Clear();
			Version++;
			userName = Environment.UserName;
			userAddress = Environment.UserName + "@localhost";

			string defaultPath = System.IO.Path.Combine(profileDir, DefaultStoreFile);
			List<string[]> others = new List<string[]>();
			string profile = System.IO.Path.Combine(profileDir, ProfileFile);
			if (File.Exists(profile))
			{
				foreach (string line in File.ReadAllLines(profile))
				{
					string[] f = line.Split('\t');
					if (f[0] == "default" && f.Length > 1)
						defaultPath = f[1];
					else if (f[0] == "store" && f.Length > 2)
						others.Add(f);
					else if (f[0] == "user" && f.Length > 2)
					{
						userName = f[1];
						userAddress = f[2];
					}
				}
			}
			StoreData main = File.Exists(defaultPath) ? Load(defaultPath) : NewDefaultStore(defaultPath);
			Open(main);
			foreach (string[] f in others)
				Open(File.Exists(f[1]) ? Load(f[1]) : NewAgentOutlookStore(f[1], f[2]));
			WriteProfile();
			application = new Outlook.Application(ReadAddIns());
			Outlook.OutlookBarStorage.Load(System.IO.Path.Combine(profileDir, ShortcutsFile));
			return application;
		}

		/// <summary>
		/// Opens the store kept at path (creating it, with a root folder named displayName, when it is absent),
		/// adds its root to NameSpace.Folders and records it in the profile so that the next start opens it too.
		/// Returns the store's root folder. Adding a path already in the profile returns its root again.
		/// A new store holds what the installer's AgentOutlook PST holds: Contacts (with Contact Emails) and
		/// Deleted Items.
		/// </summary>
		public static Outlook.MAPIFolder AddStore(string path, string displayName)
		{
			string full = System.IO.Path.GetFullPath(path);
			foreach (StoreData s in stores)
				if (string.Equals(s.Path, full, StringComparison.OrdinalIgnoreCase))
					return Wrap(s.Root);
			StoreData store;
			if (File.Exists(full))
			{
				store = Load(full);
				if (!string.IsNullOrEmpty(displayName))
					store.Root.Name = displayName;
			}
			else
				store = NewAgentOutlookStore(full, displayName);
			Open(store);
			Write(store);
			WriteProfile();
			return Wrap(store.Root);
		}

		/// <summary>Finds an item of any open store by its EntryID (null when there is none).</summary>
		public static IStoredItem FindItem(string entryId)
		{
			PropertyData d;
			if (entryId == null || !itemsById.TryGetValue(entryId, out d))
				return null;
			return Wrap(d);
		}

		/// <summary>
		/// A mail arrives: it is put in the default Inbox (unread, received now, from the sender given), the
		/// Inbox's ItemAdd fires, then the Application's NewMailEx with its EntryID. Returns the new mail.
		/// </summary>
		public static Outlook.MailItem Deliver(string senderName, string senderAddress, string to, string subject, string body, params AttachmentData[] attachments)
		{
			Outlook.MailItem mail = (Outlook.MailItem)NewItem("IPM.Note", DefaultFolder(Outlook.OlDefaultFolders.olFolderInbox));
			Dictionary<string, object> p = mail.Data.Props;
			p["SenderName"] = string.IsNullOrEmpty(senderName) ? senderAddress : senderName;
			p["SenderEmailAddress"] = senderAddress;
			p["SenderEmailType"] = "SMTP";
			p["Sent"] = true;
			p["SentOn"] = p["ReceivedTime"] = DateTime.Now;
			p["UnRead"] = true;
			mail.To = to;
			mail.Subject = subject;
			mail.Body = body;
			if (attachments != null)
				mail.Data.Attachments.AddRange(attachments);
			mail.Save();
			if (application != null)
				application.FireNewMailEx(mail.EntryID);
			return mail;
		}

		// ---- stores and files ----

		static StoreData NewStore(string path, string rootName)
		{
			StoreData s = new StoreData();
			s.StoreID = "00000000" + Guid.NewGuid().ToString("N").ToUpperInvariant();
			s.Path = System.IO.Path.GetFullPath(path);
			s.Root = new FolderData { Name = rootName, EntryID = s.NewId("01"), Store = s };
			return s;
		}

		static StoreData NewDefaultStore(string path)
		{
			StoreData s = NewStore(path, "Personal Folders");
			NewFolder(s.Root, "Calendar", Outlook.OlItemType.olAppointmentItem, Outlook.OlDefaultFolders.olFolderCalendar);
			NewFolder(s.Root, "Contacts", Outlook.OlItemType.olContactItem, Outlook.OlDefaultFolders.olFolderContacts);
			NewFolder(s.Root, "Deleted Items", Outlook.OlItemType.olMailItem, Outlook.OlDefaultFolders.olFolderDeletedItems);
			NewFolder(s.Root, "Drafts", Outlook.OlItemType.olMailItem, Outlook.OlDefaultFolders.olFolderDrafts);
			NewFolder(s.Root, "Inbox", Outlook.OlItemType.olMailItem, Outlook.OlDefaultFolders.olFolderInbox);
			NewFolder(s.Root, "Sent Items", Outlook.OlItemType.olMailItem, Outlook.OlDefaultFolders.olFolderSentMail);
			NewFolder(s.Root, "Tasks", Outlook.OlItemType.olTaskItem, Outlook.OlDefaultFolders.olFolderTasks);
			Write(s);
			return s;
		}

		static StoreData NewAgentOutlookStore(string path, string displayName)
		{
			StoreData s = NewStore(path, displayName);
			FolderData contacts = NewFolder(s.Root, "Contacts", Outlook.OlItemType.olContactItem, 0);
			NewFolder(contacts, "Contact Emails", Outlook.OlItemType.olMailItem, 0);
			NewFolder(s.Root, "Deleted Items", Outlook.OlItemType.olMailItem, Outlook.OlDefaultFolders.olFolderDeletedItems);
			Write(s);
			return s;
		}

		internal static FolderData NewFolder(FolderData parent, string name, Outlook.OlItemType type, Outlook.OlDefaultFolders role)
		{
			FolderData f = new FolderData { Name = name, ItemType = (int)type, Role = (int)role, Parent = parent, Store = parent.Store };
			f.EntryID = parent.Store.NewId("01");
			parent.Folders.Add(f);
			foldersById[f.EntryID] = f;
			return f;
		}

		/// <summary>Reads a store file: the last folder tree, then the items in the order they entered their folders.</summary>
		static StoreData Load(string path)
		{
			StoreData s = new StoreData { Path = System.IO.Path.GetFullPath(path) };
			TreeRecord tree = null;
			Dictionary<string, KeyValuePair<int, ItemRecord>> items = new Dictionary<string, KeyValuePair<int, ItemRecord>>(StringComparer.OrdinalIgnoreCase);
			int seq = 0;
			bool cut = false;
			using (FileStream f = File.OpenRead(path))
			{
				BinaryFormatter b = new BinaryFormatter();
				while (f.Position < f.Length)
				{
					Record r;
					try
					{
						r = (Record)b.Deserialize(f);
					}
					catch (Exception e)
					{
						if (tree == null)
							throw new COMException("The file " + path + " is not a personal folders file (of the stand-in).", e);
						cut = true;	// a record cut short: the store ends before it
						break;
					}
					s.Records++;
					s.NextId = Math.Max(s.NextId, r.NextId);
					if (r is TreeRecord)
						tree = (TreeRecord)r;
					else if (r is ItemRecord)
					{
						ItemRecord i = (ItemRecord)r;
						KeyValuePair<int, ItemRecord> old;
						bool stays = items.TryGetValue(i.Data.EntryID, out old) && old.Value.FolderID == i.FolderID;
						items[i.Data.EntryID] = new KeyValuePair<int, ItemRecord>(stays ? old.Key : seq++, i);
					}
					else if (r is RemoveRecord)
						items.Remove(((RemoveRecord)r).EntryID);
				}
			}
			if (tree == null)
				throw new COMException("The file " + path + " is not a personal folders file (of the stand-in).");
			s.StoreID = tree.StoreID;
			s.Root = FromRecord(tree.Root, null, s);
			Dictionary<string, FolderData> folders = new Dictionary<string, FolderData>(StringComparer.OrdinalIgnoreCase);
			Walk(s.Root, d => folders[d.EntryID] = d);
			foreach (ItemRecord i in items.Values.OrderBy(kv => kv.Key).Select(kv => kv.Value))
			{
				FolderData f;
				if (folders.TryGetValue(i.FolderID, out f))
					f.Items.Add(i.Data);
			}
			if (cut || s.Records > 2 * items.Count + 100)
				Write(s);
			return s;
		}

		static FolderData FromRecord(FolderRecord r, FolderData parent, StoreData s)
		{
			FolderData f = new FolderData { EntryID = r.EntryID, Name = r.Name, ItemType = r.ItemType, Role = r.Role, WebViewOn = r.WebViewOn, WebViewURL = r.WebViewURL, Parent = parent, Store = s };
			foreach (FolderRecord c in r.Folders)
				f.Folders.Add(FromRecord(c, f, s));
			return f;
		}

		static FolderRecord ToRecord(FolderData f)
		{
			FolderRecord r = new FolderRecord { EntryID = f.EntryID, Name = f.Name, ItemType = f.ItemType, Role = f.Role, WebViewOn = f.WebViewOn, WebViewURL = f.WebViewURL };
			foreach (FolderData c in f.Folders)
				r.Folders.Add(ToRecord(c));
			return r;
		}

		static void Walk(FolderData f, Action<FolderData> action)
		{
			action(f);
			foreach (FolderData c in f.Folders)
				Walk(c, action);
		}

		static void Open(StoreData s)
		{
			Link(s.Root, null, s);
			stores.Add(s);
			Version++;
		}

		static void Link(FolderData f, FolderData parent, StoreData s)
		{
			f.Parent = parent;
			f.Store = s;
			foldersById[f.EntryID] = f;
			foreach (PropertyData d in f.Items)
			{
				location[d] = f;
				itemsById[d.EntryID] = d;
			}
			foreach (FolderData c in f.Folders)
				Link(c, f, s);
		}

		/// <summary>Takes a store out of the profile (its file stays).</summary>
		internal static void RemoveStore(FolderData root)
		{
			StoreData s = root.Store;
			if (s.Root != root)
				throw new COMException("The folder is not the top of a store.");
			if (s == stores[0])
				throw new COMException("The default store cannot be removed.");
			stores.Remove(s);
			foreach (string id in foldersById.Where(kv => kv.Value.Store == s).Select(kv => kv.Key).ToList())
				foldersById.Remove(id);
			foreach (PropertyData d in location.Where(kv => kv.Value.Store == s).Select(kv => kv.Key).ToList())
			{
				location.Remove(d);
				itemsById.Remove(d.EntryID);
			}
			Version++;
			WriteProfile();
		}

		/// <summary>Writes a whole store anew: its folder tree and its items (a new file first, then it takes the old one's place).</summary>
		internal static void Write(StoreData s)
		{
			lock (sync)
			{
				Directory.CreateDirectory(System.IO.Path.GetDirectoryName(s.Path));
				string tmp = s.Path + ".tmp";
				using (FileStream f = File.Create(tmp))
				{
					BinaryFormatter b = new BinaryFormatter();
					b.Serialize(f, new TreeRecord { StoreID = s.StoreID, NextId = s.NextId, Root = ToRecord(s.Root) });
					s.Records = 1;
					Walk(s.Root, d =>
					{
						foreach (PropertyData i in d.Items)
						{
							b.Serialize(f, new ItemRecord { FolderID = d.EntryID, NextId = s.NextId, Data = i });
							s.Records++;
						}
					});
				}
				if (File.Exists(s.Path))
					File.Delete(s.Path);
				File.Move(tmp, s.Path);
			}
		}

		/// <summary>Adds a record to the end of a store's file (compacting the file when records far outnumber items).</summary>
		static void Append(StoreData s, Record r)
		{
			lock (sync)
			{
				r.NextId = s.NextId;
				using (FileStream f = new FileStream(s.Path, FileMode.Append, FileAccess.Write))
					new BinaryFormatter().Serialize(f, r);
				s.Records++;
				if (s.Records > 1000)
				{
					int items = 0;
					Walk(s.Root, d => items += d.Items.Count);
					if (s.Records > 3 * items + 1000)
						Write(s);
				}
			}
		}

		/// <summary>Records a change of a store's folders (added, renamed, web view).</summary>
		internal static void WriteTree(StoreData s)
		{
			Append(s, new TreeRecord { StoreID = s.StoreID, Root = ToRecord(s.Root) });
		}

		static void WriteProfile()
		{
			if (profileDir == null || stores.Count == 0)
				return;
			List<string> lines = new List<string> { "default\t" + stores[0].Path, "user\t" + userName + "\t" + userAddress };
			foreach (StoreData s in stores.Skip(1))
				lines.Add("store\t" + s.Path + "\t" + s.Root.Name);
			File.WriteAllLines(System.IO.Path.Combine(profileDir, ProfileFile), lines);
		}

		static List<Microsoft.Office.Core.COMAddIn> ReadAddIns()
		{
			List<Microsoft.Office.Core.COMAddIn> list = new List<Microsoft.Office.Core.COMAddIn>();
			foreach (RegistryKey hive in new RegistryKey[] { Registry.CurrentUser, Registry.LocalMachine })
			{
				using (RegistryKey key = hive.OpenSubKey(@"Software\Microsoft\Office\Outlook\Addins"))
				{
					if (key == null)
						continue;
					foreach (string progId in key.GetSubKeyNames())
					{
						if (list.Any(a => string.Equals(a.ProgId, progId, StringComparison.OrdinalIgnoreCase)))
							continue;
						using (RegistryKey k = key.OpenSubKey(progId))
						{
							object desc = k.GetValue("Description") ?? k.GetValue("FriendlyName") ?? progId;
							object load = k.GetValue("LoadBehavior") ?? 3;
							list.Add(new Microsoft.Office.Core.COMAddIn(progId, desc.ToString(), (Convert.ToInt32(load) & 1) != 0));
						}
					}
				}
			}
			return list;
		}

		// ---- folders and items ----

		internal static IEnumerable<FolderData> Roots { get { return stores.Select(s => s.Root); } }

		internal static FolderData DefaultFolder(Outlook.OlDefaultFolders role)
		{
			if (stores.Count == 0)
				throw new COMException("Outlook has not been started.");
			FolderData f = Find(stores[0].Root, d => d.Role == (int)role);
			if (f == null)
				throw new COMException("The default folder " + role + " does not exist.");
			return f;
		}

		internal static FolderData Find(FolderData f, Func<FolderData, bool> test)
		{
			if (test(f))
				return f;
			foreach (FolderData c in f.Folders)
			{
				FolderData r = Find(c, test);
				if (r != null)
					return r;
			}
			return null;
		}

		internal static FolderData FolderById(string entryId)
		{
			FolderData f;
			return entryId != null && foldersById.TryGetValue(entryId, out f) ? f : null;
		}

		/// <summary>The Deleted Items folder for an item of folder f: its own store's, else the default one.</summary>
		internal static FolderData Trash(FolderData f)
		{
			return Find(f.Store.Root, d => d.Role == (int)Outlook.OlDefaultFolders.olFolderDeletedItems)
				?? DefaultFolder(Outlook.OlDefaultFolders.olFolderDeletedItems);
		}

		internal static FolderData LocationOf(PropertyData d)
		{
			FolderData f;
			return location.TryGetValue(d, out f) ? f : null;
		}

		/// <summary>Puts an item into a folder (giving it an entry id when it has none) and writes the store.</summary>
		internal static void Insert(PropertyData d, FolderData f)
		{
			if (d.EntryID == null)
				d.EntryID = f.Store.NewId("07");
			f.Items.Add(d);
			location[d] = f;
			itemsById[d.EntryID] = d;
			Version++;
			Append(f.Store, new ItemRecord { FolderID = f.EntryID, Data = d });
		}

		/// <summary>Takes an item out of its folder for good and writes the store.</summary>
		internal static void Remove(PropertyData d)
		{
			FolderData f = LocationOf(d);
			if (f == null)
				return;
			f.Items.Remove(d);
			location.Remove(d);
			itemsById.Remove(d.EntryID);
			Version++;
			Append(f.Store, new RemoveRecord { EntryID = d.EntryID });
		}

		/// <summary>Writes the store that holds the item (if it is in one).</summary>
		internal static void Changed(PropertyData d)
		{
			FolderData f = LocationOf(d);
			if (f != null)
				Append(f.Store, new ItemRecord { FolderID = f.EntryID, Data = d });
		}

		static readonly Queue<KeyValuePair<FolderData, StoredItem>> itemAdds = new Queue<KeyValuePair<FolderData, StoredItem>>();
		static bool dispatching;

		/// <summary>
		/// ItemAdd of a folder, as Outlook delivers it from the store's notification: at once, unless an event handler
		/// is running (then after it returns), and only while the item is still in that folder.
		/// </summary>
		internal static void FireItemAdd(FolderData f, StoredItem item)
		{
			itemAdds.Enqueue(new KeyValuePair<FolderData, StoredItem>(f, item));
			if (!dispatching)
				Dispatch(null, null, null);
		}

		/// <summary>
		/// Fires an event of the stand-in: each handler is called with args (ref arguments come back in args); as for
		/// COM event sinks, a handler's exception goes no further (it is printed). ItemAdds caused meanwhile follow.
		/// </summary>
		internal static void Raise(Delegate handlers, string name, params object[] args)
		{
			if (dispatching)
				InvokeEach(handlers, name, args);
			else if (handlers != null)
				Dispatch(handlers, name, args);
		}

		static void Dispatch(Delegate handlers, string name, object[] args)
		{
			dispatching = true;
			try
			{
				InvokeEach(handlers, name, args);
				while (itemAdds.Count > 0)
				{
					KeyValuePair<FolderData, StoredItem> e = itemAdds.Dequeue();
					if (LocationOf(e.Value.Data) == e.Key)
						InvokeEach(Wrap(e.Key).itemAdd, "ItemAdd", new object[] { e.Value });
				}
			}
			finally
			{
				dispatching = false;
			}
		}

		static void InvokeEach(Delegate handlers, string name, object[] args)
		{
			if (handlers == null)
				return;
			foreach (Delegate d in handlers.GetInvocationList())
			{
				try
				{
					d.DynamicInvoke(args);
				}
				catch (System.Reflection.TargetInvocationException e)
				{
					Report(name, e.InnerException);
				}
			}
		}

		internal static void Report(string name, Exception e)
		{
			Console.Error.WriteLine("[Outlook] the " + name + " handler failed: " + e);
		}

		internal static Outlook.MAPIFolder Wrap(FolderData f)
		{
			if (f == null)
				return null;
			Outlook.MAPIFolder o;
			if (!folderObjects.TryGetValue(f, out o))
				folderObjects[f] = o = new Outlook.MAPIFolder(f);
			return o;
		}

		internal static StoredItem Wrap(PropertyData d)
		{
			if (d == null)
				return null;
			StoredItem o;
			if (!itemObjects.TryGetValue(d, out o))
			{
				string c = d.MessageClass ?? "";
				if (c.StartsWith("IPM.Contact", StringComparison.OrdinalIgnoreCase))
					o = new Outlook.ContactItem(d);
				else if (c.StartsWith("IPM.Appointment", StringComparison.OrdinalIgnoreCase))
					o = new Outlook.AppointmentItem(d);
				else if (c.StartsWith("IPM.Task", StringComparison.OrdinalIgnoreCase))
					o = new Outlook.TaskItem(d);
				else
					o = new Outlook.MailItem(d);
				itemObjects[d] = o;
			}
			return o;
		}

		/// <summary>A new unsaved item of the message class given; Save() puts it into the folder given.</summary>
		internal static StoredItem NewItem(string messageClass, FolderData folder)
		{
			string c = messageClass ?? "IPM.Note";
			if (!c.StartsWith("IPM.Contact", StringComparison.OrdinalIgnoreCase) && !c.StartsWith("IPM.Appointment", StringComparison.OrdinalIgnoreCase)
				&& !c.StartsWith("IPM.Task", StringComparison.OrdinalIgnoreCase) && !c.StartsWith("IPM.Note", StringComparison.OrdinalIgnoreCase))
				c = "IPM.Note";
			PropertyData d = new PropertyData { MessageClass = c };
			StoredItem item = Wrap(d);
			item.pending = folder;
			item.SetDefaults();
			return item;
		}

		internal static StoredItem NewItem(Outlook.OlItemType type)
		{
			switch (type)
			{
				case Outlook.OlItemType.olAppointmentItem: return NewItem("IPM.Appointment", DefaultFolder(Outlook.OlDefaultFolders.olFolderCalendar));
				case Outlook.OlItemType.olContactItem: return NewItem("IPM.Contact", DefaultFolder(Outlook.OlDefaultFolders.olFolderContacts));
				case Outlook.OlItemType.olTaskItem: return NewItem("IPM.Task", DefaultFolder(Outlook.OlDefaultFolders.olFolderTasks));
				case Outlook.OlItemType.olMailItem: return NewItem("IPM.Note", DefaultFolder(Outlook.OlDefaultFolders.olFolderDrafts));
			}
			throw new COMException("The stand-in cannot create items of type " + type + ".");
		}

		/// <summary>A deep copy of an item's property bag (without its entry id).</summary>
		internal static PropertyData Clone(PropertyData d)
		{
			using (MemoryStream m = new MemoryStream())
			{
				BinaryFormatter b = new BinaryFormatter();
				b.Serialize(m, d);
				m.Position = 0;
				PropertyData c = (PropertyData)b.Deserialize(m);
				c.EntryID = null;
				return c;
			}
		}
	}
}
