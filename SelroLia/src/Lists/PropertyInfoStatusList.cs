/*
 * Emits option markup for three property statuses from a static list. Each status is both value
 * and text, and selection is case-insensitive.
 */
using System;
using System.Collections;

namespace SelroLia.Lists
{
	public class PropertyInfoStatusList : IList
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

		static PropertyInfoStatusList()
		{
			_items = new ArrayList(3);
			_items.Add("Active");
			_items.Add("In Contract");
			_items.Add("Off Market");
		}
	}
}
