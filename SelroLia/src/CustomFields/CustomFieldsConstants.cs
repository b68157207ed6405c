/*
 * Holds string constants: the field-type names that CustomFieldsFactory matches to choose a
 * renderer, and key names for custom-field parameters.
 */
namespace SelroLia.CustomFields
{
	public abstract class CustomFieldsConstants
	{
		/// <summary>
		/// These texts must match exactly, because the factory's switch is case-sensitive. A type
		/// string that differs in case or spacing makes getCustomField throw.
		/// </summary>
		public const string FIELD_TYPE_TEXTFIELD = "Text Field";
		public const string FIELD_TYPE_TEXTBOX = "Text Box";
		public const string FIELD_TYPE_DROP_DOWN = "Drop Down List";
		public const string FIELD_TYPE_MULTIPLE_LIST = "Multiple List";
		public const string FIELD_TYPE_CHECKBOX = "Check Box";
		public const string FIELD_TYPE_CURRENCY = "Currency";
		public const string FIELD_TYPE_DATE = "Date";
		public const string FIELD_TYPE_DATE_TIME = "Date & Time";
		public const string FIELD_TYPE_TIME = "Time";
		public const string FIELD_TYPE_READ_ONLY = "Read Only";


		/// <summary>
		/// Key names for the main area, sub-area, contact id and sub id of a custom field.
		/// </summary>
		public const string FIELD_INDEX_MAIN_AREA = "mainArea";
		public const string FIELD_INDEX_SUB_AREA = "subArea";
		public const string FIELD_INDEX_CONTACT_ID = "contactId";
		public const string FIELD_INDEX_SUB_ID = "subId";

		public const string CUSTOM_FIELDS_PARAMS = "customFieldsParams";
	}
}
