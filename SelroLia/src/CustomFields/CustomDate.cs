/*
 * Renders a date custom field row. Clicking the label cell calls the page's openCalendarWindow
 * script with the input. The input shows the contact's stored value, or, when there is no contact
 * value, the default, where "today" means the current date.
 */
using System;
using System.Data;
using SelroLia.FieldFormatters;

namespace SelroLia.CustomFields
{
	public class CustomDate : BaseCustomField
	{
		public CustomDate()
		{
		}


		public override string getField(DataRow dr)
		{
			string ceId = getCustomEntryId(dr);
			string defVal = "";
			_sb.Append("<tr><td class=linkref title=\"Show calendar to select a date\" onclick=\"javascript:openCalendarWindow(getObj('rvCustomEntryId_");
			_sb.Append(ceId);
			_sb.Append("'),this);\">");
			_sb.Append(cleanStr(dr["rvCustomName"].ToString()));
			_sb.Append(" <img src=calendar_icon.gif width=15 height=14 align=absmiddle></td><td class=content><input type=text id=\"rvCustomEntryId_");
			_sb.Append(ceId);
			_sb.Append("\" size=40 maxlength=50 value=\"");
			if (dr["rvCustomContactId"].ToString().Equals(""))
			{
				defVal = cleanStr(dr["rvCustomValues"].ToString());
				// The default "today", in any case, expands when the row is rendered. Under en-US
				// it gives a short date such as "3/7/2024".
				if (defVal.ToLower().Equals("today"))
					defVal = DateTime.Now.ToShortDateString();
				_sb.Append(defVal);
			}
			else
			{
				_sb.Append(cleanStr(dr["rvCustomFieldValue"].ToString()));
			}
			_sb.Append("\"></td></tr>");

			return _sb.ToString();
		}
	}
}
