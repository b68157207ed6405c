/*
 * Renders one appointment as a clickable HTML table row from a Hashtable of form values. The prop
 * text chooses which contact detail tab the row opens, and the contact id and tab go into a
 * client-side getContactDetail call. The address is only kept and returned.
 */
using System;
using System.Collections;
using System.Web;

namespace SelroLia.Events
{
   public class Appointment
   {
      string _apptStr, _id, _prop, _subject, _startDate, _endTime, _reminder, _eventId,
         _contactId, _address;

      /// <summary>
      /// Each value is read with "as", so a missing or non-string entry becomes null.
      /// </summary>
      public Appointment(Hashtable args)
      {
         _address = args["evtApptAddress"] as string;
         _prop = args["evtApptProp"] as string;
         _subject = args["evtApptSubject"] as string;
         _startDate = args["evtApptStartDate"] as string;
         _endTime = args["evtApptEndTime"] as string;
         _reminder = args["evtApptReminder"] as string;
         _id = args["evtApptId"] as string;
         _eventId = args["evtApptEventId"] as string;
         _contactId = args["RVCONTACTENTRYID"] as string;
      }

      public string getAddress()
      {
         return _address;
      }

      public string getAppointment()
      {
         string detailTab = "";
         // Cases are tried in order and the first match wins. "Follow Up" is matched
         // case-sensitively; the rest ignore case. "listings" must match the whole prop, and the
         // others only need to appear in it. For example, "Buyer Offer Review" gives
         // "offers:edit?" plus the event id. Showings use the appointment's own id instead of the
         // event id, and a prop matching no case leaves the tab empty.
         if (_prop.IndexOf("Follow Up") != -1)
         {
            detailTab = "details:info";
         }
         else if (_prop.ToLower().Equals("listings"))
         {
            // prop is other prop for this appt
            detailTab = "properties:edit?" + _eventId;
         }
         else if (_prop.ToLower().IndexOf("buyer offer") != -1)
         {
            detailTab = "offers:edit?" + _eventId;
         }
         else if (_prop.ToLower().IndexOf("lessee offer") != -1)
         {
            detailTab = "offers:edit?" + _eventId;
         }
         else if (_prop.ToLower().IndexOf("lessor offer") != -1)
         {
            detailTab = "offers:edit?" + _eventId;
         }
         else if (_prop.ToLower().IndexOf("seller offer") != -1)
         {
            detailTab = "offers:edit?" + _eventId;
         }
         else if (_prop.ToLower().IndexOf("buyer showing") != -1)
         {
            detailTab = "showings:edit?" + _id;
         }
         else if (_prop.ToLower().IndexOf("seller showing") != -1)
         {
            detailTab = "showings:edit?" + _id;
         }

         _apptStr = "<tr id=\"evtAppt_" + _id + "\" onclick=\"vbscript:getContactDetail '"+
                  _contactId +"','"+ detailTab + "'\"\r\n" +
                  "      onmouseover=\"javascript:setCursor(this,'hand');this.style.backgroundColor='#cccccc';\" \r\n" +
                  "      onmouseout=\"javascript:this.style.backgroundColor='#e1e1e1';\">\r\n" +
                  "      <td><img src=calendar_icon.gif width=15 height=14 align=absmiddle>&nbsp;";

         // The subject is HTML-encoded, so "A&B" is shown as "A&amp;B"; the date, end time and
         // reminder are inserted as given.
         _apptStr += HttpUtility.HtmlEncode(_subject);
         _apptStr += "</td><td>";
         _apptStr += _startDate;
         _apptStr += "</td><td>";
         _apptStr += _endTime;
         _apptStr += "</td><td>";
         _apptStr += _reminder;
         _apptStr += "</td></tr>";

         return _apptStr;
      }
   }
}
