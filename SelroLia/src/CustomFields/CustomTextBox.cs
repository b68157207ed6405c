using System;
using System.Data;
using SelroLia;

namespace SelroLia.CustomFields
{
	public class CustomTextBox : BaseCustomField
	{
		public CustomTextBox()
		{		}

		
		/// <summary>
		/// A name such as "Details&lt;30&gt;" splits into "Details" and "30&gt;", giving 30 rows.
		/// </summary>
		public override string getField(DataRow dr)
		{
			// use a default height of three if none is specified
			int height = 3;
			// determine if height is specified i.e. Details<30> in name
			string tmpStr = dr["rvCustomName"].ToString();
			string[] parts = tmpStr.Split('<');
			if(parts.Length>1)
			{
				try
				{
					// If the number does not parse, the catch keeps the default height of 3.
					height = Convert.ToInt32(cleanStr(parts[1].Replace(">","")),10);
				}
				catch
				{}
			}
			_sb.Append("<tr><td class=label>");
			_sb.Append(cleanStr(parts[0]));
			// add a line break for every row
			for(int i=0;i<height;i++)
			{
				_sb.Append("<br>");
			}
			_sb.Append("</td><td class=content><textarea id=\"rvCustomEntryId_");
			_sb.Append(getCustomEntryId(dr));
			_sb.Append("\" cols=40 rows=");
			_sb.Append(height.ToString());
			_sb.Append(">");
			// With no contact id, the default from rvCustomValues is shown instead of a saved
			// value.
			if(dr["rvCustomContactId"].ToString().Equals(""))
			{
				_sb.Append(cleanStr(dr["rvCustomValues"].ToString()));
			}
			else
			{
				_sb.Append(cleanStr(dr["rvCustomFieldValue"].ToString()));
			}
			_sb.Append("</textarea></td></tr>");
			return _sb.ToString();
		}
	}
}
