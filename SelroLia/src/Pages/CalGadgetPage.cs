/*
 * Renders a month calendar picker, with month, year and hour lists, from a requested date/time
 * string. getPage parses the string into a date and a time, and falls back to the current moment
 * and noon. replaceValues then fills the template. For the day grid, generateDays lays the month's
 * days into seven-column rows, padding both ends with blank cells.
 */
using System;
using Outlook=Microsoft.Office.Interop.Outlook; 

namespace SelroLia.Pages
{
  // This page generates the cal gadget window.
  public class CalGadgetPage : BasePage
  {
    private DateTime _requestedDate;
    private string _requestedHour;
    private bool _highlight;
    
    
    // Days of the week with their column index
    private enum _daysOfWeek { Sunday=0, Monday=1, Tuesday=2,Wednesday=3,Thursday=4,Friday=5,Saturday=6};
    
    public CalGadgetPage()
    {
    }

    public override string getPage(Outlook.Application outlook, string dateStr, string highlight)
    {
      // With no date given, the picker shows now at noon and always highlights.
      if(dateStr==null)
      {
        _requestedDate = System.DateTime.Now;
        _requestedHour = "12:00 PM";
        highlight = "yes";
      }
      else
      {
        try
        {
          // Converting twice drops the time part, so _requestedDate is midnight of that day and
          // can equal a generated day in generateDays.
          _requestedDate = System.Convert.ToDateTime(System.Convert.ToDateTime(dateStr).ToShortDateString());
          _requestedHour = System.Convert.ToDateTime(dateStr).ToShortTimeString();
        }
        catch
        {
          // An unparseable string falls back to now at noon, while the caller's highlight flag is
          // still used.
          _requestedDate = System.DateTime.Now;
          _requestedHour = "12:00 PM";
        }
      }
      _highlight = highlight.ToLower().Equals("yes");
      string page = Services.getInstance().getHtmlPage("calGadget.htm");
      return replaceValues(page);
    }

    protected override string getValue(string exp)
    {
      string ret = "";
      switch(exp)
      {
        case "rvCalMonthList" :
          ret = SelroLia.Lists.ListFactory.getInstance().getList(SelroLia.Lists.ListConstants.ListTypes.CalMonthList,_requestedDate.Month.ToString());
        break;
        case "rvCalYearList" :
          ret = SelroLia.Lists.ListFactory.getInstance().getList(SelroLia.Lists.ListConstants.ListTypes.CalYearList,_requestedDate.Year.ToString());
        break;
        case "rvCalDaysGenerate" :
          ret = generateDays();
        break;
        case "rvHoursGenerate" :
          // Without highlighting, or with an empty time, the hours list preselects noon.
          if(!_highlight || _requestedHour.Equals(""))
            _requestedHour = "12:00 PM";
          ret = SelroLia.Lists.ListFactory.getInstance().getList(SelroLia.Lists.ListConstants.ListTypes.CalHoursList,_requestedHour);
        break;
        case "rvTimeString" :
          ret = _requestedHour;
        break;
      }
      return ret;
    }


    private string generateDays()
    {
      string page = "<tr valign=\"top\">";
      string className = "dates";
      DateTime firstDay = new DateTime(_requestedDate.Year, _requestedDate.Month, 1);

      // The weekday name maps to its column index, so a month starting on Wednesday gets 3 leading
      // blank cells.
      int weekDayCounter = (int)Enum.Parse(typeof(_daysOfWeek), firstDay.DayOfWeek.ToString(), true);
      int monthCounter = firstDay.Month;

      //add a table cell for each day before the first day of the month to align our days with their correct columns
      for (int ix = 0; ix < weekDayCounter; ix++)
      {
        page += "<td class=\"dates\">&nbsp;</td>";
      }

      //step through each day in the month and add a table cell
      for (; firstDay.Month == monthCounter; firstDay = firstDay.AddDays(1))
      {
        // A new row starts whenever the column wraps to 0, except before the first cell, so a
        // month starting on Sunday gets no empty first row.
        if (weekDayCounter == 0 && !page.Equals("<tr valign=\"top\">"))
          page += "</tr><tr valign=\"top\">";

        if (firstDay.Equals(this._requestedDate) && this._highlight)
          className = "selectedDate";
        else
          className = "dates";

        page += "<td id=\"day" + firstDay.Day + "\" class=\"" + className + "\" valign=\"middle\" onmouseover=\"javascript:colorCell(this);\" onmouseout=\"javascript:clearCell(this)\" onclick=\"javascript:setBaseDate('" + firstDay.ToShortDateString() + "');\">" + firstDay.Day + "</td>";

        // The column advances 0 to 6 and wraps, leaving weekDayCounter as the column that follows
        // the month's last day.
        if ((weekDayCounter += 1) == 7)
          weekDayCounter = 0;
      }

      //pad the end of the calendar with blank cells
      for (int counter = weekDayCounter; counter < 7 && weekDayCounter != 0; counter++)
      {
        page += "<td class=\"dates\">&nbsp;</td>";
      }
      page += "</tr>";

      return page;
    }
  }
}
