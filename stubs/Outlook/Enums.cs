// Stand-in for the enumerations and event delegates of Outlook's object model (not Outlook code), with Outlook's values.
namespace Microsoft.Office.Interop.Outlook
{
	/// <summary>
	/// Outlook's enumerations have more members (OlItemType also has journal, note, post and
	/// distribution list items); this stub keeps only some.
	/// </summary>
	public enum OlItemType { olMailItem = 0, olAppointmentItem = 1, olContactItem = 2, olTaskItem = 3 }

	public enum OlDefaultFolders
	{
		olFolderDeletedItems = 3, olFolderSentMail = 5, olFolderInbox = 6, olFolderCalendar = 9,
		olFolderContacts = 10, olFolderTasks = 13, olFolderDrafts = 16
	}

	public enum OlUserPropertyType
	{
		olText = 1, olNumber = 3, olDateTime = 5, olYesNo = 6
	}

	public enum OlMailRecipientType { olTo = 1, olCC = 2, olBCC = 3 }

	public enum OlAttachmentType { olByValue = 1 }

	public enum OlBusyStatus { olFree = 0, olBusy = 2 }

	public enum OlImportance { olImportanceNormal = 1 }

	public enum OlFlagStatus { olNoFlag = 0 }

	public enum OlDisplayType { olDistList = 1 }

	public enum OlObjectClass
	{
		olNamespace = 1
	}

	public enum OlInspectorClose { olSave = 0, olDiscard = 1 }

	public delegate void ItemsEvents_ItemAddEventHandler(object Item);
	public delegate void ExplorerEvents_FolderSwitchEventHandler();
	public delegate void InspectorsEvents_NewInspectorEventHandler(Inspector Inspector);
	public delegate void ApplicationEvents_11_ItemSendEventHandler(object Item, ref bool Cancel);
	public delegate void ApplicationEvents_11_NewMailExEventHandler(string EntryIDCollection);
}
