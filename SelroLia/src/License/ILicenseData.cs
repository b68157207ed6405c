/*
 * Declares looking up an untyped property value by its string name.
 */
using System;

namespace SelroLia.License
{
  public interface ILicenseData
  {
    Object getProperty(String name);
  }
}
