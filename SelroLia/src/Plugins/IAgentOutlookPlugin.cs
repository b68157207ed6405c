/*
 * Declares the name and description that every plugin reports as strings.
 */
using System;

namespace SelroLia.Plugins
{
  public interface IAgentOutlookPlugin
  {
    String getName();
    String getDescription();
  }
}
