namespace SelroLia.Lists
{
    using System;
    using System.Collections;

    // event time list

    public class EventTimeList : IList
    {
        // declarations

        static private ArrayList _items;   // array of Items
        /// <summary>
        /// This list runs parallel to _items: entry i of each belongs to the same option, so both
        /// must be added to together and keep equal length.
        /// </summary>
        static private ArrayList _values;  // array of Values

        // get the combo box list

        public string getList(string selectedValue)
        {
            string ret = "";

            // offer up 30 minute reminder if none specified

            if (selectedValue == null || selectedValue.Length == 0)
            {
                // A null or empty selection falls back to 30 minutes.
                selectedValue = "30";
            }

            // iterate the list

            string item;
            string value;
            for (int i = 0; i < _items.Count; i++)
            {
                // get item

                item = _items[i].ToString();
                // Values are minutes stored as boxed ints and rendered as text, so selectedValue
                // matches on the number. "60" marks 1 hour, and an unlisted value such as "45"
                // marks nothing.
                value = _values[i].ToString();

                // if we're on it, set the selected attribute

                ret += "<option value=\"" + value + "\"";
                if (selectedValue.ToLower().Equals(value.ToLower()))
                    ret += " selected";
                ret += ">" + item + "</option>";
            }

            return ret;
        }

        // static class constructor

        static EventTimeList()
        {

            // populate the list

            _items = new ArrayList(7);
            _values = new ArrayList(7);
            _items.Add("0 minutes"); _values.Add(0);
            _items.Add("5 minutes"); _values.Add(5);
            _items.Add("10 minutes"); _values.Add(10);
            _items.Add("15 minutes"); _values.Add(15);
            _items.Add("30 minutes"); _values.Add(30);
            _items.Add("1 hour"); _values.Add(60);
            _items.Add("2 hours"); _values.Add(120);
            _items.Add("3 hours"); _values.Add(180);
            _items.Add("6 hours"); _values.Add(360);
            // One day is 60 * 24 = 1440 minutes, and two days is 2880.
            _items.Add("1 day"); _values.Add(60 * 24);
            _items.Add("2 days"); _values.Add(60 * 24 * 2);
        }
    }
}
