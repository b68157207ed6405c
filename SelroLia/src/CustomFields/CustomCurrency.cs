/*
 * Renders a currency custom field as a text input whose value is formatted by the MoneyField
 * formatter. getDbValue reverses that formatting when the value is stored.
 */
using System;
using System.Data;
using SelroLia.Lists;
using SelroLia.FieldFormatters;

using SelroLia.Exceptions;

namespace SelroLia.CustomFields
{
	public class CustomCurrency : BaseCustomField
	{

		public CustomCurrency() 
		{}

		public override string getField(DataRow dr)
		{
			_sb.Append("<tr><td class=label>");
			_sb.Append(cleanStr(dr["rvCustomName"].ToString()));
			_sb.Append("</td><td class=content><input type=text id=\"rvCustomEntryId_");
			_sb.Append(getCustomEntryId(dr));
			_sb.Append("\" value=\"");
			try 
			{
				IFieldFormatter mfFormatter; 
				FieldFormatterFactory ffFactory = FieldFormatterFactory.getInstance();
				mfFormatter = ffFactory.getFormatter(FieldFormatterFactory.Format.MoneyField);
				// An empty rvCustomContactId means there is no per-contact value, so the default
				// in rvCustomValues is shown; otherwise the stored rvCustomFieldValue is shown.
				if (dr["rvCustomContactId"].ToString().Equals(""))
					_sb.Append(cleanStr(mfFormatter.formatString(dr["rvCustomValues"])));
				else
					_sb.Append(cleanStr(mfFormatter.formatString(dr["rvCustomFieldValue"])));
			} 
			catch 
			{
				// If getting the formatter or formatting throws, zero is shown in the current
				// culture's currency format, for example "$0.00" under en-US.
				double dbl = 0;
				_sb.Append(dbl.ToString("C"));
			}

			_sb.Append("\" size=40 maxlength=50></td></tr>");

			return _sb.ToString();
		}
		
		/// <summary>
		/// Converts the passed in string value into a money value using
		/// the money field formatter.
		/// </summary>
		public override object getDbValue(string val)
		{
			// empty value, store null
			if (val == null || val.Equals(""))
				return DBNull.Value;

			IFieldFormatter mfFormatter; 
			FieldFormatterFactory ffFactory = FieldFormatterFactory.getInstance();
			mfFormatter = ffFactory.getFormatter(FieldFormatterFactory.Format.MoneyField);
			// Empty input is stored as DBNull; any other input is unformatted and returned as a
			// string, not a number.
			return mfFormatter.unformatString(val).ToString();
		}
	}
}
