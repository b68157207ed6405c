/*
 * Shows one number either as a percent or as money, depending on its size, and parses either form
 * back to a plain decimal.
 */
using System;
using SelroLia.Exceptions;
using System.Globalization;

namespace SelroLia.FieldFormatters
{
	/// <summary>
	/// Summary description for MoneyOrPercentFormatter.
	/// </summary>
	public class MoneyOrPercentFormatter : BaseFieldFormatter
	{
		public override string formatString(object data)
		{
			NumberFormatInfo f = new NumberFormatInfo();
			f.CurrencyDecimalDigits = 2;
			f.CurrencySymbol = "$";
			f.PercentGroupSeparator = ",";
			f.PercentSymbol = "%";
			f.PercentDecimalDigits = 0;

			string value;
			switch(data.GetType().ToString())
			{
				case "Int32":
					int val = (int)data;
					if(val == 0)
					{
						value = "";
					}
					else if(val > 0 && val <= 100)
					{
						value = String.Format(f, "{0:P}", val/100);
					}
					else
					{
						value = val.ToString("C");
					}
					break;
				default:
					// Zero shows as empty, values above 0 up to 100 as that many percent with no
					// decimals, and anything else as dollars with cents, so "25" shows as 25
					// percent and "250" as $250.00. A non-numeric string throws here, since this
					// conversion has no catch.
					if(data.ToString().Length > 0)
					{
						decimal newValue = System.Convert.ToDecimal(data.ToString());
						if(newValue == new decimal(0))
						{
							value ="";
						}
						else if(newValue > new decimal(0) && newValue <= new decimal(100))
						{
							value = String.Format(f, "{0:P}", newValue/new decimal(100));
						}
						else
						{
							value = String.Format(f , "{0:C}", newValue);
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

		public override Object unformatString(string str)
		{
			if(str == null || str.Length == 0)
			{
				return 0;
			}

			try
			{
				// All three symbols and commas are removed, so "10%" and "$10" both parse to 10.
				str = str.Replace("$","");
				str = str.Replace(",","");
				str = str.Replace("%","");
				 
				return System.Convert.ToDecimal(str);
			}
			catch(Exception )
			{
				throw new  BaseException(str + " is not a valid percent or money value.  Try 10% or $10");
			}
		}
	}
}
