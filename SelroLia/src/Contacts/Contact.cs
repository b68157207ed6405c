/*
 * Wraps one Outlook contact item and exposes its data to the rest of the program as string values
 * keyed by field names. Those values are merged from three stores: the contact's built-in fields,
 * its Outlook user properties, and rows in the SearchCriterias and BuyerFinancialInfo tables keyed
 * by the contact's EntryID. getProperty and setProperty are the central switches. submit applies a
 * whole table of form values through setProperty, writes the buffered database rows back and saves
 * the Outlook item, gathering per-field errors into one exception. A follow-up calendar
 * appointment is tied to the contact through the RVFollowUpId user property, and static events
 * report value changes and deletions to any listener.
 */
namespace SelroLia.Contacts {
	using System;
	using System.Collections;
	using System.Reflection;
	using System.Timers;
	using System.Text.RegularExpressions;

	using System.Windows.Forms;

	using System.Runtime.InteropServices;

	using System.Data;
	using System.Data.SqlClient;
	
	using Redemption;
	using Outlook = Microsoft.Office.Interop.Outlook; using Microsoft.Office.Interop.Outlook;

	using SelroLia;
	using SelroLia.Exceptions;
	using SelroLia.FieldFormatters;
	using SelroLia.Logging;


	using SelroLia.Offers;
	using SelroLia.Lists;
	using SelroLia.License;
	using SelroLia.Properties;
	using SelroLia.Expenses;
	using SelroLia.Showings;

	/// <summary>
	/// Each instance holds live COM references to one Outlook contact and, when linked, its
	/// follow-up appointment; the database rows it reads or edits are cached per instance.
	/// </summary>
	public class Contact : IItem {
		
		/// <summary>
		/// Signature for propertyChanged handlers; the event args carry the field name together
		/// with the old and new values exactly as passed to propChanged.
		/// </summary>
		public delegate void PropertyChangedHandler(object sender, ContactPropertyChangedEventArgs e);
		public delegate void ContactDeletedHandler(object sender);

		/// <summary>
		/// Static, so one subscription observes changes on every Contact instance; it is raised
		/// only from propChanged, which filters out null-to-empty transitions.
		/// </summary>
		public static event PropertyChangedHandler propertyChanged = null;
		/// <summary>
		/// Static like propertyChanged; delete raises it first, while the contact and all its
		/// linked data still exist.
		/// </summary>
		public static event ContactDeletedHandler contactDeleted = null;

		/// <summary>
		/// The wrapped Outlook item; every constructor sets it and nearly every other member reads
		/// or writes through it.
		/// </summary>
		private Outlook.ContactItem _contact = null;
		/// <summary>
		/// Redemption wrapper over _contact; getProperty reads the e-mail address, address type and
		/// display name through it rather than through _contact.
		/// </summary>
		private Redemption.SafeContactItem _safeContact = null;
		/// <summary>
		/// Cached UserProperties collection, fetched on first use by getUserProp or setUserProp and
		/// reused afterwards.
		/// </summary>
		private Outlook.UserProperties _props = null;
		/// <summary>
		/// Read cache for this contact's SearchCriterias row, filled by getSearchCriteria on the
		/// first read; it is a separate row from the editable one held in _scUq.
		/// </summary>
		private System.Data.DataRow _searchCriteria = null;
		/// <summary>
		/// Read cache for this contact's BuyerFinancialInfo row, filled by getBuyerFinancialInfo on
		/// the first read; it is separate from the editable row held in _fiUq.
		/// </summary>
		private System.Data.DataRow _buyerFinancialInfo = null;
		/// <summary>
		/// Follow-up appointment found through the RVFollowUpId user property, or null when none is
		/// linked; both initializeApps overloads set it.
		/// </summary>
		private Outlook.AppointmentItem _followUpAppt = null;
		/// <summary>
		/// Redemption wrapper used to read and write the follow-up body; initializeApps() sets it
		/// to null whenever no appointment is found.
		/// </summary>
		private Redemption.SafeAppointmentItem _safeFollowUpAppt = null;
		/// <summary>
		/// Editable dataset and adapter for the SearchCriterias row; it has no dataset until
		/// setSearchCriteria first runs, and submit writes it back with adapter.Update.
		/// </summary>
		private ExternalData.UpdateQuery _scUq = new ExternalData.UpdateQuery();
		/// <summary>
		/// Editable dataset and adapter for the BuyerFinancialInfo row; it has no dataset until
		/// setBuyerFinancialInfo first runs, and submit writes it back with adapter.Update.
		/// </summary>
		private ExternalData.UpdateQuery _fiUq = new ExternalData.UpdateQuery();
		/// <summary>
		/// Formatter arguments built on the first getProperty call; showCents set to false asks the
		/// money formatters to drop cents.
		/// </summary>
		private Hashtable _moneyFormatArgs = null;
									       
		
		/// <summary>
		/// Opens an existing contact by its EntryID from the store that holds the contacts folder,
		/// then loads any linked follow-up appointment.
		/// </summary>
		public Contact(string contactId) {
			Services services = Services.getInstance();
			Outlook.NameSpace mapi = services.getMapi();
			
			_contact = (Outlook.ContactItem)mapi.GetItemFromID(contactId, services.getContactsFolderStoreId());
			
			// The safe wrapper must point at _contact before getProperty reads any e-mail field.
			_safeContact = new SafeContactItemClass();
			_safeContact.Item = _contact;
			initializeApps();
		}
		
		/// <summary>
		/// Wraps an item the caller already holds, without applying defaults or saving it.
		/// </summary>
		public Contact(Outlook.ContactItem ci) {
			_contact = ci;
			_safeContact = new SafeContactItemClass();
			_safeContact.Item = _contact;
			initializeApps();
		}

		/// <summary>
		/// Creates and saves a new contact in the given folder, subject to the license limit. With
		/// a limit of 50 and 50 items already in the folder, a LicenseException is thrown and
		/// nothing is added.
		/// </summary>
		public Contact(Outlook.MAPIFolder contactFolder) {
			Services services = Services.getInstance();
			if(contactFolder.Items.Count < services.getMaxAllowedContacts()) {
				// IPM.Contact is the message class of a standard Outlook contact item.
				_contact = (Outlook.ContactItem)contactFolder.Items.Add("IPM.Contact");
				
				_safeContact = new SafeContactItemClass();
				_safeContact.Item = _contact;
				// Defaults are applied before the first save, so the stored item already carries
				// the typed user properties and the Prospect statuses.
				initDefaultContact();
				_contact.Save();
			} else {
				throw new SelroLia.License.LicenseException("You have reached the maximum number of contacts allowed, "+
					services.getMaxAllowedContacts().ToString()+
					", by your current license.  You can remove this restriction by buying a full copy of Obrorex from http://www.vendor.example", true);
			}
			initializeApps();

			// The folder's COM reference is released after the new item has been created and its
			// appointments loaded.
			ComObjects.release(contactFolder);
		}
		
		/// <summary>
		/// Chooses which of the three e-mail slots counts as the default. Find is called directly,
		/// so unlike getUserProp a missing RVCONTACTEMAILTYPE property is not created here; a
		/// missing or unrecognised value falls back to the first slot.
		/// </summary>
		private string getDefaultEmailAddress() {
			string defaultEmailProp;
			UserProperty emailTypeProperty = _contact.UserProperties.Find("RVCONTACTEMAILTYPE", Missing.Value);
			if(emailTypeProperty != null) {
				defaultEmailProp = emailTypeProperty.Value.ToString();
			} else {//backwards compatibility
				defaultEmailProp = "RVCONTACTEMAIL1";
			}

			string defaultEmailAddress;
			switch(defaultEmailProp) {
				case "RVCONTACTEMAIL2":
					defaultEmailAddress = getProperty("RVCONTACTEMAIL2");
					break;
				case "RVCONTACTEMAIL3":
					defaultEmailAddress = getProperty("RVCONTACTEMAIL3");
					break;
				default:
					defaultEmailAddress = getProperty("RVCONTACTEMAIL1");
					break;
			}

			return defaultEmailAddress;
		}
		/// <summary>
		/// Returns the stored contact type. An empty value marks a contact without the typed user
		/// properties: initDefaultContact adds them (which also blanks the first and last names)
		/// and Other is returned.
		/// </summary>
		private string getContactType() {
			string contactType = getUserProp("RVCONTACTTYPE");
			if(contactType.Length <= 0) {//backwards compatability
				initDefaultContact();
				contactType = "Other";
			}
			return contactType;
		}
		
		/// <summary>
		/// Retrieves the specified property for this contact.
		/// </summary>
		public string getProperty(string name) {
			// Starts empty, so a case that assigns nothing returns an empty string; one example is
			// a spouse list for a group not matched below.
			string result = "";

			ListFactory listFactory;
			FieldFormatterFactory fieldFactory = FieldFormatterFactory.getInstance();
			MAPIUtilsClass mapiUtils = new MAPIUtilsClass();
			// Built lazily once per instance and shared by the money and money-or-percent cases
			// below.
			if(_moneyFormatArgs == null) {
				_moneyFormatArgs = new Hashtable();
				_moneyFormatArgs["showCents"] = false;
			}
			switch(name) {
					
				case "RVCONTACTLASTNAME" :
					result = _contact.LastName;
					break;
						
				case "RVCONTACTFIRSTNAME" :
					result = _contact.FirstName;
					break;
				
				case "RVContactName" : 
					// Joined with a single space, so a contact with only a last name yields a
					// leading space.
					result = _contact.FirstName + " " +_contact.LastName;
					break;
				
				case "RVCONTACTADDRESS" :
					result = _contact.HomeAddressStreet;
					break;

				// List cases pass the current stored value to ListFactory, which builds the list
				// output for that list type.
				case "RVCONTACTSTATELIST" :
					listFactory = ListFactory.getInstance();
					result = listFactory.getList(ListConstants.ListTypes.StateList, _contact.HomeAddressState);
					break;
				
				case "RVCONTACTSTATE" :
					result = _contact.HomeAddressState;
					break;
				
				case "RVCONTACTCITY" :
					result = _contact.HomeAddressCity;
					break;
				
				case "RVCONTACTZIP" :
					result = _contact.HomeAddressPostalCode;
					break;
				
				case "RVLASTMODIFIED" :
					result = _contact.LastModificationTime.ToString();
					break;
						
				case "RVCREATEDDATE" :
					result = _contact.CreationTime.ToString();
					break;
				
				case "RVContactWebSite" :
					result = _contact.WebPage;
					if(result != null) {
						Regex r = new Regex("\\w+:\\/\\/");
						if(result != null && !r.IsMatch(result)) {
							result = "http://"+result;
						}
					}
					break;
				
				case "RVCONTACTHOMEPHONE" :
					result = _contact.HomeTelephoneNumber;
					break;
				
				case "RVCONTACTWORKPHONE" :
					result = _contact.BusinessTelephoneNumber;
					break;
				
				case "RVCONTACTPAGERPHONE" :
					result = _contact.PagerNumber;
					break;
				
				case "RVCONTACTMOBILEPHONE" :
					result = _contact.MobileTelephoneNumber;
					break;
				
				case "RVCONTACTFAXPHONE" :
					result = _contact.BusinessFaxNumber;
					break;
				
				case "RVCONTACTOTHERPHONE" :
					result = _contact.OtherTelephoneNumber;
					break;
				
				case "RVCONTACTEMAIL1" :
					// getEmail returns the raw address only for SMTP or untyped entries and the
					// display name otherwise.
					result = getEmail(_safeContact.Email1Address,_safeContact.Email1AddressType, _safeContact.Email1DisplayName);
					break;
				
				case "RVCONTACTEMAIL2" :
					result = getEmail(_safeContact.Email2Address,_safeContact.Email2AddressType, _safeContact.Email2DisplayName);
					break;
				
				case "RVCONTACTEMAIL3" :
					result = getEmail(_safeContact.Email3Address,_safeContact.Email3AddressType, _safeContact.Email3DisplayName);
					break;
				
				case "RVCONTACTPHONETYPELIST" :
					listFactory = ListFactory.getInstance();
					result = listFactory.getList(ListConstants.ListTypes.PhoneTypeList, getUserProp("RVCONTACTPHONETYPE"));
					break;
				
				case "RVContactDefaultEmail" :
					result = getDefaultEmailAddress();
					break;
				
				case "RVCONTACTEMAILTYPELIST" :
					listFactory = ListFactory.getInstance();
					result = listFactory.getList(ListConstants.ListTypes.EmailTypeList, getUserProp("RVCONTACTEMAILTYPE"));
					break;
				
				case "RVCONTACTOTHERTYPE" :
					result = getUserProp("RVCONTACTOTHERTYPE");
					break;
				
				case "RVCONTACTENTRYID" :
					// An unsaved item has no EntryID yet, and that state is reported as the
					// literal new.
					if(_contact.EntryID == null || _contact.EntryID.Length <= 0) {
						result = "new";
					} else {
						result = _contact.EntryID;
					}
					break;
				
				case "RVCONTACTTYPE" :
					result = getContactType();
					break;
				
				case "RVCONTACTCURRENTPHONE" :
					result = getCurrentPhone();
					break;
				
				case "RVCONTACTCURRENTEMAIL" :
					result = getCurrentEmail();
					break;
				
				case "RVCONTACTITEMSTATUS" :
					// Driven by a flag in the shared Services data, not by any state of this item.
					if(Services.getInstance().getData("newContact") != null) {
						result = "new";
					} else {
						result = "edit";
					}
					break;
				
				// These keys are stored verbatim as user properties under the same name.
				case "RVBUYERMORTGAGE" :
				case "RVBUYERATTORNEY" :
				case "RVBUYERINSPECTOR" :
				case "RVBUYERCONTRACTOR" :
				case "RVBUYERTITLECOMPANY" :
				case "RVBuyerAgent" :
				case "RVBuyerAppraiser" :
				case "RVBUYERSTATUS" :
				case "RVSellerStatus" :
				case "RVBUYERREFERRED" :
				case "RVBUYERCOMMENTS" :
				case "RVBTimeFrame" :
				case "RVSellerReferred" :
				case "RVSellerComments" :
				case "RVSellerContractor" :
				case "RVSellerAgent" :
				case "RVSellerAppraiser" :
				case "RVSellerAttorney" :
				case "RVSellerInspector" :
				case "RVSellerMortgage" :
				case "RVSellerVirtualTour" :
				case "RVSellerTitleCompany" :
				case "RVContactMiscNotes" :
				case "RVCONTACTPETS" :
				case "RVAgentAssistant" :
				case "RVAgentBroker" :
				case "RVContactLastContactDate" :
				case "RVAgentStartDate" :
				case "RVAgentLicenseNumber" :
				case "RVContactSpouse" :
				case "RVCONTACTPHONETYPE" :
				case "RVCONTACTEMAILTYPE" :
				case "RVContactTypeGroup" :
					result = getUserProp(name);
					break;
				
				// The current housing value comes from the BuyerFinancialInfo row, not from a user
				// property.
				case "RVBuyerCurrentHousingList":
					listFactory = ListFactory.getInstance();
					result = listFactory.getList(ListConstants.ListTypes.CurrentHousingList, getBuyerFinancialInfo("RVBuyerCurrentHousing"));
					break;
				
				case "RVSellerStatusList":
					listFactory = ListFactory.getInstance();
					result = listFactory.getList(ListConstants.ListTypes.BuyerStatusList, getUserProp("RVSellerStatus"));
					break;
				
				case "RVBUYERSTATUSLIST":
					listFactory = ListFactory.getInstance();
					result = listFactory.getList(ListConstants.ListTypes.BuyerStatusList, getUserProp("RVBUYERSTATUS"));
					break;
				
				case "RVCONTACTTYPELIST":
					listFactory = ListFactory.getInstance();
					result = listFactory.getList(ListConstants.ListTypes.ContactTypeList, getContactType());
					break;
				
				case "RVSCLOWPRICE":
				case "RVSCHIGHPRICE":
					// Price columns are read as raw objects (returnAsString false) and handed to
					// the money formatter with cents suppressed.
					IFieldFormatter moneyFormatter = fieldFactory.getFormatter(FieldFormatterFactory.Format.MoneyField);
					result = moneyFormatter.formatString(getSearchCriteria(name, false), _moneyFormatArgs);
					break;
				
				case "RVSCNUMBATHS":
				case "RVSCNUMBEDS":
				case "RVSCNEIGHBORHOODS":
				case "RVSCNOTES":
				case "RVSCPETS":
				case "RVSCSQUAREFOOTAGE":
				case "RVSCAMENITIES":
				case "RVSCBUILDINGCONDITION":
				case "RVSCEXPOSURE":
				case "RVSCPARKING":
				case "RVSCTYPEOFBUILDING":
				case "RVSCTYPEOFHOME":
				case "RVSCDEN":
					result = getSearchCriteria(name);
					break;
				
				case "RVSCDENLIST":
					listFactory = ListFactory.getInstance();
					result = listFactory.getList(ListConstants.ListTypes.YesNoList, getSearchCriteria("RVSCDEN"));
					break;
				
				case "RVSCAMENITIESLIST":
					listFactory = ListFactory.getInstance();
					result = listFactory.getList(ListConstants.ListTypes.AmenitiesList, getSearchCriteria("RVSCAMENITIES"));
					break;
				
				case "RVSCBUILDINGCONDITIONLIST":
					listFactory = ListFactory.getInstance();
					result = listFactory.getList(ListConstants.ListTypes.BuildingConditionList, getSearchCriteria("RVSCBUILDINGCONDITION"));
					break;
				
				case "RVSCEXPOSURELIST":
					listFactory = ListFactory.getInstance();
					result = listFactory.getList(ListConstants.ListTypes.ExposureList, getSearchCriteria("RVSCEXPOSURE"));
					break;
				
				case "RVSCPARKINGLIST":
					listFactory = ListFactory.getInstance();
					result = listFactory.getList(ListConstants.ListTypes.ParkingList, getSearchCriteria("RVSCPARKING"));
					break;
				
				case "RVSCTYPEOFBUILDINGLIST":
					listFactory = ListFactory.getInstance();
					result = listFactory.getList(ListConstants.ListTypes.TypeOfBuildingList, getSearchCriteria("RVSCTYPEOFBUILDING"));
					break;
				
				case "RVSCTYPEOFHOMELIST":
					listFactory = ListFactory.getInstance();
					result = listFactory.getList(ListConstants.ListTypes.TypeOfHomeList, getSearchCriteria("RVSCTYPEOFHOME"));
					break;
				
				// The spouse list type depends on the stored group. For the Agent, Personal and
				// Other groups no case matches, so the result stays empty. This contact's own ID
				// is passed as a third argument.
				case "RVContactSpouseList":
					listFactory = ListFactory.getInstance();
					switch(getUserProp("RVContactTypeGroup")) {
						case "Renter Group"://renter
							result = listFactory.getList(ListConstants.ListTypes.RenterSpouseList, getUserProp("RVContactSpouse"), getProperty("RVCONTACTENTRYID"));
							break;
						case "Lessor Group"://lessor
							result = listFactory.getList(ListConstants.ListTypes.LessorSpouseList, getUserProp("RVContactSpouse"), getProperty("RVCONTACTENTRYID"));
							break;
						case "Buyer Group"://buyer
							result = listFactory.getList(ListConstants.ListTypes.BuyerSpouseList, getUserProp("RVContactSpouse"), getProperty("RVCONTACTENTRYID"));
							break;
						case "Buyer and Seller Group"://buyer and seller
							result = listFactory.getList(ListConstants.ListTypes.BuyerSellerSpouseList, getUserProp("RVContactSpouse"), getProperty("RVCONTACTENTRYID"));
							break;
						case "Seller Group"://seller
							result = listFactory.getList(ListConstants.ListTypes.SellerSpouseList, getUserProp("RVContactSpouse"), getProperty("RVCONTACTENTRYID"));
							break;
					}
					break;
				
				case "RVSellerAgentList":
					listFactory = ListFactory.getInstance();
					result = listFactory.getList(ListConstants.ListTypes.AgentList, getUserProp("RVSellerAgent"));
					break;
				
				case "RVBuyerAgentList":
					listFactory = ListFactory.getInstance();
					result = listFactory.getList(ListConstants.ListTypes.AgentList, getUserProp("RVBuyerAgent"));
					break;
				
				case "RVSellerAppraiserList":
					listFactory = ListFactory.getInstance();
					result = listFactory.getList(ListConstants.ListTypes.AppraiserContactList, getUserProp("RVSellerAppraiser"));
					break;
				
				case "RVBuyerAppraiserList":
					listFactory = ListFactory.getInstance();
					result = listFactory.getList(ListConstants.ListTypes.AppraiserContactList, getUserProp("RVBuyerAppraiser"));
					break;
				
				case "RVSellerAttorneyList":
					listFactory = ListFactory.getInstance();
					result = listFactory.getList(ListConstants.ListTypes.AttorneyContactList, getUserProp("RVSellerAttorney"));
					break;
				
				case "RVBUYERATTORNEYLIST":
					listFactory = ListFactory.getInstance();
					result = listFactory.getList(ListConstants.ListTypes.AttorneyContactList, getUserProp("RVBUYERATTORNEY"));
					break;
				
				case "RVSellerContractorList":
					listFactory = ListFactory.getInstance();
					result = listFactory.getList(ListConstants.ListTypes.ContractorContactList, getUserProp("RVSellerContractor"));
					break;
				
				case "RVBUYERCONTRACTORLIST":
					listFactory = ListFactory.getInstance();
					result = listFactory.getList(ListConstants.ListTypes.ContractorContactList, getUserProp("RVBUYERCONTRACTOR"));
					break;
				
				case "RVSellerInspectorList":
					listFactory = ListFactory.getInstance();
					result = listFactory.getList(ListConstants.ListTypes.InspectorContactList, getUserProp("RVSellerInspector"));
					break;
				
				case "RVBUYERINSPECTORLIST":
					listFactory = ListFactory.getInstance();
					result = listFactory.getList(ListConstants.ListTypes.InspectorContactList, getUserProp("RVBUYERINSPECTOR"));
					break;
				
				case "RVSellerMortgageList":
					listFactory = ListFactory.getInstance();
					result = listFactory.getList(ListConstants.ListTypes.MortgageContactList, getUserProp("RVSellerMortgage"));
					break;
				
				case "RVBUYERMORTGAGELIST":
					listFactory = ListFactory.getInstance();
					result = listFactory.getList(ListConstants.ListTypes.MortgageContactList, getUserProp("RVBUYERMORTGAGE"));
					break;
				
				case "RVSellerTitleCompanyList":
					listFactory = ListFactory.getInstance();
					result = listFactory.getList(ListConstants.ListTypes.TitleCompanyList, getUserProp("RVSellerTitleCompany"));
					break;
				
				case "RVBUYERTITLECOMPANYLIST":
					listFactory = ListFactory.getInstance();
					result = listFactory.getList(ListConstants.ListTypes.TitleCompanyList, getUserProp("RVBUYERTITLECOMPANY"));
					break;
				
				case "RVSellerVirtualTourList":
					listFactory = ListFactory.getInstance();
					result = listFactory.getList(ListConstants.ListTypes.VirtualTourList, getUserProp("RVSellerVirtualTour"));
					break;
				
				case "RVAgentBrokerList":
					listFactory = ListFactory.getInstance();
					result = listFactory.getList(ListConstants.ListTypes.BrokerList, getUserProp("RVAgentBroker"));
					break;
				
				case "RVAgentAssistantList":
					listFactory = ListFactory.getInstance();
					result = listFactory.getList(ListConstants.ListTypes.AssistantList, getUserProp("RVAgentAssistant"));
					break;
				
				case "RVCONTACTBIRTHDATE" :
					DateTime bday = _contact.Birthday;
					// Year 1 is DateTime.MinValue, and dates in year 3000 or later are also
					// treated as unset; both render as an empty string.
					if(bday.Year != 1 && bday.Year < 3000) {
						result = bday.ToShortDateString();
					} else {
						result = "";
					}
					break;
				
				case "RVCONTACTHOBBIES":
					result = _contact.Hobby;
					break;
				
				case "RVBuyerSSN":
					// The stored government ID number is passed through the SSN formatter before
					// display.
					result = FieldFormatterFactory.getInstance().getFormatter(FieldFormatterFactory.Format.SSNField).formatString(_contact.GovernmentIDNumber);
					break;
				
				case "RVBuyerTypeOfWork":
					result = _contact.Profession;
					break;
				
				// The agent, buyer and other office keys are alternate names for the same Outlook
				// business fields.
				case "RVAgentOffice":
				case "RVBuyerCompany":
				case "RVOtherOffice":
					result = _contact.CompanyName;
					break;
				
				case "RVAgentOfficeAddress":
				case "RVBuyerCompanyAddress":
				case "RVOtherOfficeAddress":
					result = _contact.BusinessAddressStreet;
					break;
				
				case "RVAgentOfficeCity":
				case "RVBuyerCompanyCity":
				case "RVOtherOfficeCity":
					result = _contact.BusinessAddressCity;
					break;
				
				case "RVAgentOfficeState":
				case "RVBuyerCompanyState":
				case "RVOtherOfficeState":
					result = _contact.BusinessAddressState;
					break;
				
				case "RVAgentOfficeStateList":
				case "RVBuyerCompanyStateList":
				case "RVOtherOfficeStateList":
					listFactory = ListFactory.getInstance();
					result = listFactory.getList(ListConstants.ListTypes.StateList, _contact.BusinessAddressState);
					break;
				
				case "RVAgentOfficeZip":
				case "RVBuyerCompanyZip":
				case "RVOtherOfficeZip":
					result = _contact.BusinessAddressPostalCode;
					break;
				
				case "RVAgentId":
				case "RVOtherId":
					result = _contact.CustomerID;
					break;
				
				// Financial amounts are read as raw column values and formatted as money without
				// cents.
				case "RVBuyerSalary" :
				case "RVBuyerOtherIncome" :
				case "RVBuyerMonthlyExpenses" :
				case "RVBuyerMortgageBudget" :
					moneyFormatter = fieldFactory.getFormatter(FieldFormatterFactory.Format.MoneyField);
					result = moneyFormatter.formatString(getBuyerFinancialInfo(name, false), _moneyFormatArgs);
					break;
				
				case "RVBuyerDownPayment" :
					// A down payment can hold either an amount or a percentage, so the
					// money-or-percent formatter is used.
					IFieldFormatter moneyOrPercentFormatter = FieldFormatterFactory.getInstance().getFormatter(FieldFormatterFactory.Format.MoneyOrPercentField);
					result = moneyOrPercentFormatter.formatString(getBuyerFinancialInfo(name, false), _moneyFormatArgs);
					break;
				
				case "RVBuyerTimeAtCompany" :
				case "RVBuyerTypeOfOtherIncome" :
				case "RVBuyerCurrentHousing" :
				case "RVBuyerNotes" :
				case "RVBuyerCreditScore" :
					result = getBuyerFinancialInfo(name);
					break;
				
				// A boolean column rendered as checked or empty; for example, a stored True gives
				// checked.
				case "RVBuyerSellingHome":
					if(Convert.ToBoolean(getBuyerFinancialInfo(name))) {
						result = "checked";
					} else {
						result = "";
					}
					break;
				
				case "RVBuyerFirstTimeBuyer" :
				case "RVBuyerPreApproved" :
					// These yes/no user properties print as True or False, which Convert.ToBoolean
					// parses back.
					if(Convert.ToBoolean(getUserProp(name))) {
						result = "checked";
					} else {
						result = "";
					}
					break;
				
				// Housing cost uses the money formatter without _moneyFormatArgs, unlike the other
				// money fields.
				case "RVBuyerHousingCost" :
					moneyFormatter = fieldFactory.getFormatter(FieldFormatterFactory.Format.MoneyField);
					result = moneyFormatter.formatString(getBuyerFinancialInfo(name));
					break;
				
				case "RVBuyerPreApprovedAmount" :
					moneyOrPercentFormatter = fieldFactory.getFormatter(FieldFormatterFactory.Format.MoneyOrPercentField);
					result = moneyOrPercentFormatter.formatString(getUserProp(name));
					break;
				
				// Stays empty unless a follow-up appointment was loaded.
				case "RVFollowUpNote" :
					if(_safeFollowUpAppt != null) {
						result = _safeFollowUpAppt.Body;
					}
					break;
				
				case "RVFollowUpId" :
				case "RVFollowUpDateTime" :
				case "RVFollowUpReminder" :
				case "RVFollowUpReminderTime" :
					result = getApptProp(_followUpAppt, name);
					break;
				
				// RVFollowUpRow and RVFollowUpNewRow are opposites: with an appointment the first
				// is inline and the second none, and without one it is the reverse.
				case "RVFollowUpRow" :
					result = getRowValue(_followUpAppt);
					break;
				
				case "RVFollowUpNewRow" :
					result = getNewRowValue(_followUpAppt);
					break;
				
				case "RVFollowUpReminderTimeList" :
					listFactory = ListFactory.getInstance();
					result = listFactory.getList(ListConstants.ListTypes.EventReminderTimeList, getProperty("RVFollowUpReminderTime"));
					break;
					
				case "RVContactCategory" :
					result = _contact.Categories;
					break;
				
				// Unknown keys are logged and return an empty string instead of throwing.
				default :
					Log.getInstance().log(LogConstants.LogCategories.Error, LogConstants.LogPriorities.Medium, "Value doesn't have a get handler: "+name);
					break;
			}
			// Outlook string fields can come back null, so the null is converted here and callers
			// receive a non-null string for every key.
			if(result == null) {
				result = "";
			}
			return result;
		}

		/// <summary>
		/// Cascades deletion through everything keyed by this contact's EntryID and removes the
		/// Outlook item last, since each earlier step needs that ID.
		/// </summary>
		public void delete() {
			ExternalData ed = ExternalData.getInstance();

			// Subscribers are told before any data is removed, so they can still read the contact.
			if(contactDeleted != null) {
				contactDeleted(this);
			}
			// The EntryID is quote-escaped by escapeSql before it is embedded in each statement.
			ed.execute("DELETE FROM SearchCriterias where contactId='"+escapeSql(_contact.EntryID)+"'");
			ed.execute("DELETE FROM BuyerFinancialInfo where contactId='"+escapeSql(_contact.EntryID)+"'");
			ed.execute("DELETE FROM Expenses where rvExpContactId='"+escapeSql(_contact.EntryID)+"'");
			ed.execute("DELETE FROM SearchCriterias where contactId='"+escapeSql(_contact.EntryID)+"'");
			ed.execute("DELETE FROM CustomFieldsValues WHERE [rvCustomContactId] = '"+escapeSql(_contact.EntryID)+"'");

			// The contact type is read once and passed to every Property, so each one knows which
			// relationship it is removing.
			string relType = getProperty("RVCONTACTTYPE");
			//delete this contact from all properties
			DataSet propIds = ed.query("select RVPiPropertyId from Properties where contactId='"+escapeSql(_contact.EntryID)+"'");
			if(propIds.Tables.Count > 0) {
				foreach(DataRow row in propIds.Tables[0].Rows) {
					// Each linked property is deleted through its own Property object, built from
					// this contact's ID, the property ID and the relationship type.
					Property prop = new SelroLia.Properties.Property(_contact.EntryID, row["RVPiPropertyId"].ToString(), relType);
					prop.delete();
				}
			}

			//delete all buyer offers
			propIds = ed.query("select RVBOfferId from BuyerOffers where contactId='"+escapeSql(_contact.EntryID)+"'");
			// Buyer, seller and lease offers follow the same query-then-delete pattern; lease
			// offers also need their type from the row.
			if(propIds.Tables.Count > 0) {
				foreach(DataRow row in propIds.Tables[0].Rows) {
					BuyerOffer offer = new BuyerOffer(_contact.EntryID, row["RVBOfferId"].ToString());
					offer.delete();
				}
			}

			//delete all seller offers
			propIds = ed.query("select RVSOfferId from SellerOffers where contactId='"+escapeSql(_contact.EntryID)+"'");
			if(propIds.Tables.Count > 0) {
				foreach(DataRow row in propIds.Tables[0].Rows) {
					SellerOffer offer = new SellerOffer(_contact.EntryID, row["RVSOfferId"].ToString());
					offer.delete();
				}
			}

			//delete all lease offers
			propIds = ed.query("select RVLOfferId,RVLOfferType from LeaseOffers where RVLOfferContactId='"+escapeSql(_contact.EntryID)+"'");
			if(propIds.Tables.Count > 0) {
				foreach(DataRow row in propIds.Tables[0].Rows) {
					LeaseOffer offer = new LeaseOffer(_contact.EntryID, row["RVLOfferId"].ToString(), row["RVLOfferType"].ToString());
					offer.delete();
				}
			}

			//delete all external expenses
			ExpenseList exList = new ExpenseList();
			// Expenses are removed through ExpenseList as well as by the direct Expenses statement
			// above.
			exList.deleteAllContactExpenses(_contact.EntryID);

			//delete this contact from all showings, will become unlinked
			BuyerShowingsList bShowings = new BuyerShowingsList(_contact.EntryID);
			// Showing lists are built for this contact and deleted, once in the buyer role and
			// once in the seller role.
			bShowings.delete();

			//delete this contact from all showings, will become unlinked
			SellerShowingsList sShowings = new SellerShowingsList(_contact.EntryID);
			sShowings.delete();

			//delete all reminders
			initializeApps();
			// initializeApps has just reloaded the follow-up from RVFollowUpId; deleteAppt does
			// nothing when no appointment is linked.
			deleteAppt(_followUpAppt);

			//delete self
			_contact.Delete();
		}
				
		/// <summary>
		/// Writes one named field to the store that getProperty reads it from. Many cases compare
		/// against the current value first and call propChanged before writing, so listeners
		/// receive both values and unchanged values raise nothing. This item is not saved here;
		/// save or submit does that.
		/// </summary>
		public void setProperty(string prop, string val) {
			FieldFormatterFactory fieldFactory = FieldFormatterFactory.getInstance();
			switch(prop) {
					
				case "RVCONTACTFIRSTNAME" :
					// val must not be null here because Equals is called on it; submit replaces
					// null values with empty strings.
					if (!val.Equals(_contact.FirstName))
					{
						propChanged(prop, _contact.FirstName, val);
						_contact.FirstName = val;
						// The follow-up subject is rebuilt from the name read back after the
						// change, and is skipped when no appointment is loaded.
						setApptProp(_followUpAppt, "RVFollowUpSubject", "Follow up for "+getProperty("RVContactName"));
					}
					break;
				
				case "RVCONTACTLASTNAME" :
					if (!val.Equals(_contact.LastName))
					{
						propChanged(prop, _contact.LastName, val);
						_contact.LastName = val;
						setApptProp(_followUpAppt, "RVFollowUpSubject", "Follow up for "+getProperty("RVContactName"));
					}
					break;
				
				// Derived or read-only keys are accepted and ignored, so they do not reach the
				// unknown-key log.
				case "RVFollowUpRow" :
				case "RVFollowUpNewRow" :
				case "RVCONTACTENTRYID" :
				case "RVCONTACTAGE" :
					
					break;
				
				case "RVCONTACTHOMEPHONE" :
					if (!val.Equals(_contact.HomeTelephoneNumber))
					{
						propChanged(prop, _contact.HomeTelephoneNumber, val);
						_contact.HomeTelephoneNumber = val;
					}
					break;
				
				case "RVCONTACTMOBILEPHONE" :
					if (!val.Equals(_contact.MobileTelephoneNumber))
					{
						propChanged(prop, _contact.MobileTelephoneNumber, val);
						_contact.MobileTelephoneNumber = val;
					}
					break;
				
				case "RVCONTACTWORKPHONE" :
					if (!val.Equals(_contact.BusinessTelephoneNumber))
					{
						propChanged(prop, _contact.BusinessTelephoneNumber, val);
						_contact.BusinessTelephoneNumber = val;
					}
					break;
				
				case "RVCONTACTPAGERPHONE" :
					if (!val.Equals(_contact.PagerNumber))
					{
						propChanged(prop, _contact.PagerNumber, val);
						_contact.PagerNumber = val;
					}
					break;
				
				case "RVCONTACTFAXPHONE" :
					if (!val.Equals(_contact.BusinessFaxNumber))
					{
						propChanged(prop, _contact.BusinessFaxNumber, val);
						_contact.BusinessFaxNumber = val;
					}
					break;
				
				case "RVCONTACTOTHERPHONE" :
					if (!val.Equals(_contact.OtherTelephoneNumber))
					{
						propChanged(prop, _contact.OtherTelephoneNumber, val);
						_contact.OtherTelephoneNumber = val;
					}
					break;
				
				case "RVCONTACTEMAIL1" :
					// Compared with the value getProperty shows, which for non-SMTP entries is the
					// display name; submitting the displayed name therefore counts as unchanged.
					object email1 = getProperty("RVCONTACTEMAIL1");
					if (!val.Equals(email1))
					{
						propChanged(prop, email1, val);
						_contact.Email1Address = val;
					}
					break;
				
				case "RVCONTACTEMAIL2" :
					object email2 = getProperty("RVCONTACTEMAIL2");
					if (!val.Equals(email2))
					{
						propChanged(prop, email2, val);
						_contact.Email2Address = val;
					}
					break;
				
				case "RVCONTACTEMAIL3" :
					object email3 = getProperty("RVCONTACTEMAIL3");
					if (!val.Equals(email3))
					{
						propChanged(prop, email3, val);
						_contact.Email3Address = val;
					}
					break;
				
				case "RVCONTACTADDRESS" :
					_contact.HomeAddressStreet = val;
					break;
				
				case "RVCONTACTCITY" :
					_contact.HomeAddressCity = val;
					break;
				
				case "RVCONTACTSTATE" :
					_contact.HomeAddressState = val;
					break;
				
				case "RVCONTACTZIP" :
					_contact.HomeAddressPostalCode = val;
					break;
				
				case "RVContactWebSite" :
					_contact.WebPage = val;
					break;

				case "RVCONTACTBIRTHDATE":
					// An empty birthday is ignored, which leaves the stored date as it was.
					if (val != null && val.Length > 0) { 
						_contact.Birthday = Convert.ToDateTime(val);
					}
					break;
				case "RVCONTACTHOBBIES" :
					_contact.Hobby = val;
					break;
				
				case "RVCONTACTTYPE" :
					// Example: changing to Lessee stores Lessee as both the type and the Outlook
					// category and raises the type change; it then maps to Renter Group and raises
					// that change if the group differs.
					string oldVal = getUserProp("RVCONTACTTYPE");
					if (val.Equals(oldVal))
					{
						break;
					}
					// Other itself is not stored by this case; the free-text type arrives through
					// RVCONTACTOTHERTYPE, which submit keeps only when the type is Other.
					if (!val.Equals("Other"))
					{
						string newVal = val != null ? val : "Buyer";
						setUserProp("RVCONTACTTYPE", newVal);
						
						_contact.Categories = newVal;

						propChanged("RVCONTACTTYPE", oldVal, newVal);
					}
					string oldGroupVal = getProperty("RVContactTypeGroup");
					string newGroupVal;
					// Agent, Broker and Assistant share Agent Group; any value not listed, Other
					// included, maps to Other Group.
					switch(val) {
						case "Buyer":
							newGroupVal = "Buyer Group";
							break;
						case "Lessee":
							newGroupVal = "Renter Group";
							break;
						case "Lessor":
							newGroupVal = "Lessor Group";
							break;
						case "Seller":
							newGroupVal = "Seller Group";
							break;
						case "Buyer and Seller":
							newGroupVal = "Buyer and Seller Group";
							break;
						case "Agent":
						case "Broker":
						case "Assistant":
							newGroupVal = "Agent Group";
							break;
						case "Personal":
							newGroupVal = "Personal Group";
							break;
						default:
							newGroupVal = "Other Group";
							break;
					}
					if(!newGroupVal.Equals(oldGroupVal)) {
						// The recursive call stores the group through the generic user-property
						// case, which raises no event, so the change is reported explicitly on the
						// next line.
						setProperty("RVContactTypeGroup", newGroupVal);
						propChanged("RVContactTypeGroup", oldGroupVal, newGroupVal);
					}

					break;
				
				case "RVCONTACTOTHERTYPE":
					// Empty input falls back to Other. The type event is raised unconditionally
					// before the value is stored, and the group is forced to Other Group.
					string categoryVal = (val != null && val.Length > 0) ? val : "Other";
					
					string oldVal1 = getUserProp("RVCONTACTTYPE");
					propChanged("RVCONTACTTYPE", oldVal1, categoryVal);
					setUserProp("RVCONTACTTYPE", categoryVal);
					setProperty("RVContactTypeGroup", "Other Group");
					_contact.Categories = categoryVal;
					break;
				
				case "RVCONTACTPHONETYPE" :
					// A null phone type is replaced with a fixed default key.
					if(val == null) {
						setUserProp(prop, "RVCONTACTHOMEPHONE");
					} else {
						setUserProp(prop, val);
					}
					break;
				
				case "RVContactLastContactDate":
					// Dates that fail to parse are dropped without error, keeping the previous
					// date.
					if(val != null && val.Length > 0) {
						try {
							setUserProp("RVContactLastContactDate", Convert.ToDateTime(val));
						} catch {
						}
					}
					break;
				
				case "RVCONTACTEMAILTYPE" :
					// A null e-mail type defaults to the first e-mail slot.
					setUserProp(prop, val != null ? val : "RVCONTACTEMAIL1");
					break;
				
				case "RVContactSpouse" :
					// Spouse links are kept two-way: when the ID changes to a non-empty value,
					// that contact is opened, pointed back at this one and saved at once. Clearing
					// the field leaves the former spouse untouched.
					string origVal = getProperty("RVContactSpouse");

					setUserProp(prop, val);

					if(origVal != val && val.Length > 0) {
						Contact c = new Contact(val.ToString());
						c.setUserProp("RVContactSpouse", _contact.EntryID);
						c.save();
					}
					break;
				
				case "RVFollowUpNote" :
					// The body is written through the Redemption wrapper, and only when an
					// appointment is loaded.
					if (_safeFollowUpAppt != null) {
						_safeFollowUpAppt.Body = val;
					}
					break;
				
				case "RVFollowUpDateTime" :
				case "RVFollowUpReminder" :
				case "RVFollowUpReminderTime" :

					// setApptProp ignores these keys when no follow-up appointment is loaded.
					setApptProp(_followUpAppt, prop, val);
					break;
				
				case "RVBUYERSTATUS" :
				case "RVSellerStatus" :
					// A null status becomes Prospect. The event reports a null old value, and the
					// status is copied to the linked spouse, if any, which is saved immediately.
					if(val == null) {
						propChanged(prop, null, "Prospect");
						
						setUserProp(prop, "Prospect");
						string spouseId = getProperty("RVContactSpouse");
						if(spouseId != null && spouseId.Length > 0) {
							Contact spouseContact = new Contact(spouseId);
							spouseContact.setUserProp(prop, "Prospect");
							spouseContact.save();
						}
					
					} else {

						// Otherwise a changed status is reported, stored and mirrored to the
						// spouse in the same way; an unchanged status does nothing.
						object oldStatus = getUserProp(prop);

						if (!val.Equals(oldStatus))
						{
							propChanged(prop, oldStatus, val);
							setUserProp(prop, val);
							string spouseId = getProperty("RVContactSpouse");
							if(spouseId != null && spouseId.Length > 0) {
								Contact spouseContact = new Contact(spouseId);
								spouseContact.setUserProp(prop, val);
								spouseContact.save();
							}
						}
					}
					break;
				
				case "RVBuyerFirstTimeBuyer" :
				case "RVBuyerPreApproved" :
					// Convert.ToBoolean accepts True or False in any letter case; other text
					// throws FormatException, which submit adds to its error message.
					setUserProp(prop, Convert.ToBoolean(val));
					break;
				
				case "RVBuyerPreApprovedAmount" :
					// A value the formatter cannot unformat surfaces as a BaseException with a
					// readable message, in place of the formatter's own exception.
					try {
						IFieldFormatter moneyOrPercentFormatter = fieldFactory.getFormatter(FieldFormatterFactory.Format.MoneyOrPercentField);
						setUserProp(prop, moneyOrPercentFormatter.unformatString(val));
					} catch {
						throw new BaseException("Pre approved amount is invalided.  Needs to be a money or percent value");
					}
					break;
				
				// Office and company keys share the Outlook business fields, matching the
				// getProperty mapping.
				case "RVAgentOffice" :
				case "RVBuyerCompany" :
				case "RVOtherOffice" :
					_contact.CompanyName = val;
					break;
				
				case "RVAgentOfficeAddress" :
				case "RVBuyerCompanyAddress" :
				case "RVOtherOfficeAddress" :
					_contact.BusinessAddressStreet = val;
					break;
				
				case "RVAgentOfficeCity" :
				case "RVBuyerCompanyCity" :
				case "RVOtherOfficeCity" :
					_contact.BusinessAddressCity = val;
					break;
				
				case "RVAgentOfficeState" :
				case "RVBuyerCompanyState" :
				case "RVOtherOfficeState" :
					_contact.BusinessAddressState = val;
					break;
				
				case "RVAgentOfficeZip" :
				case "RVBuyerCompanyZip" :
				case "RVOtherOfficeZip" :
					_contact.BusinessAddressPostalCode = val;
					break;
				
				case "RVBuyerSSN" :
					_contact.GovernmentIDNumber = val;
					break;
				
				case "RVAgentId" :
					_contact.CustomerID = val;
					break;
				
				// Search criteria are buffered in the editable SearchCriterias row and reach the
				// database only when submit calls adapter.Update.
				case "RVSCHIGHPRICE" :
				case "RVSCLOWPRICE" :
				case "RVSCNUMBATHS" :
				case "RVSCNUMBEDS" :
				case "RVSCTYPEOFHOME" :
				case "RVSCAMENITIES" :
				case "RVSCBUILDINGCONDITION" :
				case "RVSCEXPOSURE" :
				case "RVSCNEIGHBORHOODS" :
				case "RVSCNOTES" :
				case "RVSCPARKING" :
				case "RVSCPETS" :
				case "RVSCDEN" :
				case "RVSCTYPEOFBUILDING" :
				case "RVSCSQUAREFOOTAGE" :
					setSearchCriteria(prop, val);
					break;
				
				// Financial fields are buffered in the editable BuyerFinancialInfo row and written
				// when submit calls adapter.Update.
				case "RVBuyerSalary" :
				case "RVBuyerOtherIncome" :
				case "RVBuyerDownPayment" :
				case "RVBuyerMonthlyExpenses" :
				case "RVBuyerMortgageBudget" :
				case "RVBuyerTimeAtCompany" :
				case "RVBuyerTypeOfOtherIncome" :
				case "RVBuyerSellingHome" :
				case "RVBuyerCurrentHousing" :
				case "RVBuyerHousingCost" :
				case "RVBuyerNotes" :
				case "RVBuyerCreditScore" :
					setBuyerFinancialInfo(prop, val);
					break;
				
				case "RVBuyerTypeOfWork" :
					_contact.Profession = val;
					break;
				
				case "RVCONTACTCURRENTPHONE" :
					// The value passes through OtherTelephoneNumber, so the stored value is
					// whatever Outlook returns after the assignment; the contact's real other
					// number is then put back.
					string origHomePhone = _contact.OtherTelephoneNumber;
					_contact.OtherTelephoneNumber = val;
					setUserProp(prop, _contact.OtherTelephoneNumber);
					_contact.OtherTelephoneNumber = origHomePhone;
					break;
				
				case "RVCONTACTPETS" :
				case "RVContactMiscNotes" :
				case "RVAgentAssistant" :
				case "RVAgentBroker" :
				case "RVBUYERATTORNEY" :
				case "RVBUYERCOMMENTS" :
				case "RVBUYERCONTRACTOR" :
				case "RVBUYERINSPECTOR" :
				case "RVBUYERMORTGAGE" :
				case "RVBUYERREFERRED" :
				case "RVBUYERTITLECOMPANY" :
				case "RVBuyerAgent" :
				case "RVBuyerAppraiser" :
				case "RVSellerAgent" :
				case "RVSellerAttorney" :
				case "RVSellerComments" :
				case "RVSellerContractor" :
				case "RVSellerInspector" :
				case "RVSellerMortgage" :
				case "RVSellerReferred" :
				case "RVSellerTitleCompany" :
				case "RVSellerAppraiser" :
				case "RVSellerVirtualTour" :
				// These keys are stored verbatim as user properties of the same name.
				case "RVCONTACTCURRENTEMAIL" :
				case "RVFollowUpId" :
				case "RVAgentStartDate" :
				case "RVAgentLicenseNumber" :
				case "RVBTimeFrame" :
				case "RVContactTypeGroup" :
					setUserProp(prop, val);
					break;
				
				default :
					// Unknown keys are logged and otherwise ignored, so one bad key does not stop
					// submit.
					Log.getInstance().log(LogConstants.LogCategories.Error, LogConstants.LogPriorities.Medium, "Value doesn't have a set handler: "+prop);
					break;
			}
		
		}
		
		/// <summary>
		/// Normalises a freshly created contact. If a category such as Seller was set while the
		/// type is still Other, the category becomes the type and the group follows from it;
		/// otherwise, when no group is stored, the current type is passed back through setProperty.
		/// A final save persists the result.
		/// </summary>
		public void newContactCheck() {
			string contactType = getProperty("RVCONTACTTYPE");
			string contactCategory = getProperty("RVContactCategory");
			string contactGroup = getProperty("RVContactTypeGroup");
			if(contactCategory.Length > 0 && "Other".Equals(contactType) && !contactType.Equals(contactCategory)) {
				contactType = contactCategory;
				setProperty("RVCONTACTTYPE", contactType);
			} else {
				if(contactGroup == null || contactGroup.Length == 0) {
					setProperty("RVCONTACTTYPE", contactType);
				}
			}			

			// Reading these runs getCurrentEmail and getCurrentPhone, which refresh the cached
			// copies and save when they differ; the returned values are not needed.
			getProperty("RVCONTACTCURRENTEMAIL");
			getProperty("RVCONTACTCURRENTPHONE");
			save();
		}

		/// <summary>
		/// Saves only the Outlook item; buffered database edits are written by submit.
		/// </summary>
		public void save() {
			_contact.Save();	
		}
		
		/// <summary>
		/// Applies a table of field values to this contact. Every key is tried even after a
		/// failure, and the error messages are joined; if any occurred, the exception is thrown
		/// before the Outlook item is saved and before any pending link is made.
		/// </summary>
		public void submit(Hashtable atts) {

			Services services = Services.getInstance();
			
			
			Outlook.NameSpace mapi = services.getMapi();
			
			object missing = Missing.Value;
			string error = "";
			
			// Must come before the setProperty loop: RVFollowUp keys write to _followUpAppt, which
			// is created, reused or deleted here from atts.
			initializeApps(atts);
			Outlook.UserProperties userProperties = _contact.UserProperties;
			// A missing RVCONTACTTYPE property marks an item that lacks the typed defaults.
			Outlook.UserProperty isCategory = userProperties.Find("RVCONTACTTYPE", missing);
			if (isCategory == null)
			{
				initDefaultContact();
			}
				
			// Saving assigns the EntryID that the database setters key rows by; it is also
			// published in the Services data as lastContactEntryId.
			if(_contact.EntryID == null) {
				_contact.Save();
				services.setData("lastContactEntryId",_contact.EntryID);
			}

			//make sure they aren't trying to save an "other" type unless they entered a different type
			string contactType = atts["RVCONTACTTYPE"] as string;
			// Example: type Buyer with a leftover RVCONTACTOTHERTYPE value drops that value, so it
			// cannot overwrite the type.
			if(contactType == null || !"Other".Equals(contactType)) {
				atts.Remove("RVCONTACTOTHERTYPE");
			}

			IDictionaryEnumerator keyEnumerator = atts.GetEnumerator();
			while(keyEnumerator.MoveNext()) {
				try {
					// Both null and non-string values are treated as empty strings.
					string val = keyEnumerator.Value as string;
					if(val == null) {
						val = "";
					}
					setProperty(keyEnumerator.Key.ToString(), val);
				} catch(System.Exception e) {
					error += e.Message+"\n";
				}
			}
			
			if(_followUpAppt != null) {
				// Follow-ups are always saved as all-day entries shown as free time, whatever the
				// form holds.
				_followUpAppt.AllDayEvent = true;
				_followUpAppt.BusyStatus = OlBusyStatus.olFree;
				try {
					saveAppt(_followUpAppt);
				} catch(System.Exception e) {
					error += e.Message+"\n";
				}
			}

			try {
				// Buffered SearchCriterias and BuyerFinancialInfo edits are written back only if
				// their setters loaded a dataset.
				if(_scUq.ds != null) {
					_scUq.adapter.Update(_scUq.ds);
				}

				if(_fiUq.ds != null) {
					_fiUq.adapter.Update(_fiUq.ds);
				}
			} catch(System.Exception e) {
				error += e.Message;
			}

			// The Outlook item is saved only when every earlier step succeeded.
			if(error.Length == 0) {
				_contact.Save();
			} else {
				throw new SelroLia.Exceptions.BaseException(error);
			}

			//check if we have to make a link to the contact as well
			string contactId = services.getData("linkedContactId") as string;
			if(contactId != null) {
				string offerId = services.getData("linkedContactSubId") as string;
				string relType = services.getData("linkedContactType") as string;

				switch(relType) {
					case "RVBOfferListingAgentId":
					case "RVBOfferSellingAgentId":
						BuyerOffer offer = new BuyerOffer(contactId, offerId);
						offer.setProperty(relType, _contact.EntryID);
						offer.save();
						break;
					case "RVSOfferListingAgentId":
					case "RVSOfferSellingAgentId":
						SellerOffer sOffer = new SellerOffer(contactId, offerId);
						sOffer.setProperty(relType, _contact.EntryID);
						sOffer.save();
						break;
					case "RVSShowingAgentId":
						SellerShowing sShowing = new SellerShowing(contactId, offerId);
						sShowing.setProperty(relType, _contact.EntryID);
						sShowing.save();
						break;
					case "RVBShowingAgentId":
						BuyerShowing bShowing = new BuyerShowing(contactId, offerId);
						bShowing.setProperty(relType, _contact.EntryID);
						bShowing.save();
						break;
					default:
						Contact c = new Contact(contactId);
						c.setProperty(relType, _contact.EntryID);
						c.save();
						break;
				}

				// The link request is consumed by clearing its contact ID and type.
				services.setData("linkedContactId", null);
				services.setData("linkedContactType", null);
			}

		}
		
		/// <summary>
		/// Raises the static event unless the change goes from null to an empty string; for
		/// example, (name, null, "") raises nothing, while (name, null, "Prospect") does.
		/// </summary>
		protected void propChanged(string propName, object oldVal, object newVal) {
			if(oldVal == null && newVal is string && ((string)newVal).Length == 0) {
				return;
			}
			if(propertyChanged != null) {
				propertyChanged(this, new ContactPropertyChangedEventArgs(propName, oldVal, newVal));
			}
		}
		
		/// <summary>
		/// Edits one column of this contact's editable BuyerFinancialInfo row, loading that row on
		/// the first call; the change stays in memory until submit updates the adapter.
		/// </summary>
		private void setBuyerFinancialInfo(string prop, string val) {
			if(_fiUq.ds == null) {
				ExternalData ed = ExternalData.getInstance();

				string uqQuery = "select * from BuyerFinancialInfo where contactId='"+escapeSql(_contact.EntryID)+"'";

				_fiUq = ed.updateQuery(uqQuery);
				// When the contact has no row yet, one holding only contactId is inserted and the
				// query is run again, so an editable row exists from then on.
				if(_fiUq.ds.Tables.Count <= 0 || _fiUq.ds.Tables[0].Rows.Count <= 0) {
					ed.execute("insert into BuyerFinancialInfo (contactId) VALUES('"+escapeSql(_contact.EntryID)+"')");
					_fiUq = ed.updateQuery("select * from BuyerFinancialInfo where contactId='"+escapeSql(_contact.EntryID)+"'");
				}
			}

			if(_fiUq.ds.Tables.Count > 0 && _fiUq.ds.Tables[0].Rows.Count > 0) {
				DataRow fiRow = _fiUq.ds.Tables[0].Rows[0];

				FieldFormatterFactory fieldFactory = FieldFormatterFactory.getInstance();
				switch(prop) {
				
					case "RVBuyerSalary":
					case "RVBuyerOtherIncome":
					case "RVBuyerMonthlyExpenses":
					case "RVBuyerMortgageBudget":
					case "RVBuyerHousingCost":
						IFieldFormatter moneyFormatter = fieldFactory.getFormatter(FieldFormatterFactory.Format.MoneyField);
						// Display text is converted back through the formatter's unformatString
						// before it is stored.
						fiRow[prop] = moneyFormatter.unformatString(val);
						break;
				
					case "RVBuyerDownPayment" :
						IFieldFormatter moneyOrPercentFormatter = fieldFactory.getFormatter(FieldFormatterFactory.Format.MoneyOrPercentField);
						fiRow[prop] = moneyOrPercentFormatter.unformatString(val);
						break;
					
					case "RVBuyerSellingHome" :
						// Boolean columns take Convert.ToBoolean of the text, so an empty or
						// non-boolean string throws.
						fiRow[prop] = Convert.ToBoolean(val);
						break;
				
					case "RVBuyerTimeAtCompany" :
					case "RVBuyerTypeOfOtherIncome" :
					case "RVBuyerCurrentHousing" :
					case "RVBuyerNotes" :
					case "RVBuyerCreditScore" :
					case "RVBuyerTypeOfWork" :
						fiRow[prop] = val;
						break;
				
					default :
						break;
				}
			}
		}

		/// <summary>
		/// Edits one column of this contact's editable SearchCriterias row, loading or inserting
		/// that row on the first call; the change is written only when submit updates the adapter.
		/// </summary>
		private void setSearchCriteria(string prop, string val) {
			if(_scUq.ds == null) {
				ExternalData ed = ExternalData.getInstance();

				string uqQuery = "select * from SearchCriterias where contactId='"+escapeSql(_contact.EntryID)+"'";

				_scUq = ed.updateQuery(uqQuery);
				if(_scUq.ds.Tables.Count <= 0 || _scUq.ds.Tables[0].Rows.Count <= 0) {
					ed.execute("insert into SearchCriterias (contactId) VALUES('"+escapeSql(_contact.EntryID)+"')");
					_scUq = ed.updateQuery("select * from SearchCriterias where contactId='"+escapeSql(_contact.EntryID)+"'");
				}
			}

			if(_scUq.ds.Tables.Count > 0 && _scUq.ds.Tables[0].Rows.Count > 0) {
				DataRow scRow = _scUq.ds.Tables[0].Rows[0];

				FieldFormatterFactory fieldFactory = FieldFormatterFactory.getInstance();
				switch(prop) {
				
					case "RVSCTYPEOFHOME":
					case "RVSCAMENITIES":
					case "RVSCBUILDINGCONDITION":
					case "RVSCEXPOSURE":
					case "RVSCNEIGHBORHOODS":
					case "RVSCNOTES":
					case "RVSCPARKING":
					case "RVSCPETS":
					case "RVSCTYPEOFBUILDING":
						scRow[prop] = val;
						break;
					
					case "RVSCDEN" :
						scRow[prop] = Convert.ToBoolean(val);
						break;
				
					case "RVSCHIGHPRICE" :
					case "RVSCLOWPRICE" :
						IFieldFormatter moneyFormatter = fieldFactory.getFormatter(FieldFormatterFactory.Format.MoneyField);
						scRow[prop] = moneyFormatter.unformatString(val);
						break;
					
					case "RVSCNUMBATHS" :
						// Baths are parsed through the decimal formatter and beds through the
						// integer formatter.
						IFieldFormatter decimalFormatter = fieldFactory.getFormatter(FieldFormatterFactory.Format.Decimal);
						scRow[prop] = decimalFormatter.unformatString(val);
						break;
					
					case "RVSCNUMBEDS" :
						IFieldFormatter integerFormatter = fieldFactory.getFormatter(FieldFormatterFactory.Format.Integer);
						scRow[prop] = integerFormatter.unformatString(val);
						break;
					
					case "RVSCSQUAREFOOTAGE":
						// Empty square footage becomes DBNull. Otherwise the text is parsed as an
						// Int32: 1200 gives 1200, while text such as 1,200 throws FormatException.
						if(val == null || val.ToString().Length == 0) {
							scRow[prop] = DBNull.Value;
						} else {
							scRow["RVSCSQUAREFOOTAGE"] = Convert.ToInt32(val);
						}
						break;
				
					default :
						break;
				}
			}
		}
		
		/// <summary>
		/// Runs only when the submitted values include RVFollowUpDateTime; otherwise the
		/// appointment loaded by the constructor stays in place.
		/// </summary>
		private void initializeApps(Hashtable atts) {
			string contactName = getProperty("RVContactName");
			
			if(atts.ContainsKey("RVFollowUpDateTime")) {
				_followUpAppt = initializeApp("RVFollowUpId", atts, "RVFollowUpDateTime", "Follow Up for "+contactName, "Follow Up");
				if(_followUpAppt != null) {
					_safeFollowUpAppt = new SafeAppointmentItemClass();
					_safeFollowUpAppt.Item = _followUpAppt;
				}
			}
		}
		
		/// <summary>
		/// Loads the follow-up linked through RVFollowUpId and rebuilds or clears the Redemption
		/// wrapper to match.
		/// </summary>
		private void initializeApps() {
			_followUpAppt = this.getAppt("RVFollowUpId");
			if(_followUpAppt != null) {
				_safeFollowUpAppt = new SafeAppointmentItemClass();
				_safeFollowUpAppt.Item = _followUpAppt;
			} else {
				_safeFollowUpAppt = null;
			}
		}

		/// <summary>
		/// Returns inline when no appointment is given and none otherwise, the reverse of
		/// getRowValue.
		/// </summary>
		private string getNewRowValue(object obj) {
			string val;
			if(obj == null) {
				val = "inline";
			} else {
				val = "none";
			}
			return val;
		}

		/// <summary>
		/// Returns inline when an appointment is given and none otherwise.
		/// </summary>
		private string getRowValue(object obj) {
			string val;

			if(obj != null) {
				val = "inline";
			} else {
				val = "none";
			}
			return val;
		}
		
		/// <summary>
		/// A non-empty date reuses the linked appointment or, if none is found, creates one in the
		/// calendar folder. An empty date clears the link, deletes the appointment through Services
		/// and returns null. Null is also returned when attName is absent.
		/// </summary>
		private Outlook.AppointmentItem initializeApp(string apptProp, Hashtable atts, string attName, string subject, string eventType) {
			Outlook.AppointmentItem retAppt = null;
			string apptId = getUserProp(apptProp);
			if(atts.ContainsKey(attName)) {
				string date = atts[attName] as string;
				if(date != null && date.Length > 0) {
					
					if(apptId != null && apptId.Length > 0) {
						Services services = Services.getInstance();
						retAppt = services.getAppointment(apptId, services.getCalendarFolderStoreId());
					}
					if(retAppt == null) {
						Outlook.MAPIFolder appts = Services.getInstance().getCalendarFolder();
						retAppt = (Outlook.AppointmentItem)appts.Items.Add("IPM.Appointment");
						// New appointments start with no reminder and a start time of now;
						// setProperty later moves Start to the submitted date.
						retAppt.ReminderSet = false;
						retAppt.Start = DateTime.Now;
						retAppt.Subject = subject;
						Outlook.UserProperties props = retAppt.UserProperties;
						// The tags point back at this contact by its EntryID in several roles and
						// place the entry in the Follow Ups group.
						Outlook.UserProperty prop = props.Add("RVEventBuyerId", OlUserPropertyType.olText, true, Missing.Value);
						prop.Value = _contact.EntryID;
						prop = props.Add("RVEventSellerId", OlUserPropertyType.olText, true, Missing.Value);
						prop.Value = _contact.EntryID;
						prop = props.Add("RVEventType", OlUserPropertyType.olText, true, Missing.Value);
						prop.Value = eventType;
						prop = props.Add("RVEventItemId", OlUserPropertyType.olText, true, Missing.Value);
						prop.Value = _contact.EntryID;
						prop = props.Add("RVEventGroup", OlUserPropertyType.olText, true, Missing.Value);
						prop.Value = "Follow Ups";
						// Saving first gives the appointment an EntryID to store in the contact's
						// property.
						retAppt.Save();
						setUserProp(apptProp, retAppt.EntryID);
					}
				} else {
					setUserProp(apptProp, "");
					Services.getInstance().deleteApp(apptId);
					retAppt = null;
				}
			}
			return retAppt;
		}

		/// <summary>
		/// A lookup that throws is treated as a dangling link, and the stored ID is cleared. The
		/// lookup uses the task folder's store ID.
		/// </summary>
		private Outlook.AppointmentItem getAppt(string colId) {
			Outlook.AppointmentItem appt = null;
			Services services = Services.getInstance();
			string entryId = getUserProp(colId);
			if(entryId != null && entryId.Length > 0) {
				try {
					appt = services.getAppointment(entryId, services.getTaskFolderStoreId());
				} catch {
					setUserProp(colId, "");
				}
			}
			return appt;
		}

		private void saveAppt(Outlook.AppointmentItem appt) {
			if(appt != null) {
				appt.Save();
			}
		}

		private void deleteAppt(Outlook.AppointmentItem appt) {
			if(appt != null) {
				appt.Delete();
			}
		}
		
		/// <summary>
		/// Formats one follow-up field as text: the start as a short date, the reminder flag as
		/// checked or empty, and the lead time in minutes. Without an appointment every key gives
		/// an empty string.
		/// </summary>
		private string getApptProp(Outlook.AppointmentItem appt, string prop) {
			string retVal = "";
			if(appt != null) {
				switch(prop) {
					case "RVFollowUpId":
						retVal = appt.EntryID;
						break;
					case "RVFollowUpDateTime":
						retVal = appt.Start.ToShortDateString();
						break;
					case "RVFollowUpReminder":
						if(appt.ReminderSet) {
							retVal = "checked";
						} else {
							retVal = "";
						}
						break;
					case "RVFollowUpReminderTime":
						retVal = appt.ReminderMinutesBeforeStart.ToString();
						break;
				}
			}
			return retVal;
		}

		/// <summary>
		/// Writes one follow-up field and returns val unchanged, whether or not an appointment
		/// exists.
		/// </summary>
		private string setApptProp(Outlook.AppointmentItem appt, string prop, string val) {
			if(appt != null) {
				switch(prop) {
					case "RVFollowUpDateTime":
						// End and the reminder flag are captured before Start changes and restored
						// afterwards; End is restored only if the new Start is not after it.
						// Example: with End on day 10, a new start on day 8 keeps day 10, while a
						// start on day 12 leaves End as Outlook sets it.
						bool isRemSet = appt.ReminderSet;
						DateTime end = appt.End;
						appt.Start = Convert.ToDateTime(val);
						if(appt.Start <= end) {
							appt.End = end;
						}
						appt.ReminderSet = isRemSet;
						break;
					case "RVFollowUpReminder":
						appt.ReminderSet = Convert.ToBoolean(val);
						break;
					case "RVFollowUpReminderTime":
						bool isReminderSet = appt.ReminderSet;
						// Parsed as a 16-bit integer, so 15 gives 15 minutes and values above
						// 32767 throw OverflowException. The reminder flag is put back after the
						// assignment.
						appt.ReminderMinutesBeforeStart = (int)Convert.ToInt16(val);
						appt.ReminderSet = isReminderSet;
						break;
					case "RVFollowUpSubject":
						appt.Subject = val;
						break;
				}
			}
			return val;
		}

		/// <summary>
		/// The phone type holds a key prefix, and appending PHONE gives a getProperty key; for
		/// example, RVCONTACTWORK becomes RVCONTACTWORKPHONE, the business number. When that
		/// differs from the cached value, the cache is updated and the item saved.
		/// </summary>
		private string getCurrentPhone() {
			string currentPhone = getUserProp("RVCONTACTCURRENTPHONE");
			string phoneType = getProperty("RVCONTACTPHONETYPE");
            if (phoneType != null && phoneType.Length > 0) {
                string updatedPhone = getProperty(phoneType + "PHONE");
                if(!currentPhone.Equals(updatedPhone)) {
                    currentPhone = updatedPhone;
                    setUserProp("RVCONTACTCURRENTPHONE", currentPhone);
                    _contact.Save();
                }
            }
			return currentPhone;
		}

		/// <summary>
		/// The e-mail type is itself a getProperty key such as RVCONTACTEMAIL2. When that slot's
		/// value differs from the cached one, the cache is updated and the item saved.
		/// </summary>
		private string getCurrentEmail() {
			string currentEmail = getUserProp("RVCONTACTCURRENTEMAIL");
			string emailType = getProperty("RVCONTACTEMAILTYPE");
			if(emailType != null && emailType.Length > 0) {
				string updatedEmail = getProperty(emailType);
				if(!currentEmail.Equals(updatedEmail)) {
					currentEmail = updatedEmail;
					setUserProp("RVCONTACTCURRENTEMAIL", currentEmail);
					_contact.Save();
				}
			}
			return currentEmail;
		}

		/// <summary>
		/// Reads a user property as text, creating it through addMissingProp if it does not exist,
		/// so a read can add a property and save the item. The property's COM reference is released
		/// after formatting.
		/// </summary>
		private string getUserProp(string name) {
			if(_props == null) {
				_props = _contact.UserProperties;
			}
			UserProperty prop = _props.Find(name, Missing.Value);
			if(prop == null) {
				prop = addMissingProp(name);
			}
			string val = formatUserProp(name, prop);
			ComObjects.release(prop);
			return val;
		}

		/// <summary>
		/// The two date properties print as short dates, or as empty when the year is after 4000;
		/// every other property is converted with ToString.
		/// </summary>
		private string formatUserProp(string name, UserProperty prop) {
			string retVal;
			switch(name) {
				case "RVContactLastContactDate":
				case "RVAgentStartDate" :
					DateTime date = (DateTime)prop.Value;
					if(date.Year > 4000) {
						retVal = "";
					} else {
						retVal = date.ToShortDateString();
					}
					break;
				default :
					retVal = prop.Value.ToString();
					break;
			}
			return retVal;
		}
		
		/// <summary>
		/// Creates a user property that Find did not return, seeding some of them with defaults,
		/// and saves the item so the new property persists.
		/// </summary>
		private UserProperty addMissingProp(string propName) {
			UserProperty prop;
			object missingVal = Missing.Value;
			switch(propName) {
				case "RVCONTACTTYPE" :
					// RVCONTACTTYPE is created together with RVContactTypeGroup so the pair starts
					// as Other and Other Group; the type property is the one returned.
					prop = _props.Add("RVContactTypeGroup", OlUserPropertyType.olText, true, Missing.Value);
					prop.Value = "Other Group";
					prop = _props.Add(propName, OlUserPropertyType.olText, true, Missing.Value);
					prop.Value = "Other";//backwards compatibility
					break;
				case "RVCONTACTCURRENTEMAIL" :
					prop = _props.Add(propName, OlUserPropertyType.olText, true, Missing.Value);
					// Seeded from the first e-mail slot, with the e-mail type property created to
					// match.
					prop.Value = _safeContact.Email1Address;
					UserProperty prop2 = _props.Add("RVCONTACTEMAILTYPE", OlUserPropertyType.olText, true, Missing.Value);
					prop2.Value = "RVCONTACTEMAIL1";
					break;
				case "RVCONTACTCURRENTPHONE" :
					prop = _props.Add(propName, OlUserPropertyType.olText, true, Missing.Value);
					// Seeded from the business number when present, otherwise the home number; the
					// getUserProp call then makes sure RVCONTACTPHONETYPE exists as well.
					if(_contact.BusinessTelephoneNumber != null) {
						prop.Value = _contact.BusinessTelephoneNumber;
					} else {
						prop.Value = _contact.HomeTelephoneNumber;
					}
					object phoneType = getUserProp("RVCONTACTPHONETYPE");
					break;
				case "RVCONTACTPHONETYPE" :
					// Stores the key prefix that getCurrentPhone completes with PHONE:
					// RVCONTACTWORK when a business number exists, otherwise RVCONTACTHOME.
					if(_contact.BusinessTelephoneNumber != null) {
						prop = _props.Add("RVCONTACTPHONETYPE", OlUserPropertyType.olText, true, Missing.Value);
						prop.Value = "RVCONTACTWORK";
					} else {
						prop = _props.Add("RVCONTACTPHONETYPE", OlUserPropertyType.olText, true, Missing.Value);
						prop.Value = "RVCONTACTHOME";
					}
					break;
				case "RVBuyerFirstTimeBuyer" :
				case "RVBuyerPreApproved" :
					// These get yes/no and date-time types instead of text, matching the types
					// formatUserProp expects.
					prop = _props.Add(propName, OlUserPropertyType.olYesNo, missingVal, missingVal);
					break;
				case "RVContactLastContactDate" :
				case "RVAgentStartDate" :
					prop = _props.Add(propName, OlUserPropertyType.olDateTime, missingVal, missingVal);
					break;
				default :
					prop = _props.Add(propName, OlUserPropertyType.olText, true, Missing.Value);
					break;
			}
			
			// Every creation path ends with a save of the contact item.
			_contact.Save();
			
			return prop;
		}
		
		/// <summary>
		/// Writes a user property, creating it first if missing. A null value leaves it unchanged;
		/// an empty string is skipped for the two date properties and stored for all others.
		/// </summary>
		private void setUserProp(string name, object val) {
			if(_props == null) {
				_props = _contact.UserProperties;
			}
			UserProperty prop = _props.Find(name, Missing.Value);
			if(prop == null) {
				prop = addMissingProp(name);
			}

			if(val != null) {
				if(val.Equals("")) {
					switch(name) {
						case "RVContactLastContactDate":
						case "RVAgentStartDate" :
							//don't set prop to anything
							break;
						default:
							prop.Value = val;
							break;
					}
				} else {
					prop.Value = val;
				}
			}

			// The property's COM reference is released whether or not a value was written.
			ComObjects.release(prop);
		}

		/// <summary>
		/// Unsaved contacts without an EntryID read as empty. The first read loads the row,
		/// inserting one if none exists, and caches it; later reads use that cache, which is
		/// separate from setBuyerFinancialInfo's editable dataset.
		/// </summary>
		private object getBuyerFinancialInfo(string name, bool returnAsString) {
			if(_contact.EntryID == null || _contact.EntryID.Length <= 0) {
				return "";
			}
			
			if(_buyerFinancialInfo == null) {
				ExternalData ed = ExternalData.getInstance();
				DataSet ds = ed.query("select * from BuyerFinancialInfo where contactId='"+escapeSql(_contact.EntryID)+"'");

				if(ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0) {
					//insert a BuyerFinancialInfo record
					ed.execute("insert into BuyerFinancialInfo (contactId) VALUES('"+escapeSql(_contact.EntryID)+"')");
					ds = ed.query("select * from BuyerFinancialInfo where contactId='"+escapeSql(_contact.EntryID)+"'");
				}
				
				_buyerFinancialInfo = ds.Tables[0].Rows[0];
			}
			object retVal = _buyerFinancialInfo[name];
			// Only a true null is replaced; DBNull values pass through and become an empty string
			// when converted with ToString.
			if(retVal == null) {
				retVal = "";
			}
			if(returnAsString) {
				return retVal.ToString();
			} else {
				return retVal;
			}
		}

		/// <summary>
		/// String form of the column value, for callers that display it directly.
		/// </summary>
		private string getBuyerFinancialInfo(string criteria) {
			return (string)getBuyerFinancialInfo(criteria, true);
		}

		/// <summary>
		/// String form of the column value, for callers that display it directly.
		/// </summary>
		private string getSearchCriteria(string criteria) {
			return (string)getSearchCriteria(criteria, true);
		}
		
		/// <summary>
		/// Same pattern as getBuyerFinancialInfo: empty for unsaved contacts, and on the first read
		/// the row is loaded or inserted and cached in _searchCriteria.
		/// </summary>
		private object getSearchCriteria(string criteria, bool returnAsString) {
			//check to see if _contact is new with no guid, return an empty string
			if(_contact.EntryID == null || _contact.EntryID.Length <= 0) {
				return "";
			}
			
			if(_searchCriteria == null) {
				ExternalData ed = ExternalData.getInstance();
				DataSet ds = ed.query("select * from SearchCriterias where contactId='"+escapeSql(_contact.EntryID)+"'");

				if(ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0) {
					//insert a SearchCriterias record
					ed.execute("insert into SearchCriterias (contactId) VALUES('"+escapeSql(_contact.EntryID)+"')");
					ds = ed.query("select * from SearchCriterias where contactId='"+escapeSql(_contact.EntryID)+"'");
				}
				
				_searchCriteria = ds.Tables[0].Rows[0];
			}
			object retVal = _searchCriteria[criteria];
			if(retVal == null) {
				retVal = "";
			}
			if(returnAsString) {
				return retVal.ToString();
			} else {
				return retVal;
			}
		}

		/// <summary>
		/// Gives other classes in the assembly the underlying Outlook item.
		/// </summary>
		internal ContactItem getContactItem() {
			return _contact;
		}

		/// <summary>
		/// A null address gives an empty string; an SMTP or untyped address is returned as is; any
		/// other type returns the display name.
		/// </summary>
		private string getEmail(string origEmailAddress, string emailType, string displayName) {
			string retVal = "";
			if(origEmailAddress != null) {
				if(emailType == null || emailType.Equals("SMTP")) {
					retVal = origEmailAddress;
				} else {
					retVal = displayName;
				}
			}
			return retVal;
		}

		/// <summary>
		/// Doubles each single quote so the value can sit inside a quoted SQL literal, so a'b
		/// becomes a''b; null becomes an empty string.
		/// </summary>
		private string escapeSql(string value) {
			if(value == null) {
				return "";
			}
			return value.Replace("'", "''");
		}
		
		/// <summary>
		/// Adds the full set of typed user properties, sets the type to Other and both statuses to
		/// Prospect through setProperty, which raises change events, and then blanks the first and
		/// last names.
		/// </summary>
		private void initDefaultContact() {
			object missingVal = Missing.Value;
			Outlook.UserProperties userProps = _contact.UserProperties;
			// The variable is only a holder; apart from RVCONTACTTYPE, the properties are created
			// here without a value.
			UserProperty deleteProp = userProps.Add("RVCONTACTTYPE", OlUserPropertyType.olText, missingVal, missingVal);
			deleteProp.Value = "Other";//backwards compatibility
			deleteProp = userProps.Add("RVBUYERSTATUS", OlUserPropertyType.olText, missingVal, missingVal);
			deleteProp = userProps.Add("RVBUYERREFERRED", OlUserPropertyType.olText, missingVal, missingVal);
			deleteProp = userProps.Add("RVBUYERATTORNEY", OlUserPropertyType.olText, missingVal, missingVal);
			deleteProp = userProps.Add("RVBUYERMORTGAGE", OlUserPropertyType.olText, missingVal, missingVal);
			deleteProp = userProps.Add("RVBUYERINSPECTOR", OlUserPropertyType.olText, missingVal, missingVal);
			deleteProp = userProps.Add("RVBUYERCONTRACTOR", OlUserPropertyType.olText, missingVal, missingVal);
			deleteProp = userProps.Add("RVBUYERTITLECOMPANY", OlUserPropertyType.olText, missingVal, missingVal);
			deleteProp = userProps.Add("RVBUYERCOMMENTS", OlUserPropertyType.olText, missingVal, missingVal);
			deleteProp = userProps.Add("RVCONTACTPETS", OlUserPropertyType.olText, missingVal, missingVal);
			deleteProp = userProps.Add("RVContactMiscNotes", OlUserPropertyType.olText, missingVal, missingVal);
			deleteProp = userProps.Add("RVContactSpouse", OlUserPropertyType.olText, missingVal, missingVal);
			deleteProp = userProps.Add("RVSellerStatus", OlUserPropertyType.olText, missingVal, missingVal);
			deleteProp = userProps.Add("RVSellerReferred", OlUserPropertyType.olText, missingVal, missingVal);
			deleteProp = userProps.Add("RVSellerAttorney", OlUserPropertyType.olText, missingVal, missingVal);
			deleteProp = userProps.Add("RVSellerMortgage", OlUserPropertyType.olText, missingVal, missingVal);
			deleteProp = userProps.Add("RVSellerInspector", OlUserPropertyType.olText, missingVal, missingVal);
			deleteProp = userProps.Add("RVSellerAppraiser", OlUserPropertyType.olText, missingVal, missingVal);
			deleteProp = userProps.Add("RVSellerContractor", OlUserPropertyType.olText, missingVal, missingVal);
			deleteProp = userProps.Add("RVSellerTitleCompany", OlUserPropertyType.olText, missingVal, missingVal);
			deleteProp = userProps.Add("RVSellerVirtualTour", OlUserPropertyType.olText, missingVal, missingVal);
			deleteProp = userProps.Add("RVSellerComments", OlUserPropertyType.olText, missingVal, missingVal);
			deleteProp = userProps.Add("RVAgentBroker", OlUserPropertyType.olText, missingVal, missingVal);
			deleteProp = userProps.Add("RVAgentAssistant", OlUserPropertyType.olText, missingVal, missingVal);
			deleteProp = userProps.Add("RVContactLastContactDate", OlUserPropertyType.olDateTime, missingVal, missingVal);
			deleteProp = userProps.Add("RVBuyerPreApproved", OlUserPropertyType.olYesNo, missingVal, missingVal);
			deleteProp = userProps.Add("RVBuyerPreApprovedAmount", OlUserPropertyType.olText, missingVal, missingVal);
			deleteProp = userProps.Add("RVFollowUpId", OlUserPropertyType.olText, missingVal, missingVal);
			deleteProp = userProps.Add("RVBuyerFirstTimeBuyer", OlUserPropertyType.olYesNo, missingVal, missingVal);

			// Going through setProperty raises a status change event and mirrors the status to any
			// linked spouse.
			setProperty("RVBUYERSTATUS", "Prospect");
			setProperty("RVSellerStatus", "Prospect");

			_contact.FirstName = "";
			_contact.LastName = "";
		}
		
	}
}
