/*
 * Emits option markup for the four help areas from a static list filled once by the static
 * constructor. Each value stays lower-case while its display text gets a capital first letter.
 */
using System;
using System.Collections;
using SelroLia.Lists;

namespace SelroLia.Lists
{
	public class HelpTopicList : IList
	{
		private static ArrayList _items;
		

		public string getList(string selectedValue)
		{
			string list = "";
		
			foreach(string item in _items)
			{
				list += "<option value=\"" + item  + "\"";
			
				// The second test marks an item named "other" as selected when no earlier option
				// already contains the word selected. The markup built so far, including this
				// item's opening tag, is what is searched.
				if(selectedValue.ToLower().Equals(item.ToLower()) ||
					(item.ToLower().Equals("other") && list.IndexOf("selected") == -1))
				{
					list += " selected";
				}
				
				// For example, "agenda" displays as "Agenda". Substring(0,1) requires every item
				// to be non-empty.
				list += ">" + item.Substring(0,1).ToUpper() + item.Substring(1) + "</option>";
			}

			return list;
		}

		static HelpTopicList()
		{
			_items = new ArrayList(7);
			_items.Add("agenda");
			_items.Add("contacts");
			_items.Add("tools");
			_items.Add("options");
		}
	}
}
