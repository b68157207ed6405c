/*
 * Declares building a menu into a StringBuilder and returning its definition as a DataSet.
 */
using System;
using System.Text;
using System.Data;

namespace SelroLia.Menus
{
  public interface IMenu
  {
    StringBuilder buildMenu(String selected);
    DataSet getMenuXML();
  }
}
