/*
 * Top-level contact menu that applies the user's tab order, tab visibility and custom tab name
 * from Options, and records the chosen contact group through Services before building.
 */
using System.Text;
using System.Data;

namespace SelroLia.Menus
{
	public class ContactsMainMenu : BaseMenu
	{
		public ContactsMainMenu() 
		{
			Options o = Options.getInstance();
			
			// Both options must be present, because calling ToString on a null option throws.
			base.setOverrideOrder(o.getOption("contactsMenuChoices").ToString());
			base.setOverrideCustomName((string)o.getOption("customContactName").ToString());
		}

		public override DataSet getMenuXML() 
		{				
			return Services.getInstance().getXMLDataSet("Menus", "contactsMainMenu.xml");	
		}

		public override StringBuilder buildMenu(string selected) 
		{
			// Only an exact match counts: "buyers" sets Buyer Group, but "buyers:info" sets
			// nothing.
			if (selected == "buyers") 
			{
				Services.getInstance().setData("currentContactArea", "Buyer Group");
			}
			else if (selected == "sellers") 
			{
				Services.getInstance().setData("currentContactArea", "Seller Group");
			}
			
			return base.buildMenu(selected);
		}
	}
}
