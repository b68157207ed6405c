using SelroLia;
using System.Data;
using Redemption;
using System.Collections;
using Outlook = Microsoft.Office.Interop.Outlook;


namespace SelroLia.DistribLists.Criteria
{
	/// <summary>
	/// Groups the criteria for one distribution list and computes the matching contacts once.
	/// </summary>
	public class DistribListCriteriaGroup
	{
		private System.Collections.ArrayList _criteria;
		private System.Collections.ArrayList _data;
		
		private string CUSTOM_PROP_GUID = "{00020329-0000-0000-C000-000000000046}";

		public DistribListCriteriaGroup()
		{
			_criteria = new System.Collections.ArrayList();
		}


		public void addCriteria(DistribListCriteria c)
		{
			_criteria.Add(c);
		}

		public int getCount()
		{
			return this.getData().Count;
		}

		/// <summary>
		/// The result is cached on the first call, so criteria added after that have no effect.
		/// </summary>
		public System.Collections.ArrayList getData()
		{
			if(_data==null)
			{
				_data = getItems();
			}
			return _data;
		}

		/// <summary>
		/// Outlook criteria are ANDed into one Restrict filter, and each database criterion then
		/// narrows those results. If no Outlook criterion applies, the list is empty, so database
		/// criteria alone never return contacts.
		/// </summary>
		private System.Collections.ArrayList getItems()
		{
			/* process the criteria and convert into a query for results
			*
			*	outlook - is a simple query against the ContactItems
			*	db - is a query against the database which is then used to cross reference the Outlook queried results
			*/
			string criteriaQuery = "";
			System.Array item;
			DistribListItem di;
			Services s = Services.getInstance();

			Outlook.MAPIFolder f = s.getContactsFolder();
			Outlook.Items listItems;
			Outlook.Items results;
			// process the hard outlook queries on the contact entries first
			// because these results can then be used as restriction criteria
			// for the database queries
			ArrayList records = new ArrayList();
			// use the hashtable as as lookup for the result records (key=rvid)
			Hashtable lookup = new Hashtable();
			
			DataSet ds;
			foreach(DistribListCriteria c in _criteria)
			{
				if(c.getCriteriaType() == DistribListCriteria.CriteriaType.OUTLOOK && c.useCriteria() && c.getCriteria().Length > 0)
				{
					// Criteria "A" and "B" give "A AND B AND ". The cut below removes the last
					// four characters, "AND ", which leaves "A AND B ".
					criteriaQuery += c.getCriteria() + " AND ";
				}
			}
			// trim off the trailing "AND"
			if(criteriaQuery.Length>4)
			{
				/* restrict the search based on criteria so long as the condition is met
					* otherwise there are no listings and we can't return results i.e. Notes field is empty
					*/
				criteriaQuery = criteriaQuery.Substring(0,criteriaQuery.Length-4);
				listItems = f.Items;
				results = listItems.Restrict(criteriaQuery);
				if(results.Count > 0)
				{
					// The first result is used only as a SafeContactItem, to resolve the id of the
					// named email property.
					Outlook.ContactItem cont =(Outlook.ContactItem)results.GetFirst();
					SafeContactItem sci = new SafeContactItemClass();
					sci.Item = cont;
					// use the redemption MAPITable to read the ids, names and emails of the results
					MAPITable mt = new MAPITableClass();
					MAPIUtils utils = new MAPIUtilsClass();
					mt.Item = results;
					// The column order sets the GetValue indexes below: 0 is the entry id, 1 the
					// subject, 2 the email.
					int[] outlookCols =  {0x0FFF0102, 0x0037001E, (sci.GetIDsFromNames(CUSTOM_PROP_GUID, "RVCONTACTCURRENTEMAIL") | 0x1E) }; 
					// sort using the subject column
					mt.Sort(0x0037001E,false);
					mt.Columns =outlookCols;
					mt.GoToFirst();
					// entry id, subject, email
					int len;
					for(int i=0;i<mt.RowCount;i++)
					{
						item =(System.Array)mt.GetRow();
						len=item.Length;
						if(len >= 1)
						{
							// determine if the email contains anything ... if no email then mark as non-sendable
							string em = item.GetValue(2).ToString();
							if(em.Length==0)
							{
								em = "<b>No Email on file!</b>";
							}
							di = new DistribListItem(utils.HrArrayToString(item.GetValue(0)),item.GetValue(1).ToString(),em);
							records.Add(di);
							// The lookup key is the entry id as a string. Database contactId
							// values must equal it exactly to match.
							lookup[utils.HrArrayToString(item.GetValue(0))] = di;
						}
					}				
				}
			}

			// loop through criteria tht uses the database
			// to generate the criteriaa from
			if(records.Count>0)
			{
				foreach(DistribListCriteria c in _criteria)
				{
					// can't do anything if there are no records yet
					// process the criteria and pass in the restricted data list
					if(c.getCriteriaType() == DistribListCriteria.CriteriaType.DB && c.useCriteria())
					{
						ArrayList existing = new ArrayList();
						criteriaQuery = c.getCriteria();
						ExternalData edata = ExternalData.getInstance();
						ds = edata.query(criteriaQuery);
						if(ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
						{
							foreach(DataRow tmprow in ds.Tables[0].Rows)
							{
								// add to the existing list if this is contained in the results already
								if(lookup.ContainsKey(tmprow["contactId"]))
								{
									existing.Add(tmprow["contactId"]);
								}
							}
						}
						// if we ended up with results, remove all other records
						if(existing.Count > 0)
						{
							int i=0;
							// i only moves forward when a record is kept, because RemoveAt shifts
							// the later records down.
							while(i<records.Count)
							{
								if(!existing.Contains(((DistribListItem)records[i]).getId()))
								{
									records.RemoveAt(i);
								}
								else
								{
									i++;
								}
							}
						}
						else // remove all
						{
							records.Clear();
						}

					}
				}
			}
			return records;
		}

		
	}
}
