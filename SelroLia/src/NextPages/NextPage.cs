using System;
using System.Collections;

using Outlook = Microsoft.Office.Interop.Outlook;

using SelroLia.Exceptions;
using SelroLia.Logging;
using SelroLia.Pages;

namespace SelroLia.NextPages
{
	/// <summary>
	/// NextPage is used to switch Offer screens quickly in the system.
	/// This never stores any data, it's just a simple interface to 
	/// jump around pages quickly
	/// </summary>
	public class NextPage
	{
		//private members
		Hashtable _nextPages;

		/// <summary>
		/// Lookup table from an action key to the page to jump to; it never holds offer data
		/// itself.
		/// </summary>
		public NextPage()
		{
			_nextPages = new Hashtable();
		}

		/// <summary>
		/// adds the pages that you want to skip to from another page
		/// </summary>
		/// <param name="key">the key to use to retrieve the info</param>
		/// <param name="pi">which page you want to go to</param>
		public void addPage(String key, PageInfo pi)
		{
			// Registering the same key again replaces the earlier page.
			_nextPages[key] = pi;
		}

		/// <summary>
		/// returns the html of the page registered under the action
		/// </summary>
		/// <param name="action">the key used to lookup the next page</param>
		/// <param name="outlook">needed to handle the outlook api calls</param>
		/// <returns>Html of the page requested</returns>
		public String getNextPage(String action, Outlook.Application outlook)
		{
			// An unregistered action yields an empty string, never null.
			String nextPageHtml = "";

			PageInfo nextPage = getNextPageInfo(action);

			if (nextPage != null)
			{
				String nextPageId = nextPage.getPageId();
				String nextId     = nextPage.getId();
				String nextSubId  = nextPage.getSubId();
				String saveId     = nextPage.getSaveId();

				IPage page = PagesFactory.getInstance().getPage(nextPageId);
			
				//remove the link stuff from the pages
				Services services = Services.getInstance();
				// Linked contact data is cleared before the page renders, so the target page never
				// sees a link left over from the flow that led here.
				services.setData("linkedContactId", null);
				services.setData("linkedContactType", null);

				//call the page
				nextPageHtml = page.getPage(outlook, nextId, nextSubId);

				//on return, show the offer area of the page after it's set
				if (saveId.Equals("linkedBuyerOfferAgentContact"))
				{
					// The one-pixel image's onload runs the script once the page is loaded,
					// opening the offers section for nextId and nextSubId. saveId must be non-null
					// here, since Equals is called on it.
					nextPageHtml += "<img src=\"onepixel.gif\" onload=\"vbscript:showDiv 'buyerOffers','" +
						nextId + "' : getDiv buyerOffersInfoDiv,'','buyerOffersPage','" + nextId + "','" 
						+ nextSubId + "'\">";
				}
				else if (saveId.Equals("linkedSellerOfferAgentContact"))
				{
					nextPageHtml += "<img src=\"onepixel.gif\" onload=\"vbscript:showDiv 'sellerOffers','" +
						nextId + "' : getDiv sellerOffersInfoDiv,'','sellerOffersPage','" + nextId + "','" 
						+ nextSubId + "'\">";
				}
			}
			return nextPageHtml; 
		}

		public PageInfo getNextPageInfo(String key)
		{
			PageInfo nextPage = null;
			if (_nextPages.Contains(key))
			{
				nextPage = (PageInfo)_nextPages[key];
				// preReturn runs on every lookup, before the caller reads the ids, so a subclass
				// can adjust them first.
				nextPage.preReturn();
			}

			return nextPage;
		}
	}

	/// <summary>
	/// Description of a target page: which page, its id and subId, plus the saveId that picks the
	/// extra script in NextPage.getNextPage. Only a subclass can change it, through preReturn.
	/// </summary>
	public class PageInfo
	{
		String _pageId;
		String _id;
		String _subId;
		String _saveId;

		public PageInfo(String saveId, String pageId, String id, String subId)
		{
			this._saveId = saveId;
			this._pageId = pageId;
			this._id = id;
			this._subId = subId;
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
		public String getSaveId() 
		{ 
			return this._saveId; 
		}

		//default does nothing
		public virtual void preReturn()
		{
		}
	}
}
