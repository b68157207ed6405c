/*
 * Renders a custom field as a table row with a checkbox and a label. The box is checked when
 * either rvCustomValues or rvCustomFieldValue reads "true", ignoring case.
 */
using System;
using System.Data;
using SelroLia.FieldFormatters;

namespace SelroLia.CustomFields
{
	public class CustomCheckBox : BaseCustomField
	{
		public CustomCheckBox()
		{
		}


		public override string getField(DataRow dr)
		{
			_sb.Append("<tr><td class=label></td><td class=content><input type=checkbox id=\"rvCustomEntryId_");
			_sb.Append(getCustomEntryId(dr));
			_sb.Append("\"");
			if (cleanStr(dr["rvCustomValues"].ToString()).ToLower().Equals("true")
				|| dr["rvCustomFieldValue"].ToString().ToLower().Equals("true"))
				_sb.Append(" checked");

			// The label's for attribute repeats the input id, so clicking the name toggles the
			// box.
			_sb.Append("><label for=\"rvCustomEntryId_");
			_sb.Append(getCustomEntryId(dr));
			_sb.Append("\">");
			_sb.Append(cleanStr(dr["rvCustomName"].ToString()));
			_sb.Append("</label></td></tr>");

			return _sb.ToString();
		}
	}
}
