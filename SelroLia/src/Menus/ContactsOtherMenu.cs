/*
 * Menu for other contacts that BaseMenu draws from contactsOtherMenu.xml, with no overrides.
 */
using System.Data;

namespace SelroLia.Menus
{
	public class ContactsOtherMenu : BaseMenu
	{
		public override DataSet getMenuXML() 
		{				
			return Services.getInstance().getXMLDataSet("Menus", "contactsOtherMenu.xml");	
		}
		
		public ContactsOtherMenu() 
		{
			
		}
	}
}
