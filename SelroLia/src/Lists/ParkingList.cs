/*
 * Emits option markup for a fixed set of parking kinds, from a static list. Several kinds can be
 * marked selected at once.
 */
using System;
using System.Collections;

namespace SelroLia.Lists
{
	public class ParkingList : IList
	{
		private static ArrayList _items;

		public string getList(string selectedValue)
		{
			string list = "";

			// selectedValue holds values joined by '|'. For example, "Garage|Street" marks both
			// Garage and Street, with an exact, case-sensitive match. An empty selection splits
			// into one empty entry, which matches nothing.
			string[] selectedValues = selectedValue.Split(new char[]{'|'});

			ArrayList selected = new ArrayList();

			for(int i=0;i<selectedValues.Length;i++)
			{
				selected.Add(selectedValues[i]);
			}
			
		
			foreach(string item in _items)
			{
				list += "<option value=\"" + item  + "\"";
			
				if(selected.Contains(item))
				{
					list += " selected";
				}

				list += ">" + item + "</option>";
			}

			return list;
		}

		static ParkingList()
		{
			_items = new ArrayList(5);
			_items.Add("Garage");
			_items.Add("None");
			_items.Add("Space");
			_items.Add("Street");
		}
	}
}
