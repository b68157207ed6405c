/*
 * Placeholder filter that is never applied: DistribListCriteriaGroup skips it, and used alone it
 * leaves the Outlook query empty, so no contacts are returned.
 */
namespace SelroLia.DistribLists.Criteria
{
	public class NoneCriteria : DistribListCriteria
	{
		public override DistribListCriteria.CriteriaType getCriteriaType()
		{
			return DistribListCriteria.CriteriaType.OUTLOOK;
		}

		public override string getCriteria()
		{
			return "";
		}

		public override bool useCriteria()
		{
			return false;
		}


		public NoneCriteria()
		{

		}
	}
}
