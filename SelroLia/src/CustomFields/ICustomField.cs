/*
 * Declares reading a string from a DataRow and converting a string to a database value.
 */
using System.Data;

namespace SelroLia.CustomFields
{
  public interface ICustomField
  {
    string getField(DataRow dr);
    object getDbValue(string val);
  }
}
