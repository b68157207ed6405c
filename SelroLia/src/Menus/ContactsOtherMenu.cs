using System.Data;

namespace SelroLia.Menus
{
	public class ContactsOtherMenu : BaseMenu
	{
		public override DataSet getMenuXML() 
		{				
			Services items = Services.getInstance();
			
			return items.getXMLDataSet("Menus", "contactsOtherMenu.xml");	
		}
		
		public ContactsOtherMenu() 
		{
			
		}
	}
}
