/*
 * Keeps application preferences in memory in one shared instance, loaded from the options table
 * and written back key by key. initialize must run before getOption: it fills the table,
 * converting each value by the row's dataType column, or sets four built-in defaults when the
 * query returns no rows. getOption resolves a few derived keys on top of the stored ones. submit
 * persists only changed keys from a fixed list and reinitializes the log when its directory or
 * level changes.
 */
using System;
using System.Data;
using System.Collections;
using SelroLia.Logging;
using SelroLia.Lists;

using DataRow = System.Data.DataRow;

namespace SelroLia
{
	/// <summary>
	/// This class handles queriying and submitting options for the preferences.
	/// </summary>
	public class Options
	{
		/// <summary>
		/// The keys submit is allowed to change; any other key it receives is ignored. Filled once
		/// by the static constructor.
		/// </summary>
		private static ArrayList _optionsList = new ArrayList();
		private static Options _me = new Options();
		private Hashtable _options;		

		static Options() 
		{
			_optionsList.Add("installDir");
			_optionsList.Add("logDirectory");
			_optionsList.Add("logLevel");
			_optionsList.Add("jumboAlertAmt");
			_optionsList.Add("rvStartPage");
			_optionsList.Add("version");
			_optionsList.Add("YahooMapLink");
			_optionsList.Add("MapquestMapLink");
			_optionsList.Add("MSNMapLink");
			_optionsList.Add("RVOptionMapUrl");
			_optionsList.Add("RVDefaultState");
			_optionsList.Add("buyerFilter");
			_optionsList.Add("sellerFilter");			
			_optionsList.Add("agentFilter");			
			_optionsList.Add("otherFilter");
			_optionsList.Add("buyerSort");
			_optionsList.Add("sellerSort");			
			_optionsList.Add("agentSort");			
			_optionsList.Add("otherSort");
			_optionsList.Add("showInbox");
			_optionsList.Add("renterFilter");			
			_optionsList.Add("renterSort");			
			_optionsList.Add("lessorFilter");			
			_optionsList.Add("lessorSort");			
			_optionsList.Add("personalFilter");
			_optionsList.Add("personalSort");			
			_optionsList.Add("customFilter");
			_optionsList.Add("customSort");			
			_optionsList.Add("customContactName");			
			_optionsList.Add("contactsMenuChoices");
			_optionsList.Add("nameSortOrder");			
			_optionsList.Add("maxContactsShown");			
		}		
		
		public static Options getInstance() 
		{
			return _me;
		}		

		public void initialize() 
		{
			ExternalData ed = ExternalData.getInstance();
			_options = new Hashtable();
			
			DataSet ds = ed.query("select * from options");
			
			if ((ds.Tables.Count > 0) && (ds.Tables[0].Rows.Count > 0)) 
			{
				foreach (DataRow r in ds.Tables[0].Rows) 
				{
					// Example: a row with dataType Int32 and value "25" is stored as the int 25;
					// String or any unknown type keeps the raw value.
					switch ((string)r["dataType"]) 
					{
						case "Int16" :
							_options[r["name"]] = Convert.ToInt16(r["value"]);
							break;
						case "Int32" :
							_options[r["name"]] = Convert.ToInt32(r["value"]);
							break;
						case "String" :
						default :
							_options[r["name"]] = r["value"];
							break;
					}
				}
			} 
			else 
			{
				// Used when the options table is empty; only these four keys exist then, so other
				// lookups return null.
				_options["logDirectory"] = "c:\\";
				_options["logLevel"] = 5;
				_options["jumboAlertAmt"] = "322,700";
				_options["rvStartPage"] = "agenda";				
			}			
		}		

		public object getOption(object key) 
		{			
			object result;

			// Keys handled here are computed from stored options; every other key is a plain
			// lookup.
			switch (key.ToString()) 
			{
				case "mapUrl" :
					// The chosen provider name selects which stored link to return; an unmatched
					// name falls back to the Yahoo link.
					switch (getOption("RVOptionMapUrl").ToString()) 
					{						
						case "MSN Mappoint" :
							result = getOption("MSNMapLink");
							break;
						case "Mapquest" :
							result = getOption("MapquestMapLink");
							break;
						case "Yahoo! Maps" :
						default :
							result = getOption("YahooMapLink");
							break;

					}
					break;
				case "RVDefaultStateList" :
					ListFactory lf = ListFactory.getInstance();
					result = lf.getList(ListConstants.ListTypes.StateList, getOption("RVDefaultState").ToString() );
					break;	
				case "showInbox" :
					result = _options[key.ToString()];
					// Only a missing value or the exact string "false" yields false; any other
					// stored value yields true.
					if (result == null || result.Equals("false")) 
					{
						result = false;
					} 
					else 
					{
						result = true;
					}
					break;
				case "RVItemsPerPage" :
					lf = ListFactory.getInstance();
					result = lf.getList(ListConstants.ListTypes.ItemsPerPageList, getOption("maxContactsShown").ToString() );
					// Builds the items-per-page list with maxContactsShown as its selected value,
					// as the state list above uses RVDefaultState.
					break;	
				default :
					result = _options[key.ToString()];
					break;
			}

			return result;
		}		

		public void submit(Hashtable atts) 
		{
			string sql = "update options set ";
			string app = "";
			string key;
			string nu;
			string old;
			ExternalData ed = ExternalData.getInstance();			
			IDictionaryEnumerator ie = atts.GetEnumerator();
			bool redoLog = false;

			while (ie.MoveNext()) 
			{
				if (_optionsList.Contains(ie.Key)) 
				{
					key = ie.Key as string;
					nu = ie.Value as string;										
					// Old and new values are compared as strings by value, so unchanged keys cause
					// no database write.
					old = _options[key] as string;					

					if (old != nu) 
					{
						if (key.Equals("logDirectory") || key.Equals("logLevel")) 
						{
							redoLog = true;
						}
						//It should be considered that this installDir is stored into the db
						//to be used as a means to retrieve non-obrorex file information.
						//If this installDir is altered, the non-obrorex file information should be 
						//adjusted to reflect the changes of the root.
						if (!"installDir".Equals(key)) 
						{
							// The key is safe to place in the SQL because it passed the fixed-list
							// check; the value is escaped through getSafeSqlString.
							app = sql + "[value] ='" + ed.getSafeSqlString(nu) + "' where name='" + key + "'";		
							ed.execute(app);
						} 
						// Checked before the in-memory value is replaced, so it compares the old
						// value with the new one; a changed page size clears the cached paging
						// range.
						if ("maxContactsShown".Equals(key) && !Convert.ToString(_options[key]).Equals(Convert.ToString(atts[key])))
						{
							Services.getInstance().clearData("pagingRange");
						}
						//update internal stash
						_options[key] = atts[key];
					}					
				}
			}

			// The log is reinitialized once, after all keys are applied, so it reads both new
			// logDirectory and logLevel values.
			if (redoLog)
			{
				Log.getInstance().initialize();
			}
		}		

		#region helper-methods		
		

		/// <summary>
		/// No instantation allowed.
		/// </summary>
		private Options() { }		
		#endregion
	}
}
