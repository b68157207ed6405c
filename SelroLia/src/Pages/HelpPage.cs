/*
 * Builds the help screen from a top template, a topic body and a bottom template, then fills
 * placeholders through replaceValues, which calls back into getValue. When an id is given, the
 * body file name comes from subId or id. Otherwise getHelpFile derives it from the page the
 * navigation handler reports as current, splitting that page's "tool:area" string. A missing file
 * or any exception falls back to help_notFound.htm. getPage sets _currentArea and _subArea, and
 * getValue later reads them to build the topic lists, so the lists only reflect the request after
 * getPage has run.
 */
using System;
using SelroLia;
using SelroLia.Navigation;
using SelroLia.Lists;
using LLC = SelroLia.Lists.ListConstants;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace SelroLia.Pages
{
	/// <summary>
	/// Summary description for HelpPage.
	/// </summary>
	public class HelpPage : BasePage
	{
        /// <summary>
        /// Help area the topic list is built for. It is set from a non-empty id or by getHelpFile;
        /// when neither path assigns it, it keeps its earlier value, which is null on a fresh
        /// instance.
        /// </summary>
        private string _currentArea;
        /// <summary>
        /// Raw id from the last getPage call.
        /// </summary>
        private string _switchArea;
        /// <summary>
        /// Sub-area from the last getPage call, used by getValue for the sub-topic list.
        /// </summary>
        private string _subArea;

        public HelpPage()
		{
		}

        public override string getPage(Outlook.Application outlook, string id, string subId)
        {
            string page;
            Services serv = Services.getInstance();

            _switchArea = id;
            _subArea = subId;

            page = serv.getHtmlPage("Help", "help_top.htm");

            // If the option is not a string, installDir is null, and String.Replace with a null
            // new value removes the placeholder instead of inserting a path.
            object oInstallDir = Options.getInstance().getOption("installDir");
            // change \ to \\ because it appears that java changes \f into a tag that changes the page etc.
            string installDir = ( oInstallDir is string ) ? oInstallDir.ToString().Replace( "\\", "\\\\" ) : null;
            page = page.Replace( "<!--rvInstallPath-->", installDir );

            string helpPage = "";

            try{
                string helpFile = null;
                
                // An explicit id wins, and a non-empty subId beats it: id "contacts" with subId
                // "buyerDetails" gives help_buyerDetails.htm.
                if (id != null && id.Length > 0){
                    _currentArea = id;
                    if (subId != null && subId.Length > 0){
                        helpFile = "help_" + subId + ".htm";
                    } else {
                        helpFile = "help_" + id + ".htm";
                    }
                } else {
                    // With no id, the file name is derived from whatever page is currently shown.
                    helpFile = getHelpFile();
                }

                if ( helpFile == null ) {
                    helpFile = "help_notFound.htm";
                }
                
                helpPage = serv.getHtmlPage("Help", helpFile);
                // A missing resource shows up as returned text starting with this marker rather
                // than as an exception, so it is checked separately from the catch below.
                if ( helpPage.StartsWith( "ERROR: Resource" ) ) {
                    helpPage = serv.getHtmlPage("Help", "help_notFound.htm");
                }
            } catch ( Exception ){
                // Any exception, including one thrown inside getHelpFile while splitting or
                // capitalising names, yields the not-found body.
                helpPage = serv.getHtmlPage("Help", "help_notFound.htm");
            }
            
            // set current help area for the show topics link
            serv.setData("currentHelpArea", _currentArea);

            page += helpPage;
            page += serv.getHtmlPage("Help", "help_bottom.htm");

            // replaceValues resolves the placeholders, calling getValue for each one, which uses
            // the areas set above.
            return this.replaceValues(page);
        }

        /// <summary>
        /// Only the two topic-list placeholders produce content; any other name gives an empty
        /// string.
        /// </summary>
        protected override string getValue(string exp)
        {
            string retVal = "";
            LLC.ListTypes lt;

            switch(exp){
                case "rvTopicList":
                    lt = LLC.ListTypes.HelpTopicList;
                    retVal = SelroLia.Lists.ListFactory.getInstance().getList(lt, _currentArea);
                    break;
                case "rvSubTopicList":
                    lt = LLC.ListTypes.HelpSubTopicList;
                    retVal = SelroLia.Lists.ListFactory.getInstance().getList(lt, _subArea);
                    break;
                default:
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// Builds "help_" plus a name. Example: on "tools" with area "rvToolsDL:x", the result is
        /// help_rvToolsDL.htm. On "contactDetail" with currentContactArea "Seller Group", tool
        /// "offers" and area "list", the result is help_sellerOffersList.htm. Unknown pages give
        /// help_notFound.htm.
        /// </summary>
        private string getHelpFile(){
            // figure out what help file to display
            SelroLia.Navigation.NavigationHandler nav = SelroLia.Navigation.NavigationHandler.getInstance();
            string currentPageId = nav.getCurrentPage().getPageId();
            string id = nav.getCurrentPage().getId();
            string subId = nav.getCurrentPage().getSubId();

            string pageArea;
            string helpFile = "help_";
            IPage  page;
            int    location;

            // get the "pageArea" which is the value of the ID in the nav links on the pages.
            // this directly correlates with the id used in the menus for each page.
            page = PagesFactory.getInstance().getPage(currentPageId);
            pageArea = page.getPageArea(id, subId);

            string tool = "";

            // The area is split at the first colon: "details:notes" gives tool "details" and
            // pageArea "notes". Without a colon, the tool stays "".
            location = pageArea.IndexOf(":");
            if (location >= 0) {
                tool = pageArea.Substring(0, location);
                pageArea = pageArea.Substring(location+1);
            }

            switch (currentPageId){
                case "contacts":
                case "agenda":
                case "tools":
                case "options":
                    _currentArea = currentPageId;
                    if ("rvToolsDL".Equals(tool)) {
                        helpFile += tool + ".htm";
                    } else {
                        helpFile += pageArea + ".htm";
                    }

                    break;
                case "contactDetail":
                case "contactDetailNew":
                    _currentArea = "contacts";
                    string contactType = Services.getInstance().getData("currentContactArea") as string;
                    // Only the first word of the stored contact area is used, so "Seller Group"
                    // becomes "Seller".
                    location = contactType.IndexOf(" ");
                    if (location >= 0) {
                        contactType = contactType.Substring(0, location);
                    }
                    switch (contactType){
                        case "Buyer":
                        case "Lessee":
                            contactType = "buyer";
                            break;
                        case "Seller":
                        case "Lessor":
                            contactType = "seller";
                            break;
                        case "Agent":
                        case "Assistant":
                        case "Broker":
                            contactType = "agent";
                            break;
                        default:
                            contactType = "other";
                            break;
                    }

                    switch(tool){
                        case "details":
                            // Upper-cases the first letter so the area joins the contact type in
                            // camel case. An empty pageArea makes pageArea[0] throw, and getPage
                            // then shows the not-found page.
                            pageArea = pageArea[0].ToString().ToUpper() + pageArea.Substring(1);
                            helpFile += contactType + pageArea + ".htm";
                            break;
                        case "showings":
                        case "properties":
                        case "expenses":
                        case "offers":
                            tool = tool[0].ToString().ToUpper() + tool.Substring(1);
                            // Any area other than "list" selects the Detail file.
                            if ( pageArea.Equals( "list" ) ) {
                                helpFile += contactType + tool + "List.htm";
                            } else {
                                helpFile += contactType + tool + "Detail.htm";
                            }
                            
                            break;
                        // No tool prefix means the area alone names the topic, as for "details".
                        case "":
                            pageArea = pageArea[0].ToString().ToUpper() + pageArea.Substring(1);
                            helpFile += contactType + pageArea + ".htm";
                            break;
                        default:
                            helpFile += "notFound.htm";
                            break;
                    }

                    break;
                default:
                    // Pages not listed above have no dedicated help file.
                    helpFile += "notFound.htm";
                    break;
            }

            return helpFile;
        }
	}
}
