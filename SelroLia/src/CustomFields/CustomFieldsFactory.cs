/*
 * Singleton that maps a field-type name to a new renderer object. The static constructor builds
 * the one instance when the type is first used, so getInstance does not return null.
 */
using System.Text;
using SelroLia.Contacts;
using SelroLia.Lists;
using SelroLia.Exceptions;
using SelroLia.FieldFormatters;

namespace SelroLia.CustomFields
{
	public class CustomFieldsFactory
	{
		private StringBuilder _sb;
		private static CustomFieldsFactory _me;

		public static CustomFieldsFactory getInstance()
		{
			return _me;
		}

		private CustomFieldsFactory()
		{
			_sb = new StringBuilder();
		}

		/// <summary>
		/// Each call returns a new renderer, so renderers never share the StringBuilder they
		/// inherit from BaseCustomField. A null or unknown type matches no case and throws
		/// BaseException naming the type.
		/// </summary>
		public ICustomField getCustomField(string fieldType)
		{
			switch (fieldType)
			{
				case CustomFieldsConstants.FIELD_TYPE_TEXTFIELD:
					return new CustomTextField();
				case CustomFieldsConstants.FIELD_TYPE_TEXTBOX:
					return new CustomTextBox();
				case CustomFieldsConstants.FIELD_TYPE_DROP_DOWN:
					return new CustomDropDownList();
				case CustomFieldsConstants.FIELD_TYPE_MULTIPLE_LIST:
					return new CustomMultipleList();
				case CustomFieldsConstants.FIELD_TYPE_CHECKBOX:
					return new CustomCheckBox();
				case CustomFieldsConstants.FIELD_TYPE_CURRENCY:
					return new CustomCurrency();
				case CustomFieldsConstants.FIELD_TYPE_DATE:
					return new CustomDate();
				case CustomFieldsConstants.FIELD_TYPE_DATE_TIME:
					return new CustomDateTime();
				case CustomFieldsConstants.FIELD_TYPE_TIME:
					return new CustomTime();
				case CustomFieldsConstants.FIELD_TYPE_READ_ONLY:
					return new CustomReadOnly();
			}
			throw new BaseException("Unhandled field type: " + fieldType);
		}

		static CustomFieldsFactory()
		{
			_me = new CustomFieldsFactory();
		}
	}
}
