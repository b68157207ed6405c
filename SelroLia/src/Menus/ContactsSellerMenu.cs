/*
 * Seller contact menu that picks one of two XML files based on its constructor parameter.
 */
using System;
using System.Data;

namespace SelroLia.Menus
{
	public class ContactsSellerMenu : BaseMenu
	{
		private string _param;

		public ContactsSellerMenu(string param) 
		{
			_param = param;
		}

		public override DataSet getMenuXML() 
		{				
			Services items = Services.getInstance();
			
			// Any param containing "list", such as "properties:list", loads the list variant.
			// param must not be null.
			if (_param.IndexOf("list") != -1) 
			{
				return items.getXMLDataSet("Menus", "contactsSellerMenuList.xml");	
			}
			else 
			{
				return items.getXMLDataSet("Menus", "contactsSellerMenu.xml");	
			}
		}
	}
}
