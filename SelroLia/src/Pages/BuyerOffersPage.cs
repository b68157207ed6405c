/*
 * Serves a buyer contact's offers as one of three HTML pages: a sortable list, a single offer's
 * detail, or that offer's events. The subId chooses the view. Each view loads its template, sets
 * list or detail mode and then fills !RV...! placeholders through getValue. Mode and loaded
 * objects are kept in fields, so getValue and getSubId reflect the most recent view.
 */
using System;
using System.Web;
using SelroLia.Offers;
using SelroLia.Exceptions;
using SelroLia.Util;
using Outlook=Microsoft.Office.Interop.Outlook;
using Microsoft.Win32;

namespace SelroLia.Pages
{
  public class BuyerOffersPage : BasePage
  {
    //Used to pass the contact id around
    //for access to the buyerOffers db.
    private string _id;
    private bool _listView;
    private BuyerOffersList _offersList;
    private BuyerOffer   _offer;

    // This query will do the right thing since the subId param will be ignored.
    public override string getPage(Outlook.Application outlook, string id, string subId)
    {
      _id = id;
      // With no sort given, the list is sorted by offer address, descending.
      return getPage(outlook,id,subId,"RVBOfferAddress",false);
    }

    // This query will do the right thing since the subId param will be ignored.
    public override string getPage(Outlook.Application outlook, string id, string subId, string sortCol, bool asc)
    {
      _id = id;
      if(subId!=null)
      {
        // Only "default" and "list" select the list view.
        if(subId.Equals("default") || subId.Equals("list"))
        {
          return showList(id, sortCol, asc);
        }
    }
      // The "events_" prefix (7 characters) is stripped, so "events_42" shows the events of offer
      // "42".
      if(subId!=null && subId.StartsWith("events_"))
        {
        subId = subId.Substring(7);
        return showEvents(id, subId);}
      else{
      // Any other subId, including null, goes to the detail view.
      return showDetail(id, subId);
    }
    }

    public override string getSubId()
    {
      return getValue("RVBOfferId");
    }

    /// <summary>
    /// RVCONTACTENTRYID is always answered from _id. Everything else comes from the list or the
    /// offer, depending on the mode set by the last view shown.
    /// </summary>
    protected override string getValue(string prop)
    {
      if(prop.Equals("RVCONTACTENTRYID"))
      {
        return _id;
      }
      else if(_listView)
      {
        return _offersList.getProperty(prop);
      }
      else
      {
        return _offer.getProperty(prop);
      }
    }

    private string showDetail(string id, string subId)
    {
      string page = Services.getInstance().getHtmlPage("buyerOffers.htm");
      _listView = false;
      try
      {
        _offer = new BuyerOffer(id, subId);
      }
      catch(Exception e)
      {
        // If loading an existing offer fails, a blank "new" offer is shown instead. A failure
        // while creating "new" itself is wrapped and rethrown.
        if(!"new".Equals(subId))
        {
          _offer = new BuyerOffer(id, "new");
        }
        else
        {
          throw new BaseException(e);
        }
      }

      return replaceValues(page);
    }

    private string showList(string contactId, string sortCol, bool asc)
    {
      string page = Services.getInstance().getHtmlPage("buyerOffersListView.htm");
      this._listView = true;
      _offersList = new BuyerOffersList(contactId, sortCol, asc);

      return replaceValues(page);
    }
    
    private string showEvents(string id, string subId)
    {
      string page = Services.getInstance().getHtmlPage("buyerOffersEvents.htm");
      this._listView = false;
      // Unlike the detail view, a failed load here is not caught.
      _offer = new BuyerOffer(id, subId);

      return replaceValues(page);
    }
  }
}
