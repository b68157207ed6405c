using System;
using SelroLia.Expenses;
using SelroLia.Contacts;
using Outlook=Microsoft.Office.Interop.Outlook; 

namespace SelroLia.Pages
{
  public class BuyerExpensesPage : BasePage
  {
    //Used to pass the contact id around
    //for access to the Expense db.
    private string _id;
    // if true then we are in list view mode 
    private bool _listView;
    // This contains a single Expense for the Buyer.
    private Expense _exp;
    private ExpenseList _expList;

    // This query will do the right thing since the subId param will be ignored.
    public override string getPage(Outlook.Application outlook, string id, string subId)
    {
      _id = id;
      // Without an explicit sort, the list is ordered by "date", newest first.
      return getPage(outlook,id,subId,"date",false);
    }

    // This query will do the right thing since the subId param will be ignored.
    public override string getPage(Outlook.Application outlook, string id, string subId, string sortCol, bool asc)
    {
      _id = id;
      // Only "default" or "list" selects the list view; null or any other subId is taken as an
      // expense entry id for the detail view.
      if(subId!=null)
      {
        if(subId.Equals("default") || subId.Equals("list"))
        {
          return showList(id, sortCol, asc);
        }
      }
      return showDetail(id, subId);
    }

    public override string getSubId()
    {
      // Reads the entry id from whichever view was built last.
      return getValue("rvExpEntryId");
    }

    protected override string getValue(string exp)
    {
      // The contact id is answered directly in both views; every other name goes to the list or to
      // the single expense, depending on _listView.
      if(exp.Equals("rvExpContactId"))
      {
        return _id;
      }
      else if(_listView)
      {
        return _expList.getExpense(exp);
      }
      else
      {
        return _exp.getProperty(exp);
      }
    }

    // This is the default detail view for an expense.
    private string showDetail(string id, string subId)
    {
      string page = Services.getInstance().getHtmlPage("buyerExpenses.htm");
      // Must be set before replaceValues, because getValue branches on it.
      _listView = false;
      _exp = new Expense(id, subId, getExpenseType(id));

      return replaceValues(page);
    }

    // This is the interface when there are multiple expenses for
    // a single contact.
    private string showList(string id, string sortCol, bool asc)
    {
      string page = Services.getInstance().getHtmlPage("buyerExpensesListView.htm");
      _listView = true;
      _expList = new ExpenseList(id, sortCol, asc, getExpenseType(id));

      return replaceValues(page);
    }

    // This method will get the type of expense, buyer or renter,
    // based upon contact information.
    private string getExpenseType(string contactId)
    {
      // The type is looked up from the contact on every call; "Renter Group" maps to "Lessee" and
      // every other group, including unknown ones, maps to "Buyer".
      Contact registeredUser = new Contact(contactId);
      switch(registeredUser.getProperty("RVContactTypeGroup"))
      {
        case "Renter Group" :
          return "Lessee";
        case "Buyer Group" :
        case "Buyer and Seller Group" :
        default :
          return "Buyer";
      }
    }
  }
}
