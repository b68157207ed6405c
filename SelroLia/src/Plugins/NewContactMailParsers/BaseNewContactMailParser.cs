/*
 * Abstract base that joins the mail parser and plugin interfaces, so each parser decides whether
 * it handles a mail and also describes itself.
 */
using System;

namespace SelroLia.Plugins.NewContactMailParsers {
	[Serializable]
	public abstract class BaseNewContactMailParser : INewContactMailParser, IAgentOutlookPlugin {
		public abstract bool handlesMail(Redemption.SafeMailItem smi);
		public abstract System.Collections.Hashtable parseMail(Redemption.SafeMailItem smi, String contactType);

		public abstract String getName();
		public abstract String getDescription();
	}
}
