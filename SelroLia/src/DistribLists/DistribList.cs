/*
 * Produces the values and HTML fragments of the distribution-list page, keyed by template tokens
 * passed to getDistrib. The constructor loads the selected list's row through Distrib and deletes
 * every nameless list. Some tokens depend on others run earlier on the same instance:
 * RVCONTACTTYPELIST sets _contactType, which RVDLFilterList and RVDLStatusList read, and
 * RVDLFilterList sets _filterChoice, which RVDLParamArea reads. RVDLList renders a table of all
 * lists, sorted by the column and direction given to the constructor.
 */
using System;
using System.Data;
using System.Text;

using SelroLia.Lists;
using SelroLia.Util;

namespace SelroLia.DistribLists
{
   public class DistribList
   {
      /// <summary>
      /// The sort column is appended as is to the ORDER BY clause in getList.
      /// </summary>
      private string _sortCol;
      private bool _asc;
      private string _subId;
      private DataRow _row;
      private string _contactType;
      private string _statusChoice;
      private string _filterChoice;
      private StringBuilder _sb;

      public DistribList(string id, string subId, string sortCol, bool asc)
      {
         _row = null;
			
         // Defaults to sorting by list name.
         if (sortCol == null || sortCol.Equals(""))
            sortCol = "RVDLName";
         if (asc.Equals(null))
            asc = true;
			
         _sortCol = sortCol;
         _asc = asc;
         _subId = subId;

         // Only a concrete id loads a row; null, "", "new" and "list" leave _row null, which every
         // getDistrib branch treats as a blank form.
         if (_subId != null && !_subId.Equals("new")
            && !_subId.Equals("") && !_subId.Equals("list"))
         {
            _row = getRows(_subId);
         }

         // Runs on every construction, so lists saved without a name are removed before the page
         // is built.
         deleteBlanks();

         // Defaults used until RVCONTACTTYPELIST overrides _contactType.
         _contactType = "Agent";
         _statusChoice = "None";
      }

      public string getDistrib(string exp)
      {
         string ret = "";

         string contactType = "", filterType, status;
         switch (exp)
         {
            case "RVCONTACTTYPELIST":
               contactType = "Agent";
               if (_row != null)
                  contactType = _row["RVDLContactType"].ToString();
               ret = ListFactory.getInstance().getList(ListConstants.ListTypes.ContactTypeList, contactType);
               // Saved for the later filter and status tokens.
               _contactType = contactType;
               break;
            case "RVDLParamArea":
               // contactType is reused here to hold the saved filter parameter, which preselects
               // the dropdown or fills the text box.
               contactType = "";
               if (_row != null)
                  contactType = _row["RVDLFilterParam"].ToString();

               // If RVDLFilterList has not run yet, _filterChoice is null, and a switch on a null
               // string falls to default.
               switch (_filterChoice)
               {
                  case "State":
                     ret = "<select id=\"RVDLFilterParam\">";
                     ret += ListFactory.getInstance().getList(ListConstants.ListTypes.StateList, contactType);
                     ret += "</select>"; 						
                     break;
						
                  case "Listing Agent":
                  case "Selling Agent":
                     ret = "<select id=\"RVDLFilterParam\">";
                     ret += ListFactory.getInstance().getList(ListConstants.ListTypes.AgentList, contactType);
                     ret += "</select>"; 								
                     break;
						
                  // Filters without a dropdown get a disabled grey text box that shows the saved
                  // parameter.
                  default:
                     ret = "<input type=\"text\" id=\"RVDLFilterParam\" class=\"textfield01\" size=\"12\" maxlength=\"100\" \r\n";
                     ret += "                value=\"" + contactType + "\" disabled style=\"background-color:#e1e1e1\"\r\n";
                     ret += "                title=\"Enter the filter parameters\">";
                     break;
               }
               break;
				
            case "RVDLFilterList":
               filterType = "None";
               if (_row != null)
                  filterType = _row["RVDLFilter"].ToString();
               ret = "<select id=\"RVDLFilter\" onchange=\"javascript:clearObject('RVDLFilterParam',this.id,'==','None');\">";
               // The filter options are narrowed by _contactType, and the chosen filter is kept in
               // _filterChoice for RVDLParamArea.
               ret += ListFactory.getInstance().getList(ListConstants.ListTypes.DLFiltersList, filterType, _contactType);
               ret += "</select>";
               _filterChoice = filterType;
               break;
				
            case "RVDLStatusList":
               // Only buyer, seller, lessee and lessor types get a six-row multi-select of
               // statuses, preselected from the stored value or "Prospect"; every other type,
               // including the default Agent, gets a single "None" option.
               switch (_contactType)
               {
                  case "Buyer":
                  case "Seller":
                  case "Buyer and Seller":
                  case "Lessee":
                  case "Lessor":
                     status = "Prospect";
                     if (_row != null)
                        status = _row["RVDLContactStatus"].ToString();
                     ret = "<select id=\"RVDLContactStatus\" size=\"6\" multiple>";
                     ret += ListFactory.getInstance().getList(ListConstants.ListTypes.DLStatusList, status, _contactType);
                     ret += "</select>";
                     _statusChoice = status;
                     break;

                  default:
                     ret = "<select id=\"RVDLContactStatus\" size=\"1\" multiple>\r\n                  <option value=\"None\">None</option></select>";
                     break;					
               }	
               break;
				
            case "RVDLList":
               ret = getList();
               break;
				
            case "RVDLName":
               ret = "";
               if (_row != null)
                  ret = _row["RVDLName"].ToString();
               break;
				
            case "RVDLFilterParam":
               ret = "";
               if (_row != null)
                  ret = _row["RVDLFilterParam"].ToString();
               break;
				
            case "RVDLId":
               // Returns the raw sub-id, which may be "new", "list" or empty.
               ret = _subId;
               break;
				
            case "rvShowEdit":
               ret = "none";
               if (_row != null)
                  ret = "inline";
               break;
				
            case "rvDLSaveLabel":
               ret = "Save";
               if (_row != null)
                  ret = "Save Changes";
               break;
				
            case "rvOtherJavascript":
               ret = "";
               // Highlights the selected list's row in the table.
               if (_row != null)
                  ret =	"javascript:colorBack(getObj('dlrow_" + _row["RVDLId"] + "'),'rowList','#cccccc','#E1E1E1');";
               // "new" and "edit_" ids open the edit panel; newItemFlag is 'new' only for "new"
               // and 'edit' for everything else.
               if (_subId.Equals("new") || _subId.StartsWith("edit_"))
                  ret += "showDistributionEdit();";
               if (_subId.Equals("new"))
                  ret += "newItemFlag='new';";
               else
                  ret += "newItemFlag='edit';";
               break;
         }
         return ret;
      }

      /// <summary>
      /// Renders one table row per stored list. The secondary sort by name applies only when the
      /// main column is not the name; for example, "RVDLContactType" descending gives "ORDER BY
      /// RVDLContactType DESC,RVDLName ASC".
      /// </summary>
      private string getList()
      {
         _sb = new StringBuilder();
         DataSet ds = null;
         ExternalData ed = ExternalData.getInstance();
         String sql = "SELECT * FROM DistributionLists ORDER BY " + _sortCol;
         if (_asc)
            sql += " ASC";
         else
            sql += " DESC";

         if (!_sortCol.Equals("RVDLName"))
            sql += ",RVDLName ASC";

         ds = ed.query(sql);

         if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
         {
            DataRowCollection rows = ds.Tables[0].Rows;

            // counter gives each row its slot in the client-side emailCountArray: the icon's
            // onload stores "cnt_<id>" at that slot, naming the span that will show the email
            // count.
            int counter = 0;

            foreach (DataRow row in rows)
            {
               string rowId = row["RVDLId"].ToString();

               _sb.Append("<tr class=distribRow id=dlrow_");
               _sb.Append(rowId);
               _sb.Append(" valign=middle><td nowrap class=boldLabel01><a href=" + GeneralUtils.getVoid() + " title=\"Send mass email\"");
               _sb.Append(" onclick=\"vbscript:getDiv pageBody,'','tools','rvToolsDL','send_");
               _sb.Append(rowId);
               _sb.Append("'\"><img src=create_dl.gif width=15 height=15 align=absmiddle");
               _sb.Append(" onload=\"javascript:emailCountArray[");
               _sb.Append(counter.ToString());
               _sb.Append("]='cnt_");
               _sb.Append(rowId);
               _sb.Append("';\"><b><span id=cnt_");
               _sb.Append(rowId);
               _sb.Append("></span></b></a></td><td nowrap><a href=" + GeneralUtils.getVoid() + " title=\"Edit this entry\"");
               _sb.Append(" onclick=\"vbscript:getObj('RVDLId').value='");
               _sb.Append(rowId);
               _sb.Append("':getDiv pageBody,'','tools','rvToolsDL','edit_");
               _sb.Append(rowId);
               _sb.Append("'\">");
               _sb.Append(row["RVDLName"].ToString());
               _sb.Append("</a></td><td nowrap>");
               _sb.Append(row["RVDLContactType"].ToString());
               _sb.Append("</td><td nowrap>");
               _sb.Append(buildStatusList(row["RVDLContactStatus"].ToString()));
               _sb.Append("</td><td nowrap>");
               _sb.Append(row["RVDLFilter"].ToString());
               _sb.Append("</td>");
					
               string filterType = row["RVDLFilter"].ToString();
               // Agent filters store a contact id as their parameter, so the cell shows that
               // contact's name; an empty id gives an empty cell.
               if (filterType.Equals("Listing Agent") || filterType.Equals("Selling Agent"))
               {
                  string contactId = row["RVDLFilterParam"].ToString();
                  if (!contactId.Equals(""))
                  {
                     Contacts.Contact c = new Contacts.Contact(contactId);
                     _sb.Append("<td nowrap>");
                     _sb.Append(c.getProperty("RVContactName"));
                     _sb.Append("</td>");
                  }
                  else
                  {
                     _sb.Append("<td nowrap></td>");
                  }
               }
               else
               {
                  _sb.Append("<td nowrap>");
                  _sb.Append(row["RVDLFilterParam"].ToString());
                  _sb.Append("</td>");
               }
               _sb.Append("</tr>");

               counter++;
            }
         }
         else
         {
            // colspan 6 matches the six cells each list row has.
            _sb.Append("<tr><td colspan=6>No Distribution Lists</td></tr>");
         }
         return _sb.ToString();
      }

      /// <summary>
      /// Joins multi-status values for display; "Prospect|Active" becomes "Prospect&amp;Active",
      /// and "All" passes through unchanged.
      /// </summary>
      private string buildStatusList(string val)
      {
         return val.Replace("|", "&");
      }
		
      /// <summary>
      /// Returns null when Distrib finds no row for the id.
      /// </summary>
      private DataRow getRows(string entryId)
      {
         Distrib d = new Distrib(entryId);
         return d.getRow();
      }
		
      private void deleteBlanks()
      {
         ExternalData ed = ExternalData.getInstance();
         ed.execute("DELETE FROM DistributionLists WHERE RVDLName IS NULL OR RVDLName=''");
      }
   }
}
