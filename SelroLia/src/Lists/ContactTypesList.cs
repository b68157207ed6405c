namespace SelroLia.Lists
{
	using System;
    using System.Collections;
    using Redemption;
    using Contacts;
    using System.Runtime.InteropServices;

	// contact type list

	public class ContactTypesList : IList
	{
        // these fields are static so that the list will only have to be repopulated once in the applicaion's run life

		static private ArrayList _items;   // array of contact types
        /// <summary>
        /// Static, so one sorted list serves every instance. It is filled once from the defaults
        /// plus the types found on contacts; after that, only the change handler adds to it.
        /// </summary>
        static private bool _updateNeeded = true;   // flag indicating if list needs a (re)update

        // event handling

        private static Contact.PropertyChangedHandler _propChangedHandler;   // delegate for listening to ContactPropertyChanged

		// get the combo box list

		public string getList (string selectedValue)
		{
			string ret = "";

			// make sure array is populated

			getTypeList ();

			// iterate the list

			foreach (string str in _items)
			{
				// if we're on it, set the selected attribute

				ret += "<option value=\"" + str + "\"";

				// make Other default if nothing was selected

				if (selectedValue.ToLower().Equals(str.ToLower()) ||
					(str.ToLower().Equals("other") && ret.IndexOf("selected") == -1) )
					ret += " selected";

				// finish the option element

				ret += ">" + str + "</option>";
			}

			return ret;
        }

		// get the array list

		public System.Collections.ArrayList getArrayList ()
        {
            getTypeList();
            return _items;
        }

		// get the type list

		private void getTypeList ()
		{
			// see if the list has to be repopulated

            if (_updateNeeded)
            {
                // get the list to populate from

                Services s = Services.getInstance();
                Microsoft.Office.Interop.Outlook.MAPIFolder folder = s.getContactsFolder();
                Microsoft.Office.Interop.Outlook.Items olItems = folder.Items;

                // initialize arraylist

                initList();

                if (olItems.Count > 0)
                {

                    // get a new safe item

                    Object item = OutlookConstants.getSafeContactItem();

                    // get the mapi stuff

                    MAPIUtils util = new MAPIUtils();

                    // get the table object

                    Redemption.MAPITable olTable = new Redemption.MAPITable();

                    // populate it with the items

                    olTable.Item = olItems;

                    // get the contact type field

                    int[] colArr = { OutlookConstants.getColId("RVCONTACTTYPE") };
                    olTable.Columns = colArr;

                    // go to the first row

                    olTable.GoToFirst();

                    // get the values

                    string pos;
                    Array arr;
                    // Each GetRow call advances the cursor by one row.
                    int rowCnt = olTable.RowCount;

                    // iterate the rows

                    for (int loop = 0; loop < rowCnt; loop ++)
                    {
                        // get the array made up of field values

                        arr = (Array)olTable.GetRow();

                        // first element contains the contact type

                        pos = (string)arr.GetValue(0);

                        // make sure we have a value and our list doesn't already contain it

                        if (pos != null && !_items.Contains(pos) && pos.Length > 0)
                        {
                            _items.Add (pos);
                        }

                        // sort the list
                        _items.Sort ();
                    }
                }

                // be sure to release com references

                ComObjects.release(olItems);
                // The cache is never marked stale again in this class.
                ComObjects.release(folder);

                // set flag reminding that no updates are needed

                _updateNeeded = false;

            }

        }


        // handle delegates

        // listens to any event that a new contact is saved or that one of the contact's properties has been updated

        private static void contactPropertyChanged(Object sender, SelroLia.Contacts.ContactPropertyChangedEventArgs args)
        {
            // get the property that was changed

            string prop = args.getName();

            // Only changes to the contact type matter; a new type is added and the list is
            // re-sorted.
            switch (prop)
            {

                // if it's one that we're listening for

                case "RVCONTACTTYPE":

                    // put the new one in the list if it's not already there

                    if (!_items.Contains(args.getNewVal()))
                    {
                        _items.Add (args.getNewVal());

                        // sort the list
                        _items.Sort ();
                    }

                    break;
            }
        }





        // populates the list with a default set of values

		private static void initList()
		{

			// clear the array list

			_items.Clear ();

			// repopulate it

            _items.Add("Buyer");
            _items.Add("Lessee");
			_items.Add("Seller");
            _items.Add("Lessor");
            _items.Add("Buyer and Seller");
            _items.Add("Agent");
            _items.Add("Broker");
            _items.Add("Assistant");
            _items.Add("Appraiser");
            _items.Add("Attorney");
            _items.Add("Contractor");
            _items.Add("Inspector");
            _items.Add("Mortgage");
            _items.Add("Title Company");
            _items.Add("Virtual Tour");
            _items.Add("Personal");
            _items.Add("Other");
        }


		// class constructor

		static ContactTypesList ()
		{
			// attach a delegate to monitor user contacts

			_propChangedHandler = new SelroLia.Contacts.Contact.PropertyChangedHandler(contactPropertyChanged);
			// The static constructor runs once, before first use, so the subscription is made a
			// single time for the whole run.
			SelroLia.Contacts.Contact.propertyChanged += _propChangedHandler;

            // create ghe array list

            _items = new ArrayList(17);
        }
	}
}
