namespace SelroLia.DistribLists.Criteria
{
	/// <summary>
	/// Outlook filter on RVCONTACTTYPE. It is used only when the type is non-empty.
	/// </summary>
	public class ContactTypeCriteria : DistribListCriteria
	{
		private string _contactType;
		public ContactTypeCriteria(string contactType)
		{
			_contactType = contactType;
		}

		public override DistribListCriteria.CriteriaType getCriteriaType()
		{
			return DistribListCriteria.CriteriaType.OUTLOOK;
		}

		public override string getCriteria()
		{
			string crit = "[RVCONTACTTYPE]='" + _contactType + "'";
			switch(_contactType)
			{
				case "Buyer":
					// we need to return both Buyers and Buyer and Sellers
					crit = "(" + crit + " OR [RVCONTACTTYPE]='Buyer and Seller')";
					break;
				case "Seller":

					// we need to return both Sellers and Buyer and Sellers
					crit = "(" + crit + " OR [RVCONTACTTYPE]='Buyer and Seller')";
					break;
			}
			return crit;
		}

		public override bool useCriteria()
		{
			if(_contactType!=null && _contactType.Length>0)
			{
				return true;
			}
			return false;
		}

	}
}
