/*
 * Renders one task as a clickable HTML table row from a Hashtable of form values, with a
 * prop-based detail tab, the encoded subject, and the due date, reminder and done values.
 */
using System;
using System.Collections;
using System.Web;

using SelroLia.Util;

namespace SelroLia.Events
{
   public class Task
   {
      string _taskStr, _id, _prop, _subject, _dueDate, _reminder, _done, _eventId,
         _contactId, _address;

      public Task(Hashtable args)
      {
         _address = args["evtTaskAddress"] as string;
         _prop = args["evtTaskProp"] as string;
         _subject = args["evtTaskSubject"] as string;
         _dueDate = args["evtTaskDueDate"] as string;
         _reminder = args["evtTaskReminder"] as string;
         _done = args["evtTaskDone"] as string;
         _id = args["evtTaskId"] as string;
         _eventId = args["evtTaskEventId"] as string;
         _contactId = args["RVCONTACTENTRYID"] as string;
      }

      public string getAddress()
      {
         return _address;
      }

      public string getTask()
      {
         string detailTab = "";
         // The keyword tests are broader than the appointment ones: any prop containing buyer,
         // seller, lessee or lessor opens the offers tab with the event id, so "Seller Showing"
         // gives "offers:edit?" plus the event id. There is no follow-up or showing case, and an
         // unmatched prop leaves the tab empty.
         if (_prop.ToLower().Equals("listings"))
         {
            // prop is other prop for this appt
            detailTab = "properties:edit?" + _eventId;
         }
         else if (_prop.ToLower().IndexOf("buyer") != -1)
         {
            detailTab = "offers:edit?" + _eventId;
         }
         else if (_prop.ToLower().IndexOf("seller") != -1)
         {
            detailTab = "offers:edit?" + _eventId;
         }
         else if (_prop.ToLower().IndexOf("lessee") != -1)
         {
            detailTab = "offers:edit?" + _eventId;
         }
         else if (_prop.ToLower().IndexOf("lessor") != -1)
         {
            detailTab = "offers:edit?" + _eventId;
         }

         // The row id uses the same "evtAppt_" prefix as appointment rows.
         _taskStr = "<tr id=\"evtAppt_" + _id + "\" onclick=\"vbscript:getContactDetail '" + 
                  _contactId +"','" + detailTab + "'\"\r\n" +
                  "      onmouseover=\"javascript:setCursor(this,'hand');this.style.backgroundColor='#cccccc';\"\r\n" +
                  "      onmouseout=\"javascript:this.style.backgroundColor='#e1e1e1';\">\r\n" +
                  "      <td><img src=task_icon.gif width=14 height=15 align=absmiddle>&nbsp;";

         // Only the subject is HTML-encoded; the due date, reminder and done text are inserted as
         // given.
         _taskStr += HttpUtility.HtmlEncode(_subject);
         _taskStr += "</td><td>";
         _taskStr += _dueDate;
         _taskStr += "</td><td>";
         _taskStr += _reminder;
         _taskStr += "</td><td>";
         _taskStr += _done;
         _taskStr += "</td></tr>";

         return _taskStr;
      }
   }
}
