/*
 * Queries the Properties table and emits one option per row, with the property id as the value and
 * the address as the text. A "Select Address" placeholder is added when nothing is selected.
 */
using System.Data;

namespace SelroLia.Lists
{
	public class PropertyAddressList : IList
	{
		public string getList(string selectedValue)
		{
			ExternalData ed = ExternalData.getInstance();
			
			DataSet ds;
			bool selFlg = false;
			
			ds = ed.query("select RVPiAddress,RVPiPropertyId from Properties");
			
			string list = "";

			// With no table or no rows, only a placeholder with value -1 is returned, and the
			// selection is ignored.
			if(ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
			{
				list = "<option value=\"-1\">No Seller Properies</option>";
				return list;
			}
			

			DataRowCollection rows = ds.Tables[0].Rows;

			string addr,id;

			foreach(DataRow item in rows)
			{
				id = item["RVPiPropertyId"].ToString();
				addr = item["RVPiAddress"].ToString();
				
				list += "<option value=\"" + id + "\"";
				
				// Exact string comparison against the id text. When no id matches, for example
				// with selection "", the selected placeholder with value -1 is prepended.
				if(id == selectedValue)
				{
					list += " selected";
					selFlg = true;
				}
				
				list += ">" + addr + "</option>";
			}
			

			if(!selFlg)
			{
				list = "<option value=\"-1\" selected>Select Address</option>" + list;
			}


			return list;
		}
	}
}
