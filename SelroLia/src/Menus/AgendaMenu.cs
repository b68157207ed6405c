/*
 * Menu whose items come from agendaMenu.xml in the Menus data through Services; all rendering is
 * inherited.
 */
using System.Data;

namespace SelroLia.Menus
{
	public class AgendaMenu : BaseMenu
	{
		public override DataSet getMenuXML() 
		{				
			return Services.getInstance().getXMLDataSet("Menus", "agendaMenu.xml");	
		}		
	}
}
