namespace SelroLia.Lists
{
    using System;
    using System.Collections;

    /// <summary>
    /// A class representtion of the DLStatusList HTML select control.
    /// </summary>
    public class DLStatusList : IList
    {
        // local declarations

        private ArrayList _items;   // array of statuses
        private string _parm;

        // get the combo box list

        public string getList(string selectedValue)
        {
            string ret = "";

            // split the selected value list

            string[] sels = selectedValue.Split('|');
            // selectedValue is a '|'-separated list, so several statuses can be marked at once;
            // "Active|Closed" marks both. An empty string yields one empty piece that matches
            // nothing.
            ArrayList eArr = new ArrayList();
            for (int j=0; j < sels.Length; j++)
                eArr.Add(sels[j]);

            // iterate the list

            foreach (string str in _items)
            {
                // if we're on it, set the selected attribute

                ret += "<option value=\"" + str + "\"";
                // Contains compares with string equality, so matching is exact and case-sensitive.
                if (eArr.Contains(str))
                    ret += " selected";
                ret += ">" + str + "</option>";
            }

            return ret;
        }

        /// <summary>
        /// Initializes a new instance of the DLStatusList class using the specified
        /// parameter to generate its list of default values.
        /// </summary>
        public DLStatusList(String parm)
        {
            // set up

            _parm = parm;
            _items = new ArrayList();

            // populate list based on parameter

            switch (parm)
            {
                // buyer

                case "Buyer":
                // All buyer, seller and lease kinds share the full status set, ending with None.
                case "Seller":
                case "Buyer and Seller":
                case "Lessee":
                case "Lessor":
                    _items.Add ("Prospect");
                    _items.Add ("Active");
                    _items.Add ("Pending");
                    _items.Add ("In Contract");
                    _items.Add ("Closed");
                    _items.Add ("Inactive");
                    _items.Add ("Hold");
                    _items.Add ("None");
                    break;


                // default - no other items allowed

                default:
                    // Every other type, including null, offers only None.
                    _items.Add ("None");
                    break;
            }
        }
    }
}
