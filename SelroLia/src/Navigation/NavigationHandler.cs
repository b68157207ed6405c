using System;
using System.Collections;

using Outlook = Microsoft.Office.Interop.Outlook;

using SelroLia.Exceptions;
using SelroLia.Logging;
using SelroLia.Pages;
using SelroLia.License;

namespace SelroLia.Navigation
{
	/// <summary>
	/// Handles the navigation throughout the ObrorexAddin.
	/// Keeps track of the previous, next and current contact page
	/// </summary>
	public class NavigationHandler
	{
		//private members
		private static NavigationHandler _me = new NavigationHandler();
		
		private PageInfo _current;
		private PageInfo _previous;

		private PageInfo _hijackedPage;

		private PageInfo _previousContact;

		private String _pageHtml;

		/// <summary>
		/// singleton object
		/// </summary>
		public static NavigationHandler getInstance()
		{
			return _me;
		}

		/// <summary>
		/// hidden constructor, sets up the default locations
		/// </summary>
		private NavigationHandler()
		{
			// _previous refuses pages whose ids end in "new" when copied from another page, while
			// _current accepts them.
			this._previous = new PageInfo("", "", "", false);
			this._current = new PageInfo("", "", "", true);
		}

		/// <summary>
		/// sets up the next page to go to
		/// </summary>
		/// <param name="outlook">handle to the Outlook API</param>
		/// <param name="args">arguments : action, pageName, id, subId</param>
		/// <returns>the next page</returns>
		public String getNextPage(Outlook.Application outlook, Hashtable args)
		{
			Services services = Services.getInstance();
			License.License license = services.getLicense();
			Log log = Log.getInstance();

			// args must hold action, defPageId, defId and defSubId, because a missing key throws
			// on ToString.
			String action = args["action"].ToString();
			String defPageId = args["defPageId"].ToString();
			String defId = args["defId"].ToString();
			String defSubId = args["defSubId"].ToString();

			//now we have to handle the 'returns' from the option/tool areas differently
			if (services.getData("lastPageOnExit") != null)
			{
				PageInfo lastPage = (PageInfo)services.getData("lastPageOnExit");
				defPageId = lastPage.getPageId();
				defId = lastPage.getId();

				//don't return to the new, just return to an empty contact page
				if (lastPage.getSubId().IndexOf("new") == -1)
				{
					defSubId = lastPage.getSubId();
				}

				//remove the data
				services.clearData("lastPageOnExit");
			}

			this._pageHtml = "";

			//MODIFY FOR LIC VALIDATION
			if (license.isValid() == false)
			{
				IPage page = PagesFactory.getInstance().getPage("licenseError");

				_pageHtml = page.getPage(outlook, defId, "");
			}
			else
			{
				try
				{
					string nextPageId;
					string nextId;
					string nextSubId;

					// Order of precedence is hijacked page, then contactReturn, then
					// "previousPage", then the requested page. A hijack is used only once.
					if (this._hijackedPage != null)
					{
						log.debugLog("Page was hijacked");

						nextPageId = this._hijackedPage.getPageId();
						nextId = this._hijackedPage.getId();
						nextSubId = this._hijackedPage.getSubId();

						_hijackedPage = null;
					}
					else if (_previousContact != null && "contactReturn".Equals(action))
					{
						log.debugLog("return to the previous contact");

						nextPageId = _previousContact.getPageId();
						nextId = _previousContact.getId();
						nextSubId = _previousContact.getSubId();

						_previousContact = null;

						//since we are returning, remove any link stuff
						services.setData("linkedContactId", null);
						services.setData("linkedContactType", null);
					}
					else if ("previousPage".Equals(defPageId))
					{
						log.debugLog("Going to the previous area");

						nextPageId = _previous.getPageId();
						nextId = _previous.getId();
						nextSubId = _previous.getSubId();
					}
					else
					{
						log.debugLog("Going to requested page");

						//just advancing along the 'standard' areas
						nextPageId = defPageId;
						nextId = defId;
						nextSubId = defSubId;
					}

					// An empty page id falls back to the agenda page.
					if (nextPageId.Length <= 0)
					{
						nextPageId = "agenda";
					}	

					log.debugLog("getting next page: " + action + " : " +
						      defPageId + " : " +
						      defId + " :" +
						      defSubId);

					//javascript calls from tables, don't bother with them
					if (!(nextPageId.Equals("calGadget")
						|| nextPageId.Equals("helpMain")
						|| "contactPhoneList".Equals(nextPageId)
						|| "contactEmailList".Equals(nextPageId)
						))
					{
						//only store the location if there is a change
						if (!(this._current.getPageId().Equals(nextPageId) 
						   && this._current.getId().Equals(nextId) 
						   && this._current.getSubId().Equals(nextSubId)))
						{
							//hack case, if a template has changed, don't reset the previous 
							//page or you'll end up in a loop
							if (!((this._current.getPageId().Equals("options"))
								 && this._current.getPageId().Equals(nextPageId) 
								 && nextId.Equals(this._current.getId())))
							{
								//set the next page as the previous
								this._previous.initialize(_current);
							}
						}

						//set the 'current' to the next
						this._current.initialize(nextPageId, nextId, nextSubId);

						//ONLY TRASH the link data if we're NOT going to contactDetail
						if (_previousContact != null && !"contactDetail".Equals(action))
						{
							_previousContact = null;
						}
					} //end javascript check

					IPage nextPage = PagesFactory.getInstance().getPage(nextPageId);

					try
					{
						_pageHtml = nextPage.getPage(outlook, nextId, nextSubId);
						log.log(LogConstants.LogCategories.General, LogConstants.LogPriorities.Debug, "Div: " + nextPage + " with id: " + 
							 nextId + " SubId: " + nextSubId + " Generated: " + _pageHtml);
					}
					//MODIFY FOR LIC VALIDATION, set an area license exception
					catch (LicenseException)
					{
						IPage page = PagesFactory.getInstance().getPage("licenseError");

						_pageHtml = page.getPage(outlook, defId, "");
					}

					log.debugLog("goto next page: " + action + " : " +
						      nextPageId + " : " +
						      nextId + " :" +
						      nextSubId);
				}
				catch (Exception e)
				{
					throw new BaseException(e);
				}
			}
			return _pageHtml;
		}

		/// <summary>
		/// sets up the pages for returning properly based on the current contact information
		/// before contacts, agenda, buyers or sellers api
		/// </summary>
		/// <param name="args">contains id, pageId and subId</param>
		public void setReturnContact(Hashtable args)
		{
			Services services = Services.getInstance();
			Log log = Log.getInstance();

			String saveId = args["saveId"].ToString();
			String pageId = args["pageId"].ToString();
			String id = args["id"].ToString();
			String subId = args["subId"].ToString();
			String contactType = args["contactType"].ToString();

			log.debugLog("setting next page: " + saveId + " : " +
				      pageId + " : " +
				      id + " :" +
				      subId);

			if (id.Equals("new"))
			{
				// A new contact has no id yet, so "lastContactEntryId" must already be set in
				// Services.
				_previousContact = new PageInfo(pageId, services.getData("lastContactEntryId").ToString(), subId, false);
			}
			else
			{
				_previousContact = new PageInfo(pageId, id, subId, false);
			}

			//used for the linking area
			if (saveId.StartsWith("newLink"))
			{
				services.setData("linkedContactId", id);

				//sometimes we want to record where from
				if (subId.IndexOf("?") != -1)
				{
					// Keeps only the text after the first "?", e.g. "detail?offers" stores
					// "offers".
					services.setData("linkedContactSubId", subId.Substring(subId.IndexOf("?") + 1));
				}
				else
				{
					services.setData("linkedContactSubId", subId);
				}

				services.setData("linkedContactType", contactType);
			}

		}

		/// <summary>
		/// returns the page that was last cached as the current
		/// </summary>
		/// <returns></returns>
		public PageInfo getCurrentPage() 
		{
			return _current; 
		}

		/// <summary>
		/// returns the page that was last cached as the previous
		/// </summary>
		/// <returns></returns>
		public PageInfo getPreviousPage() 
		{
			return _previous; 
		}

		/// <summary>
		/// returns the page that was last cached as previous selected contact
		/// </summary>
		/// <returns></returns>
		public PageInfo getPreviousContact() 
		{
			return _previousContact; 
		}

		/// <summary>
		/// used to switch the navigation to a different PageInfo
		/// </summary>
		/// <param name="pageId"></param>
		/// <param name="id"></param>
		/// <param name="subId"></param>
		public void setNextPage(String pageId, String id, String subId)
		{
			// Consumed by the next getNextPage call, which then ignores the requested page.
			_hijackedPage = new PageInfo(pageId, id, subId, true);
		}
	}

	public class PageInfo
	{
		private bool _allowNewAreas;
		private String _pageId;
		private String _id;
		private String _subId;

		public PageInfo(String pageId, String id, String subId, bool allowNewAreas)
		{
			_allowNewAreas = allowNewAreas;

			//set it up
			this.initialize(pageId, id, subId);
		}

		public String getPageId() 
		{ 
			return this._pageId; 
		}
		public String getId() 
		{ 
			return this._id; 
		}
		public String getSubId() 
		{ 
			return this._subId; 
		}

		//default does nothing
		public virtual void preReturn()
		{
		}

		/// <summary>
		/// When new areas are not allowed, the copy is skipped and the old values are kept if the
		/// source is contactDetailNew or its id or subId ends in "new". subId is checked only when
		/// id is not null.
		/// </summary>
		internal void initialize(PageInfo pi)
		{
			String pageId = pi.getPageId();
			String id = pi.getId();
			String subId = pi.getSubId();

			if (_allowNewAreas 
				|| (!"contactDetailNew".Equals(pageId)
				&& (id == null || !id.EndsWith("new"))
				&& (id == null || !subId.EndsWith("new"))))
			{
				this._pageId = pageId;
				this._id = id;
				this._subId = subId;
			}
		}

		/// <summary>
		/// This overload copies without the "new" filter.
		/// </summary>
		internal void initialize(String pageId, String id, String subId)
		{
			this._pageId = pageId;
			this._id = id;
			this._subId = subId;
		}

	}
}
