/*
 * Builds option markup for "other" contact types by combining a fixed set of defaults with types
 * found on Outlook contacts. The static constructor marks the static list stale and subscribes to
 * Contact.propertyChanged. The first getList call then resets the defaults, scans the contacts
 * folder and clears the flag, so the scan runs once. After that, each RVCONTACTTYPE property
 * change appends any value not yet present and re-sorts the list.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using SelroLia.Contacts;
using SelroLia.Lists;
using OutlookConstants=SelroLia.OutlookConstants;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace SelroLia.Lists
{
	public class OtherTypesList : IList
	{
		/// <summary>
		/// Holds the delegate that the static constructor adds to Contact.propertyChanged; nothing
		/// in this class removes it.
		/// </summary>
		private static Contact.PropertyChangedHandler _propChangedHandler;

		private static ArrayList _items;
		private static bool _updateNeeded;

		public OtherTypesList()
		{
		}

		public string getList(string selectedValue)
		{

			string list = "";
			
			// Must run before the loop, so that the first call renders the scanned types instead
			// of an empty list.
			getTypeList();
			
			foreach(string item in _items)
			{
				list += "<option value=\"" + item  + "\"";
			
				// If no option before "Other" was marked selected, "Other" becomes the default.
				// The check searches the markup built so far for the word selected.
				if(selectedValue.ToLower().Equals(item.ToLower()) ||
					(item.ToLower().Equals("other") && list.IndexOf("selected") == -1))
				{
					list += " selected";
				}
				list += ">" + item + "</option>";
			}

			return list;
		}
		
		
		private void getTypeList()
		{
			if(_updateNeeded)
			{
				initList();
				Services svcs = Services.getInstance();
				Outlook.MAPIFolder contactsFolder = svcs.getContactsFolder();
				Outlook.Items items,res;
				items = contactsFolder.Items;
				
				// Restrict narrows the contacts to those whose RVContactTypeGroup property equals
				// 'Other Group'.
				string str = "[RVContactTypeGroup] = 'Other Group'";

				res = items.Restrict(str);
				
				if(res.Count > 0)
				{
					OutlookConstants.getSafeContactItem();
					
					// The MAPITable reads only the RVCONTACTTYPE column over the restricted items,
					// one row per GetRow call starting from the first.
					Redemption.MAPITable table = new Redemption.MAPITable();
					
					table.Item = res;

					int[] colIds = new int[1];
					colIds[0] = OutlookConstants.getColId("RVCONTACTTYPE");
					table.Columns = colIds;

					table.GoToFirst();

					Array columns;

					for(int i = 0; i < table.RowCount; i++)
					{
						columns =(Array) table.GetRow();
						str = columns.GetValue(0) as string;
		
						// Skips null or non-string values and types already present. Sorting keeps
						// the defaults and the scanned types in alphabetical order.
						if(str != null && !_items.Contains(str))
						{
							_items.Add(str);
						}	
						_items.Sort();
					}	
				}	

				ComObjects.release(res);
				ComObjects.release(contactsFolder);
			}
		}
			
		private static void contactPropertyChanged(object sender, ContactPropertyChangedEventArgs args)
		{
			string name;

			name = args.getName();
			
			switch(name)
			{
				case "RVCONTACTTYPE":
					// Adds a new type straight from the event's value, without rescanning the
					// folder.
					if(!_items.Contains(args.getNewVal()))
					{
						_items.Add(args.getNewVal());
						_items.Sort();
					}
					break;
			}

		}

		private static void initList()
		{
			// Clearing first prevents duplicate defaults. Setting _updateNeeded to false is what
			// limits the folder scan to one run.
			_items.Clear();

			_items.Add("Appraiser");
			_items.Add("Attorney");
			_items.Add("Contractor");
			_items.Add("Inspector");
			_items.Add("Mortgage");
			_items.Add("Title Company");
			_items.Add("Virtual Tour");
			_items.Add("Other");

			_updateNeeded = false;
		}

		static OtherTypesList()
		{
			_updateNeeded = true;

			_propChangedHandler = new Contact.PropertyChangedHandler(contactPropertyChanged);
			
			Contact.propertyChanged += _propChangedHandler;
			
			_items = new ArrayList(8);
		}

		
	}
}
