/*
 * Renders a text input for a time with a hidden select of hours; clicking the label, or changing
 * the select, calls the page script setTimeFromList with the input id and the list id.
 */
using System;
using System.Data;
using SelroLia;
using SelroLia.Lists;

namespace SelroLia.CustomFields
{
	public class CustomTime : BaseCustomField
	{
		public CustomTime()
		{		}

		
		public override string getField(DataRow dr)
		{
			string entryId = getCustomEntryId(dr);
			string time = "";
			_sb.Append("<tr><td class=linkref title=\"Show list to select a time\" onclick=\"javascript:setTimeFromList('rvCustomEntryId_");
			_sb.Append(entryId);
			_sb.Append("','timeList_");
			_sb.Append(entryId);
			_sb.Append("');\">");
			_sb.Append(cleanStr(dr["rvCustomName"].ToString()));
			_sb.Append(" <img src=clock_icon.gif width=15 height=15 align=absmiddle></td><td class=content><input type=text id=\"rvCustomEntryId_");
			_sb.Append(entryId);
			_sb.Append("\" size=40 maxlength=50 value=\"");
			// With no stored value for this contact, rvCustomValues is the default, and the word
			// now in any letter case becomes the current time in the culture's short time format.
			if(dr["rvCustomContactId"].ToString().Equals(""))
			{
				// check to see if values is set to "now"
				time = cleanStr(dr["rvCustomValues"].ToString());
				if(time.ToLower().Equals("now"))
				{
					time = System.DateTime.Now.ToShortTimeString();
				}
				_sb.Append(time);
			}
			else
			{
				_sb.Append(cleanStr(dr["rvCustomFieldValue"].ToString()));
			}
			// include a hidden select to contain the time list
			SelroLia.Lists.ListFactory lf = SelroLia.Lists.ListFactory.getInstance();
			_sb.Append("\"><select id=\"timeList_");
			_sb.Append(entryId);
			_sb.Append("\" style=\"display:none\" onchange=\"javascript:setTimeFromList('rvCustomEntryId_");
			_sb.Append(entryId);
			_sb.Append("',this.id);\">");
			// time is only filled in the default branch, so when a stored value exists the hour
			// list receives an empty string.
			_sb.Append(lf.getList(SelroLia.Lists.ListConstants.ListTypes.CalHoursList,time));
			_sb.Append("</select></td></tr>");
			return _sb.ToString();
		}
	}
}
