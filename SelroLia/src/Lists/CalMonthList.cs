namespace SelroLia.Lists
{
    using System;
    using System.Collections;

    // month list

    public class CalMonthList : IList
    {
        // declarations

        static private ArrayList _items;   // array of month names

        // get the combo box list

        public string getList(string selectedValue)
        {
            string ret = "";
            // The counter is 1-based and advances with the list, so selectedValue must be the
            // month number as text. "3" marks March, while "03" or "March" marks nothing.
            int month = 1;

            foreach (string str in _items)
            {
                // if we're on it, set the selected attribute

                ret += "<option value=\"" + str  + "\"";
                if (selectedValue.Equals(month.ToString()))
                    ret += " selected";
                ret += ">" + str + "</option>";
                month ++;
            }

            return ret;
        }

        // static class constructor

        static CalMonthList ()
        {
            // populate the array list

            _items = new ArrayList(12);
            // Keep January to December in order, since position decides which number each name is
            // matched against.
            _items.Add("January");
            _items.Add("February");
            _items.Add("March");
            _items.Add("April");
            _items.Add("May");
            _items.Add("June");
            _items.Add("July");
            _items.Add("August");
            _items.Add("September");
            _items.Add("October");
            _items.Add("November");
            _items.Add("December");

        }
    }
}
