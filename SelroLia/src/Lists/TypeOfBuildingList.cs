/*
 * Turns a fixed list of five building types into HTML option elements, marking as selected each
 * type named in a pipe-separated input. The static constructor fills the list once, and every
 * instance shares it.
 */
using System;
using System.Collections;

namespace SelroLia.Lists
{
	public class TypeOfBuildingList : IList
	{
		static private ArrayList _items;
		
		static TypeOfBuildingList() 
		{
			_items = new ArrayList(6);
			
			_items.Add("Duplex");
			_items.Add("Flat");
			_items.Add("Hi-rise");
			_items.Add("Lo-rise");
			_items.Add("Simplex");
		}
		
		public TypeOfBuildingList()
		{
		}

		public string getList(string selectedValue)
		{
			string returnString = "";

			// selectedValue must not be null. For example, "Flat|Simplex" marks those two options
			// as selected; matching is exact and case-sensitive, so "flat" selects nothing.
			string[] selected = selectedValue.Split('|') ;

			ArrayList selectedArray =  new ArrayList() ;
			
			for (int count = 0; count < selected.Length ; count++ )
			{	
				selectedArray.Add(selected[count]);
			}

			foreach (string item in _items)
			{
				returnString += "<option value=\"" + item + "\"";
						
				if (selectedArray.Contains(item))
				{
					returnString += " selected";
				}
		
				returnString += ">" + item + "</option>";
			}

			return returnString;
		}
	}
}
