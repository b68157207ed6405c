using System;
using System.Data;
using SelroLia;
using System.Collections;

namespace SelroLia.CustomFields
{
	/// <summary>
	/// Renders a multi-select custom field as a table row. The label cell toggles a hidden select
	/// list. Options come from comma-separated rvCustomValues, and the saved selections from
	/// pipe-separated rvCustomFieldValue.
	/// </summary>
	public class CustomMultipleList : BaseCustomField
	{

		public CustomMultipleList()
		{		}

		
		public override string getField(DataRow dr)
		{
			string entryId = getCustomEntryId(dr);
			_sb.Append("<tr valign=top><td class=linkref onclick=\"javascript:toggleMultipleSelectList('rvCustomEntryId_");
			_sb.Append(entryId);
			_sb.Append("');\" title=\"Toggle selection list\">");
			_sb.Append(cleanStr(dr["rvCustomName"].ToString()));
			_sb.Append(" <img id=lock_rvCustomEntryId_");
			_sb.Append(entryId);
			_sb.Append(" src=details_locked.gif width=9 height=8></td><td class=content>");

			string rvCustomValues = dr["rvCustomValues"].ToString();
			// use the comma as a delimiter for the list
			string[] values = rvCustomValues.Split(',');
			string rvSelValues = dr["rvCustomFieldValue"].ToString();
			// delimited with | for multiple selects
			string[] selValues = rvSelValues.Split('|');
			ArrayList al = new ArrayList();
			if(selValues.Length>0)
			{
				for(int i=0;i<selValues.Length;i++)
				{
					al.Add(selValues[i]);
				}
			}
			// build the select box with multiple selections
			
			if(values.Length>0)
			{
				// set the number of rows as the size of the values
				_sb.Append("<select multiple size=");
				_sb.Append(values.Length.ToString());
				_sb.Append(" id=rvCustomEntryId_");
				_sb.Append(entryId);
				_sb.Append(" style=\"display:none\">");
				string defVal = null;
				for(int i=0;i<values.Length;i++)
				{
					string av = values[i].Trim();
					// determine if we have a default value <> around it
					if(av.StartsWith("<") && av.EndsWith(">"))
					{
						av = av.Replace("<","").Replace(">","");
						// create a default value variable
						defVal = truncateStr(cleanStr(av),25);
					}

					// escape any characters (limit to 25 chars)
					av = truncateStr(cleanStr(av),25);

					// wrap option with value
					_sb.Append("<option value=\"");
					_sb.Append(av);
					_sb.Append("\"");
					// if this is selected, add the selected parameter
					if(al.Contains(av) || ((dr["rvCustomContactId"].ToString().Equals("")) && (defVal!=null) && av.Equals(defVal)))
					{
						_sb.Append(" selected");
					}
					_sb.Append(">");
					_sb.Append(av);
					_sb.Append("</option>");
				}
				// display the current number of items in the box
				// let onto form open scripts take care of rest
				_sb.Append("</select><span id=span_rvCustomEntryId_");
				_sb.Append(entryId);
				// This one-pixel image's onload runs the toggle with 'none' once the row renders.
				_sb.Append("></span><img src=onepixel.gif width=1 height=1 onload=\"javascript:toggleMultipleSelectList('rvCustomEntryId_");
				_sb.Append(entryId);
				_sb.Append("','none');\">");
			}
			_sb.Append("</td></tr>");
			return _sb.ToString();
		}

	}
}
