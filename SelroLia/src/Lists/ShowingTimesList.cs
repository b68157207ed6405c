/*
 * Emits option markup for showing durations. Readable labels are shown as the text, and the
 * matching minute counts are used as the values.
 */
using System;
using System.Collections;

namespace SelroLia.Lists
{
	public class ShowingTimesList : IList
	{
		private static ArrayList _items;
		private static ArrayList _values;

		public string getList(string selectedValue)
		{

			string list = "";

			string item = "";
			string itemVal = "";

			for(int i =0; i < _items.Count;i++)
			{
				item = _items[i].ToString();
				// _items and _values are parallel lists: the label at index i pairs with the
				// minutes at index i. For example, "2 hours" pairs with 120, so the selection
				// "120" picks it. Adding to one list without the other breaks every later pair.
				itemVal = _values[i].ToString();

				list += "<option value=\"" + itemVal  + "\"";
			
				if(selectedValue.ToLower().Equals(itemVal.ToLower()))
				{
					list += " selected";
				}

				list += ">" + item + "</option>";
			}

			return list;
		}

		static ShowingTimesList()
		{
			
			_items = new ArrayList();
			_values = new ArrayList();
			
			_items.Add("30 minutes");
			_values.Add(30);
			_items.Add("1 hour");
			_values.Add(60);
			_items.Add("2 hours");
			_values.Add(120);
			_items.Add("3 hours");
			_values.Add(180);
			_items.Add("6 hours");
			_values.Add(360);
			_items.Add("1 day");
			_values.Add(1440);
			_items.Add("2 days");
			_values.Add(2880);
		}
	}
}
