/*
 * Emits option markup for state ids. They are loaded into a static list from the States table,
 * ordered by id, on the first call. An empty selection falls back to the RVDefaultState option.
 */
using System;
using System.Collections;
using System.Data;

namespace SelroLia.Lists
{
	public class StatesList : IList
	{
		private static ArrayList _items;

		public string getList(string selectedValue)
		{
			string list = "";
		
			if(_items == null)
			{
				initItems();
			}

			// If the option is also missing, the selection becomes "", and no state is marked.
			if(selectedValue == null || selectedValue.Length == 0)
			{
				Options opts = Options.getInstance();
				selectedValue = opts.getOption("RVDefaultState") as string;
				if(selectedValue == null)
				{
					selectedValue = "";
				}
			}
			
			foreach(string item in _items)
			{
				list += "<option value=\"" + item  + "\"";
			
				if(selectedValue.ToLower().Equals(item.ToLower()))
				{
					list += " selected";
				}
				
				list += ">" + item + "</option>";
			}

			return list;
		}

		private void initItems()
		{
			ExternalData ed = ExternalData.getInstance();
			
			DataSet ds = ed.query("select * from States order by id");

			if(ds.Tables.Count > 0)
			{
				// Holds one entry per row of the first table, each taken from its id column.
				_items = new ArrayList(ds.Tables.Count);
				
				foreach(DataRow row in ds.Tables[0].Rows)
				{
					_items.Add(row["id"]);
				}
			}
		}

	}
}
