/*
 * Serves distribution lists either as an editable list or as one list's send/detail view,
 * depending on the subId. Each path sets _listView and builds the matching model before
 * replaceValues runs, so getValue reads from the right object.
 */
using System;
using Outlook = Microsoft.Office.Interop.Outlook;
using SelroLia.Lists;
using SelroLia.DistribLists;
using SelroLia.Contacts;

namespace SelroLia.Pages
{
  public class DistributionListsPage : BasePage
  {
    private bool _listView;
    private Distrib _distrib;
    private DistribList _distribList;

    public DistributionListsPage()
    {

    }

    public override string getPage(Outlook.Application outlook, string id, string subId)
    {
      // The three-argument form sorts by RVDLName, ascending.
      return getPage(outlook, id, subId, "RVDLName", true);
    }

    /// <summary>
    /// A null or empty subId, or "list", "new" or "edit_…", shows the list, and "send_…" shows the
    /// detail view. Any other value returns an empty string.
    /// </summary>
    public override string getPage(Outlook.Application outlook, string id, string subId, string sortCol, bool asc)
    {
      //If it's a list display it
      if(subId == null || subId.Equals( "list" ) || subId.Equals("new") || subId.StartsWith("edit_") || subId.Equals("") )
        return showList( id, subId, sortCol, asc);
      else if( subId.StartsWith("send_") )
        return showDetail( id, subId );
      else
        return "";
    }

    protected override string getValue(string prop)
    {
      //If it's a list display it
      if( _listView )
        return _distribList.getDistrib(prop);
      else
        return _distrib.getProperty(prop);
    }

    //Create and return the distrib detail page
    private string showDetail(string id, string subId)
    {
      string pgText = Services.getInstance().getHtmlPage("distribDetail.htm");

      _listView = false;

      // "send_42" becomes "42" once the five-character prefix is cut.
      if( subId.StartsWith("send_") )
        subId = subId.Substring(5);

      _distrib = new Distrib(subId);
      return replaceValues( pgText );
    }

    private string showList(string id, string subId, string sortCol, bool asc)
    {
      string pgText = Services.getInstance().getHtmlPage("distributionLists.htm");
      pgText += Services.getInstance().getHtmlPage("distributionListsEdit.htm");
      pgText += Services.getInstance().getHtmlPage("distributionListsFooter.htm");

      _listView = true;

      // "edit_7" becomes "7"; Replace removes every "edit_" in the string, not only the prefix.
      if (subId != null && subId.StartsWith("edit_"))
        subId = subId.Replace("edit_", "");

      _distribList = new DistribList(id, subId, sortCol, asc);
      return replaceValues(pgText);
    }
  }
}
