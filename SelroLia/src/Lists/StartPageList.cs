/*
 * Emits option markup for the four start pages from a static list. Each value stays lower-case,
 * and the displayed text gets a capital first letter.
 */
using System;
using System.Collections;

namespace SelroLia.Lists
{
	public class StartPageList : IList
	{
		private static ArrayList _items;
		

		public string getList(string selectedValue)
		{
			string list = "";
		
			foreach(string item in _items)
			{
				list += "<option value=\"" + item  + "\"";
			
				// Only selectedValue is lowered, which works because every item is already
				// lower-case; "Tools" selects tools.
				if(selectedValue.ToLower().Equals(item))
				{
					list += " selected";
				}
				
				list += ">" + item.Substring(0,1).ToUpper() + item.Substring(1) + "</option>";
			}

			return list;
		}

		static StartPageList()
		{
			_items = new ArrayList(5);
			_items.Add("agenda");
			_items.Add("contacts");
			_items.Add("tools");
			_items.Add("options");
		}
	}
}
