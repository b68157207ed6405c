/*
 * Formats amounts as dollar currency text and parses such text back to a decimal.
 */
using System;
using SelroLia.Exceptions;
using System.Collections;
using System.Globalization;

namespace SelroLia.FieldFormatters
{
	/// <summary>
	/// Summary description for MoneyFormatter.
	/// </summary>
	public class MoneyFormatter : BaseFieldFormatter
	{
		// used for formatting args
		public const string SHOW_CENTS = "showCents";

		public override string formatString(object data, Hashtable args)
		{
		
			string value;
			
			NumberFormatInfo f = new NumberFormatInfo();
			f.CurrencySymbol = "$";
			// When args are given, they must hold a bool under SHOW_CENTS; false drops the cents,
			// so 1234.25 shows as $1,234 instead of $1,234.25.
			if(args != null && !(bool)args[SHOW_CENTS])
			{
				f.CurrencyDecimalDigits = 0;
			}
			else
			{
				f.CurrencyDecimalDigits = 2;
			}

			switch(data.GetType().ToString())
			{
				case "Int32":
					{
						int val = (int)data;
						value = val.ToString("C");
						break;
					}
				default:
					// Empty text, and text that does not convert to a decimal, format as an empty
					// string instead of throwing.
					if(data.ToString().Length > 0)
					{
						try
						{
							value = String.Format(f, "{0:C}", System.Convert.ToDecimal(data.ToString()));
						}
						catch
						{
							value = "";
						}
					}
					else
					{
						value = "";
					}
					break;
			}

			
			return value;
		}

		public override string formatString(object data)
		{
			return formatString(data, null);
		}

		public override Object unformatString(string str)
		{
			if(str == null || str.Length == 0)
			{
				return 0;
			}

			 // Dollar signs and commas are removed first, so "$1,234.50" parses to 1234.50.
			 str = str.Replace("$","");
			 str = str.Replace(",","");

			try
			{
			return System.Convert.ToDecimal(str);
			}
			catch(Exception )
			{
				throw new BaseException("Error converting money value: " + str + ".  Try $123.45");
			}
		}
	}
}
