using System.Collections;

namespace SelroLia.Search
{
	/// <summary>
	/// Summary description for SearchEngine.
	/// </summary>
	public class SearchEngine
	{
		public SearchEngine()
		{
		}

		/// <summary>
		/// This routine is the "front-end" to our search module in the windows client.  It is passed 
		/// an XML file which represents all of the search criteria.
		/// </summary>
		/// <param name="xml">This is the XML which defines what to search for</param>
		/// <returns>Currently, this routine returns an array of strings (EntryIDs) to the callee.  These EntryIDs
		/// should match what was used in SelroLia (outlook).  The user may have selected combinations of the
		/// following items "to search on."  Here we are just returning the actual match or empty array if no match.
		/// The calling code should handle missing data sets as the calling code should know which data sets were 
		/// searched.
		/// </returns>
		public ArrayList doSearch(string xml)
		{
			return null;
		}
	}
}
