/*
 * Base for the field formatters: subclasses supply the one-argument format and the parse, and the
 * overload that takes arguments ignores them unless overridden.
 */
using System;
using System.Collections;

namespace SelroLia.FieldFormatters
{
	/// <summary>
	/// Summary description for BaseFieldFormatter.
	/// </summary>
	public abstract class BaseFieldFormatter : IFieldFormatter
	{
		public abstract string formatString(Object data);
		public abstract Object unformatString(string str);
	
		public virtual string formatString(Object data, Hashtable args)
		{
			return formatString(data);
		}
	}
}
