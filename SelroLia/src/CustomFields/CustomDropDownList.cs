/*
 * Renders a select list from the comma-separated rvCustomValues of a field definition. An entry
 * wrapped in angle brackets marks the default, and the contact's stored value picks the selected
 * option when one exists.
 */
using System;
using System.Data;
using SelroLia.FieldFormatters;

namespace SelroLia.CustomFields
{
	public class CustomDropDownList : BaseCustomField
	{
		public CustomDropDownList()
		{
		}


		public override string getField(DataRow dr)
		{
			_sb.Append("<tr><td class=label>");
			_sb.Append(cleanStr(dr["rvCustomName"].ToString()));
			_sb.Append("</td>");

			_sb.Append("<td class=content>");
			string[] values;
			string valueStr = dr["rvCustomValues"].ToString();
			// An empty rvCustomValues splits into a single empty entry, giving one blank option.
			values = valueStr.Split(new Char[] { ',' });

			if (values.Length > 0)
			{
				string value;

				_sb.Append("<select id=\"rvCustomEntryId_");
				_sb.Append(getCustomEntryId(dr));
				_sb.Append("\">");

				string defaultValue = null;

				for (int i = 0; i < values.Length; i++)
				{
					value = values[i].Trim();

					// "<Red>" becomes "Red" and is remembered as the default. A later bracketed
					// entry replaces an earlier one.
					if (value.StartsWith("<") && value.EndsWith(">"))
					{
						value = value.Replace("<", "").Replace(">", "");
						defaultValue = truncateStr(cleanStr(value), 25);
					}

					// Values longer than 25 characters become their first 25 characters plus
					// "...". That shortened text is both the option value and what
					// rvCustomFieldValue is compared with.
					value = truncateStr(cleanStr(value), 25);

					_sb.Append("<option value=\"");
					_sb.Append(value);
					_sb.Append("\"");
					if (dr["rvCustomFieldValue"].ToString().Equals(value)
						|| (dr["rvCustomContactId"].ToString().Equals("") & defaultValue != null & value.Equals(defaultValue)))
						_sb.Append(" selected");
					_sb.Append(">");
					_sb.Append(value);
					_sb.Append("</option>");
				}

				// With no bracketed default and no contact, a "None" option with an empty value is
				// inserted before the first option. The browser then preselects it.
				if (defaultValue == null && dr["rvCustomContactId"].ToString().Equals(""))
					_sb.Insert(_sb.ToString().IndexOf("<option"), "<option value=\"\" style=\"color:gray\">None</option>");

				_sb.Append("</select>");
			}
			_sb.Append("</td></tr>");


			return _sb.ToString();
		}
	}
}
