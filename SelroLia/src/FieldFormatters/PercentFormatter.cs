/*
 * Formats stored fractions as percent text and parses percent input back to a fraction.
 */
using System;
using SelroLia.Exceptions;
using System.Globalization;

namespace SelroLia.FieldFormatters
{
	/// <summary>
	/// Summary description for PercentFormatter.
	/// </summary>
	public class PercentFormatter : BaseFieldFormatter
	{
		public override string formatString(object data)
		{
			string tmpFormatted;
			NumberFormatInfo f = new NumberFormatInfo();
			
			f.PercentGroupSeparator = ",";
			f.PercentSymbol = "%";

			switch(data.GetType().ToString())			{
				case "Int32":
					int val = (int)data;
					f.PercentDecimalDigits = 0;
					tmpFormatted = String.Format(f, "{0:P}", val);
					break;
				default:
					// need to find out how many digits after the decimal 
					if(data.ToString().IndexOf(".") != -1)
					{
						// The fraction is multiplied by 100 when shown, so two fewer decimals are
						// needed: "0.075" has its dot at 1 and length 5, which gives 1 digit and
						// 7.5 percent.
						int digits = data.ToString().Length - data.ToString().IndexOf(".") - 3;
						if(digits < 0)
						{
							digits = 0;
						}
						f.PercentDecimalDigits = digits;
					}
					else
					{
						f.PercentDecimalDigits = 0;
					}
	
					tmpFormatted = String.Format(f, "{0:P}", System.Convert.ToDecimal(data.ToString()));
					break;
			}

			return tmpFormatted;
		}

		public override Object unformatString(string str)
		{
			if(str == null)
			{
				return 0;
			}

			if(str == null || str.Length == 0)
			{
				return 0;
			}

			try
			{

				// Input with a percent sign, or a value of 1 or more, is divided by 100. So "7%"
				// and "7" both become 0.07 while "0.07" is kept, and "1" becomes 0.01.
				bool hadPercent = str.IndexOf("%") != -1;
				str = str.Replace("%","");
				str = str.Replace(",","");
				decimal val = System.Convert.ToDecimal(str);
				// They may have entered 7% instead of .07
				if(hadPercent || val >= 1)
				{
					val = val/100;
				}
				return val;
			}
			catch(Exception )
			{
				throw new BaseException(str + " is not a valid percent.  Try a value like 10%.");
			}
		}
	}
}
