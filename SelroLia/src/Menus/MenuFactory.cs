using System;

namespace SelroLia.Menus
{
	/// <summary>
	/// One shared instance serves every caller; the private constructor leaves getInstance as the
	/// only way to reach it.
	/// </summary>
	public class MenuFactory
	{
		//singleton object
		static private MenuFactory		_me					= new MenuFactory();

		//private members
		System.Text.StringBuilder _menuHtml;

		private MenuFactory()
		{
		}

	  static public MenuFactory getInstance() { return _me; }

		/// <summary>
		/// retrieve the menu for the requested page, replaces the menuType.html with menu selected=
		/// </summary>
		/// <param name="menuType">Obrorex constant for which menu you want</param>
		/// <param name="selected">menu item that should be selected</param>
		/// <returns>String representation of the menu for the page</returns>
		public String getMenu(MenuConstants.MenuTypes menuType, String selected) 
		{
			// An empty string stands in for param, so menus that take a parameter are built with
			// "".
			return getMenu(menuType, selected, "");
		}
		/// <summary>
		/// retrieve the menu for the requested page, replaces the menuType.html with menu selected=
		/// </summary>
		/// <param name="menuType">Obrorex constant for which menu you want</param>
		/// <param name="selected">menu item that should be selected</param>
		/// <param name="param">param to pass to menu</param>
		/// <returns>String representation of the menu for the page</returns>
		public String getMenu(MenuConstants.MenuTypes menuType, String selected, String param)
		{
			IMenu menu = null;

			// Only the buyer, seller, renter, lessor and tools menus receive param; the other
			// menus are built without it.
			switch(menuType)
			{
				case MenuConstants.MenuTypes.AgendaMenu:
					menu = new AgendaMenu();
					break;

				case MenuConstants.MenuTypes.ContactsMainMenu:
					menu = new ContactsMainMenu();
					break;

				case MenuConstants.MenuTypes.ContactsBuyerMenu:
					menu = new ContactsBuyerMenu( param );
					break;

				case MenuConstants.MenuTypes.ContactsSellerMenu:
					menu = new ContactsSellerMenu( param );
					break;

				case MenuConstants.MenuTypes.ContactsRenterMenu:
					menu = new ContactsRenterMenu(param);
					break;

				case MenuConstants.MenuTypes.ContactsLessorMenu:
					menu = new ContactsLessorMenu(param);
					break;

				case MenuConstants.MenuTypes.ContactsAgentMenu:
					menu = new ContactsAgentMenu();
					break;

				case MenuConstants.MenuTypes.ContactsOtherMenu:
					menu = new ContactsOtherMenu();
					break;

				case MenuConstants.MenuTypes.ToolsMenu:
					menu = new ToolsMenu( param );
					break;

				case MenuConstants.MenuTypes.OptionsMenu:
					menu = new OptionsMenu();
					break;
			}

			if(menu != null)
			{
				this._menuHtml = menu.buildMenu(selected);
			}

			// Callers get an empty string, never null, when no menu has been built.
			if(this._menuHtml != null)
			{
				return this._menuHtml.ToString();
			}
			return "";
		}
	}
}
