// Stand-in for Outlook's item classes (not Outlook code): ContactItem, MailItem, AppointmentItem, TaskItem and their
// user properties; every value lives in the item's PropertyData, so the Redemption stand-in sees the same values.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using OutlookStandIn;

namespace OutlookStandIn
{
	/// <summary>What Outlook's item classes have in common: the property bag, save, delete, move, copy, display.</summary>
	public abstract class StoredItem : IStoredItem
	{
		/// <summary>The date Outlook gives for "None" (a date property that is not set).</summary>
		public static readonly DateTime None = new DateTime(4501, 1, 1);

		readonly PropertyData data;
		internal FolderData pending;	// where Save() puts an item that is in no folder yet
		internal bool gone;	// deleted for good (or discarded before its first save)

		protected StoredItem(PropertyData d)
		{
			data = d;
		}

		public PropertyData Data { get { return data; } }

		/// <summary>The folder the item is in (null while it is unsaved).</summary>
		public Microsoft.Office.Interop.Outlook.MAPIFolder Folder { get { return Session.Wrap(Session.LocationOf(data)); } }

		public string EntryID { get { return data.EntryID; } }
		/// <summary>The folder of the item (for an unsaved item, the folder it will be saved in).</summary>
		public object Parent { get { return Session.Wrap(Session.LocationOf(data) ?? pending); } }
		public string Subject { get { return Text("Subject"); } set { Put("Subject", value); } }
		public string Body { get { return Text("Body"); } set { Put("Body", value); } }
		public string Categories { get { return Text("Categories"); } set { Put("Categories", value); } }
		public DateTime CreationTime { get { return Date("CreationTime"); } }
		public DateTime LastModificationTime { get { return Date("LastModificationTime"); } }
		public Microsoft.Office.Interop.Outlook.UserProperties UserProperties { get { return new Microsoft.Office.Interop.Outlook.UserProperties(this); } }

		/// <summary>Writes the item; the first save puts it into its folder (ItemAdd fires there).</summary>
		public void Save()
		{
			CheckAlive();
			BeforeSave();
			data.Props["LastModificationTime"] = DateTime.Now;
			if (Session.LocationOf(data) != null)
				Session.Changed(data);
			else if (pending != null)
				Enter(pending);
			else
				throw new COMException("The item's store is not open.");
		}

		/// <summary>Moves the item to Deleted Items; in Deleted Items (or before its first save) it is gone for good.</summary>
		public void Delete()
		{
			CheckAlive();
			if (Session.Application != null)
				Session.Application.Inspectors.CloseAll(this);
			FolderData f = Session.LocationOf(data);
			if (f == null)
			{
				gone = true;
				return;
			}
			FolderData trash = Session.Trash(f);
			for (FolderData p = f; p != null; p = p.Parent)
			{
				if (p == trash)
				{
					Session.Remove(data);
					gone = true;
					return;
				}
			}
			MoveTo(trash);
		}

		/// <summary>Moves the item into the folder given (ItemAdd fires there); returns the moved item.</summary>
		public object Move(Microsoft.Office.Interop.Outlook.MAPIFolder DestFldr)
		{
			CheckAlive();
			MoveTo(DestFldr.data);
			return this;
		}

		/// <summary>A copy of the item, in the same folder (an unsaved item gives an unsaved copy).</summary>
		public object Copy()
		{
			CheckAlive();
			StoredItem copy = Session.Wrap(Session.Clone(data));
			FolderData f = Session.LocationOf(data);
			copy.pending = f ?? pending;
			if (f != null)
				copy.Enter(f);
			return copy;
		}

		/// <summary>Shows the item: prints what its window would show and opens an Inspector for it.</summary>
		public void Display(object Modal = null)
		{
			CheckAlive();
			List<string> lines = new List<string>();
			Describe(lines);
			Console.WriteLine("[Outlook] " + Kind + " window" + (Modal is bool && (bool)Modal ? " (modal)" : "") + ":");
			foreach (string line in lines)
				Console.WriteLine("  " + line);
			if (Session.Application != null)
				Session.Application.Inspectors.Show(this);
		}

		/// <summary>The first save or a move of an unsaved item: into folder f, stamped, ItemAdd fired.</summary>
		internal void Enter(FolderData f)
		{
			DateTime now = DateTime.Now;
			BeforeSave();
			data.Props["CreationTime"] = now;
			data.Props["LastModificationTime"] = now;
			Session.Insert(data, f);
			Session.FireItemAdd(f, this);
		}

		internal void MoveTo(FolderData dest)
		{
			FolderData f = Session.LocationOf(data);
			if (f == dest)
				return;
			if (f == null)
			{
				Enter(dest);
				return;
			}
			Session.Remove(data);
			Session.Insert(data, dest);
			Session.FireItemAdd(dest, this);
		}

		void CheckAlive()
		{
			if (gone)
				throw new COMException("The item has been moved or deleted.");
		}

		/// <summary>The word of the item's window title: Message, Contact, Appointment, Task.</summary>
		internal abstract string Kind { get; }
		/// <summary>Sets what Outlook gives a new item of the class.</summary>
		internal virtual void SetDefaults() { }
		/// <summary>Brings derived values (names, recipients) in step before the item is written.</summary>
		protected virtual void BeforeSave() { }
		/// <summary>The lines the item's window shows.</summary>
		protected abstract void Describe(List<string> lines);

		protected void Line(List<string> lines, string label, object value)
		{
			string s = value is DateTime ? ((DateTime)value == None ? null : value.ToString()) : value as string;
			if (!string.IsNullOrEmpty(s))
				lines.Add(label + ": " + s);
		}

		// typed access to the property bag: missing strings are null, dates "None", flags false

		protected string Text(string name)
		{
			object v;
			return data.Props.TryGetValue(name, out v) && v != null ? Convert.ToString(v) : null;
		}

		protected DateTime Date(string name)
		{
			object v;
			return data.Props.TryGetValue(name, out v) && v is DateTime ? (DateTime)v : None;
		}

		protected bool Flag(string name)
		{
			object v;
			return data.Props.TryGetValue(name, out v) && v != null && Convert.ToBoolean(v);
		}

		protected int Number(string name, int missing)
		{
			object v;
			return data.Props.TryGetValue(name, out v) && v != null ? Convert.ToInt32(v) : missing;
		}

		protected void Put(string name, object value)
		{
			if (value == null || (value is DateTime && (DateTime)value == None))
				data.Props.Remove(name);
			else
				data.Props[name] = value;
		}
	}
}

namespace Microsoft.Office.Interop.Outlook
{
	public class ContactItem : StoredItem
	{
		internal ContactItem(PropertyData d) : base(d) { }

		internal override string Kind { get { return "Contact"; } }

		public string FirstName { get { return Text("FirstName"); } set { Put("FirstName", value); Names(); } }
		public string LastName { get { return Text("LastName"); } set { Put("LastName", value); Names(); } }
		public string FullName
		{
			get { return Text("FullName"); }
		}
		public string CompanyName { get { return Text("CompanyName"); } set { Put("CompanyName", value); } }
		public string CustomerID { get { return Text("CustomerID"); } set { Put("CustomerID", value); } }
		public string GovernmentIDNumber { get { return Text("GovernmentIDNumber"); } set { Put("GovernmentIDNumber", value); } }
		public string Hobby { get { return Text("Hobby"); } set { Put("Hobby", value); } }
		public string Profession { get { return Text("Profession"); } set { Put("Profession", value); } }
		public string JobTitle { get { return Text("JobTitle"); } }
		public string WebPage { get { return Text("WebPage"); } set { Put("WebPage", value); } }
		public DateTime Birthday { get { return Date("Birthday"); } set { Put("Birthday", value); } }

		public string Email1Address { get { return Text("Email1Address"); } set { Email(1, value); } }
		public string Email2Address { get { return Text("Email2Address"); } set { Email(2, value); } }
		public string Email3Address { get { return Text("Email3Address"); } set { Email(3, value); } }

		public string HomeTelephoneNumber { get { return Text("HomeTelephoneNumber"); } set { Put("HomeTelephoneNumber", value); } }
		public string BusinessTelephoneNumber { get { return Text("BusinessTelephoneNumber"); } set { Put("BusinessTelephoneNumber", value); } }
		public string MobileTelephoneNumber { get { return Text("MobileTelephoneNumber"); } set { Put("MobileTelephoneNumber", value); } }
		public string BusinessFaxNumber { get { return Text("BusinessFaxNumber"); } set { Put("BusinessFaxNumber", value); } }
		public string PagerNumber { get { return Text("PagerNumber"); } set { Put("PagerNumber", value); } }
		public string OtherTelephoneNumber { get { return Text("OtherTelephoneNumber"); } set { Put("OtherTelephoneNumber", value); } }

		public string HomeAddressStreet { get { return Text("HomeAddressStreet"); } set { Put("HomeAddressStreet", value); } }
		public string HomeAddressCity { get { return Text("HomeAddressCity"); } set { Put("HomeAddressCity", value); } }
		public string HomeAddressState { get { return Text("HomeAddressState"); } set { Put("HomeAddressState", value); } }
		public string HomeAddressPostalCode { get { return Text("HomeAddressPostalCode"); } set { Put("HomeAddressPostalCode", value); } }
		public string BusinessAddressStreet { get { return Text("BusinessAddressStreet"); } set { Put("BusinessAddressStreet", value); } }
		public string BusinessAddressCity { get { return Text("BusinessAddressCity"); } set { Put("BusinessAddressCity", value); } }
		public string BusinessAddressState { get { return Text("BusinessAddressState"); } set { Put("BusinessAddressState", value); } }
		public string BusinessAddressPostalCode { get { return Text("BusinessAddressPostalCode"); } set { Put("BusinessAddressPostalCode", value); } }
		/// <summary>The whole home address (street, then "city, state zip"); null when none of its parts is set.</summary>
		public string HomeAddress { get { return Address("Home"); } }
		public string BusinessAddress { get { return Address("Business"); } }

		/// <summary>A new unsaved mail with the contact as a vCard attachment ("FullName.vcf").</summary>
		public MailItem ForwardAsVcard()
		{
			string name = FullName ?? Email1Address ?? "Contact";
			MailItem mail = (MailItem)Session.NewItem(OlItemType.olMailItem);
			mail.Subject = name;
			mail.Data.Attachments.Add(new AttachmentData { DisplayName = name + ".vcf", FileName = name + ".vcf", Data = Encoding.UTF8.GetBytes(VCard()) });
			return mail;
		}

		/// <summary>The contact as a vCard 2.1 text, as Outlook writes it.</summary>
		internal string VCard()
		{
			StringBuilder b = new StringBuilder("BEGIN:VCARD\r\nVERSION:2.1\r\n");
			Action<string, string> add = (key, value) => { if (!string.IsNullOrEmpty(value)) b.Append(key + ":" + value.Replace("\r\n", " ").Replace('\n', ' ') + "\r\n"); };
			add("N", (LastName ?? "") + ";" + (FirstName ?? ""));
			add("FN", FullName);
			add("ORG", CompanyName);
			add("TITLE", JobTitle);
			add("TEL;WORK;VOICE", BusinessTelephoneNumber);
			add("TEL;HOME;VOICE", HomeTelephoneNumber);
			add("TEL;CELL;VOICE", MobileTelephoneNumber);
			add("TEL;PAGER;VOICE", PagerNumber);
			add("TEL;WORK;FAX", BusinessFaxNumber);
			if (BusinessAddress != null)
				add("ADR;WORK", ";;" + BusinessAddressStreet + ";" + BusinessAddressCity + ";" + BusinessAddressState + ";" + BusinessAddressPostalCode + ";");
			if (HomeAddress != null)
				add("ADR;HOME", ";;" + HomeAddressStreet + ";" + HomeAddressCity + ";" + HomeAddressState + ";" + HomeAddressPostalCode + ";");
			add("URL;WORK", WebPage);
			if (Birthday != None)
				add("BDAY", Birthday.ToString("yyyyMMdd"));
			add("EMAIL;PREF;INTERNET", Email1Address);
			add("EMAIL;INTERNET", Email2Address);
			add("EMAIL;INTERNET", Email3Address);
			add("REV", LastModificationTime.ToUniversalTime().ToString("yyyyMMdd'T'HHmmss'Z'"));
			return b.Append("END:VCARD\r\n").ToString();
		}

		string Address(string kind)
		{
			string street = Text(kind + "AddressStreet"), city = Text(kind + "AddressCity");
			string state = Text(kind + "AddressState"), zip = Text(kind + "AddressPostalCode");
			if (street == null && city == null && state == null && zip == null)
				return null;
			string last = ((city ?? "") + (string.IsNullOrEmpty(state) ? "" : ", " + state) + (string.IsNullOrEmpty(zip) ? "" : " " + zip)).Trim();
			return string.Join("\r\n", new[] { street, last }.Where(s => !string.IsNullOrEmpty(s)));
		}

		void Email(int n, string value)
		{
			// as Outlook does, "Name <address>" keeps only the address
			int lt = value == null ? -1 : value.LastIndexOf('<');
			if (lt >= 0 && value.TrimEnd().EndsWith(">"))
			{
				value = value.Substring(lt + 1).TrimEnd().TrimEnd('>').Trim();
			}
			Put("Email" + n + "Address", value);
			Put("Email" + n + "AddressType", string.IsNullOrEmpty(value) ? null : "SMTP");
			Names();
		}

		/// <summary>FullName, FileAs, Subject and the e-mail display names follow the first and last name.</summary>
		void Names()
		{
			string first = FirstName ?? "", last = LastName ?? "";
			string full = (first + " " + last).Trim();
			Put("FullName", full.Length > 0 ? full : null);
			Put("FileAs", last.Length > 0 && first.Length > 0 ? last + ", " + first : (full.Length > 0 ? full : null));
			Put("Subject", full.Length > 0 ? full : null);
			for (int n = 1; n <= 3; n++)
			{
				string a = Text("Email" + n + "Address");
				Put("Email" + n + "DisplayName", string.IsNullOrEmpty(a) ? null : (full.Length > 0 ? full + " (" + a + ")" : a));
			}
		}

		protected override void Describe(List<string> lines)
		{
			Line(lines, "Full Name", FullName);
			Line(lines, "Company", CompanyName);
			Line(lines, "E-mail", Email1Address);
			Line(lines, "E-mail 2", Email2Address);
			Line(lines, "E-mail 3", Email3Address);
			Line(lines, "Business", BusinessTelephoneNumber);
			Line(lines, "Home", HomeTelephoneNumber);
			Line(lines, "Mobile", MobileTelephoneNumber);
			Line(lines, "Address", HomeAddress ?? BusinessAddress);
			Line(lines, "Categories", Categories);
		}
	}

	public class MailItem : StoredItem
	{
		internal MailItem(PropertyData d) : base(d) { }

		internal override string Kind { get { return "Message"; } }

		internal override void SetDefaults()
		{
			Data.Props["Importance"] = (int)OlImportance.olImportanceNormal;
			Data.Props["FlagStatus"] = (int)OlFlagStatus.olNoFlag;
			Data.Props["UnRead"] = false;
		}

		/// <summary>The display names of the To recipients ("a; b"); setting it replaces them ("Name &lt;addr&gt;" or "addr", ';'-separated).</summary>
		public string To { get { return Recipients(1); } set { SetRecipients(1, value); } }
		public string CC { get { return Recipients(2); } }
		public string BCC { get { return Recipients(3); } set { SetRecipients(3, value); } }
		public string SenderName { get { return Text("SenderName"); } }
		public string SenderEmailAddress { get { return Text("SenderEmailAddress"); } }
		public DateTime ReceivedTime { get { return Date("ReceivedTime"); } }
		public bool UnRead { set { Put("UnRead", value); } }
		public OlImportance Importance { get { return (OlImportance)Number("Importance", 1); } }
		public OlFlagStatus FlagStatus { get { return (OlFlagStatus)Number("FlagStatus", 0); } }
		public bool DeleteAfterSubmit { get { return Flag("DeleteAfterSubmit"); } set { Put("DeleteAfterSubmit", value); } }
		/// <summary>The folder a sent copy goes to (Sent Items unless set).</summary>
		public MAPIFolder SaveSentMessageFolder
		{
			get { return Session.Wrap(Session.FolderById(Text("SaveSentMessageFolder")) ?? Session.DefaultFolder(OlDefaultFolders.olFolderSentMail)); }
			set { Put("SaveSentMessageFolder", value == null ? null : value.EntryID); }
		}

		/// <summary>
		/// Sends the mail: Application.ItemSend fires (Cancel stops it), then the mail, stamped as sent by the profile's
		/// user, goes to SaveSentMessageFolder or Sent Items (ItemAdd fires there), or away with DeleteAfterSubmit.
		/// </summary>
		public void Send()
		{
			if (Data.Recipients.Count == 0)
				throw new COMException("There must be at least one name or distribution list in the To, Cc, or Bcc box.");
			bool cancel = false;
			if (Session.Application != null)
			{
				Session.Application.FireItemSend(this, ref cancel);
				Session.Application.Inspectors.CloseAll(this);
			}
			if (cancel)
				return;
			DateTime now = DateTime.Now;
			Dictionary<string, object> p = Data.Props;
			p["Sent"] = true;
			p["SentOn"] = p["ReceivedTime"] = now;
			p["UnRead"] = false;
			if (SenderEmailAddress == null)
			{
				p["SenderName"] = Session.UserName;
				p["SenderEmailAddress"] = Session.UserAddress;
				p["SenderEmailType"] = "SMTP";
			}
			BeforeSave();
			if (DeleteAfterSubmit)
			{
				if (Session.LocationOf(Data) != null)
					Session.Remove(Data);
				gone = true;
				return;
			}
			MAPIFolder target = SaveSentMessageFolder;
			MoveTo(target != null ? target.data : Session.DefaultFolder(OlDefaultFolders.olFolderSentMail));
			Session.Changed(Data);
		}

		protected override void BeforeSave()
		{
			for (int type = 1; type <= 3; type++)
				Put(type == 1 ? "To" : type == 2 ? "CC" : "BCC", Recipients(type));
			if (EntryID == null && !Data.Props.ContainsKey("ReceivedTime"))
				Data.Props["ReceivedTime"] = DateTime.Now;
		}

		string Recipients(int type)
		{
			string s = string.Join("; ", Data.Recipients.Where(r => r.Type == type).Select(r => string.IsNullOrEmpty(r.Name) ? r.Address : r.Name));
			return s.Length > 0 ? s : null;
		}

		void SetRecipients(int type, string value)
		{
			Data.Recipients.RemoveAll(r => r.Type == type);
			foreach (string part in (value ?? "").Split(';'))
			{
				string s = part.Trim();
				if (s.Length == 0)
					continue;
				int lt = s.LastIndexOf('<'), gt = s.LastIndexOf('>');
				RecipientData r = new RecipientData { Type = type, Name = s, Address = s };
				if (lt >= 0 && gt > lt)
				{
					r.Address = s.Substring(lt + 1, gt - lt - 1).Trim();
					r.Name = s.Substring(0, lt).Trim().Trim('"');
					if (r.Name.Length == 0)
						r.Name = r.Address;
				}
				Data.Recipients.Add(r);
			}
			Put(type == 1 ? "To" : type == 2 ? "CC" : "BCC", Recipients(type));
		}

		protected override void Describe(List<string> lines)
		{
			Line(lines, "From", SenderName);
			Line(lines, "To", To);
			Line(lines, "Cc", CC);
			Line(lines, "Bcc", BCC);
			lines.Add("Subject: " + (Subject ?? ""));
			if (Data.Attachments.Count > 0)
				lines.Add("Attachments: " + string.Join(", ", Data.Attachments.Select(a => a.DisplayName ?? a.FileName)));
			Line(lines, "Body", Body);
		}
	}

	public class AppointmentItem : StoredItem
	{
		internal AppointmentItem(PropertyData d) : base(d) { }

		internal override string Kind { get { return "Appointment"; } }

		/// <summary>A new appointment starts at the next half hour, lasts 30 minutes, reminds 15 minutes before, busy.</summary>
		internal override void SetDefaults()
		{
			DateTime now = DateTime.Now;
			DateTime start = now.Date.AddMinutes((Math.Floor(now.TimeOfDay.TotalMinutes / 30) + 1) * 30);
			Data.Props["ReminderMinutesBeforeStart"] = 15;
			Data.Props["ReminderSet"] = true;
			Data.Props["BusyStatus"] = (int)OlBusyStatus.olBusy;
			Data.Props["AllDayEvent"] = false;
			Times(start, start.AddMinutes(30));
		}

		/// <summary>Setting Start keeps the duration (End moves with it).</summary>
		public DateTime Start { get { return Date("Start"); } set { Times(value, value.AddMinutes(Duration)); } }
		public DateTime End { get { return Date("End"); } set { Times(Start, value); } }
		public int Duration { get { return Number("Duration", 0); } }
		public bool AllDayEvent
		{
			set
			{
				Put("AllDayEvent", value);
				if (value)
					Times(Start.Date, End.Date > Start.Date ? End.Date : Start.Date.AddDays(1));
			}
		}
		public OlBusyStatus BusyStatus { set { Put("BusyStatus", (int)value); } }
		public string Location { get { return Text("Location"); } set { Put("Location", value); } }
		public string ConferenceServerPassword { set { Put("ConferenceServerPassword", value); } }
		public bool ReminderSet { get { return Flag("ReminderSet"); } set { Put("ReminderSet", value); } }
		public int ReminderMinutesBeforeStart { get { return Number("ReminderMinutesBeforeStart", 15); } set { Put("ReminderMinutesBeforeStart", value); Times(Start, End); } }

		/// <summary>Start, End, Duration and the reminder time (what the reminder's MAPI property holds) in step.</summary>
		void Times(DateTime start, DateTime end)
		{
			if (end < start)
				end = start;
			Put("Start", start);
			Put("End", end);
			Put("Duration", (int)(end - start).TotalMinutes);
			Put("ReminderTime", start == None ? None : start.AddMinutes(-ReminderMinutesBeforeStart));
		}

		protected override void Describe(List<string> lines)
		{
			lines.Add("Subject: " + (Subject ?? ""));
			Line(lines, "Location", Location);
			Line(lines, "Start", Start);
			Line(lines, "End", End);
			Line(lines, "Body", Body);
		}
	}

	public class TaskItem : StoredItem
	{
		internal TaskItem(PropertyData d) : base(d) { }

		internal override string Kind { get { return "Task"; } }

		internal override void SetDefaults()
		{
			Data.Props["Complete"] = false;
			Data.Props["ReminderSet"] = false;
			Data.Props["Status"] = 0;
			Data.Props["PercentComplete"] = 0;
		}

		/// <summary>The due day (Outlook keeps the date only).</summary>
		public DateTime DueDate { get { return Date("DueDate"); } set { Put("DueDate", value == None ? value : value.Date); } }
		/// <summary>Marks the task done (status complete, 100 %, completed today) or not.</summary>
		public bool Complete
		{
			get { return Flag("Complete"); }
			set
			{
				Put("Complete", value);
				Put("Status", value ? 2 : 0);
				Put("PercentComplete", value ? 100 : 0);
				Put("DateCompleted", value ? DateTime.Today : None);
			}
		}
		public bool ReminderSet { get { return Flag("ReminderSet"); } set { Put("ReminderSet", value); } }
		public DateTime ReminderTime { get { return Date("ReminderTime"); } set { Put("ReminderTime", value); } }

		protected override void Describe(List<string> lines)
		{
			lines.Add("Subject: " + (Subject ?? ""));
			Line(lines, "Due", DueDate);
			lines.Add("Complete: " + (Complete ? "Yes" : "No"));
			Line(lines, "Body", Body);
		}
	}

	/// <summary>The user properties of an item (kept in its PropertyData.UserProps).</summary>
	public class UserProperties
	{
		readonly StoredItem item;

		internal UserProperties(StoredItem item)
		{
			this.item = item;
		}

		/// <summary>Adds a property (empty text, false, "None" date or 0 by its type); an existing one is returned as it is.</summary>
		public UserProperty Add(string Name, OlUserPropertyType Type, object AddToFolderFields = null, object DisplayFormat = null)
		{
			if (!item.Data.UserProps.ContainsKey(Name))
				item.Data.UserProps[Name] = UserProperty.Empty(Type);
			return new UserProperty(item, Name);
		}

		/// <summary>The property of that name, or null.</summary>
		public UserProperty Find(string Name, object Custom = null)
		{
			return Name != null && item.Data.UserProps.ContainsKey(Name) ? new UserProperty(item, Name) : null;
		}
	}

	public class UserProperty
	{
		readonly StoredItem item;
		readonly string name;

		internal UserProperty(StoredItem item, string name)
		{
			this.item = item;
			this.name = name;
		}

		/// <summary>The type, as the stored value shows it.</summary>
		public OlUserPropertyType Type
		{
			get
			{
				object v;
				item.Data.UserProps.TryGetValue(name, out v);
				return v is DateTime ? OlUserPropertyType.olDateTime : v is bool ? OlUserPropertyType.olYesNo
					: (v is int || v is double || v is long) ? OlUserPropertyType.olNumber : OlUserPropertyType.olText;
			}
		}

		/// <summary>The value; a value set is turned into the property's type (as Outlook does: "false" for yes/no...).</summary>
		public object Value
		{
			get
			{
				object v;
				return item.Data.UserProps.TryGetValue(name, out v) ? v : null;
			}
			set
			{
				if (!item.Data.UserProps.ContainsKey(name))
					throw new COMException("The property " + name + " has been deleted.");
				item.Data.UserProps[name] = Coerce(Type, value);
			}
		}

		/// <summary>Takes the property off the item.</summary>
		public void Delete()
		{
			item.Data.UserProps.Remove(name);
		}

		internal static object Empty(OlUserPropertyType type)
		{
			switch (type)
			{
				case OlUserPropertyType.olYesNo: return false;
				case OlUserPropertyType.olDateTime: return StoredItem.None;
				case OlUserPropertyType.olText: return "";
				default: return 0.0;
			}
		}

		static object Coerce(OlUserPropertyType type, object value)
		{
			if (value == null)
				return Empty(type);
			string s = value as string;
			switch (type)
			{
				case OlUserPropertyType.olYesNo:
					if (s == null)
						return Convert.ToBoolean(value);
					s = s.Trim().ToLowerInvariant();
					if (s == "true" || s == "yes" || s == "on")
						return true;
					if (s == "false" || s == "no" || s == "off" || s == "")
						return false;
					return Convert.ToDouble(s, System.Globalization.CultureInfo.InvariantCulture) != 0;
				case OlUserPropertyType.olDateTime:
					return s != null && s.Trim().Length == 0 ? StoredItem.None : Convert.ToDateTime(value);
				case OlUserPropertyType.olNumber:
					return Convert.ToDouble(value);
				default:
					return Convert.ToString(value);
			}
		}
	}
}
