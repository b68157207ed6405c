/*
 * Renders a two-row HTML tab menu: a top row of tabs with action buttons, and a sub row for the
 * selected tab. getNavElements sorts the rows from getMenuXML, which subclasses override, into
 * spacer, top, sub and action groups using the type column. Override settings made before
 * buildMenu can reorder or hide top tabs and rename the custom tab. buildMenu parses
 * "primary:secondary" and falls back to the first tab or first sub item when the choice is absent.
 * The output buffer and the row lists are filled on each call and never cleared, so a second call
 * appends to the earlier output.
 */
using System;
using System.Text;
using System.Collections;
using System.Data;
using SelroLia.Exceptions;
using SelroLia.Navigation;
using SelroLia.Util;

namespace SelroLia.Menus
{
	public class BaseMenu : IMenu
	{
		/// <summary>
		/// The buffer itself is returned by buildMenu, not a copy, and it is kept across calls.
		/// </summary>
		private StringBuilder _menu;
		
		/// <summary>
		/// Visible top tabs in display order, taken either from _topNavTemp or from the override.
		/// </summary>
		private ArrayList _topNav;
		
		/// <summary>
		/// Maps a top tab id to the ArrayList of its sub rows, in XML order.
		/// </summary>
		private Hashtable _subNav;
		
		private ArrayList _action;

		private string _spacer;

		/// <summary>
		/// Pipe-separated entries, each an id followed by a two-character suffix ending in the
		/// visibility flag.
		/// </summary>
		private string _override;

		/// <summary>
		/// Every top row from the XML, before any override is applied.
		/// </summary>
		private ArrayList _topNavTemp;

		private string _customContactName;

		public BaseMenu()
		{
			
			_topNavTemp = new ArrayList();
			_subNav = new Hashtable();
			_action= new ArrayList();
			_menu = new StringBuilder();
			_spacer = "";
			
		}
		
		public virtual StringBuilder buildMenu(string selected) 
		{
			string primary = "";
			string secondary = "";
			
			// Example: "details:info" gives primary "details" and secondary "info". "offers" gives
			// primary "offers" and an empty secondary. In "a:b:c" the "c" is ignored.
			if (selected.IndexOf(":") != -1)
			{
				string[] menu = selected.Split(':');
				
				if (menu.Length > 0)
				{	
					primary = menu[0];
				}
				
				if (menu.Length > 1)
				{		
					secondary = menu[1];
				}
			}
			else
			{
				primary = selected;
			}
			
			// Must run before the checks below, because it fills _topNav, _subNav, _action and
			// _spacer.
			getNavElements();
			
			//append spacer
			if (!_spacer.Equals(""))
			{
				// The spacer row's label is written raw as the cell height, which adds vertical
				// space above the menu.
				_menu.Append("<table><tr><td height=");
				_menu.Append(_spacer);
				_menu.Append("></td></tr></table>");
			}
			
			if (_topNav.Count > 0)
			{
				bool found = false;
				
				foreach (DataRow temp in _topNav)
				{
					if (((string)temp["id"]).Equals(primary))
					{
						found = true;
						break;
					}
				}
				
				// An empty primary, or one naming a tab the override hid, selects the first
				// visible tab instead.
				if (primary.Equals("") || !found)
				{
					primary = (string)((DataRow)_topNav[0])["id"];
				}
				
				DataRow topElement = (DataRow)_topNav[0];
				DataRow lastElement = (DataRow)_topNav[_topNav.Count-1];
				
				_menu.Append("<div id=menuSpace><table cellspacing=0 cellpadding=0 border=0 width=100%><tbody><tr valign=middle>");
								
				// Each divider after an unselected tab is written as XX_PLACE_HOLDER_XX and
				// resolved when the next tab is drawn. A selected tab that is not first turns it
				// into topnav_sp.gif, and an unselected tab turns it into topnav_dv.gif. Example:
				// with tabs A, B and C and B selected, A writes a placeholder, B turns it into
				// topnav_sp.gif, and C, being last, writes topnav_sp.gif directly. Replace works
				// on the whole buffer.
				foreach (DataRow element in _topNav)
				{
					if (((string)element["id"]).Equals(primary))
					{						
						//top element
							
						_menu.Append("<td class=topnav_co><img src=topnav_sl.gif width=2 height=25></td>\r\n              <td class=topnav_co><img src=topnav_sm.gif width=2 height=25></td>\r\n              <td class=topnav_sm nowrap>");
							
						_menu.Append((string)element["label"]);
							
						_menu.Append("</td>\r\n              <td class=topnav_co><img src=topnav_sm.gif width=2 height=25></td>\r\n              <td class=topnav_co><img src=topnav_sr.gif width=13 height=25></td>");
							
						// The first tab has no divider before it to resolve.
						if (!element.Equals(topElement))
						{
							_menu.Replace("XX_PLACE_HOLDER_XX", "topnav_sp.gif");
						}
					}
					else
					{
						//not selected
						_menu.Replace("XX_PLACE_HOLDER_XX", "topnav_dv.gif");											

						_menu.Append("<td class=topnav_sp nowrap><a href=" + GeneralUtils.getVoid());

						// autosave=on is written only when the column is not DBNull and equals
						// "on" exactly.
						if (!Convert.IsDBNull(element["autosave"]) && ((string)element["autosave"]).Equals("on"))
						{
							_menu.Append(" autosave=on");
						}

						// The row's href goes into onclick, while the anchor's href comes from
						// GeneralUtils.getVoid().
						if (!Convert.IsDBNull(element["href"]))
						{
							_menu.Append(" onclick=\"");
							_menu.Append((string)element["href"]);
							_menu.Append("\"");
						}
						
						if (!Convert.IsDBNull(element["tooltip"]))
						{
							_menu.Append(" title=\"");
							_menu.Append((string)element["tooltip"]);
							_menu.Append("\"");
						}
						
						_menu.Append(">");						
						
						_menu.Append((string)element["label"]);
							
						_menu.Append("</a></td>");

                        // The last tab gets a fixed divider, because no later tab would resolve a
                        // placeholder.
                        if (!element.Equals(lastElement))
                        {
                            _menu.Append("<td class=topnav_sp><img src=XX_PLACE_HOLDER_XX width=1 height=25></td>");										
                        }
                        else
                        {
                            _menu.Append("<td class=topnav_sp><img src=topnav_sp.gif width=1 height=25></td>");										
                        }
											
					}					
				}
					
				_menu.Append("<td class=navcolor><img src=topnav_sp.gif width=2 height=25></td>\r\n          <td class=navcolor><img src=topnav_en.gif width=13 height=25></td>\r\n          <td class=navcolor><img src=topnav_es.gif width=4 height=25></td>");								
	
				NavigationHandler nh = NavigationHandler.getInstance();
				
				// The return-link button appears only when NavigationHandler holds a previous
				// contact, the current page is not lastUpdatedContacts, and the previous page is
				// not rvToolsDL.
				if (nh.getPreviousContact() != null && !nh.getCurrentPage().getId().Equals("lastUpdatedContacts") && !nh.getPreviousPage().getId().Equals("rvToolsDL"))
				{
					_menu.Append("<td class=topnav_bt><a autosave=on href=" + GeneralUtils.getVoid() + " onclick=\"vbscript:contactReturn\"><img src=return_linked_off.gif id=returnLinked alt=\"Return to the previous linked contact\"></a></td>");
				}				

				if (_action.Count > 0)
				{
					foreach (DataRow element in _action)
					{
						// An action whose label starts with "save_button" gets an empty width=100%
						// cell before it, which pushes it and any later buttons to the right. Both
						// the action and that cell are left out for tabs listed by
						// excludeSaveButton.
						if (((string)element["label"]).StartsWith("save_button"))										
						{
							if (this.excludeSaveButton().Contains(primary))
							{
								continue;
							}
							
							_menu.Append("<td class=topnav_es width=100%></td>");										
						}
						
						_menu.Append("<td class=topnav_bt><a href=" + GeneralUtils.getVoid());

						if (!Convert.IsDBNull(element["autosave"]) && ((string)element["autosave"]).Equals("on"))
						{
							_menu.Append(" autosave=on");
						}
						
						if (!Convert.IsDBNull(element["href"]))
						{
							_menu.Append(" onclick=\"");
							_menu.Append((string)element["href"]);
							_menu.Append("\"");
						}
						
						// The action label becomes the image source, so action rows carry an image
						// file name as their label.
						_menu.Append("><img src=");
						
						_menu.Append((string)element["label"]);
											
						if (!Convert.IsDBNull(element["id"]))
						{
							_menu.Append(" id=\"");
							_menu.Append((string)element["id"]);
							_menu.Append("\"");
						}
						
						if (!Convert.IsDBNull(element["tooltip"]))
						{
							_menu.Append(" alt=\"");
							_menu.Append((string)element["tooltip"]);
							_menu.Append("\"");
						}
						
						_menu.Append("></a></td>");						
					}		
				}

				_menu.Append("<td class=topnav_es><img src=topnav_es.gif width=10 height=25></td></tr></tbody></table>");			
			}
			else
			{
				// With no visible tabs, for example when every override entry is flagged 0, an
				// error row is shown instead.
				_menu.Append("<div id=menuSpace><table cellspacing=0 cellpadding=0 border=0 width=100%><tbody><tr valign=middle>");

                _menu.Append("<td nowrap class=errorText>You've disabled all tabs. Go to the options area and enable at least one tab.</td></tr></tbody></table>");						
			}

			// A sub row is drawn only when the selected tab has sub rows in the XML; otherwise an
			// empty subnav_no table keeps the layout.
			if (_subNav.Contains(primary))			
			{
				ArrayList subOptions = (ArrayList)_subNav[primary];
				
				if (subOptions.Count > 0)
				{
				
					bool found = false;
					
					foreach (DataRow temp in subOptions)
					{
						if (temp["id"].ToString().Equals(secondary))
						{
							found = true;
							break;
						}
					}
				
					// Same fallback as the top row: an empty or unknown secondary picks the first
					// sub item.
					if (secondary.Equals("") || !found)
					{
						secondary = (string)((DataRow)subOptions[0])["id"];
					}
				
					_menu.Append("<table cellspacing=0 cellpadding=0 border=0 width=100%><tbody><tr valign=middle>");
				
					DataRow lastElement = (DataRow)subOptions[subOptions.Count - 1];
				
					foreach (DataRow element in subOptions)
					{
						if (((string)element["id"]).Equals(secondary))
						{
							//selected element on the second nav...	
							_menu.Append("<td class=subcolor><img src=subnav_se.gif width=2 height=19></td>\r\n                <td class=subcolor><img src=subnav_sm.gif width=8 height=19></td>");
						
							_menu.Append("<td class=subnav_sm nowrap>");
						
							string unselectedText = (string)element["label"];
						
							// A label containing ".gif" is written as an image source; any other
							// label is written as text.
							if (unselectedText.IndexOf(".gif") != -1)
							{
								_menu.Append("<img src=");
								_menu.Append(unselectedText);
								_menu.Append(">");
							}
							else
							{
								_menu.Append(unselectedText);
							}
						
							_menu.Append("</td><td class=subcolor><img src=subnav_sm.gif width=8 height=19></td>\r\n                <td class=subcolor><img src=subnav_se.gif width=2 height=19></td>");
						}
						else
						{	
							//unselected element on the second nav...	
							_menu.Append("<td class=subnav_sp nowrap><a href=" + GeneralUtils.getVoid());

							if (element["autosave"] != null && ((string)element["autosave"]).Equals("on"))
							{
								_menu.Append(" autosave=on");
							}

							if (element["href"] != null)
							{
								_menu.Append(" onclick=\"");
								_menu.Append((string)element["href"]);
								_menu.Append("\"");
							}
						
							if (element["tooltip"] != null)
							{
								_menu.Append(" title=\"");
								_menu.Append((string)element["tooltip"]);
								_menu.Append("\"");
							}
						
							_menu.Append(">");
						
							string unselectedText = (string)element["label"];
						
							if (unselectedText.IndexOf(".gif") != -1)
							{
								_menu.Append("<img src=");
								_menu.Append(unselectedText);
								_menu.Append(">");
							}
							else
							{
								_menu.Append(unselectedText);
							}
						
							_menu.Append("</a></td>");						
						}		
						
						// Dividers go only between sub items, not after the last one.
						if (!element.Equals(lastElement))
						{
							_menu.Append("<td class=subcolor><img src=subnav_dv.gif width=1 height=19></td>");										
						}						
					}
				
					_menu.Append("<td class=subnav_es><img src=subnav_sp.gif width=10 height=19></td></tr></tbody></table>");
				}
			}
			else
			{
				_menu.Append("<table cellspacing=0 cellpadding=0 border=0 width=100% class=subnav_no><tbody><tr><td></td></tr></tbody></table>");
			}	

			// Closes the menuSpace div that either top-row branch opens.
			_menu.Append("</div>");
			
			return _menu;
		}

		private void getNavElements()
		{
			// Reads rows in order from the first table only. A sub row attaches to the latest top
			// row before it, so the XML must list each tab's sub rows after that tab; sub rows
			// that come before any top row are dropped.
			DataSet menuSet = this.getMenuXML();
			
			string primary = "";
			
			if (menuSet.Tables.Count > 0)
			{
				foreach (DataRow row in menuSet.Tables[0].Rows)
				{
					switch((string)row["type"])
					{
						case "spacer" :
						{
							_spacer = (string)row["label"];
							
							break;
						}
						case "top" :
						{
							primary = (string)row["id"];
							
							_topNavTemp.Add(row);
							
							break;
						}
						case "sub" :
						{
							if (primary.Equals(""))
							{
								//this one skipped a top element
							}
							else
							{
								if (!_subNav.Contains(primary))
								{
									ArrayList temp = new ArrayList();
									
									_subNav.Add(primary, temp);
								}
								
								((ArrayList)_subNav[primary]).Add(row);																
							}
							
							break;
						}
						case "action" :
						{
							_action.Add(row);							
							
							break;
						}
						default :	
						{
							// Any type other than the four above throws BaseException and stops
							// the whole build.
							throw new BaseException("This type of menu item is not supported: " + (string)row["type"]);				
						}
					}
				}
			}
			
			//fun with option overrides
			if (_override != null && !_override.Equals(""))
			{
				// Example: "buyers:1" gives id "buyers" and shows it, and "agents:0" hides agents.
				// The new order follows the override string. Top tabs not named in it are left
				// out, ids matching no tab are skipped, and an entry shorter than two characters
				// throws from Substring.
				string[] overrideIds = _override.Split('|');
				
				string id = "";
				bool visible = false;
				
				if (overrideIds.Length > 0)
				{
					//we actually have override data
					ArrayList newMenu = new ArrayList();
					
					for (int count = 0; count < overrideIds.Length; count ++)
					{
						id = overrideIds[count].Substring(0, overrideIds[count].Length-2);
						visible = overrideIds[count].EndsWith("1");
						 
						foreach (DataRow row in _topNavTemp)
						{
							if (id.Equals((string)row["id"]))
							{
								//ok we found the matching requested id
								
								if (visible)
								{
									newMenu.Add(row);
								}
								
								break;	
							}	
						}	
					}	
					
					_topNav = newMenu;
				}
				else
				{
					//use the default - no changes to show
					
					_topNav	= _topNavTemp;
				}
			}
			else
			{
				//use the default - no changes to show
				
				_topNav	= _topNavTemp;
			}
	
			//do the custom checks
			if (_customContactName != null)
			{
				// An empty name becomes "Custom", and a name over 20 characters keeps only its
				// first 20.
				if (_customContactName.Equals(""))
				{
					//just set it to custom
					
					_customContactName = "Custom";
				}
				
				if (_customContactName.Length > 20)
				{
					//truncate it
					
					_customContactName = _customContactName.Substring(0, 20);
				}
				
				// The label is written into the DataRow itself, so the dataset from getMenuXML
				// carries the new label.
				foreach (DataRow row in _topNav)
				{
					if (((string)row["id"]).Equals("custom"))
					{
						//found it
						
						row["label"] = _customContactName;
						
						break;
					}
				}														
			}
		}
		
		/// <summary>
		/// The base version returns an empty DataSet, which leaves every list empty, so buildMenu
		/// shows the no-tabs error row.
		/// </summary>
		public virtual DataSet getMenuXML() 
		{				
			return new DataSet();
		}
		
		/// <summary>
		/// Must be called before buildMenu, because getNavElements reads the value there.
		/// </summary>
		public virtual void setOverrideOrder(string overrideStr) 
		{
			_override = overrideStr;
		}
		
		public virtual void setOverrideCustomName(string customName) 
		{
			_customContactName = customName;
		}
		
		/// <summary>
		/// Ids of top tabs that get no save button; the base version excludes none.
		/// </summary>
		public virtual ArrayList excludeSaveButton()
		{
			return new ArrayList();
		}
	}
}
