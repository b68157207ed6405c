using System.Collections;
using System.Text.RegularExpressions;
using System.Text;
using SelroLia.Util;
using Outlook=Microsoft.Office.Interop.Outlook; 

namespace SelroLia.Pages
{
  // This class is the most basic page that we can
  // have.
  public abstract class BasePage : IPage
  {
    public abstract string getPage(Outlook.Application outlook, string id, string subId);
    /// <summary>
    /// By default the sort arguments are dropped and the three-argument form is used.
    /// </summary>
    public virtual string getPage(Outlook.Application outlook, string id, string subId, string sortCol, bool asc)
    {
      return getPage(outlook,id,subId);
    }
    
	  public virtual string getPageArea(string id, string subId)
	  {
		  return id;
	  }
    
	  public virtual string getSubId()
	  {
		  return "";
	  }

    // This is a default impl and should probably be
    // overridden for a page to substitute its values.
    protected virtual string replaceValues(string page)
    {
      // !RVVoid! is replaced before the generic pass, so getValue never receives it.
      page = page.Replace("!RVVoid!",GeneralUtils.getVoid());

      StringBuilder tmpPage = new StringBuilder(page);
      // find things in the page like !rvContactFirstName!
      Regex r = new Regex(@"!(RV[\w]+)!",RegexOptions.IgnoreCase);
      // Matching ignores case, but getValue gets the name exactly as written in the page, e.g.
      // "rvShowInbox" rather than "RVSHOWINBOX".
      MatchCollection mc = r.Matches(page);
      
      ArrayList al = new ArrayList();
      
      foreach(Match m in mc)
      {
        // Each distinct placeholder is resolved once; StringBuilder.Replace then substitutes all
        // of its occurrences.
        if(!al.Contains(m.Value))
        {
          tmpPage.Replace(m.Value,getValue(m.Groups[1].Value));
          al.Add(m.Value);
        }
      }
      
      return tmpPage.ToString();
    }

    protected virtual string getValue(string prop)
    {
      return "";
    }    
  }
}
