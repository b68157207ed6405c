/*
 * Renders the fixed offer statuses as HTML options and selects the one equal to selectedValue,
 * ignoring case.
 */
using System;
using System.Collections;
using System.Web;

namespace SelroLia.Lists
{
	/// <summary>
	/// Provides a list of possible <see cref="BuyerOffer.getStatus"/> values.
	/// </summary>
	public class BuyerOfferStatusList : IList
	{
		private static ArrayList _items;
		public string getList(string selectedValue)
		{
			string ret = "";
			// selectedValue is lowered once here, and each item is lowered in the loop, so e.g.
			// UNDER CONTRACT selects Under Contract.
			selectedValue=selectedValue.ToLower();
			
			foreach(string item in _items)
			{
				ret += "<option value=\""+item+"\"";
				if(selectedValue.Equals(item.ToLower()))
				{
					ret+=" selected";				
				}
				ret += ">"+item+"</option>";
			} 
			return ret;
		}

		static BuyerOfferStatusList()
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
