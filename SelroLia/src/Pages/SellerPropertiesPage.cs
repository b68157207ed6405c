/*
 * Shows a contact's properties in three views chosen by subId. "default" or "list" gives the
 * sorted list, "events_<propertyId>" gives that property's events, and anything else gives the
 * property detail. Each view sets _listView and either _propList or _prop, which getValue reads
 * while replaceValues fills the template. _type, lower-cased at construction, goes to every
 * Property and PropertyList, so one class serves both seller and lessor data.
 */
using System;
using SelroLia.Properties;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace SelroLia.Pages
{
	/// <summary>
	/// Summary description for PropertiesPage.
	/// </summary>
	public class SellerPropertiesPage : BasePage
	{
        private string           _id;
        /// <summary>
        /// Lower-cased contact type, such as "seller" or "lessor", passed to Property and
        /// PropertyList.
        /// </summary>
        private string           _type;
        private bool             _listView;
        private PropertyList  _propList;
        private Property         _prop;
		public SellerPropertiesPage(string type)
		{
            _type = type.ToLower();
		}

		public override string getPage(Outlook.Application outlook, string id, string subId)
		{
            _id = id;

            // Default sort is by address with asc false.
            return getPage( outlook, id, subId, "address", false );
		}

		public override string getPage(Outlook.Application outlook, string id, string subId, string sortCol, bool asc)
        {
            _id = id;

            if (subId != null) {
				if ( subId.Equals("default") || subId.Equals("list") ) {
					return showList(id, sortCol, asc);
				}
            }

            // Removes the 7-character "events_" prefix: "events_p1" shows property "p1".
            if ( subId != null && subId.StartsWith( "events_" ) ) {
                 subId = subId.Substring( 7 );
				 return showEvents( id, subId );
            }

            return showDetail(id, subId);
        }

        /// <summary>
        /// Returns the current property id through getValue; in list view the lookup goes to the
        /// list object.
        /// </summary>
        public override String getSubId() {
            return getValue("RVPiPropertyId");
        }

        protected override string getValue( string prop)
        {
            // The contact id is answered directly in every view.
            if ( prop.Equals("RVCONTACTENTRYID") ) {
                return _id;
            } else if ( this._listView ){
                return _propList.getProperty(prop);
            }

            return _prop.getProperty(prop);
        }


        private string showDetail(string id, string subId)
        {
            string page;
            Services serv = Services.getInstance();

            page = serv.getHtmlPage("sellerProperties.htm");
            _listView = false;
            // A property that fails to load is replaced by a blank "new" one. A failure while
            // already "new" is wrapped in BaseException and rethrown.
            try{
                _prop = new Property(id, subId, _type);
            } catch (Exception aliasA) {
                if (!"new".Equals(subId))
                {
                    this._prop = new Property(id, "new", _type);
                }
                else
                {
                    throw new SelroLia.Exceptions.BaseException(aliasA);
                }
            }

            return this.replaceValues(page);
        }


        private string showList(string contactId, string sortCol, bool asc)
        {
            string page;
            Services serv = Services.getInstance();

            page = serv.getHtmlPage( "sellerPropertiesListView.htm" );
            _listView = true;

            _propList = new PropertyList(contactId, sortCol, asc, _type);

            return replaceValues(page);
        }


        /// <summary>
        /// Loads the property without the "new" fallback, so a load failure propagates to the
        /// caller.
        /// </summary>
        private string showEvents(string id, string subId) {
            string page;
            Services serv = Services.getInstance();

            page = serv.getHtmlPage("sellerPropertyEvents.htm");
            _listView = false;
            _prop = new Property(id, subId, _type);

            return replaceValues(page);
        }
	}
}
