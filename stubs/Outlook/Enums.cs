// Stand-in for the enumerations and event delegates of Outlook's object model (not Outlook code), with Outlook's values.
namespace Microsoft.Office.Interop.Outlook
{
	public enum OlItemType { olMailItem = 0, olAppointmentItem = 1, olContactItem = 2, olTaskItem = 3, olJournalItem = 4, olNoteItem = 5, olPostItem = 6, olDistributionListItem = 7 }

	public enum OlDefaultFolders
	{
		olFolderDeletedItems = 3, olFolderOutbox = 4, olFolderSentMail = 5, olFolderInbox = 6, olFolderCalendar = 9,
		olFolderContacts = 10, olFolderJournal = 11, olFolderNotes = 12, olFolderTasks = 13, olFolderDrafts = 16
	}

	public enum OlUserPropertyType
	{
		olOutlookInternal = 0, olText = 1, olNumber = 3, olDateTime = 5, olYesNo = 6, olDuration = 7, olKeywords = 11,
		olPercent = 12, olCurrency = 14, olFormula = 18, olCombination = 19, olInteger = 20
	}

	public enum OlMailRecipientType { olOriginator = 0, olTo = 1, olCC = 2, olBCC = 3 }

	public enum OlAttachmentType { olByValue = 1, olByReference = 4, olEmbeddeditem = 5, olOLE = 6 }

	public enum OlBusyStatus { olFree = 0, olTentative = 1, olBusy = 2, olOutOfOffice = 3 }

	public enum OlImportance { olImportanceLow = 0, olImportanceNormal = 1, olImportanceHigh = 2 }

	public enum OlFlagStatus { olNoFlag = 0, olFlagComplete = 1, olFlagMarked = 2 }

	public enum OlDisplayType { olUser = 0, olDistList = 1, olForum = 2, olAgent = 3, olOrganization = 4, olPrivateDistList = 5, olRemoteUser = 6 }

	public enum OlObjectClass
	{
		olApplication = 0, olNamespace = 1, olFolder = 2, olRecipient = 4, olAttachment = 5, olAddressList = 7, olAddressEntry = 8,
		olFolders = 15, olItems = 16, olRecipients = 17, olAttachments = 18, olAppointment = 26, olContact = 40, olMail = 43, olTask = 48
	}

	public enum OlInspectorClose { olSave = 0, olDiscard = 1, olPromptForSave = 2 }

	public delegate void ItemsEvents_ItemAddEventHandler(object Item);
	public delegate void ExplorerEvents_FolderSwitchEventHandler();
	public delegate void InspectorsEvents_NewInspectorEventHandler(Inspector Inspector);
	public delegate void ApplicationEvents_11_ItemSendEventHandler(object Item, ref bool Cancel);
	public delegate void ApplicationEvents_11_NewMailExEventHandler(string EntryIDCollection);
}
