/*
 * Renders the seven fixed buyer statuses, from Prospect to Hold, as HTML option elements for a
 * status select.
 */
using System;
using System.Collections;
using System.Web;

using SelroLia;

namespace SelroLia.Lists
{
	/// <summary>Provides a list of valid values for "status" in the <see cref="SelroLia.Buyer.Buyer"/>
	/// information page.
	/// </summary>
	public class BuyerStatusList : IList
	{
		private static ArrayList _items;
		public string getList(string selectedValue)
		{
			string ret="";
			
			foreach(string item in _items)
			{
				ret += "<option value=\""+item+"\"";
				// Both sides are lowered, so a stored "in contract" still selects In Contract. A
				// value not in the list selects nothing, and the browser then shows the first
				// option, Prospect.
				if(selectedValue.ToLower().Equals(item.ToLower()))
				{
					ret+=" selected";				
				}
				ret += ">"+item+"</option>";
			} 
			return ret;
		}

		static BuyerStatusList()
		{
			_items = new ArrayList(7);
			_items.Add("Prospect");
			_items.Add("Active");
			_items.Add("Pending");
			_items.Add("In Contract");
			_items.Add("Closed");
			_items.Add("Inactive");
			_items.Add("Hold");
		}
	}
}
