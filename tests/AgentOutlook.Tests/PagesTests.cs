/*
 * Builds a list of (page name, id, sub id) renders that covers every page the menus reach, then
 * renders each one through PagesFactory. Failures are collected rather than asserted one at a
 * time, so a single run reports every broken page. One contact of each of nine types is created
 * first, because most pages take a contact id and the buyer, seller, lessor and lessee pages reuse
 * those ids.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using SelroLia.Pages;
using Xunit;

namespace AgentOutlook.Tests
{
	public class PagesTests
	{
		/// <summary>
		/// Every page of PagesFactory, as getSortedDiv renders it (the licence is not valid), with the ids and sub areas
		/// its menus call it with: none throws, none lacks a template, a help page or a menu.
		/// </summary>
		[Fact]
		public void everyPageRendersFromItsTemplatesWithItsMenu()
		{
			// Connects first, as the other tests do; every render below uses
			// OutlookStandIn.Session.Application.
			AddIn.connect();
			var renders = new List<string[]>();
			// Adds one render per sub id, so an empty array would add nothing; pages without sub
			// areas pass { "" } to get exactly one render.
			Action<string, string, string[]> add = (page, id, subIds) => { foreach(string s in subIds) renders.Add(new[] { page, id, s }); };
			string[] areas = { "details:info", "details:financial", "details:search", "details:misc", "offers:list", "offers:new",
				"showings:list", "showings:new", "expenses:list", "expenses:new", "properties:list", "properties:new", "events", "emailLog" };
			var ids = new Dictionary<string, string>();
			foreach(string type in new[] { "Buyer", "Lessee", "Seller", "Lessor", "Agent", "Broker", "Assistant", "Attorney", "Personal" })
			{
				// The id the contact pages take is the RVCONTACTENTRYID property of the created
				// item; it is kept by type for the role pages further down.
				ids[type] = SelroLia.Test.Utils.createContact("Pages", type + "Pagestest", type).getProperty("RVCONTACTENTRYID");
				add("contactDetail", ids[type], areas);
				// The new-contact page is keyed by the contact type, not by an id.
				add("contactDetailNew", type, new[] { "" });
				add("contactSubInfoSingleArea", ids[type], new[] { type });
				add("eventsPage", ids[type], new[] { type });
				add("contactEmailLog", ids[type], new[] { type });
				add("contactPhoneList", ids[type], new[] { "" });
				add("contactEmailList", ids[type], new[] { "" });
			}
			foreach(string page in new[] { "buyerExpensePage", "buyerOffersPage", "buyerShowingsPage" })
				add(page, ids["Buyer"], new[] { "list", "new" });
			foreach(string page in new[] { "sellerExpensePage", "sellerPropertiesPage", "sellerOffersPage", "sellerShowingsPage" })
				add(page, ids["Seller"], new[] { "list", "new" });
			add("lessorPropertiesPage", ids["Lessor"], new[] { "list", "new" });
			add("lessorOffersPage", ids["Lessor"], new[] { "list", "new" });
			add("lesseeOffersPage", ids["Lessee"], new[] { "list", "new" });
			foreach(string list in new[] { "buyers", "sellers", "renters", "lessors", "agents", "others", "personal", "custom" })
				add("contacts", list, new[] { "" });
			add("options", "options", new[] { "" });
			add("options", "customFields", new[] { "" });
			add("tools", "rvToolsCA", new[] { "rvToolsMC", "rvToolsCC", "rvToolsSPC" });
			foreach(string tool in new[] { "rvToolsDL", "rvToolsPM", "rvToolsWL", "rvToolsAT", "rvToolsMI", "rvToolsRL" })
				add("tools", tool, new[] { "" });
			// Reads every public static field of HelpConstants as a help page id; a field that is
			// not a string would fail at the cast, outside the try below.
			foreach(FieldInfo help in typeof(SelroLia.Help.HelpConstants).GetFields())
				add("helpMain", (string)help.GetValue(null), new[] { "" });
			foreach(string page in new[] { "agenda", "links", "calGadget", "distributionListsPage", "licenseError", "license", "lastUpdatedContacts" })
				add(page, "", new[] { "" });

			var failures = new StringBuilder();
			foreach(string[] r in renders)
			{
				try
				{
					// Looks the page object up by name and renders it with the id, the sub id, an
					// empty sort column and ascending order.
					string html = PagesFactory.getInstance().getPage(r[0]).getPage(OutlookStandIn.Session.Application, r[1], r[2], "", true);
					// A page that renders but says "not found" (in any case) or shows the help
					// placeholder counts as a failure, just as a throw does.
					if(html.IndexOf("not found", StringComparison.OrdinalIgnoreCase) >= 0 || html.Contains("No help for this screen"))
						failures.AppendLine(r[0] + " " + r[1] + " " + r[2] + ": " + html);
				}
				catch(Exception e)
				{
					// Records the whole exception, stack included, and goes on to the next render.
					failures.AppendLine(r[0] + " " + r[1] + " " + r[2] + ": " + e);
				}
			}
			// One assertion at the end, with every failure as its message.
			Assert.True(failures.Length == 0, failures.ToString());
		}
	}
}
