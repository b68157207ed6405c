/*
 * Holds the string keys that name help topics, grouped by the screen they belong to: buyer,
 * seller, agent and other contact pages, then a few general pages.
 */
namespace SelroLia.Help
{
	/// <summary>
	/// Being abstract, it cannot be instantiated; the constants are reached through the class name.
	/// </summary>
	public abstract class HelpConstants
	{
		/// <summary>
		/// Buyer keys use a buyer prefix with a camelCase suffix. List and detail views of one
		/// record kind get separate keys, e.g. buyerOffersList and buyerOffersDetail.
		/// </summary>
		public const string HELP_BUYER_INFO = "buyerInfo";
		public const string HELP_BUYER_FINANCIAL = "buyerFinancial";
		public const string HELP_BUYER_SEARCH = "buyerSearch";
		public const string HELP_BUYER_OFFER_LIST = "buyerOffersList";
		public const string HELP_BUYER_OFFER_DETAIL = "buyerOffersDetail";
		public const string HELP_BUYER_SHOWING_LIST = "buyerShowingsList";
		public const string HELP_BUYER_SHOWING_DETAIL = "buyerShowingsDetail";
		public const string HELP_BUYER_EXPENSE_LIST = "buyerExpensesList";
		public const string HELP_BUYER_EXPENSE_DETAIL = "buyerExpensesDetail";
		public const string HELP_BUYER_EVENT = "buyerEvents";
		public const string HELP_BUYER_EMAIL_LOG = "buyerEmailLog";
		public const string HELP_BUYER_MISC = "buyerMisc";

		/// <summary>
		/// Seller keys mirror the buyer set with a seller prefix. Property list and detail pages
		/// take the place of the buyer's financial and search pages.
		/// </summary>
		public const string HELP_SELLER_INFO = "sellerInfo";
		public const string HELP_SELLER_PROPERTY_LIST = "sellerPropertiesList";
		public const string HELP_SELLER_PROPERTY_DETAIL = "sellerPropertiesDetail";
		public const string HELP_SELLER_OFFER_LIST = "sellerOffersList";
		public const string HELP_SELLER_OFFER_DETAIL = "sellerOffersDetail";
		public const string HELP_SELLER_SHOWING_LIST = "sellerShowingsList";
		public const string HELP_SELLER_SHOWING_DETAIL = "sellerShowingsDetail";
		public const string HELP_SELLER_EXPENSE_LIST = "sellerExpensesList";
		public const string HELP_SELLER_EXPENSE_DETAIL = "sellerExpensesDetail";
		public const string HELP_SELLER_EVENT = "sellerEvents";
		public const string HELP_SELLER_EMAIL_LOG = "sellerEmailLog";
		public const string HELP_SELLER_MISC = "sellerMisc";

		/// <summary>
		/// Agents have only the info, events, email log and misc pages. Other contacts below have
		/// no events page.
		/// </summary>
		public const string HELP_AGENT_INFO = "agentInfo";
		public const string HELP_AGENT_EVENT = "agentEvents";
		public const string HELP_AGENT_EMAIL_LOG = "agentEmailLog";
		public const string HELP_AGENT_MISC = "agentMisc";
		
		public const string HELP_OTHER_INFO = "otherInfo";
		public const string HELP_OTHER_EMAIL_LOG = "otherEmailLog";
		public const string HELP_OTHER_MISC = "otherMisc";
		
		/// <summary>
		/// Keys for pages that are not tied to one contact kind.
		/// </summary>
		public const string HELP_OPTIONS = "options";
		public const string HELP_CUSTOM_FIELDS = "customFields";
		public const string HELP_AGENGA = "agenda";
		public const string HELP_LAST_UPDATED_CONTACTS = "lastUpdatedContacts";
	}
}
