/*
 * Integration tests that drive the add-in's event handlers against a live Outlook session and
 * check the toolbar and the communication log. setupMethod takes the EventHooks singleton and its
 * Outlook application before each test. The toolbar test walks the command bar of the active
 * explorer. Every email test calls testEmailLog with one contact email property, one recipient
 * type and a received or sent mode. testEmailLog creates a contact, saves a mail addressed to it,
 * passes the mail to the matching hook and expects one logged communication, then removes the
 * mail, the logged item, its ContactEmails row and the contact.
 */
using System;
using System.Data;
using SelroLia.Test;
using Outlook      = Microsoft.Office.Interop.Outlook;
using SelroLia.CommunicationLog;
using SelroLia.Wrapper;
using SelroLia.Contacts;

using Redemption;

using Office = Microsoft.Office.Core;

namespace SelroLia.Tests {
    [SelroLia.Test.TestFixture]
    public class EventHookTests {
        /// <summary>
        /// Chooses the hook that testEmailLog calls: newMail for _RECV_TEST, sentFolderItemAdd for
        /// _SENT_TEST.
        /// </summary>
        private enum _EmailTestType : short { _RECV_TEST, _SENT_TEST };
        EventHooks _eh;
        Outlook.Application _outlook;

        [SetUp]
        public void setupMethod()
        {
            _eh=EventHooks.getInstance();
            _outlook = _eh.getOutlook();
        }

        [TearDown]
        public void tearDown()
        {
        }

        [Test]
        public void testToolbarInitializedPropery()
        {
            Outlook.Application outlook = _eh.getOutlook();
            Services serv=Services.getInstance();

            Office.CommandBarButton btn;
            Office.CommandBars bars;
            Office.CommandBar AOBar=null;
            bool foundAdd=false, foundGoTo=false, foundCbo=false;

            // The cast assumes Outlook has an active explorer window, and the bar is looked up by
            // name; if the lookup throws, the catch reports it as a test failure.
            bars = (Office.CommandBars)((Outlook.Explorer)_outlook.ActiveExplorer()).CommandBars;
            try { AOBar = bars["AgentOutlook"]as Office.CommandBar; }
            catch { Assert.Fail("Did not find AgentOutlook command bar!"); }
            Office.CommandBarControls barCtrls=AOBar.Controls;

            // Buttons are matched by exact caption, so renaming a caption breaks this test; any
            // dropdown control on the bar is taken to be the contact type box.
            foreach(Office.CommandBarControl bc in barCtrls) {
                if(bc.Type==Office.MsoControlType.msoControlButton) {
                    btn=bc as Office.CommandBarButton;
                    if(btn.Caption.Equals("Add AgentOutlook Contact:"))
                        foundAdd=true;
                    else if(btn.Caption.Equals("Goto AgentOutlook"))
                        foundGoTo=true;
                } else if(bc.Type==Office.MsoControlType.msoControlDropdown) {
                    Office.CommandBarComboBox cbo=bc as Office.CommandBarComboBox;
                    // The test is strictly greater than 4, so the box needs at least 5 entries to
                    // pass.
                    Assert.IsTrue(cbo.accChildCount>4, "Contact Type box had less than 4 contact types!");
                    foundCbo=true;
                }
            }
            Assert.IsTrue(foundAdd, "Add button not found");
            Assert.IsTrue(foundGoTo, "Goto AO button not found");
            Assert.IsTrue(foundCbo, "Contacts drop down not found");
        }

        /// <summary>
        /// Each test below pairs one of the three contact email properties with a recipient type;
        /// received mail is covered for To and CC, and sent mail also for BCC.
        /// </summary>
        [Test]
        public void TestReceiveEmail1ToLog() {
            testEmailLog("RVCONTACTEMAIL1", Outlook.OlMailRecipientType.olTo, _EmailTestType._RECV_TEST);
        }

        [Test]
        public void TestReceiveEmail2ToLog() {
            testEmailLog("RVCONTACTEMAIL2", Outlook.OlMailRecipientType.olTo, _EmailTestType._RECV_TEST);
        }

        [Test]
        public void TestReceiveEmail3ToLog() {
            testEmailLog("RVCONTACTEMAIL3", Outlook.OlMailRecipientType.olTo, _EmailTestType._RECV_TEST);
        }

        [Test]
        public void TestReceiveEmail1CCLog() {
            testEmailLog("RVCONTACTEMAIL1", Outlook.OlMailRecipientType.olCC, _EmailTestType._RECV_TEST);
        }

        [Test]
        public void TestReceiveEmail2CCLog() {
            testEmailLog("RVCONTACTEMAIL2", Outlook.OlMailRecipientType.olCC, _EmailTestType._RECV_TEST);
        }

        [Test]
        public void TestReceiveEmail3CCLog() {
            testEmailLog("RVCONTACTEMAIL3", Outlook.OlMailRecipientType.olCC, _EmailTestType._RECV_TEST);
        }

        [Test]
        public void TestSentEmail1ToLog() {
            testEmailLog("RVCONTACTEMAIL1", Outlook.OlMailRecipientType.olTo, _EmailTestType._SENT_TEST);
        }

        [Test]
        public void TestSentEmail2ToLog() {
            testEmailLog("RVCONTACTEMAIL2", Outlook.OlMailRecipientType.olTo, _EmailTestType._SENT_TEST);
        }

        [Test]
        public void TestSentEmail3ToLog() {
            testEmailLog("RVCONTACTEMAIL3", Outlook.OlMailRecipientType.olTo, _EmailTestType._SENT_TEST);
        }

        [Test]
        public void TestSentEmail1CCLog() {
            testEmailLog("RVCONTACTEMAIL1", Outlook.OlMailRecipientType.olCC, _EmailTestType._SENT_TEST);
        }

        [Test]
        public void TestSentEmail2CCLog() {
            testEmailLog("RVCONTACTEMAIL2", Outlook.OlMailRecipientType.olCC, _EmailTestType._SENT_TEST);
        }

        [Test]
        public void TestSentEmail3CCLog() {
            testEmailLog("RVCONTACTEMAIL3", Outlook.OlMailRecipientType.olCC, _EmailTestType._SENT_TEST);
        }

        [Test]
        public void TestSentEmail1BCCLog() {
            testEmailLog("RVCONTACTEMAIL1", Outlook.OlMailRecipientType.olBCC, _EmailTestType._SENT_TEST);
        }

        [Test]
        public void TestSentEmail2BCCLog() {
            testEmailLog("RVCONTACTEMAIL2", Outlook.OlMailRecipientType.olBCC, _EmailTestType._SENT_TEST);
        }

        [Test]
        public void TestSentEmail3BCCLog() {
            testEmailLog("RVCONTACTEMAIL3", Outlook.OlMailRecipientType.olBCC, _EmailTestType._SENT_TEST);
        }

        private void testEmailLog(string emailProperty, Outlook.OlMailRecipientType recipToTest, _EmailTestType type) {
            string email="Test <test@abc.com>";
            string entryId = null;

            Services serv = Services.getInstance();
            // The test mail is created in this folder, and its store is used later to fetch the
            // logged item by EntryId.
            Outlook.MAPIFolder contFld = serv.getContactsMailFolder();

            // The contact is saved before any mail exists, so its RVCONTACTENTRYID is available
            // for the log query after the hook runs.
            Contact cont= new Contact(serv.getContactsFolder());
            cont.setProperty("RVCONTACTFIRSTNAME", "EmailLogTest1");
            cont.setProperty(emailProperty, email);
            cont.save();

            ComLog cl = new ComLog();
            DataSet ds = null;
            DataRow dr = null;
            Outlook.MailItem mail=null;
            try {
                mail = (Outlook.MailItem)contFld.Items.Add("IPM.Mail");
                // The SafeMailItem wraps the Outlook item so the recipient can be added and
                // resolved through it; newMail receives this same wrapper.
                SafeMailItem smi = new SafeMailItemClass();
                smi.Item = mail;
                SafeRecipient rec = smi.Recipients.Add(email);
                // Type puts the address in To, CC or BCC; Resolve(false) resolves without showing
                // a dialog.
                rec.Type = (int)recipToTest;
                rec.Resolve(false);
                mail.Save();
                entryId = mail.EntryID;

                if(type == _EmailTestType._RECV_TEST)
                    _eh.newMail(smi);
                else
                    _eh.sentFolderItemAdd(mail);

                // The log is queried by the contact's entry id, and the test passes only if
                // exactly one row comes back; that row supplies the EntryId that is cleaned up
                // below.
                ds = cl.getCommunications(cont.getProperty("RVCONTACTENTRYID"), "", false);
                Assert.AreEqual(1, ds.Tables.Count, "Com email was not found!");
                Assert.AreEqual(1, ds.Tables[0].Rows.Count, "Com email was not found!");
                dr = ds.Tables[0].Rows[0];
            } finally {
                // For a sent test, the mail is fetched again by EntryID from the Drafts folder's
                // store, and that item replaces the one held in mail before deletion.
                if(entryId != null && type == _EmailTestType._SENT_TEST) {
                    Outlook.MAPIFolder sentFld = serv.getMapi().GetDefaultFolder(Outlook.OlDefaultFolders.olFolderDrafts);
                    mail =serv.getMapi().GetItemFromID(entryId, sentFld.StoreID)as Outlook.MailItem;
                }
                if(mail != null)
                    mail.Delete();
                // This cleanup runs only after a log row was read. It deletes the logged item,
                // deletes its ContactEmails row with single quotes doubled, and deletes the
                // contact. If an assertion fails earlier, the contact saved at the start stays in
                // place.
                if(dr != null) {
                    entryId = dr["EntryId"].ToString();
                    Outlook.NameSpace mapi = serv.getMapi();
                    mail = (Outlook.MailItem)mapi.GetItemFromID(entryId, contFld.StoreID);
                    mail.Delete();
                    ExternalData.getInstance().execute("delete from ContactEmails where EntryID='" + entryId.Replace("'", "''") + "'");
                    if(cont != null)
                        cont.delete();
                }
            }
        }
    }
}
