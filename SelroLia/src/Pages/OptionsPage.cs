/*
 * Builds the options screen. getPageArea resolves which options area to show, remembers it in
 * Services under "options" so a later call without an id returns to the same area, and appends
 * subId as "area:sub". getPage splits that back into _id and _subId. It then assembles the top
 * template, the options menu, the area body, the inbox panel and the bottom template. Fixed tokens
 * are replaced directly in the StringBuilder before replaceValues calls getValue for the rest. In
 * the main area, setMenuChoices runs before buildMenuChoicesList, which looks up labels in
 * _menuChoices.
 */
using System;
using System.Collections;
using System.Text;
using SelroLia.Lists;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace SelroLia.Pages
{
	public class OptionsPage : BasePage
	{
		/// <summary>
		/// Maps the tab keys found in the contactsMenuChoices option to display labels; filled by
		/// setMenuChoices.
		/// </summary>
		private Hashtable     _menuChoices;
		private StringBuilder _html;
		private string        _id;
		private string        _subId;

		public OptionsPage()
		{}

        /**
         * @override
         */
        public override string getPageArea( string id, string subId ) {
            string pageArea = id;
            Services serv = Services.getInstance();

            // With no id, the last stored area is reused, or the main options page on first use.
            if (id == null || id.Equals("")) {
                if (serv.getData("options") == null){
                    pageArea = PageConstants.OPTIONS_PAGE;
                } else {
                    pageArea = serv.getData("options").ToString();
                }
            }

            // subId must not be null here. Because the stored value may already hold a sub part,
            // "customFields:a" plus subId "b" becomes "customFields:a:b".
            if ( !subId.Equals( "" ) ) {
                pageArea = pageArea + ":" + subId;
            }

            // The combined value is stored, so the next call without an id comes back to this
            // exact area.
            serv.setData("options", pageArea);

            return pageArea;
        }

		/**
		 * @override
		 */
		public override string getPage(Outlook.Application outlook, string id, string subId)
		{
			Services serv = Services.getInstance();

			_id       = getPageArea( id, subId );
			_subId    = subId;
			// The split is at the first colon only: "customFields:a:b" gives _id "customFields"
			// and _subId "a:b".
			int location = _id.IndexOf(":");
			if ( location != -1 ) {
				_subId    = _id.Substring( location + 1 );
				_id       = _id.Substring( 0, location );
			}

			_html = new StringBuilder(serv.getHtmlPage("pageTop.htm"));
			_html.Replace("nav_options_off.gif", "nav_options_on.gif");
			_html.Append( SelroLia.Menus.MenuFactory.getInstance().getMenu(SelroLia.Menus.MenuConstants.MenuTypes.OptionsMenu, _id ) );

			Options option                                           = Options.getInstance();
			string logLevel                                          = Options.getInstance().getOption("logLevel").ToString();
			string logDir                                            = Options.getInstance().getOption("logDirectory") as String;
			String jumboAlertAmount                                  = Options.getInstance().getOption("jumboAlertAmt") as String;
			String pageName                                          = Options.getInstance().getOption("rvStartPage") as String;
			String mapUrl                                            = Options.getInstance().getOption( "RVOptionMapUrl" ) as String;
			String menuChoices                                       = Options.getInstance().getOption( "contactsMenuChoices" ) as String;

			// Areas other than these two get only the menu, the inbox panel and the page frame.
			switch ( _id ) {
				case PageConstants.OPTIONS_PAGE:
					setMenuChoices();
					_html.Append(serv.getHtmlPage("options.htm"));
					// These tokens are replaced directly here. The list factory builds each
					// selection list around the current option value.
					_html.Replace("RV_LOG_LEVEL", SelroLia.Lists.ListFactory.getInstance().getList(SelroLia.Lists.ListConstants.ListTypes.LogLevelList, logLevel));
					_html.Replace("RV_LOG_DIRECTORY", logDir);
					_html.Replace("RV_JUMBO_ALERT_AMT", jumboAlertAmount);
					_html.Replace("!rvStartPage!", SelroLia.Lists.ListFactory.getInstance().getList(SelroLia.Lists.ListConstants.ListTypes.StartPageList, pageName));
					_html.Replace("RV_MAP_URL_LIST", SelroLia.Lists.ListFactory.getInstance().getList(SelroLia.Lists.ListConstants.ListTypes.MapUrlList, mapUrl));
					_html.Replace("!rvMenuChoicesList!", buildMenuChoicesList( menuChoices ));
                    _html.Replace("!rvCustomContactName!", option.getOption("customContactName").ToString() );
                    _html.Replace("!rvContactsMenuChoices!", menuChoices);
					
					break;
				case "customFields":
					_html.Append( serv.getHtmlPage( "optionsCustom.htm" ) );
					break;
			}

			// The showInbox option is cast to bool, so it must hold a boolean.
			if ( (bool)Options.getInstance().getOption( "showInbox" ) ) {
				_html.Append( Services.getInstance().getHtmlPage( "showInbox.htm" ) );
			} else {
				_html.Append( Services.getInstance().getHtmlPage( "hideInbox.htm" ) );
			}

			_html.Append(serv.getHtmlPage("pageBottom.htm"));

			return replaceValues( _html.ToString() );
		}

		protected override string getValue( string prop )
		{
			string retVal = "";
			// In the main area, each placeholder name is read as an option key. In customFields,
			// only rvCustomFieldsList has content, built from _subId on each call.
			switch(_id){
				case PageConstants.OPTIONS_PAGE:
					retVal = Options.getInstance().getOption(prop).ToString();
					break;
				case "customFields":
					switch ( prop ) {
						case "rvCustomFieldsList":
							SelroLia.CustomFields.CustomFields customFields = new SelroLia.CustomFields.CustomFields( _subId );
							retVal = customFields.getValue( "rvCustomFieldsList" );
							break;
                    }
					break;
			}
			return retVal;
		}

		/// <summary>
		/// Each '|'-separated entry ends in two characters. The last two are dropped to get the
		/// key, and a final '1' marks the box checked. Checkbox and span ids are numbered from 1 in
		/// entry order (cb1, col1, ...). An entry shorter than two characters, or a key missing
		/// from _menuChoices, throws.
		/// </summary>
		private String buildMenuChoicesList( string menuChoices ) {
			StringBuilder retVal = new StringBuilder();

			string value    = "";
			bool   checked0 = false;

			string[] choices = menuChoices.Split( new char[] { '|' } );
			if ( choices.Length > 0 ) {
				for( int i = 0; i < choices.Length; i++ ) {
					value    = choices[i].Substring( 0, choices[i].Length-2 );
					checked0 = choices[i].EndsWith( "1" );
					retVal.Append( "<span title=\"Click to select this tab\" id=\"col" );
					retVal.Append( Convert.ToString( i+1 ) );
					retVal.Append( "\" class=\"contactsSpan\"><input id=\"cb" );
					retVal.Append( Convert.ToString( i+1 ) );
					retVal.Append( "\" type=\"checkbox\" onclick=\"javascript:buildMenuChoices();\" title=\"Click to enable/disable tab\" value=\"" );
					retVal.Append( value );
					retVal.Append( "\"" );
					if ( checked0 ) {
						retVal.Append( " checked" );
					}
					retVal.Append( ">" );
					retVal.Append( _menuChoices[value].ToString() );
					retVal.Append( "<br></span>" );
				}
			}

			return retVal.ToString();
		}

		private void setMenuChoices() {
			_menuChoices = new Hashtable();
			_menuChoices.Add( "buyers"  , "Buyers"             );
			_menuChoices.Add( "sellers" , "Listings/Sellers"   );
			_menuChoices.Add( "renters" , "Lessees"            );
			_menuChoices.Add( "lessors" , "Lessors"            );
			_menuChoices.Add( "agents"  , "Agents/Brokers"     );
			_menuChoices.Add( "others"  , "Other"              );
			_menuChoices.Add( "personal", "Personal"           );
			// The custom tab's label is whatever the customContactName option holds.
			_menuChoices.Add( "custom"  , Options.getInstance().getOption("customContactName"));
		}
	}
}
