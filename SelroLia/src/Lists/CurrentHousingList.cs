namespace SelroLia.Lists
{
    using System;
    using System.Collections;

    // current housing list

    public class CurrentHousingList : IList
    {
        // declarations

        static private ArrayList _items;   // array of housing types

        // get the combo box list

        public string getList(string selectedValue)
        {
            string ret = "";

            // iterate the list

            foreach (string str in _items)
            {
                // if we're on it, set the selected attribute

                ret += "<option value=\"" + str + "\"";
                // The match is case-insensitive, so "rent" marks "Rent". The stored text is both
                // the value and the label.
                if (selectedValue.ToLower().Equals(str.ToLower()))
                    ret += " selected";
                ret += ">" + str + "</option>";
            }

            return ret;
        }

        // static class constructor

        static CurrentHousingList()
        {
            // populate the list

            _items = new ArrayList(3);
            _items.Add("Rent");
            _items.Add("Own");
            _items.Add("Other");

        }
    }
}
