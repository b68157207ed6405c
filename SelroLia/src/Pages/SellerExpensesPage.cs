using System;
using SelroLia.Expenses;
using SelroLia.Contacts;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace SelroLia.Pages
{
    /// <summary>
    /// Summary description for SellerExpensesPage.
    /// </summary>
    public class SellerExpensesPage : BasePage
    {
        private string      _id;
        private bool        _listView;
        private Expense     _exp;
        private ExpenseList _expList;

        /**
		 * Function: getPage
		 * Description: called from page factory to get a reference to the
		 *      highest contact sub area we can render the different types from
		 *      this one generic page.
		 *
		 * @param string id - id of contact if available (only for contact details pages)
		 * @param string subId - this is used to tell us which area the user is currently in.
		 * @param Outlook.Application outlook - reference to the currently active outlook application item
		 */
		public override string getPage(Outlook.Application outlook, string id, string subId)
		{
            _id = id;

            // The default list sort is by date, descending.
            return getPage( outlook, id, subId, "date", false );
		}

        /**
		 * Function: getPage
		 * Description: called from page factory to get a reference to the
		 *      highest contact sub area we can render the different types from
		 *      this one generic page.
		 *
		 * @param string id - id of contact if available (only for contact details pages)
		 * @param string subId - this is used to tell us which area the user is currently in.
		 * @param Outlook.Application outlook - reference to the currently active outlook application item
		 */
		public override string getPage(Outlook.Application outlook, string id, string subId, string sortCol, bool asc)
		{
            _id = id;

            // "default" or "list" selects the list. Any other subId, including null, is treated as
            // an expense id.
            if (subId != null) {
                if ( subId.Equals("default") || subId.Equals("list") ) {
                    return showList(id, sortCol, asc);
                }
            }

            return showDetail(id, subId);
        }

        /// <summary>
        /// Reads rvExpEntryId from whichever view getPage built last.
        /// </summary>
        public override string getSubId(){
            return getValue("rvExpEntryId");
        }

        /// <summary>
        /// rvExpContactId is always the contact id. Other names come from the list or the single
        /// expense, depending on the last view built.
        /// </summary>
        protected override string getValue(string exp) {
            if ( exp.Equals("rvExpContactId") ) {
                return _id;
            } else if ( this._listView ){
                return _expList.getExpense(exp);
            }

            return _exp.getProperty(exp);
		}

        private string showDetail(string id, string subId) {
            string page;
            Services serv = Services.getInstance();

            page = serv.getHtmlPage("sellerExpenses.htm");
            _listView = false;
            // There is no fallback here, so an exception from Expense reaches the caller.
            _exp = new Expense(id, subId, getExpenseType( id ) );

            return replaceValues(page);
        }


        private string showList(string id, string sortCol, bool asc) {
            string page;
            Services serv = Services.getInstance();

            page = serv.getHtmlPage( "sellerExpensesListView.htm" );
            _listView = true;

            _expList = new ExpenseList(id, sortCol, asc, getExpenseType( id ) );

            return replaceValues(page);
        }

        /// <summary>
        /// A contact in "Lessor Group" gets "Lessor" expenses. Every other group, including an
        /// empty one, gets "Seller". The contact is loaded on every call.
        /// </summary>
        private string getExpenseType( string contactId ) {
            Contact contact = new Contact( contactId );
            switch ( contact.getProperty( "RVContactTypeGroup" ) ) {
                case "Lessor Group":
                    return "Lessor";
            }

            return "Seller";
        }
    }
}
