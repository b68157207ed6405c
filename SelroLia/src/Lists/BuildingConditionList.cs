/*
 * Builds HTML option elements for fixed building conditions, selecting every condition named in a
 * pipe-separated selectedValue.
 */
using System;
using System.Collections;
using System.Web;

using SelroLia;

namespace SelroLia.Lists
{
	/// <summary>
	/// Summary description for BuildingConditionList.
	/// </summary>
	public class BuildingConditionList : IList
	{
		private static ArrayList _items;
		public string getList(string selectedValue)
		{
			string ret = "";
			
			// Matching is exact and case-sensitive. For "New|Vintage" both of those options are
			// selected, while "new" selects none.
			string[] selectedItems = selectedValue.Split('|');
			ArrayList selectedItemsAl = new ArrayList();
			for(int i=0;i<selectedItems.Length;i++)
			{
				selectedItemsAl.Add(selectedItems[i]);
			}
			
			foreach(string item in _items)
			{
				ret += "<option value=\""+item+"\"";
				if(selectedItemsAl.Contains(item))
				{
					ret+=" selected";
				}
				ret += ">"+item+"</option>";
			}
			return ret;
		}

		static BuildingConditionList()
		{
			_items = new ArrayList(6);
			_items.Add("New");
			_items.Add("Needs Work");
			_items.Add("Rehabber");
			_items.Add("Tear Down");
			_items.Add("Vintage");
		}
	}
}
