/*
 * Shows a seller's offers in three views chosen by subId. "default" or "list" gives the sorted
 * list, "events_<offerId>" gives the events view of one offer, and anything else gives the detail
 * view of offer subId. Each view loads one template and sets _listView plus either _offersList or
 * _offer. getValue reads these when replaceValues resolves placeholders, so its answers depend on
 * the last view built.
 */
using System;
using SelroLia.Exceptions;
using SelroLia.Offers;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace SelroLia.Pages
{
	/// <summary>
	/// Summary description for OffersPage.
	/// </summary>
	public class SellerOffersPage : BasePage
	{
        private string               _id;
        private bool                 _listView;
        private SellerOffersList  _offersList;
        private SellerOffer       _offer;

		public override string getPage(Outlook.Application outlook, string id, string subId)
		{
			_id = id;

			// Default sort is by RVSOfferAddress with asc false.
			return getPage( outlook, id, subId, "RVSOfferAddress", false );
		}

		public override string getPage(Outlook.Application outlook, string id, string subId, string sortCol, bool asc)
        {
            _id = id;

            if (subId != null) {
				if ( subId.Equals("default") || subId.Equals("list") ) {
					return showList(id, sortCol, asc);
				}
            }

            // The 7-character "events_" prefix is stripped, so "events_abc" loads offer "abc".
            if ( subId != null && subId.StartsWith( "events_" ) ) {
                 subId = subId.Substring( 7 );
				 return showEvents( id, subId );
            }

            return showDetail(id, subId);
        }

        /// <summary>
        /// Returns the current offer id through getValue; in list view the lookup goes to the list
        /// object instead.
        /// </summary>
        public override String getSubId() {
            return getValue("RVSOfferId");
        }

        protected override string getValue( string prop)
        {
            // The contact id is answered directly in every view, before the list or offer is
            // consulted.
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

            page = serv.getHtmlPage("sellerOffers.htm");
            _listView = false;
            // If an existing offer fails to load, a blank "new" offer is shown instead. A failure
            // while already creating "new" is wrapped in BaseException and rethrown.
            try{
                _offer = new SellerOffer(id, subId);
            } catch (Exception aliasA) {
                if (!"new".Equals(subId))
                {
                    this._offer = new SellerOffer(id, "new");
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

            page = serv.getHtmlPage( "sellerOffersListView.htm" );
            _listView = true;

            _offersList = new SellerOffersList(contactId, sortCol, asc);

            return replaceValues(page);
        }


        private string showEvents(string id, string subId) {
            string page;
            Services serv = Services.getInstance();

            page = serv.getHtmlPage("sellerOffersEvents.htm");
            _listView = false;
            // Unlike showDetail, a load failure here is not caught and propagates to the caller.
            _offer = new SellerOffer(id, subId);

            return replaceValues(page);
        }

        public SellerOffersPage()
		{}
	}
}
