/*
 * Drives the add-in only through the commands and pages the UI uses. page renders a page through
 * getSortedDiv, execArray sends an array parameter, and contact saves a contact the way the
 * contact page does. value reads the stored outcome straight from the store through ExternalData.
 * All tests share one store, so each uses names of its own, and the options test writes its values
 * back in finally.
 */
using System;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace AgentOutlook.Tests
{
	/// <summary>Tools, options, links, distribution lists, custom fields, help and log, as the folder home page drives them.</summary>
	public class ToolsTests
	{
		/// <summary>
		/// Parameters go as alternating name and value; the order is always ascending, and sortCol
		/// defaults to empty.
		/// </summary>
		static string page(string sortType, string id, string subId, string sortCol = "")
		{
			return AddIn.exec("getSortedDiv", "sortType", sortType, "id", id, "subId", subId, "sortCol", sortCol, "asc", true);
		}

		/// <summary>A command with one array parameter (deleteItems, createDLMail).</summary>
		static object execArray(string cmd, string type, string name, params string[] items)
		{
			// The type parameter is left out when null, as createDLMail has none. The items are
			// joined with commas and URL-encoded into a single value, so ("a", "") becomes "a,"
			// and then "a%2C".
			return AddIn.connect().execute("<cmd name=\"" + cmd + "\">" + (type == null ? "" : "<param type=\"string\" name=\"type\" value=\""
				+ type + "\"/>") + "<param type=\"array\" name=\"" + name + "\" value=\"" + HttpUtility.UrlEncode(string.Join(",", items)) + "\"/></cmd>");
		}

		static string value(string sql)
		{
			DataTable t = SelroLia.ExternalData.getInstance().query(sql).Tables[0];
			// Gives null when the query returns no rows, so tests can assert that a row is gone;
			// otherwise it gives the first cell as text.
			return t.Rows.Count == 0 ? null : t.Rows[0][0].ToString();
		}

		/// <summary>A new contact saved as the contact page does it; then its page is shown again (as after a save).</summary>
		static string contact(string type, params string[] props)
		{
			// The submit below sends "new" as the id, so the id the contact gets is read from the
			// RVCONTACTENTRYID input of the new-contact page.
			string id = Regex.Match(page("contactDetailNew", type, ""), "id=RVCONTACTENTRYID value=\"([^\"]*)\"").Groups[1].Value;
			// Four fixed entries, then the property pairs; six props give ten arguments.
			object[] args = new object[props.Length + 4];
			args[0] = "type"; args[1] = "Contact"; args[2] = "RVCONTACTENTRYID"; args[3] = "new";
			props.CopyTo(args, 4);
			AddIn.exec("submit", args);
			// The rendered page is discarded; only the render after the save is wanted.
			page("contactDetail", id, "details:info");
			return id;
		}

		static string distributionList(string name, string type, string status, string filter, string param)
		{
			AddIn.exec("submit", "type", "DistributionList", "RVDLId", "new", "RVDLName", name, "RVDLContactType", type,
				"RVDLContactStatus", status, "RVDLFilter", filter, "RVDLFilterParam", param);
			// The largest id with that name, so a name saved more than once still gives a single
			// value.
			return value("select max(RVDLId) from DistributionLists where RVDLName='" + name + "'");
		}

		[Fact]
		public void optionsSubmittedAreReadBackAfterReopening()
		{
			try
			{
				AddIn.exec("submit", "type", "Options", "jumboAlertAmt", "417,017", "rvStartPage", "tools");
				AddIn.exec("setInboxStatus", "mode", "false");
				// Closing the store and initialising Options again makes the reads below come from
				// what was saved, not from memory.
				SelroLia.ExternalData.getInstance().close();
				SelroLia.Options.getInstance().initialize();
				Assert.Equal("417,017", SelroLia.Options.getInstance().getOption("jumboAlertAmt"));
				Assert.Equal("tools", SelroLia.Options.getInstance().getOption("rvStartPage"));
				Assert.False((bool)SelroLia.Options.getInstance().getOption("showInbox"));
				string options = page("options", "options", "");
				Assert.Contains("value=\"417,017\"", options);
				Assert.Contains("<option value=\"tools\" selected>", options);
				// With showInbox false, the inbox area renders empty.
				Assert.Contains("<div id=inboxArea></div>", options);
			}
			finally
			{
				// Writes back the values the other tests expect, such as the 322,700 jumbo amount
				// the tools tab checks.
				AddIn.exec("submit", "type", "Options", "jumboAlertAmt", "322,700", "rvStartPage", "agenda");
				AddIn.exec("setInboxStatus", "mode", "true");
			}
		}

		[Fact]
		public void linkIsAddedEditedAndDeleted()
		{
			string added = page("tools", "rvToolsWL", "new");
			// The new link's number is read from its name input, which still holds "New Link"; the
			// field names of the submit carry it as a suffix.
			string id = Regex.Match(added, "RVLinkName_(\\d+)\" class=\"content\" size=\"29\" maxlength=\"50\" value=\"New Link\"").Groups[1].Value;
			AddIn.exec("submit", "type", "Links", "RVLinkName_" + id, "Toolsby Maps", "RVLinkUrl_" + id, "maps.toolsby.example");
			string links = page("links", "", "");
			Assert.Contains("id=\"RVLinkName_" + id + "\" class=\"content\" size=\"29\" maxlength=\"50\" value=\"Toolsby Maps\"", links);
			Assert.Contains("value=\"http://maps.toolsby.example\"", links);
			// deleteItems is expected to return 1 for the one row, which is named link_ plus the
			// id.
			Assert.Equal(1, execArray("deleteItems", "rvToolsWL", "items", "link_" + id));
			Assert.DoesNotContain("Toolsby Maps", page("links", "", ""));
		}

		[Fact]
		public void distributionListIsSavedCountedMailedEditedAndDeleted()
		{
			contact("Buyer", "RVCONTACTFIRSTNAME", "Dora", "RVCONTACTLASTNAME", "Toolsby", "RVCONTACTEMAIL1", "dora@toolsby.example",
				"RVCONTACTEMAILTYPE", "RVCONTACTEMAIL1", "RVBUYERSTATUS", "Active", "RVCONTACTCITY", "Toolsville");
			contact("Buyer", "RVCONTACTFIRSTNAME", "Dirk", "RVCONTACTLASTNAME", "Toolsby", "RVBUYERSTATUS", "Closed", "RVCONTACTCITY", "Toolsville");
			// Selecting all five statuses is stored as "All", as the next line checks.
			string id = distributionList("Toolsville buyers", "Buyer", "Prospect|Active|In Contract|Closed|Inactive", "City", "Toolsville");
			Assert.Equal("All", value("select RVDLContactStatus from DistributionLists where RVDLId=" + id));
			Assert.Contains("Toolsville buyers</a>", page("tools", "rvToolsDL", ""));
			// The count is of matching contacts, not of addresses: Dirk has no email and is still
			// counted, which gives (2).
			Assert.Equal("(2)", AddIn.exec("getEmailAddressCount", "id", id));
			string detail = page("tools", "rvToolsDL", "send_" + id);
			Assert.Contains("Recipients: 2", detail);
			Assert.Contains("Dora Toolsby</a> dora@toolsby.example", detail);
			Assert.Contains("Dirk Toolsby</a> <b>No Email on file!</b>", detail);
			// One address and an empty entry, and 1 comes back.
			Assert.Equal(1, execArray("createDLMail", null, "emails", "dora@toolsby.example", ""));

			// Only the name and the status are sent; the contact type stays Buyer. Narrowing the
			// status to Active leaves only Dora, which gives (1).
			AddIn.exec("submit", "type", "DistributionList", "RVDLId", id, "RVDLName", "Toolsville active", "RVDLContactStatus", "Active");
			Assert.Contains("value=\"Toolsville active\"", page("tools", "rvToolsDL", "edit_" + id));
			Assert.Equal("(1)", AddIn.exec("getEmailAddressCount", "id", id));
			// Distribution list rows are named dlrow_ plus the id.
			Assert.Equal(1, execArray("deleteItems", "rvToolsDL", "items", "dlrow_" + id));
			Assert.DoesNotContain("Toolsville active", page("tools", "rvToolsDL", ""));
		}

		[Fact]
		public void distributionListCriteriaOfEveryKindPickTheirContacts()
		{
			// The agent's id becomes the parameter of the Listing Agent and Selling Agent criteria
			// below.
			string agent = contact("Agent", "RVCONTACTFIRSTNAME", "Ada", "RVCONTACTLASTNAME", "Toolsagent", "RVAgentOffice", "Toolsby Realty");
			string buyer = contact("Buyer", "RVCONTACTFIRSTNAME", "Bo", "RVCONTACTLASTNAME", "Toolsbuyer", "RVBUYERSTATUS", "Active",
				"RVCONTACTCITY", "Toolton", "RVCONTACTSTATE", "WY", "RVCONTACTZIP", "99123", "RVBUYERREFERRED", "Toolsreferrer",
				"RVSCNEIGHBORHOODS", "Toolshire Park", "RVSCTYPEOFHOME", "Toolhouse");
			// Renders the buyers list between the saves; its output is not checked.
			page("contacts", "buyers", "");
			contact("Buyer and Seller", "RVCONTACTFIRSTNAME", "Bea", "RVCONTACTLASTNAME", "Toolsboth", "RVCONTACTCITY", "Toolton");
			contact("Lessee", "RVCONTACTFIRSTNAME", "Les", "RVCONTACTLASTNAME", "Toolslessee");
			// The offer names the agent as the listing agent of Bo's offer, so Listing Agent finds
			// one buyer and Selling Agent finds none.
			AddIn.exec("submit", "type", "BuyerOffer", "RVCONTACTENTRYID", buyer, "RVBOfferId", "new", "RVBOfferListingAgentId", agent,
				"RVBOfferAddress", "9 Toolshire Park");
			// Each row holds the contact type, status, filter, parameter and expected count.
			// "Toolshire" is expected to find the contact whose neighbourhood is "Toolshire Park",
			// and "Toolhouse|Toolshed" to find the one whose type of home is Toolhouse. Created
			// Before 1/1/2000 finds nobody, since every contact was just made.
			string[][] lists = {
				new[] { "Buyer", "Active", "City", "Toolton", "(1)" },
				new[] { "Buyer", "Closed", "City", "Toolton", "(0)" },
				new[] { "Buyer and Seller", "Active", "City", "Toolton", "(1)" },
				new[] { "Buyer", "None", "Zip", "99123", "(1)" },
				new[] { "Buyer", "None", "Referred By", "Toolsreferrer", "(1)" },
				new[] { "Agent", "None", "Agent Office", "Toolsby Realty", "(1)" },
				new[] { "Buyer", "None", "Neighborhood", "Toolshire", "(1)" },
				new[] { "Buyer", "None", "Type of Home", "Toolhouse|Toolshed", "(1)" },
				new[] { "Buyer", "None", "Listing Agent", agent, "(1)" },
				new[] { "Buyer", "None", "Selling Agent", agent, "(0)" },
				new[] { "Buyer", "None", "Created Before", "1/1/2000", "(0)" } };
			foreach(string[] l in lists)
			{
				// Names such as "Tools City Active" keep the lists apart.
				string id = distributionList("Tools " + l[2] + " " + l[1], l[0], l[1], l[2], l[3]);
				// The filter and status are put on both sides, so a failing row names itself in
				// the assertion message.
				Assert.Equal(l[2] + " " + l[1] + " " + l[4], l[2] + " " + l[1] + " " + AddIn.exec("getEmailAddressCount", "id", id));
			}
			Assert.Contains("Les Toolslessee</a>", page("tools", "rvToolsDL", "send_" + distributionList("Tools lessees", "Lessee", "None", "None", "")));
			// The date entered as 1/1/2000 is stored as 01/01/2000.
			Assert.Equal("01/01/2000", value("select RVDLFilterParam from DistributionLists where RVDLName='Tools Created Before None'"));

			// A date that cannot be read is refused with an exception, and the next line checks
			// that nothing was stored.
			Assert.Contains("Date is invalid", Assert.Throws<SelroLia.Exceptions.BaseException>(() => AddIn.exec("submit", "type", "DistributionList",
				"RVDLId", "new", "RVDLName", "Tools bad date", "RVDLContactType", "Buyer", "RVDLFilter", "Created After", "RVDLFilterParam", "soon")).Message);
			Assert.Null(value("select RVDLId from DistributionLists where RVDLName='Tools bad date'"));
			Assert.Contains("must have a name", Assert.Throws<SelroLia.Exceptions.BaseException>(() => AddIn.exec("submit", "type",
				"DistributionList", "RVDLId", "new", "RVDLName", "", "RVDLContactType", "Buyer")).Message);
		}

		[Fact]
		public void distributionListParamFilterAndStatusAreasFollowTheChoices()
		{
			// The parameter area depends on the filter: State gives a select with the current
			// value chosen, City a disabled input, and Listing Agent a select of agents. The
			// filter and status lists depend on the contact type.
			Assert.Contains("<option value=\"WY\" selected>WY</option>", AddIn.exec("getDLParamArea", "param", "State", "curVal", "WY"));
			Assert.Contains("value=\"Toolton\" disabled", AddIn.exec("getDLParamArea", "param", "City", "curVal", "Toolton"));
			Assert.StartsWith("<select id=\"RVDLFilterParam\"><option", AddIn.exec("getDLParamArea", "param", "Listing Agent", "curVal", ""));
			Assert.Contains("Agent Office", AddIn.exec("getDLFilterList", "param", "Agent"));
			Assert.Contains("Listing Agent", AddIn.exec("getDLFilterList", "param", "Buyer"));
			Assert.Contains("<option value=\"Hold\">", AddIn.exec("getDLStatusList", "param", "Seller"));
			Assert.DoesNotContain("Hold", AddIn.exec("getDLStatusList", "param", "Agent"));
		}

		[Fact]
		public void customFieldsOfEveryTypeAreDefinedFilledAndShownOnAContact()
		{
			// Each row holds the field type, name, values or default, the value entered and the
			// HTML expected on the contact page.
			string[][] fields = {
				new[] { "Text Field", "Toolsnick", "a default", "Toolsy", "value=\"Toolsy\"" },
				new[] { "Text Box", "Toolsnotes<2>", "", "line one", "rows=2>line one</textarea>" },
				new[] { "Date", "Toolsmet", "", "3/4/2024", "value=\"3/4/2024\"" },
				new[] { "Date & Time", "Toolscalled", "", "3/4/2024 10:30 AM", "value=\"3/4/2024 10:30 AM\"" },
				new[] { "Time", "Toolstime", "now", "11:00 AM", "value=\"11:00 AM\"><select" },
				new[] { "Currency", "Toolsbudget", "1000", "250000", "value=\"$250,000.00\"" },
				new[] { "Check Box", "Toolsvip", "", "true", "\" checked><label" },
				new[] { "Drop Down List", "Toolscolor", "Red,<Green>,Blue", "Blue", "<option value=\"Blue\" selected>" },
				new[] { "Multiple List", "Toolstags", "A,<B>,C", "A|C", "<option value=\"C\" selected>" },
				new[] { "Read Only", "Toolspolicy", "Read me", "", "readonly>Read me</textarea>" } };
			string[] ids = new string[fields.Length];
			for(int i = 0; i < fields.Length; i++)
			{
				// Each field's id comes from the "new" custom field page for the Personal Group
				// area and the details:info sub area.
				string id = ids[i] = Regex.Match(page("options", "customFields", "new,Personal Group,details:info"), "id=cf_(\\d+) ").Groups[1].Value;
				// The order is i + 1, so the fields keep the order of the table.
				AddIn.exec("submit", "type", "CustomFieldsList", "rvCustomArea_" + id, "Personal Group", "rvCustomSubArea_" + id, "details:info",
					"rvCustomType_" + id, fields[i][0], "rvCustomName_" + id, fields[i][1], "rvCustomValues_" + id, fields[i][2],
					"rvCustomOrder_" + id, (i + 1).ToString(), "rvCustomEnabled_" + id, "true");
			}
			Assert.Contains("value=\"Toolspolicy\"", page("options", "customFields", ""));
			string person = contact("Personal", "RVCONTACTFIRSTNAME", "Cy", "RVCONTACTLASTNAME", "Toolsfield");
			// Before any values are entered, a new contact already shows the text field's default.
			Assert.Contains("id=\"rvCustomEntryId_" + ids[0] + "\" value=\"a default\"", page("contactDetail", person, "details:info"));
			object[] values = { "type", "ContactCustomFields" };
			// Stops before the last field (Read Only), which gets no value. The array grows by two
			// per field, from 2 to 20 entries.
			for(int i = 0; i < fields.Length - 1; i++)
			{
				Array.Resize(ref values, values.Length + 2);
				values[values.Length - 2] = "rvCustomEntryId_" + ids[i];
				values[values.Length - 1] = fields[i][3];
			}
			AddIn.exec("submit", values);
			string shown = page("contactDetail", person, "details:info");
			for(int i = 0; i < fields.Length; i++)
			{
				// Only the part of the name before '<' is looked for, so "Toolsnotes<2>" is
				// checked as "Toolsnotes".
				Assert.Contains(">" + fields[i][1].Split('<')[0], shown);
				Assert.Contains(fields[i][4], shown);
			}
			// A value with quotes and apostrophes must come back unchanged from the store, and a
			// currency value may be entered already formatted.
			AddIn.exec("submit", "type", "ContactCustomFields", "rvCustomEntryId_" + ids[0], "6'2\" O'Toolsy", "rvCustomEntryId_" + ids[5], "$300,000.00");
			Assert.Contains("value=\"$300,000.00\"", page("contactDetail", person, "details:info"));
			Assert.Equal("6'2\" O'Toolsy", value("select rvCustomFieldValue from CustomFieldsValues where rvCustomFieldId=" + ids[0]
				+ " and rvCustomContactId='" + person + "'"));

			Assert.Equal(ids.Length, execArray("deleteItems", "customFields", "items", Array.ConvertAll(ids, id => "del_" + id)));
			Assert.DoesNotContain("Toolsnick", page("contactDetail", person, "details:info"));
			Assert.Null(value("select rvCustomFieldValue from CustomFieldsValues where rvCustomContactId='" + person + "'"));
		}

		[Fact]
		public void toolsHelpAndLicencePagesShowEveryTab()
		{
			// Each row holds the tab, the sub tab and a fragment that tab must contain.
			string[][] tabs = { new[] { "rvToolsDL", "", "id=dlList" }, new[] { "rvToolsCA", "", "id=mcJumbo>322,700<" },
				new[] { "rvToolsCA", "rvToolsCC", "id=commCalc" }, new[] { "rvToolsCA", "rvToolsSPC", "id=sellerProfitCalc" },
				new[] { "rvToolsPM", "", "<option value=\"IL\" selected>" }, new[] { "rvToolsWL", "", "id=links" },
				new[] { "rvToolsAT", "", "id=advancedTools" }, new[] { "rvToolsMI", "", "id=myInfo" },
				new[] { "rvToolsRL", "", "Test Agent</td>" } };
			foreach(string[] t in tabs)
			{
				string html = page("tools", t[0], t[1]);
				Assert.Contains(t[2], html);
				// No tab may leave a !rv…! placeholder unreplaced or show ERROR, in any case.
				Assert.DoesNotMatch("(?i)!rv\\w+!|ERROR", html);
			}
			Assert.Contains("Test Agent</td>", page("tools", "", ""));
			Assert.Contains("<h2>Distribution Lists</h2>", page("helpMain", "tools", "rvToolsDL"));
			Assert.Contains("<option value=\"customFields\" style=\"color:black\">", page("helpMain", "options", ""));
			Assert.Contains("No help for this screen", page("helpMain", "contacts", "noSuchArea"));
			Assert.Contains("<select id=\"helpSubTopic\" name=\"helpSubTopic\"></select>", page("helpMain", "", ""));
			Assert.Contains("Max Number of Contacts</td><td class=\"content\">200", page("license", "", ""));
			// With the licence not valid, asking for the tools page leads to the licence error
			// page instead.
			Assert.Contains("id=licenseError", AddIn.exec("getNextPage", "action", "", "defPageId", "tools", "defId", "", "defSubId", ""));
		}

		[Fact]
		public void logWritesEachCategoryToItsFile()
		{
			// Category 0 goes to obrorex.log and category 3 to usage.log, as the asserts below
			// check.
			AddIn.exec("log", "cat", 0, "priority", 3, "msg", "toolsGeneralNote");
			AddIn.exec("log", "cat", 3, "priority", 3, "msg", "toolsUsageNote");
			string general = File.ReadAllText(AddIn.installRoot() + "obrorex.log");
			// The message ends its line after a colon, with an optional \r for Windows line ends.
			Assert.Matches("(?m):toolsGeneralNote\r?$", general);
			Assert.DoesNotMatch("(?m):toolsUsageNote\r?$", general);
			Assert.Matches("(?m):toolsUsageNote\r?$", File.ReadAllText(AddIn.installRoot() + "usage.log"));
		}

		[Fact]
		public void printScreenStripsScriptsAndPointsImagesAtTheResources()
		{
			// Writes the page to print.html in the install root and returns that path.
			string path = AddIn.connect().getPrintScreen("<div><a href=\"vbscript:void\" onclick=\"vbscript:sortList\">Toolsby</a><img src=desc.gif></div>");
			Assert.Equal(AddIn.installRoot() + "print.html", path);
			string html = File.ReadAllText(path);
			Assert.DoesNotContain("vbscript", html);
			Assert.Contains(">Toolsby</a><img src=res://" + AddIn.installRoot() + "ObrorexRes.dll/desc.gif>", html);
			Assert.Contains("<body onload=\"javascript:print();\">", html);
		}
	}
}
