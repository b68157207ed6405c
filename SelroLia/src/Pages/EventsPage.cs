using System;
using System.Collections;
using System.Web;

using SelroLia.Events;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace SelroLia.Pages
{
  /// <summary>
  /// Lists a contact's appointments and tasks, grouped under per-address headers.
  /// </summary>
  public class EventsPage : BasePage
  {
    private string _id;
    private string _contactType;

    public override string getPage(Outlook.Application outlook, String id, String subId)
    {
      _id = id;
      _contactType = subId;  //subId seems to be nonsensical from the javascript calls, use it as a contact type

      string retPage = Services.getInstance().getHtmlPage("eventsInfo.htm");
      return replaceValues(retPage);
    }

    protected override string getValue(string prop)
    {
      string val = "";
      switch( prop )
      {
        case "RVEventViewer":
          val = generateList();
          break;
      }

      return val;
    }

    /// <summary>
    /// Groups are found by comparing each item's address with the previous one, so both lists must
    /// arrive ordered by address. Tasks for an address are written just before that address's
    /// appointments, but only if they sit next in line at taskIndex. All other tasks follow at the
    /// end. Example: appointments A, A, B and tasks A, C give Tasks for A, Appointments for A,
    /// Appointments for B, Tasks for C.
    /// </summary>
    private string generateList()
    {
      string retVal = "";

      // Get all our appointments and tasks for a contact
      ArrayList appts = new AppointmentsList(_id, _contactType).getAppointments();
      ArrayList tasks = new TasksList(_id, _contactType).getTasks();
      Appointment appt = null;
      Task task = null;
      int apptIndex = 0;
      int taskIndex = 0;

      // Take care of a few special cases
      if( (appts.Count == 0) && (tasks.Count == 0) )
        return "<tr><td>No events to list</td></tr>";

      // This is the "main loop".  Let's generate a list of labeled
      //  reminders.  First go through all the appointments and
      //  lump all the tasks together
      string prevAddr = "";
      bool startFlag = false;
      for( ; apptIndex < appts.Count; ++apptIndex )
      {
        appt = (Appointment)appts[apptIndex];

        // If this is a diff address heading, generate a new header
        if( !(prevAddr.Equals(appt.getAddress())) )
        {
          prevAddr = appt.getAddress();
          // Defers the task header until a matching task is found, so an address without tasks
          // gets no empty task section.
          startFlag = true;

          // Go through all the tasks below this address, and generate a list
          for( int i = taskIndex; i < tasks.Count; ++i )
          {
            task = (Task)tasks[i];
            if( !(task.getAddress().Equals(appt.getAddress())) )
              break;

            if( startFlag )
            {
              retVal += generateHeader("task", task.getAddress());
              startFlag = false;
            }

            retVal += task.getTask();
            ++taskIndex;
          }

          retVal += generateHeader("appt", appt.getAddress());
        }

        retVal += appt.getAppointment();
      }

      // Now clean up the task reminders, grouping them by address
      prevAddr = "";
      for( ; taskIndex < tasks.Count; ++taskIndex )
      {
        task = (Task)tasks[taskIndex];
        if( !(prevAddr.Equals(task.getAddress())) )
        {
          retVal += generateHeader( "task", task.getAddress() );
          prevAddr = task.getAddress();
        }

        retVal += task.getTask();
      }

      return retVal;
    }

    private string generateHeader( string eventType, string propAddress )
    {
      // Only the address is HTML-encoded here; the appointment and task rows are appended as
      // returned.
      propAddress = HttpUtility.HtmlEncode(propAddress);
      string retVal = "";
      switch( eventType )
      {
        case "appt":
          retVal =
@"<tr>
            <td colspan=""5"" class=""eventsHeader"">Appointments for " + propAddress + @"</td>
          </tr>
          <tr>
            <td class=""boldLabel01"" nowrap>Subject</td>
            <td class=""boldLabel01"" nowrap>Start Date</td>
            <td class=""boldLabel01"" nowrap>End Time</td>
            <td class=""boldLabel01"" nowrap>Reminder</td>
          </tr>";
          break;

        case "task":
          retVal =
@"<tr>
             <td colspan=""5"" class=""eventsHeader"">Tasks for " + propAddress + @"</td>
          </tr>
            <td class=""boldLabel01"" nowrap>Subject</td>
            <td class=""boldLabel01"" nowrap>Due Date</td>
            <td class=""boldLabel01"" nowrap>Reminder</td>
            <td class=""boldLabel01"" nowrap>Done</td>
          </tr>";
          break;
        }

      // A gray separator row follows every header.
      retVal += "<tr><td colspan=\"4\" bgcolor=\"gray\" height=\"1\"></td></tr>";
      return retVal;
    }

    public  EventsPage()
    {
    }
  }
}
