using System;
using SelroLia.Exceptions;
using SelroLia.Offers;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace SelroLia.Pages
{
    /// <summary>
    /// Shows one contact's lease offers, either as a list or as a single offer. _type is handed to
    /// both offer classes.
    /// </summary>
    public class LeaseOffersPage : BasePage
    {
        private string               _id;
        private bool                 _listView;
        private LeaseOffersList  _offersList;
        private LeaseOffer       _offer;
        private string _type;

        public LeaseOffersPage( string type )
        {
            _type = type;
        }

        /**
         * Function: getPage
         * Description: called from page factory to get a reference to the
         *      highest contact sub area we can render the different types from
         *      this one generic page.
         *
         * @param string id - id of contact if available (only for contact details pages)
         * @param string subId - this is used to tell us which area the user is currently in.
         * @param Outlook.Application outlook - reference to the currently active outlook application item
         */
        public override string getPage(Outlook.Application outlook, string id, string subId)
        {
            _id = id;

            // The default list sort is by offer address, descending.
            return getPage( outlook, id, subId, "RVLOfferAddress", false );
        }

        /**
         * Function: getPage
         * Description: called from page factory to get a reference to the
         *      highest contact sub area we can render the different types from
         *      this one generic page.
         *
         * @param string id - id of contact if available (only for contact details pages)
         * @param string subId - this is used to tell us which area the user is currently in.
         * @param Outlook.Application outlook - reference to the currently active outlook application item
         */
        public override string getPage(Outlook.Application outlook, string id, string subId, string sortCol, bool asc)
        {
            _id = id;

            // "default" or "list" selects the list. Any other subId, including null, is treated as
            // an offer id.
            if (subId != null) {
                if ( subId.Equals("default") || subId.Equals("list") ) {
                    return showList(id, sortCol, asc);
                }
            }

            // Strips the 7-character "events_" prefix: "events_42" becomes "42". Here that leads
            // to the same detail view as a plain id.
            if ( subId != null && subId.StartsWith( "events_" ) ) {
                 subId = subId.Substring( 7 );
                 return showDetail( id, subId );
            }

            return showDetail(id, subId);
        }

        /// <summary>
        /// Reads RVLOfferId from whichever view getPage built last, so it is only valid after
        /// getPage.
        /// </summary>
        public override String getSubId() {
            return getValue("RVLOfferId");
        }

        /// <summary>
        /// RVCONTACTENTRYID is always the contact id. Other names come from the list or the single
        /// offer, depending on the last view built.
        /// </summary>
        protected override string getValue( string prop)
        {
            if ( prop.Equals("RVCONTACTENTRYID") ) {
                return _id;
            } else if ( this._listView ){
                return _offersList.getProperty(prop);
            }

            return _offer.getProperty(prop);
        }


        private string showDetail(string id, string subId)
        {
            string page;
            Services serv = Services.getInstance();

            page = serv.getHtmlPage("leaseOffers.htm");
            _listView = false;
            // If an existing offer fails to load, a blank "new" offer is shown instead. If "new"
            // itself fails, the error is wrapped in BaseException.
            try{
                _offer = new LeaseOffer(id, subId, _type);
            } catch (Exception aliasA) {
                if (!"new".Equals(subId))
                {
                    this._offer = new LeaseOffer(id, "new", _type);
                }
                else
                {
                    throw new BaseException(aliasA);
                }
            }

            return replaceValues(page);
        }


        private string showList(string contactId, string sortCol, bool asc)
        {
            string page;
            Services serv = Services.getInstance();

            page = serv.getHtmlPage( "leaseOffersListView.htm" );
            _listView = true;

            _offersList = new LeaseOffersList(contactId, sortCol, asc, _type);

            return replaceValues(page);
        }
	}
}
