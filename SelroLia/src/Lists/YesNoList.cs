/*
 * Builds a two-option HTML list labelled Yes and No, with values "true" and "false", and always
 * selects exactly one of them.
 */
using System;

namespace SelroLia.Lists
{
	public class YesNoList : IList
	{
		public YesNoList()
		{
		}

		public string getList(string selectedValue)
		{
			string returnString = "";

			// Only "false", in any letter case, selects No; every other input, "" included,
			// selects Yes, and a null input throws.
			if (selectedValue.ToLower().Equals("false"))
			{
				selectedValue = "No";
			}
			else
			{
				selectedValue = "Yes";
			}

			returnString += "<option value=\"true\"";
					
			if (selectedValue.Equals("Yes"))
			{
				returnString += " selected";
			}
	
			returnString += ">Yes</option>";

			returnString += "<option value=\"false\"";

			if (selectedValue.Equals("No"))
			{
				returnString += " selected";
			}

			returnString += ">No</option>";						

			return returnString;
		}

	}
}
