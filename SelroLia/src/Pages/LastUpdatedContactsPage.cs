using System;
using System.Collections;
using SelroLia.Lists;
using SelroLia.Contacts;
using SelroLia.Menus;
using SelroLia.Navigation;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace SelroLia.Pages
{
	public class LastUpdatedContactsPage : BasePage
	{
		public LastUpdatedContactsPage()
		{}
		/**
		 * Function: getPage
		 * Description: called from page factory to get a reference to the
		 *		highest contact sub area we can render the different types from
		 *		this one generic page.
		 *
		 * @param String id - id of contact if available (only for contact details pages)
		 * @param String subId - this is used to tell us which area the user is currently in.
		 * @param Outlook.Application outlook - reference to the currently active outlook application item
		 */
		public override string getPage(Outlook.Application outlook, string id, string subId)
		{
			Services serv = Services.getInstance();
			string page = serv.getHtmlPage( "pageTop.htm" );

			// Lights the agenda tab, since this page is reached from the agenda menu.
			page = page.Replace("nav_agenda_off.gif", "nav_agenda_on.gif");

			Options option = Options.getInstance();
			String showType = option.getOption("otherFilter").ToString();

  			String orderType = option.getOption("otherSort").ToString();

			ContactList contactsByLastUpdated = new ContactList();

			Hashtable returnContact = new Hashtable();
			// Records this page as the navigation return target, with a blank saveId and contact
			// type.
			returnContact["saveId"]      = "";
			returnContact["pageId"]      = PageConstants.LAST_UPDATED_CONTACTS;
			returnContact["id"]          = id;
			returnContact["subId"]       = subId;
			returnContact["contactType"] = "";
			NavigationHandler handler = NavigationHandler.getInstance();
			handler.setReturnContact( returnContact );
			page += MenuFactory.getInstance().getMenu(MenuConstants.MenuTypes.AgendaMenu, PageConstants.LAST_UPDATED_CONTACTS);
			page += "<div id=\"mainBody\">\n";

			page += serv.getHtmlPage("lastUpdatedArea.htm");
			// Replace runs over everything built so far, so the marker must appear only once,
			// inside lastUpdatedArea.htm.
			page = page.Replace("<!--INSERT_OTHERS_INFO-->", contactsByLastUpdated.getLastUpdatedList());

			page += "</div>";

			// The showInbox option must hold a bool, or this cast throws.
			if ( (bool)Options.getInstance().getOption( "showInbox" ) ) {
				page += serv.getHtmlPage( "showInbox.htm" );
			} else {
				page += serv.getHtmlPage( "hideInbox.htm" );
			}

			page += serv.getHtmlPage( "pageBottom.htm");

			return replaceValues(page);
		}
	}
}
