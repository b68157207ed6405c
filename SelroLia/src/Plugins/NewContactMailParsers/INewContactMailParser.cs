/*
 * Declares a plugin that tests a Redemption SafeMailItem and parses it into a Hashtable for a
 * contact type.
 */
using System.Collections;
using Redemption;

namespace SelroLia.Plugins.NewContactMailParsers
{
  public interface INewContactMailParser : IAgentOutlookPlugin
  {
    bool handlesMail(SafeMailItem smi);
    Hashtable parseMail(SafeMailItem smi, string contactType);
  }
}
