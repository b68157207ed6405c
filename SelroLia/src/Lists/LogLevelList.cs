/*
 * Emits option markup for the logging priorities in the fixed order Off, Low, Medium, High, Debug,
 * All. Each enum member's integer value is the option value, and its name is the displayed text.
 */
using System;
using System.Collections;
using SelroLia.Logging;

namespace SelroLia.Lists
{
	public class LogLevelList: IList
	{

		private static ArrayList _items;

		public string getList(string selectedValue)
		{
			string list = "";
		
			foreach(LogConstants.LogPriorities itemConst in _items)
			{
				list += "<option value=\"" + (int)itemConst  + "\"";
			
				// The selection is compared with the integer written as text, so a name such as
				// "Low" never matches. Only a digit string selects a level.
				if(selectedValue.ToLower().Equals(((int)itemConst).ToString()))
				{
					list += " selected";
				}

				list += ">" + itemConst + "</option>";
			}

			return list;
		}

		static LogLevelList()
		{
			_items = new ArrayList(6);
			_items.Add(LogConstants.LogPriorities.Off);
			_items.Add(LogConstants.LogPriorities.Low);
			_items.Add(LogConstants.LogPriorities.Medium);
			_items.Add(LogConstants.LogPriorities.High);
			_items.Add(LogConstants.LogPriorities.Debug);
			_items.Add(LogConstants.LogPriorities.All);
		}
	}
}
