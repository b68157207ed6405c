using System;
using SelroLia.Exceptions;

namespace SelroLia.FieldFormatters
{
	/// <summary>
	/// Summary description for DateFormatter.
	/// </summary>
	public class DateFormatter : BaseFieldFormatter
	{
		public override string formatString(object data)
		{
			string formatted_data = "";

			// DBNull and unparsable values both display as an empty string.
			if(data != System.DBNull.Value)
			{
				try
				{
					formatted_data = System.Convert.ToDateTime(data).ToShortDateString();
				}
				catch
				{
				}
			}

			return formatted_data;
		}

		public override object unformatString(string str)
		{
			// if we don't pass anything in, then missing data cariable
			// is sent to server, and we don't want to do anything with it.
			if(str == null)
			{
				return null;
			}


			// An empty string also returns null instead of an error.
			if(str == null || str.Length == 0)
			{
				return null;
			}

			try
			{
				// Parsing uses the current culture.
				return System.Convert.ToDateTime(str);
			}
			catch(Exception )
			{
				throw new BaseException(str + " is not a valid date. Try mm/dd/yyyy");
			}
		}
	}
}
