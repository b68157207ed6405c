using System.Collections; 

namespace SelroLia.Search
{
	/// <summary>
	/// Encapsulates methods used for any kind of search in Outlook.  This is an abstract class.
	/// </summary>
	public abstract class BaseSearch : ISearch
	{		
		/// <summary>
		/// Criteria are kept in insertion order. Duplicates and nulls are accepted without checks.
		/// </summary>
		private ArrayList _orCriteria;
		private ArrayList _andCriteria;

		public BaseSearch()
		{
			_orCriteria = new ArrayList();
			_andCriteria = new ArrayList();
		}

		#region ISearch implementation

		/// <summary>
		/// adds a search criteria to be put into the "or" filter in the search
		/// </summary>
		public void addOrCriteria(SearchCriteria sc)
		{
			_orCriteria.Add(sc);
		}

		/// <summary>
		/// adds a search criteria to be put into the "and" filter in the search
		/// </summary>
		public void addAndCriteria(SearchCriteria sc)
		{
			_andCriteria.Add(sc);
		}

		public abstract ArrayList doAndSearch();
		public abstract ArrayList doOrSearch();

		#endregion 

		#region private & protected methods

		/// <summary>
		/// Returns the live list rather than a copy, so subclasses see criteria added later and any
		/// change they make persists.
		/// </summary>
		protected ArrayList getOrCriteria()
		{
			return _orCriteria;
		}
		
		protected ArrayList getAndCriteria()
		{
			return _andCriteria;
		}
		
		#endregion
	}
}
