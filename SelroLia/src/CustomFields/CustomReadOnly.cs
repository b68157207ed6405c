/*
 * Renders a read-only custom field as a table row: the label is the field name, and a three-row
 * read-only textarea shows the field definition's rvCustomValues text.
 */
using System.Data;
using SelroLia;

namespace SelroLia.CustomFields
{
	public class CustomReadOnly : BaseCustomField
	{
		public CustomReadOnly()
		{
		}

		
		public override string getField(DataRow dr)
		{
			_sb.Append("<tr valign=top><td class=label>");
			_sb.Append(cleanStr(dr["rvCustomName"].ToString()));
			_sb.Append("</td><td class=content><textarea cols=40 rows=3 readonly>");
			_sb.Append(cleanStr(dr["rvCustomValues"].ToString()));
			_sb.Append("</textarea></td></tr>");
			return _sb.ToString();
		}
	
	}
}
