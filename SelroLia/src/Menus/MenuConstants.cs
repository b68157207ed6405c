/*
 * Names shared by the menu code: menu kinds, page ids, the column and type names of the menu XML,
 * top tab ids, and "tab:sub" selection strings. BaseMenu.buildMenu splits a selection string on
 * ':' into a tab id and a sub item id. The type is abstract with a protected constructor, so it
 * cannot be created directly and serves only as a holder of constants and an enum.
 */
namespace SelroLia.Menus
{
	public abstract class MenuConstants
	{
		#region Menus Begin
		
		/// <summary>
		/// Names the menu kinds. Ordinal values follow declaration order, so inserting a member
		/// renumbers every member after it.
		/// </summary>
		public enum MenuTypes
		{
			AgendaMenu,
			ContactsMainMenu,
			ContactsBuyerMenu,
			ContactsSellerMenu,
			ContactsRenterMenu,
			ContactsLessorMenu,
			ContactsAgentMenu,
			ContactsOtherMenu,
			ContactsPersonalMenu,
			ContactsCustomMenu,
			ToolsMenu,
			OptionsMenu
		}
		#endregion		

		#region Agenda Navigation Begin

		public const string AGENDA = "agenda";
		
		/// <summary>
		/// The same page id that BaseMenu checks when deciding whether to hide the
		/// return-to-linked-contact button.
		/// </summary>
		public const string LAST_UPDATED_CONTACTS = "lastUpdatedContacts";

		#endregion

		#region Menu Dataset

		/// <summary>
		/// Column names of the menu XML rows as BaseMenu reads them. BaseMenu uses string literals
		/// rather than these constants, so a rename must change both places.
		/// </summary>
		public const string DATASET_TYPE = "type";
		
		public const string DATASET_ID = "id";
		
		public const string DATASET_LABEL = "label";
		
		public const string DATASET_HREF = "href";
		
		public const string DATASET_TOOLTIP = "tooltip";
		
		/// <summary>
		/// The four values of the type column; getNavElements throws for any other value.
		/// </summary>
		public const string DATASET_SPACER = "spacer";
		
		public const string DATASET_TOP = "top";
		
		public const string DATASET_SUB = "sub";
		
		public const string DATASET_ACTION = "action";
		
		/// <summary>
		/// Only the exact value "on" in this column makes BaseMenu write autosave=on.
		/// </summary>
		public const string DATASET_AUTOSAVE = "autosave";

		#endregion

		#region Contacts Headers
		
		/// <summary>
		/// Top tab ids. "buyers" and "sellers" are also the exact values for which ContactsMainMenu
		/// sets the current contact area.
		/// </summary>
		public const string CONTACT_BUYERS = "buyers";
		
		public const string CONTACT_SELLERS = "sellers";
		
		public const string CONTACT_RENTERS = "renters";
		
		public const string CONTACT_LESSOR = "lessors";
		
		public const string CONTACT_AGENTS = "agents";
		
		public const string CONTACT_OTHERS = "others";
		
		public const string CONTACT_PERSONAL = "personal";
		
		/// <summary>
		/// "custom" is the tab whose label BaseMenu replaces with the custom contact name.
		/// </summary>
		public const string CONTACT_CUSTOM = "custom";
		
		#endregion

		#region Options Headers
		
		/// <summary>
		/// Tab ids used in the options area.
		/// </summary>
		public const string OPTION_GENERAL = "options";

		public const string OPTION_CUSTOM = "customFields";
		
		#endregion
		
		#region Sub Menus
		
		/// <summary>
		/// Tab ids with no sub item; passed alone, they make buildMenu select the first sub item of
		/// that tab.
		/// </summary>
		public const string DETAILS = "details";
		
		public const string OFFERS = "offers";
		
		public const string SHOWINGS = "showings";
		
		public const string EXPENSES = "expenses";
		
		public const string PROPERTIES = "properties";
		
		#endregion
		
		#region Buyers Sub Menus
		
		/// <summary>
		/// "details:info" selects the tab "details" and its sub item "info".
		/// </summary>
		public const string BUYERS_INFO = "details:info";
		
		public const string BUYERS_FINANCIAL = "details:financial";
		
		public const string BUYERS_SEARCH = "details:search";
		
		public const string BUYERS_MISC = "details:misc";
		
		/// <summary>
		/// A bare tab id; the entries after it add a sub item to the same tab.
		/// </summary>
		public const string BUYERS_OFFERS = "offers";
		
		/// <summary>
		/// The ":list" suffix contains "list", the text the buyer, seller, renter and lessor menus
		/// look for in their constructor parameter.
		/// </summary>
		public const string BUYERS_OFFERS_LIST = "offers:list";
		
		public const string BUYERS_OFFERS_NEW = "offers:new";
		
		public const string BUYERS_OFFERS_EDIT = "offers:edit";
		
		public const string BUYERS_SHOWINGS = "showings";
		
		public const string BUYERS_SHOWINGS_LIST = "showings:list";
		
		public const string BUYERS_SHOWINGS_NEW = "showings:new";
		
		public const string BUYERS_SHOWINGS_EDIT = "showings:edit";
		
		public const string BUYERS_EXPENSES = "expenses";
		
		public const string BUYERS_EXPENSES_LIST = "expenses:list";
		
		public const string BUYERS_EXPENSES_NEW = "expenses:new";
		
		public const string BUYERS_EXPENSES_EDIT = "expenses:edit";
		
		public const string BUYERS_EVENTS = "events";
		
		public const string BUYERS_EMAILLOG = "emailLog";
		
		#endregion
		
		#region Renters Sub Menus
		
		/// <summary>
		/// The renter strings equal the buyer strings value for value.
		/// </summary>
		public const string RENTERS_INFO = "details:info";
		
		public const string RENTERS_FINANCIAL = "details:financial";
		
		public const string RENTERS_SEARCH = "details:search";
		
		public const string RENTERS_MISC = "details:misc";
		
		public const string RENTERS_OFFERS = "offers";
		
		public const string RENTERS_OFFERS_LIST = "offers:list";
		
		public const string RENTERS_OFFERS_NEW = "offers:new";
		
		public const string RENTERS_OFFERS_EDIT = "offers:edit";
		
		public const string RENTERS_SHOWINGS = "showings";
		
		public const string RENTERS_SHOWINGS_LIST = "showings:list";
		
		public const string RENTERS_SHOWINGS_NEW = "showings:new";
		
		public const string RENTERS_SHOWINGS_EDIT = "showings:edit";
		
		public const string RENTERS_EXPENSES = "expenses";
		
		public const string RENTERS_EXPENSES_LIST = "expenses:list";
		
		public const string RENTERS_EXPENSES_NEW = "expenses:new";
		
		public const string RENTERS_EXPENSES_EDIT = "expenses:edit";
		
		public const string RENTERS_EVENTS = "events";
		
		public const string RENTERS_EMAILLOG = "emailLog";
		
		#endregion
		
		#region Seller Sub Menus
		
		/// <summary>
		/// The seller set has no financial or search items and adds a properties tab.
		/// </summary>
		public const string SELLERS_INFO = "details:info";
		
		public const string SELLERS_MISC = "details:misc";
		
		public const string SELLER_OFFERS = "offers";
		
		public const string SELLERS_OFFERS_LIST = "offers:list";
		
		public const string SELLERS_OFFERS_NEW = "offers:new";
		
		public const string SELLERS_OFFERS_EDIT = "offers:edit";
		
		public const string SELLERS_SHOWINGS = "showings";
		
		public const string SELLERS_SHOWINGS_LIST = "showings:list";
		
		public const string SELLERS_SHOWINGS_NEW = "showings:new";
		
		public const string SELLERS_SHOWINGS_EDIT = "showings:edit";
		
		public const string SELLERS_EXPENSES = "expenses";
		
		public const string SELLERS_EXPENSES_LIST = "expenses:list";
		
		public const string SELLERS_EXPENSES_NEW = "expenses:new";
		
		public const string SELLERS_EXPENSES_EDIT = "expenses:edit";
		
		/// <summary>
		/// "properties" takes the same list, new and edit sub items as offers, showings and
		/// expenses.
		/// </summary>
		public const string SELLERS_PROPERTIES = "properties";
		
		public const string SELLERS_PROPERTIES_LIST = "properties:list";
		
		public const string SELLERS_PROPERTIES_NEW = "properties:new";
		
		public const string SELLERS_PROPERTIES_EDIT = "properties:edit";
		
		public const string SELLERS_EVENTS = "events";
		
		public const string SELLERS_EMAILLOG = "emailLog";
		
		#endregion
		
		#region Lessors Sub Menus
		
		/// <summary>
		/// The lessor values follow the seller set.
		/// </summary>
		public const string LESSORS_INFO = "details:info";
		
		public const string LESSORS_MISC = "details:misc";
		
		public const string LESSORS_OFFERS = "offers";
		
		public const string LESSORS_OFFERS_LIST = "offers:list";
		
		public const string LESSORS_OFFERS_NEW = "offers:new";
		
		public const string LESSORS_OFFERS_EDIT = "offers:edit";
		
		public const string LESSORS_SHOWINGS_LIST = "showings:list";
		
		public const string LESSORS_SHOWINGS_NEW = "showings:new";
		
		public const string LESSORS_SHOWINGS_EDIT = "showings:edit";
		
		public const string LESSORS_EXPENSES_LIST = "expenses:list";
		
		public const string LESSORS_EXPENSES_NEW = "expenses:new";
		
		public const string LESSORS_EXPENSES_EDIT = "expenses:edit";
		
		public const string LESSORS_PROPERTIES_LIST = "properties:list";
		
		public const string LESSORS_PROPERTIES_NEW = "properties:new";
		
		public const string LESSORS_PROPERTIES_EDIT = "properties:edit";
		
		public const string LESSORS_EVENTS = "events";
		
		public const string LESSORS_EMAILLOG = "emailLog";
		
		#endregion
		
		#region Other Sub Menus
		
		/// <summary>
		/// Others and agents have only details, events and email log items.
		/// </summary>
		public const string OTHERS_INFO = "details:info";
		
		public const string OTHERS_MISC = "details:misc";
		
		public const string OTHERS_EVENTS = "events";
		
		public const string OTHERS_EMAILLOG = "emailLog";
		
		#endregion
		
		#region Agents Sub Menus
		
		public const string AGENTS_INFO = "details:info";
		
		public const string AGENTS_MISC = "details:misc";
		
		public const string AGENTS_EVENTS = "events";
		
		public const string AGENTS_EMAILLOG = "emailLog";
		
		#endregion
		
		/// <summary>
		/// Only subclasses can call this constructor, and since the class is abstract, its members
		/// are used through the type name.
		/// </summary>
		protected MenuConstants()
		{
		}
	}
}
