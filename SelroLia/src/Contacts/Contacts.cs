/*
 * Keeps the ContactEmails database table in step with the mail items in the contacts mail folder,
 * and copies a contact user property into each contact's categories. saveContact builds one INSERT
 * statement for a MailItem. It reads recipients, sender and attachments through a Redemption
 * SafeMailItem wrapper and turns each address entry into an SMTP address with
 * Services.getSMTPAddress. dbCleanUp compares the stored EntryIds with the folder's items, calls
 * saveContact for items it has not stored yet, and deletes rows whose items are gone.
 * setContactsCategory walks the contacts folder on its own.
 */
using System;
using System.Diagnostics;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Outlook = Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Interop.Outlook;
using SelroLia;
using SelroLia.Logging;
using SelroLia.Exceptions;
using Redemption;

namespace SelroLia.Contacts
{
	public class Contacts
	{
		public Contacts()
		{

		}

		internal void saveContact(MailItem mItem)
		{
			ExternalData ed = ExternalData.getInstance();
			// The wrapper gives access to the Recipients, Sender and Attachments used below; the
			// plain MailItem is still used for EntryID, dates, subject, importance and flag.
			SafeMailItem rm = new SafeMailItemClass();
			rm.Item = mItem;

			Services me = Services.getInstance();

			string sql = "insert into ContactEmails ([EntryId],[ItemDate],[Subject],[To],[CC],[BCC],[UserSent],[From],[Attachments],[Importance],[Flag]) VALUES('";
			sql += mItem.EntryID + "','";
			sql += mItem.ReceivedTime + "','";
			string cleanSbj = mItem.Subject;

			if (cleanSbj != null)
			{
				cleanSbj = ed.getSafeSqlString(cleanSbj);
			}

			sql += cleanSbj + "','";

			string toStr = "";
			string ccStr = "";
			string bccStr = "";

			// to, cc, bcc
			foreach (SafeRecipient recipient in rm.Recipients)
			{

				// Recipients other than To, CC or BCC are skipped. Each address gets a trailing
				// ';', so two To recipients give "a@x;b@y;".
				switch ((Outlook.OlMailRecipientType)recipient.Type)
				{
					case Outlook.OlMailRecipientType.olTo:
						toStr += me.getSMTPAddress(recipient.AddressEntry) + ";";
						break;
					case Outlook.OlMailRecipientType.olCC:
						ccStr += me.getSMTPAddress(recipient.AddressEntry) + ";";
						break;
					case Outlook.OlMailRecipientType.olBCC:
						bccStr += me.getSMTPAddress(recipient.AddressEntry) + ";";
						break;
				}
			}

			// Each joined list goes through getSafeSqlString as one string, after all recipients
			// are added.
			toStr = ed.getSafeSqlString(toStr);
			ccStr = ed.getSafeSqlString(ccStr);
			bccStr = ed.getSafeSqlString(bccStr);

			sql += toStr + "','";
			sql += ccStr + "','";
			sql += bccStr + "','";

			UserProperties usrProp = mItem.UserProperties;
			// When the item has no SentItem user property, 0 is stored; otherwise its Value is
			// cast to bool and stored as 1 or 0.
			UserProperty usrPrp = usrProp.Find("SentItem", Missing.Value);
			if (usrPrp != null)
			{
				sql += ((bool)usrPrp.Value ? 1 : 0) + "','";
			}
			else
			{
				sql += "0','";
			}
			// If fromStr is null, concatenation adds nothing, so the From column gets an empty
			// quoted value.
			string fromStr = me.getSMTPAddress(rm.Sender);
			if (fromStr != null)
			{
				fromStr = ed.getSafeSqlString(fromStr);
			}
			sql += fromStr + "','";

			sql += (rm.Attachments.Count > 0 ? 1 : 0) + "','";
			// Importance and FlagStatus are .NET enums, so string concatenation writes their names
			// rather than their numbers.
			sql += mItem.Importance + "','";
			sql += mItem.FlagStatus + "')";

			ed.execute(sql);
		}

		/// <summary>
		/// Returns inserted plus deleted rows. Example: the table holds A and B and the folder
		/// holds B and C; C is inserted, A is deleted, and the result is 2.
		/// </summary>
		public int dbCleanUp()
		{
			ExternalData ed = ExternalData.getInstance();
			DataSet ds;
			Outlook.MAPIFolder contFold = Services.getInstance().getContactsMailFolder();
			int rowRet = 0;
			System.Collections.ArrayList localIds = new System.Collections.ArrayList();

			ds = ed.query("select [EntryId] from ContactEmails");
			if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
			{
				foreach (DataRow dr in ds.Tables[0].Rows)
				{
					localIds.Add(dr["EntryId"].ToString());
				}
			}

			Outlook.Items Items = contFold.Items;
			object item = Items.GetFirst();
			MailItem targetItem;
			Log l = Log.getInstance();
			Services me = Services.getInstance();
			while (item != null)
			{
				// Items that are not MailItems are neither saved nor counted, but they are still
				// released below.
				targetItem = item as MailItem;
				me.gcHack();
				if (targetItem != null)
				{
					// Each matched id is removed, so after the loop localIds holds only ids that
					// have no item left in the folder.
					if (localIds.Contains(targetItem.EntryID))
					{
						localIds.Remove(targetItem.EntryID);
					}
					else
					{
						l.log(LogConstants.LogCategories.General, LogConstants.LogPriorities.Debug, "Adding entryId: " + targetItem.EntryID);
						saveContact(targetItem);
						rowRet++;
					}
				}

				ComObjects.release(item);
				if (targetItem != null)
					ComObjects.release(targetItem);
				item = Items.GetNext();
			}
			ComObjects.release(contFold);
			ComObjects.release(Items);

			// These leftover ids belong to items no longer in the folder, so their rows are
			// deleted and counted.
			foreach (string leftEntryId in localIds)
			{
				ed.execute("delete from ContactEmails where [EntryId] = '" + ed.getSafeSqlString(leftEntryId) + "'");
				l.log(LogConstants.LogCategories.General, LogConstants.LogPriorities.Debug, "Removing entryId: " + leftEntryId);
				rowRet++;
			}

			l.log(LogConstants.LogCategories.General, LogConstants.LogPriorities.Debug, "Saved contact email cleanup effect " + rowRet + " rows");

			return rowRet;
		}

		/// <summary>
		/// For every ContactItem whose RVCONTACTTYPE user property has a value, this replaces
		/// Categories with that value and saves the contact. Non-contact items are skipped.
		/// </summary>
		public void setContactsCategory()
		{
			Services me = Services.getInstance();
			Outlook.MAPIFolder contactsFolder = me.getContactsFolder();
			Outlook.Items items = contactsFolder.Items;
			object obj = items.GetFirst();
			while (obj != null)
			{
				ContactItem citem = obj as ContactItem;
				UserProperty typeProp = citem == null ? null : citem.UserProperties.Find("RVCONTACTTYPE", true);
				if (typeProp != null && typeProp.Value != null)
				{
					citem.Categories = typeProp.Value.ToString();
					citem.Save();
				}
				obj = items.GetNext();
			}
		}
	}
}
