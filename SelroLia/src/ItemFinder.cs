/*
 * Searches an Outlook folder on a background thread for mail whose sender or a recipient matches
 * one of three addresses, then logs matches not already in the contacts mail folder. findEmails
 * starts the worker and calls begin on a WorkUnit, which gets progress and a final done call;
 * cancel aborts the worker. The search pass reports 0 to 75 percent and the adding pass 75 to 100.
 * Each match is flagged outgoing or incoming by checking addresses against the user's own, and the
 * number added is shown at the end.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Threading;
using Microsoft.Office.Interop.Outlook;
using Redemption;
using SelroLia.Forms;
using SelroLia.Contacts;
using SelroLia.CommunicationLog;
using SelroLia.Exceptions;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace SelroLia
{
	/// <summary>
	/// The purpose of this class is to find a particular email.
	/// </summary>
	public class ItemFinder : ICancelable
	{
		/// <summary>
		/// Share of the progress range for each pass: searching fills 75 percent, adding the found
		/// items the last 25.
		/// </summary>
		private const float _FIND_SCALE = .75f;
		private const float _ADD_SCALE = .25f;

		private WorkUnit _work;
		private Outlook.MAPIFolder _folder;
		private string _email1;
		private string _email2;
		private string _email3;
		private Thread _worker;

		public ItemFinder() 
		{
			_work = new WorkUnit(this);
		}		

		public void cancel() 
		{			
			_worker.Abort();
		}		

		public ArrayList findEmails(Outlook.MAPIFolder f, string email1, string email2, string email3)
		{
			_folder = f;
			// Lowercased here because matchEmail compares a lowercased address against these
			// values with a case-sensitive Equals.
			_email1 = email1.ToLower();
			_email2 = email2.ToLower();
			_email3 = email3.ToLower();
				
			_worker = new Thread(new ThreadStart(doWork));
			_worker.Start();								
			_work.begin();			
			return null;
		}
		private void doWork() 
		{
			int count = 0;
			try 
			{
				Hashtable h = findMatchingEmails(_folder, _email1, _email2, _email3);
				if (h.Count > 0) 
				{
					count = addItems(h);
				}
			} 
			catch (ThreadAbortException) 
			{
				//do nothing special.  exit.
			}	 
			catch(BaseException e) 
			{
				e.displayError();
			}
			catch(Exception e) 
			{
				BaseException ex = new BaseException(e);
				ex.displayError();
			} 						
			finally 
			{
				// done runs in finally so the WorkUnit is told the work ended even after an error
				// or an abort.
				_work.done();
			}			

			// count stays 0 when nothing matched or an exception was caught before addItems
			// returned.
			MessageBox.Show(count + " email(s) were found and added to the EmailLog", count + " items(s) found");
		}

		private Hashtable findMatchingEmails(Outlook.MAPIFolder f, string email1, string email2, string email3) 
		{
			Outlook.Items all = f.Items;			
			Outlook.MailItem item;
			SafeMailItem safeMail = new SafeMailItem();
			Hashtable ht = new Hashtable();
			bool found = false;
			Services s = Services.getInstance();
			string email;
			string recipientEmail;
			SafeRecipient sr;
			SafeRecipients srs;
			ArrayList userEmails = getUserEmails();
			short gcFactor = (short)Options.getInstance().getOption("gcRunFactor");

			if ((email1 == null) && (email2 == null) && (email3 == null)) 
			{
				return ht;
			}	

			// The loop takes exactly Count steps with GetFirst/GetNext; items that are not a
			// MailItem come back null from the as cast and are skipped, but still use up a step.
			int total = all.Count;
			int count;
			item = all.GetFirst() as Outlook.MailItem;
			for (count = 1; count <= total; count ++) 
			{				
				if (item != null) 
				{
					safeMail.Item = item;					

					//garbage collection hack				
					s.gcHack();
			
					email = s.getSMTPAddress(safeMail.Sender);
					if (email != null) email = email.ToLower();
					if (matchEmail(email, email1) || matchEmail(email, email2) || matchEmail(email, email3)) 
					{									
						// A matching sender that is one of the user's own addresses means the user
						// sent the mail, so it is stored as true (outgoing); otherwise false
						// (incoming).
						if (userEmails.Contains(email)) 
						{
							ht[item] = true;//outgoing							
						} 
						else 
						{
							ht[item] = false;//incoming				
						}
						found = true;
					} 
					else 
					{
						// Recipients are only checked when the sender did not match; the first
						// matching recipient decides the flag and ends the inner loop.
						srs = safeMail.Recipients;
						if (null != srs) 
						{
							for (int i = 0; i < srs.Count; i++) 
							{
								sr = (SafeRecipient)srs[i];
								if (sr != null) 
								{
									recipientEmail = s.getSMTPAddress(sr.AddressEntry);
									if (recipientEmail != null) recipientEmail = recipientEmail.ToLower();

									if (matchEmail(recipientEmail, email1) || matchEmail(recipientEmail, email2) || matchEmail(recipientEmail, email3)) 
									{
										// Matched recipient is the user: incoming; else sender is
										// the user: outgoing; any other case defaults to incoming.
										if (userEmails.Contains(recipientEmail)) 
										{
											ht[item] = false;//incoming
										}	 
										else if (userEmails.Contains(email)) 
										{
											ht[item] = true;//outgoing
										}
										else 
										{
											ht[item] = false;//incoming					
										}

										found = true;
										break;
									}
								}
							}
						}
					}

					// Example: item 40 of 80 gives 40/80 * 100 * 0.75 = 37.5, reported as 37.
					_work.updateCompleted((int)(((float)count / (float)total) * 100 * _FIND_SCALE));

					// Only unmatched items are released; matched ones stay alive as hashtable keys
					// for addItems.
					if (!found) 
					{
						//try to clear memory
						ComObjects.release(item);
					}

					found = false;
				}

				item = all.GetNext() as Outlook.MailItem;
			}

			return ht;
		}
		
		/// <summary>
		/// For each found mail, searches the contacts mail folder for an item with the same subject
		/// (case-insensitive content match) and the same received time in UTC; only when none
		/// exists is the mail added to the ComLog with its outgoing flag, so repeated searches do
		/// not log the same mail twice. Returns how many were added.
		/// </summary>
		private int addItems(Hashtable h) 
		{
			int count = 0;
			Outlook.MAPIFolder log = Services.getInstance().getContactsMailFolder();
			Outlook.Items logItems = log.Items;
			string sub;
			Outlook.MailItem mi;
			ComLog cl = new ComLog();
			MAPITable mt = new MAPITable();
			mt.Item = logItems;
			// Only the subject column is requested; the table is used to test whether a match
			// exists, not to read rows.
			mt.Columns = new int[1] { OutlookConstants.getColId("RVMailSubject") };
			TableFilter tf = mt.Filter;
			RestrictionAnd and;
			RestrictionContent content;
			RestrictionProperty prop;

			IDictionaryEnumerator ie = h.GetEnumerator();
			int ctr = 0;
			while (ie.MoveNext()) 
			{
				mi = (Outlook.MailItem)ie.Key;				
				sub = mi.Subject;

				//a double quote is an escape character, so:
				if (null != sub) 
				{
					sub = sub.Replace("\"", "\"\"");
				}

				// Cleared before each item so the previous item's conditions do not carry over
				// into this search.
				tf.Clear();
				
				and = (RestrictionAnd)tf.SetKind(RestrictionKind.RES_AND);
								
				content = (RestrictionContent)and.Add(RestrictionKind.RES_CONTENT);					
				content.ulFuzzyLevel = ContentFuzzyLevel.FL_IGNORECASE;					
				content.ulPropTag = OutlookConstants.getColId("RVMailSubject");
				content.lpProp = mi.Subject;
				
				prop = (RestrictionProperty)and.Add(RestrictionKind.RES_PROPERTY);					
				prop.relop = PropsRelop.RELOP_EQ;
				prop.ulPropTag = OutlookConstants.getColId("RVMailReceivedTime");
				// Converted to UTC before the equality test on the received time property.
				prop.lpProp = mi.ReceivedTime.ToUniversalTime();					

				if (!tf.FindFirst(true))
				{					
					cl.addEmail(mi, (bool)ie.Value);
					count ++;										
				} 

				// Example with 4 found items: after the first, (1/4) * 100 * 0.25 + 75 = 81.25,
				// reported as 81; after the last it reaches 100.
				_work.updateCompleted((int)(((float)(ctr + 1)/ (float)h.Count) * 100 * _ADD_SCALE + (_FIND_SCALE*100)));

				ctr ++;
			}

			ComObjects.release(logItems);
			ComObjects.release(log);

			return count;
		}

		/// <summary>
		/// True only when e1 is non-null and non-empty and its lowercase form equals e2; a null e2
		/// never matches, so e2 must already be lowercase.
		/// </summary>
		private bool matchEmail(string e1, string e2) 
		{
			if ((e1!= null) && e1.ToLower().Equals(e2) && e1.Length > 0) 
			{			
				return true;
			} 

			return false;
		}		

		/// <summary>
		/// Collects the current Outlook user's address plus up to three addresses of the registered
		/// user contact, each lowercased; null or empty values are skipped.
		/// </summary>
		private ArrayList getUserEmails() 
		{
			ArrayList userEmails = new ArrayList();
			Contact us;
			SafeCurrentUser scu = new SafeCurrentUser();
			string email;
			
			us = Services.getInstance().getRegisteredUser();
			
			email = scu.Address;	//redemption call.				
			if ((email != null) && (email.Length > 0)) 
			{
				userEmails.Add(email.ToLower());
			}
			
			if (null != us) 
			{
				email = us.getProperty("RVCONTACTEMAIL1");
				if ((email != null) && (email.Length > 0)) 
				{
					userEmails.Add(email.ToLower());
				}
				email = us.getProperty("RVCONTACTEMAIL2");
				if ((email != null) && (email.Length > 0)) 
				{
					userEmails.Add(email.ToLower());
				}
				email = us.getProperty("RVCONTACTEMAIL3");
				if ((email != null) && (email.Length > 0)) 
				{
					userEmails.Add(email.ToLower());
				}
			}

			return userEmails;
		}
	}
}
