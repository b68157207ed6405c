/*
 * Builds an HTML option list of Outlook contacts whose RVCONTACTTYPE property matches one to three
 * contact types chosen by the list type. The constructor maps the list type to those types and,
 * for spouse lists, to one contact to leave out. getList restricts the contacts folder with a
 * filter built from them and writes one option per contact, keyed by EntryID.
 */
using System;
using System.Web;

using SelroLia;
using SelroLia.Logging;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace SelroLia.Lists
{
	/// <summary>
	/// Summary description for BuyerContactList.
	/// </summary>
	public class BuyerContactList : IList
	{
		private string _subType;
        /// <summary>
        /// Empty strings mean the extra types are unused; getList checks their length before adding
        /// OR clauses.
        /// </summary>
        private string _subType2 = "";
        private string _subType3 = "";
        /// <summary>
        /// EntryID left out of the list. It is set from parm only for the spouse list types.
        /// </summary>
        private string _ignoreContact = "";
		public BuyerContactList(ListConstants.ListTypes listType, string parm)
		{    
			switch(listType)
			{
				case ListConstants.ListTypes.AttorneyContactList:
					_subType = "Attorney";
					break;
				case ListConstants.ListTypes.MortgageContactList:
					_subType = "Mortgage";
					break;
				case ListConstants.ListTypes.InspectorContactList:
					_subType = "Inspector";
					break;
				case ListConstants.ListTypes.AppraiserContactList:
					_subType = "Appraiser";
					break;
				case ListConstants.ListTypes.ContractorContactList:
					_subType = "Contractor";
					break;
				case ListConstants.ListTypes.TitleCompanyList:
					_subType = "Title Company";
					break;
				case ListConstants.ListTypes.VirtualTourList:
					_subType = "Virtual Tour";
					break;
				case ListConstants.ListTypes.AgentList:
					_subType = "Agent";
					break;
				case ListConstants.ListTypes.BuyerSpouseList:
					_subType = "Buyer";
					_subType2 = "Buyer and Seller";
					_ignoreContact = parm;
					break;
				case ListConstants.ListTypes.BuyerSellerSpouseList:
					_subType = "Buyer";
					_subType2 = "Buyer and Seller";
					_subType3 = "Seller";
					_ignoreContact = parm;
					break;
				case ListConstants.ListTypes.SellerSpouseList:
					_subType = "Seller";
					_subType2 = "Buyer and Seller";
					_ignoreContact = parm;
					break;
				case ListConstants.ListTypes.AssistantList:
					_subType = "Assistant";
					break;
				case ListConstants.ListTypes.BrokerList:
					_subType = "Broker";
					break;
				case ListConstants.ListTypes.RenterSpouseList:
					_subType = "Lessee";
					_ignoreContact = parm;
					break;
				case ListConstants.ListTypes.LessorSpouseList:
					_subType = "Lessor";
					_ignoreContact = parm;
					break;
				// An unknown list type is only logged. _subType stays null, so the filter compares
				// against an empty value.
				default:
					Log.getInstance().log(LogConstants.LogCategories.Error, 
						LogConstants.LogPriorities.High, 
						"Unsupported list type for BuyerContactList: " + listType);
					break;
			}
		}

		public string getList(string selectedValue)
		{
			string ret = "";
			Outlook.MAPIFolder folder = Services.getInstance().getContactsFolder();
			Outlook.Items myItems = folder.Items; 
			// E.g. BuyerSellerSpouseList gives [RVCONTACTTYPE] = 'Buyer' OR [RVCONTACTTYPE] =
			// 'Buyer and Seller' OR [RVCONTACTTYPE] = 'Seller'.
			string selectFilter = "[RVCONTACTTYPE] = '"+_subType+"'";
			if(_subType2.Length>0)
			{
				selectFilter+= " OR [RVCONTACTTYPE] = '"+_subType2+"'";
			}
			if(_subType3.Length>0)
			{
				selectFilter+= " OR [RVCONTACTTYPE] = '"+_subType3+"'";
			}
			
            Outlook.Items sItems = myItems.Restrict(selectFilter);

			// The None entry has no value attribute, so a form submits its text, None, when it is
			// chosen.
			ret += "<option style=\"color:gray\">None</option>";
			// Outlook collections are one-based, so the loop runs from 1 to Count inclusive.
			for(int i = 1; i <= sItems.Count; i++)
			{
                // Items that are not contacts come back null from the as cast and are skipped.
                Outlook.ContactItem ci = sItems.Item(i) as Outlook.ContactItem;
				if(ci != null && !ci.EntryID.Equals(_ignoreContact))
				{
					ret+="<option value=\""+ci.EntryID+"\"";
					if(ci.EntryID.Equals(selectedValue))
					{
						ret+=" selected";				
					}
					ret += ">"+ci.FullName+"</option>";
				}
			} 
			return ret;
		}
	}
}
