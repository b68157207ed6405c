// Stand-in for Outlook's MAPI store (not Outlook code): the property bags, stores and session that the
// Outlook object-model stand-in, the Redemption/ProfMan stand-ins and the stand-in host share.
using System;
using System.Collections.Generic;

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
		/// <summary>The folder the item is in (null while it is unsaved and has no folder).</summary>
		Microsoft.Office.Interop.Outlook.MAPIFolder Folder { get; }
		/// <summary>Writes the item to its folder's store (as Save() does).</summary>
		void Save();
	}

	/// <summary>Implemented by the stand-in's Items: the items of the collection in their current order.</summary>
	public interface IItemList
	{
		IList<IStoredItem> ItemList { get; }
	}

	/// <summary>The running stand-in Outlook: its Application, the MAPI profile and its stores.</summary>
	public static class Session
	{
		/// <summary>The Application the host created (null before).</summary>
		public static Microsoft.Office.Interop.Outlook.Application Application { get { throw new NotImplementedException(); } }

		/// <summary>The name of the current MAPI profile.</summary>
		public static string ProfileName { get { throw new NotImplementedException(); } }

		/// <summary>The store files of the profile (the default store first).</summary>
		public static IList<string> StorePaths { get { throw new NotImplementedException(); } }

		/// <summary>
		/// Opens the store kept at path (creating it, with a root folder named displayName, when it is absent),
		/// adds its root to NameSpace.Folders and records it in the profile so that the next start opens it too.
		/// Returns the store's root folder. Adding a path already in the profile returns its root again.
		/// </summary>
		public static Microsoft.Office.Interop.Outlook.MAPIFolder AddStore(string path, string displayName) { throw new NotImplementedException(); }

		/// <summary>Finds an item of any open store by its EntryID (null when there is none).</summary>
		public static IStoredItem FindItem(string entryId) { throw new NotImplementedException(); }
	}
}
