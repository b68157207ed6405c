/*
 * Returns the licence error template unchanged, with no placeholder replacement; all arguments are
 * ignored.
 */
using SelroLia.Lists;
using SelroLia.Contacts;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace SelroLia.Pages
{
	public class LicenseErrorPage : BasePage
	{
		public LicenseErrorPage()
		{}

		public override string getPage(Outlook.Application outlook, string id, string subId)
		{
			Services serv = Services.getInstance();
			string page = serv.getHtmlPage( "licenseError.html" );

			return page;
		}
	}
}
