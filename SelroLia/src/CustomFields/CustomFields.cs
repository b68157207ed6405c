/*
 * Builds the HTML rows of the editor for custom field definitions and writes edits back to the
 * CustomFields table. getValue maps a placeholder name either to getCustomFieldsList or to a
 * CustomFieldsList area for one contact. getCustomFieldsList first purges rows that have no area.
 * In "new" mode it inserts a placeholder row and renders it ahead of the existing rows, which are
 * grouped by area and sub-area. submit takes posted "column_entryId" keys, sets the matching
 * columns on the loaded rows and saves them through the query's adapter.
 */
using System;
using System.Data;
using System.Text;
using System.Collections;
using System.Web;
using SelroLia.Contacts;
using SelroLia.Lists;
using SelroLia.Exceptions;
using SelroLia.FieldFormatters;
using SelroLia.Logging;


namespace SelroLia.CustomFields
{
	public class CustomFields
	{
		/// <summary>
		/// Created again on each getCustomFieldsList call.
		/// </summary>
		private StringBuilder _html;
		private string _mainArea;
		private string _subArea;
		private string _contactId;
		private string _subId;
		/// <summary>
		/// Only the single-string constructor sets this; the others leave it false.
		/// </summary>
		private bool _newItem;

		public CustomFields(string contactId, string mainArea, string subArea)
		{
			_mainArea = mainArea;
			_subArea = subArea;
			_contactId = contactId;
			_subId = "";
		}

		public CustomFields(string contactId, string mainArea, string subArea, string subId)
		{
			_mainArea = mainArea;
			_subArea = subArea;
			_contactId = contactId;
			_subId = subId;
		}

		/// <summary>
		/// "new,Sales,Leads" sets _newItem with main area Sales and sub-area Leads. "edit" leaves
		/// both areas empty and _newItem false. _contactId and _subId stay null here.
		/// </summary>
		public CustomFields(string newStr)
		{
			_mainArea = "";
			_subArea = "";
			string[] strs = newStr.Split(new Char[] { ',' });
			if (strs.Length > 1)
				_mainArea = strs[1];
			if (strs.Length > 2)
				_subArea = strs[2];
			if (strs[0].Equals("new"))
				_newItem = true;
			else
				_newItem = false;
		}

		/// <summary>
		/// Any other prop value returns an empty string.
		/// </summary>
		public string getValue(string prop)
		{
			string val = "";
			switch (prop)
			{
				case "rvCustomFieldsList":
					val = getCustomFieldsList();
					break;

				case "<!--RVCUSTOMFIELDSLISTAREA-->":
					// Build custom fields
					CustomFieldsList cfList = new CustomFieldsList(_contactId, _mainArea, _subArea, _subId);
					val = cfList.getCustomFieldsListArea();
					break;
			}
			return val;
		}

		private string getCustomFieldsList()
		{
			ExternalData ed = ExternalData.getInstance();
			// Rows with a null area are placeholders from an earlier "new" that never got an area.
			// They are removed before the listing query, so ds does not contain the placeholder
			// inserted below.
			string sql = "DELETE FROM CustomFields WHERE rvCustomArea IS NULL";
			ed.execute(sql);
			sql = "SELECT * FROM CustomFields order by rvCustomArea,rvCustomSubArea,rvCustomOrder";
			DataSet ds = ed.query(sql);
			_html = new StringBuilder();
			string prevArea = "";
			string prevSubArea = "";
			bool firstItem = false;
			ListFactory lf = ListFactory.getInstance();
			if (_newItem)
			{
				string newCfEntryId = "";
				try
				{
					// The new row gets order 99 and enabled true but no area. The following select
					// finds it by that null area, relying on the earlier delete having left no
					// other such row.
					sql = "INSERT INTO CustomFields (rvCustomOrder,rvCustomEnabled) VALUES('99',true)";
					ed.execute(sql);
					sql = "SELECT * FROM CustomFields WHERE rvCustomArea IS NULL";
					DataSet ds1 = ed.query(sql);
					if (ds1.Tables.Count > 0 && ds1.Tables[0].Rows.Count > 0)
						newCfEntryId = ds1.Tables[0].Rows[0]["rvCustomEntryId"].ToString();
				}
				catch
				{
					// On failure the placeholder is removed and an error row is shown in place of
					// the new-row editor.
					sql = "DELETE FROM CustomFields WHERE rvCustomArea IS NULL";
					ed.execute(sql);
					_html.Append("<tr><td></td><td></td><td></td><td></td><td></td><td></td><td></td></tr>");
					_html.Append("<tr class=customFieldsRow><td colspan=7><font color=red><b>"
						+ "ERROR CREATING NEW ENTRY</b></font><td></tr>");
					_html.Append("<tr class=newCustomFieldsDivider><td colspan=7></td></tr>");
				}

				if (!newCfEntryId.Equals(""))
				{
					_html.Append("<tr class=customFieldsRow id=cf_");
					_html.Append(newCfEntryId);
					_html.Append(" valign=top><td class=customFieldsCol>"
						+ "<select id=rvCustomArea_");
					_html.Append(newCfEntryId);
					_html.Append(" onchange=\"switchCustomFields('");
					_html.Append(newCfEntryId);
					_html.Append("')\">");
					// The lists get "new" as a third argument; the sub-area list gets "new=Sales"
					// when _mainArea is "Sales", and plain "new" when it is empty.
					_html.Append(lf.getList(ListConstants.ListTypes.ContactMainAreasTypesList, _mainArea, "new"));
					_html.Append("</select></td>"
						+ "<td class=customFieldsCol><select id=rvCustomSubArea_");
					_html.Append(newCfEntryId);
					_html.Append(">");
					_html.Append(lf.getList(ListConstants.ListTypes.ContactSubAreasTypesList, _subArea,
						"new" + (_mainArea.Equals("") ? "" : "=" + _mainArea)));
					_html.Append("</select></td>"
						+ "<td class=customFieldsCol><select id=rvCustomType_");
					_html.Append(newCfEntryId);
					_html.Append(">");
					_html.Append(lf.getList(ListConstants.ListTypes.CustomFieldsTypesList, "", "new"));
					_html.Append("</select></td>"
						+ "<td class=customFieldsCol><input class=customFieldsColText type=text "
						+ "size=20 maxlength=40 id=rvCustomName_");
					_html.Append(newCfEntryId);
					_html.Append("></td>");
					_html.Append("<td class=customFieldsCol><textarea "
						+ "class=expandTextAreaCol id=rvCustomValues_");
					_html.Append(newCfEntryId);
					_html.Append(" rows=1></textarea></td>");
					_html.Append("<td class=customFieldsCol><input class=customFieldsColText type=text "
						+ "size=4 maxlength=4 value=99 id=rvCustomOrder_");
					_html.Append(newCfEntryId);
					_html.Append("></td>");
					_html.Append("<td class=customFieldsCol><input type=checkbox id=rvCustomEnabled_");
					_html.Append(newCfEntryId);
					_html.Append(" checked></td></tr>");
					_html.Append("<tr class=newCustomFieldsDivider><td colspan=7></td></tr>");
				}
			}
			if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
			{
				DataRowCollection drs = ds.Tables[0].Rows;
				foreach (DataRow dr in drs)
				{
					// firstItem becomes true when the area or sub-area differs from the previous
					// row. A divider is added only if rows are already built, so none appears
					// above the first group unless the new row was rendered. Example: rows
					// (A,x),(A,x),(A,y) put one divider before the third.
					firstItem = false;
					string cfEntryId = dr["rvCustomEntryId"].ToString();
					if (!prevArea.Equals(dr["rvCustomArea"].ToString()))
					{
						prevArea = dr["rvCustomArea"].ToString();
						firstItem = true;
					}
					if (!prevSubArea.Equals(dr["rvCustomSubArea"].ToString()))
					{
						prevSubArea = dr["rvCustomSubArea"].ToString();
						firstItem = true;
					}
					if (firstItem && !_html.ToString().Equals(""))
					{
						_html.Append("<tr class=customFieldsDivider><td colspan=7></td></tr>");
					}

					if (cfEntryId != null && !cfEntryId.Equals(""))
					{

						_html.Append("<tr class=customFieldsRow id=\"cf_");
						_html.Append(cfEntryId);
						_html.Append("\" valign=top>"
							+ "<td class=customFieldsCol>"
							+ "<select id=\"rvCustomArea_");
						_html.Append(cfEntryId);
						_html.Append("\" onchange=\"switchCustomFields('");
						_html.Append(cfEntryId);
						_html.Append("')\">");
						_html.Append(lf.getList(ListConstants.ListTypes.ContactMainAreasTypesList, dr["rvCustomArea"].ToString()));
						_html.Append("</select></td>"
							+ "<td class=customFieldsCol>"
							+ "<select id=\"rvCustomSubArea_");
						_html.Append(cfEntryId);
						_html.Append("\">");
						// prevArea now equals this row's area, so the sub-area list is chosen for
						// that area.
						_html.Append(lf.getList(ListConstants.ListTypes.ContactSubAreasTypesList, dr["rvCustomSubArea"].ToString(), prevArea));
						_html.Append("</select></td>"
							+ "<td class=customFieldsCol>"
							+ "<select id=\"rvCustomType_");
						_html.Append(cfEntryId);
						_html.Append("\">");
						_html.Append(lf.getList(ListConstants.ListTypes.CustomFieldsTypesList, dr["rvCustomType"].ToString()));
						_html.Append("</select></td>"
							+ "<td class=customFieldsCol>"
							+ "<input class=customFieldsColText type=text size=20 maxlength=40 id=\"rvCustomName_");
						_html.Append(cfEntryId);
						_html.Append("\" value=\"");
						// Name and values are HTML-encoded because they are user text placed
						// inside attributes and a textarea.
						_html.Append(HttpUtility.HtmlEncode(dr["rvCustomName"].ToString()));
						_html.Append("\"></td>");
						_html.Append("<td class=customFieldsCol>"
							+ "<textarea "
							+ "class=\"expandTextAreaCol\" id=\"rvCustomValues_");
						_html.Append(cfEntryId);
						_html.Append("\" rows=\"1\">");
						_html.Append(HttpUtility.HtmlEncode(dr["rvCustomValues"].ToString()));
						_html.Append("</textarea>"
							+ "</td>"
							+ "<td class=customFieldsCol><input class=customFieldsColText type=text id=\"rvCustomOrder_");
						_html.Append(cfEntryId);
						_html.Append("\" value=\"");
						_html.Append(dr["rvCustomOrder"].ToString());
						_html.Append("\" size=4 maxlength=4>"
							+ "</td>"
							+ "<td class=customFieldsCol><input type=checkbox id=\"rvCustomEnabled_");
						_html.Append(cfEntryId);
						_html.Append("\"");
						// The cast requires rvCustomEnabled to hold a boolean; DBNull would throw.
						if (((bool)dr["rvCustomEnabled"]))
							_html.Append(" checked");
						_html.Append(">"
							+ " <img class=markDelete src=active_icon.gif width=10 height=10 align=absmiddle id=\"del_");
						_html.Append(cfEntryId);
						_html.Append("\">"
							+ "</td></tr>");
					}
				}
			}
			else if (!_newItem)
			{
				// Shown only when the table is empty and no new row is being created.
				_html.Append("<tr><td width=26></td><td width=47></td><td width=56></td><td width=58></td>"
					+ "<td width=118></td><td width=31></td><td width=38></td></tr>");
				_html.Append("<tr><td class=eventsHeader colspan=7><b>No Custom Fields defined. Click on "
					+ "'New' to create a new custom field.</b></td></tr>");
			}
			return _html.ToString();
		}

		/// <summary>
		/// Keys look like "rvCustomName_12": the part before '_' names the column and the part
		/// after is rvCustomEntryId. Keys without '_' are ignored, and an empty value is stored as
		/// DBNull. An id with no loaded row yields null from dts, and the assignment then throws.
		/// </summary>
		public void submit(Hashtable atts)
		{
			string sql = "SELECT * FROM CustomFields order by rvCustomArea,rvCustomSubArea,rvCustomOrder";
			ExternalData.UpdateQuery query = ExternalData.getInstance().updateQuery(sql);

			Hashtable dts;
			DataSet ds = query.ds;
			// With no rows in the table, nothing in atts is applied.
			if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
			{
				dts = new Hashtable(ds.Tables[0].Rows.Count);
				foreach (DataRow dr in ds.Tables[0].Rows)
				{
					dts[dr["rvCustomEntryId"].ToString()] = dr;
				}

				System.Collections.IDictionaryEnumerator enu = atts.GetEnumerator();
				while (enu.MoveNext())
				{
					if (enu.Key.ToString().IndexOf("_") >= 0)
					{
						string[] strs = enu.Key.ToString().Split(new Char[] { '_' });
						string field = strs[0].ToString();
						string id = strs[1].ToString();

						DataRow dr = (DataRow)dts[id];
						if (enu.Value.ToString().Equals(""))
							dr[field] = DBNull.Value;
						else
							dr[field] = enu.Value;
					}
				}
				// One Update call writes every modified row back through the adapter that loaded
				// them.
				query.adapter.Update(query.ds);
			}
		}
	}
}
