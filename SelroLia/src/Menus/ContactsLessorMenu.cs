/*
 * Lessor contact menu that picks one of two XML files based on its constructor parameter.
 */
using System;
using System.Data;

namespace SelroLia.Menus
{
	public class ContactsLessorMenu : BaseMenu
	{
		private string _param;

		public ContactsLessorMenu(string param) 
		{
			_param = param;
		}

		public override DataSet getMenuXML() 
		{				
			Services items = Services.getInstance();

			// Any param containing "list", such as "offers:list", loads the list variant. param
			// must not be null.
			if (_param.IndexOf("list") != -1) 
			{
				return items.getXMLDataSet("Menus", "contactsLessorMenuList.xml");	
			}
			else 
			{
				return items.getXMLDataSet("Menus", "contactsLessorMenu.xml");	
			}

			
		}
	}
}
