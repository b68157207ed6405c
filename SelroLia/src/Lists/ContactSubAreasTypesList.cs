using System;
using System.Collections;
using System.Text;

namespace SelroLia.Lists
{
    /// <summary>
    /// Builds the sub-area options for one contact group.
    /// </summary>
    public class ContactSubAreasTypesList : IList
    {
        // boolean indicating that we're populating the 'new contact' form
        private bool _newItem = false;

        private ArrayList _items = new ArrayList();    // array of contact types
        private StringBuilder _sb;   // stringbuilder used to construct list

        // constructor

        public ContactSubAreasTypesList(String parm)
        {
            // if there's a parameter
            if (parm != null)
            {

                // split it up

                string[] split = parm.Split('=');
                // parm has the form "flag=group", e.g. "new=Buyer Group". Without '=', the whole
                // string serves as both flag and group.
                string main = "";

                parm = split[0];
                main = split.Length > 1 ? split[1] : split[0];

                // if this is the 'new' list

                if (parm.Equals("new"))
                {
                    // Set only when the part before '=' is exactly "new". A null parm leaves the
                    // list empty and gives no prompt.
                    _newItem = true;
                }

                switch (main)
                {

                    // Buyer Group

                    case "Buyer Group":
                        setBuyersList();
                        break;

                    // Seller Group

                    case "Seller Group":
                        setSellersList();
                        break;

                    // Renter Group

                    case "Renter Group":
                        setLesseesList();
                        break;

                    // Lessor Group

                    case "Lessor Group":
                        setLessorsList();
                        break;

                    // Agent Group, Other Group, Personal Group, Custom Group

                    case "Agent Group":
                    case "Other Group":
                    case "Personal Group":
                    case "Custom Group":
                        setAgentsList();
                        break;

                    // Any unknown group gets the same two entries as the agent groups.
                    default:
                        setAgentsList();
                        break;
                }
            }
        }

        // get the combo box list

        public string getList(string selectedValue)
        {
            // insert prompt at position 1

            _sb = new StringBuilder();
            if (_newItem)
            {
                // The prompt appears only for new items and is selected when selectedValue is
                // empty; selectedValue must not be null.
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
                // Each entry is "Label=value" with exactly one '='.
                String[] split = str.Split('=');

                // if we're on it, set the selected attribute

                _sb.Append("<option value=\"" + split[1] + "\"" +
                    (selectedValue.StartsWith(split[1]) ? " selected" : "") +
                    ">" + split[0] + "</option>");
            }
            return (_sb.ToString());
        }

        // sets the sub-areas list

        private void setBuyersList()
        {
            // re-populate the array list

            _items = new ArrayList(7);
            _items.Add("Details:Info=details:info");
            _items.Add("Details:Financial=details:financial");
            _items.Add("Details:Search=details:search");
            _items.Add("Details:Misc=details:misc");
            _items.Add("Offers=offers");
            _items.Add("Showings=showings");
            _items.Add("Expenses=expenses");
        }

        // sets the sub-areas list

        private void setSellersList()
        {
            // re-populate the array list

            _items = new ArrayList(6);
            _items.Add("Details:Info=details:info");
            _items.Add("Details:Misc=details:misc");
            _items.Add("Listings=listings");
            _items.Add("Offers=offers");
            _items.Add("Showings=showings");
            _items.Add("Expenses=expenses");
        }

        // sets the sub-areas list

        private void setLesseesList()
        {
            // re-populate the array list

            _items = new ArrayList(6);
            // The renter list has the same entries as the buyer list.
            _items.Add("Details:Info=details:info");
            _items.Add("Details:Financial=details:financial");
            _items.Add("Details:Search=details:search");
            _items.Add("Details:Misc=details:misc");
            _items.Add("Offers=offers");
            _items.Add("Showings=showings");
            _items.Add("Expenses=expenses");
        }

        // sets the sub-areas list

        private void setLessorsList()
        {
            // re-populate the array list

            _items = new ArrayList(5);
            // The lessor list has the same entries as the seller list.
            _items.Add("Details:Info=details:info");
            _items.Add("Details:Misc=details:misc");
            _items.Add("Listings=listings");
            _items.Add("Offers=offers");
            _items.Add("Showings=showings");
            _items.Add("Expenses=expenses");
        }

        // sets the sub-areas list

        private void setAgentsList()
        {
            // re-populate the array list

            _items = new ArrayList(2);
            _items.Add("Details:Info=details:info");
            _items.Add("Details:Misc=details:misc");
        }
    }
}
