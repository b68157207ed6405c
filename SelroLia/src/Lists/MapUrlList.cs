/*
 * Emits option markup for two map service names, each used as both value and text, from a static
 * list. Selection is case-insensitive.
 */
using System;
using System.Collections;

namespace SelroLia.Lists
{
	public class MapUrlList : IList
	{
		private static ArrayList _items;

		public string getList(string selectedValue)
		{
			string list = "";
		
			foreach(string item in _items)
			{
				list += "<option value=\"" + item  + "\"";
			
				if(selectedValue.ToLower().Equals(item.ToLower()))
				{
					list += " selected";
				}
				
				list += ">" + item + "</option>";
			}

			return list;
		}

		static MapUrlList()
		{
			_items = new ArrayList(2);
			_items.Add("Mapquest");
			_items.Add("Yahoo! Maps");
		}
	}
}
