using System;
using System.Collections;
using System.Web;

using SelroLia;

namespace SelroLia.Lists
{
	/// <summary>
	/// Provides a list of amenities and returns the provided selectedItems as selected values in the returned select.
	/// </summary> 
	public class AmenitiesList : IList
	{
		private static ArrayList _items;

		public string getList(string selectedValue)
		{
			String ret = "";
			// Several choices arrive joined by '|', so "Balcony|Fireplace" marks two options.
			// Matching is exact and case-sensitive, and surrounding spaces prevent a match.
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

		static AmenitiesList()
		{
			_items = new ArrayList(5);
			_items.Add("Balcony");
			_items.Add("Door Person");
			_items.Add("Fireplace");
			_items.Add("Hardwood Floors");
			_items.Add("Washer and Dryer");
		}
	}
}
