/*
 * Loads, edits and creates one expense row in the Expenses table for a contact and contact type.
 * The constructor may insert a new row. getProperty and submit load the row lazily through an
 * update query: getProperty formats single fields for display, and submit writes a hash of field
 * values back through the same adapter.
 */
using System;
using System.Collections;
using System.Data;
using SelroLia.Exceptions;
using SelroLia.Cache;
using SelroLia.FieldFormatters;

namespace SelroLia.Expenses
{
	/// <summary>
	/// Summary description for Expense.
	/// </summary>
	public class Expense : IItem
	{
		private string _contactId;
		private string _expId;
		private bool _initalized;
		private ExternalData.UpdateQuery _upQuery;
		private DataRow _expRow;
		private string _contactType;
		private string _newItemFlag;

		/// <summary>
		/// contactType is lowered before use, so it must not be null; the same lowered value is
		/// stored in new rows and used to find them.
		/// </summary>
		public Expense(string contactId, string expId, string contactType)
		{
			_contactId = contactId;
			_expId = expId;
			_initalized = false;
			_contactType = contactType.ToLower();
			_newItemFlag = "edit";

			// Passing "new" inserts a row at once, with an id one above the current maximum, or
			// "1" when the table is empty; a maximum of 41 gives "42". The row holds only the ids,
			// the type and today's date, and the flag becomes "new".
			if(_expId.Equals("new"))
			{
				int newId = 0;
				ExternalData db = ExternalData.getInstance();
				_expId = "1";
				string query = "SELECT MAX(rvExpEntryId) AS maxId FROM Expenses";
				DataSet ds = db.query(query);

				if(ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
				{
					DataRow r = ds.Tables[0].Rows[0];
					if(r["maxId"] != System.DBNull.Value)
					{
						newId = (int)(r["maxId"]) + 1;
						_expId = newId.ToString();
					}
				}

				string date_string;
				DateTime d = System.DateTime.Now;
				date_string = d.ToShortDateString();
				query = "INSERT INTO Expenses(rvExpEntryId,rvExpContactId,rvExpContactType,rvExpDate) VALUES('" + 
						_expId + "','" + sqlSafe(_contactId) + "','" + sqlSafe(_contactType) + "','" + date_string + "')";
				
				db.execute(query);
				
				_newItemFlag = "new";
			}

		}

		public string getProperty(string exp)
		{
			string val;
			SelroLia.FieldFormatters.FieldFormatterFactory factory;
			factory = SelroLia.FieldFormatters.FieldFormatterFactory.getInstance();

			// The row is loaded on first use; if no row matches, the flag stays false and the row
			// stays null.
			if(!_initalized)
			{
				getExpenseRow();
			}

			switch(exp)
			{
				case "rvExpCategoryList":
					// The list properties read a column other than their own name, and the vendor
					// and city lists pass an empty string instead of a stored value.
					val = Lists.ListFactory.getInstance().getList(Lists.ListConstants.ListTypes.ExpenseCategoryList, _expRow["rvExpCategory"].ToString());
					break;


				case "rvExpTypeList":
					val = Lists.ListFactory.getInstance().getList(Lists.ListConstants.ListTypes.ExpenseTypeList, _expRow["rvExpType"].ToString());
					break;

				case "rvExpPaymentList":
					val = Lists.ListFactory.getInstance().getList(Lists.ListConstants.ListTypes.ExpensePaymentList, _expRow["rvExpPayment"].ToString());
					break;

				case "rvExpDate":
					val = System.Convert.ToDateTime(_expRow[exp].ToString()).ToShortDateString();
					break;
				case "rvExpVendorList":
					val = Lists.ListFactory.getInstance().getList(Lists.ListConstants.ListTypes.ExpenseVendorList, "");
					break;
				case "rvExpCityList":
					val = Lists.ListFactory.getInstance().getList(Lists.ListConstants.ListTypes.ExpenseCityList, "");
					break;

				case "rvExpAmount":
					FieldFormatters.IFieldFormatter formatter = factory.getFormatter(FieldFormatters.FieldFormatterFactory.Format.MoneyField);
					val = formatter.formatString(_expRow[exp]);
                    break;

				case "RVNEWITEMFLAG":
					val = _newItemFlag;
					break;
				default:
					// Any other name is read from the column of that name and trimmed; an unknown
					// name throws from the DataRow.
					val = _expRow[exp].ToString().Trim();
					break;
			}
			return val;
		}

		public void submit(Hashtable atts)
		{
			string errors = "";

			if(!_initalized)
			{
				getExpenseRow();
			}

			// Every pair is tried before anything is saved. All failures are joined, one message
			// per line, into one BaseException, and nothing is written; the adapter saves the row
			// only when every field was set.
			IDictionaryEnumerator enumerator = atts.GetEnumerator();
			while (enumerator.MoveNext())
			{
				try
				{
					if(enumerator.Key != null)
					{
						setExpense(enumerator.Key.ToString(), enumerator.Value.ToString());
					}
				}
				catch(System.Exception e)
				{
					errors += e.Message + "\n";
				}
			}

			if(errors.Length > 0)
			{
				throw new BaseException(errors);
			}

			_upQuery.adapter.Update(_upQuery.ds);
		}

		private void setExpense(string exp, string val)
		{
			SelroLia.FieldFormatters.FieldFormatterFactory factory;
			factory = SelroLia.FieldFormatters.FieldFormatterFactory.getInstance();
			switch(exp)
			{
				// These keys are accepted and ignored rather than stored.
				case "rvExpCategoryCmd":
				case "rvExpCatetgoryNew":
				case "rvExpTypeCmd":
				case "rvExpTypeNew":
					break;

				case "rvExpAmount":
					SelroLia.FieldFormatters.IFieldFormatter formatter = factory.getFormatter(FieldFormatters.FieldFormatterFactory.Format.MoneyField);
					_expRow[exp] = formatter.unformatString(val);
					break;

				default:
					_expRow[exp] = val;
					break;
			}
		}

		private void getExpenseRow()
		{
			_expRow = null;

			ExternalData db = ExternalData.getInstance();
			string query;
			// The row must match contact id, entry id and contact type together; a non-integer id
			// becomes NULL in the query text.
			query = "SELECT * FROM Expenses WHERE rvExpContactId = '" + sqlSafe(_contactId) +
						"' AND rvExpEntryId = " + sqlNumber(_expId) + " AND rvExpContactType = '" + sqlSafe(_contactType) + "'";

			_upQuery = db.updateQuery(query);

			if(_upQuery.ds.Tables.Count > 0 && _upQuery.ds.Tables[0].Rows.Count > 0)
			{
				_expRow = _upQuery.ds.Tables[0].Rows[0];
				_initalized =true;
			}
		}

		/// <summary>
		/// Doubles single quotes so that "it's" becomes "it''s" inside an SQL string literal; null
		/// stays null.
		/// </summary>
		private static string sqlSafe(string s)
		{
			return s == null ? null : s.Replace("'", "''");
		}

		private static string sqlNumber(string s)
		{
			int n;
			if(s != null && int.TryParse(s, out n))
			{
				return n.ToString();
			}
			return "NULL";
		}
	}
}
