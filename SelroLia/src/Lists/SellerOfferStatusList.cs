/*
 * Emits option markup for five seller offer stages from a static list, each used as both value and
 * text.
 */
using System;
using System.Collections;

namespace SelroLia.Lists
{
	public class SellerOfferStatusList : IList
	{
		private static ArrayList _items;

		public string getList(string selectedValue)
		{
			
			string list = "";

			// Lowering the selection once before the loop lets each item be compared
			// case-insensitively by lowering only the item.
			selectedValue = selectedValue.ToLower();
			foreach(string item in _items)
			{
				list += "<option value=\"" + item  + "\"";
			
				if(selectedValue.Equals(item.ToLower()))
				{
					list += " selected";
				}
				list += ">" + item + "</option>";
			}
			return list;
		}

		static SellerOfferStatusList()
		{
			_items = new ArrayList(5);
			_items.Add("Initial");
			_items.Add("Negotiations");
			_items.Add("Under Contract");
			_items.Add("Pulled");
			_items.Add("Closed");
		}
	}
}
