/*
 * Hooks Outlook events so that mail and contacts tied to stored contacts are captured, and adds
 * the toolbars used to create such contacts. init subscribes to send, Sent Items add, contacts
 * add, new mail, folder switch and new inspector events, keeping each source and delegate in
 * fields so that shutdown can detach them. Mail events gather recipient SMTP addresses, remove the
 * registered user's own addresses, and look them up in the contacts folder with
 * checkEmailsForContacts; on a match a copy is moved to the contacts mail folder and a row is
 * written by saveToDb. sentItem sets the _deleteFromSent flag that the following Sent Items add
 * event reads.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.IO;

using System.Reflection;
using Microsoft.Win32;

using Outlook = Microsoft.Office.Interop.Outlook;
using Office = Microsoft.Office.Core;
 

using Redemption;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using ProfMan;

namespace SelroLia {
    /// <summary>
    /// Single live instance per Outlook session: the constructor publishes itself through
    /// getInstance, and init must run before any handler can fire.
    /// </summary>
    public class EventHooks {
        /// <summary>
        /// One name serves as the explorer bar name, the shortcut name, the message box title, the
        /// profile service display name and the store folder name, so changing it changes all of
        /// these lookups together.
        /// </summary>
        internal const string AO_COMMANDBAR_NAME = "AgentOutlook";
        private Outlook.Application _outlook;
        /// <summary>
        /// These collections are held in fields rather than locals so that their ItemAdd
        /// subscriptions stay attached to live objects, and shutdown detaches the handlers from
        /// these same references.
        /// </summary>
        Outlook.Items _sentMailItems;
        Outlook.Items _contactItems;
        /// <summary>
        /// Written by sentItem when a message is sent and read by sentFolderItemAdd when the copy
        /// lands in Sent Items, so it carries over only between those two events and holds the
        /// value from the latest send.
        /// </summary>
        private bool _deleteFromSent;
        private Redemption.MAPIUtils _mapiUtils;
        Outlook.Inspectors _inspectors;
        /// <summary>
        /// Entry ID of the folder from the previous FolderSwitch; changedFolderEvent compares
        /// against it and then overwrites it at the end of every switch.
        /// </summary>
        private string _lastChangedFolder = "";
        private Office.CommandBar _obrorexCmdBar;
        private Logging.Log _log;

        private Outlook.Explorer _currentExplorer;
        private Outlook.MAPIFolder _sentMailFolder;
        private Outlook.MAPIFolder _contactsFolder;
        /// <summary>
        /// The delegates are stored so that the same instances can be removed with -= in shutdown.
        /// </summary>
        private Outlook.ItemsEvents_ItemAddEventHandler _sentMailItemsAddHandler;
        private Outlook.ItemsEvents_ItemAddEventHandler _contactsItemsAddHandler;
        private Outlook.ExplorerEvents_FolderSwitchEventHandler _folderSwitchEvent;
        private Outlook.InspectorsEvents_NewInspectorEventHandler _newInspectorEvent;

        private Office.CommandBarButton _gotoButton;
        private Office.CommandBarButton _addButton;
        /// <summary>
        /// Set by every constructor call, so getInstance returns the most recently built object, or
        /// null before any has been built.
        /// </summary>
        static EventHooks _me;

        /// <summary>
        /// Only stores the application; nothing is hooked until init is called.
        /// </summary>
        public EventHooks(Outlook.Application outlook) {
            _outlook = outlook;
            _me = this;
        }

        /// <summary>
        /// Needs the Services singleton to return the Sent Items and contacts folders, and needs an
        /// active explorer, because FolderSwitch is attached only to the explorer that is active at
        /// this moment.
        /// </summary>
        public void init() {
            Services serv = Services.getInstance();
            _log = Logging.Log.getInstance();
            _mapiUtils = new MAPIUtilsClass();

            // ItemSend fires before the message leaves, which lets sentItem change where the sent
            // copy is saved before Sent Items raises ItemAdd.
            _outlook.ItemSend += new Outlook.ApplicationEvents_11_ItemSendEventHandler(sentItem);
            _sentMailFolder = serv.getSentMailFolder();
            _sentMailItems = _sentMailFolder.Items;
            _sentMailItemsAddHandler = new Outlook.ItemsEvents_ItemAddEventHandler(sentFolderItemAdd);
            _sentMailItems.ItemAdd += _sentMailItemsAddHandler;

            _contactsFolder = serv.getContactsFolder();
            _contactItems = _contactsFolder.Items;
            _contactsItemsAddHandler = new Outlook.ItemsEvents_ItemAddEventHandler(newContact);
            _contactItems.ItemAdd += _contactsItemsAddHandler;

            // newMail takes each received mail as a Redemption SafeMailItem (RedemptionMailItemWrapper)
            _outlook.NewMailEx += delegate(string entryIDs) {
                // NewMailEx passes one comma-separated string of entry IDs; each ID is resolved on
                // its own and handed to newMail wrapped in a SafeMailItem.
                foreach (string id in entryIDs.Split(',')) {
                    Redemption.SafeMailItem smi = new Redemption.SafeMailItemClass();
                    smi.Item = serv.getMapi().GetItemFromID(id, Missing.Value);
                    newMail(smi);
                }
            };

            // Explorers opened later do not get this handler.
            _currentExplorer = _outlook.ActiveExplorer();
            _folderSwitchEvent = new Outlook.ExplorerEvents_FolderSwitchEventHandler(changedFolderEvent);
            _currentExplorer.FolderSwitch += _folderSwitchEvent;

            _inspectors = _outlook.Inspectors;
            _newInspectorEvent = new Outlook.InspectorsEvents_NewInspectorEventHandler(newInspector);
            _inspectors.NewInspector += _newInspectorEvent;
        }

        // the "Obrorex" bar of a mail or contact window: an add button and the contact-type drop-down
        private void newInspector(Outlook.Inspector inspector) {
            // Any other kind of window returns before a bar is built, so later code may assume a
            // bar exists only for mail and contact inspectors.
            bool isMail = inspector.CurrentItem is Outlook.MailItem;
            if (!isMail && !(inspector.CurrentItem is Outlook.ContactItem)) {
                return;
            }
            // Control order on this bar is button first and drop-down second;
            // createNewContactFromEmail and createNewContactFromContact read the drop-down at
            // index 2 and depend on that order.
            Office.CommandBar bar = inspector.CommandBars.Add("Obrorex", Office.MsoBarPosition.msoBarTop, false, true);
            Office.CommandBarButton btn = (Office.CommandBarButton)bar.Controls.Add(
                Office.MsoControlType.msoControlButton, Missing.Value, Missing.Value, Missing.Value, true);
            btn.Caption = "Add AgentOutlook Contact:";
            // The same caption gets a different handler, chosen by the item type tested above.
            if (isMail) {
                btn.Click += new Office._CommandBarButtonEvents_ClickEventHandler(createNewContactFromEmail);
            } else {
                btn.Click += new Office._CommandBarButtonEvents_ClickEventHandler(createNewContactFromContact);
            }
            initializeNewContactComboBox((Office.CommandBarComboBox)bar.Controls.Add(
                Office.MsoControlType.msoControlDropdown, Missing.Value, Missing.Value, Missing.Value, true));
            bar.Visible = true;
        }

        /// <summary>
        /// Rebuilds the explorer bar from scratch each time it is called, so calling it more than
        /// once still leaves a single bar with three controls: goto at index 1, add at index 2, and
        /// the drop-down at index 3.
        /// </summary>
        public void addAgentOutlookToolBar() {
            Office.CommandBars bars = _outlook.ActiveExplorer().CommandBars;
            // removeDuplicateCommandBars deletes every extra bar with this name and returns the
            // first, which is then deleted too, so no bar of that name is left when Add runs.
            _obrorexCmdBar = removeDuplicateCommandBars(bars);
            if (_obrorexCmdBar != null) {
                _obrorexCmdBar.Delete();
            }
            _obrorexCmdBar = bars.Add(AO_COMMANDBAR_NAME, Office.MsoBarPosition.msoBarTop, false, true);
            Office.CommandBarControls controls = _obrorexCmdBar.Controls;

            _gotoButton = (Office.CommandBarButton)controls.Add(
                Office.MsoControlType.msoControlButton, Missing.Value, Missing.Value, Missing.Value, true);
            _gotoButton.Caption = "Goto AgentOutlook";
            _gotoButton.Click += new Office._CommandBarButtonEvents_ClickEventHandler(gotoAgentOutlook);
            // The image is a manifest resource of the running assembly, so the name must match its
            // embedded resource path.
            addButtonImage(_gotoButton, "SelroLia.images.goto.png");

            _addButton = (Office.CommandBarButton)controls.Add(
                Office.MsoControlType.msoControlButton, Missing.Value, Missing.Value, Missing.Value, true);
            _addButton.Caption = "Add AgentOutlook Contact:";
            _addButton.Click += new Office._CommandBarButtonEvents_ClickEventHandler(addContacts);
            addButtonImage(_addButton, "SelroLia.images.add.png");

            // addContacts reads this drop-down as control 3, so it has to stay third.
            initializeNewContactComboBox((Office.CommandBarComboBox)controls.Add(
                Office.MsoControlType.msoControlDropdown, Missing.Value, Missing.Value, Missing.Value, true));
            _obrorexCmdBar.Visible = true;
        }

        /// <summary>
        /// Fills the drop-down with contact types at 1-based positions, selects the first, and
        /// sizes the box to the longest entry.
        /// </summary>
        private void initializeNewContactComboBox(Office.CommandBarComboBox combo) {

            ArrayList contactTypes = new Lists.ContactTypesList().getArrayList();
            // Starting value of 5 is the minimum width in characters, so short lists still get a
            // usable box.
            int width = 5;
            int tempWidth = 0;
            string tempString = "";

            combo.Clear();

            if (contactTypes != null && contactTypes.Count > 0) {
                for (int i = 0; i < contactTypes.Count; i ++) {
                    tempString = (string)contactTypes[i];
                    // Items are placed at i + 1 because drop-down positions are 1-based; the first
                    // type goes to position 1.
                    combo.AddItem(tempString, i + 1);
                    tempWidth = tempString.Length;
                    if (tempWidth > width) {
                        width = tempWidth;
                    }
                }
            } else {
                // With a null or empty list, "Error" is the only entry, so ListIndex 1 stays
                // valid, and get_List then hands "Error" to the add handlers as the contact type.
                combo.AddItem("Error", 1);
            }
            combo.ListIndex = 1;
            combo.Visible = true;
            // Example: a longest entry of "Buyer and Seller" (16 characters) gives 16 * 7 = 112;
            // if every entry is shorter than 5 characters the width is 5 * 7 = 35.
            combo.Width = width * 7;
            combo.TooltipText = "Select a contact type";
        }
        /// <summary>
        /// Creates one contact for every mail or contact item selected in the active explorer,
        /// using the type chosen in the explorer bar, then reports the count in a message box and
        /// in the usage log.
        /// </summary>
        private void addContacts(Office.CommandBarButton btn, ref bool cancel) {
            Outlook.Selection selection;
            object item;
            Outlook.MailItem mItem;
            Outlook.ContactItem cItem;
            string contactType;
            bool processedMail = false;

            Office.CommandBar cmdBar = btn.Parent;
            Office.CommandBarControls cmdBarControls = cmdBar.Controls;
            // Index 3 is the drop-down in the layout built by addAgentOutlookToolBar; the
            // inspector bars place it at 2 instead.
            Office.CommandBarComboBox combo = cmdBarControls[3] as Office.CommandBarComboBox;
            contactType = combo.get_List( combo.ListIndex);

            int addedContacts = 0;

            selection = _outlook.ActiveExplorer().Selection;
            // Selection is 1-based, so the loop runs from 1 through Count inclusive.
            for (int i = 1; i <= selection.Count; i ++) {
                item = selection.Item(i);
                mItem = item as Outlook.MailItem;
                if (mItem != null) {
                    // Set on the first mail seen, so a selection that mixes mail and contacts is
                    // logged as "from emails", although the count covers both kinds.
                    processedMail = true;
                    Contacts.Contact newContact = addContactFromEmail(mItem, contactType);
                    addedContacts ++;
                    ComObjects.release(mItem);
                } else {
                    cItem = item as Outlook.ContactItem;
                    if (cItem != null) {
                        addContactFromContact(cItem, contactType);
                        addedContacts ++;
                        ComObjects.release(cItem);
                    } else {
                        // Items that are neither mail nor contact are logged and not counted.
                        _log.log(Logging.LogConstants.LogCategories.Error, Logging.LogConstants.LogPriorities.High,
                            "Trying to add new contact from wrong explorer");
                    }
                }
            }

            // Zero when nothing is selected or when no selected item is a mail or contact item.
            if (addedContacts == 0) {
                MessageBox.Show(@"No emails or contacts were selected",
                    AO_COMMANDBAR_NAME);
            } else {
                MessageBox.Show(@"Successfully added " + addedContacts + " " + contactType + " contact(s)",
                    AO_COMMANDBAR_NAME);
            }
            if (processedMail) {
                _log.log(Logging.LogConstants.LogCategories.Usage,
                    Logging.LogConstants.LogPriorities.All,
                    @"u:Added contacts from emails:" + addedContacts
                );
            } else {
                _log.log(Logging.LogConstants.LogCategories.Usage,
                    Logging.LogConstants.LogPriorities.All,
                    @"u:Added contacts from contacts:" + addedContacts
                );
            }
        }

        /// <summary>
        /// Maps the Outlook contact's fields into a Hashtable keyed by form field names and passes
        /// it to the Submit singleton, returning the Contact object that was registered under
        /// "newContact" before submitting.
        /// </summary>
        private Contacts.Contact addContactFromContact(Outlook.ContactItem ci, string contactType) {
            string email1, email2, email3, emailTypes;
            Hashtable hashtable;
            hashtable = new Hashtable();
            Redemption.SafeContactItem sci = new SafeContactItemClass();
            sci.Item = ci;

            // get all the emails from the contact, and use a dislay address if its not smtp
            emailTypes = sci.Email1AddressType;
            // Only a non-null type other than "SMTP" switches to the display name; a null type
            // falls through to the raw address.
            if (emailTypes != null && !emailTypes.Equals("SMTP")) {
                email1 = sci.Email1DisplayName;
            } else {
                email1 = sci.Email1Address;
            }
            emailTypes = sci.Email2AddressType;
            if (emailTypes != null && !emailTypes.Equals("SMTP")) {
                email2 = sci.Email2DisplayName;
            } else {
                email2 = sci.Email2Address;
            }
            emailTypes = sci.Email3AddressType;
            if (emailTypes != null && !emailTypes.Equals("SMTP")) {
                email3 = sci.Email3DisplayName;
            } else {
                email3 = sci.Email3Address;
            }

            hashtable["type"] = "Contact";
            hashtable["RVCONTACTTYPE"] = contactType;
            hashtable["RVCONTACTLASTNAME"] = ci.LastName;
            hashtable["RVCONTACTFIRSTNAME"] = ci.FirstName;
            hashtable["RVCONTACTEMAIL1"] = email1;
            hashtable["RVCONTACTEMAIL2"] = email2;
            hashtable["RVCONTACTEMAIL3"] = email3;
            // The current email always starts out as the first address.
            hashtable["RVCONTACTCURRENTEMAIL"] = email1;
            // Home address fields are used unless both the home address and the home postal code
            // are empty, in which case all four fields come from the business address instead.
            if (String.IsNullOrEmpty(ci.HomeAddress) && String.IsNullOrEmpty(ci.HomeAddressPostalCode)) {
                hashtable["RVCONTACTADDRESS"] = ci.BusinessAddressStreet;
                hashtable["RVCONTACTCITY"] = ci.BusinessAddressCity;
                hashtable["RVCONTACTSTATE"] = ci.BusinessAddressState;
                hashtable["RVCONTACTZIP"] = ci.BusinessAddressPostalCode;
            } else {
                hashtable["RVCONTACTADDRESS"] = ci.HomeAddressStreet;
                hashtable["RVCONTACTCITY"] = ci.HomeAddressCity;
                hashtable["RVCONTACTSTATE"] = ci.HomeAddressState;
                hashtable["RVCONTACTZIP"] = ci.HomeAddressPostalCode;
            }
            hashtable["RVCONTACTHOMEPHONE"] = ci.HomeTelephoneNumber;
            // The current phone is always taken from the home number, even when that number is
            // empty.
            hashtable["RVCONTACTCURRENTPHONE"] = ci.HomeTelephoneNumber;
            hashtable["RVCONTACTWORKPHONE"] = ci.BusinessTelephoneNumber;
            hashtable["RVCONTACTFAXPHONE"] = ci.BusinessFaxNumber;
            hashtable["RVCONTACTMOBILEPHONE"] = ci.MobileTelephoneNumber;
            hashtable["RVCONTACTPAGERPHONE"] = ci.PagerNumber;
            hashtable["RVCONTACTOTHERPHONE"] = ci.OtherTelephoneNumber;
            hashtable["RVContactWebSite"] = ci.WebPage;
            hashtable["RVCONTACTBIRTHDATE"] = ci.Birthday;
            hashtable["RVCONTACTHOBBIES"] = ci.Hobby;
            hashtable["RVBuyerSSN"] = ci.GovernmentIDNumber;
            hashtable["RVAgentOffice"] = ci.CompanyName;
            hashtable["RVAgentOfficeAddress"] = ci.BusinessAddressStreet;
            hashtable["RVAgentOfficeCity"] = ci.BusinessAddressCity;
            hashtable["RVAgentOfficeState"] = ci.BusinessAddressState;
            hashtable["RVAgentOfficeZip"] = ci.BusinessAddressPostalCode;
            // Only the five listed types receive a "Prospect" status; "Buyer and Seller" sets both
            // statuses, and any other type, including "Error", sets neither.
            switch (contactType) {
                case "Buyer":
                case "Lessee":
                    hashtable["RVBUYERSTATUS"] = "Prospect";
                    break;
                case "Seller":
                case "Lessor":
                    hashtable["RVSellerStatus"] = "Prospect";
                    break;
                case "Buyer and Seller":
                    hashtable["RVSellerStatus"] = "Prospect";
                    hashtable["RVBUYERSTATUS"] = "Prospect";
                    break;
            }
            // The Contact is built and stored before submit runs; callers later read
            // RVCONTACTENTRYID from this same instance.
            Contacts.Contact newContact = new Contacts.Contact(Services.getInstance().getContactsFolder());
            Services.getInstance().setData("newContact", newContact);
            Submit.Submit submitter = Submit.Submit.getInstance();
            submitter.submit(hashtable);
            _log.log(Logging.LogConstants.LogCategories.General, Logging.LogConstants.LogPriorities.Debug,
                "Contact created successfully");
            return newContact;
        }
        /// <summary>
        /// Lets a parser chosen by the factory for this particular mail build the field table, then
        /// submits it, with the same Contact stored as "newContact" both before and after the
        /// submit.
        /// </summary>
        private Contacts.Contact addContactFromEmail(Outlook.MailItem mi, string contactType) {
            Hashtable hashtable;
            Redemption.SafeMailItem smi = new Redemption.SafeMailItemClass();
            smi.Item = mi;

            Contacts.Contact newContact = new Contacts.Contact(Services.getInstance().getContactsFolder());
            Services.getInstance().setData("newContact", newContact);

            Plugins.NewContactMailParsers.INewContactMailParser parser =
                Plugins.NewContactMailParsers.NewContactMailParserFactory.getInstance().getParser(smi);
            hashtable = parser.parseMail(smi, contactType);
            Submit.Submit submitter = Submit.Submit.getInstance();
            submitter.submit(hashtable);
            Services serv = Services.getInstance();
            serv.setData("newContact", newContact);
            _log.log(Logging.LogConstants.LogCategories.General, Logging.LogConstants.LogPriorities.Debug,
                "Contact created successfully");
            return newContact;
        }

        /// <summary>
        /// Click handler for the mail inspector bar; it reaches the inspector through the bar's
        /// parent, builds a contact from the open mail, queues that contact's detail page, and
        /// switches the active explorer to the main folder to show it.
        /// </summary>
        private void createNewContactFromEmail(Office.CommandBarButton btn, ref bool cancel) {
            Office.CommandBar cBar = btn.Parent;
            object objCBarParent = cBar.Parent;
            Services serv = Services.getInstance();

            Outlook.Inspector inspector = objCBarParent as Outlook.Inspector;
            // The casts yield null when the bar belongs to some other window or item type, and
            // then the click does nothing.
            if (inspector != null) {
                Outlook.MailItem curItem = inspector.CurrentItem as Outlook.MailItem;
                if (curItem != null) {
                    string contactType;
                    Office.CommandBarControls cBarControls = cBar.Controls;
                    // Index 2 matches the button-then-drop-down order set in newInspector.
                    Office.CommandBarComboBox combo = cBarControls[2] as Office.CommandBarComboBox;
                    contactType = combo.get_List(combo.ListIndex);

                    Contacts.Contact con = addContactFromEmail(curItem, contactType);
                    Navigation.NavigationHandler nav = Navigation.NavigationHandler.getInstance();
                    // The page is only queued here; it is shown when the explorer moves to the
                    // main folder a few lines later.
                    nav.setNextPage("contactDetail", con.getProperty("RVCONTACTENTRYID"), "");

                    // set the explorer to the main folder and refresh
                    Outlook.Explorer expl = _outlook.ActiveExplorer();
                    expl.CurrentFolder = serv.getMainFolder();
                    ComObjects.release(curItem);
                }
            }
        }
        /// <summary>
        /// Counterpart of createNewContactFromEmail for contact inspectors, with the same bar
        /// lookup, navigation and folder switch.
        /// </summary>
        private void createNewContactFromContact(Office.CommandBarButton btn, ref bool cancel) {
            Office.CommandBar cBar = btn.Parent;
            object objCBarParent = cBar.Parent;
            Services serv = Services.getInstance();

            Outlook.Inspector inspector = objCBarParent as Outlook.Inspector;
            if (inspector != null) {
                Outlook.ContactItem curItem = inspector.CurrentItem as Outlook.ContactItem;
                if (curItem != null) {
                    string contactType;
                    Office.CommandBarControls cBarControls = cBar.Controls;
                    Office.CommandBarComboBox combo = cBarControls[2] as Office.CommandBarComboBox;
                    contactType = combo.get_List(combo.ListIndex);

                    Contacts.Contact con = addContactFromContact(curItem, contactType);
                    Navigation.NavigationHandler nav = Navigation.NavigationHandler.getInstance();
                    nav.setNextPage("contactDetail", con.getProperty("RVCONTACTENTRYID"), "");

                    // set the explorer to the main folder and refresh
                    Outlook.Explorer expl = _outlook.ActiveExplorer();
                    expl.CurrentFolder = serv.getMainFolder();
                    ComObjects.release(curItem);
                }
            }
        }

        /// <summary>
        /// Runs on every folder switch of the hooked explorer: saves the current page under
        /// "lastPageOnExit" and records the new folder's entry ID for the next comparison.
        /// </summary>
        public void changedFolderEvent() {
            Outlook.MAPIFolder cFolder = _outlook.ActiveExplorer().CurrentFolder;
            string fID = cFolder.EntryID;
            Services serv = Services.getInstance();

            // All three conditions must hold: the new folder is the main folder, the previous
            // switch was also to the main folder, and the Outlook version string begins with "9.".
            if (fID.Equals(serv.getMainFolderEntryId()) && _lastChangedFolder.Equals(serv.getMainFolderEntryId()) &&
                _outlook.Version.StartsWith("9.")) {

                // the first click show the web page.  The second time switch to another folder
                // and then back.
                Outlook.MAPIFolder contactsFolder = serv.getContactsFolder();
                // Moving to the contacts folder and back to the main folder forces the main folder
                // view to be shown again.
                _outlook.ActiveExplorer().CurrentFolder = contactsFolder;
                _outlook.ActiveExplorer().CurrentFolder = cFolder;

                ComObjects.release(cFolder);
                ComObjects.release(contactsFolder);

            }

            Navigation.NavigationHandler nav = Navigation.NavigationHandler.getInstance();
            // This runs on every switch, whether or not the workaround above was applied.
            serv.setData("lastPageOnExit", nav.getCurrentPage());
            _lastChangedFolder = fID;
        }

        /// <summary>
        /// ItemAdd handler for Sent Items: gathers To, CC and BCC SMTP addresses, drops the user's
        /// own addresses, and when any remaining address belongs to a stored contact, moves a copy
        /// to the contacts mail folder and records it as sent by the user.
        /// </summary>
        internal void sentFolderItemAdd(object item) {
            Outlook.MailItem mItem = item as Outlook.MailItem;
            if (mItem != null) {
                Redemption.SafeMailItem safeItem = new Redemption.SafeMailItemClass();
                safeItem.Item = mItem;

                Services serv = Services.getInstance();
                _log.log(Logging.LogConstants.LogCategories.General, Logging.LogConstants.LogPriorities.Debug,
                    "Item added to the sent mail folder with subject: " + mItem.Subject);
                string toString = "", ccString = "", bccString = "";
                foreach(Redemption.SafeRecipient rec in safeItem.Recipients) {
                    switch (rec.Type) {
                        case (int)Outlook.OlMailRecipientType.olTo:
                            toString += (serv.getSMTPAddress(rec.AddressEntry) + ";");
                            break;
                        case (int)Outlook.OlMailRecipientType.olCC:
                            ccString += (serv.getSMTPAddress(rec.AddressEntry) + ";");
                            break;
                        case (int)Outlook.OlMailRecipientType.olBCC:
                            bccString += (serv.getSMTPAddress(rec.AddressEntry) + ";");
                            break;
                    }
                }

                // strip out the senders email address
                Contacts.Contact reg = Services.getInstance().getRegisteredUser();
                if (reg != null) {
                    ArrayList addressList = new ArrayList();
                    addressList.Add(reg.getProperty("RVCONTACTEMAIL1"));
                    addressList.Add(reg.getProperty("RVCONTACTEMAIL2"));
                    addressList.Add(reg.getProperty("RVCONTACTEMAIL3"));
                    for (int i = 0; i < addressList.Count; i ++) {
                        string email = addressList[i] as string;
                        if (email != null && email.Length > 0) {
                            toString = toString.Replace(email, "");
                            ccString = ccString.Replace(email, "");
                            bccString = bccString.Replace(email, "");
                        }
                    }
                }
                Outlook.MAPIFolder contactsFolder = Services.getInstance().getContactsFolder();

                // The || stops at the first list with a match, so the later lists are searched
                // only when the earlier ones find nothing.
                if (checkEmailsForContacts(contactsFolder, toString) ||
                        checkEmailsForContacts(contactsFolder, ccString) ||
                        checkEmailsForContacts(contactsFolder, bccString)) {
                    _log.log(Logging.LogConstants.LogCategories.General, Logging.LogConstants.LogPriorities.Debug,
                        "Saving sent email for the email log");
                    // The original stays in Sent Items and only its copy is moved; the item
                    // returned by Move is the one saved and logged.
                    Outlook.MailItem savedMail = (Outlook.MailItem)mItem.Copy();
                    savedMail = (Outlook.MailItem)savedMail.Move(serv.getContactsMailFolder());
                    savedMail.Save();
                    saveToDb(savedMail, true);
                }
                ComObjects.release(contactsFolder);
                // The flag comes from the latest sentItem call; when it is set, the Sent Items
                // entry is removed after the copy has been taken.
                if (_deleteFromSent) {
                    _log.log(Logging.LogConstants.LogCategories.General, Logging.LogConstants.LogPriorities.Debug,
                        "Deleting mail from sent items");
                    mItem.Delete();
                }
                ComObjects.release(mItem);
            }
        }

        /// <summary>
        /// Handler for each received mail: checks To, CC and the sender (there is no BCC list)
        /// against stored contacts, and on a match files a read copy in the contacts mail folder
        /// and logs it as not sent by the user.
        /// </summary>
        internal void newMail(object item) {
            Wrapper.RedemptionMailItemWrapper mWrapper = new Wrapper.RedemptionMailItemWrapper(item);
            _log.log(Logging.LogConstants.LogCategories.General, Logging.LogConstants.LogPriorities.Debug,
                "Received a new mail");
            // If the wrapper does not report a valid mail, nothing is logged to the database and
            // the wrapper is not released here.
            if (mWrapper.isValid()) {
                Services serv = Services.getInstance();
                string senderString = serv.getSMTPAddress(mWrapper.Sender);
                string toString = "";
                string ccString = "";
                foreach(SafeRecipient rec in mWrapper.Recipients) {
                    switch (rec.Type) {
                        case (int)Outlook.OlMailRecipientType.olTo:
                            toString += (serv.getSMTPAddress(rec.AddressEntry) + ";");
                            break;
                        case (int)Outlook.OlMailRecipientType.olCC:
                            ccString += (serv.getSMTPAddress(rec.AddressEntry) + ";");
                            break;
                    }
                }

                // strip out the senders email address
                Contacts.Contact reg = Services.getInstance().getRegisteredUser();
                if (reg != null) {
                    ArrayList addressList = new ArrayList();
                    addressList.Add(reg.getProperty("RVCONTACTEMAIL1"));
                    addressList.Add(reg.getProperty("RVCONTACTEMAIL2"));
                    addressList.Add(reg.getProperty("RVCONTACTEMAIL3"));
                    for (int i = 0; i < addressList.Count; i ++) {
                        string email = addressList[i] as string;
                        if (email != null && email.Length > 0) {
                            toString = toString.Replace(email, "");
                            ccString = ccString.Replace(email, "");
                            // The sender is stripped as well, so mail from the user's own address
                            // is matched only through its To and CC lists.
                            senderString = senderString.Replace(email, "");
                        }
                    }
                }
            
                Outlook.MAPIFolder contactsFolder = Services.getInstance().getContactsFolder();
                if (checkEmailsForContacts(contactsFolder, toString) ||
                        checkEmailsForContacts(contactsFolder, ccString) ||
                        checkEmailsForContacts(contactsFolder, senderString)) {
                    _log.log(Logging.LogConstants.LogCategories.General, Logging.LogConstants.LogPriorities.Debug,
                        "saving new mail for email log");
                    Services serv2 = Services.getInstance();
                    Outlook.NameSpace mapi = serv2.getMapi();
                    Outlook.MAPIFolder folderMail = serv2.getContactsMailFolder();
                    Outlook.MAPIFolder inbox = serv2.getDefaultInboxFolder();

                    // The item is fetched again by entry ID from the default inbox store, so this
                    // path assumes the new mail arrived in that store.
                    Outlook.MailItem mi = (Outlook.MailItem)mapi.GetItemFromID(
                        mWrapper.EntryID, inbox.StoreID);
                    Outlook.MailItem savedMail = (Outlook.MailItem)mi.Copy();
                    Outlook.MailItem movedMail = (Outlook.MailItem)savedMail.Move(folderMail);
                    // The moved item is reopened by its new entry ID in the target store before it
                    // is marked read and saved.
                    savedMail = (Outlook.MailItem)mapi.GetItemFromID(movedMail.EntryID, folderMail.StoreID);
                    savedMail.UnRead = false;
                        savedMail.Save();
                    saveToDb(savedMail, false);
                    _log.log(Logging.LogConstants.LogCategories.General, Logging.LogConstants.LogPriorities.Debug,
                        "Successfully saved new mail item");
                }
                ComObjects.release(contactsFolder);
                mWrapper.release();
            }
        }

        /// <summary>
        /// ItemSend handler that makes sure every outgoing mail gets a copy in Sent Items, so that
        /// sentFolderItemAdd always sees it.
        /// </summary>
        internal void sentItem(object item, ref bool cancel) {
            Outlook.MailItem mItem = item as Outlook.MailItem;

            if (mItem != null) {
                Outlook.MAPIFolder sentTo = mItem.SaveSentMessageFolder;
                // When the mail is set to be deleted after sending, or has no save folder, it is
                // redirected to Sent Items and _deleteFromSent is set, so sentFolderItemAdd
                // removes that copy after logging it.
                if (mItem.DeleteAfterSubmit == false && sentTo != null) {
                    _deleteFromSent = false;
                } else {
// hack because mItem.SaveSentMessageFolder is returning null when we save a sent message                
                    _deleteFromSent = true;
                    mItem.SaveSentMessageFolder = Services.getInstance().getSentMailFolder();
                    mItem.DeleteAfterSubmit = false;
                }
                if (sentTo != null) {
                    ComObjects.release(sentTo);
                }
                _log.log(Logging.LogConstants.LogCategories.General, Logging.LogConstants.LogPriorities.Debug,
                    "sending an email");
                // item and mItem are the same object, so this releases the mail after its
                // properties have been set.
                ComObjects.release(item);
            }
        }

        /// <summary>
        /// Same main-folder switch that the create-contact handlers perform, without queuing any
        /// page first.
        /// </summary>
        private void gotoAgentOutlook(Office.CommandBarButton btn, ref bool cancel) {
            // set the explorer to the main folder and refresh
            Services serv = Services.getInstance();
            Outlook.Explorer expl = _outlook.ActiveExplorer();
            expl.CurrentFolder = serv.getMainFolder();
        }

        /// <summary>
        /// Adds a shortcut to the main folder in the first shortcut group named "Outlook Shortcuts"
        /// or "My Shortcuts", unless that group already holds a shortcut with the bar name.
        /// </summary>
        public void addAgentOutlookShortcut() {
            Outlook.OutlookBarPane shortcutBar = (Outlook.OutlookBarPane)
                _outlook.ActiveExplorer().Panes.Item("OutlookBar");
            Outlook.OutlookBarStorage Storage = shortcutBar.Contents;
            Outlook.OutlookBarGroups groups = Storage.Groups;
            Outlook.OutlookBarGroup group;
            Outlook.OutlookBarShortcuts shortCuts;
            Outlook.OutlookBarShortcut shortCut;

            bool foundIcon = false;

            for (int i = 1; i <= groups.Count; i ++) {
                group = groups.Item(i);
                string gName = group.Name;
                if (group.Name.Equals("Outlook Shortcuts") || group.Name.Equals("My Shortcuts")) {
                    shortCuts = group.Shortcuts;
                    for (int j = 1; j <= shortCuts.Count; j ++) {
                        shortCut = shortCuts.Item(j);
                        // The loop keeps scanning after a match; only the flag matters.
                        if (shortCut.Name.Equals(AO_COMMANDBAR_NAME)) {
                            foundIcon = true;
                        }
                    }

                    // Both this break and the one after Add leave the outer loop, so only the
                    // first matching group is ever examined.
                    if (foundIcon) {
                        break;
                    }
                    // Example: a group with 2 shortcuts gets the new one at position 2, and a
                    // group with 5 gets it at position 3.
                    int insertLoc = 3;
                    if (group.Shortcuts.Count < 3) {
                        insertLoc = group.Shortcuts.Count;
                    }
                    shortCuts.Add(Services.getInstance().getMainFolder(),
                        AO_COMMANDBAR_NAME, insertLoc);
                    break;
                }
            }
        }

        /// <summary>
        /// Detaches the Sent Items, folder switch and new-inspector handlers, deletes the inspector
        /// bars built by newInspector, and drops the COM references so that later calls find null
        /// fields.
        /// </summary>
        public void shutdown() {
            if (_sentMailItems != null) {
                _sentMailItems.ItemAdd -= _sentMailItemsAddHandler;
                ComObjects.release(_sentMailItems);
                ComObjects.release(_sentMailFolder);
            }

            _mapiUtils = null;
            if (_currentExplorer != null) {
                _currentExplorer.FolderSwitch -= _folderSwitchEvent;
                ComObjects.release(_currentExplorer);
            }
            if (_inspectors != null) {
                // The NewInspector handler is removed before the bars are deleted, so no new bar
                // can appear while the loop runs.
                _inspectors.NewInspector -= _newInspectorEvent;
            }

            if(_inspectors != null) {
                // Inspectors is 1-based; only mail and contact windows are checked, since only
                // those received a bar.
                for (int i = 1; i <= _inspectors.Count; i ++) {
                    Outlook.Inspector inspector = _inspectors.Item(i);
                    if (!(inspector.CurrentItem is Outlook.MailItem) && !(inspector.CurrentItem is Outlook.ContactItem)) {
                        continue;
                    }
                    Office.CommandBars cmdBars = inspector.CommandBars;
                    Office.CommandBar obrorexCmd = cmdBars["Obrorex"];
                    if (obrorexCmd != null) {
                        obrorexCmd.Delete();
                    }
                }
                _inspectors = null;
            }
            _outlook = null;
        }

        /// <summary>
        /// Asks the user to pick a folder and searches it for mail involving any of the contact's
        /// three stored addresses; nothing happens when no folder is returned.
        /// </summary>
        public void findEmails(string contactId) {

            // determine which folder the user wants to search
            Outlook.MAPIFolder folder  = Services.getInstance().getMapi().PickFolder();
            if (folder != null) {

                // get the contact email information
                Contacts.Contact contact = new Contacts.Contact(contactId);
                string email1 = contact.getProperty("RVCONTACTEMAIL1");
                string email2 = contact.getProperty("RVCONTACTEMAIL2");
                string email3 = contact.getProperty("RVCONTACTEMAIL3");

                ItemFinder finder = new ItemFinder();
                finder.findEmails(folder, email1, email2, email3);
            }
        }

        /// <summary>
        /// Returns true as soon as any ";"-separated address in emailList equals one of the three
        /// stored email columns of a contact in the folder, ignoring case; a null or empty list
        /// returns false.
        /// </summary>
        private bool checkEmailsForContacts(Outlook.MAPIFolder contactsFolder, string emailList) {

            bool retValue = false;
            _log.log(Logging.LogConstants.LogCategories.General,
                Logging.LogConstants.LogPriorities.Debug,
                @"Checking folder: " + contactsFolder.Name +
                    " for any contacts with email: " + emailList
            );

            if (emailList != null) {
                if (emailList.Length <= 0) {
                    return false;
                }

                string[] emails;
                // Without a ";" the whole string is treated as a single address.
                if (emailList.IndexOf(";") != -1) {
                    emails = emailList.Split(';');
                } else {
                    emails = new String[1];
                    emails[0] = emailList;
                }

                Redemption.MAPITable table = new Redemption.MAPITableClass();
                foreach(String email in emails) {
                    if (email.Trim().Length > 0 && !retValue) {
                        // The table and its filter are rebuilt for every address, so each search
                        // sees only the current address's restriction.
                        table.Item = contactsFolder.Items;
                        Redemption.TableFilter filter = table.Filter;
                        filter.Clear();
                        // The OR groups three content restrictions, one for each stored email
                        // column, all matching the same address.
                        Redemption.RestrictionOr orRest = (Redemption.RestrictionOr)filter.SetKind(Redemption.RestrictionKind.RES_OR);

                        Redemption.RestrictionContent emailRest =
                            (Redemption.RestrictionContent)orRest.Add(Redemption.RestrictionKind.RES_CONTENT);


                        emailRest.ulFuzzyLevel = Redemption.ContentFuzzyLevel.FL_FULLSTRING |
                            Redemption.ContentFuzzyLevel.FL_IGNORECASE;
                        emailRest.ulPropTag = OutlookConstants.getColId("RVCONTACTEMAIL1");
                        emailRest.lpProp = email;

                        emailRest = (Redemption.RestrictionContent)orRest.Add(Redemption.RestrictionKind.RES_CONTENT);

                        emailRest.ulFuzzyLevel = Redemption.ContentFuzzyLevel.FL_FULLSTRING |
                            Redemption.ContentFuzzyLevel.FL_IGNORECASE;
                        emailRest.ulPropTag = OutlookConstants.getColId("RVCONTACTEMAIL2");
                        emailRest.lpProp = email;

                        emailRest = (Redemption.RestrictionContent)orRest.Add(Redemption.RestrictionKind.RES_CONTENT);

                        emailRest.ulFuzzyLevel = Redemption.ContentFuzzyLevel.FL_FULLSTRING |
                            Redemption.ContentFuzzyLevel.FL_IGNORECASE;
                        emailRest.ulPropTag = OutlookConstants.getColId("RVCONTACTEMAIL3");
                        emailRest.lpProp = email;


                        try {
                            if (filter.FindFirst(true)) {
                                _log.log(Logging.LogConstants.LogCategories.General, Logging.LogConstants.LogPriorities.Low,
                                    @"Email matched a contact: " + email
                                );
                                retValue = true;
                            } else {
                                _log.log(Logging.LogConstants.LogCategories.General, Logging.LogConstants.LogPriorities.Low,
                                    @"Email did not match a contact: " + email
                                );
                            }
                        } catch (Exception e) {
                            // The error is wrapped in a BaseException but not thrown, so a failed
                            // search counts as no match and the loop goes on to the next address.
                            new Exceptions.BaseException(@"Error finding contacts", e);
                        }
                    }
                }
            }
            return retValue;
        }
        
        /// <summary>
        /// Writes one ContactEmails row for the mail; the values are appended in the same order as
        /// the eleven column names, each wrapped in single quotes, so any added column needs its
        /// value at the matching position.
        /// </summary>
        private void saveToDb(Outlook.MailItem mItem, bool userSentMessage) {
            // save email in the ContactEmails table
            ExternalData data = ExternalData.getInstance();
            Redemption.SafeMailItem safeItem = new Redemption.SafeMailItemClass();
            safeItem.Item = mItem;
            Services serv = Services.getInstance();
            string sql =
                "insert into ContactEmails ([EntryId],[ItemDate],[Subject],[To],[CC],[BCC],[UserSent],[From],[Attachments],[Importance],[Flag]) VALUES('" +
                mItem.EntryID + "','" +
                mItem.ReceivedTime + "','";
            string mySubj = mItem.Subject;
            if (mySubj != null) {
                // Subject, recipient lists and sender pass through getSafeSqlString before being
                // placed in the quoted values.
                mySubj = data.getSafeSqlString(mySubj);
            }
            sql += mySubj + "','";

            string toString = "", ccString = "", bccString = "";
            foreach(Redemption.SafeRecipient rec in safeItem.Recipients) {
                switch (rec.Type) {
                    case (int)Outlook.OlMailRecipientType.olTo:
                        toString += (serv.getSMTPAddress(rec.AddressEntry) + ";");
                        break;
                    case (int)Outlook.OlMailRecipientType.olCC:
                        ccString += (serv.getSMTPAddress(rec.AddressEntry) + ";");
                        break;
                    case (int)Outlook.OlMailRecipientType.olBCC:
                        bccString += (serv.getSMTPAddress(rec.AddressEntry) + ";");
                        break;
                }
            }
            toString = data.getSafeSqlString(toString);
            ccString = data.getSafeSqlString(ccString);
            bccString = data.getSafeSqlString(bccString);

            sql += toString + "','";
            sql += ccString + "','";
            sql += bccString + "','";

            // Example: a mail sent by the user stores '1' in UserSent, and a received mail stores
            // '0'.
            sql += (userSentMessage ? 1 : 0) + "','";
            string fromString = serv.getSMTPAddress(safeItem.Sender);
            if (fromString != null) {
                fromString = data.getSafeSqlString(fromString);
            }
            sql += fromString + "','";
            // Attachments stores '1' when there is at least one attachment and '0' otherwise.
            sql += (safeItem.Attachments.Count > 0 ? 1 : 0) + "','";
            // Enum values appended by string concatenation are written as their enum names, not as
            // numbers.
            sql += mItem.Importance + "','";
            sql += mItem.FlagStatus + "')";
            data.execute(sql);
            _log.log(Logging.LogConstants.LogCategories.General, Logging.LogConstants.LogPriorities.Low,
                "Saved email to the database successfully");
        }
        /// <summary>
        /// Adds a store service named by AO_COMMANDBAR_NAME to the current MAPI profile unless one
        /// already exists, then finds the top-level folder of that name and points its web view,
        /// and the web views of its direct subfolders, at pages inside the resource DLL under
        /// InstallRoot.
        /// </summary>
        private void installObrorex(Office.CommandBarButton btn, ref bool cancel) {

            // determine the current profile
            string currentProfile = _mapiUtils.CurrentProfileName;
            // Nothing happens when the registry key is missing; the key is opened writable.
            RegistryKey rkey = Registry.LocalMachine.OpenSubKey(@"Software\Obrorex", true);
            if (rkey != null) {
                // InstallRoot is joined directly to file names, so it has to end with a path
                // separator.
                string installRoot = rkey.GetValue("InstallRoot").ToString();
                Logging.Log log = Logging.Log.getInstance();
                Profiles profiles;
                try {
                    profiles = new Profiles();
                } catch (Exception e) {
                    throw new Exceptions.BaseException("Error getting profiles", e);
                }
                for (int i = 1; i <= profiles.Count; i ++) {
                    Profile prof = profiles[i];
                    if (prof.Name.Equals(currentProfile)) {
                        ProfMan.Services services = prof.Services;

                        // Add the Pst Service with the required name
                        ProfMan.Service svc;
                        bool obrorexFound = false;
                        for (int j = 1; j <= services.Count; j ++) {
                            svc = services[j];
                            if (svc.DisplayName.Equals(AO_COMMANDBAR_NAME)) {
                                // An existing service counts only if it has this display name and
                                // is of one of the two store types tried below.
                                if(svc.ServiceName.Equals("MSPST MS") || svc.ServiceName.Equals("INTERSTOR")) {
                                    obrorexFound = true;
                                    break;
                                }
                            }
                        }
                        if (!obrorexFound) {
                            string PSTPath = installRoot + "obrorex.pst";
                            try {
                                // The first store type is tried first; any failure falls back to
                                // the second type, and only when both fail is an exception thrown
                                // naming the file and profile.
                                svc = prof.Services.Add("MSPST MS", "AgentOutlook", false, 0);

                                PropertyBag pBag = new PropertyBag();
                                pBag.Add(0x6700001E, PSTPath);                          //PR_PST_PATH
                                pBag.Add(0x3001001E, "AgentOutlook");                   //PR_DISPLAY_NAME
                                svc.Configure(0, 0, pBag);
                                System.Threading.Thread.Sleep(500);
                            } catch {
                                try {
                                    svc = prof.Services.Add("INTERSTOR", "AgentOutlook", false, 0);

                                    PropertyBag pBag = new PropertyBag();
                                    pBag.Add(0x6700001E, PSTPath);                          //PR_PST_PATH
                                    pBag.Add(0x3001001E, "AgentOutlook");                   //PR_DISPLAY_NAME
                                    svc.Configure(0, 0, pBag);
                                } catch (Exception e2) {
                                    throw new Exceptions.BaseException("Error installing pst, " + PSTPath +
                                        " in profile: " + prof.Name, e2);
                                }
                            }
                        }

                        // update the folder home page
                        try {
                            // try this 3 times unless you can find the folder then exit out
                            bool found = false;
                            int count = 0;
                            // Up to three passes over the top-level folders, sleeping 1500 ms
                            // after each failed pass, for at most about 4.5 seconds of waiting.
                            while (!found && count < 3) {
                                Outlook.NameSpace mapi = _outlook.GetNamespace("MAPI");
                                Outlook.Folders folders = mapi.Folders;
                                Outlook.MAPIFolder newSvcFolder;
                                while((newSvcFolder = folders.GetNext()) != null) {
                                    if (newSvcFolder.Name.Equals(AO_COMMANDBAR_NAME)) {
                                        found = true;
                                        newSvcFolder.WebViewOn = true;
                                        newSvcFolder.WebViewURL = @"res://" +
                                            installRoot + @"ObrorexRes.dll/obrorex.html";

                                        Outlook.Folders subFolders = newSvcFolder.Folders;
                                        Outlook.MAPIFolder subFolder = subFolders.GetFirst();
                                        // The do-while is guarded by this null check, so a folder
                                        // without subfolders skips it.
                                        if (subFolder != null)
                                        do {
                                            subFolder.WebViewOn= true;
                                            subFolder.WebViewURL = @"res://" +
                                                installRoot + @"ObrorexRes.dll/rv_main.html";
                                            ComObjects.release(subFolder);
                                            subFolder = subFolders.GetNext();
                                        } while(subFolder != null);
                                        ComObjects.release(subFolders);
                                    }
                                    ComObjects.release(newSvcFolder);
                                }
                                ComObjects.release(folders);
                                if (!found) {
                                    count ++;
                                    System.Threading.Thread.Sleep(1500);
                                }
                            }
                            // After three failed passes, Outlook is asked to quit and an exception
                            // is thrown, which the surrounding catch wraps again as "Error
                            // Updating pst home pages".
                            if (!found) {
                                System.Windows.Forms.MessageBox.Show("Please restart Outlook to complete AgentOutlook's installation.");
                                log.log(Logging.LogConstants.LogCategories.Error,
                                    Logging.LogConstants.LogPriorities.High,
                                    "Error updating pst.  Didn't find Obrorex folder");
                                _outlook.Quit();
                                throw (new Exception(@"Couldn't find Obrorex.pst.  Trying a restart"));
                            }
                        } catch (Exception e) {
                            throw new Exceptions.BaseException("Error Updating pst home pages", e);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Finds every item in the contacts folder that lacks the RVContactTypeGroup property and
        /// runs newContactCheck on each one, located by its entry ID.
        /// </summary>
        public void updateNewNonAgentOutlookContacts() {
            _log.generalLog("Starting to update new nonAgentOutlook contacts");
            try {
                Redemption.MAPIUtils mapiUtils = new Redemption.MAPIUtilsClass();

                Redemption.MAPITable table = new Redemption.MAPITableClass();
                table.Item = Services.getInstance().getContactsFolder().Items;

                int[] cols = new int[1];

                Redemption.TableFilter filter = table.Filter;
                filter.Clear();
                // A NOT around an EXIST restriction selects rows where the property is absent.
                Redemption.RestrictionNot notFilter = (Redemption.RestrictionNot)
                    filter.SetKind(Redemption.RestrictionKind.RES_NOT);
                Redemption.RestrictionExist exists = (Redemption.RestrictionExist)
                    notFilter.SetKind(Redemption.RestrictionKind.RES_EXIST);
                exists.ulPropTag = OutlookConstants.getColId("RVContactTypeGroup");

                // Only the entry ID column is requested, so each row is a one-element array.
                cols[0] = OutlookConstants.getColId("RVCONTACTENTRYID");
                table.Columns = cols;
                if (filter.FindFirst(true)) {
                    do {
                        System.Array arr = (System.Array) table.GetRow();
                        // Rows that do not hold exactly one value are skipped.
                        if (arr.Length == 1) {
                            string entryId = mapiUtils.HrArrayToString(arr.GetValue(0));
                            Contacts.Contact newContact = new Contacts.Contact(entryId);
                            newContact.newContactCheck();
                        }
                    } while(filter.FindNext(true));
                }
            } catch (Exception e) {
                // The wrapped exception is not thrown, so a failure ends the scan without reaching
                // the caller.
                new Exceptions.BaseException("Error updating new non-AgentOutlook contacts", e);
            }
        }

        public static EventHooks getInstance() {
            return _me;
        }

        internal Outlook.Application getOutlook() {
            return _outlook;
        }

        /// <summary>
        /// Keeps the first command bar named AO_COMMANDBAR_NAME, deletes every later one, and
        /// returns the first, or null if there is none.
        /// </summary>
        private Office.CommandBar removeDuplicateCommandBars(Office.CommandBars cBars) {
            Office.CommandBar retBar, tBar;

            bool found = false;
            retBar = null;
            for (int i = 1; i <= cBars.Count; i ++) {
                tBar = cBars[i];
                string name = tBar.Name;
                if (name.Equals(AO_COMMANDBAR_NAME)) {
                    if (!found) {
                        found = true;
                        retBar = tBar;
                    } else {
                        tBar.Delete();
                    }
                }
            }
            return retBar;
        }

        /// <summary>
        /// Sets the button's face from an embedded PNG by placing it on the clipboard and pasting
        /// it, then puts the previous clipboard contents back.
        /// </summary>
        private void addButtonImage(Office.CommandBarButton button, string imageName) {
            if (button != null) {
                Assembly assembly = Assembly.GetExecutingAssembly();
                Stream pngStream = assembly.GetManifestResourceStream(imageName);

                Bitmap icon;
                // A missing resource or an unreadable image lands in the catch, leaving the button
                // with its caption only.
                try {
                    icon = new Bitmap(pngStream, true);
                    IDataObject old = Clipboard.GetDataObject();
                    Clipboard.SetDataObject(icon);
                    button.PasteFace();
                    button.Style = Office.MsoButtonStyle.msoButtonIconAndCaption;
                    Clipboard.SetDataObject(old, true); //this returns copied data to clipboard
                } catch  {
                }
            }
        }

        /// <summary>
        /// ItemAdd handler for the contacts folder; items other than contacts are ignored.
        /// </summary>
        private void newContact(object item)  {
            Outlook.ContactItem ci = item as Outlook.ContactItem;
            if (ci != null) {
                Contacts.Contact newContact = new Contacts.Contact(ci);
               newContact.newContactCheck();
            }
        }
    }
}
