/*
 * Renders the fixed agent types as HTML option elements and marks the one equal to selectedValue,
 * ignoring case, as selected.
 */
using System;
using System.Collections;

namespace SelroLia.Lists
{
	/// <summary>
	/// Summary description for AgentTypeList.
	/// </summary>
	public class AgentTypeList : IList
	{
		private static ArrayList _items;    
		public string getList(string selectedValue)
		{
			string ret = "";

			foreach(string item in _items)
			{
				ret += "<option value=\""+item+"\"";
				// Values keep their original case, e.g. a selectedValue of broker selects the
				// option with value Broker.
				if(selectedValue.ToLower().Equals(item.ToLower()))
				{
					ret+=" selected";				
				}
				ret += ">"+item+"</option>";
			} 
			return ret;
		}

		static AgentTypeList()
		{
			_items = new ArrayList(3);
			_items.Add("Agent");
			_items.Add("Broker");
			_items.Add("Assistant");
		}		
	}
}
