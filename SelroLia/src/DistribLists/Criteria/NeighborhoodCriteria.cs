/*
 * Database filter selecting contacts whose RVSCNEIGHBORHOODS text contains param. Quotes are
 * doubled, and a null param becomes empty, so the pattern '%%' matches every non-null value.
 */
using System;

namespace SelroLia.DistribLists.Criteria
{
	public class NeighborhoodCriteria : DistribListCriteria
	{
		private string _param;

		public NeighborhoodCriteria(string param)
		{
			_param = param;
		}

		public override DistribListCriteria.CriteriaType getCriteriaType()
		{
			return DistribListCriteria.CriteriaType.DB;
		}

		public override string getCriteria()
		{
			string safeParam = _param==null ? "" : _param.Replace("'","''");
			string neighborhoods = "select contactId from SearchCriterias where RVSCNEIGHBORHOODS like '%" + safeParam + "%'";
			return neighborhoods;
		}

		/// <summary>
		/// Always applied, even when param is empty.
		/// </summary>
		public override bool useCriteria()
		{
			return true;
		}
	}
}
