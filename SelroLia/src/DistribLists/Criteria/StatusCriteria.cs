using System;

namespace SelroLia.DistribLists.Criteria
{
	public class StatusCriteria : DistribListCriteria
	{
		private string _contactType;
		// statuses delimited by |
		private string[] _statuses;

		private bool _valid;

		/// <summary>
		/// Statuses are separated by "|". A null or empty value becomes "None". A first entry of
		/// "None" or "All" turns the criterion off, as does a missing contact type.
		/// </summary>
		public StatusCriteria(string contactType, string statuses)
		{
			_contactType = contactType;
			// default to None option
			if(statuses==null || statuses.Equals(""))
			{
				statuses = "None";
			}
			if(statuses.Length>0)
			{
				_statuses = statuses.Split('|');
			}
			// no prospect type selected, nothing to work with
			// or no status selected
			if(_contactType!=null && _contactType.Length>0 && _statuses.Length>0 && !_statuses[0].Equals("None") && !_statuses[0].Equals("All"))
			{
				_valid = true;
			}
			else
			{
				_valid = false;
			}
		}

		public override DistribListCriteria.CriteriaType getCriteriaType()
		{
			return DistribListCriteria.CriteriaType.OUTLOOK;
		}

		public override string getCriteria()
		{
			// determine the param based on prospect type (selling, leasing)
			string col = "";
			switch(_contactType)
			{
				case "Buyer":
				case "Lessee":
					col = "RVBUYERSTATUS";
					break;
				case "Seller":
				case "Lessor":
					col = "RVSellerStatus";
					break;
			}
			string statusFilter = "";
			// don't bother building the query if we can't hook it up to a prospect type
			if(col.Length>0)
			{
				statusFilter = "(";
				foreach(string s in _statuses)
				{
					// Buyer with "Active|Closed" gives "([RVBUYERSTATUS] = 'Active' OR
					// [RVBUYERSTATUS] = 'Closed' )". The last three characters removed are "OR ".
					statusFilter += "[" + col + "] = '" + s + "' OR ";
				}
				// remove trailing OR
				statusFilter = statusFilter.Substring(0,statusFilter.Length-3);
				// close paren
				statusFilter += ")";
			}
			return statusFilter;
		}

		public override bool useCriteria()
		{
			return _valid;
		}
	}
}
