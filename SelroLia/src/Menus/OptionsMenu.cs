/*
 * Supplies the options menu layout as a DataSet loaded from optionsMenu.xml.
 */
using System.Data;
using SelroLia;
using SelroLia.Menus;
using SelroLia.Logging;


namespace SelroLia.Menus
{
	public class OptionsMenu : BaseMenu
	{	
		public override DataSet getMenuXML()
		{
			return Services.getInstance().getXMLDataSet("Menus", "optionsMenu.xml");
		}
	}
}
