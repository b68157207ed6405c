using System;
using System.Text;
using Outlook = Microsoft.Office.Interop.Outlook;
using SelroLia.Menus;
using SelroLia.Exceptions;
using SelroLia.Contacts;
using SelroLia.Lists;
using SelroLia.License;

namespace SelroLia.Pages
{
	/// <summary>
	/// Renders the contacts page for one area (buyers, sellers, renters, lessors, agents, others,
	/// personal or custom), with that area's filter, sort and rolodex controls.
	/// </summary>
	public class ContactsMain : BasePage
	{
		private string _selectedArea;

		public ContactsMain()
		{
		}

		/// <summary>
		/// A non-empty id wins; otherwise the area stored by the last getPage call is used;
		/// otherwise "" is returned.
		/// </summary>
		public override string getPageArea(String id, String subId)
		{
			//This function figures out what area of pages are we going to be displaying
			string displayArea = "";
			Services services = Services.getInstance();

			if((id != null) && (!id.Equals("")))
			{
				displayArea = id;
			}
			else if(services.getData("contacts") != null)
			{
				displayArea = services.getData("contacts").ToString();
			}

			return displayArea;
		}

		public override string getPage(Outlook.Application outlook, string id, string subId)
		{
			StringBuilder buffer = new StringBuilder(4096);
			ListFactory factory = ListFactory.getInstance();
			string displayArea = "";
			int i;
			ContactList contactList;

			buffer.Append(Services.getInstance().getHtmlPage("pageTop.htm"));

			Services services = Services.getInstance();
			Options options = Options.getInstance();

			// Lights the contacts tab by swapping its image; this only works once pageTop.htm is
			// in the buffer.
			buffer.Replace("nav_contacts_off.gif", "nav_contacts_on.gif");

			displayArea = getPageArea(id, subId);
			
			// If the sub id is is know provide it.  This allows quick selects that end up in a list to still
			//	know hwas selected.  This information is used by the windows widgets to display the correct info.
			if((subId != null) && (!subId.Equals("")) && (!displayArea.Equals("")))
			{
				// The menu receives "area:subId", e.g. "buyers:5", so a quick select still shows
				// as picked; the suffix is stripped again after the menu is built.
				displayArea += ":" + subId;
			}
			
			//When this page is first accessed there will be no menu area picked, so
			//	start with the first checked area in the menu by default
			if (displayArea.Equals(""))
			{
				string[] menuInitValues;	// menucode:default|...

				// Entries look like "code:flag"; the first one ending in ":1" loses those two
				// characters, e.g. "sellers:1" gives "sellers". If none ends in ":1" the area
				// stays "", no case below matches and the rolodex is empty.
				menuInitValues = options.getOption("contactsMenuChoices").ToString().Split('|');

				if(menuInitValues.Length > 0)
				{
					for (i = 0; i < menuInitValues.Length; i++)
					{
						if (menuInitValues[i].EndsWith(":1"))
						{
							displayArea = menuInitValues[i].Substring(0, menuInitValues[i].Length - 2);
							break;
						}
					}
				}
			}

			contactList = new ContactList();
			_selectedArea = displayArea;
			
			// The menu must get the area before the ":subId" suffix is cut off below.
			buffer.Append(MenuFactory.getInstance().getMenu(MenuConstants.MenuTypes.ContactsMainMenu, displayArea));
			displayArea = displayArea.Split(':')[0];
			// This is the value without subId that getRolodexNav writes into the hidden
			// rolodexContactType field.
			_selectedArea = displayArea;
			buffer.Append("<div id=\"mainBody\">");

			string[] filter = null;
			string[] sort = null;

			switch(displayArea)
			{
				case "buyers":
					//Load the buyers filter and sort key based on what's in the menu
					filter = options.getOption("buyerFilter").ToString().Split(new char[] {'|'}, 2);
					sort = options.getOption("buyerSort").ToString().Split(new char[] {'|'}, 2);

					buffer.Append(services.getHtmlPage("buyersArea.htm"));
					// The ascending flag is true when the sort option has no '|' part or its
					// second part is exactly "true"; "True" or "false" give false.
					buffer.Replace("<!--INSERT_BUYERS_INFO-->", contactList.getBuyersList(sort[0], sort.Length == 1 || sort[1] == "true", filter[0], filter.Length == 1 ? "" : filter[1]));

					//Load the lists with the current values
					buffer.Replace("<!--BUYERS_FILTER_TYPE-->", factory.getList(ListConstants.ListTypes.BuyersFilterList, filter[0]));
					// The same filter value preselects the status list, the agent list and the
					// search box.
					buffer.Replace("<!--BUYERS_FILTER_STATUS-->", factory.getList(ListConstants.ListTypes.BuyersFilterStatusList, (filter.Length == 1 ? "" : filter[1])));
					buffer.Replace("<!--BUYERS_AGENTS_LIST-->", factory.getList(ListConstants.ListTypes.AgentList, (filter.Length == 1 ? "" : filter[1])));
					buffer.Replace("<!--BUYER_SEARCH_TEXTVALUE-->", (filter.Length == 1 ? "" : filter[1]));
					break;

				case "sellers":
					//Load the sellers filter and sort key based on what's in the menu
					filter = options.getOption("sellerFilter").ToString().Split(new char[] {'|'}, 2);
					sort = options.getOption("sellerSort").ToString().Split(new char[] {'|'}, 2);

					buffer.Append(services.getHtmlPage("sellersArea.htm"));
					buffer.Replace("<!--INSERT_SELLERS_INFO-->", contactList.getSellersList(sort[0], sort.Length == 1 || sort[1] == "true", filter[0], filter.Length == 1 ? "" : filter[1]));

					//Load the lists with the current values
					buffer.Replace("<!--SELLERS_FILTER_TYPE-->", factory.getList(ListConstants.ListTypes.SellersFilterList, filter[0]));
					buffer.Replace("<!--SELLERS_FILTER_STATUS-->", factory.getList(ListConstants.ListTypes.SellersFilterStatusList, (filter.Length == 1 ? "" : filter[1])));
					buffer.Replace("<!--SELLERS_AGENTS_LIST-->", factory.getList(ListConstants.ListTypes.AgentList, (filter.Length == 1 ? "" : filter[1])));
					buffer.Replace("<!--SELLER_SEARCH_TEXTVALUE-->", (filter.Length == 1 ? "" : filter[1]));
					break;

				case "renters":
					//Load the renters filter and sort key based on what's in the menu
					filter = options.getOption("renterFilter").ToString().Split(new char[] {'|'}, 2);
					sort = options.getOption("renterSort").ToString().Split(new char[] {'|'}, 2);

					buffer.Append(services.getHtmlPage("rentersArea.htm"));
					buffer.Replace("<!--INSERT_RENTERS_INFO-->", contactList.getRentersList(sort[0], sort.Length == 1 || sort[1] == "true", filter[0], filter.Length == 1 ? "" : filter[1]));

					//Load the lists with the current values
					buffer.Replace("<!--RENTERS_FILTER_TYPE-->", factory.getList(ListConstants.ListTypes.RentersFilterList, filter[0]));
					buffer.Replace("<!--RENTERS_FILTER_STATUS-->", factory.getList(ListConstants.ListTypes.RentersFilterStatusList, (filter.Length == 1 ? "" : filter[1])));
					buffer.Replace("<!--RENTERS_AGENTS_LIST-->", factory.getList(ListConstants.ListTypes.AgentList, (filter.Length == 1 ? "" : filter[1])));
					buffer.Replace("<!--RENTER_SEARCH_TEXTVALUE-->", (filter.Length == 1 ? "" : filter[1]));
					break;

				case "lessors":
					//Load the lessors filter and sort key based on what's in the menu
					filter = options.getOption("lessorFilter").ToString().Split(new char[] {'|'}, 2);
					sort = options.getOption("lessorSort").ToString().Split(new char[] {'|'}, 2);

					buffer.Append(services.getHtmlPage("lessorsArea.htm"));
					buffer.Replace("<!--INSERT_LESSORS_INFO-->", contactList.getLessorsList(sort[0], sort.Length == 1 || sort[1] == "true", filter[0], filter.Length == 1 ? "" : filter[1]));

					//Load the lists with the current values
					buffer.Replace("<!--LESSORS_FILTER_TYPE-->", factory.getList(ListConstants.ListTypes.LessorsFilterList, filter[0]));
					buffer.Replace("<!--LESSORS_FILTER_STATUS-->", factory.getList(ListConstants.ListTypes.LessorsFilterStatusList, (filter.Length == 1 ? "" : filter[1])));
					buffer.Replace("<!--LESSORS_AGENTS_LIST-->", factory.getList(ListConstants.ListTypes.AgentList, (filter.Length == 1 ? "" : filter[1])));
					buffer.Replace("<!--LESSOR_SEARCH_TEXTVALUE-->", (filter.Length == 1 ? "" : filter[1]));
					break;

				case "agents":
					//Load the agents filter and sort key based on what's in the menu
					filter = options.getOption("agentFilter").ToString().Split(new char[] {'|'}, 2);
					sort = options.getOption("agentSort").ToString().Split(new char[] {'|'}, 2);

					buffer.Append(services.getHtmlPage("agentsArea.htm"));
					buffer.Replace("<!--INSERT_AGENTS_INFO-->", contactList.getAgentsList(sort[0], sort.Length == 1 || sort[1] == "true", filter[0], filter.Length == 1 ? "" : filter[1]));
					
					//Load the lists with the current values
					buffer.Replace("<!--AGENTS_FILTER_TYPE-->", factory.getList(ListConstants.ListTypes.AgentsFilterList, filter[0]));
					buffer.Replace("<!--AGENTS_FILTER_STATUS-->", factory.getList(ListConstants.ListTypes.AgentsFilterTypeList, (filter.Length == 1 ? "" : filter[1])));
					buffer.Replace("<!--AGENT_SEARCH_TEXTVALUE-->", (filter.Length == 1 ? "" : filter[1]));
					break;

				case "others":
					//Load the others filter and sort key based on what's in the menu
					filter = options.getOption("otherFilter").ToString().Split(new char[] {'|'}, 2);
					sort = options.getOption("otherSort").ToString().Split(new char[] {'|'}, 2);

					buffer.Append(services.getHtmlPage("othersArea.htm"));
					// getValue only handles rvShowInbox, so this token is filled in here rather
					// than through replaceValues.
					buffer.Replace("!RVCONTACTTYPELIST!", ListFactory.getInstance().getList(ListConstants.ListTypes.OtherTypesList, (filter.Length == 1 ? "" : filter[1])));
					buffer.Replace("<!--INSERT_OTHERS_INFO-->", contactList.getOthersList(sort[0], sort.Length == 1 || sort[1] == "true", filter[0], filter.Length == 1 ? "" : filter[1]));

					//Load the lists with the current values
					buffer.Replace("<!--OTHERS_FILTER_LIST-->", factory.getList(ListConstants.ListTypes.OthersFilterList, filter[0]));
					buffer.Replace("<!--OTHER_SEARCH_TEXTVALUE-->", (filter.Length == 1 ? "" : filter[1]));
					break;

				case "personal":
					//Load the personal filter and sort key based on what's in the menu
					filter = options.getOption("personalFilter").ToString().Split(new char[] {'|'}, 2);
					sort = options.getOption("personalSort").ToString().Split(new char[] {'|'}, 2);

					buffer.Append(services.getHtmlPage("personalArea.htm"));
					buffer.Replace("!RVCONTACTTYPELIST!", ListFactory.getInstance().getList(ListConstants.ListTypes.OtherTypesList, (filter.Length == 1 ? "" : filter[1])));
					buffer.Replace("<!--INSERT_PERSONAL_INFO-->", contactList.getPersonalList(sort[0], sort.Length == 1 || sort[1] == "true", filter[0], filter.Length == 1 ? "" : filter[1]));

					//Load the lists with the current values
					buffer.Replace("<!--PERSONAL_FILTER_LIST-->", factory.getList(ListConstants.ListTypes.PersonalFilterList, filter[0]));
					buffer.Replace("<!--PERSONAL_SEARCH_TEXTVALUE-->", (filter.Length == 1 ? "" : filter[1]));

					break;

				case "custom":
					//Load the custom filter and sort key based on what's in the menu
					filter = options.getOption("customFilter").ToString().Split(new char[] {'|'}, 2);
					sort = options.getOption("customSort").ToString().Split(new char[] {'|'}, 2);

					buffer.Append(services.getHtmlPage("customArea.htm"));
					buffer.Replace("!RVCONTACTTYPELIST!", ListFactory.getInstance().getList(ListConstants.ListTypes.ContactTypeList, (filter.Length == 1 ? "" : filter[1])));
					buffer.Replace("<!--INSERT_CUSTOM_INFO-->", contactList.getCustomList(sort[0], sort.Length == 1 || sort[1] == "true", filter[0], filter.Length == 1 ? "" : filter[1]));

					//Load the lists with the current values
					buffer.Replace("<!--CUSTOM_FILTER_LIST-->", factory.getList(ListConstants.ListTypes.CustomFilterList, filter[0]));
					buffer.Replace("<!--CUSTOM_SEARCH_TEXTVALUE-->", (filter.Length == 1 ? "" : filter[1]));

					break;
			}

			//Check to see if we're at our limit of contacts that can display
			if (contactList.getNumContacts() > services.getMaxDisplayedContacts())
			{
				//If so show a message box
				LicenseException le = new LicenseException("You have reached the maximum number of contacts allowed to be displayed by your AgentOutlook license, " + services.getMaxDisplayedContacts() + ".  Not all of your contacts will be displayed.\nYou can remove this restriction by buying a full copy of Obrorex from http://www.vendor.example");
				le.displayError();
			}
			else if (contactList.getTotalNumberOfContacts() > services.getMaxAllowedContacts())
			{
				LicenseException le = new LicenseException("You have reached the maximum number of contacts allowed by your AgentOutlook license, " + services.getMaxAllowedContacts() + ".\nYou can remove this restriction by buying a full copy of Obrorex from http://www.vendor.example");
				le.displayError();
			}

			// Uses the area without subId; an unknown or empty area yields "".
			buffer.Replace("<!--ROLODEX_NAV-->", getRolodexNav(displayArea));

			// Finally add the sorting cookie and we're done
			buffer.Append("<img src=\"onepixel.gif\" width=1 height=1 onload=\"vbscript:setSortVars '");
			buffer.Append(displayArea);
			buffer.Append("','");
			
			switch(displayArea)
			{
				case "buyers":
					buffer.Append(options.getOption("buyerSort").ToString());
					break;
				case "sellers":
					buffer.Append(options.getOption("sellerSort").ToString());
					break;
				case "renters":
					buffer.Append(options.getOption("renterSort").ToString());
					break;
				case "lessors":
					buffer.Append(options.getOption("lessorSort").ToString());
					break;
				case "agents":
					buffer.Append(options.getOption("agentSort").ToString());
					break;
				case "others":
					buffer.Append(options.getOption("otherSort").ToString());
					break;
				case "personal":
					buffer.Append(options.getOption("personalSort").ToString());
					break;
				case "custom":
					buffer.Append(options.getOption("customSort").ToString());
					break;
			}

			buffer.Append("'\">");

			// replaceValues resolves !rvShowInbox! through getValue.
			buffer.Append("</div>!rvShowInbox!");
			buffer.Append(Services.getInstance().getHtmlPage("pageBottom.htm"));

			// Stores the area without subId, so a later call with an empty id returns to this
			// area.
			services.setData("contacts", displayArea);
			return replaceValues(buffer.ToString());
		}

		protected override string getValue(string exp)
		{
			string retval = "";
			Services services = Services.getInstance();

			switch( exp )
			{
				case "rvShowInbox":
					// The showInbox option must hold a bool, or the cast throws.
					if((bool)Options.getInstance().getOption("showInbox"))
					{
						retval = services.getHtmlPage("showInbox.htm");
					}
					else
					{
						retval = services.getHtmlPage("hideInbox.htm");
					}
					break;
			}

			return retval;
		}

		/// <summary>
		/// Returns the A–Z strip only for known areas. It reads _selectedArea, so that field must
		/// be set before this call.
		/// </summary>
		private string getRolodexNav(string menuArea)
		{
			string retval = "";

			switch(menuArea)
			{
				case "buyers":
				case "sellers":
				case "renters":
				case "lessors":
				case "agents":
				case "others":
				case "personal":
				case "custom":
					retval = "<table cellspacing=1 cellpadding=1 border=0><tr><td id=rolodex class=rolodex nowrap><em>123</em><em>a</em><em>b</em><em>c</em><em>d</em><em>e</em><em>f</em><em>g</em><em>h</em><em>i</em><em>j</em><em>k</em><em>l</em><em>m</em><em>n</em><em>o</em><em>p</em><em>q</em><em>r</em><em>s</em><em>t</em><em>u</em><em>v</em><em>w</em><em>x</em><em>y</em><em>z</em><input type=hidden id=rolodexContactType value=\"" + _selectedArea + "\"></td></tr></table>";
					break;
			}

			return retval;
		}
	}
}
