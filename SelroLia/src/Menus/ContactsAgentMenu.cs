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
			Services items = Services.getInstance();
			
			return items.getXMLDataSet("Menus", "contactsAgentMenu.xml");	
		}
	}
}
