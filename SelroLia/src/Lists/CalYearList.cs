namespace SelroLia.Lists
{
    using System;
    using System.Collections;

    // calendar year list

    public class CalYearList : IList
    {
        // declarations

        static private ArrayList _items;   // array of years

        // get the combo box list

        public string getList(string selectedValue)
        {
            string ret = "";

            // iterate the list

            foreach(string str in _items)
            {
                // if we're on it, set the selected attribute

                ret += "<option value=\"" + str + "\"";
                if(selectedValue.ToLower().Equals(str.ToLower()))
                    ret += " selected";

                // finish the option element

                ret += ">" + str + "</option>";
            }

            return ret;
        }

        // static class constructor

        static CalYearList ()
        {
            // populate the list

            _items = new ArrayList();

            // get current year

            int this_year = System.DateTime.Now.Year;

            // start 99 years ago and end 10 years in the future

            int start = this_year - 99;
            // The range is inclusive and is fixed from the clock at first use of the class. It
            // holds 110 years, from the current year minus 99 to plus 10, for the life of the
            // process.
            int end = this_year + 10;

            // add years to the list

            for(int i=start; i<=end; i++)
            {
                _items.Add(i.ToString());
            }

        }
    }
}
