/*
 * Builds the HTML for a contact's detail screen and its small pop-up lists from Outlook contact
 * data. ContactDetails loads an existing contact or creates a new one, works out which sub-area to
 * show, and hands that area to getSubArea. getSubArea picks a menu and a sub-page from the
 * contact's type group, then fills in the custom-fields placeholder. ContactDetails shares state
 * with other pages through Services data: it reads "contactDetail" and "currentContactArea", and
 * it writes "newContact". ContactEmailList and ContactPhoneList list a contact's addresses or
 * numbers only when there are at least two, and ContactEmailLog draws one scrolling window of the
 * contact's logged emails.
 */
using System;
using Outlook = Microsoft.Office.Interop.Outlook;
using System.Text;

using SelroLia.Contacts;
using SelroLia.CustomFields;
using SelroLia.CommunicationLog;
using SelroLia.Util;
using SelroLia.Menus;
using SelroLia.Range;

using System.Data;
using System.Collections;
using System.Net;

namespace SelroLia.Pages
{
  /// <summary>
  /// getPage, getSubArea and getValue share this instance's fields, so an edit id set while
  /// building the body is the same value later returned for the RVSubId placeholder.
  /// </summary>
  public class ContactDetails : BasePage
  {
    /// <summary>
    /// When true, the id given to getPage is a contact type for a contact to be created, not the
    /// entry ID of an existing item.
    /// </summary>
    private bool _newItem;
    private Contact _currentContact;
    private StringBuilder _sb;
    /// <summary>
    /// The area key with any "?edit-id" suffix removed, for example "offers:edit".
    /// </summary>
    private string _selectedArea;
    /// <summary>
    /// The area key exactly as resolved, suffix included.
    /// </summary>
    private string _saveSelectedArea;
    /// <summary>
    /// The text after "?" in the area key, or the sub-id reported by a sub-page that has just
    /// created a record.
    /// </summary>
    private string _editId;

    public ContactDetails(bool newItem) {
	    _newItem = newItem;
      _sb = new StringBuilder();
      _selectedArea = "";
      _editId = "";
	  }

    /// <summary>
    /// Precedence: a non-empty subId wins, then the shared "contactDetail" value, then
    /// "details:info". For example, a null subId with "contactDetail" holding "offers:edit?42"
    /// returns "offers:edit?42". If the stored value converts to "", the final check still falls
    /// back to "details:info". The id argument plays no part in the result.
    /// </summary>
    public override string getPageArea(string id, string subId) {
      string pageArea = "";
      Services srvs = Services.getInstance();
      if(subId==null || subId.Equals("")) {
        if(srvs.getData("contactDetail")==null) {
          pageArea = "details:info";
        } else {
          pageArea = srvs.getData("contactDetail").ToString();
        }
      } else {
        pageArea = subId;
      }
      if(pageArea.Equals("")) {
        pageArea = "details:info";
      }

      return pageArea;
    }

    #region overrides

    /// <summary>
    /// Assembles the full page in this order: page top, optional info area and contact body, then
    /// page bottom. The contact must be resolved before the area and body are built, because both
    /// depend on its type group and entry id.
    /// </summary>
    public override string getPage(Outlook.Application outlook, string id, string subId) {
      string contactTypeGroup = "";
      string contactType = "";

      Outlook.ContactItem currentItem = null;
      Outlook.NameSpace ns;
      ns = (Outlook.NameSpace)outlook.GetNamespace("MAPI");

      Services srvs = Services.getInstance();

      _sb.Append(srvs.getHtmlPage("pageTop.htm"));
      // Replace works on everything appended to the builder so far, so the contacts navigation
      // image is switched on in the page top just added.
      _sb.Replace("nav_contacts_off.gif", "nav_contacts_on.gif");

      // get current item
      if(!_newItem) {
        // Looks up the existing item by entry id in the store that holds the contacts folder.
        currentItem = (Outlook.ContactItem)ns.GetItemFromID(id, srvs.getContactsFolderStoreId());
        _currentContact = new Contact(currentItem);
      } else {
        // A new contact is created in the contacts folder and given the requested type. It is kept
        // under "newContact" so getValue can still reach it when its own field is null. From here
        // on, id holds the new entry id so that sub-pages address the new contact.
        _currentContact = new Contact(srvs.getContactsFolder());
        _currentContact.setProperty("RVCONTACTTYPE", id);
        srvs.setData("newContact", _currentContact);
        id = _currentContact.getProperty("RVCONTACTENTRYID");
      }

      contactTypeGroup = _currentContact.getProperty("RVContactTypeGroup");
      contactType = _currentContact.getProperty("RVCONTACTTYPE");
      // A contact in both groups is shown under the side currently being viewed, which is held in
      // "currentContactArea". If that value is not a string, the "as" cast gives null and the
      // switch in getSubArea uses its default branch.
      if("Buyer and Seller Group".Equals(contactTypeGroup)) {
        contactTypeGroup = srvs.getData("currentContactArea") as string;
      }

      _selectedArea = this.getPageArea(id, subId);
      _saveSelectedArea = _selectedArea;
      // Splits an area such as "offers:edit?123" into _editId "123" and _selectedArea
      // "offers:edit". _saveSelectedArea keeps the unsplit text.
      if(_selectedArea.IndexOf("?")!=-1) {
        _editId = _selectedArea.Substring(_selectedArea.IndexOf("?")+1);
        _selectedArea = _selectedArea.Substring(0, _selectedArea.IndexOf("?")); // get rid of anyting after the ?
      }

      // The info area and contact body are added only when an item was loaded or a new one is
      // being made; otherwise the page holds just its top and bottom.
      if(currentItem!=null || _newItem) {
        _sb.Append(srvs.getHtmlPage("infoArea.htm"));

        _sb.Append("<div id=contactDetailsDiv>");

        _sb.Append(this.getSubArea(outlook, contactTypeGroup, contactType, _selectedArea, id)); 

        _sb.Append("</div>");
      }

      _sb.Append(srvs.getHtmlPage("pageBottom.htm"));

      return base.replaceValues(_sb.ToString());
    }

    #endregion

    /// <summary>
    /// Public, so it can rebuild only the contact body. When no contact is loaded and this is not a
    /// new item, it builds one from id. pg starts as the shared single-area page, which receives
    /// the name of the div to render as its subId. "new" cases switch to a dedicated page and take
    /// that page's getSubId as the edit id. "edit" cases reuse the id split from the area key.
    /// </summary>
    public string getSubArea(Outlook.Application outlook, string contactTypeGroup, string contactType, string selectedArea, string id) {
      StringBuilder sb = new StringBuilder();
      _selectedArea = selectedArea;
      if(_currentContact==null && !_newItem) _currentContact = new Contact(id);
      IPage pg = PagesFactory.getInstance().getPage("contactSubInfoSingleArea");

      // Each group has its own menu and set of areas. An area a group does not list falls to that
      // group's default branch, which shows the main details for a fixed role.
      switch(contactTypeGroup) {
      case "Buyer Group":
        // The selected area is passed twice to the buyer menu; the agent and other menus take it
        // only once.
        sb.Append(MenuFactory.getInstance().getMenu(MenuConstants.MenuTypes.ContactsBuyerMenu, _selectedArea, _selectedArea));

        sb.Append("<div id=\"mainBody\">");
        string page = _selectedArea;
        switch(page) {
        case "details:financial":
          sb.Append(pg.getPage(outlook, id, "buyerFinancialInfoDiv"));
          break;
        case "details:search":
          sb.Append(pg.getPage(outlook, id, "buyerSearchInfoDiv"));
          break;
        case "details:misc":
          sb.Append(pg.getPage(outlook, id, "buyerMiscInfoDiv"));
          break;
        case "offers:list":
          sb.Append(pg.getPage(outlook, id, "buyerOffersInfoDiv"));
          break;
        case "offers:new":
          pg = PagesFactory.getInstance().getPage("buyerOffersPage");
          sb.Append(pg.getPage(outlook, id, "new"));
          _editId = pg.getSubId();
          break;
        case "offers:edit":
          sb.Append(PagesFactory.getInstance().getPage("buyerOffersPage").getPage(outlook, id, _editId));
          break;

        case "showings:list":
          sb.Append(pg.getPage(outlook, id, "buyerShowingsInfoDiv"));
          break;
        case "showings:new":
          pg = PagesFactory.getInstance().getPage("buyerShowingsPage");
          sb.Append(pg.getPage(outlook, id, "new"));
          _editId = pg.getSubId();
          break;
        case "showings:edit":
          sb.Append(PagesFactory.getInstance().getPage("buyerShowingsPage").getPage(outlook, id, _editId));
          break;
        case "expenses:list":
          sb.Append(pg.getPage(outlook, id, "buyerExpensesInfoDiv"));
          break;
        case "expenses:new":
          pg = PagesFactory.getInstance().getPage("buyerExpensePage");
          sb.Append(pg.getPage(outlook, id, "new"));
          _editId = pg.getSubId();
          break;
        case "expenses:edit":
          sb.Append(PagesFactory.getInstance().getPage("buyerExpensePage").getPage(outlook, id, _editId));
          break;
        case "events":
          pg = new EventsPage();
          sb.Append(pg.getPage(outlook, id, contactType));
          break;
        case "emailLog":
          pg = new ContactEmailLog();
          sb.Append(pg.getPage(outlook, id, contactType));
          break;
        // Covers "details:info" and any area not listed above, showing the main details in the
        // Buyer role.
        default: // show details
          sb.Append(pg.getPage(outlook, id, "Buyer"));
          break;
        }
        break;
      // Renter offers use the lessee pages, while renter showings and expenses reuse the buyer
      // pages and divs. A change to those buyer pages therefore affects renters too.
      case "Renter Group":
        sb.Append(MenuFactory.getInstance().getMenu(MenuConstants.MenuTypes.ContactsRenterMenu, _selectedArea, _selectedArea));

        sb.Append("<div id=\"mainBody\">");
        string page2 = _selectedArea;
        switch(page2) {
        case "details:financial":
          sb.Append(pg.getPage(outlook, id, "renterFinancialInfoDiv"));
          break;
        case "details:search":
          sb.Append(pg.getPage(outlook, id, "renterSearchInfoDiv"));
          break;
        case "details:misc":
          sb.Append(pg.getPage(outlook, id, "renterMiscInfoDiv"));
          break;
        case "offers:list":
          sb.Append(pg.getPage(outlook, id, "renterOffersInfoDiv"));
          break;
        case "offers:new":
          pg = PagesFactory.getInstance().getPage("lesseeOffersPage");
          sb.Append(pg.getPage(outlook, id, "new"));
          _editId = pg.getSubId();
          break;
        case "offers:edit":
          sb.Append(PagesFactory.getInstance().getPage("lesseeOffersPage").getPage(outlook, id, _editId));
          break;

        case "showings:list":
          sb.Append(pg.getPage(outlook, id, "buyerShowingsInfoDiv"));
          break;
        case "showings:new":
          pg = PagesFactory.getInstance().getPage("buyerShowingsPage");
          sb.Append(pg.getPage(outlook, id, "new"));
          _editId = pg.getSubId();
          break;
        case "showings:edit":
          sb.Append(PagesFactory.getInstance().getPage("buyerShowingsPage").getPage(outlook, id, _editId));
          break;
        case "expenses:list":
          sb.Append(pg.getPage(outlook, id, "buyerExpensesInfoDiv"));
          break;
        case "expenses:new":
          pg = PagesFactory.getInstance().getPage("buyerExpensePage");
          sb.Append(pg.getPage(outlook, id, "new"));
          _editId = pg.getSubId();
          break;
        case "expenses:edit":
          sb.Append(PagesFactory.getInstance().getPage("buyerExpensePage").getPage(outlook, id, _editId));
          break;
        case "events":
          pg = new EventsPage();
          sb.Append(pg.getPage(outlook, id, contactType));
          break;
        case "emailLog":
          pg = new ContactEmailLog();
          sb.Append(pg.getPage(outlook, id, contactType));
          break;
        default: // show details
          sb.Append(pg.getPage(outlook, id, "Lessee"));
          break;
        }
        break;
      // Sellers have no financial or search areas, so those keys fall through to the Seller
      // details default.
      case "Seller Group":
        sb.Append(MenuFactory.getInstance().getMenu(MenuConstants.MenuTypes.ContactsSellerMenu, _selectedArea, _selectedArea));

        sb.Append("<div id=\"mainBody\">");
        string page3 = _selectedArea;
        switch(page3) {
        case "details:misc":
          sb.Append(pg.getPage(outlook, id, "sellerMiscInfoDiv"));
          break;
        case "offers:list":
          sb.Append(pg.getPage(outlook, id, "sellerOffersInfoDiv"));
          break;
        case "offers:new":
          pg = PagesFactory.getInstance().getPage("sellerOffersPage");
          sb.Append(pg.getPage(outlook, id, "new"));
          _editId = pg.getSubId();
          break;
        case "offers:edit":
          sb.Append(PagesFactory.getInstance().getPage("sellerOffersPage").getPage(outlook, id, _editId));
          break;
        case "showings:list":
          sb.Append(pg.getPage(outlook, id, "sellerShowingsInfoDiv"));
          break;
        case "showings:new":
          pg = PagesFactory.getInstance().getPage("sellerShowingsPage");
          sb.Append(pg.getPage(outlook, id, "new"));
          _editId = pg.getSubId();
          break;
        case "showings:edit":
          sb.Append(PagesFactory.getInstance().getPage("sellerShowingsPage").getPage(outlook, id, _editId));
          break;
        case "expenses:list":
          sb.Append(pg.getPage(outlook, id, "sellerExpensesInfoDiv"));
          break;
        case "expenses:new":
          pg = PagesFactory.getInstance().getPage("sellerExpensePage");
          sb.Append(pg.getPage(outlook, id, "new"));
          _editId = pg.getSubId();
          break;
        case "expenses:edit":
          sb.Append(PagesFactory.getInstance().getPage("sellerExpensePage").getPage(outlook, id, _editId));
          break;
        case "properties:list":
          sb.Append(pg.getPage(outlook, id, "sellerPropertiesInfoDiv"));
          break;
        case "properties:new":
          pg = PagesFactory.getInstance().getPage("sellerPropertiesPage");
          sb.Append(pg.getPage(outlook, id, "new"));
          _editId = pg.getSubId();
          break;
        case "properties:edit":
          sb.Append(PagesFactory.getInstance().getPage("sellerPropertiesPage").getPage(outlook, id, _editId));
          break;
        case "events":
          pg = new EventsPage();
          sb.Append(pg.getPage(outlook, id, contactType));
          break;
        case "emailLog":
          pg = new ContactEmailLog();
          sb.Append(pg.getPage(outlook, id, contactType));
          break;
        default: // show details
          sb.Append(pg.getPage(outlook, id, "Seller"));
          break;
        }
        break;
      // Lessors reuse the seller misc, showings and expense pages and have their own offers and
      // properties pages. Their default details use the Seller role.
      case "Lessor Group":
        sb.Append(MenuFactory.getInstance().getMenu(MenuConstants.MenuTypes.ContactsLessorMenu, _selectedArea, _selectedArea));

        sb.Append("<div id=\"mainBody\">");
        string page4 = _selectedArea;
        switch(page4) {
        case "details:misc":
          sb.Append(pg.getPage(outlook, id, "sellerMiscInfoDiv"));
          break;
        case "offers:list":
          sb.Append(pg.getPage(outlook, id, "lessorOffersInfoDiv"));
          break;
        case "offers:new":
          pg = PagesFactory.getInstance().getPage("lessorOffersPage");
          sb.Append(pg.getPage(outlook, id, "new"));
          _editId = pg.getSubId();
          break;
        case "offers:edit":
          sb.Append(PagesFactory.getInstance().getPage("lessorOffersPage").getPage(outlook, id, _editId));
          break;
        case "showings:list":
          sb.Append(pg.getPage(outlook, id, "sellerShowingsInfoDiv"));
          break;
        case "showings:new":
          pg = PagesFactory.getInstance().getPage("sellerShowingsPage");
          sb.Append(pg.getPage(outlook, id, "new"));
          _editId = pg.getSubId();
          break;
        case "showings:edit":
          sb.Append(PagesFactory.getInstance().getPage("sellerShowingsPage").getPage(outlook, id, _editId));
          break;
        case "expenses:list":
          sb.Append(pg.getPage(outlook, id, "sellerExpensesInfoDiv"));
          break;
        case "expenses:new":
          pg = PagesFactory.getInstance().getPage("sellerExpensePage");
          sb.Append(pg.getPage(outlook, id, "new"));
          _editId = pg.getSubId();
          break;
        case "expenses:edit":
          sb.Append(PagesFactory.getInstance().getPage("sellerExpensePage").getPage(outlook, id, _editId));
          break;
        case "properties:list":
          sb.Append(pg.getPage(outlook, id, "lessorPropertiesInfoDiv"));
          break;
        case "properties:new":
          pg = PagesFactory.getInstance().getPage("lessorPropertiesPage");
          sb.Append(pg.getPage(outlook, id, "new"));
          _editId = pg.getSubId();
          break;
        case "properties:edit":
          sb.Append(PagesFactory.getInstance().getPage("lessorPropertiesPage").getPage(outlook, id, _editId));
          break;
        case "events":
          pg = new EventsPage();
          sb.Append(pg.getPage(outlook, id, contactType));
          break;
        case "emailLog":
          pg = new ContactEmailLog();
          sb.Append(pg.getPage(outlook, id, contactType));
          break;
        default: // show details
          sb.Append(pg.getPage(outlook, id, "Seller"));
          break;
        }
        break;
      // Appends nothing, not even a menu or the opening mainBody div, so the result holds only the
      // closing markup added after the switch.
      case "Buyer and Seller Group":
        break;
      // Agents have only misc, events and email log areas. Every other key shows details for the
      // contact's own type.
      case "Agent Group":
        sb.Append(MenuFactory.getInstance().getMenu(MenuConstants.MenuTypes.ContactsAgentMenu, _selectedArea));

        sb.Append("<div id=\"mainBody\">");
        switch(_selectedArea) {
        case "details:misc":
          sb.Append(pg.getPage(outlook, id, "otherMiscInfoDiv"));
          break;
        case "events":
          pg = new EventsPage();
          sb.Append(pg.getPage(outlook, id, contactType));
          break;
        case "emailLog":
          pg = new ContactEmailLog();
          sb.Append(pg.getPage(outlook, id, contactType));
          break;
        default: // show details
          sb.Append(pg.getPage(outlook, id, contactType));
          break;
        }
        break;
      // Reached by every group not named above, including a null group, and uses the fixed role
      // "Other".
      default:
        sb.Append(MenuFactory.getInstance().getMenu(MenuConstants.MenuTypes.ContactsOtherMenu, _selectedArea));

        sb.Append("<div id=\"mainBody\">");
        switch(_selectedArea) {
        case "details:misc":
          sb.Append(pg.getPage(outlook, id, "otherMiscInfoDiv"));
          break;
        case "events":
          pg = new EventsPage();
          sb.Append(pg.getPage(outlook, id, "Other"));
          break;
        case "emailLog":
          pg = new ContactEmailLog();
          sb.Append(pg.getPage(outlook, id, "Other"));
          break;
        default: // show details
          sb.Append(pg.getPage(outlook, id, "Other"));
          break;
        }
        break;
      }

      // Runs after the switch so that an edit id just reported by a "new" sub-page reaches the
      // custom fields. The fields are keyed by contact id, group, area and edit id.
      string mainBody = sb.ToString().Replace("<!--RVCUSTOMFIELDSLISTAREA-->", new CustomFields.CustomFields(id, contactTypeGroup, _selectedArea, _editId).getValue("<!--RVCUSTOMFIELDSLISTAREA-->"));
      // Clears the builder and refills it with the replaced text, so later appends follow the
      // substituted body.
      sb.Length = 0;
      sb.Append(mainBody);

      // add area to display inbox contents
      sb.Append("</div>!rvShowInbox!");

      return base.replaceValues(sb.ToString());
    }

    /// <summary>
    /// The two special keys are answered before any contact lookup, so they work even with no
    /// contact loaded. Every other key is read as a contact property. If no contact is held, the
    /// method falls back to the shared "newContact" value, and it returns "" when that is also
    /// missing.
    /// </summary>
    protected override string getValue(string prop) {
      Services srvs = Services.getInstance();

      switch(prop) {
      case "RVSubId":
        return _editId;
      case "rvShowInbox": // inserted into contact details page
        // The option value is cast straight to bool, so the "showInbox" option must hold a
        // boolean.
        if((bool)Options.getInstance().getOption("showInbox"))
          return srvs.getHtmlPage("showInbox.htm");
        else return srvs.getHtmlPage("hideInbox.htm");
      }

      if(_currentContact==null) {
        _currentContact = (Contact)srvs.getData("newContact");
      }
      if(_currentContact==null) {
        return "";
      } else {
        return _currentContact.getProperty(prop);
      }
    }
  }

  /// <summary>
  /// Each non-empty address is stored with its slot digit in front, such as "1a@x" or "3b@y", and
  /// later split apart with Substring(0, 1) and Substring(1). With zero or one address the result
  /// is "". With the example above, the table shows rows labelled "1:" and "3:".
  /// </summary>
  public class ContactEmailList : BasePage {
    public ContactEmailList() {}

    #region overrides

    public override string getPage(Outlook.Application outlook, string id, string subId) {
      string areaHtml = "";
      Contact contact = new Contact(id);

      ArrayList eeList = new ArrayList();
      contact.getProperty("RVCONTACTCURRENTEMAIL");
      string email = contact.getProperty("RVCONTACTEMAIL1");
      if(!(email.Equals(""))) eeList.Add("1"+email);
      email = contact.getProperty("RVCONTACTEMAIL2");
      if(!(email.Equals(""))) eeList.Add("2"+email);
      email = contact.getProperty("RVCONTACTEMAIL3");
      if(!(email.Equals(""))) eeList.Add("3"+email);

      // only show if more than 1
      if(eeList.Count>1) {
        areaHtml = "<table cellspacing=\"4\" cellpadding=\"0\" border=\"0\"><tbody>";
        foreach(string ee in eeList) {
          // The address is HTML-encoded both in the mailto link and in the visible text.
          areaHtml = areaHtml+"<tr><td class=\"boldLabel01\" align=\"center\" nowrap><a href=\""+GeneralUtils.getVoid()+"\">"+ee.Substring(0, 1) + ":</a></td>";
          areaHtml = areaHtml+"<td align=\"left\" class=\"popupText01\" nowrap><a href=\"mailto:"+WebUtility.HtmlEncode(ee.Substring(1)) + "\">" + WebUtility.HtmlEncode(ee.Substring(1)) + "</a></td></tr>";
        }
        areaHtml = areaHtml+"</tbody></table>";
      }

      return areaHtml;
    }
    #endregion
  }

  /// <summary>
  /// The short overload sorts by date with asc false. The long one builds a header row with sort
  /// links, then draws one window of rows chosen by the "emailLog" range item.
  /// </summary>
  public class ContactEmailLog : BasePage {
    #region overrides

    public override string getPage(Outlook.Application outlook, string id, string subId) {
      return this.getPage(outlook, id, subId, "date", false);
    }

    public override string getPage(Outlook.Application outlook, string id, string subId, string sortCol, bool asc) {
      StringBuilder sb = new StringBuilder("<table cellspacing=1 cellpadding=1 class=mainTable><tbody>");

      Outlook.NameSpace ns;
      ns = (Outlook.NameSpace)outlook.GetNamespace("MAPI");

      ComLog comLog = new ComLog();

      // Each header link calls the page's sortEmailLog script with a column key and this contact's
      // id.
      sb.Append("<tr class=\"subHeader\">\r\n" +
                "              <td><a href=\"" + GeneralUtils.getVoid() + "\" onClick=\"vbscript:sortEmailLog 'sendReceive','" + id + "'\"><img src=mail_icon.gif width=16 height=16></a></td>\r\n" +
                "              <td><a href=\"" + GeneralUtils.getVoid() + "\" onClick=\"vbscript:sortEmailLog 'attachments','" + id + "'\"><img src=attach_icon.gif width=6 height=10></ad></td>\r\n" +
                "              <td><a href=\"" + GeneralUtils.getVoid() + "\" onClick=\"vbscript:sortEmailLog 'date','" + id + "'\">Date/Time</a></td>\r\n" +
                "              <td><a href=\"" + GeneralUtils.getVoid() + "\" onClick=\"vbscript:sortEmailLog 'subject','" + id + "'\">Subject</a></td>\r\n" +
                "            </tr>\r\n" +
                "            <tr><td colspan=\"4\" bgcolor=\"black\" height=\"1\"></td></tr>");

      DataSet ds_emailLog = comLog.getCommunications(id, sortCol, asc);

      // A null data set, a data set with no tables, or an empty first table all give the single
      // "No email history" row.
      if(ds_emailLog==null || ds_emailLog.Tables.Count<1 || ds_emailLog.Tables[0].Rows.Count<1) {
        sb.Append("<tr><td colspan=4>No email history</td></tr>");
      } else {
        // iterate thru emailLog using RangeItems
        DataRowCollection emailLog = ds_emailLog.Tables[0].Rows;
        Outlook.MAPIFolder folder = Services.getInstance().getContactsMailFolder();

        DataRow dr = null;
        ContactList contactList = new ContactList();
        bool atLeastOneRow = false;
        // The range item for "emailLog" is fetched, its total set to the current row count, and
        // stored back, so paging limits and "more" counts follow the rows just loaded.
        RangeItem ri = contactList.getRangeItem("emailLog");
        ri.setTotal(emailLog.Count);
        contactList.setRangeItem("emailLog", ri);
        // An "up" link is added only when the window does not start at the first row.
        if(ri.getTop()>0) {
          sb.Append(contactList.getMoreRowsHtml("emailLog", "up", ri.getTop(), ri.getTotal()));
        }
        // The loop stops at whichever comes first, top plus span or the total. For example, with
        // top 20, span 10 and total 25, it draws rows 20 to 24.
        for(int i=ri.getTop(); i<ri.getSpan()+ri.getTop() && i<ri.getTotal(); i++) {
          dr = emailLog[i];
          //show email item

          sb.Append("<tr class=emailLog valign=top id=emailId_");
          sb.Append(dr["EntryId"]);
          sb.Append(" title=\"Select this email\"><td nowrap>");
          if((bool)dr["UserSent"])
            sb.Append("<img src=sent_icon.gif align=absmiddle> Sent");
          else
            sb.Append("<img src=received_icon.gif align=absmiddle> Received");
          sb.Append("</td><td><img src=");

          if((bool)dr["Attachments"])
            sb.Append("attach_icon.gif");
          else
            sb.Append("onepixel.gif");

          string emailSubject = dr["subject"] as string;
          // An empty subject is shown as "No Subject". A subject longer than 70 characters is cut
          // to its first 70 characters followed by "...".
          if(emailSubject.Length==0) emailSubject = "No Subject";
          if(emailSubject.Length>70) emailSubject = emailSubject.Substring(0, 70) + "...";

          sb.Append(" align=absmiddle></td><td nowrap>");
          // Date and time use the current culture's short formats, separated by a space.
          sb.Append(((DateTime)dr["ItemDate"]).ToShortDateString());
          sb.Append(" ");
          sb.Append(((DateTime)dr["ItemDate"]).ToShortTimeString());
          sb.Append("</td><td><a href=" + GeneralUtils.getVoid() + " onclick=\"vbscript:showItem '");
          sb.Append(dr["EntryId"]);
          sb.Append("','");
          // The store id of the contacts mail folder is passed with the entry id so that showItem
          // can open the message.
          sb.Append(folder.StoreID);
          sb.Append("'\" title=\"Open this email\">");
          sb.Append(WebUtility.HtmlEncode(emailSubject));
          sb.Append("</a></td></tr>");
          atLeastOneRow = true;

        }
        // The "down" link needs both remaining rows and at least one drawn row.
        if(ri.getMore()>0) {
          if(atLeastOneRow)
            sb.Append(contactList.getMoreRowsHtml("emailLog", "down", ri.getMore(), ri.getTotal()));
        }
      }

      sb.Append("<tr><td colspan=4 bgcolor=black height=1></td></tr></tbody></table>");

      return sb.ToString();
    }
    #endregion
  }

  /// <summary>
  /// Each number is stored with a one-letter slot prefix (H, M, W, F, P or O) and split apart when
  /// rendered. The table appears only when at least two numbers exist, and clicking it highlights
  /// the list row "rowId_" plus this contact's id.
  /// </summary>
  public class ContactPhoneList : BasePage {
    public ContactPhoneList() {}

    #region overrides
    public override string getPage(Outlook.Application outlook, string id, string subId) {
      string areaHtml = "";
      Contact contact = new Contact(id);

      string tempPhone;
      ArrayList ppList = new ArrayList();
      string phoneCurrent = contact.getProperty("RVCONTACTCURRENTPHONE");
      tempPhone = contact.getProperty("RVCONTACTHOMEPHONE");
      if(tempPhone.Length>0) ppList.Add("H"+tempPhone);
      tempPhone = contact.getProperty("RVCONTACTMOBILEPHONE");
      if(tempPhone.Length>0) ppList.Add("M"+tempPhone);
      tempPhone = contact.getProperty("RVCONTACTWORKPHONE");
      if(tempPhone.Length>0) ppList.Add("W"+tempPhone);
      tempPhone = contact.getProperty("RVCONTACTFAXPHONE");
      if(tempPhone.Length>0) ppList.Add("F"+tempPhone);
      tempPhone = contact.getProperty("RVCONTACTPAGERPHONE");
      if(tempPhone.Length>0) ppList.Add("P"+tempPhone);
      tempPhone = contact.getProperty("RVCONTACTOTHERPHONE");
      if(tempPhone.Length>0) ppList.Add("O"+tempPhone);

      // only show if more than 1
      if(ppList.Count>1) {
        areaHtml = "<table id=\"phoneListTable\" cellspacing=\"4\" cellpadding=\"0\" border=\"0\" onclick=\"javascript:colorBack(getObj('rowId_"+id+"'),'rowList','#ffff90','#ffffff');\" onmouseover=\"javascript:setCursor(this,'hand');\"><tbody>";
        foreach(string pp in ppList) {
          areaHtml = areaHtml+"<tr><td class=\"boldLabel01\" align=\"center\" nowrap>"+pp.Substring(0, 1) + "</td>";
          // Only the number is HTML-encoded; the prefix letter comes from the fixed set above.
          areaHtml = areaHtml+"<td align=\"left\" class=\"popupText01\" nowrap>" + WebUtility.HtmlEncode(pp.Substring(1)) + "</td></tr>";
        }
        areaHtml = areaHtml+"</tbody></table>";
      }

      return areaHtml;
    }
    #endregion
  }
}
