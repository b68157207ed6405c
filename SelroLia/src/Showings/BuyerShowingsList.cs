using System;
using Outlook = Microsoft.Office.Interop.Outlook; using Microsoft.Office.Interop.Outlook;
using Redemption;

namespace SelroLia.Showings
{
	/// <summary>
	/// Des. of ShowingObject.
	/// A contact can be a buyer, a client or a seller.
	/// A Buyer,Client,Seller will have showings
	/// associated with the contact.
	/// A ShowingObject represents an Outlook
	/// Calendar item.  A List of ShowingObject contains all showings
	/// associated with a contact.
	/// A showing is tagged to a contact using the EntryID of the Contact,
	/// stored in the RVEventBuyerId user property of the Calendar Item.
	/// </summary>
	public class BuyerShowingsList
	{
		private System.String _contactId;
		private System.String _sortCol;
		private bool _asc;
		private System.String APPOINTMENT_PROP_GUID = "{00062002-0000-0000-C000-000000000046}";

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="contactId"></param>
		public BuyerShowingsList(System.String contactId, System.String sortCol, bool asc)
		{
			// The filter below needs a non-null id; escapeFilterValue turns null into an empty
			// literal.
			_contactId = contactId;
			_sortCol = sortCol;
			_asc = asc;
			// Only this constructor purges unsaved showings, so a list built for sorted display
			// shows saved showings only. The one-argument constructor leaves them in place.
			deleteBlanks();
		}

		/// <summary>
		/// Constructor to populate combo box
		/// </summary>
		/// <param name="contactId">Test BuyerId</param>
		public BuyerShowingsList(System.String contactId)
		{
			_contactId = contactId;
		}

		/// <summary>
		/// Gets the showings of the buyer as html table rows
		/// </summary>
		/// <param name="prop"></param>
		/// <returns></returns>
		public System.String getProperty(System.String name)
		{			
			// Holds table rows only; the caller supplies the surrounding table.
			System.String str = "";



			Services oSvc = Services.getInstance();
			Outlook.MAPIFolder oFolder = oSvc.getCalendarFolder();
			Outlook.Items oItems = oFolder.Items;
			
			try {
				// User properties are named in brackets. The id is quote-escaped so an apostrophe
				// in it cannot end the string literal.
				Outlook.Items oFitems = oItems.Restrict(" [RVEventBuyerId] = '" + escapeFilterValue(_contactId) + "' AND [RVEventType] = 'Buyer Showing'");
				
				// A null or unknown sort column leaves the items unsorted rather than failing.
				if (_sortCol != null  && _sortCol.Equals("RVBShowingAddress")) {
					oFitems.Sort("[Subject]", _asc);
				} 
				else if (_sortCol != null  && _sortCol.Equals("RVBShowingStartDateTime")) {
					oFitems.Sort("[Start]", _asc);
				} 
				else if (_sortCol != null  && _sortCol.Equals("RVBShowingEndDateTime")) {
					oFitems.Sort("[End]", _asc);
				}
				// GetFirst below needs at least one item, so the column setup stays inside this
				// check.
				if (oFitems.Count > 0) {
					// This item is used only to resolve the start and end named-property ids
					// against the store the items come from.
					SafeAppointmentItem oTemp = new SafeAppointmentItemClass();
					oTemp.Item = oFitems.GetFirst();
					MAPIUtils oMu = new MAPIUtilsClass();
					MAPITable oMt = new MAPITableClass();
					oMt.Item = oFitems;
					// Column order fixes the row indexes read below: 0 entry id, 1 subject, 2
					// start, 3 end. Indexes 2 and 3 are cast straight to DateTime.
					oMt.Columns = new int[]{0x0FFF0102,  //entry id needed for Mapi Messages
											 0x0037001E,  //subject
											 oTemp.GetIDsFromNames(APPOINTMENT_PROP_GUID, 0x820D) | 0x40,  //start
											 oTemp.GetIDsFromNames(APPOINTMENT_PROP_GUID, 0x820E) | 0x40}; //end
					oMt.GoToFirst();
					for (int i = 0; i < oMt.RowCount; i++) {
						Array vRow = (Array) oMt.GetRow();
						if (vRow.Length >= 1) {
                            String rowId = oMu.HrArrayToString(vRow.GetValue(0));
							str += "<tr valign=\"top\" id=\"buyerShowings_" + rowId + "\" onclick=\"javascript:colorBack(this,'rowList','#bbbbbb','#e1e1e1');\" onmouseover=\"javascript:setCursor(this,'hand');\">";
							str += "<td nowrap><a href=\"" + SelroLia.Util.GeneralUtils.getVoid() + "\" onclick=\"vbscript:getContactDetail '" + _contactId + "','showings:edit?" + rowId +  "'\">" + System.Net.WebUtility.HtmlEncode(vRow.GetValue(1).ToString()) + "</a></td>";
							// Table dates come back in GMT and are converted to local time before
							// formatting.
							DateTime startDate =  oMu.HrGMTToLocal((DateTime) vRow.GetValue(2));
							DateTime endDate =  oMu.HrGMTToLocal((DateTime) vRow.GetValue(3));
							// The four cells match the colspan of 4 used by the No Showings row.
							str += "<td nowrap>" + startDate.ToShortDateString() + "</td>";
							str += "<td nowrap>" + startDate.ToShortTimeString() + "</td>";
							str += "<td nowrap>" + endDate.ToShortTimeString() + "</td>";
						    str += "</tr>";
						}

					}
				} else {
					str += "<tr><td colspan=\"4\">No Showings</td></tr>";
				}
			} catch (System.Exception) {
				// Any exception, even one thrown midway through the rows, appends the No Showings
				// row after whatever rows were already built.
				str += "<tr><td colspan=\"4\">No Showings</td></tr>";
			}
			return str;
		}


		/// <summary>
		/// Deletes all showings of the buyer.
		/// </summary>
		public void delete()
		{
			// Any exception from Restrict or Delete is swallowed, so a failure partway leaves the
			// remaining showings in place.
			Services oSvc = Services.getInstance();
			Outlook.MAPIFolder oFolder = oSvc.getCalendarFolder();
			Outlook.Items oItems = oFolder.Items;
			
			try {
				Outlook.Items oFitems = oItems.Restrict(" [RVEventBuyerId] = '" + escapeFilterValue(_contactId) + "' AND [RVEventType] = 'Buyer Showing'");
				if (oFitems.Count > 0) {
					// Items is 1-based. Deleting from the end keeps the lower indexes valid while
					// the collection shrinks.
					for (int i = oFitems.Count; i >= 1; i--) {
						AppointmentItem oItem = (AppointmentItem) oFitems.Item(i);
						oItem.Delete();
					}
				}
			} catch (System.Exception){}
		}

		/// <summary>
		/// Deletes all marked items not saved
		/// </summary>
		private void deleteBlanks()
		{
			Services oSvc = Services.getInstance();
			Outlook.MAPIFolder oFolder = oSvc.getCalendarFolder();
			
			try {
				Outlook.Items oItems = oFolder.Items;
				// Targets showings whose saveAppointment flag is false, meaning showings started
				// but never saved.
				Outlook.Items oFitems = oItems.Restrict(" [RVEventBuyerId] = '" + escapeFilterValue(_contactId) + "' AND [RVEventType] = 'Buyer Showing' AND [saveAppointment] = false");
				//Items index starts from 1; go backwards since deleting shifts the items
				for (int i = oFitems.Count; i >= 1; i--){
					AppointmentItem oItem = (AppointmentItem) oFitems.Item(i);
					oItem.Delete();
				}
			} catch {}
		}

		/// <summary>
		/// Escapes a value used inside a quoted filter string
		/// </summary>
		private System.String escapeFilterValue(System.String value)
		{
			// Only single quotes are doubled, e.g. O'Neil becomes O''Neil inside the filter
			// literal.
			if (value == null) return "";
			return value.Replace("'", "''");
		}


	} //end of BuyerShowingsList class
}
