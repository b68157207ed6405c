/*
 * Singleton that turns a page id string into a new page object on each call and returns null for
 * ids it does not know. Some ids share one class and differ only by a constructor argument:
 * ContactDetails for existing or new contacts, SellerPropertiesPage for seller or lessor, and
 * LeaseOffersPage for the two lease sides. Because each call builds a fresh instance, page fields
 * never carry over between requests. HelpPage relies on this factory to ask the current page for
 * its area.
 */
using SelroLia.Links;
using SelroLia.Offers;
using SelroLia.Properties;
using SelroLia.Showings;
using SelroLia.Expenses;

namespace SelroLia.Pages
{
	/// <summary>
	/// Summary description for PagesFactory.
	/// </summary>
	public class PagesFactory
	{
		/// <summary>
		/// Created once when the class is initialised; getInstance always returns this same object.
		/// </summary>
		private static PagesFactory _me = new PagesFactory();
		public  static PagesFactory getInstance() {
			return _me;
		}

		private PagesFactory()
		{}

		/// <summary>
		/// Matches type against the PageConstants values. Callers must handle a null result for any
		/// other string.
		/// </summary>
		public IPage getPage(string type) {
			IPage page = null;

			switch (type) {
                case PageConstants.CONTACT_MAIN_PAGE:
                    page = new ContactsMain();
                    break;
                case PageConstants.CONTACT_DETAILS_PAGE:
                    // false opens an existing contact; the CONTACT_NEW_PAGE case passes true for a
                    // new one.
                    page = new ContactDetails( false );
                    break;
                case PageConstants.CONTACT_NEW_PAGE:
                    page =  new ContactDetails( true );
                    break;
                case PageConstants.CONTACT_SUB_INFO_SINGLE:
                    page = new ContactSubInfoSingleArea();
                    break;
                case PageConstants.CONTACT_PHONE_LIST:
                    page = new ContactPhoneList();
                    break;
                case PageConstants.CONTACT_EMAIL_LIST:
                    page = new ContactEmailList();
                    break;
                case PageConstants.OPTIONS_PAGE:
                    page = new OptionsPage();
                    break;
                case PageConstants.AGENDA_MAIN_PAGE:
                    page = new AgendaMain();
                    break;
                case PageConstants.LINKS_MAIN_PAGE:
                    page = new LinksPage();
                    break;
                case PageConstants.CONTACT_EMAIL_LOG:
                    page = new ContactEmailLog();
                    break;
                case PageConstants.TOOLS_MAIN_PAGE:
                    page = new ToolsPage();
                    break;
                case PageConstants.SELLER_EXPENSE_PAGE:
                    page = new SellerExpensesPage();
                    break;
                case PageConstants.BUYER_EXPENSE_PAGE:
                    page = new BuyerExpensesPage();
                    break;
                case PageConstants.SELLER_PROPERTIES_PAGE:
                    // The type string is lower-cased in the SellerPropertiesPage constructor, then
                    // passed on to Property and PropertyList.
                    page = new SellerPropertiesPage( "Seller" );
                    break;
                case PageConstants.LESSOR_PROPERTIES_PAGE:
                    page = new SellerPropertiesPage( "Lessor" );
                    break;
                case PageConstants.SELLER_OFFERS_PAGE:
                    page = new SellerOffersPage();
                    break;
                case PageConstants.BUYER_OFFERS_PAGE:
                    page = new BuyerOffersPage();
                    break;

                case PageConstants.BUYER_SHOWINGS_PAGE:
                    page = new BuyerShowingsPage();
                    break;

                case PageConstants.SELLER_SHOWINGS_PAGE:
                    page = new SellerShowingsPage();
                    break;
                case PageConstants.HELP_MAIN:
                    page = new HelpPage();
                    break;
                case PageConstants.CAL_GADGET_PAGE:
                    page = new CalGadgetPage();
                    break;
                case PageConstants.DISTRIBUTION_LISTS_MAIN_PAGE:
                    page = new DistributionListsPage();
                    break;
                case PageConstants.EVENTS_PAGE:
                    page = new EventsPage();
                    break;
                case PageConstants.LICENSE_ERROR_PAGE:
                    page = new LicenseErrorPage();
                    break;
                case PageConstants.LICENSE_PAGE:
                    page = new LicensePage();
                    break;
                case PageConstants.LAST_UPDATED_CONTACTS:
                    page = new LastUpdatedContactsPage();
                    break;
                case PageConstants.LESSEE_OFFERS_PAGE:
                    // "R" and "L" are the type codes LeaseOffersPage passes to its offer and list
                    // objects.
                    page = new LeaseOffersPage( "R" );
                    break;
                case PageConstants.LESSOR_OFFERS_PAGE:
                    page = new LeaseOffersPage( "L" );
                    break;
                // An unknown id leaves page null.
                default:
                    break;
            }

			return page;
		}
	}
}
