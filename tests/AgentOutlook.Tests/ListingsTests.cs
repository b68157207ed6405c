/*
 * Tests the add-in end to end by calling AddIn.exec with "getSortedDiv" to render a page and
 * "submit" to save a form, or by sending a raw deleteItems command, and then checking the HTML
 * that comes back. A typical test creates its own contact and renders that contact's "new" page to
 * get a fresh item id from a hidden field. It then submits the form under that id and renders the
 * detail, list or events page to check how values are formatted, grouped and filtered. Deletes are
 * checked by re-rendering the pages and confirming that only the targeted item or event is gone.
 */
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace AgentOutlook.Tests
{
	/// <summary>Listings, offers, showings, expenses and events, as the folder home page drives them.</summary>
	public class ListingsTests
	{
		/// <summary>
		/// Creates a contact and returns its entry id. Rendering contactDetailNew first puts a
		/// "newContact" object in the services' data, and that object is fetched before the submit.
		/// Its RVCONTACTENTRYID is read only after the submit. Extra fields are name/value pairs
		/// appended after the fixed ones.
		/// </summary>
		static string contact(string type, string first, string last, params object[] fields)
		{
			AddIn.exec("getSortedDiv", "sortType", "contactDetailNew", "id", type, "subId", "", "sortCol", "", "asc", true);
			SelroLia.Contacts.Contact c = (SelroLia.Contacts.Contact)SelroLia.Services.getInstance().getData("newContact");
			AddIn.exec("submit", new object[] { "type", "Contact", "RVCONTACTENTRYID", "new", "RVCONTACTFIRSTNAME", first,
				"RVCONTACTLASTNAME", last, "RVCONTACTTYPE", type }.Concat(fields).ToArray());
			return c.getProperty("RVCONTACTENTRYID");
		}

		/// <summary>
		/// Renders one page. id is usually a contact id, and subId is "new" for a blank form,
		/// "list" for a list, an item id for a detail page, or a contact type for eventsPage.
		/// sortCol and asc only matter for lists.
		/// </summary>
		static string page(string sortType, string id, string subId, string sortCol = "", bool asc = true)
		{
			return AddIn.exec("getSortedDiv", "sortType", sortType, "id", id, "subId", subId, "sortCol", sortCol, "asc", asc);
		}

		/// <summary>The value a form field of the page shows (hidden ids, inputs).</summary>
		static string field(string html, string id)
		{
			// Expects an unquoted id attribute directly followed by a double-quoted value. On no
			// match, Groups[1].Value is "", so a missing field and an empty value both read as "".
			return Regex.Match(html, "id=" + id + " value=\"([^\"]*)\"").Groups[1].Value;
		}

		/// <summary>
		/// The items are joined with commas and URL-encoded into a single array parameter. The
		/// tests expect the returned int to be the number of items removed.
		/// </summary>
		static int delete(string type, params string[] items)
		{
			return (int)AddIn.connect().execute("<cmd name=\"deleteItems\"><param type=\"string\" name=\"type\" value=\"" + type
				+ "\"/><param type=\"array\" name=\"items\" value=\"" + HttpUtility.UrlEncode(string.Join(",", items)) + "\"/></cmd>");
		}

		/// <summary>
		/// Property prices are reformatted on display, and the open house shows up as an event
		/// named after the address.
		/// </summary>
		[Fact]
		public void propertyIsSavedWithFormattedPricesAndAnOpenHouse()
		{
			string seller = contact("Seller", "Priya", "Listwell");
			// A blank form carries a newly assigned property id in a hidden field, and the submit
			// must reuse it.
			string id = field(page("sellerPropertiesPage", seller, "new"), "RVPiPropertyId");
			AddIn.exec("submit", "type", "Property", "RVCONTACTENTRYID", seller, "RVPiPropertyId", id, "RVPiContactType", "seller",
				"RVPiAddress", "41 Listwell Road", "RVPiLowPrice", "$450,000.75", "RVPiTaxes", "3210.5", "RVPiNumBeds", "3",
				"RVPiOpenHouseDateTime", "12/20/2026 1:00 PM", "RVPiOpenHouseEndTime", "3:00 PM", "RVPiSaleSignDueDate", "12/15/2026");
			string detail = page("sellerPropertiesPage", seller, id);
			// The low price is rounded to whole dollars, so $450,000.75 shows as $450,001. Taxes
			// keep two decimals, so 3210.5 shows as $3,210.50.
			Assert.Equal("$450,001", field(detail, "RVPiLowPrice"));
			Assert.Equal("$3,210.50", field(detail, "RVPiTaxes"));
			Assert.Equal("12/20/2026 1:00 PM", field(detail, "RVPiOpenHouseDateTime"));
			Assert.Equal("12/15/2026", field(detail, "RVPiSaleSignDueDate"));
			Assert.Contains("41 Listwell Road", page("sellerPropertiesPage", seller, "list", "address"));
			Assert.Contains("Open House at 41 Listwell Road", page("eventsPage", seller, "Seller"));
		}

		/// <summary>
		/// Two lessor listings are created; only the first gets an open house and a listing-expire
		/// date.
		/// </summary>
		[Fact]
		public void deletingAListingOrItsEventLeavesTheOthers()
		{
			string lessor = contact("Lessor", "Lars", "Leaseholm");
			string first = field(page("lessorPropertiesPage", lessor, "new"), "RVPiPropertyId");
			AddIn.exec("submit", "type", "Property", "RVCONTACTENTRYID", lessor, "RVPiPropertyId", first, "RVPiContactType", "lessor",
				"RVPiAddress", "1 Leaseholm Court", "RVPiOpenHouseDateTime", "12/21/2026 11:00 AM", "RVPiListingExpireDueDate", "3/1/2027");
			string second = field(page("lessorPropertiesPage", lessor, "new"), "RVPiPropertyId");
			AddIn.exec("submit", "type", "Property", "RVCONTACTENTRYID", lessor, "RVPiPropertyId", second, "RVPiContactType", "lessor",
				"RVPiAddress", "2 Leaseholm Court");
			// Listings are filtered by page type, so a lessor's listings do not appear on the
			// seller page.
			Assert.DoesNotContain("Leaseholm Court", page("sellerPropertiesPage", lessor, "list", "address"));

			// The open house event id is read straight from the Properties table. Its delete key
			// is that id prefixed with "RVPiOpenHouseDateId_a".
			string openHouse = (string)SelroLia.ExternalData.getInstance().query(
				"select RVPiOpenHouseDateId from Properties where RVPiPropertyId=" + first).Tables[0].Rows[0][0];
			Assert.Equal(1, delete("listingEvents", "RVPiOpenHouseDateId_a" + openHouse));
			string events = page("eventsPage", lessor, "Lessor");
			Assert.DoesNotContain("Open House at 1 Leaseholm Court", events);
			Assert.Contains("Listing Expires for 1 Leaseholm Court", events);
			// Deleting the open house event also clears the open house field on the listing, while
			// the expire event stays.
			Assert.Equal("", field(page("lessorPropertiesPage", lessor, first), "RVPiOpenHouseDateTime"));

			// A listing's delete key is "<contact id>_<property id>". Removing the first listing
			// drops its expire event and leaves the second listing.
			Assert.Equal(1, delete("lessorProperties", lessor + "_" + first));
			string list = page("lessorPropertiesPage", lessor, "list", "address");
			Assert.DoesNotContain("1 Leaseholm Court", list);
			Assert.Contains("2 Leaseholm Court", list);
			Assert.DoesNotContain("Listing Expires for 1 Leaseholm Court", page("eventsPage", lessor, "Lessor"));
		}

		/// <summary>
		/// A blank offer form shows "0 %" as its commission.
		/// </summary>
		[Fact]
		public void sellerOfferShowsItsStatusMoneyPercentAndDate()
		{
			string seller = contact("Seller", "Omar", "Offerdahl");
			string blank = page("sellerOffersPage", seller, "new");
			Assert.Equal("0 %", field(blank, "RVSOfferCommissionPercentage"));
			string id = field(blank, "RVSOfferId");
			AddIn.exec("submit", "type", "SellerOffer", "RVCONTACTENTRYID", seller, "RVSOfferId", id, "RVSOfferStatus", "under contract",
				"RVSOfferAddress", "9 Offerdahl Way", "RVSOfferAcceptedPrice", "$440,000.5", "RVSOfferCommissionPercentage", "2.5%",
				"RVSOfferDate", "12/01/2026", "RVSOfferInspectionDateTime", "12/22/2026 10:00 AM",
				"RVSOfferEarnestMoneyDueDate", "12/10/2026");
			string detail = page("sellerOffersPage", seller, id);
			// The lower-case status "under contract" comes back as the selected "Under Contract"
			// option.
			Assert.Contains("<option value=\"Under Contract\" selected>", detail);
			// Unlike a property's low price, the accepted price keeps its cents: $440,000.5 shows
			// as $440,000.50.
			Assert.Equal("$440,000.50", field(detail, "RVSOfferAcceptedPrice"));
			Assert.Equal("2.5 %", field(detail, "RVSOfferCommissionPercentage"));
			// A submit carrying only the id and one field updates that field: the commission
			// changes from 2.5 % to 0.5 %.
			AddIn.exec("submit", "type", "SellerOffer", "RVCONTACTENTRYID", seller, "RVSOfferId", id, "RVSOfferCommissionPercentage", "0.5%");
			Assert.Equal("0.5 %", field(page("sellerOffersPage", seller, id), "RVSOfferCommissionPercentage"));
			// Checks the detail rendered before the second submit; "12/01/2026" is shown without
			// the leading zero.
			Assert.Equal("12/1/2026", field(detail, "RVSOfferDate"));
			Assert.Contains("9 Offerdahl Way", page("sellerOffersPage", seller, "list", "RVSOfferAddress"));
		}

		/// <summary>
		/// A buyer offer's dated fields become events grouped under "Appointments for" and "Tasks
		/// for" headings for the offer's address.
		/// </summary>
		[Fact]
		public void buyerOfferEventIsGroupedUnderItsAddressAndDeletedAlone()
		{
			string buyer = contact("Buyer", "Bea", "Bidwell");
			string id = field(page("buyerOffersPage", buyer, "new"), "RVBOfferId");
			AddIn.exec("submit", "type", "BuyerOffer", "RVCONTACTENTRYID", buyer, "RVBOfferId", id, "RVBOfferAddress", "5 Bidwell Lane",
				"RVBOfferClosingDateTime", "1/15/2027 9:00 AM", "RVBOfferInspectionDateTime", "", "RVBOfferMoveInProcedureDueDate", "1/20/2027");
			string events = page("eventsPage", buyer, "Buyer");
			// The trailing "<" makes sure the heading text ends at the address.
			Assert.Contains("Appointments for 5 Bidwell Lane<", events);
			Assert.Contains("Tasks for 5 Bidwell Lane<", events);
			// Takes the id of the first event row whose next cell holds the calendar icon as the
			// closing's id. The empty inspection time leaves the closing as the appointment to
			// match.
			string closing = Regex.Match(events, "evtAppt_(\\w+)\"[^<]*<td><img src=calendar_icon").Groups[1].Value;
			Assert.Equal(1, delete("buyerOfferEvents", "RVBOfferClosingId_a" + closing));
			events = page("eventsPage", buyer, "Buyer");
			Assert.DoesNotContain("Closing for 5 Bidwell Lane", events);
			Assert.Contains("Move In Procedure for 5 Bidwell Lane", events);
			Assert.Contains("5 Bidwell Lane", page("buyerOffersPage", buyer, "list", "RVBOfferAddress"));
			// Deleting the offer itself, keyed "<contact>_<offer>", leaves the "No Offers"
			// placeholder.
			Assert.Equal(1, delete("buyerOffers", buyer + "_" + id));
			Assert.Contains("No Offers", page("buyerOffersPage", buyer, "list", "RVBOfferAddress"));
		}

		/// <summary>
		/// Lessee and lessor offers share the LeaseOffer type and the RVLOfferId field and are told
		/// apart by RVLOfferType, "R" for the lessee and "L" for the lessor.
		/// </summary>
		[Fact]
		public void leaseOffersOfLesseeAndLessorAreKeptApart()
		{
			string lessee = contact("Lessee", "Rhea", "Rentwood");
			string lessor = contact("Lessor", "Lionel", "Rentwood");
			string r = field(page("lesseeOffersPage", lessee, "new"), "RVLOfferId");
			AddIn.exec("submit", "type", "LeaseOffer", "RVCONTACTENTRYID", lessee, "RVLOfferId", r, "RVLOfferType", "R",
				"RVLOfferAddress", "3 Rentwood Road", "RVLOfferInitialOffer", "2100", "RVLOfferClosingDateTime", "1/2/2027 2:00 PM");
			string l = field(page("lessorOffersPage", lessor, "new"), "RVLOfferId");
			AddIn.exec("submit", "type", "LeaseOffer", "RVCONTACTENTRYID", lessor, "RVLOfferId", l, "RVLOfferType", "L",
				"RVLOfferAddress", "4 Rentwood Road", "RVLOfferStatus", "Closed");
			// An initial offer of 2100 is shown as $2,100.00.
			Assert.Equal("$2,100.00", field(page("lesseeOffersPage", lessee, r), "RVLOfferInitialOffer"));
			Assert.Contains("Closing for 3 Rentwood Road", page("eventsPage", lessee, "Lessee"));
			page("lessorOffersPage", lessor, "new");
			// A lessor's offer does not appear on the lessee offers page, even for the lessor's
			// own contact.
			Assert.DoesNotContain("4 Rentwood Road", page("lesseeOffersPage", lessor, "list", "RVLOfferAddress"));

			Assert.Equal(1, delete("lesseeOffers", lessee + "_" + r));
			Assert.Contains("No Offers", page("lesseeOffersPage", lessee, "list", "RVLOfferAddress"));
			Assert.DoesNotContain("Closing for 3 Rentwood Road", page("eventsPage", lessee, "Lessee"));
			Assert.Contains("4 Rentwood Road", page("lessorOffersPage", lessor, "list", "RVLOfferAddress"));
		}

		/// <summary>
		/// Showings are submitted with the id "new" directly, without first rendering a blank form.
		/// </summary>
		[Fact]
		public void showingsAreCalendarAppointmentsListedAndDeleted()
		{
			string buyer = contact("Buyer", "Sid", "Showalter");
			string seller = contact("Seller", "Sue", "Showalter");
			AddIn.exec("submit", "type", "BuyerShowing", "RVCONTACTENTRYID", buyer, "RVBShowingId", "new",
				"RVBShowingAddress", "6 Showalter St", "RVBShowingStartDateTime", "12/18/2026 4:00 PM", "RVBShowingEndTime", "5:00 PM");
			AddIn.exec("submit", "type", "SellerShowing", "RVCONTACTENTRYID", seller, "RVSShowingId", "new",
				"RVSShowingAddress", "7 Showalter St", "RVSShowingShowee", "Sid Showalter", "RVSShowingStartDateTime", "12/19/2026 10:00 AM");
			string list = page("buyerShowingsPage", buyer, "list", "RVBShowingStartDateTime");
			// The list row shows the date, start time and end time in separate cells.
			Assert.Contains("Showing 6 Showalter St for Sid Showalter</a></td><td nowrap>12/18/2026</td><td nowrap>4:00 PM</td><td nowrap>5:00 PM", list);
			Assert.Contains("Showing 7 Showalter St for Sid Showalter", page("sellerShowingsPage", seller, "list", "RVSShowingStartDateTime"));

			// the agent's name and phone go into the notes and out again; the user's own phone line stays
			string agent = contact("Agent", "Ada", "Showalter", "RVCONTACTPHONETYPE", "RVCONTACTWORK", "RVCONTACTWORKPHONE", "555-0199");
			// Each row gives the contact type, the contact id, the field prefix letter and the
			// start time, which is resent with every submit.
			foreach(string[] s in new[] { new[] { "Buyer", buyer, "B", "12/18/2026 4:00 PM" }, new[] { "Seller", seller, "S", "12/19/2026 10:00 AM" } })
			{
				string showingsPage = s[0].ToLower() + "ShowingsPage", rv = "RV" + s[2] + "Showing";
				string id = Regex.Match(page(showingsPage, s[1], "list", rv + "StartDateTime"), "Showings_(\\w+)").Groups[1].Value;
				string notes = "Ring first\r\nOwner Home Phone: 555-0123";
				// The first pass adds the agent's details. The second pass starts from those notes
				// and must strip the agent's line while keeping the owner's phone line.
				foreach(bool info in new[] { true, false })
				{
					AddIn.exec("submit", "type", s[0] + "Showing", "RVCONTACTENTRYID", s[1], rv + "Id", id, rv + "StartDateTime", s[3],
						rv + "AgentId", agent, rv + "AgentInfo", info.ToString(), rv + "Notes", notes);
					// The textarea text is HTML-decoded so it can be submitted again unchanged in
					// the next pass.
					notes = HttpUtility.HtmlDecode(Regex.Match(page(showingsPage, s[1], id), "<textarea id=" + rv + "Notes>([^<]*)<").Groups[1].Value);
					Assert.Contains("Owner Home Phone: 555-0123", notes);
					Assert.Equal(info, notes.Contains("Work Phone: 555-0199"));
				}
			}

			// Uses the list captured before the loop; the whole "buyerShowings_<id>" match serves
			// as the delete key.
			Assert.Equal(1, delete("buyerShowings", Regex.Match(list, "buyerShowings_\\w+").Value));
			Assert.Contains("No Showings", page("buyerShowingsPage", buyer, "list", "RVBShowingStartDateTime"));
			Assert.Contains("7 Showalter St", page("sellerShowingsPage", seller, "list", "RVSShowingStartDateTime"));
		}

		/// <summary>
		/// Expense forms key the contact with rvExpContactId rather than RVCONTACTENTRYID.
		/// </summary>
		[Fact]
		public void expensesAreTotalledAndADeleteLeavesTheOther()
		{
			string seller = contact("Seller", "Ezra", "Expenseby");
			string first = field(page("sellerExpensePage", seller, "new"), "rvExpEntryId");
			AddIn.exec("submit", "type", "SellerExpense", "rvExpContactId", seller, "rvExpEntryId", first, "rvExpDate", "12/05/2026",
				"rvExpCategory", "Open House", "rvExpType", "Signs", "rvExpAmount", "$1,250.50", "rvExpVendor", "Expenseby Signs");
			string blank = page("sellerExpensePage", seller, "new");
			// The vendor saved with the first expense is offered again on the next blank form.
			Assert.Contains("Expenseby Signs", blank);
			string second = field(blank, "rvExpEntryId");
			AddIn.exec("submit", "type", "SellerExpense", "rvExpContactId", seller, "rvExpEntryId", second, "rvExpDate", "12/06/2026",
				"rvExpCategory", "Open House", "rvExpType", "Meals", "rvExpAmount", "49.5");
			// $1,250.50 plus 49.5 gives the $1,300.00 total.
			Assert.Contains("Total</td><td align=\"right\">$1,300.00<", page("sellerExpensePage", seller, "list", "date"));
			Assert.Contains("<option value=\"Meals\" selected>", page("sellerExpensePage", seller, second));

			// Expense delete keys are "sellerExpId_<id>", and removing the $49.50 expense brings
			// the total back to $1,250.50.
			Assert.Equal(1, delete("sellerExpenses", "sellerExpId_" + second));
			string list = page("sellerExpensePage", seller, "list", "date");
			Assert.Contains("Total</td><td align=\"right\">$1,250.50<", list);
			Assert.Contains("12/5/2026", list);
		}

		/// <summary>
		/// Drives the Expense and ExpenseList classes directly under a fixed contact id, after
		/// connecting through AddIn.
		/// </summary>
		[Fact]
		public void expenseSavedThroughExpenseIsSummedByExpenseList()
		{
			AddIn.connect();
			string contactId = "expense-sum-contact";
			foreach(string amount in new[] { "$10.25", "4.50" })
			{
				SelroLia.Expenses.Expense e = new SelroLia.Expenses.Expense(contactId, "new", "Buyer");
				System.Collections.Hashtable atts = new System.Collections.Hashtable();
				atts["rvExpCategory"] = "Travel";
				atts["rvExpAmount"] = amount;
				// Each expense is created with the id "new", so the two submits produce two rows.
				e.submit(atts);
			}
			string rows = new SelroLia.Expenses.ExpenseList(contactId, "amount", true, "Buyer").getExpense("rvExpList");
			Assert.Equal(2, Regex.Matches(rows, "buyerExpId_").Count);
			// $10.25 plus 4.50 gives the $14.75 total.
			Assert.Contains("Total</td><td align=\"right\">$14.75<", rows);
		}

		[Fact]
		public void followUpIsListedAsAnEventAndDeleted()
		{
			string buyer = contact("Buyer", "Fran", "Followes");
			// Resubmitting the contact with a follow-up date adds a follow-up event.
			AddIn.exec("submit", "type", "Contact", "RVCONTACTENTRYID", buyer, "RVCONTACTFIRSTNAME", "Fran", "RVCONTACTLASTNAME", "Followes",
				"RVFollowUpDateTime", "12/24/2026", "RVFollowUpReminder", "true");
			string events = page("eventsPage", buyer, "Buyer");
			// A date with no time is shown at 12:00 AM.
			Assert.Contains("Follow Up for Fran Followes</td><td>12/24/2026 12:00 AM", events);
			string followUp = Regex.Match(events, "evtAppt_(\\w+)").Groups[1].Value;
			// A contact event's delete key is "b<contact id>_a<event id>".
			Assert.Equal(1, delete("buyerEvents", "b" + buyer + "_a" + followUp));
			Assert.Contains("No events to list", page("eventsPage", buyer, "Buyer"));
		}

		[Fact]
		public void agendaAndCalendarGadgetRender()
		{
			string agenda = page("agenda", "agenda", "");
			Assert.Contains("nav_agenda_on.gif", agenda);
			Assert.Contains("value=\"Tasks\"", agenda);
			// For calGadget, the id is the date-time to show, and subId "yes" marks that day and
			// time as selected while "no" marks nothing.
			string gadget = page("calGadget", "12/18/2026 4:00 PM", "yes");
			Assert.Contains("id=\"day18\" class=\"selectedDate\"", gadget);
			Assert.Contains("<option value=\"4:00 PM\" selected>", gadget);
			Assert.DoesNotContain("selectedDate", page("calGadget", "12/18/2026 4:00 PM", "no"));
		}
	}
}
