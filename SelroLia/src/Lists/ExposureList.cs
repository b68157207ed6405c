namespace SelroLia.Lists
{
    using System;
    using System.Collections;

    // exposure list

    public class ExposureList : IList
    {
        // declarations

        static private ArrayList _items;   // array of exposures

        // get the combo box list

        public string getList(string selectedValue)
        {
            string ret = "";

            // split the selected value list

            string[] sels = selectedValue.Split('|');
            // selectedValue is '|'-separated, so every listed direction is marked, e.g.
            // "North|East". Matching is exact and case-sensitive.
            ArrayList eArr = new ArrayList();
            for (int j=0; j < sels.Length; j++)
                eArr.Add(sels[j]);

            // iterate the list

            foreach (string str in _items)
            {
                // if we're on it, set the selected attribute

                ret += "<option value=\"" + str + "\"";
                if (eArr.Contains(str))
                    ret += " selected";
                ret += ">" + str + "</option>";
            }

            return ret;
        }

        // class constructor

        static ExposureList()
        {
            // populate the list

            _items = new ArrayList(5);
            // There are four fixed directions, and each is both value and label.
            _items.Add("North");
            _items.Add("South");
            _items.Add("East");
            _items.Add("West");
        }
    }
}
