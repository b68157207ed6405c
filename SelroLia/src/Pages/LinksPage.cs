/*
 * Renders links.htm, filling its placeholders from a Links object built for subId. getPage must
 * run before getValue, because _links is only assigned there.
 */
using SelroLia.Links;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace SelroLia.Pages
{
	public class LinksPage : BasePage
	{
		private SelroLia.Links.Links _links;

		public LinksPage()
		{}

		/**
		 * @override
		 */
		public override string getPage(Outlook.Application outlook, string id, string subId)
		{
			string page;

			Services serv = Services.getInstance();

			this._links = new SelroLia.Links.Links( subId );

			page = serv.getHtmlPage( "links.htm" );

			return replaceValues( page );
		}

		/**
		 * @override
		 */
		protected override string getValue( string prop)
		{
			return _links.getValue( prop );
		}
	}
}
