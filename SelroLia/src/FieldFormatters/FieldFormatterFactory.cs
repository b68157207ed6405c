/*
 * Hands out one shared instance of each field formatter, chosen by the Format enum. The static
 * constructor creates the factory and every formatter before first use, so getInstance never
 * returns null and the same objects serve all callers.
 */
using System;

namespace SelroLia.FieldFormatters
{
	/// <summary>
	/// Summary description for Factory.
	/// </summary>
	public class FieldFormatterFactory
	{
		public enum Format
		{
			MoneyField,
			PercentField,
			DateField,
			SSNField,
			MoneyOrPercentField,
			Integer,
			Decimal
		}
		private static MoneyFormatter _moneyFormatter;
		private static DateFormatter _dateFormatter;
		private static PercentFormatter _percentFormatter;
		private static SSNFormatter _ssnFormatter;
		private static MoneyOrPercentFormatter _moneyOrPercentFormatter;
		private static IntFormatter _intFormatter;
		private static DecimalFormatter _decimalFormatter;
		private static FieldFormatterFactory _me;

		public static FieldFormatterFactory getInstance()
		{
			return _me;
		}

		public IFieldFormatter getFormatter(Format f)
		{
			IFieldFormatter ifm = null;
			// Each enum member maps to its own formatter; a value outside the enum, such as a cast
			// integer, leaves the result null.
			switch(f)
			{
				case Format.MoneyField:
					ifm = _moneyFormatter;
					break;
				case Format.PercentField:
					ifm = _percentFormatter;
					break;
				case Format.DateField:
					ifm = _dateFormatter;
					break;
				case Format.SSNField:
					ifm = _ssnFormatter;
					break;
				case Format.MoneyOrPercentField:
					ifm = _moneyOrPercentFormatter;
					break;
				case Format.Integer:
					ifm = _intFormatter;
					break;
				case Format.Decimal:
					ifm = _decimalFormatter;
					break;
			}

			return ifm;
		}

		/// <summary>
		/// It is private, so the static constructor's instance is the only one.
		/// </summary>
		private FieldFormatterFactory()
		{
		}
		// static constructor
		static FieldFormatterFactory()
		{
			_me = new FieldFormatterFactory();
			_moneyFormatter = new MoneyFormatter();
			_dateFormatter = new DateFormatter();
			_percentFormatter = new PercentFormatter();
			_ssnFormatter = new SSNFormatter();
			_moneyOrPercentFormatter = new MoneyOrPercentFormatter();
			_intFormatter = new IntFormatter();
			_decimalFormatter = new DecimalFormatter();
		}

	}
}
