/*
 * Maps a criteria type name from a distribution list form to a DistribListCriteria subclass,
 * through one shared instance created in the static constructor. getCriteria looks the name up in
 * a lazily built table of case numbers and switches on that number. param carries the user's
 * value, and extra carries the contact type for the status, referral and agent criteria.
 */
using System;
using System.Collections;

namespace SelroLia.DistribLists.Criteria
{
	public class CriteriaFactory
	{
		private static CriteriaFactory _me;

		public static CriteriaFactory getInstance()
		{
			return _me;
		}

		public DistribListCriteria getCriteria(string type, string op, string param, string extra)
		{
			/* build a hash table with the case values for faster lookups */
			if(_types==null)
			{
				// Capacity 30 with load factor .5 leaves room for the 15 entries; keys match
				// case-sensitively.
				Hashtable ht = new Hashtable(30,.5f);
				ht.Add("RVDLContactStatus",0);
				ht.Add("RVDLContactType",1);
				ht.Add("Zip",2);
				ht.Add("State",3);
				ht.Add("City",4);
				ht.Add("Agent Office",5);
				ht.Add("Company Name",6);	
				ht.Add("Referred By",7);
				ht.Add("Neighborhood",8);
				ht.Add("Type of Home",9);
			
				ht.Add("Listing Agent",10);
				ht.Add("Selling Agent",11);
				ht.Add("Created Before",12);
				ht.Add("Created After",13);
				ht.Add("None",14);
				_types = ht;
			}

			DistribListCriteria crit = null;
			// A null or unknown type skips the switch, and the method returns null.
			if(type!=null && _types[type]!=null)
			{
				switch((int)_types[type])
				{
					case 0:
						crit =  new StatusCriteria(extra,param);
						break;
					case 1:
						crit = new ContactTypeCriteria(param);
						break;
					case 2:
						crit = new OutlookPropertyCriteria("HomeAddressPostalCode",param);
						break;
					case 3:
						crit = new OutlookPropertyCriteria("State",param);
						break;
					case 4:
						crit = new OutlookPropertyCriteria("City",param);
						break;
					// Agent Office and Company Name both filter on the Outlook CompanyName
					// property.
					case 5: 
					case 6:	
						crit = new OutlookPropertyCriteria("CompanyName",param);
						break;
					case 7:
						// Buyers and lessees filter on RVBUYERREFERRED, and any other contact type
						// filters on RVSellerReferred.
						if(extra.Equals("Buyer") || extra.Equals("Lessee"))
						{
							crit = new OutlookPropertyCriteria("RVBUYERREFERRED",param);
						}
						else
						{
							crit = new OutlookPropertyCriteria("RVSellerReferred",param);
						}
						break;
					case 8:
						crit = new NeighborhoodCriteria(param);
						break;
					case 9:
						crit =  new TypeOfHomeCriteria(param);
						break;
					case 10:
						crit = new AgentCriteria(false,param,extra);
						break;
					case 11:
						crit = new AgentCriteria(true,param,extra);
						break;
					case 12:
						// Created Before and Created After compare CreationTime using <= and >=,
						// and OutlookPropertyCriteria wraps the value in # marks.
						crit = new OutlookPropertyCriteria("CreationTime",param,"<=");
						break;
					case 13:
						crit = new OutlookPropertyCriteria("CreationTime",param,">=");
						break;
					case 14:
						crit = new NoneCriteria();
						break;
				}
			}
			return crit;
		}


		private static Hashtable _types;
		
		private CriteriaFactory()
		{}

		static CriteriaFactory()
		{
			_me = new CriteriaFactory(); 
		}
	}
}
