/*
 * A single shared instance turns a list-type enum value into option markup for a drop-down.
 * getList replaces a null selected value with "" and creates a new IList implementation for the
 * requested type. Several types share one implementation, and some implementations also receive
 * the extra parm string. It returns that object's getList output, or "" for a type with no case.
 * The instance is created in the static constructor and handed out by getInstance, and the private
 * constructor prevents any other instance.
 */
namespace SelroLia.Lists
{
	public class ListFactory
	{
		/// <summary>
		/// Assigned by the static constructor before any member is used, so getInstance does not
		/// return null.
		/// </summary>
		private static ListFactory _me;

		public static ListFactory getInstance()
		{
			return _me;
		}

		/// <summary>
		/// Passes "" as parm, so list types that take parm receive an empty string through this
		/// overload.
		/// </summary>
		public string getList(ListConstants.ListTypes listType, string selectedVal)
		{
			return getList(listType, selectedVal,"");
		}
		
		public string getList(ListConstants.ListTypes listType, string selectedVal, string parm)
		{
			IList list = null;
			string theList = "";
			string selVal;

			// After this step, list implementations can call ToLower or Equals on the selection
			// without a null check.
			if(selectedVal == null)
			{
				selVal = "";
			}
			else
			{
				selVal = selectedVal;
			}

			switch(listType)
			{
				case ListConstants.ListTypes.ContactTypeList:
					list = new ContactTypesList();
					break;

				case ListConstants.ListTypes.EmailTypeList:
					list = new EmailTypesList();
					break;

				case ListConstants.ListTypes.PhoneTypeList:
					list = new PhoneTypesList();
					break;

				case ListConstants.ListTypes.StateList:
					list = new StatesList();
					break;

				case ListConstants.ListTypes.LogLevelList:
					list = new LogLevelList();
					break;

				case ListConstants.ListTypes.BuyerStatusList:
					list = new BuyerStatusList();
					break;

				// These fifteen contact-related types share BuyerContactList. It receives the list
				// type itself, together with parm, to tell them apart.
				case ListConstants.ListTypes.LessorSpouseList:
				case ListConstants.ListTypes.RenterSpouseList:
				case ListConstants.ListTypes.BuyerSpouseList:
				case ListConstants.ListTypes.SellerSpouseList:
				case ListConstants.ListTypes.BuyerSellerSpouseList:
				case ListConstants.ListTypes.AttorneyContactList:
				case ListConstants.ListTypes.MortgageContactList:
				case ListConstants.ListTypes.InspectorContactList:
				case ListConstants.ListTypes.AppraiserContactList:
				case ListConstants.ListTypes.ContractorContactList:
				case ListConstants.ListTypes.TitleCompanyList:
				case ListConstants.ListTypes.VirtualTourList:
				case ListConstants.ListTypes.BrokerList:
				case ListConstants.ListTypes.AssistantList:
				case ListConstants.ListTypes.AgentList:
					list = new BuyerContactList(listType,parm);
					break;

				case ListConstants.ListTypes.TypeOfBuildingList:
					list = new TypeOfBuildingList();
					break;

				case ListConstants.ListTypes.YesNoList:
					list = new YesNoList();
					break;

				case ListConstants.ListTypes.TypeOfHomeList:
					list = new TypeOfHomeList();
					break;

				case ListConstants.ListTypes.BuildingConditionList:
					list = new BuildingConditionList();
					break;

				case ListConstants.ListTypes.ParkingList:
					list = new ParkingList();
					break;

				case ListConstants.ListTypes.ExposureList:
					list = new ExposureList();
					break;

				case ListConstants.ListTypes.AmenitiesList:
					list = new AmenitiesList();
					break;
		
				case ListConstants.ListTypes.ExpenseCategoryList:
					list = new ExpCategoryList();
					break;
				
				case ListConstants.ListTypes.ExpenseTypeList:
					list = new ExpTypeList();
					break;
				
				case ListConstants.ListTypes.ExpensePaymentList:
					list = new ExpPaymentList();
					break;
				
				case ListConstants.ListTypes.PropertyInfoStatusList:
					list = new PropertyInfoStatusList();
					break;
				
				case ListConstants.ListTypes.PropertyAddressList:
					list = new PropertyAddressList();
					break;
				
				case ListConstants.ListTypes.ExpenseVendorList:
					list = new ExpVendorList();
					break;
				
				case ListConstants.ListTypes.ExpenseCityList:
					list = new ExpCityList();
					break;
				
				case ListConstants.ListTypes.ShowingTimes:
					list = new ShowingTimesList();
					break;
					
				// HelpSubTopicList takes no parm; it reads its area from Services data.
				case ListConstants.ListTypes.HelpTopicList:
					list = new HelpTopicList();
					break;

				case ListConstants.ListTypes.HelpSubTopicList:
					list = new HelpSubTopicList();
					break;

				case ListConstants.ListTypes.StartPageList:
					list = new StartPageList();
					break;
	
				case ListConstants.ListTypes.OtherTypesList:
					list = new OtherTypesList();
					break;
				
				case ListConstants.ListTypes.CalMonthList:
					list = new CalMonthList();
					break;
				
				case ListConstants.ListTypes.CalYearList:
					list = new CalYearList();
					break;
				
				case ListConstants.ListTypes.MapUrlList:
					list = new MapUrlList();
					break;
				
				// DLStatusList and DLFiltersList are built from parm.
				case ListConstants.ListTypes.DLStatusList:
					list = new DLStatusList(parm);
					break;
				
				case ListConstants.ListTypes.DLFiltersList:
					list = new DLFiltersList(parm);
					break;
				
				// Buyer and lease offer statuses share one status list.
				case ListConstants.ListTypes.BuyerOfferStatusList:
				case ListConstants.ListTypes.LeaseOfferStatusList:
					list = new BuyerOfferStatusList();
					break;
				
				case ListConstants.ListTypes.SellerOfferStatusList:
					list = new SellerOfferStatusList();
					break;

				case ListConstants.ListTypes.CalHoursList:
					list = new CalHoursList();
					break;

				case ListConstants.ListTypes.EventReminderTimeList:
					list = new EventTimeList();
					break;
					
				case ListConstants.ListTypes.CurrentHousingList:
					list = new CurrentHousingList();
					break;
					
				// Several filter types map onto shared lists. Buyer, seller, renter and lessor
				// filters use BuyerFilterList, with BuyerStatusList for their status lists. Agent,
				// other, personal and custom filters use AgentFilterList, with OtherTypesList for
				// the other-type, personal and custom status lists.
				case ListConstants.ListTypes.BuyersFilterList:
					list = new BuyerFilterList();
					break;
					
				case ListConstants.ListTypes.SellersFilterList:
					list = new BuyerFilterList();
					break;
					
				case ListConstants.ListTypes.AgentsFilterList:
					list = new AgentFilterList();
					break;
					
				case ListConstants.ListTypes.OthersFilterList:
					list = new AgentFilterList();
					break;
					
				case ListConstants.ListTypes.BuyersFilterStatusList:
					list = new BuyerStatusList();
					break;
					
				case ListConstants.ListTypes.SellersFilterStatusList:
					list = new BuyerStatusList();
					break;
					
				case ListConstants.ListTypes.AgentsFilterTypeList:
					list = new AgentTypeList();
					break;
					
				case ListConstants.ListTypes.OthersFilterTypeList:
					list = new OtherTypesList();
					break;

				// These three area and field lists are built from parm.
				case ListConstants.ListTypes.CustomFieldsTypesList:
					list = new CustomFieldsTypesList(parm);
					break;			

				case ListConstants.ListTypes.ContactMainAreasTypesList:
					list = new ContactMainAreasTypesList(parm);
					break;			

				case ListConstants.ListTypes.ContactSubAreasTypesList:
					list = new ContactSubAreasTypesList(parm);
					break;

				case ListConstants.ListTypes.RentersFilterList:
					list = new BuyerFilterList();
					break;
					
				case ListConstants.ListTypes.RentersFilterStatusList:
					list = new BuyerStatusList();
					break;
					
				case ListConstants.ListTypes.LessorsFilterList:
					list = new BuyerFilterList();
					break;
					
				case ListConstants.ListTypes.LessorsFilterStatusList:
					list = new BuyerStatusList();
					break;

				case ListConstants.ListTypes.PersonalFilterList:
					list = new AgentFilterList();
					break;
					
				case ListConstants.ListTypes.PersonalFilterStatusList:
					list = new OtherTypesList();
					break;

				case ListConstants.ListTypes.CustomFilterList:
					list = new AgentFilterList();
					break;
					
				case ListConstants.ListTypes.CustomFilterStatusList:
					list = new OtherTypesList();
					break;

				case ListConstants.ListTypes.ItemsPerPageList:
					list = new ItemsPerPageList();
					break;

			}

			// list is still null only when no case matched the type, and the result is then "".
			if(list != null)
			{
				theList = list.getList(selVal);
			}

			return theList;
		}

		private ListFactory()
		{
		}

		static ListFactory()
		{
			_me = new ListFactory();
		}
	}
}
