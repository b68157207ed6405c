/*
 * Builds the HTML option markup for a help sub-topic drop-down whose entries depend on the help
 * area stored under "currentHelpArea" in the Services data store. getList reads that area and
 * calls one of four builders, each of which replaces the _items field with a fresh ArrayList of
 * ListItem entries. It then walks _items and emits one option per entry. Each builder puts a blue
 * "-- Select Area --" placeholder with an empty value first, but only when the selected value is
 * empty. An unknown or missing area yields an empty list and so an empty string.
 */
using System;
using System.Collections;
using SelroLia.Lists;

namespace SelroLia.Lists
{
	public class HelpSubTopicList : IList
	{
		/// <summary>
		/// Replaced on every getList call by a builder or by the default branch. It must hold only
		/// ListItem objects, because the loop in getList casts each element to ListItem.
		/// </summary>
		private ArrayList _items;

		public string getList(string selectedValue)
		{
			// The area comes from shared Services data rather than a parameter. A value that is
			// not a string becomes null through the as cast and falls through to the empty list.
			string area = Services.getInstance().getData("currentHelpArea") as string;

			if(area != null)
			{
				switch(area)
				{
					case "tools":
						buildToolsList(selectedValue);
						break;
					case "contacts":
						buildContactList(selectedValue);
						break;
					case "options":
						buildOptionsList(selectedValue);
						break;
					case "agenda":
						buildAgendaList(selectedValue);
						break;
					default:
						// An unrecognised area still needs an assigned list so that the loop below
						// has something to enumerate.
						_items = new ArrayList();
						break;
				}
			}
			else
			{
				_items = new ArrayList();
			}

			string list = "";
		
			string val = "";
					
			foreach(ListItem item in _items)
			{
				val = item.getValue();
				list += "<option value=\"" + item.getValue()  + "\"";
			
				// Case-insensitive match, with ToLower called on selectedValue, so it must not be
				// null. The placeholder's value is "", so it is the option marked selected when
				// selectedValue is "".
				if(selectedValue.ToLower().Equals(val.ToLower()))
				{
					list += " selected";
				}
				
				// Items made with the two-argument ListItem constructor have style "" and are
				// drawn in black. The placeholder and the separators keep their own blue style.
				if(!item.getStyle().Equals(""))
				{
					list += " style=\"" + item.getStyle() + "\"";
				}
				else
				{
					list += " style=\"color:black\"";
				}

				list += ">" + item.getText() + "</option>";
			}

			return list;
		}

		/// <summary>
		/// Four groups, each a heading followed by children indented with &amp;nbsp; entities in
		/// their text, which is written into the markup as is. Every separator line carries the
		/// value "-".
		/// </summary>
		private void buildContactList(string selVal)
		{
			_items = new ArrayList();
			
			// ListFactory turns a null selection into "" before it reaches here, so this test sees
			// a string.
			if(selVal.Equals(""))
			{
				_items.Add(new ListItem("-- Select Area --","","color:blue"));
			}

			_items.Add(new ListItem("Buyer Info","buyerInfo"));
			_items.Add(new ListItem("&nbsp;&nbsp;Financial","buyerFinancial"));
			_items.Add(new ListItem("&nbsp;&nbsp;Search","buyerSearch"));
			_items.Add(new ListItem("&nbsp;&nbsp;Offers List","buyerOffersList"));
			_items.Add(new ListItem("&nbsp;&nbsp;Offers Detail","buyerOffersDetail"));
			_items.Add(new ListItem("&nbsp;&nbsp;Showings List","buyerShowingsList"));
			_items.Add(new ListItem("&nbsp;&nbsp;Showings Detail","buyerShowingsDetail"));
			_items.Add(new ListItem("&nbsp;&nbsp;Expenses List","buyerExpensesList"));
			_items.Add(new ListItem("&nbsp;&nbsp;Expenses Detail","buyerExpensesDetail"));
			_items.Add(new ListItem("&nbsp;&nbsp;Events","buyerEvents"));
			_items.Add(new ListItem("&nbsp;&nbsp;Email Logs","buyerEmailLog"));
			_items.Add(new ListItem("&nbsp;&nbsp;Misc","buyerMisc"));

			_items.Add(new ListItem("-------------------","-","color:blue"));
			_items.Add(new ListItem("Seller Info","sellerInfo"));
			_items.Add(new ListItem("&nbsp;&nbsp;Listings List","sellerPropertiesList"));
			_items.Add(new ListItem("&nbsp;&nbsp;Listings Detail","sellerPropertiesDetail"));
			_items.Add(new ListItem("&nbsp;&nbsp;Offers List","sellerOffersList"));
			_items.Add(new ListItem("&nbsp;&nbsp;Offers Detail","sellerOffersDetail"));
			_items.Add(new ListItem("&nbsp;&nbsp;Showings List","sellerShowingsList"));
			_items.Add(new ListItem("&nbsp;&nbsp;Showings Detail","sellerShowingsDetail"));
			_items.Add(new ListItem("&nbsp;&nbsp;Expenses List","sellerExpensesList"));
			_items.Add(new ListItem("&nbsp;&nbsp;Expenses Detail","sellerExpensesDetail"));
			_items.Add(new ListItem("&nbsp;&nbsp;Events","sellerEvents"));
			_items.Add(new ListItem("&nbsp;&nbsp;Email Logs","sellerEmailLog"));
			_items.Add(new ListItem("&nbsp;&nbsp;Misc","sellerMisc"));

			_items.Add(new ListItem("-------------------","-","color:blue"));
			_items.Add(new ListItem("Agent Info","agentInfo"));
			_items.Add(new ListItem("&nbsp;&nbsp;Email Logs","agentEmailLog"));
			_items.Add(new ListItem("&nbsp;&nbsp;Misc","agentMisc"));

			_items.Add(new ListItem("-------------------","-","color:blue"));
			_items.Add(new ListItem("Other Info","otherInfo"));
			_items.Add(new ListItem("&nbsp;&nbsp;Email Logs","otherEmailLog"));
			_items.Add(new ListItem("&nbsp;&nbsp;Misc","otherMisc"));
		}		
		
		/// <summary>
		/// Tools entries form one flat group, without headings or separators.
		/// </summary>
		private void buildToolsList(string selVal)
		{
			_items = new ArrayList();
			
			if(selVal.Equals(""))
			{
				_items.Add(new ListItem("-- Select Area --","","color:blue"));
			}
			
			_items.Add(new ListItem("Distribution Lists","rvToolsDL"));
			_items.Add(new ListItem("Mortgage Calculator","rvToolsMC"));
			_items.Add(new ListItem("Commissions Calculator","rvToolsCC"));
			_items.Add(new ListItem("Seller's Profit Calculator","rvToolsSPC"));
			_items.Add(new ListItem("Property Mapping","rvToolsPM"));
			_items.Add(new ListItem("Internet Links","rvToolsWL"));
			_items.Add(new ListItem("Advanced Tools","rvToolsAT"));
			_items.Add(new ListItem("Register License","rvToolsRL"));
		}

		private void buildOptionsList(string selVal)
		{
			_items = new ArrayList();
			
			if(selVal.Equals(""))
			{
				_items.Add(new ListItem("-- Select Area --","","color:blue"));
			}

			_items.Add(new ListItem("Options","options"));
			_items.Add(new ListItem("Custom Fields","customFields"));
		}

		private void buildAgendaList(string selVal)
		{
			_items = new ArrayList();
			
			if(selVal.Equals(""))
			{
				_items.Add(new ListItem("-- Select Area --","","color:blue"));
			}

			_items.Add(new ListItem("Agenda","agenda"));
			_items.Add(new ListItem("Last Updated Contacts","lastUpdatedContacts"));
		}
	}
}
