using System;
using System.Collections;
using System.Text;

namespace SelroLia.Lists
{
    public class CustomFieldsTypesList : IList
    {
        // declarations

        // boolean indicating that we're populating the 'new contact' form
        private bool _newItem = false;

        /// <summary>
        /// This list is static, so all instances share it. Each construction replaces it with a
        /// fresh copy of the defaults through initList.
        /// </summary>
        static private ArrayList _items;   // array of custom field types

        private StringBuilder _sb;   // stringbuilder used to construct list

        // constructor

        public CustomFieldsTypesList(String parm)
        {
            // if this is the 'new' list

            if (parm != null && parm.Equals("new"))
            {
                _newItem = true;
            }

            // populate the list with the default items

            initList();
        }

        // get the combo box list

        public string getList(string selectedValue)
        {

            // insert prompt at position 1

            _sb = new StringBuilder();
            if (_newItem)
            {
                // Unlike the contact group list, the prompt here is always marked selected in
                // "new" mode, whatever selectedValue holds.
                _sb.Append("<option value=\"\" style=\"color:gray\" selected>-Select-</option>");
            }

            // iterate the list

            foreach (string str in _items)
            {
                // if we're on it, set the selected attribute

                _sb.Append("<option value=\"" + str + "\"");
                // The match on the type name is case-sensitive, so "Check Box" matches but "check
                // box" does not.
                if (selectedValue.Equals(str))
                    _sb.Append(" selected");

                _sb.Append(">");
                _sb.Append(str);
                _sb.Append("</option>");
            }

            return (_sb.ToString());
        }

        // populates the list with a default set of values

        private static void initList()
        {

            // create the ghe array list

            _items = new ArrayList(9);
            // The type names double as option values, so selectedValue must carry them exactly as
            // written here.
            _items.Add("Text Field");
            _items.Add("Text Box");
            _items.Add("Drop Down List");
            _items.Add("Multiple List");
            _items.Add("Check Box");
            _items.Add("Currency");
            _items.Add("Date");
            _items.Add("Date & Time");
            _items.Add("Time");
            _items.Add("Read Only");
        }
    }
}
