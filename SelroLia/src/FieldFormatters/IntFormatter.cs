/*
 * Integer counterpart of DecimalFormatter: null formats as "0" and empty input parses to 0. Text
 * that Convert.ToInt32 rejects, such as "12.5", raises a BaseException naming the input.
 */
using System;
using SelroLia.Exceptions;

namespace SelroLia.FieldFormatters
{
	/// <summary>
	/// Summary description for IntFormatter.
	/// </summary>
	public class IntFormatter : BaseFieldFormatter
	{
		public override string formatString(object data)
		{
			if(data != null)
			{
				return data.ToString();
			}
			return "0";
			
		}

		public override object unformatString(string str)
		{
			if(str == null || str.Length == 0)
			{
				return 0;
			}

			try
			{
				return System.Convert.ToInt32(str);
			}
			catch(Exception )
			{
				throw new BaseException("Error converting string: " + str + " to a number.");
			}
		}
	}
}
