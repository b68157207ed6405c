/*
 * Turns a fixed list of twelve home types into HTML option elements, marking as selected each type
 * named in a pipe-separated input. The static constructor fills the list once, and every instance
 * shares it.
 */
using System;
using System.Collections;

namespace SelroLia.Lists
{
	public class TypeOfHomeList : IList 
	{
		private static ArrayList _items;

		static TypeOfHomeList() 
		{
			_items = new ArrayList(12);
			
			// The order of these Add calls is the order of the options on the page.
			_items.Add("Co-Op");
			_items.Add("Commercial-Office");
			_items.Add("Commercial-Retail");
			_items.Add("Commercial-Warehouse");
			_items.Add("Condo");			
			_items.Add("Land");					
			_items.Add("Loft");		
			_items.Add("Mobile Home");
			_items.Add("Multi-Unit");
			_items.Add("Multi-Family");
			_items.Add("Single Family");
			_items.Add("Townhouse");				
		}

		public TypeOfHomeList()
		{
		}

		public string getList(string selectedValue)
		{
			string returnString = "";

			// selectedValue must not be null. For example, "Condo|Loft" marks those two options; a
			// value with different case, or with spaces around the pipe, matches nothing.
			string[] selected = selectedValue.Split('|') ;

			ArrayList selectedArray =  new ArrayList() ;
			
			for (int count = 0; count < selected.Length ; count++ )
			{	
				selectedArray.Add(selected[count]);
			}

			foreach (string item in _items)
			{
				returnString += "<option value=\"" + item + "\"";
						
				if (selectedArray.Contains(item))
				{
					returnString += " selected";
				}
		
				returnString += ">" + item + "</option>";
			}

			return returnString;
		}

	}
}
