using System;
using System.Collections;
using System.Text;

namespace SelroLia.Lists
{
    public class ContactMainAreasTypesList : IList
    {
        // boolean indicating that we're populating the 'new contact' form
        private bool _newItem = false;

        private ArrayList _items;    // array of contact types
        private StringBuilder _sb;   // stringbuilder used to construct list

        // constructor

        public ContactMainAreasTypesList(String parm)
        {
            // if this is the 'new' list

            if (parm != null && parm.Equals("new"))
            {
                // Any parm other than exactly "new", including null, leaves the prompt off.
                _newItem = true;
            }

            // set up array list

            _items = new ArrayList(8);
            // Each entry is "label=value". The text before '=' is shown, and the text after is the
            // option value that selectedValue is matched against, e.g. "Buyer Group".
            _items.Add("Buyers=Buyer Group");
            _items.Add("Listings/Sellers=Seller Group");
            _items.Add("Lessees=Renter Group");
            _items.Add("Lessors=Lessor Group");
            _items.Add("Agents/Brokers=Agent Group");
            _items.Add("Other=Other Group");
            _items.Add("Personal=Personal Group");
            // The custom label is read from the options on every construction; only the value
            // after '=' is fixed.
            _items.Add(Options.getInstance().getOption("customContactName") + "=Custom Group");
        }

        // get the combo box list

        public string getList(string selectedValue)
        {
            // insert prompt at position 1

            _sb = new StringBuilder();
            // The gray -Select- prompt with an empty value appears only on the "new" form, and is
            // marked when selectedValue is empty.
            if (_newItem)
            {
                _sb.Append("<option value=\"\" style=\"color:gray\"");
                if (selectedValue.Equals(""))
                {
                    _sb.Append(" selected");
                }
                _sb.Append(">-Select-</option>");
            }

            // iterate the list
            foreach (string str in _items)
            {
                String[] split = str.Split('=');

                // if we're on it, set the selected attribute

                _sb.Append("<option value=\"" + split[1] + "\"" +
                    (selectedValue.Equals(split[1]) ? " selected" : "") +
                    ">" + split[0] + "</option>");
            }
            return (_sb.ToString());
        }
    }
}
