using System.Data;

namespace SelroLia.Menus
{
	public class AgendaMenu : BaseMenu
	{
		public override DataSet getMenuXML() 
		{				
			Services items = Services.getInstance();
			
			return items.getXMLDataSet("Menus", "agendaMenu.xml");	
		}		
	}
}
