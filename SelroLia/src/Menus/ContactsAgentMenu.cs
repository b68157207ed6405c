/*
 * Agent contact menu that BaseMenu draws from contactsAgentMenu.xml, with no overrides or extra
 * state.
 */
using System.Data;

namespace SelroLia.Menus
{
	public class ContactsAgentMenu : BaseMenu
	{
		public ContactsAgentMenu()
		{
			
		}

		public override DataSet getMenuXML() 
		{				
			return Services.getInstance().getXMLDataSet("Menus", "contactsAgentMenu.xml");	
		}
	}
}
