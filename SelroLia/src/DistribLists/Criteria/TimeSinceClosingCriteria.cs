/*
 * Builds an Outlook filter of the form [] = 'param', with param inserted as given. useCriteria
 * always returns true, so DistribListCriteriaGroup always includes it in its Outlook query.
 */
namespace SelroLia.DistribLists.Criteria
{
	public class TimeSinceClosingCriteria : DistribListCriteria
	{

		private string _param;
		public TimeSinceClosingCriteria(string param)
		{
			_param = param;
		}

		public override DistribListCriteria.CriteriaType getCriteriaType()
		{
			return DistribListCriteria.CriteriaType.OUTLOOK;
		}

		public override string getCriteria()
		{
			string newersthan = "[] = '" + _param + "'";
			return newersthan;
		}

		public override bool useCriteria()
		{
			return true;
		}

	}
}
