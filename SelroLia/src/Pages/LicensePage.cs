/*
 * Shows the licence registration template, filling its placeholders through replaceValues, which
 * calls getValue. Only RVLicenseDetails produces content: table rows built from the current
 * licence and the version option. Every other placeholder becomes an empty string.
 */
using System;
using SelroLia.Lists;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace SelroLia.Pages
{
	/// <summary>
	/// Summary description for LicensePage.
	/// </summary>
	public class LicensePage : BasePage
	{
		public LicensePage()
		{}

		/**
		 * @override
		 */
		public override string getPage(Outlook.Application outlook, string id, string subId)
		{
			string page;
			Services serv = Services.getInstance();

			page = serv.getHtmlPage( "registerLicense.htm" );
			page = this.replaceValues( page );

			return page;
		}

		/**
		 * @override
		 */
		protected override string getValue( string exp )
		{
			string retVal = "";
			SelroLia.License.License license = Services.getInstance().getLicense();

			switch( exp ) {
				case "RVLicenseDetails":
					retVal = "<tr><td class=\"label\" nowrap>Registered Name</td><td class=\"content\">" + license.getProperty( "firstName" ) + " " + license.getProperty( "lastName" ) + "</td></tr>";
					retVal += "<tr><td class=\"label\" nowrap>Email</td><td class=\"content\">" + license.getProperty( "email" ) + "</td></tr>";
					retVal += "<tr><td class=\"label\" nowrap>Max Number of Contacts</td><td class=\"content\">";
					// A contact limit of "0" is shown as "No Limit"; any other value is printed as
					// stored.
					if ( license.getProperty( "numContacts" ).ToString().Equals("0") ) {
						retVal += "No Limit";
					} else {
						retVal += license.getProperty( "numContacts" );
					}
					retVal += "</td></tr>";
					// The version row comes from the options store, not from the licence object.
					retVal += "<tr><td class=\"label\" nowrap>AgentOutlook Version</td><td class=\"content\">" + Options.getInstance().getOption("version") + "</td></tr>";
					break;
				default:
					break;
			}

			return retVal;
		}
	}
}
