/*
 * Declares building page text from the Outlook application and an ID pair, optionally sorted by
 * column and direction, plus area and sub-ID getters.
 */
using System;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace SelroLia.Pages
{
  public interface IPage
  {
    String getPage(Outlook.Application outlook, String id, String subId);
    String getPage(Outlook.Application outlook, String id, String subId, String sortCol, bool asc);
    String getPageArea(String id, String subId);
    String getSubId();
  }
}
