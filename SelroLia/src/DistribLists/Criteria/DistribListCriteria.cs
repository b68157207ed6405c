/*
 * Base contract for distribution list filters: the kind of query, its text, and whether to apply
 * it.
 */
namespace SelroLia.DistribLists.Criteria
{
	public abstract class DistribListCriteria
	{
		public enum CriteriaType
		{
			OUTLOOK=0,
			DB
		};

		public abstract CriteriaType getCriteriaType();
		public abstract string getCriteria();
		public abstract bool useCriteria();
	}
}
