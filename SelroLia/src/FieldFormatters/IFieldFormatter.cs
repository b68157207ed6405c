/*
 * Declares turning objects into strings, optionally with a Hashtable of arguments, and back again.
 */
using System;
using System.Collections;

namespace SelroLia.FieldFormatters
{
	public interface IFieldFormatter
  {
    String formatString(Object data);
    String formatString(Object data, Hashtable args);
    Object unformatString(String str);
	}
}
