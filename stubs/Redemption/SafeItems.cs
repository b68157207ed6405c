// Stand-in for Redemption (not Redemption code): SafeMailItem, SafeContactItem and SafeAppointmentItem, the
// "safe" wrappers around an Outlook item. They read and write the item's PropertyData in the Outlook stand-in:
// property tags and named properties through MapiProps, recipients, sender and attachments directly.
using System;
using OutlookStandIn;

namespace Redemption
{
	/// <summary>A safe wrapper around an Outlook mail.</summary>
	public class SafeMailItem : SafeItem
	{
		/// <summary>Fields(tag): the property value, or null when the mail does not have it.</summary>
		public object get_Fields(int propTag)
		{
			bool found;
			object value = MapiProps.Get(SafeFields.Need(item), propTag, out found);
			return found ? value : null;
		}

		public SafeRecipients Recipients { get { return new SafeRecipients(SafeFields.Need(item).Data); } }
		public Attachments Attachments { get { return new Attachments(SafeFields.Need(item).Data); } }

		public string SenderName { get { return MapiProps.Text(SafeFields.Need(item).Data, "SenderName"); } }

		/// <summary>The sender as an address entry, or null when the mail has no sender (an unsent mail).</summary>
		public AddressEntry Sender
		{
			get {
				PropertyData data = SafeFields.Need(item).Data;
				string name = MapiProps.Text(data, "SenderName"), address = MapiProps.Text(data, "SenderEmailAddress");
				if (name.Length == 0 && address.Length == 0)
					return null;
				string type = MapiProps.Text(data, "SenderEmailType");
				return new AddressEntry(name, address, type.Length > 0 ? type : "SMTP");
			}
		}
	}

	public class SafeMailItemClass : SafeMailItem
	{
	}

	/// <summary>A safe wrapper around an Outlook contact.</summary>
	public class SafeContactItem : SafeItem
	{

		public string Email1Address { get { return Prop("Email1Address"); } }
		public string Email1AddressType { get { return Prop("Email1AddressType"); } }
		public string Email1DisplayName { get { return Prop("Email1DisplayName"); } }
		public string Email2Address { get { return Prop("Email2Address"); } }
		public string Email2AddressType { get { return Prop("Email2AddressType"); } }
		public string Email2DisplayName { get { return Prop("Email2DisplayName"); } }
		public string Email3Address { get { return Prop("Email3Address"); } }
		public string Email3AddressType { get { return Prop("Email3AddressType"); } }
		public string Email3DisplayName { get { return Prop("Email3DisplayName"); } }

		string Prop(string name) { return MapiProps.Text(SafeFields.Need(item).Data, name); }
	}

	public class SafeContactItemClass : SafeContactItem
	{
	}

	/// <summary>A safe wrapper around an Outlook appointment (the code also hands it tasks).</summary>
	public class SafeAppointmentItem : SafeItem
	{

		/// <summary>The plain-text body of the item ("" when it has none).</summary>
		public string Body
		{
			get { return MapiProps.Text(SafeFields.Need(item).Data, "Body"); }
			set { SafeFields.Need(item).Data.Props["Body"] = value; }
		}
	}

	public class SafeAppointmentItemClass : SafeAppointmentItem
	{
	}

	/// <summary>What the Safe*Item classes share: the Outlook item they wrap and its named properties.</summary>
	public abstract class SafeItem
	{
		internal IStoredItem item;
		object outlookItem;

		/// <summary>The Outlook item wrapped.</summary>
		public object Item
		{
			get { return outlookItem; }
			set { item = MapiProps.AsItem(value); outlookItem = value; }
		}

		public int GetIDsFromNames(string guid, object id) { return MapiProps.GetIDFromName(guid, id); }
	}

	static class SafeFields
	{
		public static IStoredItem Need(IStoredItem item)
		{
			if (item == null)
				throw new InvalidOperationException("Item is not set");
			return item;
		}
	}
}
