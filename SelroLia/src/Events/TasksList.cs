/*
 * Reads the Outlook task items linked to one contact and turns each one into a Task built from a
 * table of display strings. The constructor only stores the contact id and a role string. getTasks
 * picks a Restrict filter from the role, reads the matching items through a Redemption MAPI table
 * with chosen columns and sort order, and builds one attribute table per row. getAddress pulls the
 * address text out of each subject. Results build up in a list field, which getTasks returns.
 */
using System;
using System.Collections;
using Outlook = Microsoft.Office.Interop.Outlook;
using Redemption;

namespace SelroLia.Events
{
	/// <summary>
	/// Summary description for TasksList.
	/// </summary>
	public class TasksList
	{
		/// <summary>
		/// These are fixed MAPI tags for the entry id and the subject; the type constants below are
		/// OR-ed onto named-property ids to form full tags.
		/// </summary>
		private const int PR_ENTRYID = 0x0FFF0102;
		private const int PR_SUBJECT = 0x0037001E;
		private const int PT_BOOLEAN = 0x000B;
		private const int PT_STRING8 = 0x001E;
		private const int PT_SYSTIME = 0x0040;

		private ArrayList _tasks;
		private string _contactId;
		private string _buyerType;
		private string CdoPropSetID2 = "{00062003-0000-0000-C000-000000000046}";
		private string CdoPropSetID4 = "{00062008-0000-0000-C000-000000000046}";
		private string CUSTOM_PROP_GUID2 = "{00020329-0000-0000-C000-000000000046}";
		/// <summary>
		/// subId selects the filter in getTasks, and id is the value that filter compares against.
		/// </summary>
		public TasksList(string id, string subId)
		{
			_tasks = new ArrayList();
			_contactId = id;
			_buyerType = subId;	
		}

		public ArrayList getTasks()
		{
			try
			{
				Outlook.MAPIFolder ofolder = Services.getInstance().getTaskFolder();

				Outlook.Items items = ofolder.Items;
				string filter = "";

				// The role decides which custom field must equal the contact id. Any role not
				// listed here, including null, selects items tied to this contact through none of
				// the three fields.
				switch(_buyerType)
				{
					case "Buyer":
					case "Lessee":
						filter = " [RVEventBuyerId] = '" + _contactId + "'";
						break;

					case "Seller":
					case "Lessor":
						filter = " [RVEventSellerId] = '" + _contactId + "'";
						break;

					case "Buyer and Seller":
						filter = " [RVEventBuyerId] = '" + _contactId + "' OR [RVEventSellerId] = '" + _contactId + "'";
						break;

					case "Agent":
					case "Broker":
						filter = " [RVEventAgentId] = '" + _contactId + "'";
						break;

					default:
						filter = " [RVEventBuyerId] <> '" + _contactId + "' AND [RVEventSellerId] <> '" + _contactId + "'" +
							" AND [RVEventAgentId] <> '" + _contactId + "'";
						break;

				}


				Outlook.Items restrictedItems = items.Restrict(filter);
				Hashtable atts;

				// Named-property ids are resolved through the first matching item, so this block
				// runs only when the filter matched something; otherwise the list comes back
				// unchanged.
				if(restrictedItems.Count > 0 )
				{
					Redemption.SafeAppointmentItem safeItem = new Redemption.SafeAppointmentItemClass();

					safeItem.Item = restrictedItems.GetFirst();
					MAPIUtils utils = new Redemption.MAPIUtilsClass();					

					MAPITable table = new MAPITableClass();
					table.Item = restrictedItems;

					// columns: entry id, subject, due date, reminder time, complete, group, event id, reminder set
					table.Columns = new int[]{PR_ENTRYID, PR_SUBJECT,
												safeItem.GetIDsFromNames(CdoPropSetID4, 34071) | PT_SYSTIME,
												safeItem.GetIDsFromNames(CdoPropSetID4, 34144) | PT_SYSTIME,
												safeItem.GetIDsFromNames(CdoPropSetID2, 33052) | PT_BOOLEAN,
												safeItem.GetIDsFromNames(CUSTOM_PROP_GUID2, "RVEventGroup") | PT_STRING8,
												safeItem.GetIDsFromNames(CUSTOM_PROP_GUID2, "RVEventItemId") | PT_STRING8,
												safeItem.GetIDsFromNames(CdoPropSetID4, 34051) | PT_BOOLEAN
													};
					// prepare the parameters for determining the sort order
					//
					int[] sortPropNum = new int[3];
					bool[] fAscend = new bool[3];
					// Rows are ordered descending by item id, then group, then due date; these
					// tags must match the ones in Columns.
					sortPropNum[0] = safeItem.GetIDsFromNames(CUSTOM_PROP_GUID2, "RVEventItemId") | PT_STRING8;
					sortPropNum[1] = safeItem.GetIDsFromNames(CUSTOM_PROP_GUID2, "RVEventGroup") | PT_STRING8;
					sortPropNum[2] = safeItem.GetIDsFromNames(CdoPropSetID4, 34071) | PT_SYSTIME;
					fAscend[0] = false;	// descending order
					fAscend[1] = false;	// descending order
					fAscend[2] = false;	// descending order

					// set the sort order
					//
					table.Sort(sortPropNum, fAscend);

					// Now that the table is sorted, go to the first row
					//
					table.GoToFirst();


					System.Array rowContent;
					for (int j=0;j< table.RowCount ;j++)
					{
						// Each row's values come back in Columns order, so index 0 is the entry
						// id, 2 is the due time and 7 is the reminder flag.
						rowContent = (System.Array)table.GetRow();

						atts = new Hashtable();
						if(rowContent.Length >= 1)
						{
							string subject = rowContent.GetValue(1).ToString();
							string address = getAddress(subject);
							atts.Add("evtTaskAddress", address);
							atts.Add("evtTaskProp", rowContent.GetValue(5).ToString());
							atts.Add("evtTaskSubject", subject);
							atts.Add("evtTaskId", utils.HrArrayToString(rowContent.GetValue(0)));
							System.DateTime due = utils.HrGMTToLocal((DateTime)rowContent.GetValue(2));
							bool done = (bool)rowContent.GetValue(4);
							atts.Add("evtTaskDueDate", due.ToShortDateString() + " " + due.ToShortTimeString());
							atts.Add("evtTaskDone", done ? "Yes" : "No");

							System.DateTime reminder = utils.HrGMTToLocal((DateTime)rowContent.GetValue(3));
							// With a reminder set, only the time is shown when it falls on the due
							// day, and otherwise the date and time; without a reminder the value
							// is "No".
							if((bool)rowContent.GetValue(7))
							{
								if(reminder.Date.Equals(due.Date))
								{
									atts.Add("evtTaskReminder", reminder.ToShortTimeString());
								}
								else
								{
									atts.Add("evtTaskReminder", reminder.ToShortDateString() + " " + reminder.ToShortTimeString());
								}
							}
							else
							{
								atts.Add("evtTaskReminder", "No");
							}
							atts.Add("evtTaskEventId", rowContent.GetValue(6).ToString());
							atts.Add("RVCONTACTENTRYID", _contactId);
							// Each call appends to the same list field, so a second call on one
							// instance adds the rows again.
							_tasks.Add(new Task(atts));
						}
					}
				}
			}
			catch(System.Exception )
			{
			}
			// Any exception inside the try is dropped, and the caller gets whatever tasks were
			// added before it occurred.
			return _tasks;
		}

		// the address follows " for " or " at " in the subject
		private string getAddress(string subject)
		{
			string address;
			// " for " wins over " at ", and the offset skips past the marker. For "Showing for 12
			// Main St", " for " is at 7, so the address starts at 12 and reads "12 Main St" to the
			// end of the subject.
			int entryIndex = subject.IndexOf(" for ");
			if(entryIndex == -1)
			{
				entryIndex = subject.IndexOf(" at ");
				if(entryIndex != -1)
				{
					entryIndex += 4;
				}
			}
			else
			{
				entryIndex += 5;
			}

			if(entryIndex != -1)
			{
				address = subject.Substring(entryIndex);
			}
			else
			{
				address = "Address Unknown";
			}

			return address;
		}

	}
}
