/*
 * Hosts the add-in's entry points for Outlook. The IDTExtensibility2 callbacks handle startup and
 * teardown, and the public execute method takes XML commands from the add-in's HTML pages. execute
 * sends each command to a private handler, which returns an HTML fragment, a count or nothing.
 * Before any command works, bootstrap must read the install directory from the registry and set up
 * the log, data path and options. initialize must then install or locate the personal folders
 * store, build services, event hooks and caches, and apply one-shot upgrades flagged in the
 * registry. Handlers share paging and rolodex state through the services singleton's keyed data,
 * and execute gathers per-call usage parameters in an instance list that getParams fills and
 * execute's finally block empties.
 */
using System;
using System.Collections;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;

using Extensibility;
using System.Diagnostics;
using System.Windows.Forms;
using System.Xml;
using System.Web;
using System.Net;
using System.Text.RegularExpressions;
using System.Xml.XPath;
using Microsoft.Win32;
using Outlook = Microsoft.Office.Interop.Outlook;
using Office = Microsoft.Office.Core;
using SelroLia;
using SelroLia.Util;
using SelroLia.Navigation;
using SelroLia.Exceptions;
using SelroLia.Logging;
using SelroLia.Lists;
using SelroLia.Pages;
using SelroLia.License;
using SelroLia.Contacts;
using SelroLia.Properties;
using SelroLia.Offers;
using SelroLia.Submit;
using SelroLia.DistribLists;
using SelroLia.Test;
using SelroLia.Cache;
using SelroLia.Range;

//In order to create an Add-in for Outlook you need to reference two Outlook object libraries
//the first is the primary interop assembly for Outlook.
//the second is the MAPI object library for Outlook.

using ProfMan;
using Redemption;

#pragma warning disable 


namespace Obrorex
{
    /// <summary>
    ///   The object for implementing an Add-in.
    ///   This the the extensibility hook.  Basically all entry point calls will
    ///   go through this class.
    /// </summary>
    [GuidAttribute("6023E520-F5F7-4AF5-B26D-563E5414D7BB"), ProgIdAttribute("Obrorex.Connect")]
    public partial class Connect : Extensibility.IDTExtensibility2
    {
        /// <summary>
        /// Registry value under HKLM\Software\Obrorex that holds the install directory. bootstrap
        /// and initialize read it and append file names to it directly, so the stored path must end
        /// with a separator.
        /// </summary>
        private static string _INSTALL_ROOT_KEY = "InstallRoot";
        /// <summary>
        /// Registry value read by initialize. "No" makes it add the .pst store to the current
        /// profile. initialize writes "Yes" after a successful install, and also after a failed
        /// one, so that attempt is not repeated on every start.
        /// </summary>
        private static string _PST_INSTALLED_KEY = "pstInstalled";

        /// <summary>
        /// Host application object. Handlers and initialize use it to create mail items, reach the
        /// MAPI namespace and read the host version.
        /// </summary>
        private Outlook.Application _outlook;
        private Office.COMAddIn _addInInstance;

        /// <summary>
        /// Assigned only in bootstrap. initialize, execute, closeMainWindow and OnStartupComplete
        /// log through it without null checks, so bootstrap has to run before any of them.
        /// </summary>
        private Log _log;
        /// <summary>
        /// Created near the end of initialize, after services are initialized. It provides the
        /// findEmails command, the shortcut and the toolbar, and is shut down in OnDisconnection.
        /// </summary>
        private EventHooks _eh;
        /// <summary>
        /// Services singleton captured in initialize. It stays null if initialize throws before
        /// that point, which OnStartupComplete and OnDisconnection check for.
        /// </summary>
        private SelroLia.Services _serv;
        /// <summary>
        /// Static handle returned by getInstance.
        /// </summary>
        private static Connect _me;

        /// <summary>
        /// Usage entries of the form name=value. getParams appends them while parsing a command,
        /// and execute's finally block reads and then clears them. Because this is instance state,
        /// a second execute running before the first reaches its finally would share and clear the
        /// same list.
        /// </summary>
        private ArrayList _usageParams = new ArrayList();

        /// <summary>
        /// Public parameterless constructor, as COM activation through the ProgId requires. All
        /// real setup happens in bootstrap and initialize.
        /// </summary>
        public Connect()
        {
        }

        /// <summary>
        /// Logs the close, and for hosts whose Version starts with "9." runs OnBeginShutdown and
        /// OnDisconnection itself before killing the process. That order closes the log and shuts
        /// down services and hooks before the process ends. For any other version only the two log
        /// entries are written.
        /// </summary>
        private void closeMainWindow()
        {
            _log.log(LogConstants.LogCategories.Usage, LogConstants.LogPriorities.Debug,
                     "end:AgentOutlook Closing");
            _log.generalLog("AgentOutlook exiting");

            //we are going to kill outlook 2000, since our code is blocking
            //its shutdown procedures.  Really heavy handed but it prevents
            //the user from seeing an application error, just an
            //application shutdown
            if(_outlook.Version.StartsWith("9."))
            {
                _log.generalLog("Outlook2000 is being shut down");

                // Neither handler reads the custom array, so a null array is passed by ref.
                Array emptyArray = null;
                OnBeginShutdown(ref emptyArray);
                OnDisconnection(Extensibility.ext_DisconnectMode.ext_dm_HostShutdown, ref emptyArray); 
                // Kill ends the process at once, so the host's own shutdown sequence never runs
                // after this point.
                Process self = Process.GetCurrentProcess();
                self.Kill();
            }
        }
        /// <summary>
        ///   Implements the OnDisconnection method of the IDTExtensibility2 interface.
        ///   Receives notification that the Add-in is being unloaded.
        /// </summary>
        /// <param term='disconnectMode'>Describes how the Add-in is being unloaded.</param>
        /// <param term='custom'>Array of parameters that are host application specific.</param>
        /// <seealso class='IDTExtensibility2' />
        public void OnDisconnection(Extensibility.ext_DisconnectMode disconnectMode, ref System.Array custom)
        {
            // Teardown order is log, services, event hooks, then the external data store. Each
            // field is null-checked because bootstrap or initialize may have thrown before
            // assigning it. ExternalData is a singleton and is closed unconditionally.
            if (_log != null)
            {
                _log.log(LogConstants.LogCategories.General, LogConstants.LogPriorities.Low,
                      "AgentOutlook is disconnecting");
                _log.close();
            }
            if (_serv != null)
            {
                _serv.shutdown();
            }
            if (_eh != null)
            {
                _eh.shutdown();
            }
            ExternalData.getInstance().close();
        }

        /// <summary>
        ///      Implements the OnAddInsUpdate method of the IDTExtensibility2 interface.
        ///      Receives notification that the collection of Add-ins has changed.
        /// </summary>
        /// <param term='custom'>Array of parameters that are host application specific.</param>
        /// <seealso class='IDTExtensibility2' />		
        public void OnAddInsUpdate(ref System.Array custom)
        {
        }

        /// <summary>
        ///      Implements the OnStartupComplete method of the IDTExtensibility2 interface.
        ///      Receives notification that the application is loaded.
        /// </summary>
        /// <param term='custom'>Array of parameters that are host application specific.</param>
        /// <seealso class='IDTExtensibility2' />
        public void OnStartupComplete(ref System.Array custom)
        {
            // _serv is non-null only when initialize got as far as creating services. In that case
            // the configured rvStartPage option is handed to NavigationHandler.setNextPage, with
            // empty strings for the other two arguments.
            if (_serv != null)
            {
                Options op = Options.getInstance();
                String startPage = op.getOption("rvStartPage") as String;
                NavigationHandler nHandler = NavigationHandler.getInstance();
                nHandler.setNextPage(startPage, "", "");
            }
            // Logs without a null check, so bootstrap must have set _log.
            _log.generalLog("Startup is complete");
        }
        /// <summary>
        ///      Implements the OnBeginShutdown method of the IDTExtensibility2 interface.
        ///      Receives notification that the application is being unloaded.
        /// </summary>
        /// <param term='custom'>Array of parameters that are host application specific.</param>
        /// <seealso class='IDTExtensibility2' />		
        public void OnBeginShutdown(ref System.Array custom)
        {
        }
        /**
         * Called to implement the singleton pattern.
         *
         * @return - the Connect object instance
         */
        public static Connect getInstance()
        {
            // Returns the static _me, or null while it has not been assigned.
            return _me;
        }

        /**
         * Method used to illicit javascript callbacks.  We make this
         * method available as a 'com exposed' method
         *
         * @param xml - a string containing the XML command to execute
         * @return - a string containing any results of executing the
         *          command.
         */
        public Object execute(String xml)
        {
            // The raw command is logged before parsing, so malformed XML still leaves a trace in
            // the log.
            _log.log(LogConstants.LogCategories.General, LogConstants.LogPriorities.Low,
                     "Execute:\n" + xml);
            Object retVal = null;
            // Start time for the usage line written in the finally block.
            DateTime startTime = DateTime.Now;
            // How many recorded parameters go into the usage line. It stays 0 except for
            // deleteItems (1) and getNextPage (4).
            int paramCount = 0;
            // Escapes every ampersand so URL-style attribute values parse. For example,
            // value="a=1&b=2" becomes "a=1&amp;b=2", and the reader turns it back into "a=1&b=2".
            // Text that already contains "&amp;" comes back as "&amp;" rather than "&".
            xml = xml.Replace("&", "&amp;");
            StringReader xmlStr = new StringReader(xml);
            XmlTextReader xmlR = new XmlTextReader(xmlStr);
            // With a null resolver, the reader does not fetch external DTDs or entities named in
            // the command text.
            xmlR.XmlResolver = null;
            String cmd;
            bool done = false;

            // Only the first <cmd> element is handled. done becomes true on it, and getParams
            // reads the rest of the stream in any case, so the next Read returns false.
            while (xmlR.Read() && !done)
            {
                XmlNodeType nType = xmlR.NodeType;

                if (nType == XmlNodeType.Element
                    && xmlR.Name.Equals("cmd"))
                {
                    done = true;
                    // A missing name attribute gives null. A null string matches no case label, so
                    // the switch falls to default and logs it as unknown.
                    cmd = xmlR.GetAttribute("name");
                    // Consumes every following node and collects each <param> into a name-to-value
                    // table, converting each value by its type attribute. It runs before the try
                    // block below, so a conversion exception from it leaves execute without the
                    // error display or the usage line.
                    Hashtable args = getParams(xmlR);

                    try
                    {
                        // Each case maps one command name to a handler. Handlers that return
                        // nothing leave retVal null, and null is what the page receives.
                        switch (cmd)
                        {
                            // Creates contacts from a downloaded list and returns nothing to the
                            // page.
                            case "aoImport":
                                {
                                    importCustomers();
                                    break;
                                }
                            case "installLicense":
                                {

                                    retVal = _serv.installLicense();
                                    break;
                                }
                            case "test":
                                {
                                    // Needs a filter param. If it is missing, args["filter"] is
                                    // null, ToString throws, and the catch below reports the
                                    // error.
                                    TestRunner tRunner = new TestRunner(args["filter"].ToString());
                                    
                                    tRunner.run();
                                    break;
                                }
                            case "getDLParamArea":
                                {

                                    retVal = getDLParamArea(args);
                                    break;
                                }
                            case "getDLFilterList":
                                {
                                    retVal = getDLFilterList(args);
                                    break;
                                }
                            case "filterList":
                                {
                                    retVal = filterList(args);
                                    break;
                                }
                            case "getDLStatusList":
                                {
                                    retVal = getDLStatusList(args);
                                    break;
                                }
                            case "getEmailAddressCount":
                                {
                                    retVal = getEmailAddressCount(args);
                                    break;
                                }
                            case "createDLMail":
                                {
                                    retVal = createDLMail(args);
                                    break;
                                }
                            case "createMail":
                                {
                                    retVal = createMail(args);
                                    break;
                                }
                            case "sendVcard":
                                {
                                    retVal = sendAsVCard(args);
                                    break;
                                }
                            case "showItem":
                                {
                                    showItem(args);
                                    break;
                                }
                            case "contactsDbCleanUp":
                                {
                                    retVal = contactsDbCleanUp();
                                    break;
                                }
                            case "log":
                                {
                                    log(args);
                                    break;
                                }
                            case "sort":
                                {
                                    retVal = sort(args);
                                    break;
                                }
                            case "submit":
                                {
                                    retVal = false;
                                    Submit submit = Submit.getInstance();
                                    retVal = submit.submit(args);
                                    break;
                                }
                            case "deleteItems":
                                {
                                    retVal = deleteItems(args);
                                    paramCount = 1;
                                    break;
                                }
                            case "getSortedDiv":
                                {
                                    retVal = getSortedDiv(args);
                                    break;
                                }
                            case "setNextPage":
                                {
                                    // Passes all args to setReturnContact and returns nothing.
                                    NavigationHandler nHandler = NavigationHandler.getInstance();
                                    nHandler.setReturnContact(args);
                                    break;
                                }
                            case "getNextPage":
                                {
                                    NavigationHandler nHandler = NavigationHandler.getInstance();
                                    // The host application is passed so the navigation code can
                                    // build the next page.
                                    retVal = nHandler.getNextPage(_outlook, args);
                                    paramCount = 4;
                                    break;
                                }
                            case "findEmails":
                                {
                                    // A missing or non-string contactId passes null to findEmails.
                                    _eh.findEmails(args["contactId"] as String);
                                    break;
                                }
                            case "setRolodexIndex":
                                {
                                    retVal = setRolodexIndex(args);
                                    break;
                                }
                            case "clearRolodexIndex":
                                {
                                    retVal = clearRolodexIndex(args);
                                    break;
                                }
                            case "getRolodexIndex":
                                {
                                    retVal = getRolodexIndex(args);
                                    break;
                                }
                            case "setInboxStatus":
                                {
                                    setInboxStatus(args);
                                    break;
                                }
                            case "clearNewContactStatus":
                                {
                                    clearNewContactStatus();
                                    break;
                                }
                            // Moves a contact group's paging window and returns the re-rendered
                            // list.
                            case "getNewRange":
                                {
                                    retVal = getNewRange(args);
                                    break;
                                }
                            case "supportEmail":
                                {
                                    createSupportEmail();
                                    break;
                                }
                            case "getContactDetailsArea":
                                {
                                    retVal = getContactDetailsArea(args);
                                    break;
                                }
                            // Unknown or missing command names are only logged, and retVal stays
                            // null.
                            default:
                                {
                                    _log.log(LogConstants.LogCategories.General, LogConstants.LogPriorities.Medium,
                                           "Unknown cmd: " + cmd);
                                    break;
                                }
                        }
                    } 
                    catch (BaseException e)
                    {
                        e.displayError();
                    }
                    catch (System.Exception eb)
                    {
                        BaseException e = new BaseException(eb);
                        e.displayError();
                    }
                    finally
                    {
                        // Runs on success and on failure. Milliseconds is only the sub-second part
                        // of the elapsed time, not the total, so a 1,250 ms call logs 250. The
                        // line is "u:<ms>:<cmd>" followed by ":name=value" for each of the first
                        // paramCount recorded entries, for example
                        // "u:250:deleteItems:items=P_1,P_2".
                        DateTime endTime = DateTime.Now;
                        TimeSpan ts = endTime.Subtract(startTime);
                        String paramVals = "";
                        for (int i = 0; i < paramCount; i++)
                        {
                            paramVals += ":" + _usageParams[i];
                        }
                        // Cleared every time, so the next command starts with an empty list.
                        _usageParams.Clear();
                        _log.log(LogConstants.LogCategories.Usage, LogConstants.LogPriorities.Debug,
                               "u:" + ts.Milliseconds + ":" + cmd + paramVals);
                    }
                }
            }
            // Runs after every call, including when no <cmd> element was found. _serv must
            // therefore be set before execute is used.
            _serv.gcHack();
            return retVal;
        }

        /**
         * Can be called to generate an html printable version of the passed in
         * html.  This is accomplished with regular expressions.  we strip out 
         * a bunch of stuff.
         */

        public string getPrintScreen(string html)
        {
            // A new PrintScreen is built for each call, and its result is returned unchanged.
            SelroLia.Util.PrintScreen ps = new SelroLia.Util.PrintScreen();
            return (ps.generatePrintScreen(html));
        }

        /**
         * Called to get parameters from an XML command when we aren't actually
         * executing the command.  Basically each command consists of
         * a name and set of parameters.  This method is used to parse out those
         * parameters.
         * 
         * @param xmlR - XmlReader to use to read the xml command
         * @return an hash of parameter names to parameter objects
         */
        private Hashtable getParams(XmlTextReader xmlR)
        {
            // Keys are param names. A repeated name overwrites the earlier value, but both
            // occurrences are recorded in _usageParams.
            Hashtable args = new Hashtable();
            string arg;
            string type;
            string value;
            // This counter is never incremented, so the check below admits every param. execute
            // decides how many of the recorded entries it reports.
            int paramCount = 0;

            // Reads to the end of the stream, so every later <param> in the text is collected,
            // whether or not it is nested inside the <cmd>.
            while (xmlR.Read())
            {
                XmlNodeType nType = xmlR.NodeType;

                if (nType == XmlNodeType.Element
                    && xmlR.Name.Equals("param"))
                {
                    type = xmlR.GetAttribute("type");
                    arg = xmlR.GetAttribute("name");
                    // Values arrive URL-encoded and are decoded before conversion. For example,
                    // "a%2Cb" gives "a,b", and "+" gives a space.
                    value = HttpUtility.UrlDecode(xmlR.GetAttribute("value"));
                    switch (type)
                    {
                        case "string":
                            {
                                args[arg] = value;
                                break;
                            }
                        // Convert.ToBoolean accepts "true" or "false" in any case and throws
                        // FormatException for anything else, such as "1".
                        case "bool":
                        case "boolean":
                            {
                                args[arg] = Convert.ToBoolean(value);
                                break;
                            }
                        case "array":
                            {
                                // Split on commas into an ArrayList of strings, keeping empty
                                // pieces. "x,,y" gives three entries with an empty middle one, and
                                // an empty value gives a single empty string. The handlers below
                                // skip empty entries.
                                args[arg] = new ArrayList(value.Split(','));
                                break;
                            }
                        case "int":
                            {
                                // Convert.ToInt32 throws on non-numeric text. The log command
                                // depends on this type so its enum casts succeed.
                                args[arg] = Convert.ToInt32(value);
                                break;
                            }
                        default:
                            {
                                // The value is not stored, but the line below still records the
                                // param as "name=", because the lookup yields null unless an
                                // earlier param with the same name set it.
                                _log.log(LogConstants.LogCategories.General, LogConstants.LogPriorities.High,
                                       "Unknown param type: " + type + " for param " + arg);
                                break;
                            }
                    }
                    if (paramCount < 4)
                    {
                        _usageParams.Add(arg + "=" + args[arg]);
                    }
                }
            }
            return args;
        }

        /// <summary>
        /// Downloads a plain-text list, decodes it as ASCII, and adds one contact per line of the
        /// form first:last:office:email:phone to the services contacts folder. Lines with fewer
        /// than five fields are skipped, and fields beyond the fifth are ignored. A download
        /// failure throws to execute's catch before any contact is added.
        /// </summary>
        private void importCustomers()
        {
            WebClient wc = new WebClient();
            
                byte[] data = wc.DownloadData("http://www.vendor.example/rvcusts.txt");
                String responseString = System.Text.Encoding.ASCII.GetString(data);
                StringReader str = new StringReader(responseString);
                String curLine;
            
                while ((curLine = str.ReadLine()) != null)
                {
                    
                        String[] arr = curLine.Split(':');
                        String firstName;
                        String lastName;
                        String office;
                        String email;
                        String workPhone;
                        Outlook.MAPIFolder contactFolder;
                        Outlook.Items contacts;
                                        
                        if (arr.Length >= 5)
                        {
                            firstName = arr[0];
                            lastName = arr[1];
                            office = arr[2];
                            email = arr[3];
                            workPhone = arr[4];
                            contactFolder = _serv.getContactsFolder();
                            contacts = contactFolder.Items;
                            // Restrict filter for an exact first and last name match, for example
                            // [FirstName] = "Ann" AND [LastName] = "Lee". Any match means the line
                            // is skipped, so running the import twice adds nothing new.
                            String filter = "[FirstName] = \"" + firstName + "\" AND " +
                                            "[LastName] = \"" + lastName + "\"";
                            Outlook.Items items = contacts.Restrict(filter);
                        
                            if (items.Count == 0)
                            {
                                //ok add the thing
                                _serv.gcHack();
                                // Properties are written through the Contact wrapper and persisted
                                // only by save(). The contact type is set to a fixed value for
                                // every imported contact.
                                Contact contact = new Contact(contactFolder);
                                contact.setProperty("RVCONTACTFIRSTNAME", firstName);
                                contact.setProperty("RVCONTACTLASTNAME", lastName);
                                contact.setProperty("RVCONTACTEMAIL1", email);
                                contact.setProperty("RVCONTACTCURRENTEMAIL", email);
                                contact.setProperty("RVCONTACTWORKPHONE", workPhone);
                                contact.setProperty("RVCONTACTCURRENTPHONE", workPhone);
                                contact.setProperty("RVOtherOffice", office);
                                contact.setProperty("RVCONTACTTYPE", "AgentOutlook");
                                contact.save();
                            }
                        }
                    }
                

            

        }

        /**
         * Command to sort a category of contact items.
         *
         * @params args - hash containing the follow hash values
         *                "sortType"
         *                "col"
         *                "asc"
         *
         * @return String containing a rendered html table of contents
         */
        private string sort(Hashtable args)
        {
            // All three args are required. A missing key makes ToString throw, and an asc that was
            // not sent as bool or boolean fails the unboxing cast. Both errors reach execute's
            // catch.
            string sortType = args["sortType"].ToString();
            string sortCol = args["col"].ToString();
            bool asc = (bool)args["asc"];
            _log.log(LogConstants.LogCategories.General, LogConstants.LogPriorities.Low,
                   "sort() call: " + sortType + " : " + sortCol + " : " + asc);
            ContactList cList;
            
            cList = new ContactList();

            // Each case renders that category's table sorted by sortCol. An unknown type falls
            // through to the error string, which is returned in place of the HTML.
            switch (sortType)
            {
                case "sellers":
                    {
                        return cList.getSellersList(sortCol, asc);
                    }
                case "others":
                    {
                        return cList.getOthersList(sortCol, asc);
                    }
                case "agents":
                    {
                        return cList.getAgentsList(sortCol, asc);
                    }
                case "buyers":
                    {
                        return cList.getBuyersList(sortCol, asc);
                    }
                case "renters":
                    {
                        return cList.getRentersList(sortCol, asc);
                    }
                case "lessors":
                    {
                        return cList.getLessorsList(sortCol, asc);
                    }
                case "personal":
                    {
                        return cList.getPersonalList(sortCol, asc);
                    }
                case "custom":
                    {
                        return cList.getCustomList(sortCol, asc);
                    }
            }
            return "Error: Can't retrieve requested sorted page.";
        }

        /// <summary>
        /// Re-renders one contact category with a filter. When args contains a rolodex key,
        /// sortCol, filterType and filter all become "rolodex" and ascending order is forced. The
        /// rolodex value itself is not passed here; setRolodexIndex keeps it in services data under
        /// "rolodex". Before rendering, the category's paging range is reset to its top.
        /// </summary>
        private string filterList(Hashtable args)
        {
            string contactType = args["contactType"].ToString();
            string sortCol;
            string filterType;
            string filter;

            //check to see if we are using the rolodex
            bool useRolodex = args.Contains("rolodex");
            // Short-circuit evaluation means that with a rolodex key the asc arg is never read and
            // may be absent. Without one, asc must be a boolean.
            bool asc = (useRolodex || (bool)args["asc"]);

            if (useRolodex)
            {
                sortCol = "rolodex";
            }
            else
            {
                sortCol = args["sortCol"].ToString();
            }

            if (useRolodex)
            {
                filterType = "rolodex";
            }
            else
            {
                filterType = args["filterType"].ToString();
            }

            if (useRolodex)
            {
                filter = "rolodex";
            }
            else
            {
                filter = args["filter"].ToString();
            }

            string curRangeKey;
            try
            {
                curRangeKey = null;
                // Shared paging state: a table from group name to RangeItem, which getNewRange
                // also advances. The group keys chosen below must match the contactGroup names
                // that getNewRange receives.
                Hashtable rangeHash = (Hashtable)_serv.getData("pagingRange");

                switch (contactType)
                {
                    case "buyers":
                        {
                            curRangeKey = "Buyer Group";
                            break;
                        }
                    case "sellers":
                        {
                            curRangeKey = "Seller Group";
                            break;
                        }
                    case "agents":
                        {
                            curRangeKey = "Agent Group";
                            break;
                        }
                    case "others":
                        {
                            curRangeKey = "Other Group";
                            break;
                        }
                    case "renters":
                        {
                            // renters map to "Renter Group", the same group name initialize
                            // assigns to Lessee contacts.
                            curRangeKey = "Renter Group";
                            break;
                        }
                    case "lessors":
                        {
                            curRangeKey = "Lessor Group";
                            break;
                        }
                    case "personal":
                        {
                            curRangeKey = "Personal Group";
                            break;
                        }
                    case "custom":
                        {
                            curRangeKey = "Custom Group";
                            break;
                        }
                }
                // With no paging table, nothing is reset. A group without a RangeItem is left
                // alone, but the table is still written back to services data.
                if (rangeHash != null)
                {
                    RangeItem rItem = (RangeItem)rangeHash[curRangeKey];
                    if (rItem != null)
                    {
                        rItem.resetTop();
                        rangeHash[curRangeKey] = rItem;
                    }
                  _serv.setData("pagingRange", rangeHash);
                }
            }
            catch (BaseException e)
            {
                _log.errorLog("Page Range objects are null: " + e.Message);
            }

            ContactList cList = new ContactList();

            switch (contactType)
            {
                case "buyers":
                    {
                        return cList.getBuyersList(sortCol, asc, filterType, filter);
                    }
                case "sellers":
                    {
                        return cList.getSellersList(sortCol, asc, filterType, filter);
                    }
                case "agents":
                    {
                        return cList.getAgentsList(sortCol, asc, filterType, filter);
                    }
                case "others":
                    {
                        return cList.getOthersList(sortCol, asc, filterType, filter);
                    }
                case "renters":
                    {
                        return cList.getRentersList(sortCol, asc, filterType, filter);
                    }
                case "lessors":
                    {
                        return cList.getLessorsList(sortCol, asc, filterType, filter);
                    }
                case "personal":
                    {
                        return cList.getPersonalList(sortCol, asc, filterType, filter);
                    }
                case "custom":
                    {
                        return cList.getCustomList(sortCol, asc, filterType, filter);
                    }
            }
            // Reached only for an unrecognised contactType.
            _log.errorLog("Error setting rolodex for contactType: " + contactType);
            return "Error: Can't retrieve requested filtered page.";
        }

        private string setRolodexIndex(Hashtable args)
        {
            // Stores the raw rolodex value in services data, then re-renders through filterList.
            // filterList sees the same "rolodex" key in args and takes its rolodex path.
            _serv.setData("rolodex", args["rolodex"]);
            return filterList(args);
        }

        private string clearRolodexIndex(Hashtable args)
        {
            // After clearing, filterList takes the rolodex path only if the command still carries
            // a rolodex param. Otherwise it needs sortCol, filterType, filter and asc.
            _serv.clearData("rolodex");
            return filterList(args);
        }

        private string getRolodexIndex(Hashtable args)
        {
            // Returns "" when no index is stored. A stored non-string value makes the cast below
            // throw.
            if (_serv.getData("rolodex") == null)
            {
                return "";
            }
            return (string)_serv.getData("rolodex");
        }

        private string getSortedDiv(Hashtable args)
        {
            // sortType selects the IPage implementation from PagesFactory. id, subId and sortCol
            // are passed through unchanged, and the whole generated HTML is logged at debug
            // priority.
            bool asc = (bool)args["asc"];
            string sortType = args["sortType"].ToString();
            string id = args["id"].ToString();
            string subId = args["subId"].ToString();
            string sortCol = args["sortCol"].ToString();

            IPage mPage = PagesFactory.getInstance().getPage(sortType);
            string pageHtml = mPage.getPage(_outlook, id, subId, sortCol, asc);
            _log.log(LogConstants.LogCategories.General, LogConstants.LogPriorities.Debug,
                "Div: " + sortType + " with id: " + id + " SubId: " + subId + " Generated: " + pageHtml);
            return pageHtml;
        }
    
        private void log(Hashtable args)
        {
            // Lets page script write to the add-in log. cat and priority must be sent with type
            // int so each boxed Int32 unboxes into its enum. A string or missing value makes the
            // cast throw, and execute reports it.
            _log.log((LogConstants.LogCategories)args["cat"], (LogConstants.LogPriorities)args["priority"], args["msg"].ToString());
        }

        /**
         * Command to remove any orphaned contacts from our contacts
         * db.  This is useful if a user has inadvertently deleted
         * a contact in outlook.
         *
         * @return - the number of orphaned contacts we found and deleted.
         */
        private int contactsDbCleanUp()
        {
            // Contacts.dbCleanUp finds and removes the entries; this method only logs and returns
            // the count.
            Contacts contacts = new Contacts();
            int num = contacts.dbCleanUp();
            _log.log(LogConstants.LogCategories.General, LogConstants.LogPriorities.Low,
                   "db cleanup called.  Cleaned up : " + num);

            return num;

        }
        /** 
         * Command to display an item.  Needed because the interop 
         * interface's Object.Display() method crashes Outlook
         * if called from javascript.
         *
         * @params args - hash of parameters.  The following are valid
         *                hash keys:
         *                "storeId"
         *                "entryId"
         *
         *
         */
        private void showItem(Hashtable args)
        {
            // entryId and storeId locate the item through the MAPI namespace. For an unknown ID,
            // GetItemFromID throws, and execute reports the error.
            string entryId = args["entryId"].ToString();
            string storeId = args["storeId"].ToString();

            Outlook.NameSpace nSpace = _outlook.GetNamespace("MAPI");
            Object testObj = nSpace.GetItemFromID(entryId, storeId);

            _log.log(LogConstants.LogCategories.General, LogConstants.LogPriorities.Low,
                     "showing items : " + entryId + " : " + testObj +
                     (testObj != null ? "found Item" : "didn't find item"));


            // Only mail items are opened, and non-modally. Any other item type is looked up and
            // logged but not displayed.
            Outlook.MailItem mail = testObj as Outlook.MailItem;
            if (mail != null)
            {
                mail.Display(false);
            }
        }

        /// <summary>
        /// Deletes a batch of list rows and returns how many deletions it issued. Each entry in
        /// items has the form "subCol_id" and is split at the first underscore: "Prop3_0042" gives
        /// subCol "Prop3" and id "0042". type selects where the id lives: Outlook contacts, mail or
        /// appointments, external-data tables, or property, offer and event records. Contact and
        /// email deletions have their own catch and continue; any other exception ends the whole
        /// batch at the outer catch, which returns the count so far.
        /// </summary>
        private int deleteItems(Hashtable args)
        {
            ArrayList items = args["items"] as ArrayList;
            String type = args["type"].ToString();
            Outlook.NameSpace nSpace = _serv.getMapi();
            ExternalData exData = ExternalData.getInstance();
            int deleted = 0;

            try
            {
                // A missing or non-list items arg deletes nothing and returns 0.
                if (items != null)
                {
                    foreach (String item in items)
                    {
                        // Empty entries, such as one left by a trailing comma in the array param,
                        // are skipped. An entry without an underscore makes Substring throw and
                        // ends the batch.
                        if (item.Length > 0)
                        {
                            String subCol = item.Substring(0, item.IndexOf("_"));
                            String id = item.Substring(item.IndexOf("_") + 1);
                            
                            switch(type)
                            {
                                case "contacts":
                                    {
                                        try
                                        {
                                            // Contact entry IDs are resolved in the services
                                            // contacts store. A failure here only logs a warning,
                                            // and the loop moves on to the next entry.
                                            Outlook.ContactItem cItem = (Outlook.ContactItem)nSpace.GetItemFromID(id, _serv.getContactsFolderStoreId());
                                            Contact contact = new Contact(cItem);
                                            contact.delete();
                                            deleted++;
                                        }
                                        catch (System.Exception e)
                                        {
                                            _log.log(LogConstants.LogCategories.General, LogConstants.LogPriorities.High,
                                                "Warning: Couldn't find contact item: " + id + " to delete. Error: " + e.Message);
                                        }
                                            break;                                        
                                    }
                                case "emailLog":
                                    {
                                        try
                                        {
                                                // Email-log entries live in the store of the
                                                // contacts mail folder. Only a MailItem is deleted
                                                // and counted, and its row in contactemails is then
                                                // removed with the id escaped by sqlQuote. A
                                                // non-mail item is neither deleted nor counted.
                                                Object mailObj = nSpace.GetItemFromID(id, _serv.getContactsMailFolder().StoreID);
                                                Outlook.MailItem mItem = mailObj as Outlook.MailItem;
                                                if (mItem != null)
                                                {
                                                    mItem.Delete();
                                                    deleted++;
                                                    String sql = "DELETE FROM contactemails WHERE [EntryId] = '" + sqlQuote(id) + "'";
                                                    exData.execute(sql);
                                                }
                                        }
                                        catch (System.Exception e)
                                        {
                                            _log.log(LogConstants.LogCategories.General, LogConstants.LogPriorities.High,
                                                "Warning: Couldn't find email item: " + id + " to delete. Error: " + e.Message);
                                        }
                                         
                                            break;
                                            }
                                        
                                case "sellerExpenses":
                                    {
                                            // Expense rows are matched by numeric entry id plus
                                            // contact type. sqlNumber turns a non-numeric id into
                                            // NULL, which matches no row under SQL comparison
                                            // rules. deleted counts the statement issued, not the
                                            // rows removed.
                                            exData.execute("DELETE FROM Expenses WHERE [rvExpEntryId] = " + sqlNumber(id) +
                                                " AND [rvExpContactType] = 'seller'");

                                            deleted++;
                                            break;
                                        }
                                case "buyerExpenses":
                                    {
                                            exData.execute("DELETE FROM Expenses WHERE [rvExpEntryId] = " + sqlNumber(id) +
                                                " AND [rvExpContactType] = 'buyer'");

                                            deleted++;
                                            break;
                                        }
                                case "lesseeExpenses":
                                    {
                                            exData.execute("DELETE FROM Expenses WHERE [rvExpEntryId] = " + sqlNumber(id) +
                                                " AND [rvExpContactType] = 'lessee'");

                                            deleted++;
                                            break;
                                        }
                                case "lessorExpenses":
                                    {
                                            exData.execute("DELETE FROM Expenses WHERE [rvExpEntryId] = " + sqlNumber(id) +
                                                " AND [rvExpContactType] = 'lessor'");

                                            deleted++;

                                            break;
                                        }
                                case "lessorProperties":
                                    {
                                            // Property and offer records are addressed by subCol
                                            // and id. Each case passes its own fixed tag as the
                                            // extra constructor argument ("Lessor", "Seller", "R"
                                            // or "L").
                                            Property prop = new Property(subCol, id, "Lessor");
                                            prop.delete();
                                            deleted++;
                                            break;
                                        }
                                case "sellerProperties":
                                    {
                                            Property prop = new Property(subCol, id, "Seller");
                                            prop.delete();
                                            deleted++;
                                            break;
                                        }
                            case "sellerShowings":
                            case "buyerShowings":
                            case "lesseeShowings":
                            case "lessorShowings":
                            {
                                // All four showing types are calendar appointments in the services
                                // calendar store. Any failure here throws to the outer catch and
                                // ends the batch.
                                Outlook.AppointmentItem aItem = _serv.getAppointment(id, _serv.getCalendarFolderStoreId());
                                aItem.Delete();
                                deleted++;
                                break;
                            }
                                case "lesseeOffers":
                                    {
                                            LeaseOffer offer = new LeaseOffer(subCol, id, "R");
                                            offer.delete();
                                            deleted++;
                                            break;
                                        }
                                case "lessorOffers":
                                    {
                                            LeaseOffer offer = new LeaseOffer(subCol, id, "L");
                                            offer.delete();
                                            deleted++;
                                            break;
                                        }
                                case "buyerOffers":
                                    {
                                            BuyerOffer offer = new BuyerOffer(subCol, id);
                                            offer.delete();
                                            deleted++;
                                            break;
                                        }
                                case "sellerOffers":
                                    {
                                            SellerOffer offer = new SellerOffer(subCol, id);
                                            offer.delete();
                                            deleted++;
                                            break;
                                        }
                                case "rvToolsDL":
                                    {
                                            exData.execute("DELETE FROM DistributionLists WHERE [RVDLId] = " + sqlNumber(id));
                                            deleted++;
                                            break;
                                        }
                                case "rvToolsWL":
                                    {
                                            exData.execute("DELETE FROM Links WHERE [RVLinkId] = " + sqlNumber(id));
                                            deleted++;
                                            break;
                                        }
                                case "customFields":
                                    {
                                            exData.execute("DELETE FROM CustomFields WHERE [rvCustomEntryId] = " + sqlNumber(id));
                                            exData.execute("DELETE FROM CustomFieldsValues WHERE [rvCustomFieldId] = " + sqlNumber(id));
                                            deleted++;
                                            break;
                                        }
                            // Event ids carry a one-letter prefix: "a" means an appointment and
                            // any other letter a task, and the rest is the Outlook id. For
                            // example, "a00AB12" deletes appointment "00AB12". The column named by
                            // subCol is then blanked in Properties wherever it held that id.
                            // sqlColumn keeps only word characters, so "Event-Date" becomes
                            // "[EventDate]".
                            case "listingEvents":
                            {
                                if (id.Length > 0)
                                {
                                    String realId = id.Substring(1, id.Length - 1);
                                    if (id.StartsWith("a"))
                                    {
                                        _serv.deleteApp(realId);
                                    }
                                    else
                                    {
                                        _serv.deleteTask(realId);
                                    }
                                    exData.execute("update Properties set " + sqlColumn(subCol) + "='' where " +
                                                   sqlColumn(subCol) + "='" + sqlQuote(realId) + "'");
                                    deleted++;
                                }
                                break;
                            }
                            // Same prefix rule as listing events, but the reference is cleared in
                            // LeaseOffers.
                            case "lesseeOfferEvents":
                            case "lessorOfferEvents":
                            {
                                if (id.Length > 0)
                                {
                                    String realId = id.Substring(1, id.Length - 1);
                                    if (id.StartsWith("a"))
                                    {
                                        _serv.deleteApp(realId);
                                    }
                                    else
                                    {
                                        _serv.deleteTask(realId);
                                    }
                                    exData.execute("update LeaseOffers set " + sqlColumn(subCol) + "='' where " +
                                                   sqlColumn(subCol) + "='" + sqlQuote(realId) + "'");
                                    deleted++;
                                }
                                break;
                            }
                            // Same prefix rule, but the reference is cleared in SellerOffers.
                            case "sellerOfferEvents":
                            {
                                if (id.Length > 0)
                                {
                                    String realId = id.Substring(1, id.Length - 1);
                                    if (id.StartsWith("a"))
                                    {
                                        _serv.deleteApp(realId);
                                    }
                                    else
                                    {
                                        _serv.deleteTask(realId);
                                    }
                                    exData.execute("update SellerOffers set " + sqlColumn(subCol) + "='' where " +
                                                   sqlColumn(subCol) + "='" + sqlQuote(realId) + "'");
                                    deleted++;
                                }
                                break;
                            }
                            // Same prefix rule, but the reference is cleared in BuyerOffers.
                            case "buyerOfferEvents":
                            {
                                if (id.Length > 0)
                                {
                                    String realId = id.Substring(1, id.Length - 1);
                                    if (id.StartsWith("a"))
                                    {
                                        _serv.deleteApp(realId);
                                    }
                                    else
                                    {
                                        _serv.deleteTask(realId);
                                    }
                                    exData.execute("update BuyerOffers set " + sqlColumn(subCol) + "='' where " +
                                                   sqlColumn(subCol) + "='" + sqlQuote(realId) + "'");
                                    deleted++;
                                }
                                break;
                            }
                            // Contact-level events. After the appointment or task is deleted,
                            // subCol also loses its first character to give the contact's entry
                            // ID, so "x00CD34" resolves contact "00CD34". That contact's
                            // RVFollowUpId is then cleared and saved.
                            case "buyerEvents":
                            case "sellerEvents":
                            case "assistantEvents":
                            case "brokerEvents":
                            case "agentEvents":
                            case "otherEvents":
                            case "infoEvents":
                            {
                                if(id.Length  > 0) 
                                {
                                    String realId = id.Substring(1, id.Length -1);
                                    if(id.StartsWith("a"))
                                    {
                                        _serv.deleteApp(realId);
                                    }
                                    else
                                    {
                                        _serv.deleteTask(realId);
                                    }
                                
                                    String realSubCol = subCol.Substring(1, subCol.Length - 1); 
                                    Outlook.ContactItem cItem = (Outlook.ContactItem)nSpace.GetItemFromID(realSubCol, _serv.getContactsFolderStoreId());
                                    Contact contact = new Contact(cItem);
                                    contact.setProperty("RVFollowUpId", "");
                                    contact.save();
                                    deleted++;
                                }
                                break;
                            }
                            }
                        }                        
                    }
                }
            }
            catch (System.Exception e)
            {
                // The exception is wrapped in a BaseException that is not thrown, so the caller
                // still receives the partial count.
                new BaseException(e);
            }
            return deleted;
        }


        /// <summary>
        /// Opens a new mail addressed to each selected contact's default email and returns how many
        /// addresses were used. Ids have the form "prefix_entryId", and the text after the first
        /// underscore is kept. An id without an underscore is used whole, because IndexOf returns
        /// -1 and the cut starts at 0. Contacts without an address are named in a warning that is
        /// shown only when at least one address was found; with none, no mail is created and 0 is
        /// returned.
        /// </summary>
        private int createMail(Hashtable args)
        {
            ArrayList emails = args["emails"] as ArrayList;
            string emailType = args["emailType"].ToString();
            Outlook.ContactItem cItem;
            Contact contact;
            Outlook.NameSpace nSpace = _serv.getMapi();
            int created = 0;
            string curId;
            string contactEmail;
            string emailStr = "";
            string noEmailNames = "";
            // emails must be present. A null list makes foreach throw, and execute reports it.
            foreach (string id in emails)
            {
                curId = id;
                if (curId.Length > 0)
                {
                    curId = curId.Substring(curId.IndexOf("_") + 1);

                    try
                    {
                        cItem = (Outlook.ContactItem)nSpace.GetItemFromID(curId, _serv.getContactsFolderStoreId());
                        contact = new Contact(cItem);
                        contactEmail = contact.getProperty("RVContactDefaultEmail");
                        if (contactEmail.Length > 0)
                        {
                            // Addresses are joined with semicolons, including a trailing one, for
                            // example "A;B;".
                            emailStr += contactEmail + ";";
                            created++;
                        }
                        else
                        {
                            noEmailNames += contact.getProperty("RVContactName") + "\n";
                        }
                    }
                    catch (System.Exception e)
                    {
                        _log.log(LogConstants.LogCategories.General, LogConstants.LogPriorities.High,
                            "Warning: Couldn't find contact item: " + curId + " to delete. Error: " + e.Message);
                    }
                }
            }
            _log.log(LogConstants.LogCategories.General, LogConstants.LogPriorities.Low,
                            "creating email : " + emailStr);
            if (created > 0)
            {
                if(noEmailNames.Length > 0)
                {
                    MessageBox.Show("Warning the following people did not have a valid email address and will not be included in this email:\n" + noEmailNames);
                }
                Outlook.MailItem mail = (Outlook.MailItem)_outlook.CreateItem(Outlook.OlItemType.olMailItem);
                // Blind mode puts every address in BCC. To is filled with the license's email
                // property unless the license's demo property is "Y".
                if (emailType.Equals("blind"))
                {
                    mail.BCC = emailStr;
                    if (!_serv.getLicense().getProperty("demo").ToString().Equals("Y"))
                    {
                        mail.To = _serv.getLicense().getProperty("email").ToString();
                    }
                }
                else
                {
                    mail.To = emailStr;
                }
                // Display(false) opens the message non-modally. Nothing is sent here.
                mail.Display(false);
            }
            return created;
        }

        /// <summary>
        /// Forwards one contact as a vCard in a new displayed mail. Returns 1 on success, and 0 for
        /// a missing id or any failure; failures are wrapped but not rethrown.
        /// </summary>
        private int sendAsVCard(Hashtable args)
        {
            Outlook.MailItem mail;
            Outlook.ContactItem cItem;
            Outlook.NameSpace nSpace = _serv.getMapi();
            int created = 0;
            String id = args["id"] as String;
            mail = null;
            
            if ((id != null) && (id.Length > 0))
            {
                try
                {
                        cItem = (Outlook.ContactItem)nSpace.GetItemFromID(id, _serv.getContactsFolderStoreId());
                        // ForwardAsVcard builds the outgoing mail with the contact's vCard
                        // attached.
                        mail = cItem.ForwardAsVcard();
                        mail.Display(false);
                        created++;
                    
                }
                catch (System.Exception e)
                {
                    new BaseException(e);
                }
            }
            return created;
        }

        /// <summary>
        /// Unlike createMail, the array already holds addresses. Non-empty entries go into the BCC
        /// of one new displayed mail, so ["A","","B"] gives "A;B;" and returns 2.
        /// </summary>
        private int createDLMail(Hashtable args)
        {
            ArrayList emails = args["emails"] as ArrayList;
            Outlook.NameSpace nSpace = _serv.getMapi();
            int created = 0;
            string str = "";
            if (emails != null)
            {
                foreach (string email in emails)
                {
                    if (email.Length > 0)
                    {
                        str += email + ";";
                        created++;
                    }
                }
            }
            _log.log(LogConstants.LogCategories.General, LogConstants.LogPriorities.Low,
                   "creating email : " + str);

            if (created > 0)
            {
                Outlook.MailItem mail = (Outlook.MailItem)_outlook.CreateItem(Outlook.OlItemType.olMailItem);
                mail.BCC = str;
                mail.Display(false);

            }
            return created;
        }

        /// <summary>
        /// id is the list name passed to Distrib. The result is that list's RVDLCount property in
        /// parentheses, for example "(12)".
        /// </summary>
        private string getEmailAddressCount(Hashtable args)
        {
            String dlName = args["id"].ToString();
            
            Distrib dl = new Distrib(dlName);
            String retVal = "(" + dl.getProperty("RVDLCount") + ")";

            return retVal;

        }

        /// <summary>
        /// Builds the status picker for a distribution-list contact type. The five listed types get
        /// a six-row multi-select filled by ListFactory for that type. Anything else gets a one-row
        /// select holding only "None". Both keep the element id RVDLContactStatus.
        /// </summary>
        private string getDLStatusList(Hashtable args)
        {
            string contactType = args["param"].ToString();
            string retVal = "";

            switch (contactType)
            {
                case "Buyer":
                case "Seller":
                case "Buyer and Seller":
                case "Lessee":
                case "Lessor":
                    {
                        retVal = "<select id=\"RVDLContactStatus\" size=\"6\" multiple>";
                        retVal += ListFactory.getInstance().getList(
                             ListConstants.ListTypes.DLStatusList, "", contactType);
                        retVal += "</select>";
                        break;
                    }
                default:
                    {
                        retVal = "<select id=\"RVDLContactStatus\" size=\"1\" multiple>\r\n" +
                                 "                  <option value=\"None\">None</option></select>";
                        break;
                    }
            }
            return retVal;
        }

        /// <summary>
        /// Filter-type picker for the given contact type. Changing the selection calls the page's
        /// clearObject script with the RVDLFilterParam id, which is the element getDLParamArea
        /// builds.
        /// </summary>
        private string getDLFilterList(Hashtable args)
        {
            string contactType = args["param"].ToString();
            string retVal = "<select id=\"RVDLFilter\""
                + " onchange=\"javascript:clearObject('RVDLFilterParam',this.id,'==','None');\">";
            retVal += ListFactory.getInstance().getList(ListConstants.ListTypes.DLFiltersList, "", contactType);
            retVal += "</select>";

            return retVal;
        }

        /// <summary>
        /// Builds the filter-parameter control for the chosen filter type, always with the id
        /// RVDLFilterParam. State and the two agent filters get drop-downs from ListFactory with
        /// curVal passed in. Every other type gets a disabled grey text field holding curVal.
        /// curVal is required even for the drop-downs, since ToString is called on it.
        /// </summary>
        private string getDLParamArea(Hashtable args)
        {
            string filterType = args["param"].ToString();
            string curVal = args["curVal"].ToString();
            string retVal = "";

            switch (filterType)
            {
                case "State":
                    {
                        retVal = "<select id=\"RVDLFilterParam\">";
                        retVal += ListFactory.getInstance().getList(
                                  ListConstants.ListTypes.StateList, curVal);
                        retVal += "</select>";
                        break;
                    }
                case "Listing Agent":
                case "Selling Agent":
                    {
                        retVal = "<select id=\"RVDLFilterParam\">";
                        retVal += ListFactory.getInstance().getList(
                             ListConstants.ListTypes.AgentList, curVal);
                        retVal += "</select>";
                        break;
                    }
                default:
                    {
                        retVal = "<input type=\"text\" id=\"RVDLFilterParam\" class=\"textfield01\" size=\"12\" maxlength=\"100\" \r\n                " +
                                 "value=\"" + curVal + "\" disabled style=\"background-color:#e1e1e1\"\r\n                " +
                                 "title=\"Enter the filter parameters\">";
                        break;
                    }
            }
            return retVal;
        }

        /// <summary>
        /// Opens a prefilled support mail with the log files attached. The log is closed before the
        /// files are attached and reopened afterwards with bootstrap and initialize from the
        /// install directory. Attachments go through Redemption's SafeMailItem wrapped around the
        /// same mail, and the Outlook item is then displayed for the user to send.
        /// </summary>
        private void createSupportEmail()
        {
            Outlook.MailItem mail = (Outlook.MailItem)_outlook.CreateItem(
                Outlook.OlItemType.olMailItem);

            mail.To = "support@vendor.example";
            mail.Subject = "AgentOutlook Support Request";

            // installDir is concatenated directly, so it must end with a path separator for this
            // to name a file inside that folder.
            string errorLog = Options.getInstance().getOption("installDir") + "error.log";

            SafeMailItem safeMail = new SafeMailItem();
            safeMail.Item = mail;

            //shutdown the log and copy it over
            Log log = Log.getInstance();
            // The log is closed on the shared Log instance, which is the same object _log refers
            // to once bootstrap has run.
            log.close();
                      

            if (File.Exists(errorLog))
            {
                
                // Each file is attached by value at its own position (1 for the error log, 2 for
                // the usage log) under a fixed display name. A missing file is skipped.
                safeMail.Attachments.Add(errorLog, 
                        (int)Outlook.OlAttachmentType.olByValue,
                        1,
                        "error.log");
            }

            string usageLog = Options.getInstance().getOption("installDir") + "usage.log";
            if (File.Exists(usageLog))
            {
                safeMail.Attachments.Add(usageLog,
                        (int)Outlook.OlAttachmentType.olByValue,
                        2,
                        "usage.log");

            }
            // Reopens logging with the same two calls bootstrap uses.
            log.bootstrap(
                Options.getInstance().getOption("installDir") as String);
            log.initialize();
            mail.Display(false);
        }
        /// <summary>
        /// Pages one contact group up or down and re-renders it. contactGroup is a group name such
        /// as "Buyer Group", the same keys filterList resets. dir "up" calls pageUp, and any other
        /// value calls pageDown. asc is read through ToString, so a string or a bool param both
        /// work: bool true gives "True", which is lowered to "true". An unknown group returns an
        /// empty string.
        /// </summary>
        private string getNewRange(Hashtable args)
        {
            string retVal = "";

            string contactGroup = args["contactGroup"].ToString();
            string dir = args["dir"].ToString();
            string filterType = args["filterType"].ToString();
            string filter = args["filter"].ToString();
            string sortCol = args["sortCol"].ToString();
            bool asc = (args["asc"].ToString().ToLower().Equals("true"));

            Hashtable rangeHash;

            try
            {
                rangeHash = (Hashtable)_serv.getData(
                        "pagingRange");

                RangeItem range = (RangeItem)rangeHash[contactGroup];

                if (dir.Equals("up"))
                {
                    range.pageUp();
                }
                else
                {
                    range.pageDown();
                }
                // The moved RangeItem is stored back and the whole table rewritten to services
                // data, so later getNewRange and filterList calls see the new position.
                rangeHash[contactGroup] = range;
                _serv.setData("pagingRange", rangeHash);
            }
            catch (BaseException e)
            {
                _log.errorLog("Page Range objects are null: " + e.Message);
            }


            ContactList cList = new ContactList();

            switch (contactGroup)
            {
                case "Buyer Group":
                    {
                        retVal = cList.getBuyersList(sortCol, asc, filterType, filter);
                        break;
                    }
                case "Seller Group":
                    {
                        retVal = cList.getSellersList(sortCol, asc, filterType, filter);
                        break;
                    }
                case "Renter Group":
                    {
                        retVal = cList.getRentersList(sortCol, asc, filterType, filter);
                        break;
                    }
                case "Lessor Group":
                    {
                        retVal = cList.getLessorsList(sortCol, asc, filterType, filter);
                        break;
                    }
                case "Agent Group":
                    {
                        retVal = cList.getAgentsList(sortCol, asc, filterType, filter);
                        break;
                    }
                case "Other Group":
                    {
                        retVal = cList.getOthersList(sortCol, asc, filterType, filter);
                        break;
                    }
                case "Personal Group":
                    {
                        retVal = cList.getPersonalList(sortCol, asc, filterType, filter);
                        break;
                    }
                case "Custom Group":
                    {
                        retVal = cList.getCustomList(sortCol, asc, filterType, filter);
                        break;
                    }
                // The last-updated list and the email log ignore the sort and filter args. The
                // email log needs a contactId param instead.
                case "Last Updated Group":
                    {
                        retVal = cList.getLastUpdatedList();
                        break;
                    }
                case "emailLog":
                    {
                       
                        ContactEmailLog ecLog = new ContactEmailLog();

                        retVal = ecLog.getPage(_outlook, args["contactId"].ToString(), "");
                        break;
                    }
            }
            return retVal;
        }

        /// <summary>
        /// Renders one sub-area of a contact's detail view. An id of "new", in any case, puts
        /// ContactDetails into new-contact mode. The other args select the group, type and area,
        /// and all four are required.
        /// </summary>
        private string getContactDetailsArea(Hashtable args)
        {
            string retVal = "";

            String contactId = args["id"].ToString();
            String contactTypeGroup = args["contactTypeGroup"].ToString();
            String contactType = args["contactType"].ToString();
            String selected = args["selectedArea"].ToString();
            bool newContact = contactId.ToLower().Equals("new");

            ContactDetails contactDetails = new ContactDetails(newContact);
            retVal = contactDetails.getSubArea(_outlook, 
                                               contactTypeGroup, 
                                               contactType, 
                                               selected, 
                                               contactId);
            return retVal;
        }
        /// <summary>
        /// First stage of startup. Reads the install directory from the registry and prepares the
        /// log, the external data path and the options, in that order. Without the registry key it
        /// shows a message box and throws, leaving _log and all later state unset.
        /// </summary>
        private void bootstrap()
        {
            string installDir = "";
           
            //try to read the registry for our key
            RegistryKey regKey = getObrorexRegistryKey();
            if (regKey != null)
            {
                installDir = regKey.GetValue(
                        _INSTALL_ROOT_KEY).ToString();

                // Log.bootstrap receives the directory first. _log.initialize waits until Options
                // has been initialized and holds installDir.
                _log = Log.getInstance();
                _log.bootstrap(installDir);
                ExternalData.getInstance().setDataPath(installDir);
                Options.getInstance().initialize();
                Hashtable optHash = new Hashtable();
                optHash["installDir"] = installDir;
                Options.getInstance().submit(optHash);
                _log.initialize();
                _log.generalLog("AgentOutlook plugin finished bootstrapping");
                _log.generalLog("AgentOutlook version: " +
                    Options.getInstance().getOption("version"));

            }
            else
            {
                MessageBox.Show("Fatal error. No registry information found");
                throw new BaseException("No Obrorex registry information found!");
            }
        }
        /// <summary>
        /// Second stage of startup, which needs bootstrap to have set _log. When the registry says
        /// the .pst is not installed, it adds the store to the current MAPI profile, waits for its
        /// top folder to appear, and points that folder's web view at the add-in's page. It then
        /// checks the license and builds services, event hooks and caches. Next it applies one-shot
        /// upgrades flagged by registry values, deleting each value once handled, and finally adds
        /// the shortcut and toolbar.
        /// </summary>
        private void initialize()
        {
            string installDir="";
            // Starts true and is only ever set to true, so the shortcut check below depends on
            // getFullyInitialized alone.
            bool piInitialized = true;

                        
            //try to read the registry for our key
            RegistryKey regKey = getObrorexRegistryKey();
            if (regKey != null)
            {
                installDir = regKey.GetValue(
                        _INSTALL_ROOT_KEY).ToString();

                //don't install the pst if we haven't installed it for this user
                string pstInstalled = regKey.GetValue(_PST_INSTALLED_KEY).ToString();
                _log.generalLog("Pst installed: " + pstInstalled);
                // Only the exact value "No" starts the installation. Any other value skips to the
                // license check.
                if (pstInstalled != null && pstInstalled.Equals("No"))
                {
                    bool setPstInstallFlag = true;
                    Profiles profiles = null;
                    try
                    {
                        // ProfMan's Profiles collection exposes every MAPI profile. If it cannot
                        // be created, initialize stops with a BaseException.
                        profiles = new Profiles();
                    }
                    catch (System.Exception e)
                    {
                        throw new BaseException(
                            "Error getting profiles", e);

                    }
                        // MAPIUtils supplies the name of the profile the current session runs
                        // under.
                        MAPIUtils mapi = new MAPIUtils();
                        String curProfileName = mapi.CurrentProfileName;
                        // Profiles and Services are 1-based collections. Only the profile whose
                        // name matches the current one is changed, and the loop breaks after
                        // handling it.
                        for (int i = 1; i <= profiles.Count; i++)
                        {
                            Profile prof = profiles[i];
                            if (prof.Name.Equals(curProfileName))
                            {
                                ProfMan.Services servs = prof.Services;
                                bool alreadyHasPersonalFolders = false;
                                for (int j = 1; j <= servs.Count; j++)
                                {
                                    Service serv = servs[j];
                                    // An existing service with the add-in's display name counts as
                                    // already installed only if its provider is one of the two PST
                                    // providers tried below.
                                    if (serv.DisplayName.Equals("AgentOutlook"))
                                    {
                                        if (serv.ServiceName.Equals("MSPST MS") ||
                                            serv.ServiceName.Equals("INTERSTOR"))
                                        {
                                            alreadyHasPersonalFolders = true;
                                            break;
                                        }
                                    }
                                }

                                if (!alreadyHasPersonalFolders)
                                {
                                    //add the pst in to the profile
                                    string pstLoc = installDir + "obrorex.pst";
                                    try
                                    {
                                        // Tries the "MSPST MS" provider first and falls back to
                                        // "INTERSTOR" on any error. The property bag carries the
                                        // .pst path (installDir plus obrorex.pst) and the display
                                        // name.
                                        Service newServ = prof.Services.Add("MSPST MS",
                                                         "AgentOutook",
                                                         false, 0);

                                        PropertyBag props = new PropertyBag();
                                        props.Add(0x6700001E, pstLoc);
                                        props.Add(0x3001001E, "AgentOutlook");
                                        newServ.Configure(default(ServiceConfigureUIEnum),
                                            0, props);
                                        // Half-second pause after configuring the new store,
                                        // before the folder search starts.
                                        System.Threading.Thread.Sleep(500);
                                    }
                                    catch
                                    {
                                        try
                                        {
                                            Service newServ = prof.Services.Add("INTERSTOR",
                                                             "AgentOutlook",
                                                             false, 0);

                                            PropertyBag props = new PropertyBag();
                                            props.Add(0x6700001E, pstLoc);
                                            props.Add(0x3001001E, "AgentOutlook");
                                            newServ.Configure(default(ServiceConfigureUIEnum),
                                                0, props);
                                        }
                                        catch (System.Exception e)
                                        {
                                            //there was an error installing the pst, lets free up the worker function
                                            //and blame the issue on the user, not AO
                                            regKey.SetValue("pstInstalled", "Yes");
                                            // The flag is set to "Yes" before throwing, so a
                                            // failed install is not retried on the next start.
                                            throw new BaseException(
                                                "Error installing pst, " + pstLoc + " in profile: " +
                                                prof.Name, e);
                                        }
                                    }
                                }
                                try
                                {
                                    bool foundObrorex = false;
                                    int tryCount = 0;
                                    // Looks for the store's top folder by name up to three times,
                                    // sleeping 1.5 s after each miss, so the wait is at most about
                                    // 4.5 s. Each folder and the collection are released through
                                    // ComObjects after use.
                                    while(!foundObrorex && tryCount < 3)
                                    {
                                        Outlook.NameSpace ns = _outlook.GetNamespace("MAPI");
                                        Outlook.Folders folders = ns.Folders;
                                        Outlook.MAPIFolder curFolder; 
                                        while ((curFolder = folders.GetNext()) != null)
                                        {
                                            if (curFolder.Name.Equals("AgentOutlook"))
                                            {
                                                foundObrorex = true;
                                                curFolder.WebViewOn = true;
                                                curFolder.WebViewURL = "res://" + installDir + "ObrorexRes.dll/obrorex.html";

                                                
                                            }
                                            ComObjects.release(curFolder);
                                        }
                                        ComObjects.release(folders);
                                        if (!foundObrorex)
                                        {
                                            tryCount++;
                                            System.Threading.Thread.Sleep(1500);
                                        }
                                    }
                                    // If the folder never appears, setPstInstallFlag stays false,
                                    // so the registry keeps "No" and the next start repeats the
                                    // install check. Outlook is asked to quit, and the thrown
                                    // exception is rewrapped as a BaseException by the catch
                                    // below.
                                    if (!foundObrorex)
                                    {
                                        MessageBox.Show("Please restart Outlook to complete AgentOutlook's installation.");
                                        _log.errorLog("Error updating pst.  Didn't find Obrorex folder");
                                        setPstInstallFlag = false;
                                        _outlook.Quit();
                                        throw new System.Exception("Couldn't find Obrorex.pst.  Trying a restart");
                                    }
                                }
                                catch (System.Exception e)
                                {
                                    throw new BaseException(
                                        "Error Updating pst home pages", e);
                                }

                                // Records installDir as the logDirectory option once the folder
                                // setup has finished.
                                Hashtable opHash = new Hashtable();
                                opHash["logDirectory"] = installDir;
                                Options.getInstance().submit(opHash);

                                try
                                {
                                    if (setPstInstallFlag)
                                    {
                                        regKey.SetValue("pstInstalled", "Yes");
                                        piInitialized = true;
                                    }
                                }
                                catch (System.Exception e)
                                {
                                    throw new BaseException("Error setting registry key", e);
                                }
                                break;
                            }
                        }
                }
            }
            _log.generalLog("Finished obrorex folder initialization");
            //install our license
            ILicenseData data = new MDBLicenseData();
            License license = new License(data);
            // An invalid license is only logged. Startup continues, and the same license object is
            // passed to the services.
            if (!license.isValid())
            {
                _log.errorLog("Invalid license.\n License info:\n" + license.ToString());
            }

            _serv = SelroLia.Services.getInstance();
            // One-shot flag. Its presence alone sets foundRevista, which is passed to
            // _serv.initialize, and the value is deleted so later starts pass false.
            string removeObrorexFolder = regKey.GetValue("RemoveObrorexFolder") as string;
            bool foundRevista = false;
            if (removeObrorexFolder != null)
            {
              foundRevista = true;
              regKey.DeleteValue("RemoveObrorexFolder", false);
            }
             
            // Another one-shot flag. It turns off the web view on every direct subfolder of the
            // add-in's top-level folder, releasing each COM object, and then deletes the flag.
            removeObrorexFolder = regKey.GetValue("RemoveSubFolderWebView") as string;
            if (removeObrorexFolder != null)
            {
                Outlook.NameSpace ns = _outlook.GetNamespace("MAPI");
                Outlook.Folders folders = ns.Folders;
                Outlook.MAPIFolder curFolder;
                while ((curFolder = folders.GetNext()) != null)
                {
                    if (curFolder.Name.Equals("AgentOutlook"))
                    {
                        Outlook.Folders subFolders = curFolder.Folders;

                        Outlook.MAPIFolder theFolder = subFolders.GetFirst();
                        // GetFirst returns null for a folder with no subfolders. This check stops
                        // the do-while from running on null.
                        if (theFolder != null)
                        do
                        {
                            theFolder.WebViewOn = false;
                            ComObjects.release(theFolder);
                        }
                        while ((theFolder = subFolders.GetNext()) != null);
                        ComObjects.release(subFolders);
                        
                    }
                    ComObjects.release(curFolder);
                }
                ComObjects.release(folders);
                regKey.DeleteValue("RemoveSubFolderWebView", false);
            }

            _log.generalLog("Initializing services and events");
            // The contact upgrade below reads the folder through _serv.getContactsFolder, so it
            // must come after this call. Event hooks are created and initialized only after the
            // services.
            _serv.initialize(_outlook, license, foundRevista);
            _eh = new EventHooks(_outlook);
            _eh.init();
            _log.generalLog("Done initializing services and events");
           
            //INITIALIZE INITIALIZERS!  YIKES!
            CacheFactory.getInstance().initialize();

            // One-shot migration that sets RVContactTypeGroup on every contact from its
            // RVCONTACTTYPE. For example, Lessee maps to "Renter Group"; Agent, Broker and
            // Assistant map to "Agent Group"; unknown or empty types map to "Other Group".
            // Non-contact items in the folder are skipped.
            string foundAddContactGroups = regKey.GetValue("AddContactTypeGroup") as string;
            if (foundAddContactGroups != null)
            {
                Outlook.MAPIFolder contactFolder;
                Outlook.Items contacts;
                Outlook.ContactItem cItem;
                Contact contact;
                string type;
                //initialize our contacts folder
                contactFolder = _serv.getContactsFolder();

                //get all the items
                contacts = contactFolder.Items;
                // Outlook Items are 1-based, so i runs from 1 to Count. Each contact is saved and
                // released before the next one is read.
                for (int i = 1; i <= contacts.Count; i++)
                {
                    cItem = contacts.Item(i) as Outlook.ContactItem;
                    _serv.gcHack();
                    if (cItem != null)
                    {
                        contact = new Contact(cItem);
                        type = contact.getProperty("RVCONTACTTYPE");

                        switch(type)
                        {
                            case "Buyer":
                                contact.setProperty("RVContactTypeGroup", "Buyer Group");
                            break;
                            case "Seller":
                                contact.setProperty("RVContactTypeGroup", "Seller Group");
                            break;
                            case "Lessor":
                                contact.setProperty("RVContactTypeGroup", "Lessor Group");
                            break;
                            case "Lessee":
                                contact.setProperty("RVContactTypeGroup", "Renter Group");
                            break;
                            case "Buyer and Seller":
                                contact.setProperty("RVContactTypeGroup", "Buyer and Seller Group");
                            break;
                            case "Personal":
                                contact.setProperty("RVContactTypeGroup", "Personal Group");
                            break;
                            case "Agent":
                            case "Broker":
                            case "Assistant":
                                contact.setProperty("RVContactTypeGroup", "Agent Group");
                            break;
                            default:
                                contact.setProperty("RVContactTypeGroup", "Other Group");
                            break;
                        }
                        contact.save();
                        ComObjects.release(cItem);
                    }
                }
                ComObjects.release(contacts);
                ComObjects.release(contactFolder);
                regKey.DeleteValue("AddContactTypeGroup", false);

            }

            _log.generalLog("Settings up shorts/toolbar");
            // The shortcut is added only when services report that they finished initializing.
            if (piInitialized && _serv.getFullyInitialized())
            {
                _eh.addAgentOutlookShortcut();
            }

            // The toolbar is added on every start, unlike the shortcut.
            _eh.addAgentOutlookToolBar();
            // One-shot flag that asks Contacts to apply its category setting; the value is deleted
            // afterwards.
            string saveContactsToCategory = regKey.GetValue("saveContactsCategory") as string;
            if (saveContactsToCategory != null)
            {
                Contacts contacts = new Contacts();
                contacts.setContactsCategory();
                regKey.DeleteValue("saveContactsCategory", false);
            }
            _log.generalLog("Done with initialization");
        }

        /// <summary>
        /// Stores the mode param as the showInbox option. A missing or non-string mode stores null.
        /// </summary>
        private void setInboxStatus(Hashtable args)
        {
            string mode = args["mode"] as string;
            Options op = Options.getInstance();
            Hashtable toSubmit = new Hashtable();
            toSubmit.Add("showInbox", mode);
            op.submit(toSubmit);
        }

        /// <summary>
        /// Drops the "newContact" entry from services data.
        /// </summary>
        private void clearNewContactStatus()
        {
            _serv.clearData("newContact");
        }
        /// <summary>
        /// Opens HKLM\Software\Obrorex for writing, because initialize sets and deletes values.
        /// OpenSubKey returns null when the key does not exist, which bootstrap and initialize
        /// check.
        /// </summary>
        private RegistryKey getObrorexRegistryKey()
        {
            return Registry.LocalMachine.OpenSubKey(@"Software\Obrorex", true);
        }

        /// <summary>
        /// Doubles single quotes for use inside a quoted SQL literal, so "O'Neil" becomes
        /// "O''Neil". null becomes an empty string.
        /// </summary>
        private static string sqlQuote(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns the id as a plain integer literal, or NULL when it does not parse. " 042 " gives
        /// "42", while "12a" and null give "NULL".
        /// </summary>
        private static string sqlNumber(string value)
        {
            long number;
            if (value != null && long.TryParse(value.Trim(), out number))
            {
                return number.ToString();
            }
            return "NULL";
        }

        /// <summary>
        /// Builds a bracketed column name by removing every non-word character. "Event-Date" gives
        /// "[EventDate]", and null gives "[]".
        /// </summary>
        private static string sqlColumn(string name)
        {
            return "[" + Regex.Replace(name ?? "", @"[^\w]", "") + "]";
        }
    }
}
#pragma warning restore
