/*
 * Logs emails against contacts. addEmail copies a mail item into the contacts mail folder in
 * Outlook and inserts a row describing the copy into the ContactEmails table. getCommunications
 * builds a query over that table that matches a contact's three email addresses, and those of a
 * linked spouse contact, against the To, From, CC and BCC columns. It returns the resulting
 * dataset sorted by a chosen column. Both paths reach Outlook, the database and logging through
 * the Services and ExternalData singletons.
 */
using System;
using SelroLia.Logging;
using SelroLia.Contacts;
using Outlook = Microsoft.Office.Interop.Outlook;
using Redemption;

namespace SelroLia.CommunicationLog {
    public class ComLog {
        public void addEmail(Outlook.MailItem mi, Boolean userSentMessage) {
            // The database row records the copy's entry id, not the original's, so later lookups
            // find the logged copy.
            Outlook.MailItem movedItem = copyEmailToLogFolder(mi);

            // save the properties to the database
            saveEmailToDatabase(movedItem, userSentMessage);

        }

        /// <summary>
        /// Returns the communications associated with the contact's id. Has to do lots of
        /// mapi stuff since we're pulling data from outlook
        /// </summary>
        /// <param name="id">entry id for the contact</param>
        /// <param name="sortCol">sorting column</param>
        /// <param name="asc">true if ascending</param>
        /// <returns></returns>
        public System.Data.DataSet getCommunications(String id, String sortCol, Boolean asc) {
            // get the contact
            Contact c;
            Microsoft.Office.Interop.Outlook.NameSpace mapi = Services.getInstance().getMapi();
            // The literal id "new" stands for a contact not yet saved to Outlook. That contact is
            // taken from shared Services data under the key newContact instead of being looked up
            // by entry id.
            if (id.Equals("new")) {
                c = (Contact)Services.getInstance().getData("newContact");
            }
            else {
                Outlook.ContactItem ci = (Outlook.ContactItem)mapi.GetItemFromID(id,
                    Services.getInstance().getContactsFolderStoreId());
                c = new Contact(ci);
            }

            // get the emails
            ExternalData ed = ExternalData.getInstance();
            String sql = "SELECT [EntryId],[Subject],[To],[From],[ItemDate],[UserSent],[Attachments] FROM contactemails WHERE ";
            // primary
            String email1 = c.getProperty("RVCONTACTEMAIL1");
            String email2 = c.getProperty("RVCONTACTEMAIL2");
            String email3 = c.getProperty("RVCONTACTEMAIL3");
            // spouse
            String spouseEmail1;
            String spouseEmail2;
            String spouseEmail3;
            // A non-empty spouse property is used as the id of a second Contact, whose three
            // addresses are added to the search. Otherwise the spouse addresses stay null and are
            // skipped.
            String sid = c.getProperty("RVContactSpouse");
            if (sid != null && sid.Length > 0) {
                Contact s = new Contact(sid);
                spouseEmail1 = s.getProperty("RVCONTACTEMAIL1");
                spouseEmail2 = s.getProperty("RVCONTACTEMAIL2");
                spouseEmail3 = s.getProperty("RVCONTACTEMAIL3");
            } else {
                spouseEmail1 = null;
                spouseEmail2 = null;
                spouseEmail3 = null;
            }

            // With no primary addresses the method returns null instead of a dataset, even if the
            // spouse has addresses.
            if (email1.Length == 0 && email2.Length == 0 && email3.Length == 0) {
                return null;
            }
            // Each non-empty address adds four LIKE clauses with wildcards on both sides, so an
            // address found anywhere inside a recipient list matches. Every group ends with OR,
            // ready for the next one.
            if (email1 != null && email1.Length > 0) {
                String safeEmail = ed.getSafeSqlString(email1);
                sql += "[To] LIKE '%" + safeEmail + "%' OR [FROM] LIKE '%" + safeEmail + "%' OR [CC] LIKE '%" + safeEmail +
                    "%' OR [BCC] LIKE '%" + safeEmail + "%' OR ";
            }
            if (email2 != null && email2.Length > 0) {
                String safeEmail = ed.getSafeSqlString(email2);
                sql += "[To] LIKE '%" + safeEmail + "%' OR [FROM] LIKE '%" + safeEmail + "%' OR [CC] LIKE '%" + safeEmail +
                    "%' OR [BCC] LIKE '%" + safeEmail + "%' OR ";
            }
            if (email3 != null && email3.Length > 0) {
                String safeEmail = ed.getSafeSqlString(email3);
                sql += "[To] LIKE '%" + safeEmail + "%' OR [FROM] LIKE '%" + safeEmail + "%' OR [CC] LIKE '%" + safeEmail +
                    "%' OR [BCC] LIKE '%" + safeEmail + "%' OR ";
            }

            if (spouseEmail1 != null && spouseEmail1.Length > 0) {
                String safeEmail = ed.getSafeSqlString(spouseEmail1);
                sql += "[To] LIKE '%" + safeEmail + "%' OR [FROM] LIKE '%" + safeEmail + "%' OR [CC] LIKE '%" + safeEmail +
                    "%' OR [BCC] LIKE '%" + safeEmail + "%' OR ";
            }
            if (spouseEmail2 != null && spouseEmail2.Length > 0) {
                String safeEmail = ed.getSafeSqlString(spouseEmail2);
                sql += "[To] LIKE '%" + safeEmail + "%' OR [FROM] LIKE '%" + safeEmail + "%' OR [CC] LIKE '%" + safeEmail +
                    "%' OR [BCC] LIKE '%" + safeEmail + "%' OR ";
            }
            // The last spouse address closes the WHERE clause without OR. When it is absent, the
            // else branch trims the three characters "OR " left by the previous group. For
            // example, with only email1 set the clause ends "...[BCC] LIKE '%a@b%' OR ", and the
            // cut leaves "...[BCC] LIKE '%a@b%' " before ORDER BY.
            if (spouseEmail3 != null && spouseEmail3.Length > 0) {
                String safeEmail = ed.getSafeSqlString(spouseEmail3);
                sql += "[To] LIKE '%" + safeEmail + "%' OR [FROM] LIKE '%" + safeEmail + "%' OR [CC] LIKE '%" + safeEmail +
                    "%' OR [BCC] LIKE '%" + safeEmail + "%' ";
            } else {
                //chop off the trailing 'or'
                sql = sql.Substring(0, sql.Length - 3);
            }

            sql += "ORDER BY ";
            // The sort key is mapped to a fixed column name, so caller text never enters the ORDER
            // BY, and unknown keys fall back to ItemDate.
            switch (sortCol) {
                case "subject":
                    sql += "Subject ";
                    break;
                case "date":
                    sql += "ItemDate ";
                    break;
                case "sendReceive":
                    sql += "UserSent ";
                    break;
                case "attachments":
                    sql += "Attachments ";
                    break;
                default:
                    sql += "ItemDate ";
                    break;
            }
            // Ascending is the default SQL order, so only the descending case adds a keyword.
            if (!asc) {
                sql += "DESC";
            }

            return ed.query(sql);
        }

        /// <summary>
        /// Moves the email given to the log folder
        /// </summary>
        /// <param name="mi">MailItem to move</param>
        /// <returns>The new MailItem object in the log folder</returns>
        private Outlook.MailItem copyEmailToLogFolder(Outlook.MailItem mi) {
            // The item is copied first so the original stays in its folder. Move returns the moved
            // item, which replaces the reference to the copy.
            Outlook.MailItem movedCopy = (Outlook.MailItem)mi.Copy();
            // move it
            movedCopy = (Outlook.MailItem)movedCopy.Move(Services.getInstance().getContactsMailFolder());

            // save it so its mapi entry id doesnt change because of the move
            movedCopy.Save();

            return movedCopy;
        }

        private void saveEmailToDatabase(Outlook.MailItem mi, Boolean userSentMessage) {
            ExternalData ed = ExternalData.getInstance();
            // Recipients, sender and attachments are read through the Redemption wrapper around
            // the same mail item. Entry id, time, subject, importance and flag come from the
            // Outlook item directly.
            SafeMailItem safeMailItem = new SafeMailItemClass();
            safeMailItem.Item = mi;

            // sql to insert into database
            String sql = "insert into ContactEmails ([EntryId],[ItemDate],[Subject],[To],[CC],[BCC],[UserSent],[From],[Attachments],[Importance],[Flag]) VALUES('" +
                mi.EntryID + "','";
            // Values are appended as quoted literals in column order, so each fragment ends with
            // the closing quote, the comma and the opening quote of the next value. ReceivedTime
            // is written in its default string form.
            sql += mi.ReceivedTime + "','";
            String str = mi.Subject;
            if (str != null) {
                str = ed.getSafeSqlString(str);
            }
            sql += str + "','";

            //loop through recipients to get 'to's' 'cc's' and 'bcc's'
            String to, cc, bcc;
            // Each address is followed by a semicolon, so three To recipients give "a;b;c;" with a
            // trailing separator. Recipients of any other type are left out.
            to = "";
            cc = "";
            bcc = "";

            Services s = Services.getInstance();
            foreach (SafeRecipient r in safeMailItem.Recipients) {
                switch (r.Type) {
                    case (int)Outlook.OlMailRecipientType.olTo:
                        to += s.getSMTPAddress(r.AddressEntry) + ";";
                        break;
                    case (int)Outlook.OlMailRecipientType.olCC:
                        cc += s.getSMTPAddress(r.AddressEntry) + ";";
                        break;
                    case (int)Outlook.OlMailRecipientType.olBCC:
                        bcc += s.getSMTPAddress(r.AddressEntry) + ";";
                        break;
                }
            }

            //sanitize these to avoid SQL injection
            to = ed.getSafeSqlString(to);
            cc = ed.getSafeSqlString(cc);
            bcc = ed.getSafeSqlString(bcc);

            sql += to + "','";
            sql += cc + "','";
            sql += bcc + "','";

            //userSentMessage
            sql += (userSentMessage ? 1 : 0) + "','";

            //from
            String from = s.getSMTPAddress(safeMailItem.Sender);
            // A null sender address is concatenated as empty text, which leaves '' in the From
            // column.
            if (from != null) {
                from = ed.getSafeSqlString(from);
            }
            sql += from + "','";

            //attachments
            sql += (safeMailItem.Attachments.Count > 0 ? 1 : 0) + "','";

            //importance & flag
            sql += mi.Importance + "','";
            // Importance and FlagStatus are Outlook enums, and string concatenation writes them by
            // their names.
            sql += mi.FlagStatus + "')";

            // exec insert query
            ed.execute(sql);

            //log
            s.log(LogConstants.LogCategories.General, LogConstants.LogPriorities.Low, 
                "Saved email to the database successfully");

        }
    }
}
