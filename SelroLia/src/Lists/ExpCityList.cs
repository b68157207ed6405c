using SelroLia;
using System;
using System.Collections;
using System.Data;
using System.Web;

namespace SelroLia.Lists
{
    /// <summary>
    /// Builds a script string holding every distinct non-empty expense city, joined by "||", from a
    /// list loaded when the class is constructed.
    /// </summary>
    public class ExpCityList : IList
    {
        // declarations

        static private ArrayList _items;   // array of cities


        // get the combo box list

        public string getList(string selectedValue)
        {

            // because this is getting saved in the session, just make a big-ass javascript variable that contains all the cities

            string ret = "javascript:expCityList='";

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
                // Every added city ends in "||", so this only drops the final separator, e.g.
                // "Austin||Dallas||" becomes "Austin||Dallas".
                ret = ret.Substring(0, ret.Length - 2);
            }

            // polish it off

            ret += "';";

            // send it back

            return ret;
        }

        // class constructor

        public ExpCityList()
        {
            // populate the list with external items

            _items = new ArrayList();

            // _items is static, so each new instance reloads the list that every instance reads.
            string city = "";

            // get the expense cities from the data store

            ExternalData exData = ExternalData.getInstance();
            DataSet ds = exData.query("SELECT DISTINCT rvExpCity FROM Expenses ORDER BY rvExpCity");

			// get the rows

			if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
			{
				// iterate the rows

				DataRowCollection coll = ds.Tables[0].Rows;
				foreach (DataRow row in coll)
				{
					// get cityname

					if (row["rvExpCity"] != System.DBNull.Value)
					{
					    city = (String)row["rvExpCity"];

					    // make sure it has data and we're not double-adding it

					    if (!city.Equals("") && !_items.Contains(city))
					    {
						    _items.Add(city);
					    }
                    }
				}
			}
        }
    }
}
