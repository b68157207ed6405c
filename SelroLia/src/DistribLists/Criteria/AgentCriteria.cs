using System;

namespace SelroLia.DistribLists.Criteria
{
	/// <summary>
	/// A database criterion that selects contactIds from the offers where the given selling or
	/// listing agent is set.
	/// </summary>
	public class AgentCriteria : DistribListCriteria
	{
		// the agent to look for
		private string _agentId;
		// determine info required buyer or seller
		private string _contactType;

		private bool _valid;

		private bool _sellingAgent;
		
		public AgentCriteria(bool sellingAgent, string agentId, string contactType)
		{
			_sellingAgent = sellingAgent;
			_contactType = contactType;
			_agentId = agentId;
			// An empty agentId turns the criterion off. agentId must not be null.
			if(agentId.Length>0)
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
			return DistribListCriteria.CriteriaType.DB;
		}

		public override string getCriteria()
		{
			// buyers and lessees are looked up in the buyer offers, all others in the seller offers
			string sql;
			string AGENT;
			// Buyer and Lessee look in BuyerOffers. Every other contact type, including null-free
			// unknown ones, looks in SellerOffers.
			if(_contactType.Equals("Buyer") || _contactType.Equals("Lessee"))
			{
				sql = "select contactId from BuyerOffers where ";
				if(_sellingAgent)
				{
					AGENT = "RVBOfferSellingAgentId";
				}
				else
				{
					AGENT = "RVBOfferListingAgentId";
				}
			}
			else
			{
				sql = "select contactId from SellerOffers where ";
				if(_sellingAgent)
				{
					AGENT = "RVSOfferSellingAgentId";
				}
				else
				{
					AGENT = "RVSOfferListingAgentId";
				}
			}
			sql = sql + AGENT + "='" + _agentId.Replace("'","''") + "'";
			return sql;
		}

		public override bool useCriteria()
		{
			return _valid;
		}

	}
}
