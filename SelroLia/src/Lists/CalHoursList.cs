namespace SelroLia.Lists
{
    using System;
    using System.Collections;

    // calendar item hours list

    public class CalHoursList : IList
    {
        // declarations

        static private ArrayList _items;   // array of hour times

        // get the combo box list

        public string getList(string selectedValue)
        {
            string ret = "";

            TimeSpan spanToMatch, span;
            // A non-empty selectedValue must parse as a time, or Convert.ToDateTime throws a
            // FormatException; spanToMatch is the time the first later slot is compared against.
            bool selectPosted;

            // if there's a posted time

            if (selectedValue.Length > 0)
            {
                // get the posted time

                spanToMatch = Convert.ToDateTime(selectedValue).TimeOfDay;
                selectPosted = true;
            }

            // no time was posted

            else
            {
                // get noon time

                spanToMatch = Convert.ToDateTime("12:00pm").TimeOfDay;
                // Empty input falls back to noon. "12:00 PM" is not an exact match for the empty
                // string and the time test is strictly later, so the slot marked is 12:30 PM.
                selectPosted = true;
            }

            // iterate the list

            foreach(string str in _items)
            {
                // if we're on it, set the selected attribute

                ret += "<option value=\"" + str + "\"";
                // An exact, case-insensitive match marks the slot, e.g. "9:30 am" marks "9:30 AM".
                if(selectedValue.ToLower().Equals(str.ToLower())) ret += " selected";

                // else if needed, compare times

                if (selectPosted)
                {
                    // get the time at this spot

                    span = Convert.ToDateTime(str).TimeOfDay;

                    // if it hasn't been marked and we're past it

                    if (ret.IndexOf("selected") == -1 && span.TotalMinutes > spanToMatch.TotalMinutes)
                    {
                        // Only the first slot strictly after spanToMatch is marked, because the
                        // check scans the whole string built so far for "selected". A posted 9:15
                        // AM marks 9:30 AM. A posted 9:30 AM is marked by the exact match, so
                        // 10:00 AM is not. A time after 11:30 PM marks nothing.
                        ret += " selected";
                    }
                }

                // finish the option element

                ret += ">" + str + "</option>";
            }

            return ret;
        }

        // static class constructor

        static CalHoursList ()
        {
            // populate the list

            _items = new ArrayList(48);
            // There are 48 slots from midnight in ascending order. The order matters because the
            // time test marks the first later slot, and every entry must parse with
            // Convert.ToDateTime.
            _items.Add("12:00 AM");
            _items.Add("12:30 AM");
            _items.Add("1:00 AM");
            _items.Add("1:30 AM");
            _items.Add("2:00 AM");
            _items.Add("2:30 AM");
            _items.Add("3:00 AM");
            _items.Add("3:30 AM");
            _items.Add("4:00 AM");
            _items.Add("4:30 AM");
            _items.Add("5:00 AM");
            _items.Add("5:30 AM");
            _items.Add("6:00 AM");
            _items.Add("6:30 AM");
            _items.Add("7:00 AM");
            _items.Add("7:30 AM");
            _items.Add("8:00 AM");
            _items.Add("8:30 AM");
            _items.Add("9:00 AM");
            _items.Add("9:30 AM");
            _items.Add("10:00 AM");
            _items.Add("10:30 AM");
            _items.Add("11:00 AM");
            _items.Add("11:30 AM");
            _items.Add("12:00 PM");
            _items.Add("12:30 PM");
            _items.Add("1:00 PM");
            _items.Add("1:30 PM");
            _items.Add("2:00 PM");
            _items.Add("2:30 PM");
            _items.Add("3:00 PM");
            _items.Add("3:30 PM");
            _items.Add("4:00 PM");
            _items.Add("4:30 PM");
            _items.Add("5:00 PM");
            _items.Add("5:30 PM");
            _items.Add("6:00 PM");
            _items.Add("6:30 PM");
            _items.Add("7:00 PM");
            _items.Add("7:30 PM");
            _items.Add("8:00 PM");
            _items.Add("8:30 PM");
            _items.Add("9:00 PM");
            _items.Add("9:30 PM");
            _items.Add("10:00 PM");
            _items.Add("10:30 PM");
            _items.Add("11:00 PM");
            _items.Add("11:30 PM");
        }
    }
}
