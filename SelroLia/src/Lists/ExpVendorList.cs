using SelroLia;
using System;
using System.Collections;
using System.Data;
using System.Web;

namespace SelroLia.Lists
{
    /// <summary>
    /// Builds a script string holding every distinct non-empty expense vendor, joined by "||", from
    /// a list loaded when the class is constructed.
    /// </summary>
    public class ExpVendorList : IList
    {
        // declarations

        static private ArrayList _items;   // array of vendors

        // get the combo box list

        public string getList(string selectedValue)
        {

            // because this is getting saved in the session, just make a big-ass javascript variable that contains all the vendors

            string ret = "javascript:expVendorList='";

            // iterate the list

            foreach (string str in _items)
            {
                if (!str.Equals(""))
                {
                    // The JavaScript encoding keeps quotes from closing the single-quoted literal,
                    // and the HTML attribute encoding is applied on top of it.
                    ret = ret + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(str)) + "||";
                }
            }

            // get rid of the last "||"

            if (ret.IndexOf("||") != -1)
            {
                // Every added vendor ends in "||", so this only drops the final separator, e.g.
                // "Acme||Zeta||" becomes "Acme||Zeta".
                ret = ret.Substring(0, ret.Length - 2);
            }

            // polish it off

            ret += "';";

            // send it back

            return ret;
        }

        // class constructor

        public ExpVendorList()
        {
            // populate the list with external items

            _items = new ArrayList();

            // _items is static, so each new instance reloads the list that every instance reads.
            string vendor = "";

            // get the expense vendors from the data store

            ExternalData exData = ExternalData.getInstance();
            DataSet ds = exData.query("SELECT DISTINCT rvExpVendor FROM Expenses ORDER BY rvExpVendor");

			// get the rows

			if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
			{
				// iterate the rows

				DataRowCollection coll = ds.Tables[0].Rows;
				foreach (DataRow row in coll)
				{
					// get vendor name

					if (row["rvExpVendor"] != System.DBNull.Value)
					{
					    vendor = (String)row["rvExpVendor"];

					    // make sure it has data and we're not double-adding it

					    if (!vendor.Equals("") && !_items.Contains(vendor))
					    {
						    _items.Add(vendor);
					    }
                    }
				}
			}
        }
    }
}
