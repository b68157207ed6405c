using System;
using System.Data;
using System.Text;
using System.Collections;
using SelroLia;

namespace SelroLia.CustomFields
{
	/// <summary>
	/// Builds the HTML rows listing one contact's custom fields for a main area and sub area, and
	/// saves the values posted back. The render stores its parameters through Services, and the
	/// next submit reads them from there.
	/// </summary>
	public class CustomFieldsList
	{
		private StringBuilder _html;
		private string _mainArea;
		private string _subArea;
		private string _contactId;
		private string _subId;

		public CustomFieldsList()
		{}

		public CustomFieldsList(string contactId, string mainArea, string subArea)
		{
			_mainArea = mainArea;
			// Drops any ":suffix" unless the sub area starts with "details", e.g.
			// "offersummary:print" becomes "offersummary" but "details:x" stays as it is.
			_subArea = getSubArea(subArea);
			_contactId = contactId;
			_subId = "";
		}

		public CustomFieldsList(string contactId, string mainArea, string subArea, string subId)
		{
			_mainArea = mainArea;
			_subArea = getSubArea(subArea);
			_contactId = contactId;
			_subId = subId;
		}

		public string getCustomFieldsListArea()
		{
			// some main areas need to be stripped of additional identifiers i.e. offersummary:this or offersummary:print
			string subArea = _subArea;
			// This is a substring test on one joined word. Any piece of the text matches, e.g.
			// "offers" or "sexpen", and so does an empty prefix, because IndexOf("") returns 0.
			if("listingsoffersshowingsexpenses".IndexOf(_subArea.Split(':')[0])!=(-1))
			{
				subArea = _subArea.Split(':')[0];
			}
			ExternalData edata = ExternalData.getInstance();
			// select only the custom fields for this contact first so they appear at the top of the list
			string sql = "SELECT * FROM CustomFields LEFT JOIN CustomFieldsValues ON CustomFields.rvCustomEntryId = CustomFieldsValues.rvCustomFieldId WHERE rvCustomArea = '" + getSqlSafe(_mainArea) + "' AND rvCustomSubArea = '" + getSqlSafe(subArea) + "' AND rvCustomEnabled = true AND rvCustomContactId = '" + getSqlSafe(_contactId) + "' AND rvCustomName <> ''";
			// _subId must not be null here. The three-argument constructor sets it to "", which
			// leaves out the sub id filter.
			if(!_subId.Equals(""))
			{
				sql += " AND rvCustomSubId = '" + getSqlSafe(_subId) + "'";
			}
			DataSet ds = edata.query(sql);
			// add the id's to a string for future exclusion
			string ids = "";
			// Three rows give ids = "(3,7,9)". With no rows ids stays "", and the NOT IN clause
			// below is not added.
			if(ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
			{
				foreach(DataRow dr in ds.Tables[0].Rows)
				{
					if(!ids.Equals(""))
					{
						ids+=",";
					}
					// Both tables carry rvCustomEntryId, so the joined result names this column
					// with its table prefix.
					ids+= dr["CustomFields.rvCustomEntryId"].ToString();
				}
				if(!ids.Equals(""))
				{
					ids="("+ids+")";
				}
			}

			// now select all custom fields that don't have a values entry for this contact yet
			sql = "SELECT * FROM CustomFields WHERE rvCustomArea = '" + getSqlSafe(_mainArea) + "' AND rvCustomSubArea = '" + getSqlSafe(subArea) + "' AND rvCustomEnabled = true AND rvCustomName <> ''";

			// exlude those already included
			if(!ids.Equals(""))
			{
				sql += " AND rvCustomEntryId NOT IN " + ids;
			}
				
			_html = new StringBuilder();
			
			// add to  the list if any were in the result set
			DataSet ds2 = edata.query(sql);
			if(ds2.Tables.Count > 0 && ds2.Tables[0].Rows.Count > 0)
			{
				// Rows from the second query have no values columns, so those columns stay null in
				// the merged table.
				ds.Merge(ds2,false,MissingSchemaAction.Add);
			}
			// build the href to create a new field
			
			string newHref = "new";
			if(!_mainArea.Equals(""))
			{
					newHref+="," + _mainArea;
			}
			if(!_subArea.Equals(""))
			{
				newHref+="," + _subArea;
			}
			if(ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
			{
				// we need to sort the data based on the rvCustomOrder
				DataView dv = ds.Tables[0].DefaultView;
				// The display order comes from this sort alone. The contact-first query only
				// decides which rows are present.
				dv.Sort = "rvCustomOrder ASC";
				// retrieve the factory
				CustomFieldsFactory factory = CustomFieldsFactory.getInstance();
				// loop through the data
				foreach(DataRowView drv in dv)
				{
					ICustomField cField = factory.getCustomField(drv.Row["rvCustomType"].ToString());
					// Each field type renders its own table row from the full data row.
					_html.Append(cField.getField(drv.Row));
				}
				// add the "add new" option at the bottom of the list
				_html.Append("<tr><td colspan=2 bgcolor=#000000 height=2></td></tr>");
				_html.Append("<tr><td autosave=on class=linkref title=\"Click to add a custom field\" onclick=\"vbscript:getDiv pageBody,'','options','customFields','");
				_html.Append(newHref);
				_html.Append("'\"><img src=add_item.gif width=12 height=12 align=absmiddle></td><td class=content><font color=gray>&laquo; New Custom Field</font></td></tr>");
			}
			else // no records exist in the db
			{
				_html.Append("<tr><td autosave=on class=linkref title=\"Click to add a custom field\" onclick=\"vbscript:getDiv pageBody,'','options','customFields','");
				_html.Append(newHref);
				_html.Append("'\">No custom fields defined <img src=add_item.gif width=12 height=12 align=absmiddle></td><td class=content>&laquo; Click to add a custom field</td></tr>");
			}
			// This must run on every render, because getParams clears the stored values after a
			// single submit.
			storeParams();
			_html.Append("<img src=onepixel.gif onload=\"customFieldsFormPageLoadScripts();\">");
			return _html.ToString();
		}

		private void storeParams()
		{
			// submit only goes ahead when all four keys are present.
			Hashtable ht = new Hashtable(4);
			ht.Add("mainArea", _mainArea);
			ht.Add("subArea", _subArea);
			ht.Add("contactId", _contactId);
			ht.Add("subId", _subId);
			Services s = Services.getInstance();
			s.setData("customFieldsParams",ht);
		}

		/// <summary>
		/// Reads and then clears the stored parameters. A second submit without a new render gets
		/// an empty table and writes nothing.
		/// </summary>
		private Hashtable getParams()
		{
			Hashtable ht = new Hashtable();
			Services s = Services.getInstance();
			// instance vars should not have been set if we're doing an update
			if(s.getData("customFieldsParams")!=null)
			{
				ht = (Hashtable)(((Hashtable)s.getData("customFieldsParams")).Clone());
				s.clearData("customFieldsParams");
			}
			return ht;

		}

		/// <summary>
		/// Each attribute key with an underscore has the field id after its first underscore, e.g.
		/// "cf_12" gives "12". A field that already has a value for this contact is updated; any
		/// other field gets a new insert.
		/// </summary>
		public void submit(Hashtable atts)
		{
			Hashtable htParams = getParams();
			ExternalData edata = ExternalData.getInstance();
			// some parameters are required
			if(htParams.Count==4)
			{
				// retrieve any existing values for comparison
				string sql = "SELECT cfv.rvCustomEntryId,cfv.rvCustomContactId,cfv.rvCustomSubId,cfv.rvCustomFieldId,cfv.rvCustomFieldValue,cf.rvCustomType FROM CustomFieldsValues cfv, CustomFields cf WHERE rvCustomContactId = '" + getSqlSafe(htParams["contactId"].ToString()) + "' ";
				if(htParams["subId"]!=null && !htParams["subId"].ToString().Equals(""))
				{
					sql += "AND rvCustomSubId = '" + getSqlSafe(htParams["subId"].ToString()) + "' ";
				}
				// need to make sure we're still within the valid customfield areas
				sql += "AND cfv.rvCustomFieldId=cf.rvCustomEntryId ";
				sql += "AND rvCustomFieldId IN (SELECT rvCustomEntryId FROM CustomFields WHERE rvCustomArea = '" + getSqlSafe(htParams["mainArea"].ToString()) + "' AND rvCustomSubArea = '" + getSqlSafe(htParams["subArea"].ToString()) + "')";
				DataSet ds = edata.query(sql);
				// add to a hashtable so we can detect if it removed
				Hashtable existing = null;
				if(ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
				{
					existing = new Hashtable(ds.Tables[0].Rows.Count);
					foreach(DataRow dr in ds.Tables[0].Rows)
					{
						// Keyed by field id, so a later row for the same field replaces an earlier
						// one.
						existing[dr["rvCustomFieldId"].ToString()]=dr;
					}
				}
				// retrieve the factory
				CustomFieldsFactory factory = CustomFieldsFactory.getInstance();
				foreach(DictionaryEntry de in atts)
				{
					/* loop through fields and determine if each one has a corresponding entry in the hashtable.  If it exists 
					 * perform an update on the entry with the new value; otherwise, do an insert
					 */
					if(de.Key.ToString().IndexOf("_")>=0)
					{
						// "a_b_c" splits three ways, and only the second part, "b", is used as the
						// field id.
						string[] fieldAtts = de.Key.ToString().Split('_');
						string customRef = fieldAtts[1].ToString();						
						// see if the field already has a value
						if(existing!=null && existing.Contains(customRef))
						{
							DataRow drSel = (DataRow)existing[customRef];
							// retrieve the customfield obejct
							ICustomField cField = factory.getCustomField(drSel["rvCustomType"].ToString());
							// Updates pass the value through the field type's getDbValue. The
							// insert below stores the posted value as it is.
							sql = "update CustomFieldsValues set rvCustomFieldValue='" + edata.getSafeSqlString(cField.getDbValue(de.Value.ToString())) + "' where rvCustomEntryId=" + drSel["rvCustomEntryId"] + "";
						} 
						else
						{
							// doing an insert
							string tmpSubId = htParams["subId"].ToString().Equals("") ? "NULL" : htParams["subId"].ToString();
							sql = "INSERT INTO CustomFieldsValues (rvCustomContactId,rvCustomSubId,rvCustomFieldId,rvCustomFieldValue) VALUES('" + getSqlSafe(htParams["contactId"].ToString()) + "','" + getSqlSafe(tmpSubId) + "','" + getSqlSafe(customRef) + "','" + edata.getSafeSqlString(de.Value) + "')";
						}
						// execute the query
						edata.execute(sql);						
					}
				}
				
			}
		}

		/// <summary>
		/// Example: "listings:this" gives "listings", "details:print" stays the same, and a value
		/// with no colon is returned unchanged.
		/// </summary>
		private string getSubArea(string subArea)
		{
			int pos = subArea.IndexOf(":");
			if(pos!=(-1) && !subArea.StartsWith("details"))
			{
				return subArea.Substring(0,pos);
			}
			return subArea;
		}

		/// <summary>
		/// Doubles single quotes, e.g. "O'Neil" becomes "O''Neil". null becomes "".
		/// </summary>
		private string getSqlSafe(string val)
		{
			if(val==null)
			{
				return "";
			}
			return val.Replace("'","''");
		}

	}
	
}
