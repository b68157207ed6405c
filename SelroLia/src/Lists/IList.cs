/*
 * Declares producing a list as one string from a selected-value string.
 */
using System;
using System.Collections;

namespace SelroLia.Lists
{
  public interface IList
  {
    String getList(String selectedValue);
  }
}
