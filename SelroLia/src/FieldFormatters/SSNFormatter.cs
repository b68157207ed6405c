/*
 * Inserts dashes into nine-character values for display, so "123456789" becomes "123-45-6789";
 * other lengths, and all parsing, pass the text through unchanged.
 */
using System;
using SelroLia.Exceptions;

namespace SelroLia.FieldFormatters
{
	/// <summary>
	/// Summary description for SSNFormatter.
	/// </summary>
	public class SSNFormatter : BaseFieldFormatter
	{
		public override string formatString(object data)
		{
			if(data == null)
			{
				return "";
			}
			string tmp = data.ToString();
			// try to format it.
			if(tmp.Length == 9)
			{
				tmp = tmp.Substring(0,3) + "-" + tmp.Substring(3,2) + "-" + tmp.Substring(5);
			}
			return tmp;
		}

		public override Object unformatString(string str)
		{
			return str;
		}
	}
}
