namespace SelroLia.Lists
{
    using System;
    using System.Collections;

    // email types list

    public class EmailTypesList : IList
    {
        // declarations

        static private ArrayList _items;   // array of email types

        // get the combo box list

        public string getList(string selectedValue)
        {
            string ret = "";
            string val = "";

            // iterate the list

            foreach (string str in _items)
            {
                // make fields with same name in contact sound

                val = "RVCONTACT" + str.ToUpper();

                // if we're on it, set the selected attribute

                ret += "<option value=\"" + val + "\"";
                // Values take the form "RVCONTACT" plus the upper-cased name, so "Email2" becomes
                // "RVCONTACTEMAIL2". selectedValue must match that exactly, while the label stays
                // "Email2".
                if (selectedValue.Equals(val))
                    ret += " selected";
                ret += ">" + str + "</option>";
            }

            return ret;
        }

        // class constructor

        static EmailTypesList()
        {
            // populate the list

            _items = new ArrayList(3);
            _items.Add("Email1");
            _items.Add("Email2");
            _items.Add("Email3");
        }
    }
}
