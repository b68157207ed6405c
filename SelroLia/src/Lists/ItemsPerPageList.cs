/*
 * Emits option markup for page sizes from 20 to 100 in steps of 10, held in a static list that the
 * static constructor fills once.
 */
using System;
using System.Collections;

namespace SelroLia.Lists
{
	public class ItemsPerPageList: IList
	{

		private static ArrayList _items;

		public string getList(string selectedValue)
		{
			string list = "";
		
			foreach(string item in _items)
			{
				list += "<option value=\"" + item  + "\"";
			
				// Only selectedValue is lower-cased. Because the items are digit strings, this is
				// an exact match: "50" selects 50.
				if(selectedValue.ToLower().Equals(item))
				{
					list += " selected";
				}
				list += ">" + item + "</option>";
			}

			return list;
		}

		static ItemsPerPageList()
		{
			_items = new ArrayList(10);
			_items.Add("20");
			_items.Add("30");
			_items.Add("40");
			_items.Add("50");
			_items.Add("60");
			_items.Add("70");
			_items.Add("80");
			_items.Add("90");
			_items.Add("100");
		}
	}
}
