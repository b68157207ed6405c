/*
 * Drives the add-in end to end the way the folder home page does: each step is an XML command sent
 * through AddIn.exec or AddIn.connect().execute. Every test makes contacts with the contact helper
 * and then checks the effects in three places: the contacts folder through Outlook Restrict, the
 * database through ExternalData queries, and the HTML the commands return. All tests share one
 * add-in, one store, one database and one options set. That is why each test picks surnames
 * starting with "Ct" that no other test uses, and why tests that change options or the rolodex put
 * them back in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Web;
using SelroLia;
using SelroLia.Contacts;
using Xunit;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace AgentOutlook.Tests
{
	/// <summary>Contacts end to end, as the folder home page drives them.</summary>
	public class ContactsTests
	{
		/// <summary>A new contact as the page makes one: the new-contact page, then its form submitted. Returns its EntryID.</summary>
		static string contact(string type, string first, string last, params object[] fields)
		{
			// The new-contact page is opened first, as the user would open it; this call leaves a
			// "newContact" entry in Services, which detailAreasShowTheFormsOfEachGroup checks.
			AddIn.exec("getSortedDiv", "sortType", "contactDetailNew", "id", type, "subId", "", "sortCol", "", "asc", true);
			// An RVCONTACTENTRYID of "new" makes submit create a contact rather than update one.
			// The caller's fields are appended after the fixed name/value pairs, so they must come
			// in pairs too.
			AddIn.exec("submit", new object[] { "type", "Contact", "RVCONTACTENTRYID", "new", "RVCONTACTTYPE", type,
				"RVCONTACTFIRSTNAME", first, "RVCONTACTLASTNAME", last }.Concat(fields).ToArray());
			// The id is whatever submit last stored under "lastUpdatedKey". The tests use it both
			// as the Outlook EntryID and as the contactId of the database rows.
			return (string)Services.getInstance().getData("lastUpdatedKey");
		}

		/// <summary>
		/// With the defaults, the list is sorted by date with asc true. The lists read asc=true as
		/// descending, as buyersListIsSortedByNameAndFiltered shows.
		/// </summary>
		static string list(string contactType, string filterType, string filter, string sortCol = "date", bool asc = true)
		{
			return AddIn.exec("filterList", "contactType", contactType, "sortCol", sortCol, "asc", asc, "filterType", filterType, "filter", filter);
		}

		/// <summary>
		/// Asks for one page area by sortType and id, with no sort column, as the page does when it
		/// first shows an area.
		/// </summary>
		static string page(string sortType, string id, string subId = "")
		{
			return AddIn.exec("getSortedDiv", "sortType", sortType, "id", id, "subId", subId, "sortCol", "", "asc", true);
		}

		/// <summary>A command with an array parameter (ids joined by commas), as the page sends the selected rows.</summary>
		static object arrayCmd(string cmd, string arrayName, string[] values, string name, string value)
		{
			// The array values are joined with commas and URL-encoded, but the string parameter's
			// value is inserted as it is. Callers therefore pass only plain words such as
			// "contacts" or "normal".
			return AddIn.connect().execute("<cmd name=\"" + cmd + "\"><param type=\"array\" name=\"" + arrayName + "\" value=\""
				+ HttpUtility.UrlEncode(string.Join(",", values)) + "\"/><param type=\"string\" name=\"" + name + "\" value=\"" + value + "\"/></cmd>");
		}

		/// <summary>What the command printed (the stand-in's message windows) and returned.</summary>
		static string printed(Func<object> cmd, out object result)
		{
			// Console.Out is swapped only while the command runs, so only this command's message
			// windows are captured. The finally block restores it even when the command throws, so
			// later tests are not written into this buffer.
			TextWriter old = Console.Out;
			StringWriter sw = new StringWriter();
			Console.SetOut(sw);
			try { result = cmd(); } finally { Console.SetOut(old); }
			return sw.ToString();
		}

		static string[] ids(string html)
		{
			// The lazy prefix stops at the first underscore of the row id, and the group keeps the
			// rest. For example, class=contactRow id="buyerId_00AB" gives "00AB".
			return System.Text.RegularExpressions.Regex.Matches(html, "class=contactRow id=\"\\w+?_(\\w+)\"").Cast<System.Text.RegularExpressions.Match>()
				.Select(m => m.Groups[1].Value).ToArray();
		}

		static int restricted(string filter)
		{
			// Counts the contacts folder items that match an Outlook filter such as "[LastName] =
			// 'Ctsaved'".
			return Services.getInstance().getContactsFolder().Items.Restrict(filter).Count;
		}

		static object row(string sql)
		{
			// Gives the first column of the first row, or null when the query finds no rows. An
			// Assert.Null on it therefore means the row is gone.
			System.Data.DataTable t = ExternalData.getInstance().query(sql).Tables[0];
			return t.Rows.Count == 0 ? null : t.Rows[0][0];
		}

		[Fact]
		public void contactIsSavedWithItsGroupAndBuyerRowsThenFoundByARestriction()
		{
			string id = contact("Buyer", "Quinn", "Ctsaved", "RVSCLOWPRICE", "$100,000", "RVSCNUMBEDS", "3",
				"RVBuyerSalary", "$80,000", "RVBuyerNotes", "likes parks");
			Assert.Equal(1, restricted("[RVContactTypeGroup] = 'Buyer Group' AND [LastName] = 'Ctsaved'"));
			// The form value "$100,000" is stored as the number 100000 in SearchCriterias, and the
			// page shows it formatted again as "$100,000".
			Assert.Equal(100000m, Convert.ToDecimal(row("select RVSCLOWPRICE from SearchCriterias where contactId='" + id + "'")));
			Assert.Equal("likes parks", row("select RVBuyerNotes from BuyerFinancialInfo where contactId='" + id + "'"));
			Assert.Contains("value=\"$100,000\"", page("contactSubInfoSingleArea", id, "buyerSearchInfoDiv"));

			// the same contact again, through its EntryID: it changes lists
			AddIn.exec("submit", "type", "Contact", "RVCONTACTENTRYID", id, "RVCONTACTFIRSTNAME", "Quinn",
				"RVCONTACTLASTNAME", "Ctsaved", "RVCONTACTTYPE", "Seller");
			// Submitting again with the existing EntryID updates the same item: the buyer count
			// drops to 0 and the seller count is 1, so no second contact is made.
			Assert.Equal(0, restricted("[RVContactTypeGroup] = 'Buyer Group' AND [LastName] = 'Ctsaved'"));
			Assert.Equal(1, restricted("[RVContactTypeGroup] = 'Seller Group' AND [LastName] = 'Ctsaved'"));
			Assert.Contains("Ctsaved, Quinn", list("sellers", "all", ""));
		}

		[Theory]
		[InlineData("Buyer", "", "Buyer Group", "buyers")]
		[InlineData("Seller", "", "Seller Group", "sellers")]
		[InlineData("Buyer and Seller", "", "Buyer and Seller Group", "buyers,sellers")]
		[InlineData("Lessee", "", "Renter Group", "renters")]
		[InlineData("Lessor", "", "Lessor Group", "lessors")]
		[InlineData("Agent", "", "Agent Group", "agents")]
		[InlineData("Personal", "", "Personal Group", "personal")]
		[InlineData("Other", "Attorney", "Other Group", "others")]
		public void eachContactTypeLandsInTheListsOfItsGroup(string type, string otherType, string group, string lists)
		{
			// Removing spaces keeps each case's surname unique and one word: "Buyer and Seller"
			// gives "CtkindBuyerandSeller".
			string last = "Ctkind" + type.Replace(" ", "");
			page("contacts", "sellers");	// the list tab the user comes from: a Buyer and Seller is shown in its area
			string id = contact(type, "Kim", last, "RVCONTACTOTHERTYPE", otherType);
			Contact c = new Contact(id);
			Assert.Equal(group, c.getProperty("RVContactTypeGroup"));
			// For type Other, the stored RVCONTACTTYPE is the other type ("Attorney"); for every
			// other type it is the type itself. The group comes from the type, for example Lessee
			// gives "Renter Group".
			Assert.Equal(otherType.Length > 0 ? otherType : type, c.getProperty("RVCONTACTTYPE"));
			foreach(string l in lists.Split(','))
			{
				Assert.Contains(last + ", Kim", list(l, "all", ""));
			}
			// Every contact type also shows up in the custom list, whatever its group.
			Assert.Contains(last + ", Kim", list("custom", "all", ""));
		}

		[Fact]
		public void buyersListIsSortedByNameAndFiltered()
		{
			// The agent's EntryID is used both as the RVBuyerAgent field of the buyers and as the
			// filter value of the agent filter.
			string agent = contact("Agent", "Ava", "Ctsortagent");
			contact("Buyer", "Bea", "Ctsortb", "RVBUYERSTATUS", "Prospect");
			contact("Buyer", "Abe", "Ctsorta", "RVBUYERSTATUS", "Active", "RVBuyerAgent", agent);
			contact("Buyer", "Cy", "Ctsortc", "RVBUYERSTATUS", "Active");
			contact("Lessee", "Lu", "Ctsortlessee", "RVBUYERSTATUS", "Active", "RVBuyerAgent", agent);

			// the lists take asc=true as "descending" (their header then shows desc.gif)
			string up = list("buyers", "search", "Ctsort", "name", false);
			// Exactly the three Buyer contacts match "Ctsort" in the buyers list; the agent and
			// the lessee do not.
			Assert.Equal(3, ids(up).Length);
			Assert.True(up.IndexOf("Ctsorta") < up.IndexOf("Ctsortb") && up.IndexOf("Ctsortb") < up.IndexOf("Ctsortc"));
			// Sorting by status with asc false puts Ctsortc (Active) before Ctsortb (Prospect).
			string byStatus = AddIn.exec("sort", "sortType", "buyers", "col", "status", "asc", false);
			Assert.True(byStatus.IndexOf("Ctsortc") < byStatus.IndexOf("Ctsortb"));
			string down = list("buyers", "search", "Ctsort", "name", true);
			Assert.True(down.IndexOf("Ctsortc") < down.IndexOf("Ctsortb") && down.IndexOf("Ctsortb") < down.IndexOf("Ctsorta"));
			Assert.DoesNotContain("Ctsortlessee", up);

			// The status filter keeps only rows with that buyer status, and the agent filter keeps
			// only contacts whose agent field holds that id.
			string active = list("buyers", "status", "Active", "name", false);
			Assert.Contains("Ctsorta", active);
			Assert.DoesNotContain("Ctsortb", active);
			string byAgent = list("buyers", "agent", agent, "name", false);
			Assert.Contains("Ctsorta", byAgent);
			Assert.DoesNotContain("Ctsortc", byAgent);
			// The lessee carries the same buyer fields and is found by status and by agent, but
			// only in the renters list.
			Assert.Contains("Ctsortlessee", list("renters", "status", "Active", "name", false));
			Assert.Contains("Ctsortlessee", list("renters", "agent", agent, "name", false));
			Assert.Contains("Ctsortagent", list("agents", "type", "Agent", "name", false));

			// a surname with an apostrophe is found and shown; a contact with only a company stays in the folder
			contact("Buyer", "Owen", "O'Ctquote");
			// A search with an apostrophe still matches, and the name comes back HTML-encoded as
			// &#39;.
			Assert.Contains(">O&#39;Ctquote, Owen<", list("buyers", "search", "O'Ctq", "name", false));
			// This contact is made through Outlook directly, with no name and no contact type.
			// Listing buyers must leave it in the folder, so the count afterwards is still 1.
			Outlook.ContactItem company = (Outlook.ContactItem)Services.getInstance().getContactsFolder().Items.Add(Outlook.OlItemType.olContactItem);
			company.CompanyName = "Ctcompanyonly";
			company.Save();
			list("buyers", "all", "");
			Assert.Equal(1, restricted("[CompanyName] = 'Ctcompanyonly'"));

			// An unknown sortType gives this error text as the result instead of an exception.
			Assert.Equal("Error: Can't retrieve requested sorted page.", AddIn.exec("sort", "sortType", "nobody", "col", "name", "asc", true));
		}

		[Fact]
		public void rolodexNarrowsTheListUntilCleared()
		{
			contact("Buyer", "Rolo", "Ctrolo");
			contact("Buyer", "Rolo", "Xctrolo");
			Assert.Contains("Xctrolo", list("buyers", "search", "Rolo", "name", false));
			try
			{
				// Rolodex "c" narrows the buyers list to surnames starting with c: Ctrolo stays
				// and Xctrolo goes. The letter is stored and read back by getRolodexIndex.
				string narrowed = AddIn.exec("setRolodexIndex", "contactType", "buyers", "rolodex", "c");
				Assert.Contains("Ctrolo, Rolo", narrowed);
				Assert.DoesNotContain("Xctrolo", narrowed);
				Assert.Equal("c", AddIn.exec("getRolodexIndex"));
				Assert.DoesNotContain("Ctrolo, Rolo", AddIn.exec("setRolodexIndex", "contactType", "buyers", "rolodex", "x"));
			}
			finally
			{
				// The rolodex is state shared by every later list, so it is cleared even when an
				// assert fails.
				AddIn.exec("clearRolodexIndex", "contactType", "buyers", "sortCol", "name", "asc", false, "filterType", "all", "filter", "");
			}
			Assert.Equal("", AddIn.exec("getRolodexIndex"));
			Assert.Contains("Xctrolo", list("buyers", "search", "Xctrolo", "name", false));
		}

		[Fact]
		public void pagingWalksThroughMoreContactsThanAPage()
		{
			string agent = contact("Agent", "Pal", "Ctpageagent");
			foreach(string last in new[] { "Ctpagea", "Ctpageb", "Ctpagec" })
			{
				contact("Buyer", "Pia", last);
				contact("Seller", "Sol", last + "s", "RVSellerAgent", agent);
			}
			// With a page of two rows, the three Ctpage buyers span two pages. The finally block
			// puts the page size back to 20.
			AddIn.exec("submit", "type", "Options", "maxContactsShown", "2");
			try
			{
				string first = list("buyers", "search", "Ctpage", "name", false);
				Assert.Contains("Ctpageb", first);
				Assert.DoesNotContain("Ctpagec", first);
				// getNewRange moves one page in the given direction from the current page. Here
				// asc is sent as the string "false", as the page sends it.
				Func<string, string> range = dir => AddIn.exec("getNewRange", "contactGroup", "Buyer Group", "dir", dir,
					"filterType", "search", "filter", "Ctpage", "sortCol", "name", "asc", "false");
				string second = range("down");
				Assert.Contains("Ctpagec", second);
				Assert.DoesNotContain("Ctpagea", second);
				// Moving down from the last page stays on that page. Moving up then goes back to
				// the first page, which holds Ctpagea.
				Assert.Contains("Ctpagec", range("down"));
				Assert.Contains("Ctpagea", range("up"));

				// a last page with fewer rows than a page: the rows there are, nothing more
				list("sellers", "agent", agent, "name", false);
				// The log length is read before the call; if it is unchanged afterwards, stepping
				// to a short last page logged no error.
				long logged = new FileInfo(AddIn.installRoot() + "error.log").Length;
				string sellers = AddIn.exec("getNewRange", "contactGroup", "Seller Group", "dir", "down",
					"filterType", "agent", "filter", agent, "sortCol", "name", "asc", "false");
				// The three sellers split into pages of two and one row, so the second page names
				// only Ctpagecs. Distinct allows the name to appear more than once in that row's
				// HTML.
				Assert.Equal(new[] { "Ctpagecs, Sol" }, System.Text.RegularExpressions.Regex.Matches(sellers, "Ctpage\\w+, Sol")
					.Cast<System.Text.RegularExpressions.Match>().Select(m => m.Value).Distinct());
				Assert.Equal(logged, new FileInfo(AddIn.installRoot() + "error.log").Length);

				// the most recently changed contacts, two a page
				string[] recent = ids(page("lastUpdatedContacts", ""));
				// The "Last Updated Group" range goes down one page from the recent contacts. With
				// at least four contacts made so far, it gives two other contacts.
				string[] older = ids(AddIn.exec("getNewRange", "contactGroup", "Last Updated Group", "dir", "down",
					"filterType", "", "filter", "", "sortCol", "", "asc", "false"));
				Assert.Equal(2, recent.Length);
				Assert.Equal(2, older.Length);
				Assert.Empty(recent.Intersect(older));
			}
			finally
			{
				AddIn.exec("submit", "type", "Options", "maxContactsShown", "20");
			}
		}

		[Fact]
		public void contactsPageShowsTheAreaListAndTheTypesFollowNewContacts()
		{
			contact("Buyer", "Mia", "Ctmainpage");
			// The search by the new surname runs before the page is asked for. The page is then
			// expected to contain the contact and the setSortVars call for buyers.
			list("buyers", "search", "Ctmainpage");
			string buyers = page("contacts", "buyers", "list");
			Assert.Contains("Ctmainpage, Mia", buyers);
			Assert.Contains("setSortVars 'buyers'", buyers);

			string plumber = contact("Other", "Pip", "Ctplumber", "RVCONTACTOTHERTYPE", "Ctplumbing");
			string others = page("contacts", "others");
			// A new other type typed into a contact becomes a choice in the others page and in the
			// contact's detail, next to the built-in types such as Appraiser.
			Assert.Contains("<option value=\"Ctplumbing\"", others);
			Assert.Contains("<option value=\"Appraiser\"", others);
			Assert.Contains("<option value=\"Ctplumbing\"", page("contactDetail", plumber));
		}

		[Fact]
		public void detailAreasShowTheFormsOfEachGroup()
		{
			string buyer = contact("Buyer", "Dot", "Ctdetail");
			string broker = contact("Broker", "Bo", "Ctdetailbroker");
			string seller = contact("Seller", "Sy", "Ctdetailseller");
			Func<string, string, string, string, string> area = (id, grp, type, sel) => AddIn.exec("getContactDetailsArea",
				"id", id, "contactTypeGroup", grp, "contactType", type, "selectedArea", sel);

			string search = area(buyer, "Buyer Group", "Buyer", "details:search");
			Assert.Contains("<table id=buyerSearch", search);
			Assert.Contains("getContactDetail '" + buyer + "','details:misc'", search);
			// The form shown follows the group and type passed in, not the contact's stored type.
			// A buyer's id with Renter Group and Lessee therefore still gets the buyerFinancial
			// table.
			Assert.Contains("<table id=buyerFinancial", area(buyer, "Renter Group", "Lessee", "details:financial"));
			Assert.Contains("<table id=sellerMisc", area(seller, "Seller Group", "Seller", "details:misc"));
			Assert.Contains("<table id=brokerInfo", area(broker, "Agent Group", "Broker", "details:info"));
			Assert.Contains("<table id=miscInfo", area(broker, "Agent Group", "Broker", "details:misc"));
			Assert.Contains("<table id=otherInfo", area(buyer, "Personal Group", "Personal", "details:info"));

			string detail = page("contactDetail", buyer);
			Assert.Contains("<table id=infoArea", detail);
			Assert.Contains("value=\"Ctdetail\"", detail);
			Assert.Contains("<table id=sellerInfo", page("contactDetailNew", "Lessor"));
			Assert.NotNull(Services.getInstance().getData("newContact"));
		}

		[Fact]
		public void phoneAndEmailListsShowEveryNumberAndAddress()
		{
			string id = contact("Buyer", "Pam", "Ctphones", "RVCONTACTHOMEPHONE", "555-0101", "RVCONTACTMOBILEPHONE", "555-0102",
				"RVCONTACTEMAIL1", "pam@example.com", "RVCONTACTEMAIL2", "pam.work@example.com");
			string phones = page("contactPhoneList", id);
			Assert.Contains("555-0101", phones);
			Assert.Contains("555-0102", phones);
			Assert.Contains("pam.work@example.com", page("contactEmailList", id));
			// A contact with only one number gives an empty phone list, as the test expects.
			Assert.Equal("", page("contactPhoneList", contact("Buyer", "Pat", "Ctonephone", "RVCONTACTHOMEPHONE", "555-0103")));
		}

		[Fact]
		public void deletingAContactRemovesItAndItsRows()
		{
			string id = contact("Buyer", "Del", "Ctdeleted", "RVSCNOTES", "gone soon", "RVBuyerNotes", "gone too");
			foreach(string address in new[] { "1 Ctdeleted Row", "2 Ctdeleted Row" })
				AddIn.exec("submit", "type", "BuyerShowing", "RVCONTACTENTRYID", id, "RVBShowingId", "new",
					"RVBShowingAddress", address, "RVBShowingStartDateTime", "12/18/2026 4:00 PM", "RVBShowingEndTime", "5:00 PM");
			// Showings are calendar items whose RVEventBuyerId holds the buyer's EntryID; two were
			// submitted above.
			Func<int> showings = () => Services.getInstance().getCalendarFolder().Items.Restrict("[RVEventBuyerId] = '" + id + "'").Count;
			Assert.Equal(2, showings());
			Assert.NotNull(row("select contactId from SearchCriterias where contactId='" + id + "'"));
			// deleteItems counts only the contacts it found, so the made-up id leaves the result
			// at 1. The asserts that follow check that the contact, its database rows and its
			// showings are all removed.
			Assert.Equal(1, arrayCmd("deleteItems", "items", new[] { "buyerId_" + id, "buyerId_NOSUCHCONTACT" }, "type", "contacts"));
			Assert.Equal(0, restricted("[LastName] = 'Ctdeleted'"));
			Assert.Null(row("select contactId from SearchCriterias where contactId='" + id + "'"));
			Assert.Null(row("select contactId from BuyerFinancialInfo where contactId='" + id + "'"));
			Assert.Equal(0, showings());
		}

		[Fact]
		public void dbCleanUpRemovesEmailRowsWhoseMailIsGone()
		{
			ExternalData.getInstance().execute("insert into ContactEmails (EntryId, Subject) values ('CTORPHANMAIL', 'gone')");
			// The first cleanup removes at least this orphan row; it may remove more rows left by
			// other tests. A second run finds nothing and returns 0.
			Assert.True((int)AddIn.connect().execute("<cmd name=\"contactsDbCleanUp\"></cmd>") >= 1);
			Assert.Null(row("select EntryId from ContactEmails where EntryId='CTORPHANMAIL'"));
			Assert.Equal(0, AddIn.connect().execute("<cmd name=\"contactsDbCleanUp\"></cmd>"));
		}

		[Fact]
		public void cacheOfAGroupIsClearedWhenOneOfItsContactsChanges()
		{
			string id = contact("Buyer", "Cas", "Ctcached");
			SelroLia.Cache.ICache cache = SelroLia.Cache.CacheFactory.getInstance().getCache(SelroLia.Cache.CacheFactory.CacheName.ContactsView);
			// The ContactsView cache is keyed by group name. Saving a buyer clears only "Buyer
			// Group", so the "Agent Group" entry must survive.
			cache.addItem("Buyer Group", "rows");
			cache.addItem("Agent Group", "rows");
			AddIn.exec("submit", "type", "Contact", "RVCONTACTENTRYID", id, "RVCONTACTFIRSTNAME", "Cass", "RVCONTACTLASTNAME", "Ctcached");
			Assert.Null(cache.getItem("Buyer Group"));
			Assert.Equal("rows", cache.getItem("Agent Group"));
		}

		[Fact]
		public void mailGoesToTheContactsWithAnEmailAndNamesTheOthers()
		{
			string amy = contact("Buyer", "Amy", "Ctmailer", "RVCONTACTEMAIL1", "amy.ct@example.com");
			string bob = contact("Seller", "Bob", "Ctmailer", "RVCONTACTEMAIL1", "bob.ct@example.com");
			string none = contact("Buyer", "Nell", "Ctnomail");
			object sent;
			string shown = printed(() => arrayCmd("createMail", "emails", new[] { "buyerId_" + amy, "sellerId_" + bob, "buyerId_" + none }, "emailType", "normal"), out sent);
			// Only the two contacts with an e-mail address are mailed. Nell is named in a message
			// box; the dialog log is shared by the whole run, so the check uses Contains.
			Assert.Equal(2, sent);
			Assert.Contains("To: amy.ct@example.com; bob.ct@example.com", shown);
			Assert.Contains("Nell Ctnomail", AddIn.dialogs.ToString());
			shown = printed(() => arrayCmd("createMail", "emails", new[] { "buyerId_" + amy }, "emailType", "blind"), out sent);
			// A blind mail goes To the licence's address, and the contacts go in Bcc.
			Assert.Contains("To: " + Services.getInstance().getLicense().getProperty("email"), shown);
			Assert.Contains("Bcc: amy.ct@example.com", shown);

			shown = printed(() => AddIn.exec("sendVcard", "id", amy), out sent);
			// The vCard attachment is named after the contact's first and last name.
			Assert.Contains("Amy Ctmailer.vcf", shown);

			Outlook.MAPIFolder folder = Services.getInstance().getMapi().GetDefaultFolder(Outlook.OlDefaultFolders.olFolderDrafts);
			Outlook.MailItem mail = (Outlook.MailItem)folder.Items.Add("IPM.Note");
			mail.Subject = "Ctshown mail";
			mail.Save();
			Assert.Contains("Ctshown mail", printed(() => AddIn.exec("showItem", "entryId", mail.EntryID, "storeId", folder.StoreID), out sent));
		}

		[Fact]
		public void contactWithoutANameIsRefused()
		{
			// With the debug switch on, displayError throws, so a contact with neither name comes
			// back as an exception.
			Exception e = Assert.ThrowsAny<Exception>(() => AddIn.exec("submit", "type", "Contact", "RVCONTACTENTRYID", "new",
				"RVCONTACTFIRSTNAME", "", "RVCONTACTLASTNAME", ""));
			Assert.Contains("first or last name", e.Message);
		}
	}
}
