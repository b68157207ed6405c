/*
 * Builds the HTML for one sub-area of a contact's page. The area is chosen by the subId string,
 * looked up in a shared static table that maps each name to an index from 0 to 28. Most indexes
 * load a static template, whose tags are then filled with the contact's own properties. The rest
 * hand the whole job to another page object from PagesFactory. getPage must run before getValue,
 * because getValue reads the contact that getPage loads.
 */
using System;
using System.Collections;
using Outlook = Microsoft.Office.Interop.Outlook;
using SelroLia.Contacts;

namespace SelroLia.Pages
{
	public class ContactSubInfoSingleArea : BasePage
	{
		/// <summary>
		/// Replaced on every getPage call and read by getValue while replaceValues runs, so it
		/// always holds the contact for the latest id.
		/// </summary>
		private Contact _currentContact = null;
		
		/// <summary>
		/// Shared by all instances and filled only on the first getPage call. Keys are matched
		/// case-sensitively, and each value is a case label in the switch below.
		/// </summary>
		private static Hashtable _globalPageInfoMap = null;

		public ContactSubInfoSingleArea()
		{
		}

		public override string getPage(Outlook.Application outlook, String id, String subId)
		{
			if (_globalPageInfoMap == null)
			{
				_globalPageInfoMap = new Hashtable(60, 0.5F);
				_globalPageInfoMap.Add("Buyer", 0);
				_globalPageInfoMap.Add("Lessee", 1);
				_globalPageInfoMap.Add("Seller", 2);
				_globalPageInfoMap.Add("Lessor", 3);
				_globalPageInfoMap.Add("Agent", 4);
				_globalPageInfoMap.Add("Broker", 5);
				_globalPageInfoMap.Add("Assistant", 6);
				_globalPageInfoMap.Add("sellerPropertiesInfoDiv", 7);
				_globalPageInfoMap.Add("lessorPropertiesInfoDiv", 8);
				_globalPageInfoMap.Add("sellerOffersInfoDiv", 9);
				_globalPageInfoMap.Add("sellerShowingsInfoDiv", 10);
				_globalPageInfoMap.Add("sellerExpensesInfoDiv", 11);
				_globalPageInfoMap.Add("buyerFinancialInfoDiv", 12);
				_globalPageInfoMap.Add("renterFinancialInfoDiv", 13);
				_globalPageInfoMap.Add("buyerSearchInfoDiv", 14);
				_globalPageInfoMap.Add("renterSearchInfoDiv", 15);
				_globalPageInfoMap.Add("buyerOffersInfoDiv", 16);
				_globalPageInfoMap.Add("renterOffersInfoDiv", 17);
				_globalPageInfoMap.Add("lessorOffersInfoDiv", 18);
				_globalPageInfoMap.Add("buyerShowingsInfoDiv", 19);
				_globalPageInfoMap.Add("renterShowingsInfoDiv", 20);
				_globalPageInfoMap.Add("buyerExpensesInfoDiv", 21);
				_globalPageInfoMap.Add("renterExpensesInfoDiv", 22);
				_globalPageInfoMap.Add("buyerMiscInfoDiv", 23);
				_globalPageInfoMap.Add("renterMiscInfoDiv", 24);
				_globalPageInfoMap.Add("sellerMiscInfoDiv", 25);
				_globalPageInfoMap.Add("otherMiscInfoDiv", 26);
				_globalPageInfoMap.Add("buyerSellerMiscInfoDiv", 27);
				_globalPageInfoMap.Add("Other", 28);
			}

			string retPage = "";
			bool processValues = true;   //is the whole page good use or is there sub areas that have their own tags in their files?
			_currentContact = new Contact(id);

			// A null subId skips the lookup, because the Hashtable indexer throws on a null key. A
			// key that isn't in the table yields null instead.
			object pageIndex = (subId == null) ? null : _globalPageInfoMap[subId];

			// Both null and unknown keys fall to 28. For example, "Lessee" maps to 1 and loads
			// buyersInfo.htm, while "xyz" gives null, then 28, and loads othersInfo.htm.
			switch(pageIndex == null ? 28 : (int)pageIndex)
			{
				case 0:
				case 1:
					retPage = Services.getInstance().getHtmlPage("buyersInfo.htm");
					break;
				
				case 2:
				case 3:
					retPage = Services.getInstance().getHtmlPage("sellersInfo.htm");
					break;
				
				case 4:
					retPage = Services.getInstance().getHtmlPage("agentsInfo.htm");
					break;
				
				case 5:
					retPage = Services.getInstance().getHtmlPage("brokerInfo.htm");
					break;
				
				case 6:
					retPage = Services.getInstance().getHtmlPage("assistantInfo.htm");
					break;
				
				// Delegated areas call the other page with subId "list" and return its finished
				// HTML. processValues is cleared so that this page's substitution does not run
				// again on tags the other page already handled.
				case 7:
					retPage = PagesFactory.getInstance().getPage("sellerPropertiesPage").getPage(outlook, id, "list");
					processValues = false;
					break;
				
				case 8:
					retPage = PagesFactory.getInstance().getPage("lessorPropertiesPage").getPage(outlook, id, "list");
					processValues = false;
					break;
				
				case 9:
					retPage = PagesFactory.getInstance().getPage("sellerOffersPage").getPage(outlook, id, "list");
					processValues = false;
					break;
				
				case 10:
					retPage = PagesFactory.getInstance().getPage("sellerShowingsPage").getPage(outlook, id, "list");
					processValues = false;
					break;
				
				case 11:
					retPage = PagesFactory.getInstance().getPage("sellerExpensePage").getPage(outlook, id, "list");
					processValues = false;
					break;
				
				case 12:
				case 13:
					retPage = Services.getInstance().getHtmlPage("buyerFinancial.htm");
					break;
				
				case 14:
				case 15:
					retPage = Services.getInstance().getHtmlPage("buyerSearch.htm");
					break;
				
				case 16:
					retPage = PagesFactory.getInstance().getPage("buyerOffersPage").getPage(outlook, id, "list");
					processValues = false;
					break;
				
				case 17:
					retPage = PagesFactory.getInstance().getPage("lesseeOffersPage").getPage(outlook, id, "list");
					processValues = false;
					break;
				
				case 18:
					retPage = PagesFactory.getInstance().getPage("lessorOffersPage").getPage(outlook, id, "list");
					processValues = false;
					break;
				
				case 19:
				case 20:
					retPage = PagesFactory.getInstance().getPage("buyerShowingsPage").getPage(outlook, id, "list");
					processValues = false;
					break;
				
				case 21:
				case 22:
					retPage = PagesFactory.getInstance().getPage("buyerExpensePage").getPage(outlook, id, "list");
					processValues = false;
					break;
				
				case 23:
				case 24:
					retPage = Services.getInstance().getHtmlPage("buyerMiscInfo.htm");
					break;
				
				case 25:
					retPage = Services.getInstance().getHtmlPage("sellerMiscInfo.htm");
					break;
				
				case 26:
					retPage = Services.getInstance().getHtmlPage("miscInfo.htm");
					break;
				
				// buyerSellerMiscInfoDiv shares the seller misc template with case 25.
				case 27:
					retPage = Services.getInstance().getHtmlPage("sellerMiscInfo.htm");
					break;
				
				case 28:
				default:
					retPage = Services.getInstance().getHtmlPage("othersInfo.htm");
					break;
			}

			// Only static templates reach here, and their tags are resolved through getValue
			// against _currentContact.
			if (processValues)
			{
				retPage = replaceValues(retPage);
			}

			return retPage;
		}

		/// <summary>
		/// Only meaningful after getPage has set _currentContact; each tag name is passed straight
		/// to the contact as a property name.
		/// </summary>
		protected override string getValue(string prop)
		{
			return _currentContact.getProperty(prop);
		}
	}
}
