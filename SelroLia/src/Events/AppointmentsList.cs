using System;
using System.Collections;

using Redemption;
using Microsoft.Office.Interop.Outlook;

using SelroLia.Logging;

namespace SelroLia.Events
{
   /// <summary>
   /// Loads the calendar appointments tied to one contact and wraps each as an Appointment.
   /// </summary>
   public class AppointmentsList
   {
      #region Properties

      ArrayList _appointments;
      string _contactId, _buyerType, CdoPropSetID4 = "{00062008-0000-0000-C000-000000000046}",
         APPOINTMENT_PROP_GUID = "{00062002-0000-0000-C000-000000000046}", 
         CUSTOM_PROP_GUID2 = "{00020329-0000-0000-C000-000000000046}";
      Log _log;

      #endregion Properties

      #region Constructors

		/// <summary>
		/// id is the contact entry id that is compared with the RVEvent*Id properties. subId picks
		/// which of those properties must match (see getAppointments).
		/// </summary>
		public AppointmentsList(string id, string subId)
		{
         _appointments = new ArrayList();
         _contactId = id;
         _buyerType = subId;
         _log = Log.getInstance();
		}

      #endregion Constructors

      /// <summary>
      /// Each call appends to the same _appointments list. This method never throws: an error is
      /// logged and the rows added so far are returned.
      /// </summary>
      public ArrayList getAppointments()
      {
         try
         {
            MAPIFolder calendarFolder = Services.getInstance().getCalendarFolder();

            Items unrestrictedItems = calendarFolder.Items;

            _log.log(LogConstants.LogCategories.General, 
                     LogConstants.LogPriorities.Low, "Contact Type: " + _buyerType);
            _log.log(LogConstants.LogCategories.General, 
                     LogConstants.LogPriorities.Low, "Number of unrestricted items: " + unrestrictedItems.Count);

            string filter = "";
            // The contact type chooses the property that must hold the contact id. Any other type,
            // null included, selects items whose three id properties all differ from the contact.
            switch (_buyerType)
            {
               case "Buyer":
               case "Lessee":
                  filter = " [RVEventBuyerId] = '" + _contactId + "'";
                  break;

               case "Seller":
               case "Lessor":
                  filter = " [RVEventSellerId] = '" + _contactId + "'";
                  break;

               case "Buyer and Seller":
                  filter = " [RVEventBuyerId] = '" + _contactId + "' OR [RVEventSellerId] = '"
                     + _contactId + "'";
                  break;
					
               case "Agent":
               case "Broker":
                  filter = " [RVEventAgentId] = '" + _contactId +"'";
                  break;
					
               default:
                  filter =  " [RVEventBuyerId] <> '" + _contactId
                     + "' AND [RVEventSellerId] <> '" + _contactId 
                     + "' AND [RVEventAgentId] <> '" + _contactId +"'";
                  break;
            }

            _log.log(LogConstants.LogCategories.General, 
                     LogConstants.LogPriorities.Low, "Restriction string for appointments in the events area: " + filter);

            // Restrict returns a new filtered collection and leaves calendarFolder.Items
            // unfiltered.
            Items items = unrestrictedItems.Restrict(filter);

            _log.log(LogConstants.LogCategories.General, 
                     LogConstants.LogPriorities.Low, "Number of items after restrict: " + items.Count);

            if (items.Count > 0)
            {
               // The first item is loaded only so GetIDsFromNames can resolve named-property tags
               // for the store. The same tags then serve every row.
               Redemption.SafeAppointmentItem sai = new Redemption.SafeAppointmentItemClass();

               sai.Item = items.GetFirst();

               Redemption.MAPIUtils mu = new Redemption.MAPIUtilsClass();

               Redemption.MAPITable mt = new Redemption.MAPITableClass();

               mt.Item = items;

               // The column order fixes the GetValue indexes below: 0 entry id, 1 subject, 2
               // start, 3 end, 4 reminder time, 5 group, 6 event id, 7 reminder-set flag.
               // Reordering this array means changing those indexes. The type is OR-ed in to make
               // a full tag.
               int[] atts = new int[8]{
                                      268370178,	//EntryID
                                      0x0037001E, //Subject
                                      sai.GetIDsFromNames(APPOINTMENT_PROP_GUID, 33293)
                                            | (int)Redemption.MAPITYPE.PT_SYSTIME,	//StartDate
                                      sai.GetIDsFromNames(APPOINTMENT_PROP_GUID, 33294)
                                              | (int)Redemption.MAPITYPE.PT_SYSTIME,	//EndDate
                                      sai.GetIDsFromNames(CdoPropSetID4, 34144)
                                              | (int)Redemption.MAPITYPE.PT_SYSTIME,	//ReminderTime
                                      sai.GetIDsFromNames(CUSTOM_PROP_GUID2, "RVEventGroup")
                                            | (int)Redemption.MAPITYPE.PT_STRING8,	//Other property
                                      sai.GetIDsFromNames(CUSTOM_PROP_GUID2, "RVEventItemId")
                                            | (int)Redemption.MAPITYPE.PT_STRING8,	//EventId
                                      sai.GetIDsFromNames(CdoPropSetID4, 34051)
                                            | (int)Redemption.MAPITYPE.PT_BOOLEAN	//Reminder set
                                      };

               mt.Columns = atts;

               // Rows are sorted descending by event id, then group, then end time.
               int[] sortCols = new int[3]{
                                   sai.GetIDsFromNames(CUSTOM_PROP_GUID2, "RVEventItemId")
                                     | (int)Redemption.MAPITYPE.PT_STRING8,
                                   sai.GetIDsFromNames(CUSTOM_PROP_GUID2, "RVEventGroup")
                                      | (int)Redemption.MAPITYPE.PT_STRING8,
                                   sai.GetIDsFromNames(APPOINTMENT_PROP_GUID, 33294) 
                                      | (int)Redemption.MAPITYPE.PT_SYSTIME
                                };

               bool[] colOrder = new bool[3]{false, false, false};

               mt.Sort(sortCols, colOrder);

               mt.GoToFirst();

               // Each GetRow call returns the current row and advances the cursor, so the loop
               // reads RowCount rows starting from the first.
               for (int i = 0; i < mt.RowCount; i++)
               {
                  System.Array ar = (System.Array) mt.GetRow();

                  System.Collections.Hashtable attributes = 
                           new System.Collections.Hashtable();

                  // Only an empty row is skipped. Any other bad value throws, which ends the whole
                  // load through the catch.
                  if (ar.Length >= 1)
                  {
                     attributes.Add("evtApptId", mu.HrArrayToString(ar.GetValue(0)));  
                     string apptSubject = ar.GetValue(1).ToString();
                     string address = getAddress(apptSubject);
                     attributes.Add("evtApptAddress", address);
                     attributes.Add("evtApptProp", ar.GetValue(5).ToString());
                     attributes.Add("evtApptSubject", apptSubject);

                     // The table holds GMT times, and they are converted to local time before
                     // formatting.
                     DateTime startDate = mu.HrGMTToLocal((DateTime) ar.GetValue(2));
                     DateTime endDate = mu.HrGMTToLocal((DateTime) ar.GetValue(3));

                     attributes.Add("evtApptStartDate", startDate.ToShortDateString() + " " + startDate.ToShortTimeString());
                     // The end shows a time alone when it falls on the start's day. Otherwise it
                     // shows date and time. For example, a start on 3/1 and an end at 10:00 on 3/2
                     // gives "3/2/… 10:00 AM".
                     attributes.Add("evtApptEndTime", startDate.Date.Equals(endDate.Date) 
                                            ? endDate.ToShortTimeString()
                                            : (endDate.ToShortDateString() + " " + endDate.ToShortTimeString()));

                     DateTime reminderTime = mu.HrGMTToLocal((DateTime) ar.GetValue(4));

                     // The reminder time is always read, but it is shown only when the flag is
                     // set. Its date appears only when it differs from the start date.
                     if ((bool) ar.GetValue(7))
                     {
                        attributes.Add("evtApptReminder", reminderTime.Date.Equals(startDate.Date) 
                                       ? reminderTime.ToShortTimeString()
                                       : (reminderTime.ToShortDateString() + " " + reminderTime.ToShortTimeString()));
                     }
                     else
                     {
                        attributes.Add("evtApptReminder", "No");
                     }

                     attributes.Add("evtApptEventId", ar.GetValue(6).ToString());
                     // Every row carries the requesting contact's id, which the row's click
                     // handler passes on.
                     attributes.Add("RVCONTACTENTRYID", _contactId);

                     _appointments.Add(new Appointment(attributes));
                  }
               }
            }
         }
         catch (Exception e)
         {
            _log.log(LogConstants.LogCategories.General, 
                     LogConstants.LogPriorities.Low, "Error building events page: " + e);
         }

         return _appointments;
      }

      /// <summary>
      /// Returns the text after the first " for ", or else after the first " at ". " for " wins
      /// even when " at " comes earlier. A null subject throws.
      /// </summary>
      private string getAddress(string subject)
      {
         // this is a bit kludgey but it should work in most cases.
         // subject usually looks like "Task type for Address", so at first
         // we look for the first occurance of the word 'for'. If that doesn't 
         // exist we look for the first occurance of the word 'at'.
         string address;

         int offSet = subject.IndexOf(" for ");

         if (offSet == -1)		// no ' for '
         {
            offSet = subject.IndexOf(" at ");

            if (offSet != -1)
               offSet += 4;		// go past ' at '
         }
         else
         {
            offSet += 5;   // go past ' for'
         }

         if (offSet != -1)
         {
            // after for or at will be the address.
            address = subject.Substring(offSet);
         }
         else
         {
            address = "Address Unknown";
         }

         return address;
      }
   }
}
