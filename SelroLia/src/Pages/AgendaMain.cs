using System;
using System.Web;
using SelroLia.Util;
using SelroLia.Lists;
using SelroLia.Menus;
using SelroLia.Contacts;
using SelroLia.Exceptions;
using Outlook=Microsoft.Office.Interop.Outlook; 

namespace SelroLia.Pages
{
  public class AgendaMain : BasePage
  {
	  private Contact					_registeredUser = null;

	  /// <summary>
	  /// The registered user is read once here, so the My Info label, tooltip and action reflect it
	  /// as it was when the page was created.
	  /// </summary>
	  public AgendaMain()
	  {		  
		  _registeredUser = Services.getInstance().getRegisteredUser();
	  }
	  
	  // This method returns either the area requested by the user or
	  // the last area displayed, if none was selected.
	  public override string getPageArea(string id, string subId)
	  {
		  string		pageArea = "";
		  Services		services = Services.getInstance();

		  // An explicit id wins, then the last area stored under "agenda", then "agenda" itself.
		  if(id != null && id.Length > 0)
			  pageArea = id;
		  else if(services.getData("agenda") != null) 
			  pageArea = services.getData("agenda") as string;
		  else
			  pageArea = "agenda";

		  return pageArea;
	  }	  
    
    // This method will display the agenda page and
    // the appropriate right hand page relative to the
    // id and subId that were passed in.
    public override string getPage(Outlook.Application outlook, string id, string subId)
    {
	    Services		services = Services.getInstance();

	    // Determine the area to show, falling back to the last one displayed.
	    id = getPageArea(id, subId);
	    
      // Default to the tasks/appointments page.
	    switch(id)
      {
		    // This area is rendered entirely by its own page, but it is still stored, so a later
		    // request without an id returns here.
		    case "lastUpdatedContacts":
          {
            string retVal = PagesFactory.getInstance().getPage("lastUpdatedContacts").getPage(outlook, id, subId);
			      services.setData("agenda", id);
			      return retVal;
          }
      }

	    // Get the top of the page.
	    string page = Services.getInstance().getHtmlPage("pageTop.htm");
      
	    // Switches the agenda navigation image to its "on" state.
	    page = page.Replace("nav_agenda_off.gif","nav_agenda_on.gif");
	    
	    // Get the appropriate buttons for the navigator	  
      page += MenuFactory.getInstance().getMenu(MenuConstants.MenuTypes.AgendaMenu,id,subId);
	    
      // Get the body of the page.
      page += Services.getInstance().getHtmlPage("agenda.htm");

	    //Add in my inbox/do not show my inbox button depending on saved option.
	    page += "!rvShowInbox!";
	 
    	// The !rvShowInbox! marker appended just above sits before the page bottom, so the
    	// show/hide inbox fragment replaces it at that point.
    	page += Services.getInstance().getHtmlPage("pageBottom.htm");
	      
      // Replace any variables.
      page = replaceValues(page);

	    // Stored only after a full render, so it becomes the default area for the next request
	    // without an id.
	    services.setData("agenda", id);

	    return page;
    }

    protected override string getValue(string prop)
    {
      string      retVal = "";
      Services    services = Services.getInstance();
	    // This switch will check against known !rv* variables and substitute
	    // the appropriate values.
      switch(prop)
      {
        case "RVTasks" :
		      // Only Outlook versions starting with "11." or "12." get the tasks folder control;
		      // any other version leaves the placeholder empty.
		      string officeVersion = Services.getInstance().getOutlookVersion();
		      if(!officeVersion.StartsWith("11.") && !officeVersion.StartsWith("12."))
			      break;

          // Embeds the control with this CLSID, bound to the MAPI Tasks folder with no
          // restriction.
          retVal = "<tr>\r\n" +	
                    "                      <td colspan=\"2\" nowrap>     \r\n" +
                    "                        <div id=\"taskObject\">\r\n" +
                    "                        <object classid=\"CLSID:0006F063-0000-0000-C000-000000000046\" id=\"TasksFolder\" width=\"100%\" VIEWASTEXT>\r\n" + 
                    "                        <param name=\"Namespace\" value=\"MAPI\">\r\n" +
                    "                        <param name=\"Folder\" value=\"Tasks\">\r\n" +
                    "                        <param name=\"Restriction\" value=\"\">\r\n" +
                    "                        <param name=\"DeferUpdate\" value=\"0\">\r\n" +
                    "                        </object>\r\n" +
                    "                        </div>\r\n" +
                    "                      </td>\r\n" +
                    "                    </tr>";
          break;
        // Keys are matched as written in the page, so the case must match exactly.
        case "rvShowInbox" :
          // The option must hold a bool; the unboxing cast throws otherwise.
          if((bool)Options.getInstance().getOption("showInbox"))
            retVal = services.getHtmlPage("showInbox.htm");
          else
            retVal = services.getHtmlPage("hideInbox.htm");
        break;
        case "RVMYINFOBUTTONLABEL" :
          retVal = getMyInfoLabel();
        break;
        case "RVMYINFORMATION" :
          retVal = getMyInfoAction();
        break;
        case "RVMYINFOTOOLTIP" :
          retVal = getMyInfoToolTip();
        break;
      }
      
      // Unknown placeholders resolve to an empty string, so they vanish from the page.
      return retVal;
    }

    private string getMyInfoLabel()
    {
      if(_registeredUser==null)
        return "Create My Info";
      else
        return "View My Info";
    }

    private string getMyInfoToolTip()
    {
      if(_registeredUser==null)
        return "Create an Agent contact with my information.";
      else
        return "View My Agent Information";
    }

    private string getMyInfoAction()
    {
      // With a registered user, this opens that contact's detail by its entry id; otherwise it
      // shows a message carrying the license email.
      if(_registeredUser!= null)
      {
        return "vbscript:getDiv pageBody,'','contactDetail','"+_registeredUser.getProperty("RVCONTACTENTRYID")+"',''";
      }
      else
      {
        string email = Services.getInstance().getLicense().getProperty("email") as string;
        return "vbscript:displayMyInfoMessage '"+email+"'";
      }
    }
  }
}
