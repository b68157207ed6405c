/*
 * Serves a buyer contact's showings either as a sortable list or as one showing's detail page.
 * subId "default" or "list" picks the list, and anything else is treated as a showing id. The
 * chosen view sets _listView and loads its object before replaceValues calls getValue, which
 * routes each placeholder to that object.
 */
using SelroLia.Showings;
using SelroLia.Exceptions;
using Outlook=Microsoft.Office.Interop.Outlook; 

namespace SelroLia.Pages
{
    public class BuyerShowingsPage : BasePage
    {
        //Used to pass the contact id around
        //for access to the buyerShowings db.
        private string _id;
        private bool _listView;
        private BuyerShowingsList _showingsList;
        private BuyerShowing _showing;

        // This query will do the right thing since the subId param will be ignored.
        public override string getPage(Outlook.Application outlook, string id, string subId)
        {
           // With no sort given, showings are listed by start date/time, descending. _id is set in
           // the overload below.
           return getPage(outlook,id,subId,"RVBShowingStartDateTime",false);
        }

        // This query will do the right thing since the subId param will be ignored.
        public override string getPage(Outlook.Application outlook, string id, string subId, string sortCol, bool asc)
        {
            _id = id;
            if(subId!=null)
            {
                if(subId.Equals("default") || subId.Equals("list"))
                {
                    return showList(id, sortCol, asc);
                }
            }
            // Null or any other subId is passed to BuyerShowing as the showing id.
            return showDetail(id, subId);
        }

        public override string getSubId()
        {
            return getValue("RVBShowingId");
        }

        /// <summary>
        /// RVCONTACTENTRYID comes from _id, so it resolves in both modes. Other placeholders go to
        /// the list or the single showing.
        /// </summary>
        protected override string getValue(string prop)
        {
            if(prop.Equals("RVCONTACTENTRYID"))
            {
                return _id;
            }
            else if(_listView)
            {
                return _showingsList.getProperty(prop);
            }
            else
            {
                return _showing.getProperty(prop);
            }
        }

        private string showDetail(string id, string subId)
        {
            string page = Services.getInstance().getHtmlPage("buyerShowings.htm");
            this._listView = false;

            // Construction failures are not caught here and propagate to the caller.
            _showing = new BuyerShowing(id, subId);

            return replaceValues(page);
        }

        private string showList(string contactId, string sortCol, bool asc)
        {
            string page = Services.getInstance().getHtmlPage("buyerShowingsListView.htm");
            this._listView = true;
            // The list object receives the sort column and direction, which only reach this page
            // through the five-argument getPage.
            _showingsList = new BuyerShowingsList(contactId, sortCol, asc);

            return replaceValues(page);
        }
    }
}
