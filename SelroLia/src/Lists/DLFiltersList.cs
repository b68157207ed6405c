/*
 * Builds the option elements for a download filter drop-down whose choices depend on the contact
 * type given to the constructor. The constructor fills this instance's list, always starting with
 * "None" and then adding the filters for that type. getList then writes one option per filter and
 * marks as selected the one equal to the value passed in.
 */
namespace SelroLia.Lists
{
    using System;
    using System.Collections;

    // filter for download ddl

    public class DLFiltersList : IList
    {
        // declarations

        private ArrayList _items;   // array of filters

        // get the combo box list

        public string getList(string selectedValue)
        {
            string ret = "";

            // iterate the list

            foreach (string str in _items)
            {
                // if we're on it, set the selected attribute

                ret += "<option value=\"" + str + "\"";
                // The match is exact and case-sensitive, so "none" does not select "None"; the
                // caller must pass a non-null string.
                if (selectedValue.Equals(str))
                    ret += " selected";
                ret += ">" + str + "</option>";
            }

            return ret;
        }

        // populates the list based on the contact type

        public DLFiltersList(String parm)
        {
            // create the ghe array list

            _items = new ArrayList();
            // "None" is added before the switch for every type, so the list is never empty and
            // "None" is always the first option.
            _items.Add("None");

            // Matching is exact, so "buyer" in lower case falls to the default list. A null parm
            // also reaches the default case.
            switch (parm)
            {
                // buyer

                case "Buyer":
                case "Lessee":
                    _items.Add("City");
                    _items.Add("State");
                    _items.Add("Zip");
                    _items.Add("Company Name");
                    _items.Add("Referred By");
                    _items.Add("Created After");
                    _items.Add("Created Before");
                    _items.Add("Neighborhood");
                    _items.Add("Listing Agent");
                    _items.Add("Selling Agent");
                    break;

                // seller

                case "Seller":
                case "Lessor":
                    _items.Add("City");
                    _items.Add("State");
                    _items.Add("Zip");
                    _items.Add("Referred By");
                    _items.Add("Created After");
                    _items.Add("Created Before");
                    _items.Add("Listing Agent");
                    _items.Add("Selling Agent");
                    break;

                // buyer and seller

                case "Buyer and Seller":
                    // This combined type gets only the six shared filters, without the
                    // neighborhood, company or agent filters.
                    _items.Add("City");
                    _items.Add("State");
                    _items.Add("Zip");
                    _items.Add("Referred By");
                    _items.Add("Created After");
                    _items.Add("Created Before");
                    break;

                // agent

                case "Agent":
                case "Broker":
                    _items.Add("City");
                    _items.Add("State");
                    _items.Add("Zip");
                    // "Agent Office" is offered only for the agent and broker types.
                    _items.Add("Agent Office");
                    _items.Add("Created After");
                    _items.Add("Created Before");
                    break;

                // Any other type gets the five filters common to every list, for six options in
                // all counting "None".
                default:
                    _items.Add("City");
                    _items.Add("State");
                    _items.Add("Zip");
                    _items.Add("Created After");
                    _items.Add("Created Before");
                    break;
            }
        }
    }
}
