/*
 * Emits option markup for phone kinds. Each value is derived from the display name, and the name
 * is shown as the option text.
 */
using System;
using System.Collections;

namespace SelroLia.Lists
{
	public class PhoneTypesList : IList
	{
		private static ArrayList _items;

		public string getList(string selectedValue)
		{
			string list = "";
			string val;

			foreach(string item in _items)
			{
				// For example, "Mobile" becomes "RVCONTACTMOBILE". The comparison below is
				// case-sensitive, so the selection must use this exact upper-case form.
				val = "RVCONTACT" + item.ToUpper();
				list += "<option value=\"" + val + "\"";
			
				if(selectedValue.Equals(val))
				{
					list += " selected";
				}
				list += ">" + item + "</option>";
			}

			return list;
		}

		static PhoneTypesList()
		{
			_items = new ArrayList(6);
			_items.Add("Home");
			_items.Add("Mobile");
			_items.Add("Work");
			_items.Add("Fax");
			_items.Add("Pager");
			_items.Add("Other");
		}
	}
}
