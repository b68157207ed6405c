using System;
using System.Text;
using System.Data;
using System.Web;
using SelroLia.Lists;
using SelroLia.FieldFormatters;
using SelroLia.Exceptions;

namespace SelroLia.CustomFields
{
	public class BaseCustomField : ICustomField
	{

		protected StringBuilder _sb = null;
		public BaseCustomField()
		{
			_sb = new StringBuilder();
		}

		public virtual string getField(DataRow dr)
		{
			return "";
		}

		/// <summary>
		/// Null or empty input is stored as DBNull; any other string is stored unchanged.
		/// </summary>
		public virtual object getDbValue(string val)
		{
			if (val == null || val.Equals(""))
				return DBNull.Value;
			else
				return val;
		}

		/// <summary>
		/// Trims the passed in string, replaces double quotes with
		/// single quotes and HTML-encodes the result.
		/// </summary>
		protected virtual string cleanStr(string str)
		{
			return HttpUtility.HtmlEncode(str.Trim().Replace("\"", "'"));
		}

		/// <summary>
		/// Adds "..." past max, e.g. max 25 on a 30-character string keeps 25 characters plus
		/// "...", 28 in all; null passes through.
		/// </summary>
		protected virtual string truncateStr(string str, int max)
		{
			if (str != null && str.Length > max)
				return str.Substring(0, max) + "...";
			return str;
		}

		/// <summary>
		/// First tries to retrieve CustomEntryId from the CustomFields table column, if it
		/// is empty, retrieves it from the rvCustomEntryId column
		/// </summary>
		protected virtual string getCustomEntryId(DataRow dr)
		{
			string ceId = dr["CustomFields.rvCustomEntryId"].ToString();
			if (ceId.Equals(""))
				ceId = dr["rvCustomEntryId"].ToString();
			return ceId;
		}
	}
}
