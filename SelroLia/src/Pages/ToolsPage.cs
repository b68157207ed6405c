/*
 * Builds the tools section page by resolving which tool to show, saving that choice in Services,
 * and wrapping the page top, tools menu and page bottom around placeholders that replaceValues
 * resolves by calling back into getValue. The fields set in getPage and getPageArea are the shared
 * state that getValue reads, so they must be set before replaceValues runs. Some tools hand off to
 * other pages from PagesFactory, and others load static HTML.
 */
using System;
using System.Text;

using Outlook = Microsoft.Office.Interop.Outlook;

namespace SelroLia.Pages {
	public class ToolsPage : BasePage {
		/// <summary>
		/// When true, the advanced tools page has the rvInternalOnly.htm fragment inserted at its
		/// marker comment.
		/// </summary>
		private bool _showRvInternal = false;

		private String _whichTool;
		private String _subTool;

		private String _sortCol;
		private bool _asc;

		private Outlook.Application _outlook;

		private StringBuilder _html;

		public ToolsPage() {}

		/// <summary>
		/// Only the distribution lists tool gets a default sort column (RVDLName, ascending), and
		/// every other id gets an empty sort column.
		/// </summary>
		public override String getPage(Outlook.Application outlook, String id, String subId) {
			switch (id) {
				case "rvToolsDL": {
					return getPage(outlook, id, subId, "RVDLName", true);
				}
				case "rvToolsMC": 
				case "rvToolsWL": 
				case "rvToolsPM" :
				case "rvToolsCC" :
				case "rvToolsAT" :
				case "rvToolsMI" :
				case "rvToolsRL" :
				case "rvToolsSPC" : {
					return getPage(outlook, id, subId, "", true);
				}
				default: {
					return getPage(outlook, id, subId, "", true);
				}
			}
		}

		/// <summary>
		/// Resolves the tool key and stores it in Services under "tools" as "id" or "id:subId". For
		/// example, an empty id with "rvToolsCA:rvToolsSPC" already stored gives id rvToolsCA and
		/// subId rvToolsSPC, and the same string is stored back.
		/// </summary>
		public override String getPageArea(string id, string subId) {

			String tool = "";

			// set 'whichTool' so getValue() can initiate the correct page
			// keep track of 'tools' in Services, used to select the correct option from the left-nav
			Services services = Services.getInstance();

			if (id == null || id.Equals("")) {

				// we want to select the last selected tool
				if (services.getData("tools") == null) {
					id = "rvToolsDL";
				} else {
					String data = services.getData("tools").ToString();
					String[] temp = data.Split(':');
					id = temp[0];
					if (temp.Length > 1) {
						subId = temp[1];
					}
				}
			}

			_whichTool = id;
			tool = id;
							
			if (!subId.Equals("")) {
				tool = tool + ":" + subId;
				_subTool = subId;
			} else if ("rvToolsCA".Equals(tool)) {
				tool += ":rvToolsMC";
			}

			services.setData("tools", tool);
			return tool;
		}

		public override String getPage(Outlook.Application outlook, String id, String subId, String sortCol, bool asc) {
			Services services = Services.getInstance();

			_subTool = subId;
			_outlook = outlook;
			_sortCol = sortCol;
			_asc = asc;

			String tool = getPageArea(id, subId);

			// The tools nav image is switched to its on state, and the !rvToolsArea! and
			// !rvShowInbox! markers added below are filled in by getValue.
			_html = new StringBuilder(services.getHtmlPage("pageTop.htm"));
			_html.Replace("nav_tools_off.gif", "nav_tools_on.gif");
			_html.Append(SelroLia.Menus.MenuFactory.getInstance().getMenu(SelroLia.Menus.MenuConstants.MenuTypes.ToolsMenu, tool, tool));
			_html.Append("<div id=\"mainBody\">!rvToolsArea!</div>!rvShowInbox!");
			_html.Append(services.getHtmlPage("pageBottom.htm"));

			return replaceValues(_html.ToString());
		}

		protected override string getValue(string exp) {
			Services services = Services.getInstance();

			String result = "";
			switch (exp) {
				case "rvToolsArea" : {
					switch (_whichTool) {
						case "rvToolsDL" : {
							result = PagesFactory.getInstance().getPage("distributionListsPage").getPage(_outlook, _whichTool, _subTool, _sortCol, _asc);
							break;
						}
						case "rvToolsCA" : {
							// Inside the calculators tool, the sub-tool picks the calculator, and
							// an unrecognised or null sub-tool falls through to the mortgage
							// calculator.
							switch(_subTool) {
								case "rvToolsCC" : {
									result = services.getHtmlPage("commCalc.htm");
									break;
								}
								case "rvToolsSPC" : {
									result = services.getHtmlPage("sellerProfitCalc.htm");
									break;
								}
								case "rvToolsMC" : 
								default : {
									result = services.getHtmlPage("mortCalc.htm");
									
									Options op = Options.getInstance();
									String str1 = op.getOption("jumboAlertAmt") as String;
									result = result.Replace("RV_JUMBO_AMOUNT", str1);
									break;
								}
							};
							break;
						}
						case "rvToolsPM" : {
							// This template goes through replaceValues, so its placeholders are
							// resolved by this same method.
							result = replaceValues(services.getHtmlPage("propertyMapping.htm"));
							break;
						}
						case "rvToolsWL" : {
							result = PagesFactory.getInstance().getPage("links").getPage(_outlook, _whichTool, _subTool);
							break;
						}
						case "rvToolsAT" : {
							result = services.getHtmlPage("advancedTools.htm");
							if (_showRvInternal) {
								result = result.Replace("<!-- rvInternalOnly -->", services.getHtmlPage("rvInternalOnly.htm"));
							}
							break;
						}
						case "rvToolsMI" : {
							result = services.getHtmlPage("myInfo.htm");
							break;
						}
						case "rvToolsRL" : {
							result = PagesFactory.getInstance().getPage("license").getPage(_outlook, _whichTool, _subTool);
							break;
						}
					};
					break;
				}
				case "rvToolSelected" : {
					result = _whichTool;
					break;
				}
				case "RVStateList": {
					SelroLia.Lists.ListFactory factory = SelroLia.Lists.ListFactory.getInstance();
					result = factory.getList(SelroLia.Lists.ListConstants.ListTypes.StateList, Options.getInstance().getOption("RVDefaultState").ToString());
					break;
				}
				case "RVMapUrl" : {
					result = Options.getInstance().getOption("mapUrl").ToString();
					break;
				}
				case "rvShowInbox" : {
					// The showInbox option is cast to bool, so it must hold a boolean value.
					if ((bool)Options.getInstance().getOption("showInbox")) {
						result = services.getHtmlPage("showInbox.htm");
					} else {
						result = services.getHtmlPage("hideInbox.htm");
					}
					break;
				}
			}

			return result;
		}
	}
}
