/*
 * Renders a single-line text input row for a custom field, with an id of rvCustomEntryId_ followed
 * by getCustomEntryId's result; the browser limits typed input to 50 characters.
 */
using System;
using System.Data;
using SelroLia;

namespace SelroLia.CustomFields
{
	public class CustomTextField : BaseCustomField
	{
		public CustomTextField()
		{}

		
		public override string getField(DataRow dr)
		{
			_sb.Append("<tr><td class=label>");
			_sb.Append(cleanStr(dr["rvCustomName"].ToString()));
			_sb.Append("</td><td class=content><input type=text id=\"rvCustomEntryId_");
			_sb.Append(getCustomEntryId(dr));
			_sb.Append("\" value=\"");
			// An empty rvCustomContactId means the row came from CustomFieldsList's second query,
			// which has no values columns, so the definition's rvCustomValues is shown as the
			// starting value.
			if(dr["rvCustomContactId"].ToString().Equals(""))
			{
				_sb.Append(cleanStr(dr["rvCustomValues"].ToString()));
			}
			else
			{
				_sb.Append(cleanStr(dr["rvCustomFieldValue"].ToString()));
			}
			_sb.Append("\" size=40 maxlength=50></td></tr>");
			return _sb.ToString();
		}

		
	}
}
