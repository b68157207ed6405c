/*
 * Builds HTML table fragments that list Outlook contacts by category: buyers, sellers, renters,
 * lessors, agents, others, personal, custom and recently updated. The page's vbscript sortList and
 * getNewRange links call back into these lists. Each filtered list resolves its sort and filter
 * through setRolodexFilter and turns them into an Outlook Restrict string, adding optional search
 * and rolodex-letter clauses. It then sorts the matching items in a Redemption MAPITable and
 * renders one page of rows, chosen by a RangeItem kept per group in the shared Services data.
 * Seller and lessor lists also join contacts to property rows queried from ExternalData. The
 * resolved sort and filter are saved to Options, so a later call without them restores them.
 */
using System;
using System.Collections;
using System.Data;
using System.Runtime.InteropServices;
using System.Text;
using System.Web;
using Microsoft.Win32;
using SelroLia;
using SelroLia.Exceptions;
using SelroLia.Range;
using SelroLia.Util;
using Outlook = Microsoft.Office.Interop.Outlook;
using _Redemption = Redemption;

using Office = Microsoft.Office.Core;

namespace SelroLia.Contacts
{
	/// <summary>
	/// Holds one rendering session. The counters and the resolved filter and sort fields belong to
	/// the instance and carry over between list calls on the same object. Paging state and the
	/// rolodex letter live in the Services singleton, and saved filters live in the Options
	/// singleton.
	/// </summary>
	public class ContactList
	{
		/// <summary>
		/// Read once from Services in the constructor. Rows past this count are still read from the
		/// table and counted, but they are not rendered. getMoreRowsHtml emits paging links only
		/// when this value equals Int32.MaxValue.
		/// </summary>
		private int _maxContacts = 0;//Number of contacts to display
		/// <summary>
		/// Only the constructor sets this to zero, so a second list call on the same instance keeps
		/// counting from where the first stopped. In most lists it counts rows read. In the seller
		/// and lessor lists it counts contacts matched, once per contact however many property rows
		/// that contact shows.
		/// </summary>
		private int _numContacts = 0;//Number of contacts displayed actually
		/// <summary>
		/// Count of every item in the contacts folder before any Restrict, so it is the folder size
		/// rather than the list size. Each filtered list sets it; getLastUpdatedList leaves it
		/// unchanged.
		/// </summary>
		private int _totalNumberOfContacts;
		/// <summary>
		/// Static, so the probe in the constructor runs at most once for the loaded class, however
		/// many ContactList objects are created.
		/// </summary>
		private static bool _testedContactProperties=false;
		/// <summary>
		/// Rolodex letter taken from the Services data key 'rolodex', or empty when none is stored.
		/// A non-empty value makes setRolodexFilter use the saved options and makes
		/// rolodexRestrictStr add a last-name range.
		/// </summary>
		private string _rolodexIndex;
		private Services _serv;
		private Options _opts;

		/// <summary>
		/// _filter, _filterType, _sortCol and _asc are written only by setRolodexFilter, and each
		/// list method then copies them back into its own parameters. getMoreRowsHtml and
		/// getNoContactsMessage read these fields, so within a list call they must run after
		/// setRolodexFilter.
		/// </summary>
		private string _filter;
		private string _filterType;
		private string _sortCol;
		private bool _asc;

		public ContactList()
		{
			// Both singletons are fetched before anything else, because deleteBlanks and the
			// lookup of the display limit both go through _serv.
			_opts = Options.getInstance();
			_serv = Services.getInstance();
			deleteBlanks(); //Clear out test 'blanks'
			_maxContacts = _serv.getMaxDisplayedContacts();
			_numContacts = 0;

			_rolodexIndex = "";
			// getData is called twice: once to test for null and once to read the value. Any
			// stored non-null object becomes the rolodex index through ToString.
			if(_serv.getData("rolodex") != null)
			{
				_rolodexIndex = _serv.getData("rolodex").ToString();
			}

			// Creates a scratch contact in the contacts folder, reads the RVContactTypeGroup
			// property from it and deletes it. Any exception is swallowed, and the flag is set
			// either way, so the probe is not retried.
			if(!_testedContactProperties) 
			{
				try {
					Contact tempContact = new Contact(_serv.getContactsFolder());
					tempContact.getProperty("RVContactTypeGroup");
					tempContact.delete();
				}
				catch (Exception) {}
				_testedContactProperties = true;
			}
		}

		//Buyer Filter and sorts
		public string getBuyersList()
		{
			// Default overload: sorts by name with the flag false. Unless a rolodex letter is
			// active, the saved buyer filter still applies through the two-argument overload.
			return getBuyersList("name",false);
		}

		public string getBuyersList(string sortCol, bool asc)
		{
			// The saved option has the form 'filterType|filter' and is split at the first bar
			// only, so the filter text may itself contain bars. For example, 'search|Sm|th' gives
			// type 'search' and filter 'Sm|th', while 'all' alone gives an empty filter.
			string temp = _opts.getOption("buyerFilter").ToString();
			string[] tempr = temp.Split(new char[] {'|'}, 2);
			return getBuyersList(sortCol,asc,tempr[0], (tempr.Length == 1 ? "" : tempr[1]));
		}

		public string getBuyersList(string sortCol, bool asc, string filterType, string filter)
		{
			// Must run first. When a rolodex letter is set, or filterType is exactly 'rolodex',
			// the arguments are discarded and replaced by the saved buyer filter and sort. The
			// next four lines then adopt whatever setRolodexFilter chose.
			setRolodexFilter(sortCol,asc,filterType,filter,"buyerFilter","buyerSort");
			sortCol = _sortCol;
			asc = _asc;
			filterType = _filterType;
			filter = _filter;

			Outlook.MAPIFolder contactsFolder = _serv.getContactsFolder();
			StringBuilder html = new StringBuilder();

			// Get first set of records
			Outlook.Items items = contactsFolder.Items;
			Outlook.Items workItems;
			bool dspAnyRows = false;
			// Taken before the group restriction, so this is the size of the whole contacts
			// folder, not of the buyer list.
			_totalNumberOfContacts = items.Count;

			html.Append("<div id=contactListHeaderArea><table cellspacing=1 cellpadding=2 bgcolor=#dddddd width=100%><tbody id=headerTbody><tr class=header01>");
			html.Append("<td class=contactCol width=25%><a href=" + GeneralUtils.getVoid() + " onclick=\"vbscript:sortList 'buyers','name'\" title=\"Sort by name\"><b>Name</b></a>");
			// A sort arrow appears only on the active column: a true flag shows desc.gif and false
			// shows asc.gif. Every header cell below repeats this pattern.
			html.Append(sortCol.Equals("name")? (asc?"<img src=desc.gif>":"<img src=asc.gif>"):"");
			html.Append("</td><td class=contactCol width=10%><a href=" + GeneralUtils.getVoid() + " onclick=\"vbscript:sortList 'buyers', 'status'\" title=\"Sort by status\"><b>Status</b></a>");
			html.Append(sortCol.Equals("status")? (asc?"<img src=desc.gif>":"<img src=asc.gif>"):"");
			html.Append("</td><td class=contactCol width=12%><a href=" + GeneralUtils.getVoid() + " onclick=\"vbscript:sortList 'buyers','timeframe'\" title=\"Sort by Timeframe\"><b>Timeframe</b></a>");
			html.Append(sortCol.Equals("timeframe")? (asc?"<img src=desc.gif>":"<img src=asc.gif>"):"");
			html.Append("</td><td class=contactCol width=18%><a href=" + GeneralUtils.getVoid() + " onclick=\"vbscript:sortList 'buyers','phone'\" title=\"Sort by phone\"><b>Phone</b></a>");
			html.Append(sortCol.Equals("phone")? (asc?"<img src=desc.gif>":"<img src=asc.gif>"):"");
			html.Append("</td><td class=contactCol width=25%><a href=" + GeneralUtils.getVoid() + " onclick=\"vbscript:sortList 'buyers','email'\" title=\"Sort by email\"><b>Email</b></a>");
			html.Append(sortCol.Equals("email")? (asc?"<img src=desc.gif>":"<img src=asc.gif>"):"");
			html.Append("</td><td class=contactCol width=10%><a href=" + GeneralUtils.getVoid() + " onclick=\"vbscript:sortList 'buyers','date'\" title=\"Sort by date\"><b>Updated</b></a>");
			html.Append(sortCol.Equals("date")? (asc?"<img src=desc.gif>":"<img src=asc.gif>"):"");
			// The header sits in its own table. The body table repeats the column widths in a
			// colgroup so both tables line up. There are six columns here, matching the colspan of
			// 6 that getNoContactsMessage uses for this group.
			html.Append("</td></tr></tbody></table></div><div id=contactListArea><table cellspacing=1 cellpadding=2 class=contactListTable>");
			html.Append("<colgroup><col width=25%><col width=10%><col width=12%><col width=18%><col width=25%><col width=10%></colgroup>");
			html.Append("<tbody id=contactTbody>");

			try {
				// The base clause admits both pure buyers and contacts in the combined buyer and
				// seller group, so those contacts appear in both the buyer and the seller lists.
				// Filter clauses are appended to it with AND.
				string restrictStr = " ([RVContactTypeGroup] = 'Buyer Group' OR [RVContactTypeGroup] ='Buyer and Seller Group')";
				// The filter type is compared in lower case. 'all' and any unrecognised type add
				// no clause, leaving only the group and rolodex conditions.
				switch (filterType.ToLower())
				{
					case "search":
						restrictStr += searchRestrictStr(filter);
						break;
					case "status":
						restrictStr += " AND ([RVBUYERSTATUS]='" + filter + "')";
						break;
					case "agent":
						restrictStr += " AND ([RVBuyerAgent]='" + filter + "')";
						break;
					case "all":
					default:
						break;
				}
				// The rolodex clause is added last, after any filter. With the letter m it appends
				// ' AND ([LastName]>='m' AND [LastName]<'n')'.
				restrictStr = rolodexRestrictStr(restrictStr);
				workItems = items.Restrict(restrictStr);

				//If there are requests to display
				if (workItems.Count > 0)
				{
					//Create a MAPIUtils and wrap all the outlook items with MAPITable
					Redemption.MAPIUtils mu= new Redemption.MAPIUtilsClass();
					Redemption.MAPITable mt = new Redemption.MAPITableClass();
					mt.Item = workItems;
					// The order of cols fixes the indexes getValue reads below: 0 entry id, 1
					// first name, 2 last name, 3 buyer status, 4 phone, 5 email, 6 last modified,
					// 7 timeframe. Reordering this array means renumbering every getValue call in
					// the loop.
					int[] cols = {OutlookConstants.getColId ("RVCONTACTENTRYID"), 
									OutlookConstants.getColId ("RVCONTACTFIRSTNAME"), 
									OutlookConstants.getColId ("RVCONTACTLASTNAME"),
									OutlookConstants.getColId ("RVBUYERSTATUS"),
									OutlookConstants.getColId ("RVCONTACTCURRENTPHONE"),
									OutlookConstants.getColId ("RVCONTACTCURRENTEMAIL"),
									OutlookConstants.getColId ("RVLastModifiedTime"),
									OutlookConstants.getColId ("RVBTimeFrame")
								};
					mt.Columns = cols;

					// 'status' becomes the buyer status property name, because setupTableSort
					// matches status columns by property name. Other values such as 'timeframe' or
					// 'date' pass through unchanged.
					setupTableSort(mt, ((sortCol.Equals("status")==true)?"RVBUYERSTATUS":sortCol), asc);

					//PAGING Code
					RangeItem rangeItem = getRangeItem("Buyer Group");
					// The total comes from the restricted, sorted table and is stored back before
					// any row is read, so the shared paging state reflects the current filter.
					rangeItem.setTotal(mt.RowCount);
					setRangeItem("Buyer Group",rangeItem);

					// Moves the table cursor to the first row of the page. The loop below then
					// reads getSpan rows in sequence, each GetRow call continuing from the
					// previous one.
					mt.GoTo(rangeItem.getTop());
					// When the page does not start at row 0, an 'up' link is placed above the
					// rows. getMoreRowsHtml returns an empty string unless the display limit is
					// unlimited.
					if (rangeItem.getTop() > 0)
					{
						html.Append(getMoreRowsHtml("Buyer Group","up",rangeItem.getTop(),rangeItem.getTotal()));
					}

					// row counts from the start of the page, not of the table, so the bp_ and be_
					// cell ids restart at 0 on every page.
					for (int row = 0; row < rangeItem.getSpan(); row++)
					{
						System.Array rowIn = (System.Array) mt.GetRow();

						// Incremented before the limit check, so every row read adds one even when
						// it is not rendered.
						_numContacts++;
						//Return the contact list only up to the maximum number of contacts
						if (rowIn.Length >= 1 && _numContacts <= _maxContacts)
						{
							string firstNameStr = getValue(rowIn, 1);
							string lastNameStr = getValue(rowIn, 2);
							string updatedStr = getValue(rowIn, 6);
							// The cell text uses 'Last, First', while the link title below builds
							// 'First Last' from the same parts.
							string nameStr = buildNameStr(firstNameStr, lastNameStr,true);

							string emailStr = this.getValue(rowIn, 5);
							// The entry id column holds a binary array. HrArrayToString turns it
							// into the string that becomes the suffix of the row's buyerId_ id.
							string entryId = mu.HrArrayToString(rowIn.GetValue(0));

							html.Append("<tr class=contactRow id=\"buyerId_");
							html.Append(entryId);
							html.Append("\"><td class=nameCol><a href=" + GeneralUtils.getVoid() + " title=\"" + buildNameStr(firstNameStr,lastNameStr,false) + "\">");
							html.Append(nameStr);
							html.Append("</a></td><td class=statusCol>");
							html.Append(getValue(rowIn, 3));
							html.Append("</td><td class=timeframeCol>");
							html.Append(getValue(rowIn, 7));
							html.Append("</td><td id=\"bp_" + row + "\" class=phoneCol><a href=" + GeneralUtils.getVoid() + ">");
							html.Append(getValue(rowIn, 4));
							html.Append("</a></td><td id=\"be_" + row + "\" class=emailCol><a href=\"mailto:");
							html.Append(emailStr);
							html.Append("\" title=\"" + emailStr + "\">");
							html.Append(emailStr);
							html.Append("</a></td><td class=dateCol>");

							// updatedStr is the HTML-encoded text of the last-modified column.
							// DateTime.Parse reads it in the current culture and HrGMTToLocal
							// shifts it to local time. The time goes into the link title and the
							// date into the link text.
							if (!(updatedStr == null))
							{
								html.Append("<a href=" + GeneralUtils.getVoid() + " title=\"");
								html.Append(mu.HrGMTToLocal(DateTime.Parse(updatedStr)).ToShortTimeString());
								html.Append("\">");
								html.Append(mu.HrGMTToLocal(DateTime.Parse(updatedStr)).ToShortDateString());
								html.Append("</a>");
							}
							html.Append("</td></tr>");
							// Set only when a row is actually rendered. This flag decides both
							// whether the 'down' link appears and whether finally adds the
							// no-contacts message.
							dspAnyRows = true;
						}
						
					}
					// The 'down' link needs both rows remaining after this page and at least one
					// row rendered on it.
					if(rangeItem.getMore() > 0)
					{
						if(dspAnyRows)
						{
							html.Append(getMoreRowsHtml("Buyer Group","down",rangeItem.getMore(),rangeItem.getTotal()));
						}
					}

				}	//If there are any Contacts
				ComObjects.release(workItems);		
			}
			catch
			{}
			finally
			{
				// Runs after success or after a swallowed exception, so the returned HTML always
				// closes its table. When nothing was rendered, including after an exception, a
				// single full-width message row fills the body.
				if (!dspAnyRows)
					html.Append(getNoContactsMessage("Buyer Group"));

				html.Append("</tbody></table></div>");
            
				ComObjects.release(contactsFolder);		
				ComObjects.release(items);		
			}
			// Saves the resolved values. On a rolodex call these are the values just read back, so
			// the saved state round-trips unchanged.
			saveFilterSortParams("buyerFilter","buyerSort",sortCol, asc, filterType, filter);
			return html.ToString();
		}

		//Seller Filter and sorts
		public string getSellersList()
		{
			// Default overload for sellers: name sort with the flag false, with the filter taken
			// from the saved seller option.
			return getSellersList("name",false);
		}

		public string getSellersList(string sortCol, bool asc)
		{
			// Same 'filterType|filter' split as the buyer list, read from the seller option key.
			string temp = _opts.getOption("sellerFilter").ToString();
			string[] tempr = temp.Split(new char[] {'|'}, 2);
			return getSellersList(sortCol,asc,tempr[0], (tempr.Length == 1 ? "" : tempr[1]));
		}

		public string getSellersList(string sortCol, bool asc, string filterType, string filter)
		{
			// Same resolution step as the buyer list, using the seller option keys for both
			// reading and saving.
			setRolodexFilter(sortCol,asc,filterType,filter,"sellerFilter","sellerSort");
			sortCol = _sortCol;
			asc = _asc;
			filterType = _filterType;
			filter = _filter;

			Outlook.MAPIFolder contactsFolder = _serv.getContactsFolder();
			StringBuilder html = new StringBuilder();
			bool dspAnyRows = false;
			// A search filter clears this flag, so contacts with no matching property row are left
			// out instead of being shown as 'No Listings'.
			bool showNoListingsRow = true;

			html.Append("<div id=contactListHeaderArea><table cellspacing=1 cellpadding=2 bgcolor=#dddddd width=100%><tbody id=headerTbody><tr class=header01>");
			html.Append("<td class=contactCol width=20%><a href=" + GeneralUtils.getVoid() + " onclick=\"vbscript:sortList 'sellers','name'\" title=\"Sort by name\"><b>Name</b></a>");
			html.Append(sortCol.Equals("name")? (asc?"<img src=desc.gif>":"<img src=asc.gif>"):"");
			html.Append("</td>");
			html.Append("<td class=contactCol width=10%><a href=" + GeneralUtils.getVoid() + " onclick=\"vbscript:sortList 'sellers', 'status'\" title=\"Sort by listing status\"><b>Status</b></a>");
			html.Append(sortCol.Equals("status")? (asc?"<img src=desc.gif>":"<img src=asc.gif>"):"");
			html.Append("</td>");
			html.Append("<td class=contactCol width=18%><a href=" + GeneralUtils.getVoid() + " onclick=\"vbscript:sortList 'sellers', 'address'\" title=\"Sort by listing address\"><b>Listing Address</b></a>");
			html.Append(sortCol.Equals("address")? (asc?"<img src=desc.gif>":"<img src=asc.gif>"):"");
			html.Append("</td>");
			html.Append("<td class=contactCol width=15%><a href=" + GeneralUtils.getVoid() + " onclick=\"vbscript:sortList 'sellers', 'city'\" title=\"Sort by city\"><b>City</b></a>");
			html.Append(sortCol.Equals("city")? (asc?"<img src=desc.gif>":"<img src=asc.gif>"):"");
			html.Append("</td>");
			html.Append("<td class=contactCol width=15%><a href=" + GeneralUtils.getVoid() + " onclick=\"vbscript:sortList 'sellers', 'email'\" title=\"Sort by email\"><b>Email</b></a>");
			html.Append(sortCol.Equals("email")? (asc?"<img src=desc.gif>":"<img src=asc.gif>"):"");
			html.Append("</td>");
			html.Append("<td class=contactCol width=12%><a href=" + GeneralUtils.getVoid() + " onclick=\"vbscript:sortList 'sellers','phone'\" title=\"Sort by phone\"><b>Phone</b></a>");
			html.Append(sortCol.Equals("phone")? (asc?"<img src=desc.gif>":"<img src=asc.gif>"):"");
			html.Append("</td>");
			html.Append("<td class=contactCol width=10%><a href=" + GeneralUtils.getVoid() + " onclick=\"vbscript:sortList 'sellers','date'\" title=\"Sort by date\"><b>Updated</b></a>");
			html.Append(sortCol.Equals("date")? (asc?"<img src=desc.gif>":"<img src=asc.gif>"):"");
			html.Append("</td></tr></tbody></table></div><div id=contactListArea><table cellspacing=1 cellpadding=2 class=contactListTable>");
			// Seven columns: name, status, address, city, email, phone, updated.
			// getNoContactsMessage uses colspan 7 for this group.
			html.Append("<colgroup><col width=20%><col width=10%><col width=18%><col width=15%><col width=15%><col width=12%><col width=10%></colgroup>");
			html.Append("<tbody id=contactTbody>");

			// Get first set of records
			Outlook.Items items = contactsFolder.Items;
			Outlook.Items workItems;
			_totalNumberOfContacts = items.Count;

			try {
				// Only the agent filter narrows the Outlook restriction here. A search filter is
				// applied to the property query instead, and any other filter type adds nothing.
				string restrictStr = " ([RVContactTypeGroup] = 'Seller Group' OR [RVContactTypeGroup] ='Buyer and Seller Group')";
				switch (filterType.ToLower())
				{
					case "agent":
						restrictStr += " AND ([RVSellerAgent]='" + filter + "')";
						break;
					case "all":
					default:
						break;
				}
				restrictStr = rolodexRestrictStr(restrictStr);
				workItems = items.Restrict(restrictStr);

				//If there are requests to display
				if (workItems.Count > 0)
				{
					//Create a MAPIUtils and wrap all the outlook items with MAPITable
					Redemption.MAPIUtils mu= new Redemption.MAPIUtilsClass();
					Redemption.MAPITable mt = new Redemption.MAPITableClass();
					mt.Item = workItems;
					// Column indexes for getValue below: 0 entry id, 1 first name, 2 last name, 3
					// phone, 4 last modified, 5 seller status, 6 email. This order differs from
					// the buyer list, so the two renderers cannot share index numbers.
					int[] cols = {  OutlookConstants.getColId ("RVCONTACTENTRYID"), 
									OutlookConstants.getColId ("RVCONTACTFIRSTNAME"), 
									OutlookConstants.getColId ("RVCONTACTLASTNAME"),
									OutlookConstants.getColId ("RVCONTACTCURRENTPHONE"),
									OutlookConstants.getColId ("RVLastModifiedTime"),
									OutlookConstants.getColId ("RVSellerStatus"),
									OutlookConstants.getColId ("RVCONTACTCURRENTEMAIL")
								};
					mt.Columns = cols;
					// 'status' becomes the seller status property for the Outlook sort. 'address'
					// and 'city' are not table columns, so setupTableSort falls back to name order
					// for them.
					setupTableSort(mt, ((sortCol.Equals("status")==true)?"RVSellerStatus":sortCol), asc);

					// Goto the property table
					ExternalData dbData = ExternalData.getInstance();

					// Every property row is fetched unless a search is active. The rows are
					// grouped by contactId, which must equal the string HrArrayToString produces
					// for a contact's entry id; otherwise the property never attaches to that
					// contact.
					string SQL = "select contactId,RVPiAddress,RVPiCity,RVPiZip,RVPiPropertyId,RVPiStatus from Properties";

                    if(filterType.ToLower().Equals("search"))
                    {
                        // The search text is escaped by doubling single quotes and matched as a
                        // substring of address, city or zip. For example, O'Neil becomes like
                        // '%O''Neil%'.
                        SQL = SQL + " where RVPiAddress like '%" + escapeSql(filter) + "%' or RVPiCity like '%" + escapeSql(filter) + "%' or RVPiZip like '%" + escapeSql(filter) + "%'";
						showNoListingsRow = false;
                    }

					// ORDER BY follows the sort column for city and status. Every other column,
					// including name, phone and date, orders the properties by address. A
					// contact's own properties keep this order when rendered.
					switch (sortCol)
					{
						case "city":
							SQL += " order by RVPiCity";
							break;
						case "status":
							SQL += " order by RVPiStatus";
							break;
						case "address":
						default:
							SQL += " order by RVPiAddress";
							break;
					}
					// A true flag appends DESC, the same flag that draws desc.gif in the header.
					if (asc)
						SQL += " DESC";

					DataSet dataSet= dbData.query(SQL);
					DataRowCollection rows = null;
					// With no table in the DataSet, rows stays null and mapPropertyData returns an
					// empty map. Every contact then renders as a 'No Listings' row, unless a
					// search is active.
					if (dataSet.Tables.Count > 0) 
						rows = dataSet.Tables[0].Rows;

					ArrayList idList = new ArrayList();

					Hashtable dataPropCache;
                    Hashtable dataContactCache;
					// For contact-column sorts, idList mirrors the MAPITable order. For address,
					// city, status or any other column, idList starts with contact ids in
					// property-query order. Contacts without properties are then appended when the
					// flag is true, or each inserted at the front when it is false. For example,
					// property ids [B, A] and table rows [A, C, D] give [B, A, C, D] for true and
					// [D, C, B, A] for false.
					if (sortCol.Equals("name") || sortCol.Equals("phone") || sortCol.Equals("date") || sortCol.Equals("email"))
					{
						// We've already sorted the contact stuff in idList, so we'll use the
						// data map to find any lists of properties
						dataPropCache = this.mapPropertyData(rows, null);
						dataContactCache = this.mapContactData(mt,idList, OutlookMapAdd.ADD_IN_ORDER);
					}
					else
					{
						// Make sure all the contacts that have rows are in idList
						// The Add direction depends on whether its asc/desc
						dataPropCache = this.mapPropertyData(rows, idList);
						if (asc)
						{
							dataContactCache = this.mapContactData(mt,idList, OutlookMapAdd.ADD_TO_BACK);
						}
						else
						{
							dataContactCache = this.mapContactData(mt,idList, OutlookMapAdd.ADD_TO_FRONT);							
						}
					}

					string addressStr;
					string cityStr;
					string statusStr;

					// Counts emitted rows, not contacts, so the se_ and sp_ cell ids stay distinct
					// when one contact has several property rows.
					int blankPropsCount = 0;

					//Paging code to determine working set
					RangeItem rangeItem = getRangeItem("Seller Group");
					// The total is the number of contacts in the restricted table. idList may also
					// hold ids from property rows of contacts outside this group; such an id uses
					// a slot in the page range but renders nothing, because dataContactCache lacks
					// it.
					rangeItem.setTotal(mt.RowCount);
					setRangeItem("Seller Group",rangeItem);

					if(rangeItem.getTop() > 0)
					{
						html.Append(getMoreRowsHtml("Seller Group","up",rangeItem.getTop(),rangeItem.getTotal()));
					}

					// Unlike the buyer list, the page is taken from idList by absolute index
					// starting at getTop, not by moving the table cursor, because the row order
					// now comes from idList.
					for(int row = rangeItem.getTop(); row < rangeItem.getTop()+rangeItem.getSpan(); row++)
					{
						string contactEntryStr = (string)idList[row];
						// Only contacts present in the restricted Outlook table are counted and
						// rendered.
						if (dataContactCache.Contains(contactEntryStr))
						{
							_numContacts++;
							//Return the contact list only up to the maximum number of contacts
							if (_numContacts <= _maxContacts)
							{
								ArrayList rowProps = (ArrayList) dataPropCache[contactEntryStr];
								System.Array rowIn = (System.Array) dataContactCache[contactEntryStr];

								string firstNameStr = getValue(rowIn, 1);
								string lastNameStr = getValue(rowIn, 2);
								string updatedStr = getValue(rowIn, 4);
								string statusSellerStr = getValue(rowIn, 5);
								string emailStr = getValue(rowIn, 6);
								string nameStr = buildNameStr(firstNameStr, lastNameStr,true);

								// A contact with properties gets one row per property, each
								// repeating the name, email and phone. _numContacts still grew by
								// only one for that contact.
								if (rowProps != null && rowProps.Count> 0)
								{
									dspAnyRows = true;

									foreach (DataRow thisProp in rowProps)
									{
										html.Append("<tr class=contactRow id=\"sellerId_");
										html.Append(contactEntryStr);
										html.Append("\"><td class=nameCol><a href=" + GeneralUtils.getVoid() + " title=\"" + buildNameStr(firstNameStr,lastNameStr,false) + "\">");
										html.Append(nameStr);
										html.Append("</a></td>");

										statusStr = thisProp["RVPiStatus"].ToString();
										html.Append("<td class=statusCol>" + statusStr + "</td>");
										addressStr = thisProp["RVPiAddress"].ToString();
										// The property id is placed in the address link's id as
										// adr_ followed by the id.
										html.Append("<td class=addressCol><a href=" + GeneralUtils.getVoid() + " id=adr_" + thisProp["RVPiPropertyId"] + ">");
										html.Append(addressStr + "</a></td>");
										cityStr = thisProp["RVPiCity"].ToString();
										html.Append("<td class=cityCol>" + cityStr + "</td>");
										html.Append("<td id=\"se_" + blankPropsCount + "\" class=emailCol><a href=\"mailto:");
										html.Append(emailStr);
										html.Append("\" title=\"" + emailStr + "\">");
										html.Append(emailStr);
										html.Append("</a></td><td id=\"sp_" + blankPropsCount);
										html.Append("\" class=phoneCol><a href=" + GeneralUtils.getVoid() + ">");
										html.Append(getValue(rowIn, 3));
										html.Append("</a></td><td class=dateCol>");

										if (!(updatedStr == null))
										{
											html.Append("<a href=" + GeneralUtils.getVoid() + " title=\"");
											html.Append(mu.HrGMTToLocal(DateTime.Parse(updatedStr)).ToShortTimeString());
											html.Append("\">");
											html.Append(mu.HrGMTToLocal(DateTime.Parse(updatedStr)).ToShortDateString());
											html.Append("</a>");
										}
										html.Append("</td></tr>");
										blankPropsCount++;
									}
								}
								else
								{
									// A contact without properties gets one row showing its
									// Outlook seller status, 'No Listings' in the address cell and
									// '---' for the city. During a search no such row is produced.
									if(showNoListingsRow)
									{
										dspAnyRows = true;
										html.Append("<tr class=contactRow id=\"sellerId_");
										html.Append(contactEntryStr);
										html.Append("\"><td class=nameCol><a href=" + GeneralUtils.getVoid() + " title=\"" + buildNameStr(firstNameStr,lastNameStr,false) + "\">");
										html.Append(nameStr);
										html.Append("</a></td>");
										html.Append("<td class=statusCol>" + statusSellerStr + "</td>");
										html.Append("<td class=addressCol>No Listings</td><td class=cityCol>");
										html.Append("---");
										html.Append("</td><td id=\"se_" + blankPropsCount);
										html.Append("\" class=emailCol><a href=\"mailto:");
										html.Append(emailStr);
										html.Append("\" title=\"" + emailStr + "\">");
										html.Append(emailStr);
										html.Append("</a><td id=\"sp_" + blankPropsCount);
										html.Append("\" class=phoneCol><a href=" + GeneralUtils.getVoid() + ">");
										html.Append(getValue(rowIn, 3));
										html.Append("</a></td><td class=dateCol>");

										if (!(updatedStr == null))
										{
											html.Append("<a href=" + GeneralUtils.getVoid() + " title=\"");
											html.Append(mu.HrGMTToLocal(DateTime.Parse(updatedStr)).ToShortTimeString());
											html.Append("\">");
											html.Append(mu.HrGMTToLocal(DateTime.Parse(updatedStr)).ToShortDateString());
											html.Append("</a>");
										}
										html.Append("</td></tr>");
										blankPropsCount++;
									}
								}
							}
						}
					}
					if(rangeItem.getMore() > 0)
					{
						if(dspAnyRows)
						{
							html.Append(getMoreRowsHtml("Seller Group","down",rangeItem.getMore(),rangeItem.getTotal()));
						}
					}
				
					ComObjects.release(workItems);		
				}
			}
			catch (Exception e)
			{
				// The exception is passed to a new BaseException that is never thrown, so
				// execution continues into finally and the method still returns HTML.
				new BaseException(e);
			}
			finally
			{
				if (!dspAnyRows)
					html.Append(getNoContactsMessage("Seller Group"));				

				html.Append("</tbody></table></div>");
				ComObjects.release(contactsFolder);		
				ComObjects.release(items);
			}

			// Saved under the seller keys even when the list rendered nothing, so an empty result
			// keeps its filter for the next call.
			saveFilterSortParams("sellerFilter","sellerSort",sortCol, asc, filterType, filter);
			return html.ToString();
		}

		//Renter Filter and sorts
		public string getRentersList()
		{
			// Default overload for renters: name sort, flag false, saved renter filter.
			return getRentersList("name",false);
		}

		public string getRentersList(string sortCol, bool asc)
		{
			string temp = _opts.getOption("renterFilter").ToString();
			string[] tempr = temp.Split(new char[] {'|'}, 2);
			// Splits the saved renter option at the first bar into type and filter, as the buyer
			// list does.
			return getRentersList(sortCol,asc,tempr[0], (tempr.Length == 1 ? "" : tempr[1]));
		}

		public string getRentersList(string sortCol, bool asc, string filterType, string filter)
		{
			// Resolves filter and sort against the renter option keys before any HTML is built,
			// because the header arrows depend on the resolved sort column.
			setRolodexFilter(sortCol,asc,filterType,filter,"renterFilter","renterSort");
			sortCol = _sortCol;
			asc = _asc;
			filterType = _filterType;
			filter = _filter;

			Outlook.MAPIFolder contactsFolder = _serv.getContactsFolder();
			StringBuilder html = new StringBuilder();

			// Get first set of records
			Outlook.Items items = contactsFolder.Items;
			Outlook.Items workItems;
			bool dspAnyRows = false;

			html.Append("<div id=contactListHeaderArea><table cellspacing=1 cellpadding=2 bgcolor=#dddddd width=100%><tbody id=headerTbody><tr class=header01>");
			html.Append("<td class=contactCol width=25%><a href=" + GeneralUtils.getVoid() + " onclick=\"vbscript:sortList 'renters','name'\" title=\"Sort by name\"><b>Name</b></a>");
			html.Append(sortCol.Equals("name")? (asc?"<img src=desc.gif>":"<img src=asc.gif>"):"");
			html.Append("</td><td class=contactCol width=10%><a href=" + GeneralUtils.getVoid() + " onclick=\"vbscript:sortList 'renters', 'status'\" title=\"Sort by status\"><b>Status</b></a>");
			html.Append(sortCol.Equals("status")? (asc?"<img src=desc.gif>":"<img src=asc.gif>"):"");
			html.Append("</td><td class=contactCol width=12%><a href=" + GeneralUtils.getVoid() + " onclick=\"vbscript:sortList 'renters','timeframe'\" title=\"Sort by Timeframe\"><b>Timeframe</b></a>");
			html.Append(sortCol.Equals("timeframe")? (asc?"<img src=desc.gif>":"<img src=asc.gif>"):"");
			html.Append("</td><td class=contactCol width=18%><a href=" + GeneralUtils.getVoid() + " onclick=\"vbscript:sortList 'renters','phone'\" title=\"Sort by phone\"><b>Phone</b></a>");
			html.Append(sortCol.Equals("phone")? (asc?"<img src=desc.gif>":"<img src=asc.gif>"):"");
			html.Append("</td><td class=contactCol width=25%><a href=" + GeneralUtils.getVoid() + " onclick=\"vbscript:sortList 'renters','email'\" title=\"Sort by email\"><b>Email</b></a>");
			html.Append(sortCol.Equals("email")? (asc?"<img src=desc.gif>":"<img src=asc.gif>"):"");
			html.Append("</td><td class=contactCol width=10%><a href=" + GeneralUtils.getVoid() + " onclick=\"vbscript:sortList 'renters','date'\" title=\"Sort by date\"><b>Updated</b></a>");
			html.Append(sortCol.Equals("date")? (asc?"<img src=desc.gif>":"<img src=asc.gif>"):"");
			html.Append("</td></tr></tbody></table></div><div id=contactListArea><table cellspacing=1 cellpadding=2 class=contactListTable>");
			html.Append("<colgroup><col width=25%><col width=10%><col width=12%><col width=18%><col width=25%><col width=10%></colgroup>");
			html.Append("<tbody id=contactTbody>");
			// Folder-wide count, taken here after the header is built; the order relative to the
			// header has no effect on the result.
			_totalNumberOfContacts = items.Count;
			try {
				// Renters have their own group value but reuse the buyer status, buyer agent and
				// buyer timeframe properties for filtering, sorting and display.
				string restrictStr = " ([RVContactTypeGroup] = 'Renter Group')";
				switch (filterType.ToLower())
				{
					case "search":
						restrictStr += searchRestrictStr(filter);
						break;
					case "status":
						restrictStr += " AND ([RVBUYERSTATUS]='" + filter + "')";
						break;
					case "agent":
						restrictStr += " AND ([RVBuyerAgent]='" + filter + "')";
						break;
					case "all":
					default:
						break;
				}
				restrictStr = rolodexRestrictStr(restrictStr);
				workItems = items.Restrict(restrictStr);

				//If there are requests to display
				if (workItems.Count > 0)
				{
					//Create a MAPIUtils and wrap all the outlook items with MAPITable
					Redemption.MAPIUtils mu= new Redemption.MAPIUtilsClass();
					Redemption.MAPITable mt = new Redemption.MAPITableClass();
					mt.Item = workItems;
					// Same column layout and indexes as the buyer list, so the row rendering below
					// reads the same positions.
					int[] cols = {	OutlookConstants.getColId ("RVCONTACTENTRYID"), 
									OutlookConstants.getColId ("RVCONTACTFIRSTNAME"), 
									OutlookConstants.getColId ("RVCONTACTLASTNAME"),
									OutlookConstants.getColId ("RVBUYERSTATUS"),
									OutlookConstants.getColId ("RVCONTACTCURRENTPHONE"),
									OutlookConstants.getColId ("RVCONTACTCURRENTEMAIL"),
									OutlookConstants.getColId ("RVLastModifiedTime"),
									OutlookConstants.getColId ("RVBTimeFrame")
								};
					mt.Columns = cols;

					// The status sort uses the buyer status property, matching the status shown in
					// the Status column.
					setupTableSort(mt, ((sortCol.Equals("status")==true)?"RVBUYERSTATUS":sortCol), asc);

					//PAGING Code
					RangeItem rangeItem = getRangeItem("Renter Group");
					rangeItem.setTotal(mt.RowCount);
					setRangeItem("Renter Group",rangeItem);

					mt.GoTo(rangeItem.getTop());
					if (rangeItem.getTop() > 0)
					{
						html.Append(getMoreRowsHtml("Renter Group","up",rangeItem.getTop(),rangeItem.getTotal()));
					}

					for (int row = 0; row < rangeItem.getSpan(); row++)
					{
						System.Array rowIn = (System.Array) mt.GetRow();

						_numContacts++;
						//Return the contact list only up to the maximum number of contacts
						if ((rowIn.Length > 1) && _numContacts <= _maxContacts)
						{
							string firstNameStr = getValue(rowIn, 1);
							string lastNameStr = getValue(rowIn, 2);
							string nameStr = buildNameStr(firstNameStr, lastNameStr,true);

							string emailStr = getValue(rowIn, 5);
							string updatedStr = getValue(rowIn, 6);

							string entryId = mu.HrArrayToString(rowIn.GetValue(0));

							html.Append("<tr class=contactRow id=\"renterId_");
							html.Append(entryId);
							html.Append("\"><td class=nameCol><a href=" + GeneralUtils.getVoid() + " title=\"" + buildNameStr(firstNameStr,lastNameStr,false) + "\">");
							html.Append(nameStr);
							html.Append("</a></td><td class=statusCol>");
							html.Append(getValue(rowIn, 3));
							html.Append("</td><td class=timeframeCol>");
							html.Append(getValue(rowIn, 7));
							// Cell ids use the sp_ and se_ prefixes with the page-relative row
							// index.
							html.Append("</td><td id=\"sp_" + row + "\" class=phoneCol><a href=" + GeneralUtils.getVoid() + ">");
							html.Append(getValue(rowIn, 4));
							html.Append("</a></td><td id=\"se_" + row + "\" class=emailCol><a href=\"mailto:");
							html.Append(emailStr);
							html.Append("\" title=\"" + emailStr + "\">");
							html.Append(emailStr);
							html.Append("</a></td><td class=dateCol>");

							if (!(updatedStr == null))
							{
								html.Append("<a href=" + GeneralUtils.getVoid() + " title=\"");
								html.Append(mu.HrGMTToLocal(DateTime.Parse(updatedStr)).ToShortTimeString());
								html.Append("\">");
								html.Append(mu.HrGMTToLocal(DateTime.Parse(updatedStr)).ToShortDateString());
								html.Append("</a>");
							}
							html.Append("</td></tr>");
							dspAnyRows = true;
						}
						
					}
					if(rangeItem.getMore() > 0)
					{
						if(dspAnyRows)
						{
							html.Append(getMoreRowsHtml("Renter Group","down",rangeItem.getMore(),rangeItem.getTotal()));
						}
					}
				}	//If there are any Contacts

				ComObjects.release(workItems);		
			}
			catch
			{}
			finally
			{
				if (!dspAnyRows)
					html.Append(getNoContactsMessage("Renter Group"));

				html.Append("</tbody></table></div>");
				ComObjects.release(contactsFolder);		
				ComObjects.release(items);
			}
			// Persists the resolved renter filter and sort for the next call.
			saveFilterSortParams("renterFilter","renterSort",sortCol, asc, filterType, filter);
			return html.ToString();
		}


		//Lessor Filter and sorts
		public string getLessorsList()
		{
			// Default overload for lessors: name sort, flag false, saved lessor filter.
			return getLessorsList("name",false);
		}

		public string getLessorsList(string sortCol, bool asc)
		{
			string temp = _opts.getOption("lessorFilter").ToString();
			string[] tempr = temp.Split(new char[] {'|'}, 2);
			// Splits the saved lessor option into type and filter at the first bar.
			return getLessorsList(sortCol,asc,tempr[0], (tempr.Length == 1 ? "" : tempr[1]));
		}

		public string getLessorsList(string sortCol, bool asc, string filterType, string filter)
		{
			// Resolves filter and sort against the lessor option keys.
			setRolodexFilter(sortCol,asc,filterType,filter,"lessorFilter","lessorSort");
			sortCol = _sortCol;
			asc = _asc;
			filterType = _filterType;
			filter = _filter;

			Outlook.MAPIFolder contactsFolder = _serv.getContactsFolder();
			StringBuilder html = new StringBuilder();

			// Get first set of records
			Outlook.Items items = contactsFolder.Items;
			Outlook.Items workItems;
			bool dspAnyRows = false;
			// As in the seller list, a search turns this off so contacts without a matching
			// property are omitted.
			bool showNoListingsRow=true;
		
			html.Append("<div id=contactListHeaderArea><table cellspacing=1 cellpadding=2 bgcolor=#dddddd width=100%><tbody id=headerTbody><tr class=header01>");
			html.Append("<td class=contactCol width=20%><a href=" + GeneralUtils.getVoid() + " onclick=\"vbscript:sortList 'lessors','name'\" title=\"Sort by name\"><b>Name</b></a>");
			html.Append(sortCol.Equals("name")? (asc?"<img src=desc.gif>":"<img src=asc.gif>"):"");
			html.Append("</td><td class=contactCol width=10%><a href=" + GeneralUtils.getVoid() + " onclick=\"vbscript:sortList 'lessors', 'status'\" title=\"Sort by listing status\"><b>Status</b></a>");
			html.Append(sortCol.Equals("status")? (asc?"<img src=desc.gif>":"<img src=asc.gif>"):"");
			html.Append("</td><td class=contactCol width=18%><a href=" + GeneralUtils.getVoid() + " onclick=\"vbscript:sortList 'lessors', 'address'\" title=\"Sort by address\"><b>Address</b></a>");
			html.Append(sortCol.Equals("address")? (asc?"<img src=desc.gif>":"<img src=asc.gif>"):"");
			html.Append("</td><td class=contactCol width=15%><a href=" + GeneralUtils.getVoid() + " onclick=\"vbscript:sortList 'lessors', 'city'\" title=\"Sort by city\"><b>City</b></a>");
			html.Append(sortCol.Equals("city")? (asc?"<img src=desc.gif>":"<img src=asc.gif>"):"");
			html.Append("</td><td class=contactCol width=15%><a href=" + GeneralUtils.getVoid() + " onclick=\"vbscript:sortList 'lessors', 'email'\" title=\"Sort by email\"><b>Email</b></a>");
			html.Append(sortCol.Equals("email")? (asc?"<img src=desc.gif>":"<img src=asc.gif>"):"");
			html.Append("</td>");
			html.Append("<td class=contactCol width=12%><a href=" + GeneralUtils.getVoid() + " onclick=\"vbscript:sortList 'lessors','phone'\" title=\"Sort by phone\"><b>Phone</b></a>");
			html.Append(sortCol.Equals("phone")? (asc?"<img src=desc.gif>":"<img src=asc.gif>"):"");
			html.Append("</td><td class=contactCol width=10%><a href=" + GeneralUtils.getVoid() + " onclick=\"vbscript:sortList 'lessors','date'\" title=\"Sort by date\"><b>Updated</b></a>");
			html.Append(sortCol.Equals("date")? (asc?"<img src=desc.gif>":"<img src=asc.gif>"):"");
			html.Append("</td></tr></tbody></table></div><div id=contactListArea><table cellspacing=1 cellpadding=2 class=contactListTable>");
			html.Append("<colgroup><col width=20%><col width=10%><col width=18%><col width=15%><col width=15%><col width=12%><col width=10%></colgroup>");
			html.Append("<tbody id=contactTbody>");
			_totalNumberOfContacts = items.Count;
			try {
				// Lessors mirror the seller list: the seller agent filter, the seller status
				// column, and the same property query joined by contactId.
				string restrictStr = " ([RVContactTypeGroup] = 'Lessor Group')";
				switch (filterType.ToLower())
				{
					case "agent":
						restrictStr += " AND ([RVSellerAgent]='" + filter + "')";
						break;
					case "all":
					default:
						break;
				}
				restrictStr = rolodexRestrictStr(restrictStr);
				workItems = items.Restrict(restrictStr);

				//If there are requests to display
				if (workItems.Count > 0)
				{
					//Create a MAPIUtils and wrap all the outlook items with MAPITable
					Redemption.MAPIUtils mu= new Redemption.MAPIUtilsClass();
					Redemption.MAPITable mt = new Redemption.MAPITableClass();
					mt.Item = workItems;
					// Same column layout as the seller list: 0 id, 1 first, 2 last, 3 phone, 4
					// modified, 5 seller status, 6 email.
					int[] cols = {  OutlookConstants.getColId ("RVCONTACTENTRYID"), 
									OutlookConstants.getColId ("RVCONTACTFIRSTNAME"), 
									OutlookConstants.getColId ("RVCONTACTLASTNAME"),
									OutlookConstants.getColId ("RVCONTACTCURRENTPHONE"),
									OutlookConstants.getColId ("RVLastModifiedTime"),
									OutlookConstants.getColId ("RVSellerStatus"),
									OutlookConstants.getColId ("RVCONTACTCURRENTEMAIL")
								};
					mt.Columns = cols;
					// The sort column is passed without the status translation the seller list
					// applies. 'status' therefore gets setupTableSort's default name order for the
					// Outlook table, while the property ordering by status still drives idList.
					setupTableSort(mt, sortCol, asc);

					// Goto the property table
					ExternalData dbData = ExternalData.getInstance();

					string SQL = "select contactId,RVPiAddress,RVPiCity,RVPiZip,RVPiPropertyId,RVPiStatus from Properties";

					if(filterType.ToLower().Equals("search"))
					{
						// Substring search over address, city and zip, with the text
						// quote-escaped; contacts without a matching property are then dropped.
						SQL = SQL + " where RVPiAddress like '%" + escapeSql(filter) + "%' or RVPiCity like '%" + escapeSql(filter) + "%' or RVPiZip like '%" + escapeSql(filter) + "%'";
						showNoListingsRow=false;
					}

					switch (sortCol)
					{
						case "city":
							SQL += " order by RVPiCity";
							break;
						case "status":
							SQL += " order by RVPiStatus";
							break;
						case "address":
						default:
							SQL += " order by RVPiAddress";
							break;
					}
					if (asc)
						SQL += " DESC";

					DataSet dataSet= dbData.query(SQL);
					DataRowCollection rows = null;
					if (dataSet.Tables.Count > 0) 
						rows = dataSet.Tables[0].Rows;

					ArrayList idList = new ArrayList();

					Hashtable dataPropCache;
                    Hashtable dataContactCache;
					// Same idList ordering rules as the seller list: table order for
					// contact-column sorts, otherwise property order first with the rest appended
					// or prepended by the flag.
					if (sortCol.Equals("name") || sortCol.Equals("phone") || sortCol.Equals("date") || sortCol.Equals("email"))
					{
						// We've already sorted the contact stuff in idList, so we'll use the
						// data map to find any lists of properties
						dataPropCache = this.mapPropertyData(rows, null);
						dataContactCache = this.mapContactData(mt,idList, OutlookMapAdd.ADD_IN_ORDER);
					}
					else
					{
						// Make sure all the contacts that have rows are in idList
						// The Add direction depends on whether its asc/desc
						dataPropCache = this.mapPropertyData(rows, idList);
						if (asc)
						{
							dataContactCache = this.mapContactData(mt,idList, OutlookMapAdd.ADD_TO_BACK);
						}
						else
						{
							dataContactCache = this.mapContactData(mt,idList, OutlookMapAdd.ADD_TO_FRONT);							
						}
					}

					string addressStr;
					string cityStr;
					string statusStr;

					int blankPropsCount = 0;

					//Paging code to determine working set
					RangeItem rangeItem = getRangeItem("Lessor Group");
					rangeItem.setTotal(mt.RowCount);
					setRangeItem("Lessor Group",rangeItem);

					if(rangeItem.getTop() > 0)
					{
						html.Append(getMoreRowsHtml("Lessor Group","up",rangeItem.getTop(),rangeItem.getTotal()));
					}

					for(int row = rangeItem.getTop(); row < rangeItem.getTop()+rangeItem.getSpan(); row++)
					{
						// idList may contain property owners from other groups; the Contains check
						// below skips them without counting them.
						string contactEntryStr = (string)idList[row];
						if (dataContactCache.Contains(contactEntryStr))
						{
							_numContacts++;

							//Return the contact list only up to the maximum number of contacts
							if (_numContacts <= _maxContacts)
							{
								ArrayList rowProps = (ArrayList) dataPropCache[contactEntryStr];
								System.Array rowIn = (System.Array) dataContactCache[contactEntryStr];

								string firstNameStr = getValue(rowIn, 1);
								string lastNameStr = getValue(rowIn, 2);
								string updatedStr = getValue(rowIn, 4);
								string statusSellerStr = getValue(rowIn, 5);
								string emailStr = getValue(rowIn, 6);
								string nameStr = buildNameStr(firstNameStr, lastNameStr,true);

								// One row per property for contacts that have properties;
								// otherwise a single 'No Listings' row, unless a search is active.
								if (rowProps != null && rowProps.Count> 0)
								{
									dspAnyRows = true;

									foreach (DataRow thisProp in rowProps)
									{
										html.Append("<tr class=cont" + "actRow id=\"sellerId_");
										html.Append(contactEntryStr);
										html.Append("\"><td class=nameCol><a href=" + GeneralUtils.getVoid() + " title=\"" + buildNameStr(firstNameStr,lastNameStr,false) + "\">");
										html.Append(nameStr);
										html.Append("</a></td>");

										statusStr = thisProp["RVPiStatus"].ToString();
										html.Append("<td class=statusCol>" + statusStr + "</td>");
										addressStr = thisProp["RVPiAddress"].ToString();
										html.Append("<td class=addressCol><a href=" + GeneralUtils.getVoid() + " id=adr_" + thisProp["RVPiPropertyId"] + ">");
										html.Append(addressStr + "</a></td>");
										cityStr = thisProp["RVPiCity"].ToString();
										html.Append("<td class=cityCol>" + cityStr + "</td>");
										html.Append("<td id=\"se_");
										// StringBuilder.Append on the int writes its decimal text,
										// the same as the string concatenation used elsewhere.
										html.Append(blankPropsCount);
										html.Append("\" class=emailCol><a href=\"mailto:");
										html.Append(emailStr);
										html.Append("\" title=\"" + emailStr + "\">");
										html.Append(emailStr);
										html.Append("</a></td><td id=\"sp_" + blankPropsCount);
										html.Append("\" class=phoneCol><a href=" + GeneralUtils.getVoid() + ">");
										html.Append(getValue(rowIn, 3));
										html.Append("</a></td><td class=dateCol>");

										if (!(updatedStr == null))
										{
											html.Append("<a href=" + GeneralUtils.getVoid() + " title=\"");
											html.Append(mu.HrGMTToLocal(DateTime.Parse(updatedStr)).ToShortTimeString());
											html.Append("\">");
											html.Append(mu.HrGMTToLocal(DateTime.Parse(updatedStr)).ToShortDateString());
											html.Append("</a>");
										}
										html.Append("</td></tr>");
										blankPropsCount++;
									}
								}
								else
								{
									if(showNoListingsRow)
									{
										dspAnyRows = true;
										html.Append("<tr class=contactRow id=\"sellerId_");
										html.Append(contactEntryStr);
										html.Append("\"><td class=nameCol><a href=" + GeneralUtils.getVoid() + " title=\"" + buildNameStr(firstNameStr,lastNameStr,false) + "\">");
										html.Append(nameStr);
										html.Append("</a></td>");
										html.Append("<td class=statusCol>" + statusSellerStr + "</td>");
										html.Append("<td class=addressCol>No Listings</td><td class=cityCol>");
										html.Append("---");
										html.Append("</td><td id=\"se_");
										html.Append(blankPropsCount);
										html.Append("\" class=emailCol><a href=\"mailto:");
										html.Append(emailStr);
										html.Append("\" title=\"" + emailStr + "\">");
										html.Append(emailStr);
										html.Append("</a></td><td id=\"sp_" + blankPropsCount);
										html.Append("\" class=phoneCol><a href=" + GeneralUtils.getVoid() + ">");
										html.Append(getValue(rowIn, 3));
										html.Append("</a></td><td class=dateCol>");

										if (!(updatedStr == null))
										{
											html.Append("<a href=" + GeneralUtils.getVoid() + " title=\"");
											html.Append(mu.HrGMTToLocal(DateTime.Parse(updatedStr)).ToShortTimeString());
											html.Append("\">");
											html.Append(mu.HrGMTToLocal(DateTime.Parse(updatedStr)).ToShortDateString());
											html.Append("</a>");
										}
										html.Append("</td></tr>");
										blankPropsCount++;
									}
								}
							}
						}
					}
					if(rangeItem.getMore() > 0)
					{
						if(dspAnyRows)
						{
							html.Append(getMoreRowsHtml("Lessor Group","down",rangeItem.getMore(),rangeItem.getTotal()));
						}
					}
					ComObjects.release(workItems);		

				}
			}
			catch (Exception e)
			{
				// As in the seller list, the wrapped exception is not thrown, and finally still
				// completes the HTML.
				new BaseException(e);
			}
			finally
			{
				if (!dspAnyRows)
					html.Append(getNoContactsMessage("Lessor Group"));

				html.Append("</tbody></table></div>");
				ComObjects.release(contactsFolder);		
				ComObjects.release(items);
			}
			// Persists the resolved lessor filter and sort.
			saveFilterSortParams("lessorFilter","lessorSort",sortCol, asc, filterType, filter);
			return html.ToString();
		}

		//Agent Filter and sorts
		public string getAgentsList()
		{
			// Default overload for agents: name sort, flag false, saved agent filter.
			return getAgentsList("name",false);
		}

		public string getAgentsList(string sortCol, bool asc)
		{
			string temp = _opts.getOption("agentFilter").ToString();
			string[] tempr = temp.Split(new char[] {'|'}, 2);
			// Splits the saved agent option into type and filter at the first bar.
			return getAgentsList(sortCol,asc,tempr[0], (tempr.Length == 1 ? "" : tempr[1]));
		}

		public string getAgentsList(string sortCol, bool asc, string filterType, string filter)
		{
			// Resolves filter and sort against the agent option keys.
			setRolodexFilter(sortCol,asc,filterType,filter,"agentFilter","agentSort");
			sortCol = _sortCol;
			asc = _asc;
			filterType = _filterType;
			filter = _filter;

			Outlook.MAPIFolder contactsFolder = _serv.getContactsFolder();
			StringBuilder html = new StringBuilder();
			bool dspAnyRows = false;		

			html.Append("<div id=contactListHeaderArea><table cellspacing=1 cellpadding=2 bgcolor=#dddddd width=100%><tbody id=headerTbody><tr class=header01>");
			html.Append("<td class=contactCol width=32%><a href=" + GeneralUtils.getVoid() + " onclick=\"vbscript:sortList 'agents','name'\" title=\"Sort by name\"><b>Name</b></a>");
			html.Append(sortCol.Equals("name")? (asc?"<img src=desc.gif>":"<img src=asc.gif>"):"");
			html.Append("</td><td class=contactCol width=10%><a href=" + GeneralUtils.getVoid() + " onclick=\"vbscript:sortList 'agents', 'type'\" title=\"Sort by type\"><b>Type</b></a>");
			html.Append(sortCol.Equals("type")? (asc?"<img src=desc.gif>":"<img src=asc.gif>"):"");
			html.Append("</td><td class=contactCol width=18%><a href=" + GeneralUtils.getVoid() + " onclick=\"vbscript:sortList 'agents','phone'\" title=\"Sort by phone\"><b>Phone</b></a>");
			html.Append(sortCol.Equals("phone")? (asc?"<img src=desc.gif>":"<img src=asc.gif>"):"");
			html.Append("</td><td class=contactCol width=30%><a href=" + GeneralUtils.getVoid() + " onclick=\"vbscript:sortList 'agents','email'\" title=\"Sort by email\"><b>Email</b></a>");
			html.Append(sortCol.Equals("email")? (asc?"<img src=desc.gif>":"<img src=asc.gif>"):"");
			html.Append("</td><td class=contactCol width=10%><a href=" + GeneralUtils.getVoid() + " onclick=\"vbscript:sortList 'agents','date'\" title=\"Sort by date\"><b>Updated</b></a>");
			html.Append(sortCol.Equals("date")? (asc?"<img src=desc.gif>":"<img src=asc.gif>"):"");
			html.Append("</td></tr></tbody></table></div><div id=contactListArea><table cellspacing=1 cellpadding=2 class=contactListTable>");
			// Five columns: name, type, phone, email, updated. getNoContactsMessage uses colspan 5
			// for this group.
			html.Append("<colgroup><col width=32%><col width=10%><col width=18%><col width=30%><col width=10%></colgroup>");
			html.Append("<tbody id=contactTbody>");

			// Get first set of records
			Outlook.Items items = contactsFolder.Items;
			Outlook.Items workItems;
			_totalNumberOfContacts = items.Count;

			try {			
				// A single comparison without parentheses, so appended AND clauses still combine
				// with it as intended.
				string restrictStr = " [RVContactTypeGroup] = 'Agent Group'";
				switch (filterType.ToLower())
				{
					case "search":
						restrictStr += searchRestrictStr(filter);
						break;
					case "type":
						// A type filter replaces the whole restriction, so it matches contacts of
						// that type in any group, not only agents. Only the rolodex clause is
						// added afterwards.
						restrictStr = " [RVCONTACTTYPE]='" + filter + "'";
						break;
					case "all":
					default:
						break;
				}
                restrictStr = rolodexRestrictStr(restrictStr);
				workItems = items.Restrict(restrictStr);

				//If there are requests to display
				if (workItems.Count > 0)
				{
					//Create a MAPIUtils and wrap all the outlook items with MAPITable
					Redemption.MAPIUtils mu= new Redemption.MAPIUtilsClass();
					Redemption.MAPITable mt = new Redemption.MAPITableClass();
					mt.Item = workItems;
					// Column indexes: 0 entry id, 1 first name, 2 last name, 3 phone, 4 email, 5
					// contact type, 6 last modified. The others, personal, custom and last-updated
					// lists use the same layout.
					int[] cols = {  OutlookConstants.getColId ("RVCONTACTENTRYID"), 
									OutlookConstants.getColId ("RVCONTACTFIRSTNAME"), 
									OutlookConstants.getColId ("RVCONTACTLASTNAME"),
									OutlookConstants.getColId ("RVCONTACTCURRENTPHONE"),
									OutlookConstants.getColId ("RVCONTACTCURRENTEMAIL"),
									OutlookConstants.getColId ("RVCONTACTTYPE"),
									OutlookConstants.getColId ("RVLastModifiedTime")
								};
					mt.Columns = cols;

					// 'type' maps to the contact type property. 'status' is not translated here
					// and falls back to name order.
					setupTableSort(mt, sortCol, asc);


					//PAGING Code
					RangeItem rangeItem = getRangeItem("Agent Group");
					rangeItem.setTotal(mt.RowCount);
					setRangeItem("Agent Group",rangeItem);

                    // Moves the cursor to the page's first row before the sequential GetRow calls.
                    mt.GoTo(rangeItem.getTop());
					if (rangeItem.getTop() > 0)
					{
						html.Append(getMoreRowsHtml("Agent Group","up",rangeItem.getTop(),rangeItem.getTotal()));
					}

					for (int row = 0; row < rangeItem.getSpan(); row++)
					{
						System.Array rowIn = (System.Array) mt.GetRow();

						_numContacts++;
						//Return the contact list only up to the maximum number of contacts
						if ((rowIn.Length > 1) && _numContacts <= _maxContacts)
						{
							string firstNameStr = getValue(rowIn, 1);
							string lastNameStr = getValue(rowIn, 2);
							string nameStr = buildNameStr(firstNameStr, lastNameStr,true);
							string emailStr = getValue(rowIn, 4);
							string updatedStr = getValue(rowIn, 6);
							string entryId = mu.HrArrayToString(rowIn.GetValue(0));

							html.Append("<tr class= contactRow id=\"agentId_");
							html.Append(entryId);
							html.Append("\"><td class=nameCol><a href=" + GeneralUtils.getVoid() + " title=\"" + buildNameStr(firstNameStr,lastNameStr,false) + "\">");
							html.Append(nameStr);
							html.Append("</a></td><td class=statusCol>");
							// The Type column shows the contact type, in a cell styled as
							// statusCol.
							html.Append(getValue(rowIn, 5));
							html.Append("</td><td id=\"ap_" + row + "\" class=phoneCol><a href=" + GeneralUtils.getVoid() + ">");
							html.Append(getValue(rowIn, 3));
							html.Append("</a></td><td id=\"ae_" + row +"\" class=emailCol><a href=\"mailto:");
							html.Append(emailStr);
							html.Append("\" title=\"" + emailStr + "\">");
							html.Append(emailStr);
							html.Append("</a></td><td class=dateCol>");

							if (!(updatedStr == null))
							{
								html.Append("<a href=" + GeneralUtils.getVoid() + " title=\"");
								html.Append(mu.HrGMTToLocal(DateTime.Parse(updatedStr)).ToShortTimeString());
								html.Append("\">");
								html.Append(mu.HrGMTToLocal(DateTime.Parse(updatedStr)).ToShortDateString());
								html.Append("</a>");
							}
							html.Append("</td></tr>");
							dspAnyRows = true;
						}
						
					}
					if(rangeItem.getMore() > 0)
					{
						if(dspAnyRows)
						{
							html.Append(getMoreRowsHtml("Agent Group","down",rangeItem.getMore(),rangeItem.getTotal()));
						}
					}
				}	//If there are any Contacts
				ComObjects.release(workItems);		

			}
			catch
			{}
			finally
			{
				if (!dspAnyRows)
					html.Append(getNoContactsMessage("Agent Group"));

				html.Append("</tbody></table></div>");
				ComObjects.release(contactsFolder);		
				ComObjects.release(items);		
			}
			// Persists the resolved agent filter and sort.
			saveFilterSortParams("agentFilter","agentSort",sortCol, asc, filterType, filter);
			return html.ToString();
		}

		//Other Category Filter and Sorts
		public string getOthersList()
		{
			// Default overload for others: name sort, flag false, saved other filter.
			return getOthersList("name",false);
		}

		public string getOthersList(string sortCol, bool asc)
		{
			string temp = _opts.getOption("otherFilter").ToString();
			string[] tempr = temp.Split(new char[] {'|'}, 2);
			// Splits the saved other option into type and filter at the first bar.
			return getOthersList(sortCol,asc,tempr[0], (tempr.Length == 1 ? "" : tempr[1]));
		}

		public string getOthersList(string sortCol, bool asc, string filterType, string filter)
		{
			// Resolves filter and sort against the other option keys.
			setRolodexFilter(sortCol,asc,filterType,filter,"otherFilter","otherSort");
			sortCol = _sortCol;
			asc = _asc;
			filterType = _filterType;
			filter = _filter;

			Outlook.MAPIFolder contactsFolder = _serv.getContactsFolder();
			StringBuilder html = new StringBuilder();
			bool dspAnyRows = false;		

			html.Append("<div id=contactListHeaderArea><table cellspacing=1 cellpadding=2 bgcolor=#dddddd width=100%><tbody id=headerTbody><tr class=header01>");
			html.Append("<td class=contactCol width=32%><a href=" + GeneralUtils.getVoid() + " onclick=\"vbscript:sortList 'others','name'\" title=\"Sort by name\"><b>Name</b></a>");
			html.Append(sortCol.Equals("name")? (asc?"<img src=desc.gif>":"<img src=asc.gif>"):"");
			html.Append("</td><td class=contactCol width=10%><a href=" + GeneralUtils.getVoid() + " onclick=\"vbscript:sortList 'others', 'type'\" title=\"Sort by type\"><b>Type</b></a>");
			html.Append(sortCol.Equals("type")? (asc?"<img src=desc.gif>":"<img src=asc.gif>"):"");
			html.Append("</td><td class=contactCol width=18%><a href=" + GeneralUtils.getVoid() + " onclick=\"vbscript:sortList 'others','phone'\" title=\"Sort by phone\"><b>Phone</b></a>");
			html.Append(sortCol.Equals("phone")? (asc?"<img src=desc.gif>":"<img src=asc.gif>"):"");
			html.Append("</td><td class=contactCol width=30%><a href=" + GeneralUtils.getVoid() + " onclick=\"vbscript:sortList 'others','email'\" title=\"Sort by email\"><b>Email</b></a>");
			html.Append(sortCol.Equals("email")? (asc?"<img src=desc.gif>":"<img src=asc.gif>"):"");
			html.Append("</td><td class=contactCol width=10%><a href=" + GeneralUtils.getVoid() + " onclick=\"vbscript:sortList 'others','date'\" title=\"Sort by date\"><b>Updated</b></a>");
			html.Append(sortCol.Equals("date")? (asc?"<img src=desc.gif>":"<img src=asc.gif>"):"");
			html.Append("</td></tr></tbody></table></div><div id=contactListArea><table cellspacing=1 cellpadding=2 class=contactListTable>");
			html.Append("<colgroup><col width=32%><col width=10%><col width=18%><col width=30%><col width=10%></colgroup>");
			html.Append("<tbody id=contactTbody>");

			// Get first set of records
			Outlook.Items items = contactsFolder.Items;
			Outlook.Items workItems;
			_totalNumberOfContacts = items.Count;

			try {
				// No leading space is needed: searchRestrictStr and rolodexRestrictStr both add
				// their own spacing around AND.
				string restrictStr = "[RVContactTypeGroup] = 'Other Group'";
				switch (filterType.ToLower())
				{
					case "search":
						restrictStr += searchRestrictStr(filter);
						break;
					case "type":
						// As in the agent list, a type filter drops the group condition and
						// matches on contact type alone.
						restrictStr = " [RVCONTACTTYPE]='" + filter + "'";
						break;
					case "all":
					default:
						break;
				}
				restrictStr = rolodexRestrictStr(restrictStr);
				workItems = items.Restrict(restrictStr);

				//If there are requests to display
				if (workItems.Count > 0)
				{
					//Create a MAPIUtils and wrap all the outlook items with MAPITable
					Redemption.MAPIUtils mu= new Redemption.MAPIUtilsClass();
					Redemption.MAPITable mt = new Redemption.MAPITableClass();
					mt.Item = workItems;
					int[] cols = {  OutlookConstants.getColId ("RVCONTACTENTRYID"), 
									OutlookConstants.getColId ("RVCONTACTFIRSTNAME"), 
									OutlookConstants.getColId ("RVCONTACTLASTNAME"),
									OutlookConstants.getColId ("RVCONTACTCURRENTPHONE"),
									OutlookConstants.getColId ("RVCONTACTCURRENTEMAIL"),
									OutlookConstants.getColId ("RVCONTACTTYPE"),
									OutlookConstants.getColId ("RVLastModifiedTime")
								};
					mt.Columns = cols;

					// Sort keys follow setupTableSort; the column layout matches the agent list.
					setupTableSort(mt, sortCol, asc);


					//PAGING Code
					RangeItem rangeItem = getRangeItem("Other Group");
					rangeItem.setTotal(mt.RowCount);
					setRangeItem("Other Group",rangeItem);

					mt.GoTo(rangeItem.getTop());
					if (rangeItem.getTop() > 0)
					{
						html.Append(getMoreRowsHtml("Other Group","up",rangeItem.getTop(),rangeItem.getTotal()));
					}

					for (int row = 0; row < rangeItem.getSpan(); row++)
					{
						System.Array rowIn = (System.Array) mt.GetRow();

						_numContacts++;
						//Return the contact list only up to the maximum number of contacts
						if ((rowIn.Length > 1) && _numContacts <= _maxContacts)
						{
							string firstNameStr = getValue(rowIn, 1);
							string lastNameStr = getValue(rowIn, 2);
							string nameStr = buildNameStr(firstNameStr, lastNameStr,true);
							string emailStr = getValue(rowIn, 4);
							string updatedStr = getValue(rowIn, 6);
							string entryId = mu.HrArrayToString(rowIn.GetValue(0));

							html.Append("<tr class=contactRow id=\"otherId_");
							html.Append(entryId);
							html.Append("\"><td class=nameCol><a href=" + GeneralUtils.getVoid() + " title=\"" + buildNameStr(firstNameStr,lastNameStr,false) + "\">");
							html.Append(nameStr);
							html.Append("</a></td><td class=statusCol>");
							html.Append(getValue(rowIn, 5));
							html.Append("</td><td id=\"op_" + row + "\" class=phoneCol><a href=" + GeneralUtils.getVoid() + ">");
							html.Append(getValue(rowIn, 3));
							// nowrap keeps the email on one line in this list and in the
							// last-updated list.
							html.Append("</a></td><td id=\"oe_" + row + "\" class=emailCol nowrap><a href=\"mailto:");
							html.Append(emailStr);
							html.Append("\" title=\"" + emailStr + "\">");
							html.Append(emailStr);
							html.Append("</a></td><td class=dateCol>");

							if (!(updatedStr == null))
							{
								html.Append("<a href=" + GeneralUtils.getVoid() + " title=\"");
								html.Append(mu.HrGMTToLocal(DateTime.Parse(updatedStr)).ToShortTimeString());
								html.Append("\">");
								html.Append(mu.HrGMTToLocal(DateTime.Parse(updatedStr)).ToShortDateString());
								html.Append("</a>");
							}
							html.Append("</td></tr>");
							dspAnyRows = true;
						}
						
					}
					if(rangeItem.getMore() > 0)
					{
						if(dspAnyRows)
						{
							html.Append(getMoreRowsHtml("Other Group","down",rangeItem.getMore(),rangeItem.getTotal()));
						}
					}
				}	//If there are any Contacts
				ComObjects.release(workItems);		

			}
			catch
			{}
			finally
			{
				if (!dspAnyRows)
					html.Append(getNoContactsMessage("Other Group"));

				html.Append("</tbody></table></div>");
				ComObjects.release(contactsFolder);		
				ComObjects.release(items);		
			}
			// Persists the resolved other filter and sort.
			saveFilterSortParams("otherFilter","otherSort",sortCol, asc, filterType, filter);
			return html.ToString();
		}

		/// <summary>
		/// Lists the most recently modified contacts across the whole folder, with no filter,
		/// rolodex clause or saved sort. The paging total is capped at 100, and
		/// _totalNumberOfContacts is left unchanged.
		/// </summary>
		public string getLastUpdatedList()
		{
			Outlook.MAPIFolder contactsFolder = _serv.getContactsFolder();
			StringBuilder html = new StringBuilder();
			bool dspAnyRows = false;

			html.Append("<div id=contactListHeaderArea><table cellspacing=1 cellpadding=2 bgcolor=#dddddd width=100%><tbody id=headerTbody><tr class=header01>");
			html.Append("<td class=contactCol width=25%><b>Name</b>");
			html.Append("</td><td class=contactCol width=20%><b>Last Modified</b>");
			html.Append("</td><td class=contactCol width=13><b>Type</b>");
			html.Append("</td><td class=contactCol width=17%><b>Phone</b>");
			html.Append("</td><td class=contactCol width=25%><b>Email</b></td></tr></tbody></table></div><div id=contactListArea>");
			html.Append("<table cellspacing=1 cellpadding=2 class=contactListTable>");
			html.Append("<colgroup><col width=25%><col width=20%><col width=13%><col width=17%><col width=25%></colgroup>");
			html.Append("<tbody id=contactTbody>");

			// Get first set of records
			Outlook.Items items = contactsFolder.Items;
			try {
				// Works on the unrestricted folder items, so there is no separate workItems
				// collection and only the folder and items are released.
				if (items.Count > 0)
				{
					//Create a MAPIUtils and wrap all the outlook items with MAPITable
					Redemption.MAPIUtils mu= new Redemption.MAPIUtilsClass();
					Redemption.MAPITable mt = new Redemption.MAPITableClass();
					mt.Item = items;
					int[] cols = {  OutlookConstants.getColId ("RVCONTACTENTRYID"), 
									OutlookConstants.getColId ("RVCONTACTFIRSTNAME"), 
									OutlookConstants.getColId ("RVCONTACTLASTNAME"),
									OutlookConstants.getColId ("RVCONTACTCURRENTPHONE"),
									OutlookConstants.getColId ("RVCONTACTCURRENTEMAIL"),
									OutlookConstants.getColId ("RVCONTACTTYPE"),
									OutlookConstants.getColId ("RVLastModifiedTime")
								};
					mt.Columns = cols;
					int[] sortCols = {OutlookConstants.getColId ("RVLastModifiedTime")};
					bool[] sortAsc = {true};
					// Sorted on last-modified time alone, with the flag true and no name
					// tie-breakers.
					mt.Sort(sortCols,sortAsc);

					//PAGING Code
					RangeItem rangeItem = getRangeItem("Last Updated Group");
					
					// For example, 250 contacts give a total of 100, so paging stops after the
					// first 100 in sort order; 40 contacts give a total of 40.
					if(mt.RowCount > 100)
					{
						rangeItem.setTotal(100);
					}
					else
					{
						rangeItem.setTotal(mt.RowCount);
					}
					setRangeItem("Last Updated Group",rangeItem);

					mt.GoTo(rangeItem.getTop());
					if (rangeItem.getTop() > 0)
					{
						html.Append(getMoreRowsHtml("Last Updated Group","up",rangeItem.getTop(),rangeItem.getTotal()));
					}
					
					for (int row = 0; row < rangeItem.getSpan(); row++)
					{
						System.Array rowIn = (System.Array) mt.GetRow();

						_numContacts++;
						if ((rowIn.Length > 1) && _numContacts <= _maxContacts)
						{
							string firstNameStr = getValue(rowIn, 1);
							string lastNameStr = getValue(rowIn, 2);
							string nameStr = buildNameStr(firstNameStr, lastNameStr,true);
							string emailStr = getValue(rowIn, 4);
							string entryId = mu.HrArrayToString(rowIn.GetValue(0));

							// Rows reuse the otherId_ prefix and the op_ and oe_ cell ids of the
							// others list.
							html.Append("<tr class=contactRow id=\"otherId_");
							html.Append(entryId);
							html.Append("\"><td class=nameCol><a href=" + GeneralUtils.getVoid() + " title=\"" + buildNameStr(firstNameStr,lastNameStr,false) + "\">");
							html.Append(nameStr);
							html.Append("</a></td><td class=dateCol>");
							string updatedStr = getValue(rowIn, 6);

							if (!(updatedStr == null))
							{
								// Appends the full local DateTime through its ToString, instead of
								// the split date-and-time link used by the other lists.
								html.Append(mu.HrGMTToLocal(DateTime.Parse(updatedStr)));
							}

							html.Append("</td><td class=statusCol>");
							html.Append(getValue(rowIn, 5));
							html.Append("</td><td id=\"op_" + row + "\" class=phoneCol><a href=" + GeneralUtils.getVoid() + ">");
							html.Append(getValue(rowIn, 3));
							html.Append("</a></td><td id=\"oe_" + row +"\" class=emailCol nowrap><a href=\"mailto:");
							html.Append(emailStr);
							html.Append("\" title=\"" + emailStr + "\">");
							html.Append(emailStr);
							html.Append("</a></td></tr>");
							dspAnyRows = true;
						}
						
					}
					if(rangeItem.getMore() > 0)
					{
						if(dspAnyRows)
						{
							html.Append(getMoreRowsHtml("Last Updated Group","down",rangeItem.getMore(),rangeItem.getTotal()));
						}
					}

				}   //If there are any Contacts
			}
			catch
			{}
			finally
			{
				// getNoContactsMessage uses its fixed message for this group without reading
				// _filterType, which this method never sets.
				if (!dspAnyRows)
					html.Append(getNoContactsMessage("Last Updated Group"));

				html.Append("</tbody></table></div>");
				ComObjects.release(contactsFolder);
				ComObjects.release(items);	
			}
			return html.ToString();
		}

		//Personal Filter and sorts
		public string getPersonalList()
		{
			// Default overload for the personal list: name sort, flag false, saved personal
			// filter.
			return getPersonalList("name",false);
		}

		public string getPersonalList(string sortCol, bool asc)
		{
			string temp = _opts.getOption("personalFilter").ToString();
			string[] tempr = temp.Split(new char[] {'|'}, 2);
			// Splits the saved personal option into type and filter at the first bar.
			return getPersonalList(sortCol,asc,tempr[0], (tempr.Length == 1 ? "" : tempr[1]));
		}

		public string getPersonalList(string sortCol, bool asc, string filterType, string filter)
		{
			// Resolves filter and sort against the personal option keys.
			setRolodexFilter(sortCol,asc,filterType,filter,"personalFilter","personalSort");
			sortCol = _sortCol;
			asc = _asc;
			filterType = _filterType;
			filter = _filter;

			Outlook.MAPIFolder contactsFolder = _serv.getContactsFolder();
			StringBuilder html = new StringBuilder();
			bool dspAnyRows = false;		

			html.Append("<div id=contactListHeaderArea><table cellspacing=1 cellpadding=2 bgcolor=#dddddd width=100%><tbody id=headerTbody><tr class=header01>");
			html.Append("<td class=contactCol width=32%><a href=" + GeneralUtils.getVoid() + " onclick=\"vbscript:sortList 'personal','name'\" title=\"Sort by name\"><b>Name</b></a>");
			html.Append(sortCol.Equals("name")? (asc?"<img src=desc.gif>":"<img src=asc.gif>"):"");
			html.Append("</td><td class=contactCol width=10%><a href=" + GeneralUtils.getVoid() + " onclick=\"vbscript:sortList 'personal', 'type'\" title=\"Sort by type\"><b>Type</b></a>");
			html.Append(sortCol.Equals("type")? (asc?"<img src=desc.gif>":"<img src=asc.gif>"):"");
			html.Append("</td><td class=contactCol width=18%><a href=" + GeneralUtils.getVoid() + " onclick=\"vbscript:sortList 'personal','phone'\" title=\"Sort by phone\"><b>Phone</b></a>");
			html.Append(sortCol.Equals("phone")? (asc?"<img src=desc.gif>":"<img src=asc.gif>"):"");
			html.Append("</td><td class=contactCol width=30%><a href=" + GeneralUtils.getVoid() + " onclick=\"vbscript:sortList 'personal','email'\" title=\"Sort by email\"><b>Email</b></a>");
			html.Append(sortCol.Equals("email")? (asc?"<img src=desc.gif>":"<img src=asc.gif>"):"");
			html.Append("</td><td class=contactCol width=10%><a href=" + GeneralUtils.getVoid() + " onclick=\"vbscript:sortList 'personal','date'\" title=\"Sort by date\"><b>Updated</b></a>");
			html.Append(sortCol.Equals("date")? (asc?"<img src=desc.gif>":"<img src=asc.gif>"):"");
			html.Append("</td></tr></tbody></table></div><div id=contactListArea><table cellspacing=1 cellpadding=2 class=contactListTable>");
			html.Append("<colgroup><col width=32%><col width=10%><col width=18%><col width=30%><col width=10%></colgroup>");
			html.Append("<tbody id=contactTbody>");

			// Get first set of records
			Outlook.Items items = contactsFolder.Items;
			Outlook.Items workItems;
			_totalNumberOfContacts = items.Count;

			try {
				// Personal contacts are selected by their group value; search adds a name and
				// email range, and type replaces the group condition.
				string restrictStr = "[RVContactTypeGroup] = 'Personal Group'";
				switch (filterType.ToLower())
				{
					case "search":
						restrictStr += searchRestrictStr(filter);
						break;
					case "type":
						restrictStr = " [RVCONTACTTYPE]='" + filter + "'";
						break;
					case "all":
					default:
						break;
				}
				restrictStr = rolodexRestrictStr(restrictStr);
				workItems = items.Restrict(restrictStr);

				//If there are requests to display
				if (workItems.Count > 0)
				{
					//Create a MAPIUtils and wrap all the outlook items with MAPITable
					Redemption.MAPIUtils mu= new Redemption.MAPIUtilsClass();
					Redemption.MAPITable mt = new Redemption.MAPITableClass();
					mt.Item = workItems;
					int[] cols = {  OutlookConstants.getColId ("RVCONTACTENTRYID"), 
									OutlookConstants.getColId ("RVCONTACTFIRSTNAME"), 
									OutlookConstants.getColId ("RVCONTACTLASTNAME"),
									OutlookConstants.getColId ("RVCONTACTCURRENTPHONE"),
									OutlookConstants.getColId ("RVCONTACTCURRENTEMAIL"),
									OutlookConstants.getColId ("RVCONTACTTYPE"),
									OutlookConstants.getColId ("RVLastModifiedTime")
								};
					mt.Columns = cols;

					// Same sort rules as the agent and others lists: type, phone, email and date
					// map to properties, and anything else sorts by name.
					setupTableSort(mt, sortCol, asc);


					//PAGING Code
					RangeItem rangeItem = getRangeItem("Personal Group");
					rangeItem.setTotal(mt.RowCount);
					setRangeItem("Personal Group",rangeItem);

					mt.GoTo(rangeItem.getTop());
					if (rangeItem.getTop() > 0)
					{
						html.Append(getMoreRowsHtml("Personal Group","up",rangeItem.getTop(),rangeItem.getTotal()));
					}

					for(int row = 0; row < rangeItem.getSpan(); row++)
					{
						System.Array rowIn = (System.Array) mt.GetRow();

						_numContacts++;
						//Return the contact list only up to the maximum number of contacts
						if ((rowIn.Length > 1) && _numContacts <= _maxContacts)
						{
							string firstNameStr = getValue(rowIn, 1);
							string lastNameStr = getValue(rowIn, 2);
							string nameStr = buildNameStr(firstNameStr, lastNameStr,true);
							string emailStr = getValue(rowIn, 4);
							string updatedStr = getValue(rowIn, 6);
							string entryId = mu.HrArrayToString(rowIn.GetValue(0));

							// Rows use the personalId_ prefix but share the op_ and oe_ cell ids
							// with the others list.
							html.Append("<tr class=contactRow id=\"personalId_");
							html.Append(entryId);
							html.Append("\"><td class=nameCol><a href=" + GeneralUtils.getVoid() + " title=\"" + buildNameStr(firstNameStr,lastNameStr,false) + "\">");
							html.Append(nameStr);
							html.Append("</a></td><td class=statusCol>");
							html.Append(getValue(rowIn, 5));
							html.Append("</td><td id=\"op_" + row + "\" class=phoneCol><a href=" + GeneralUtils.getVoid() + ">");
							html.Append(getValue(rowIn, 3));
							html.Append("</a></td><td id=\"oe_" + row + "\" class=emailCol><a href=\"mailto:");
							html.Append(emailStr);
							html.Append("\" title=\"" + emailStr + "\" >");
							html.Append(emailStr);
							html.Append("</a></td><td class=dateCol>");

							if (!(updatedStr == null))
							{
								html.Append("<a href=" + GeneralUtils.getVoid() + " title=\"");
								html.Append(mu.HrGMTToLocal(DateTime.Parse(updatedStr)).ToShortTimeString());
								html.Append("\">");
								html.Append(mu.HrGMTToLocal(DateTime.Parse(updatedStr)).ToShortDateString());
								html.Append("</a>");
							}
							html.Append("</td></tr>");
							dspAnyRows = true;
						}
						
                    }


					if(rangeItem.getMore() > 0)
					{
						if(dspAnyRows)
						{
							html.Append(getMoreRowsHtml("Personal Group","down",rangeItem.getMore(),rangeItem.getTotal()));
						}
					}
				}	//If there are any Contacts
				ComObjects.release(workItems);		

			}
			catch
			{}
			finally
			{
				if (!dspAnyRows)
					html.Append(getNoContactsMessage("Personal Group"));

				html.Append("</tbody></table></div>");
				ComObjects.release(contactsFolder);		
				ComObjects.release(items);		
			}
			// Persists the resolved personal filter and sort.
			saveFilterSortParams("personalFilter","personalSort",sortCol, asc, filterType, filter);
			return html.ToString();
		}

		//Custom Filter and sorts
		public string getCustomList()
		{
			// Default overload for the custom list: name sort, flag false, saved custom filter.
			return getCustomList("name",false);
		}

		public string getCustomList(string sortCol, bool asc)
		{
			string temp = _opts.getOption("customFilter").ToString();
			string[] tempr = temp.Split(new char[] {'|'}, 2);
			// Splits the saved custom option into type and filter at the first bar.
			return getCustomList(sortCol,asc,tempr[0], (tempr.Length == 1 ? "" : tempr[1]));
		}

		public string getCustomList(string sortCol, bool asc, string filterType, string filter)
		{
			// Resolves filter and sort against the custom option keys.
			setRolodexFilter(sortCol,asc,filterType,filter,"customFilter","customSort");
			sortCol = _sortCol;
			asc = _asc;
			filterType = _filterType;
			filter = _filter;

			Outlook.MAPIFolder contactsFolder = _serv.getContactsFolder();
			StringBuilder html = new StringBuilder();
			bool dspAnyRows = false;		

			html.Append("<div id=contactListHeaderArea><table cellspacing=1 cellpadding=2 bgcolor=#dddddd width=100%><tbody id=headerTbody><tr class=header01>");
			html.Append("<td class=contactCol width=32%><a href=" + GeneralUtils.getVoid() + " onclick=\"vbscript:sortList 'custom','name'\" title=\"Sort by name\"><b>Name</b></a>");
			html.Append(sortCol.Equals("name")? (asc?"<img src=desc.gif>":"<img src=asc.gif>"):"");
			html.Append("</td><td class=contactCol width=10%><a href=" + GeneralUtils.getVoid() + " onclick=\"vbscript:sortList 'custom', 'type'\" title=\"Sort by type\"><b>Type</b></a>");
			html.Append(sortCol.Equals("type")? (asc?"<img src=desc.gif>":"<img src=asc.gif>"):"");
			html.Append("</td><td class=contactCol width=18%><a href=" + GeneralUtils.getVoid() + " onclick=\"vbscript:sortList 'custom','phone'\" title=\"Sort by phone\"><b>Phone</b></a>");
			html.Append(sortCol.Equals("phone")? (asc?"<img src=desc.gif>":"<img src=asc.gif>"):"");
			html.Append("</td><td class=contactCol width=30%><a href=" + GeneralUtils.getVoid() + " onclick=\"vbscript:sortList 'custom','email'\" title=\"Sort by email\"><b>Email</b></a>");
			html.Append(sortCol.Equals("email")? (asc?"<img src=desc.gif>":"<img src=asc.gif>"):"");
			html.Append("</td><td class=contactCol width=10%><a href=" + GeneralUtils.getVoid() + " onclick=\"vbscript:sortList 'custom','date'\" title=\"Sort by date\"><b>Updated</b></a>");
			html.Append(sortCol.Equals("date")? (asc?"<img src=desc.gif>":"<img src=asc.gif>"):"");
			html.Append("</td></tr></tbody></table></div><div id=contactListArea><table cellspacing=1 cellpadding=2 class=contactListTable>");
			html.Append("<colgroup><col width=32%><col width=10%><col width=18%><col width=30%><col width=10%></colgroup>");
			html.Append("<tbody id=contactTbody>");

			// Get first set of records
			Outlook.Items items = contactsFolder.Items;
			Outlook.Items workItems;
			_totalNumberOfContacts = items.Count;

			try {
				// The custom list has no group clause. It starts empty, and only the filter and
				// rolodex clauses narrow it.
				string restrictStr = "";
				switch (filterType.ToLower())
				{
					case "search":
						// searchRestrictStr returns ' AND ((...))'. Removing the first four
						// characters drops ' AND' and leaves ' ((...))' as a standalone clause.
						restrictStr = searchRestrictStr(filter).Remove(0,4);
						break;
					case "type":
						restrictStr = " [RVCONTACTTYPE]='" + filter + "'";
						break;
					case "all":
					default:
						break;
				}
				restrictStr = rolodexRestrictStr(restrictStr);
				// With neither a filter nor a rolodex letter the string stays empty, and the whole
				// folder is used without Restrict.
				if (restrictStr.Length > 0)
					workItems = items.Restrict(restrictStr);
				else
					workItems = items;

				//If there are requests to display
				if (workItems.Count > 0)
				{
					//Create a MAPIUtils and wrap all the outlook items with MAPITable
					Redemption.MAPIUtils mu= new Redemption.MAPIUtilsClass();
					Redemption.MAPITable mt = new Redemption.MAPITableClass();
					mt.Item = workItems;
					int[] cols = {  OutlookConstants.getColId ("RVCONTACTENTRYID"), 
									OutlookConstants.getColId ("RVCONTACTFIRSTNAME"), 
									OutlookConstants.getColId ("RVCONTACTLASTNAME"),
									OutlookConstants.getColId ("RVCONTACTCURRENTPHONE"),
									OutlookConstants.getColId ("RVCONTACTCURRENTEMAIL"),
									OutlookConstants.getColId ("RVCONTACTTYPE"),
									OutlookConstants.getColId ("RVLastModifiedTime")
								};
					mt.Columns = cols;

					setupTableSort(mt, sortCol, asc);


					//PAGING Code
					RangeItem rangeItem = getRangeItem("Custom Group");
					rangeItem.setTotal(mt.RowCount);
					setRangeItem("Custom Group",rangeItem);

					mt.GoTo(rangeItem.getTop());
					if (rangeItem.getTop() > 0)
					{
						html.Append(getMoreRowsHtml("Custom Group","up",rangeItem.getTop(),rangeItem.getTotal()));
					}

					for(int row = 0; row < rangeItem.getSpan(); row++)
					{
						System.Array rowIn = (System.Array) mt.GetRow();

						_numContacts++;
						//Return the contact list only up to the maximum number of contacts
						if ((rowIn.Length > 1) && _numContacts <= _maxContacts)
						{
							string firstNameStr = getValue(rowIn, 1);
							string lastNameStr = getValue(rowIn, 2);
							string nameStr = buildNameStr(firstNameStr, lastNameStr,true);
							string emailStr = getValue(rowIn, 4);
							string updatedStr = getValue(rowIn, 6);
							string entryId = mu.HrArrayToString(rowIn.GetValue(0));

							html.Append("<tr class=contactRow id=\"customId_");
							html.Append(entryId);
							html.Append("\"><td class=nameCol><a href=" + GeneralUtils.getVoid() + " title=\"" + buildNameStr(firstNameStr,lastNameStr,false) + "\">");
							html.Append(nameStr);
							html.Append("</a></td><td class=statusCol>");
							html.Append(getValue(rowIn, 5));
							html.Append("</td><td id=\"op_" + row + "\" class=phoneCol><a href=" + GeneralUtils.getVoid() + ">");
							html.Append(getValue(rowIn, 3));
							html.Append("</a></td><td id=\"oe_" + row + "\" class=emailCol><a href=\"mailto:");
							html.Append(emailStr);
							html.Append("\" title=\"" + emailStr + "\">");
							html.Append(emailStr);
							html.Append("</a></td><td class=dateCol>");

							if (!(updatedStr == null))
							{
								html.Append("<a href=" + GeneralUtils.getVoid() + " title=\"");
								html.Append(mu.HrGMTToLocal(DateTime.Parse(updatedStr)).ToShortTimeString());
								html.Append("\">");
								html.Append(mu.HrGMTToLocal(DateTime.Parse(updatedStr)).ToShortDateString());
								html.Append("</a>");
							}
							html.Append("</td></tr>");
							dspAnyRows = true;
						}
						
					}
					if(rangeItem.getMore() > 0)
					{
						if(dspAnyRows)
						{
							html.Append(getMoreRowsHtml("Custom Group","down",rangeItem.getMore(),rangeItem.getTotal()));
						}
					}
				}	//If there are any Contacts
				ComObjects.release(workItems);		

			}
			catch
			{}
			finally
			{
				if (!dspAnyRows)
					html.Append(getNoContactsMessage("Custom Group"));

				html.Append("</tbody></table></div>");
				ComObjects.release(contactsFolder);		
				ComObjects.release(items);		
			}
			// Persists the resolved custom filter and sort.
			saveFilterSortParams("customFilter","customSort",sortCol, asc, filterType, filter);
			return html.ToString();
		}

		/// <summary>
		/// Cumulative count from every list call on this instance, including rows read past the
		/// display limit.
		/// </summary>
		public int getNumContacts()
		{
			return _numContacts;
		}

		/// <summary>
		/// Folder-wide count from the most recent filtered list call. It is zero if no filtered
		/// list has run on this instance yet.
		/// </summary>
		public int getTotalNumberOfContacts() 
		{
			return _totalNumberOfContacts;
		}

		//Private functions
		private void setRolodexFilter(string sortCol, bool asc, string filterType, string filter, string contactFilter, string contactSort)
		{
			// A rolodex letter overrides the caller: filter and sort are restored from the saved
			// options under the given keys. A saved sort of 'name|true' gives column name and flag
			// true. A second part other than exactly 'true', or no second part, gives false.
			// 'rolodex' as a filter type is compared case-sensitively here.
			if(!_rolodexIndex.Equals("") || filterType.Equals("rolodex"))
			{
				string temp = _opts.getOption(contactFilter).ToString();
				string[] tempr = temp.Split(new char[] {'|'}, 2);
				string temp2 = _opts.getOption(contactSort).ToString();
				string[] tempr2 = temp2.Split(new char[] {'|'}, 2);
				_filterType = tempr[0];
				_filter = (tempr.Length == 1 ? "" : tempr[1]);
				_sortCol = tempr2[0];
				_asc = ((tempr2.Length == 1 ? false : tempr2[1]=="true")?true:false);
			}
			else
			{
				_sortCol = sortCol;
				_asc = asc;
				_filterType = filterType;
				_filter = filter;
			}
		}

		private string searchRestrictStr (string filter) 
		{
			// Each field matches when its value lies between the typed text and the value
			// upperLimit returns for it, inclusive at both ends. The fields are first name, last
			// name and the three email addresses. Both bounds have their quotes doubled. The
			// result starts with ' AND ' so callers can append it to a group clause.
			string upper = escapeSql(_serv.upperLimit(filter));
			filter = escapeSql(filter);
			return " AND (([FirstName]>='" + filter + "' AND [FirstName]<='" + upper + "') OR ([LastName]>='" + filter + "' AND [LastName]<='" + upper + "') OR ([Email1Address]>='" + filter + "' AND [Email1Address]<='" + upper + "') OR ([Email2Address]>='"+ filter + "' AND [Email2Address]<='" + upper + "') OR ([Email3Address]>='" + filter + "' AND [Email3Address]<='" + upper + "'))";
		}

		private string escapeSql(string value)
		{
			// Null passes through unchanged. Otherwise each single quote is doubled, so it's
			// becomes it''s.
			return value == null ? value : value.Replace("'", "''");
		}

		private string rolodexRestrictStr (string restrictStr) 
		{
			// With no rolodex letter the restriction is returned as is. Otherwise ' AND ' is added
			// only when there is already a clause, so an empty custom restriction becomes the
			// rolodex clause alone.
			if(_rolodexIndex.Equals(""))
			{
				return restrictStr;
			}
			else
			{
				if(!restrictStr.Equals(""))
				{
					restrictStr += " AND ";
				}
				// '123' selects contacts whose last or first name sorts from a space up to, but
				// not including, 'a'.
				if(_rolodexIndex.Equals("123"))
				{
					restrictStr += "(([LastName]>=' ' AND [LastName]<'a') OR ([FirstName]>=' ' AND [FirstName]<'a'))";
				}
				else
				{
					// The next character code gives the exclusive upper bound, so 'm' gives >='m'
					// AND <'n'. Convert.ToChar needs a one-character string and throws otherwise;
					// the exception reaches the caller's catch. 'z' gets no upper bound.
					string temp = "" + (Char)(Convert.ToChar(_rolodexIndex) + 1);
					restrictStr += "([LastName]>='" + _rolodexIndex;
					if(!_rolodexIndex.Equals("z"))
					{
						restrictStr += "' AND [LastName]<'" + temp;
					}
					restrictStr += "')";
				}
			}
			return restrictStr;
		}

		private void deleteBlanks()
		{
			Outlook.ContactItem ContactItem;
			Outlook.Items items,filteredItems;
			Outlook.MAPIFolder contactsFolder = _serv.getContactsFolder();
			items = contactsFolder.Items;
			// Matches contacts whose first name, last name, company name and first email are all
			// empty.
			filteredItems = items.Restrict("[FirstName] = '' AND [LastName] = '' AND [CompanyName] = '' AND [Email1Address] = ''");
			// Outlook Items are indexed from 1, and deleting shifts the later items down. The loop
			// therefore walks from the last index back to 1; walking forward would skip items.
			for (int i = filteredItems.Count; i >= 1; i--)
			{
				ContactItem = (Outlook.ContactItem)filteredItems.Item(i);
				ContactItem.Delete();
			}
		}

		private string getValue (System.Array row, int i)
		{
			string result;
			object o = row.GetValue(i);
			// A boxed Int32 with that one value renders as an empty string, and any other value
			// uses ToString. The result is always HTML-encoded, so callers can place it directly
			// into markup and into attribute values inside quotes.
			if(o.GetType().Equals(System.Type.GetType("System.Int32")))
			{
				if((int)o == -2147221233)
				{
					result = "";
				}
				else
				{
					result = o.ToString();
				}
			}
			else
			{
				result = o.ToString();
			}
			return HttpUtility.HtmlEncode(result);
		}

		private string truncateString(string inputStr, int maxLength) 
		{
			string truncatedStr = inputStr;
			// Strings longer than maxLength are cut and given a trailing '...'. For example,
			// 'abcdef' with 3 gives 'abc...', and 'abc' with 3 stays unchanged.
			if(inputStr.Length > maxLength)
			{
				truncatedStr = inputStr.Substring(0,maxLength) + "...";
			}
			return truncatedStr;
		}

		private void setupTableSort(Redemption.MAPITable mt, string sortCol, bool desc) 
		{
			// Builds a three-key sort: the chosen column first, then last name and first name as
			// tie-breakers with the flag false. The caller's flag applies only to the first key.
			// For example, 'phone' with true gives keys [phone, last name, first name] and flags
			// [true, false, false].
			int[] cols = new int[3];
			bool[] asc = new bool[3];

			cols[1] = OutlookConstants.getColId("RVCONTACTLASTNAME");
			cols[2] = OutlookConstants.getColId("RVCONTACTFIRSTNAME");

			asc[0] = desc;
			asc[1] = false;
			asc[2] = false;

			switch(sortCol) 
			{
				case "email":
					cols[0] = OutlookConstants.getColId("RVCONTACTCURRENTEMAIL");
					break;
				case "phone":
					cols[0] = OutlookConstants.getColId("RVCONTACTCURRENTPHONE");
					break;
				case "RVBUYERSTATUS":
					cols[0] = OutlookConstants.getColId("RVBUYERSTATUS");
					break;
				case "RVSellerStatus":
					cols[0] = OutlookConstants.getColId("RVSellerStatus");
					break;
				case "type":
					cols[0] = OutlookConstants.getColId("RVCONTACTTYPE");
					break;
				case "date":
					cols[0] = OutlookConstants.getColId("RVLastModifiedTime");
					break;
				case "timeframe":
					cols[0] = OutlookConstants.getColId("RVBTimeFrame");
					break;
				case "name":
				// 'name' and any unmatched value, including 'address', 'city' and an untranslated
				// 'status', replace the arrays with a two-key last-name then first-name sort.
				default:
					cols = new int[2];
					asc = new bool[2];
					cols[0] = OutlookConstants.getColId("RVCONTACTLASTNAME");
					cols[1] = OutlookConstants.getColId("RVCONTACTFIRSTNAME");
					asc[0] = desc;
					asc[1] = false;
					break;
			}
			mt.Sort(cols,asc);
		}

		private void saveFilterSortParams(string contactFilter, string contactSort, string sortCol, bool asc, string filterType, string filter) 
		{
			// Writes 'filterType|filter' and either 'sortCol|true' or 'sortCol|false': the exact
			// formats the two-argument list overloads and setRolodexFilter split apart. For
			// example, a search for Smith sorted by phone with true saves 'search|Smith' and
			// 'phone|true'.
			Hashtable parameters = new Hashtable(2);
			parameters.Add(contactFilter,filterType + "|" + filter);
			parameters.Add(contactSort,sortCol + "|" + (asc?"true":"false"));
			_opts.submit(parameters);
		}
		/// <summary>
		/// maps up the property data
		/// </summary>
		/// <param name="rows"></param>
		/// <param name="ids"></param>
		/// <returns></returns>
		private Hashtable mapPropertyData(DataRowCollection rows, ArrayList ids)
		{
			ArrayList data;
			// Groups the query rows by contactId, keeping query order within each group. When ids
			// is given, each contactId is appended the first time it appears, so ids follows the
			// query's ORDER BY. For example, rows for B, A, B give map B to [row 1, row 3] and A
			// to [row 2], with ids [B, A].
			Hashtable map = new Hashtable();
			if (rows != null)
			{
				string id;
				foreach (DataRow row in rows)
				{
					id = row["contactId"] as string;
					if (map.Contains(id))
					{
						data = map[id] as ArrayList;
						data.Add(row);
					}
					else
					{
						data = new ArrayList();
						data.Add(row);
						map[id] = data;
						// Add if requested
						if (ids != null)
						{
							ids.Add(id);
						}
					}
				}
			}
			return map;
		}

		private Hashtable mapContactData(Redemption.MAPITable mt, ArrayList ids, OutlookMapAdd howToAdd)
		{
			// Reads every table row from the first, keyed by the entry id string; a later row with
			// the same id replaces the earlier one. Rows with one value or fewer are skipped. Ids
			// already in the list are left where they are, so contacts that have properties keep
			// their property-order place.
			Hashtable map = new Hashtable();
			Redemption.MAPIUtils mu= new Redemption.MAPIUtilsClass();
			// Rewinds the cursor, so the result does not depend on where earlier code left the
			// table position.
			mt.GoToFirst();
			string id;
			System.Array row;
			for (int i = 0; i < mt.RowCount; i++)
			{
				row = (System.Array) mt.GetRow();
				if (row.Length > 1)
				{
					string nameStr = getValue(row, 2);

					id = mu.HrArrayToString(row.GetValue(0));
					map[id] = row;
					if (ids != null && !ids.Contains(id))
					{
						switch (howToAdd)
						{
							case OutlookMapAdd.DO_NOT_ADD:
								break;
							case OutlookMapAdd.ADD_TO_BACK:
								ids.Add(id);
								break;
							case OutlookMapAdd.ADD_IN_ORDER:
								ids.Add(id);
								break;
							// Inserting each new id at index 0 reverses the table order of these
							// contacts and places them ahead of every property-ordered id.
							case OutlookMapAdd.ADD_TO_FRONT:
								ids.Insert(0, id);
								break;
						}
					}
				}
			}
			return map;
		}

		/// <summary>
		/// Tells mapContactData where to place contacts not yet in the id list. ADD_TO_BACK and
		/// ADD_IN_ORDER both append; DO_NOT_ADD only fills the map.
		/// </summary>
		private enum OutlookMapAdd : short
		{
			ADD_TO_FRONT,
			ADD_TO_BACK,
			ADD_IN_ORDER,
			DO_NOT_ADD
		}

		private string buildNameStr(string firstName, string lastName, bool lastNameFirst)
		{
			string nameStr;
			//Format the name for listing in the contact grid
			if(lastNameFirst)
			{
				// Both names are expected to be non-null, already-encoded strings. With
				// lastNameFirst, 'Ann' and 'Lee' give 'Lee, Ann', an empty last name gives 'Ann',
				// and an empty first name gives 'Lee'. Otherwise they give 'Ann Lee', with no
				// stray separator when either part is empty.
				nameStr = lastName + ((firstName.Equals("")) ? "" : (lastName.Equals("")) ? firstName : ", " + firstName);
			}
			else
			{
				nameStr = firstName + ((lastName.Equals("")) ? "" : (firstName.Equals("")) ? lastName : " " + lastName);
			}
			return nameStr;
		}

		public RangeItem getRangeItem(string contactGroup)
		{
			// Creates the shared pagingRange table in Services data on first use. A group with no
			// stored entry gets a fresh RangeItem sized by getPageMax. That item is not stored
			// until the caller passes it to setRangeItem.
			if(_serv.getData("pagingRange") == null)
			{
				_serv.setData("pagingRange",new Hashtable());
			}
			Hashtable pagingRange = (Hashtable)_serv.getData("pagingRange");
			if(pagingRange.Contains(contactGroup))
			{
				return (RangeItem)pagingRange[contactGroup];
			}
			else
			{
				return new RangeItem(getPageMax());
			}
		}

		public void setRangeItem(string contactGroup, RangeItem range)
		{
			Hashtable pagingRange;
            // Adds or replaces the group's entry and writes the table back to Services. If no
            // table exists yet, a new one is created and stored.
            if(_serv.getData("pagingRange") == null)
			{
				pagingRange = new Hashtable();
			}
			else
			{
				pagingRange = (Hashtable)_serv.getData("pagingRange");
			}
			if(pagingRange.Contains(contactGroup))
			{
				pagingRange[contactGroup] = range;
			}
			else
			{
				pagingRange.Add(contactGroup,range);
			}
			_serv.setData("pagingRange",pagingRange);
		}

		private string getNoContactsMessage(string contactGroup)
		{
			StringBuilder nores = new StringBuilder("<tr class=noContacts><td colspan=");
			// The colspan matches each group's column count (6, 5 or 7) so the message spans the
			// whole table. An unknown group gets an empty colspan value.
			switch(contactGroup)
			{
				case "Buyer Group":
				case "Renter Group":
					nores.Append("6");
					break;
				case "Agent Group":
				case "Other Group":
				case "Personal Group":
				case "Custom Group":
				case "Last Updated Group":
					nores.Append("5");
					break;
				case "Seller Group":
				case "Lessor Group":
					nores.Append("7");
					break;
				default:
					break;
			}
			nores.Append(">");
			if(contactGroup.Equals("Last Updated Group"))
			{
				nores.Append("There are no contacts to list.");
			}
			else
			{
				// With no rolodex letter, 'all' in any case or an empty filter type gives the
				// plain category message. Any other filter, or any rolodex letter, gives the
				// filter-and-rolodex message.
				if(_rolodexIndex.Equals(""))
				{
					if((_filterType.ToLower().Equals("all")) || (_filterType.Equals("")))
					{
						nores.Append("No contacts were found for this category.");
					}
					else
					{
						nores.Append("No contacts are listed because none were found using the current filter and rolodex settings.");
					}
				}
				else
				{
					nores.Append("No contacts are listed because none were found using the current filter and rolodex settings.");
				}
			}
			nores.Append("</td></tr>");
			return nores.ToString();
		}

		public string getMoreRowsHtml(string contactGroup, string dir, int count, int total)
		{
			// Paging links are produced only when the display limit is Int32.MaxValue. Otherwise
			// the empty string is returned, and callers append nothing.
			if(_maxContacts == Int32.MaxValue)
			{
				StringBuilder moreRows = new StringBuilder("<tr class=moreRow onclick=\"vbscript:getNewRange '");
				moreRows.Append(contactGroup);
				moreRows.Append("','");
				moreRows.Append(dir);
				moreRows.Append("','");
				// The link passes the group, the direction and the resolved filter and sort to the
				// page's getNewRange handler, so the next page is built with the same settings.
				// These fields must already be set by setRolodexFilter.
				moreRows.Append(_filterType);
				moreRows.Append("','");
				moreRows.Append(_filter);
				moreRows.Append("','");
				moreRows.Append(_sortCol);
				moreRows.Append("','");
				moreRows.Append(_asc?"true":"false");
				moreRows.Append("'\" title=\"");
				switch(contactGroup)
				{
					case "emailLog":
						moreRows.Append("View more emails");
						break;
					default:
						moreRows.Append("View more contacts");
						break;
				}
				moreRows.Append("\"><td class=moreCol");
				if(contactGroup.Equals("emailLog"))
				{
					moreRows.Append(" colspan=3");
				}
				else
				{
					moreRows.Append(" colspan=2");
				}
				moreRows.Append("><img src=more_");
				moreRows.Append(dir);
				moreRows.Append(".gif width=10 height=10 align=absmiddle> View ");
				if(dir.Equals("up"))
				{
					moreRows.Append("previous ");
				}
				else
				{
					moreRows.Append("next ");
				}
				// Shows the smaller of the page size and count. With a page size of 20, a count of
				// 35 reads 'View next 20 of 35' and a count of 7 reads 'View next 7 of 7'.
				if(getPageMax() > count)
				{
					moreRows.Append(count.ToString());
				}
				else
				{
					moreRows.Append((getPageMax()).ToString());
				}
				moreRows.Append(" of ");
				moreRows.Append(count.ToString());
				// The filler cells after the label differ by group. emailLog adds none and is
				// labelled in emails, and an unlisted group gets no filler and no unit text.
				switch(contactGroup)
				{
					case "Buyer Group":
					case "Renter Group":
						moreRows.Append(" contact(s)</td>");
						moreRows.Append("<td colspan=2></td>");
						break;
					case "Agent Group":
					case "Other Group":
					case "Personal Group":
					case "Custom Group":
					case "Last Updated Group":
						moreRows.Append(" contact(s)</td>");
						moreRows.Append("<td></td>");
						break;
					case "Seller Group":
					case "Lessor Group":
						moreRows.Append(" contact(s)</td>");
						moreRows.Append("<td colspan=4></td>");
						break;
					case "emailLog":
						moreRows.Append(" email(s)</td>");
						break;
				}
				// The right-hand cell shows the overall total passed in, which callers take from
				// the RangeItem.
				moreRows.Append("<td class=moreCol colspan=2 align=right>Total:&nbsp;");
				moreRows.Append(total.ToString());
				moreRows.Append("&nbsp;<img src=more_");
				moreRows.Append(dir);
				moreRows.Append(".gif width=10 height=10 align=absmiddle></td></tr>");
				return moreRows.ToString();
			}
			else
			{
				return "";
			}
		}

		private int getPageMax()
		{
			// Defaults to 20. The 'maxContactsShown' option overrides it when present and
			// convertible, so '50' gives 50, while a value Convert.ToInt32 rejects falls back to
			// 20.
			int maxContactsPerPage = 20;
			try
			{
				object temp = SelroLia.Options.getInstance().getOption("maxContactsShown");
				if(temp != null)
				{
					maxContactsPerPage = Convert.ToInt32(temp);
				}
			}
			catch
			{
				maxContactsPerPage = 20;
			}
			return maxContactsPerPage;
		}
	}
}
