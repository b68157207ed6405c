using SelroLia;
using System;
using System.Collections;
using System.Data;

namespace SelroLia.Lists
{
    public class ExpPaymentList : IList
    {
        // declarations

        static private ArrayList _items;   // array of payment types

        // get the combo box list

        public string getList(string selectedValue)
        {
            string ret = "";

            // iterate the list

            foreach (string str in _items)
            {
                // if we're on it, set the selected attribute

                ret += "<option value=\"" + str + "\"";
                if (selectedValue.ToLower().Equals(str.ToLower()))
                    ret += " selected";
                ret += ">" + str + "</option>";
            }

            return ret;
        }

        // class constructor

        public ExpPaymentList()
        {
            // populate the list with external items

            _items = new ArrayList();

            // get the payment types from the data store

            ExternalData exData = ExternalData.getInstance();
            // Each construction reloads the shared static list from the payment rows, sorted by
            // description.
            DataSet ds = exData.query("SELECT description FROM ExpenseTypes WHERE expType = 'payment' ORDER BY description");

			// get the rows

			if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
			{
				// iterate the rows

				DataRowCollection coll = ds.Tables[0].Rows;
				// With no rows the list stays empty and getList returns an empty string. A
				// database null description fails the string cast.
				foreach (DataRow row in coll)
				{
					// add the payment type

					_items.Add((String)row["description"]);
				}
			}
        }
    }
}
