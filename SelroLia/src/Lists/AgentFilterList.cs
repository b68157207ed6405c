using System;
using System.Collections;
using System.Web;

using SelroLia;

namespace SelroLia.Lists
{
	/// <summary>Contains the options to be used in a "listing" view to determine how to restrict the view.
	/// Used in the buyer and seller filter lists.
	/// <all/>
	/// <agent/>
	/// <search/>
	/// <status/>
	/// </summary>
	public class AgentFilterList : IList
	{
		private static ArrayList _items;
		/// <summary>
		/// Option values are lowercased while the shown text keeps its case. The selection matches
		/// ignoring case, and selectedValue must not be null.
		/// </summary>
		public string getList(string selectedValue)
		{
			string ret = "";
			foreach(string item in _items)
			{
				ret += "<option value=\""+item.ToLower()+"\"";
				if(selectedValue.ToLower().Equals(item.ToLower()))
				{
					ret+=" selected";				
				}
				ret += ">"+item+"</option>";
			} 
			return ret;
		}

		static AgentFilterList()
		{
			_items = new ArrayList(3);
			_items.Add("All");
			_items.Add("Search");
			_items.Add("Type");
		}
	}
}
