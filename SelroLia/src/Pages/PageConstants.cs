namespace SelroLia.Pages
{
	/// <summary>
	/// Summary description for PageConstants.
	/// </summary>
	public abstract class PageConstants
	{
		/** Pages **/
		public const string CONTACT_MAIN_PAGE           = "contacts";

		/// <summary>
		/// These values are case labels in PagesFactory.getPage, so every page value used there
		/// must stay distinct or the switch no longer compiles. Being const, a changed value
		/// reaches other assemblies only once they are rebuilt.
		/// </summary>
		public const string CONTACT_DETAILS_PAGE        = "contactDetail";
		public const string CONTACT_NEW_PAGE            = "contactDetailNew";
		public const string CONTACT_SUB_INFO_SINGLE     = "contactSubInfoSingleArea";
		public const string CONTACT_PHONE_LIST          = "contactPhoneList";
		public const string CONTACT_EMAIL_LIST          = "contactEmailList";

		public const string CONTACT_EMAIL_LOG           = "contactEmailLog";

		/** The following are the different types that can be selected in the contact details area
		 *  each contact type will have it's own text box to describe the contact type that may be different than
		 *  the ones listed below, but they can then be linked to the omega view type that they are most closely
		 *  related to.
		 **/
		public const string CONTACT_SUB_AREA_BUY        = "buyer";
		/// <summary>
		/// PagesFactory.getPage has no case for any of these sub-area values, so passing one to it
		/// returns null.
		/// </summary>
		public const string CONTACT_SUB_AREA_AGENT      = "agent";
		public const string CONTACT_SUB_AREA_DEFAULT    = "default";
		public const string CONTACT_SUB_AREA_SELL       = "seller";
		public const string CONTACT_SUB_AREA_EMAIL      = "emailLog";
		public const string CONTACT_SUB_AREA_OFFERS     = "offers";
		public const string CONTACT_SUB_AREA_OTHER      = "other";
		public const string CONTACT_SUB_AREA_MISC       = "misc";
		public const string CONTACT_SUB_AREA_EVENTS     = "events";

		/*  SELLER EXPENSE PAGE  */
		public const string SELLER_EXPENSE_PAGE         = "sellerExpensePage";

		/*  BUYER EXPENSE PAGE  */
		public const string BUYER_EXPENSE_PAGE          = "buyerExpensePage";
		
		public const string SELLER_PROPERTIES_PAGE      = "sellerPropertiesPage";
		public const string SELLER_OFFERS_PAGE          = "sellerOffersPage";

        public const string BUYER_OFFERS_PAGE = "buyerOffersPage";

        public const string SELLER_SHOWINGS_PAGE = "sellerShowingsPage";
        public const string BUYER_SHOWINGS_PAGE = "buyerShowingsPage";

        public const string EVENTS_PAGE = "eventsPage";

        public const string LESSOR_PROPERTIES_PAGE = "lessorPropertiesPage";
        public const string LESSOR_OFFERS_PAGE = "lessorOffersPage";
        public const string LESSEE_OFFERS_PAGE = "lesseeOffersPage";



		public const string AGENDA_MAIN_PAGE            = "agenda";
		public const string LAST_UPDATED_CONTACTS       = "lastUpdatedContacts";
		public const string LINKS_MAIN_PAGE             = "links";
		public const string TOOLS_MAIN_PAGE             = "tools";
		public const string DISTRIBUTION_LISTS_MAIN_PAGE= "distributionListsPage";
		public const string OPTIONS_PAGE                = "options";
		public const string LICENSE_ERROR_PAGE          = "licenseError";
		public const string LICENSE_PAGE                = "license";
		public const string HELP_MAIN                   = "helpMain";
		/// <summary>
		/// HELP_INDEX, HELP_FAQ and PREVIOUS_PAGE have no case in PagesFactory.getPage, which
		/// returns null for them.
		/// </summary>
		public const string HELP_INDEX                  = "index";
		public const string HELP_FAQ                    = "FAQ";
		public const string PREVIOUS_PAGE               = "previousPage";
		public const string CAL_GADGET_PAGE             = "calGadget";

		/** actions **/
		public const string ACTION_CONTACT_RETURN       = "contactReturn";
		/// <summary>
		/// Holds the same string as CONTACT_DETAILS_PAGE, so handing this action to
		/// PagesFactory.getPage builds a contact details page.
		/// </summary>
		public const string ACTION_CONTACT_DETAIL       = "contactDetail";
		/// <summary>
		/// Holds the same string as AGENDA_MAIN_PAGE, so PagesFactory.getPage maps this action to
		/// the agenda page.
		/// </summary>
		public const string ACTION_AGENDA               = "agenda";

		/// <summary>
		/// Protected on an abstract class, so it can be subclassed to inherit the constants but
		/// never instantiated directly.
		/// </summary>
		protected PageConstants()
		{}
	}
}
