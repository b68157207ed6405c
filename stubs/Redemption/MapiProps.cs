// Stand-in for Redemption (not Redemption code): the MAPI property layer the Safe*Item, MAPITable and
// restriction classes share. It turns a property tag (fixed tags such as PR_SUBJECT, or named properties
// registered by GetIDsFromNames) into a read or write of an Outlook stand-in item's PropertyData.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using OutlookStandIn;
using Ol = Microsoft.Office.Interop.Outlook;

namespace Redemption
{
	/// <summary>Property tags of the stand-in: fixed tags, named properties and the conversion of values.</summary>
	internal static class MapiProps
	{
		public const int PT_LONG = 0x0003, PT_BOOLEAN = 0x000B, PT_STRING8 = 0x001E, PT_UNICODE = 0x001F,
			PT_SYSTIME = 0x0040, PT_BINARY = 0x0102;
		public const int MAPI_E_NOT_FOUND = unchecked((int)0x8004010F);	// -2147221233

		public const string PS_PUBLIC_STRINGS = "{00020329-0000-0000-C000-000000000046}";
		public const string PS_INTERNET_HEADERS = "{00020386-0000-0000-C000-000000000046}";
		const string PSETID_Appointment = "{00062002-0000-0000-C000-000000000046}";
		const string PSETID_Task = "{00062003-0000-0000-C000-000000000046}";
		const string PSETID_Address = "{00062004-0000-0000-C000-000000000046}";
		const string PSETID_Common = "{00062008-0000-0000-C000-000000000046}";

		/// <summary>Outlook's "none" date, which Outlook writes as the reminder time of an item without reminder.</summary>
		static readonly DateTime NoDate = new DateTime(4501, 1, 1);

		// Fixed property ids (tag >> 16) and the Outlook property each one is kept in.
		static readonly Dictionary<int, string> fixedProps = new Dictionary<int, string> {
			{ 0x001A, "MessageClass" }, { 0x0037, "Subject" }, { 0x1000, "Body" },
			{ 0x0E06, "ReceivedTime" }, { 0x0039, "SentOn" }, { 0x3007, "CreationTime" }, { 0x3008, "LastModificationTime" },
			{ 0x0C1A, "SenderName" }, { 0x0042, "SenderName" }, { 0x0C1F, "SenderEmailAddress" },
			{ 0x0E04, "To" }, { 0x0E03, "CC" }, { 0x0E02, "BCC" },
			{ 0x3A06, "FirstName" }, { 0x3A11, "LastName" }, { 0x3A16, "CompanyName" },
			{ 0x3A08, "BusinessTelephoneNumber" }, { 0x3A09, "HomeTelephoneNumber" }, { 0x3A1C, "MobileTelephoneNumber" },
			{ 0x3A1F, "OtherTelephoneNumber" }, { 0x3A21, "PagerNumber" }, { 0x3A24, "BusinessFaxNumber" }, { 0x3A42, "Birthday" }, { 0x3A43, "Hobby" },
			{ 0x3A59, "HomeAddressCity" }, { 0x3A5B, "HomeAddressPostalCode" }, { 0x3A5C, "HomeAddressState" },
		};

		// Named properties of Outlook's own property sets (guid + numeric id) and the Outlook property they hold.
		static readonly Dictionary<string, string> builtinNamed = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) {
			{ PSETID_Address + "#8083", "Email1Address" }, { PSETID_Address + "#8093", "Email2Address" },
			{ PSETID_Address + "#80A3", "Email3Address" }, { PSETID_Address + "#802B", "WebPage" },
			{ PSETID_Appointment + "#820D", "Start" }, { PSETID_Appointment + "#820E", "End" },
			{ PSETID_Common + "#8560", "ReminderTime" }, { PSETID_Common + "#8503", "ReminderSet" },
			{ PSETID_Common + "#8517", "DueDate" }, { PSETID_Task + "#811C", "Complete" },
		};

		/// <summary>A named property: its set and its name (string) or numeric id.</summary>
		class NamedProp
		{
			public string Guid;
			public string Name;	// for string names
			public int Lid;	// for numeric ids
		}

		/// <summary>
		/// Ids here are shared by the whole process and never released. MAPI keeps a name-to-id map
		/// for each store, so there the same name can get different ids in different stores.
		/// </summary>
		static readonly Dictionary<string, int> namedIds = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
		static readonly List<NamedProp> named = new List<NamedProp>();

		/// <summary>GetIDsFromNames: the id (0x8000 and up) of guid + name or numeric id, shifted into a tag.</summary>
		public static int GetIDFromName(string guid, object id)
		{
			if (guid == null || id == null)
				throw new ArgumentNullException(guid == null ? "guid" : "id");
			guid = "{" + new Guid(guid).ToString().ToUpperInvariant() + "}";
			NamedProp np = new NamedProp { Guid = guid };
			string key;
			if (id is string) {
				np.Name = (string)id;
				key = guid + "'" + np.Name;
			} else {
				np.Lid = Convert.ToInt32(id, CultureInfo.InvariantCulture);
				key = guid + "#" + np.Lid.ToString("X4");
			}
			lock (named) {
				int propId;
				if (!namedIds.TryGetValue(key, out propId)) {
					if (named.Count >= 0x7FFF)
						throw new InvalidOperationException("no more named-property ids");
					propId = 0x8000 + named.Count;
					named.Add(np);
					namedIds[key] = propId;
				}
				return propId << 16;
			}
		}

		static NamedProp FindNamed(int propId)
		{
			lock (named)
				return propId >= 0x8000 && propId - 0x8000 < named.Count ? named[propId - 0x8000] : null;
		}

		/// <summary>Reads a property of an item; found is false when the item does not have it.</summary>
		public static object Get(IStoredItem item, int tag, out bool found)
		{
			found = false;
			if (item == null)
				return null;
			PropertyData data = item.Data;
			int propId = (tag >> 16) & 0xFFFF;
			int type = tag & 0xFFFF;
			object value = null;
			bool present = false;

			// Only PS_PUBLIC_STRINGS names, the From header, the numeric ids in builtinNamed and
			// the tags in fixedProps are read here. Any other property counts as absent, even when
			// the item holds it, whereas Redemption reads whatever property the item has.
			NamedProp np = FindNamed(propId);
			if (np != null) {
				if (np.Guid == PS_PUBLIC_STRINGS && np.Name != null)
					present = data.UserProps.TryGetValue(np.Name, out value);
				else if (np.Guid == PS_INTERNET_HEADERS && "From".Equals(np.Name, StringComparison.OrdinalIgnoreCase))
					present = (value = FromHeader(data)) != null;
				else if (np.Name == null)
					present = BuiltinNamed(item, np.Guid + "#" + np.Lid.ToString("X4"), out value);
			} else if (propId == 0x0FFF) {
				present = !string.IsNullOrEmpty(data.EntryID);
				value = present ? EntryIdBytes(data.EntryID) : null;
			} else if (propId == 0x0037 && item is Ol.ContactItem) {
				present = true;
				value = ContactSubject(data);
			} else if (propId == 0x001A) {
				present = data.MessageClass != null;
				value = data.MessageClass;
			} else {
				string name;
				if (fixedProps.TryGetValue(propId, out name))
					present = data.Props.TryGetValue(name, out value);
			}
			if (!present)
				return null;
			return ToType(value, type, out found);
		}

		static bool BuiltinNamed(IStoredItem item, string key, out object value)
		{
			value = null;
			string name;
			if (!builtinNamed.TryGetValue(key, out name))
				return false;
			PropertyData data = item.Data;
			bool task = item is Ol.TaskItem;
			if (name == "DueDate" && !task)
				name = "End";	// PidLidCommonEnd: the due date of a task, the end of anything else
			if (data.Props.TryGetValue(name, out value) && value != null)
				return true;
			// Properties Outlook writes on every appointment and task even when the code never set them.
			bool apptOrTask = task || item is Ol.AppointmentItem;
			if (name == "ReminderSet" && apptOrTask) {
				value = false;
				return true;
			}
			if (name == "Complete" && task) {
				value = false;
				return true;
			}
			if (name == "ReminderTime" && apptOrTask) {
				// the reminder signal time: start less the reminder delta, or "none" without reminder
				object set, start, minutes;
				value = NoDate;
				if (!task && data.Props.TryGetValue("ReminderSet", out set) && set is bool && (bool)set
						&& data.Props.TryGetValue("Start", out start) && start is DateTime) {
					data.Props.TryGetValue("ReminderMinutesBeforeStart", out minutes);
					value = ((DateTime)start).AddMinutes(-(minutes == null ? 15 : Convert.ToDouble(minutes)));
				}
				return true;
			}
			return false;
		}

		/// <summary>Outlook keeps a contact's subject equal to its full name.</summary>
		static string ContactSubject(PropertyData data)
		{
			string full = Text(data, "FullName");
			if (full.Length > 0)
				return full;
			StringBuilder sb = new StringBuilder();
			foreach (string part in new[] { "Title", "FirstName", "MiddleName", "LastName", "Suffix" }) {
				string s = Text(data, part).Trim();
				if (s.Length > 0)
					sb.Append(sb.Length > 0 ? " " : "").Append(s);
			}
			return sb.Length > 0 ? sb.ToString() : Text(data, "Subject");
		}

		/// <summary>The internet "From" header of a mail: "Name &lt;address&gt;", or null when it has no sender.</summary>
		static string FromHeader(PropertyData data)
		{
			string name = Text(data, "SenderName"), address = Text(data, "SenderEmailAddress");
			if (address.Length == 0)
				return name.Length > 0 ? name : null;
			return name.Length > 0 && name != address ? name + " <" + address + ">" : address;
		}

		/// <summary>A built-in property as text ("" when absent).</summary>
		public static string Text(PropertyData data, string name)
		{
			object v;
			return data != null && data.Props.TryGetValue(name, out v) && v != null ? Convert.ToString(v) : "";
		}

		/// <summary>Converts a stored value to the type the tag asks for, as MAPI hands it out.</summary>
		static object ToType(object value, int type, out bool ok)
		{
			ok = true;
			try {
				switch (type) {
				case PT_STRING8:
				case PT_UNICODE:
					return value == null ? "" : value is DateTime ? ((DateTime)value).ToString() : Convert.ToString(value);
				case PT_SYSTIME:
					if (value is string)
						value = DateTime.Parse((string)value);
					if (value is DateTime)
						return ToUtc((DateTime)value);
					break;
				case PT_BOOLEAN:
					if (value is bool || value is string)
						return Convert.ToBoolean(value);
					break;
				case PT_LONG:
					if (value != null && !(value is DateTime))
						return Convert.ToInt32(value);
					break;
				case PT_BINARY:
					if (value is byte[])
						return value;
					break;
				default:
					if (value != null)
						return value;
					break;
				}
			} catch (FormatException) {
			} catch (InvalidCastException) {
			}
			ok = false;
			return null;
		}

		/// <summary>MAPI keeps times in UTC; the Outlook stand-in keeps them as Outlook shows them (local).</summary>
		public static DateTime ToUtc(DateTime d)
		{
			if (d.Kind == DateTimeKind.Utc)
				return d;
			if (d.Year >= 4501)
				return DateTime.SpecifyKind(d, DateTimeKind.Utc);
			return DateTime.SpecifyKind(d, DateTimeKind.Local).ToUniversalTime();
		}

		/// <summary>PR_ENTRYID of an item: the bytes whose hex spelling is the Outlook EntryID.</summary>
		public static byte[] EntryIdBytes(string entryId)
		{
			if (entryId.Length % 2 != 0)
				throw new FormatException("EntryID is not a hex string: " + entryId);
			byte[] b = new byte[entryId.Length / 2];
			for (int i = 0; i < b.Length; i++)
				b[i] = byte.Parse(entryId.Substring(2 * i, 2), NumberStyles.HexNumber);
			return b;
		}

		public static string HexString(byte[] b)
		{
			StringBuilder sb = new StringBuilder(b.Length * 2);
			foreach (byte x in b)
				sb.Append(x.ToString("X2"));
			return sb.ToString();
		}

		/// <summary>The stand-in item behind an object the code hands over (an Outlook item).</summary>
		public static IStoredItem AsItem(object o)
		{
			if (o == null)
				return null;
			IStoredItem item = o as IStoredItem;
			if (item == null)
				throw new ArgumentException("not an Outlook item: " + o.GetType().FullName);
			return item;
		}
	}
}
