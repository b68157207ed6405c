/*
 * Renders a contact's expenses as HTML table rows with a total, reading them from the Expenses
 * table. The four-argument constructor first deletes every expense row that has no category, for
 * all contacts. getExpense builds the sorted query once, caches the result set and adds a total
 * row from a separate SUM query. deleteAllContactExpenses removes one contact's rows.
 */
using System;
using System.Data;
using System.Web;
using SelroLia.Exceptions;
using SelroLia.FieldFormatters;
using SelroLia.Cache;

namespace SelroLia.Expenses
{
	/// <summary>
	/// Summary description for ExpenseList.
	/// </summary>
	public class ExpenseList
	{
		private DataSet _exp;
		private string _contactId;
		private string _sortCol;
		private bool _asc;
		private string _contactType;

		public ExpenseList()
		{
		}

		public ExpenseList(string contactId, string sortCol, bool asc, string contactType)
		{
			_contactId = contactId;
			_sortCol = sortCol;
			_asc = asc;
			// The type is lowered as Expense lowers it, so lookups match; it must not be null.
			_contactType = contactType.ToLower();
			deleteBlanks();
		}

		public string getExpense(string name)
		{
			string s = "";
			ExternalData db = ExternalData.getInstance();
			string query = "";

			// The query runs only on the first call, and later calls reuse the cached rows, so
			// rows changed after that are not seen by this instance.
			if(_exp == null)
			{
				db = ExternalData.getInstance();

				query = "SELECT * FROM Expenses WHERE rvExpContactId = '" + sqlSafe(_contactId) + 
					"' AND rvExpContactType = '" + sqlSafe(_contactType) + "' ORDER BY ";

				// The chosen column comes first, descending when asc is false, followed by fixed
				// tie-breakers; "date" and any unknown value sort by date. Descending "type" ends
				// the query with "rvExpType DESC,rvExpDate,rvExpCategory,rvExpAmount".
				switch(_sortCol)
				{
					case "category":
						query += "rvExpCategory";
						if(!_asc)
						{
							query += " DESC";
						}
						query += ",rvExpDate,rvExpType,rvExpAmount";
						break;
					case "type":
						query += "rvExpType";
						if(!_asc)
						{
							query += " DESC";
						}

						query += ",rvExpDate,rvExpCategory,rvExpAmount";
						break;
					case "amount":
						query += "rvExpAmount";
						if(!_asc)
						{
							query += " DESC";
						}
						query += ",rvExpDate,rvExpCategory,rvExpType";
						break;

					case "date":
					default:
						query += "rvExpDate";
						if(!_asc)
						{
							query += " DESC";
						}

						query += ",rvExpCategory,rvExpType";
						break;

				}

				_exp = db.query(query);
			}

			string total = "";

			SelroLia.FieldFormatters.IFieldFormatter f = SelroLia.FieldFormatters.FieldFormatterFactory.getInstance().getFormatter(FieldFormatters.FieldFormatterFactory.Format.MoneyField);			

			if(_exp.Tables.Count > 0 && _exp.Tables[0].Rows.Count > 0)
			{
				DataRowCollection rows = _exp.Tables[0].Rows;

				foreach(DataRow row in rows)
				{
					string category = row["rvExpCategory"] as string;
					string type = row["rvExpType"] as string;
					string amount = f.formatString(row["rvExpAmount"].ToString());
					string listEntry = row["rvExpEntryId"].ToString();
					// Each row id joins the lowered contact type and the entry id, so type x and
					// entry 7 give "xExpId_7"; the date link asks for the edit view of that entry.
					s = s + "<tr valign=\"top\" id=\"" + _contactType + "ExpId_" + listEntry + "\" onclick=\"javascript:colorBack(this,'rowList','#bbbbbb','#e1e1e1');\" onmouseover=\"javascript:setCursor(this,'hand');\" title=\"Select this expense\">";
					
					DateTime exp_date = System.Convert.ToDateTime(row["rvExpDate"].ToString());
					s = s + "<td nowrap><a href=\"" + Util.GeneralUtils.getVoid() + "\" onclick=\"vbscript:getContactDetail '" + 
						_contactId + "','expenses:edit?" + listEntry
						 + "'\" title=\"Edit this expense\">" + exp_date.ToShortDateString() + "</a></td>";
					s = s + "<td nowrap>" + HttpUtility.HtmlEncode(category) + "</td>";
					s = s + "<td nowrap>" + HttpUtility.HtmlEncode(type) + "</td>";
					s = s + "<td nowrap align=\"right\">" + amount + "</td>";

					s += "</tr>";
				}
				// Find the total amount of expenses
				query = "SELECT SUM(rvExpAmount) AS total FROM Expenses WHERE rvExpContactId = '" + sqlSafe(_contactId) + 
					"' AND rvExpContactType = '" + sqlSafe(_contactType) + "'";
				

				// The total covers all of this contact's rows of this type and is read again from
				// the table, not summed from the cached rows.
				DataSet totals = db.query(query);
				if(totals.Tables.Count > 0 && totals.Tables[0].Rows.Count > 0)
				{
					DataRow r = totals.Tables[0].Rows[0];
					
					total = f.formatString(r["total"].ToString());
				}

			}
			else
			{
				// With no rows, no total is queried, so total stays empty and the total row below
				// is left out.
				s += "<tr><td colspan=\"4\">No Expenses</td></tr>";
			}

			s += "<tr><td colspan=\"4\" bgcolor=\"black\" height=\"1\"></td></tr>";

			if(!total.Equals(""))
			{
				s = s + "<tr><td colspan=\"2\"></td><td align=\"right\" class=\"boldLabel01\">Total</td><td align=\"right\">" +
							total + "</td></tr>";
			}

			return s;
		}

		public void deleteAllContactExpenses(string id)
		{
			ExternalData db = ExternalData.getInstance();
			// Deletes rows of every contact type for this id.
			db.execute("DELETE FROM Expenses WHERE rvExpContactId='" + sqlSafe(id) + "'");
		}

		private void deleteBlanks()
		{
			ExternalData db = ExternalData.getInstance();
			db.execute("DELETE FROM Expenses WHERE rvExpCategory IS NULL OR rvExpCategory=''");
		}

		private static string sqlSafe(string s)
		{
			return s == null ? null : s.Replace("'", "''");
		}
	}
}
