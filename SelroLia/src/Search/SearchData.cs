/*
 * Derives from BaseSearch for user-defined data, but doOrSearch and doAndSearch both return null,
 * so callers get no list.
 */
using System.Collections;
using SelroLia.Contacts;

namespace SelroLia.Search
{
	/// <summary>
	/// Searches user defined data.
	/// </summary>
	public class SearchData : BaseSearch
	{		   
		public SearchData()
		{
		}
		#region inherited abstract methods

		public override ArrayList doOrSearch()
		{
			return null;
		}

		public override ArrayList doAndSearch()
		{
			return null;
		}

		#endregion 
	}
}
