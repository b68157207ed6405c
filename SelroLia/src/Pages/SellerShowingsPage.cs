/*
 * Renders a contact's seller showings, either as a list or as the detail of one showing, by
 * loading an HTML template and filling its placeholders through replaceValues. The view chosen
 * sets _listView and builds the matching backing object, and getValue later reads from that
 * object, so getPage must run before any value lookup.
 */
using System;

using Outlook = Microsoft.Office.Interop.Outlook;

using SelroLia.Showings;


namespace SelroLia.Pages {
	public class SellerShowingsPage : BasePage {
		private String _id;
		private bool _listView;
		private SellerShowingsList _showingsList;
		private SellerShowing _showing;

		public override string getPage(Outlook.Application outlook, string id, string subId) {
			return getPage(outlook, id, subId, "RVSShowingStartDateTime", false);
		}

		/// <summary>
		/// A subId of "default" or "list" selects the list view; a null or any other subId is
		/// treated as a showing id for the detail view.
		/// </summary>
		public override String getPage(Outlook.Application outlook, string id, string subId, string sortCol, bool asc) {
			_id = id;

			if (subId != null) {
				if (subId.Equals("default") || subId.Equals("list")) {
					return showList(id, sortCol, asc);
				}
			}

			return showDetail(id, subId);
		}

		public override String getSubId() {
			return getValue("RVSShowingId");
		}

		protected override String getValue(String prop) {
			if (prop.Equals("RVCONTACTENTRYID")) {
				return _id;
			} else if (_listView) {
				return _showingsList.getProperty(prop);
			} else {
				return _showing.getProperty(prop);
			}
		}

		private string showDetail(string id, string subId) {
			String html = Services.getInstance().getHtmlPage("sellerShowings.htm");

			_listView = false;
			_showing = new SelroLia.Showings.SellerShowing(id, subId);

			return replaceValues(html);
		}

		private String showList(string contactId, string sortCol, bool asc) {
			String html = Services.getInstance().getHtmlPage("sellerShowingsListView.htm");

			_listView = true;
			_showingsList = new SelroLia.Showings.SellerShowingsList(contactId, sortCol, asc);

			return replaceValues(html);
		}
	}
}
