using System;
using System.Collections;
using System.Data;
using System.Text.RegularExpressions;
using System.Web;

using SelroLia;
using SelroLia.Util;

namespace SelroLia.Links
{
	public class Links
	{
		public Links() { }

		/// <summary>
		/// Constructs a new single <see cref="SelroLia.Links.Links"/> instance for <paramref name="linkId"/>
		/// An 'id' of 'new' will create one.
		/// </summary>
		/// <param name="linkId">'new' to create a new single <see cref="SelroLia.Links.Links"/> instance</param>
		public Links(string linkId)
		{
			// linkId must not be null. "new" inserts a row whose id is one more than the current
			// maximum.
			if(linkId.Equals("new"))
			{		
				int id;
				ExternalData ed = ExternalData.getInstance();
				
				string sql;
				DataSet ds;
				DataRow row;
				
				sql = "SELECT MAX(RVLinkId) AS maxId FROM Links";

				ds = ed.query(sql);
				if(ds.Tables.Count>0 && ds.Tables[0].Rows.Count>0)
				{
					row = ds.Tables[0].Rows[0];
					// MAX over an empty table returns one row holding DBNull, so the first id is
					// 1; a maximum of 7 gives 8.
					if(row["maxId"]!= System.DBNull.Value)
						id = (int)row["maxId"] + 1;
					else
						id = 1;
				} 
				else
					id = 1;

				// The new row starts with a placeholder URL and name for the user to edit.
				sql = "INSERT INTO Links(RVLinkId,RVLinkUrl,RVLinkName) VALUES('"+id+"','http://','New Link')";
				ed.execute(sql);
				
				Services.getInstance().setData("tools", "rvToolsWL");
			}
		}

		/// <summary>
		/// Takes a <paramref name="prop"/> name attribute and calls the appropriate method to return the value for that property.
		/// </summary>
		/// <example>
		///  <c>
		///  Links links = new Links();
		///  string linksList = links.getValue("RVLinksList");
		///  </c>
		/// </example>
		/// 
		/// <param name="prop">The property:
		///  <list>
		///   <item>RVLinksList</item>
		///  </list>
		/// </param>
		/// <returns>If <paramref name="prop"/> is invalid an empty string will be returned, otherwise the value.</returns>
		public string getValue(string prop)
		{
			string ret = "";
			switch(prop)
			{
				case "RVLinksList":
					ret = getLinksList();
					break;
			}
			return ret;
		}

		/// <summary>
		/// Returns the html formatted list of links
		/// </summary>
		/// <returns></returns>
		private string getLinksList()
		{
			ExternalData ed = ExternalData.getInstance();
			DataSet ds;
			string sql;
			sql = "SELECT * FROM Links order by RVLinkName";
			ds = ed.query(sql);
			//Create the table toplevel header
			string list = @"<tr class=""subHeader"">
                    <td align=""left""></td>
                    <td align=""left"" class=""subHeader"" nowrap>Link Name</td>
                    <td align=""left"" class=""subHeader"">URL</td>
                    <td align=""left""></td>
                 </tr>
                 <tr><td align=""left"" height=""1"" bgcolor=""black"" colspan=""4""></td></tr>";

			if(ds.Tables.Count>0 && ds.Tables[0].Rows.Count>0)
			{
				DataRowCollection rows = ds.Tables[0].Rows;
				string id;
				string url;
				foreach(DataRow row in rows)
				{
					id = row["RVLinkId"].ToString();
					url = row["RVLinkUrl"].ToString();
					Regex r = new Regex(@"\w+:\/\/");
					if(url != null)
					{
						if(!r.IsMatch(url))
						{
							url = "http://" + url;
						}
					}
					// Input ids take the form "<column>_<RVLinkId>", and submit splits them on '_'
					// to find the row and column to update.
					list += @"<tr id=""link_"+id+@""" onclick=""javascript:colorBack(this,'rowList','#ffff90','#e1e1e1');"" onmouseover=""javascript:setCursor(this,'hand');"" title=""Click to select this link"">";
					
					list += @"<td align=""left""><img src=web_page.gif width=15 height=16 align=absmiddle></td>";
					
					// The name and the URL are HTML-encoded because they sit inside a quoted value
					// attribute.
					list += @"<td><input type=""text"" id=""RVLinkName_"+id+@""" class=""content"" size=""29"" maxlength=""50"" value="""+HttpUtility.HtmlEncode(row["RVLinkName"].ToString())+@""" title=""Enter a name for this link""></td>";
					
					list += @"<td><input type=""text"" id=""RVLinkUrl_"+id+@""" class=""content"" size=""29"" maxlength=""50"" value="""+HttpUtility.HtmlEncode(url)+@""" title=""Enter a valid URL for this link""></td>";
					list += @"<td align=""left""><a href=""" + GeneralUtils.getVoid() + @""" onclick=""javascript:gotoEditableLink('RVLinkUrl_"+id+@"')"" title=""Click to open a new window for this URL"">Goto URL</a></td>";
					
					list += "</tr>\n";
				}
			}
			else
			{			
				list += @"<tr><td align=""left"" colspan=""4"">No Links</td></tr>";
			}
			list += @"<tr><td align=""left"" height=""1"" bgcolor=""black"" colspan=""4""></td></tr>";
			return list;
		}

		/// <summary>
		/// Submits modified links to the external data storage
		/// </summary>
		/// <param name="atts"></param>
		public void submit(Hashtable atts)
		{
			ExternalData.UpdateQuery updater = ExternalData.getInstance().updateQuery("select * from links");
			Hashtable rowTable;
			DataSet ds = updater.ds;
			// Nothing is written when the table is empty.
			if(ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
			{
				rowTable = new Hashtable(ds.Tables[0].Rows.Count);
				foreach(DataRow dr in ds.Tables[0].Rows)
				{
					rowTable[dr["RVLinkId"].ToString()] = dr;
				}
				
				foreach(System.Collections.DictionaryEntry attr in atts)
				{
					// Keys without '_' are ignored. Only the first two parts are used, so a column
					// name or id must not itself contain '_'.
					if(attr.Key.ToString().IndexOf("_") >= 0)
					{
						string[] tmp = attr.Key.ToString().Split('_');
						string att = tmp[0].ToString();
						string id = tmp[1].ToString();

						// The id must be one of the loaded rows.
						DataRow dr = (DataRow) rowTable[id];
						
						dr[att] = attr.Value;
					}
				}

				// Only changed rows are written, through the commands built in updateQuery.
				updater.adapter.Update(ds);
			}
		}
	}
}
