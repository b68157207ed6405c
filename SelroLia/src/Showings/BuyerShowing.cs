using System;
using System.Collections;
using System.Text.RegularExpressions;
using System.Reflection;
using Outlook = Microsoft.Office.Interop.Outlook; using Microsoft.Office.Interop.Outlook;
using Redemption;
using SelroLia.Contacts;
using SelroLia.Util;
using SelroLia.Exceptions;
using SelroLia.Logging;
using SelroLia.Properties;
using SelroLia.Lists;

namespace SelroLia.Showings
{
	/// <summary>
	/// Des. of ShowingObject.
	/// A contact can be a buyer, a client or a seller.
	/// A Buyer,Client,Seller will have showings
	/// associated with the contact.
	/// A ShowingObject represents an Outlook
	/// Calendar item.  A List of ShowingObject contains all showings
	/// associated with a contact.
	/// A showing is tagged to a contact using the EntryID of the Contact,
	/// stored in the RVEventBuyerId user property of the Calendar Item.
	/// </summary>
	public class BuyerShowing : IItem
	{
		private System.String _contactId;
		private System.String _showingId;
		private System.Char[] _trimChars = {'\n', '\r', '\f', '\v', '\t'}; //trim current \n \r \f \v \t characters of body of apointment
		private Outlook.AppointmentItem _item;
		private Redemption.SafeAppointmentItem _sItem;
		private Outlook.UserProperties _props;
		private Log _log;
		private Regex _addressRegEx;
		private Regex _agentPhoneRegEx;
		private Regex _agentNameRegEx;
		private System.String _newItemFlag;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="contactId"></param>
		/// <param name="showingId"></param>
		public BuyerShowing(System.String contactId, System.String showingId)
		{
			_contactId = contactId;
			_showingId = showingId;
			_log = SelroLia.Logging.Log.getInstance();
			_addressRegEx = new Regex("Showing (.*) for (.*)");
			_agentNameRegEx = new Regex("Seller's Agent:(.*)", RegexOptions.Multiline);
			_agentPhoneRegEx = new Regex("(?<=Seller's Agent:.*\n)(.*) Phone:(.*)", RegexOptions.Multiline); //only the phone line under the agent line
			_newItemFlag = "edit";

			if (_showingId.Equals("new"))
			{
				Outlook.MAPIFolder oFolder;
				oFolder = Services.getInstance().getCalendarFolder();
				_item = (Outlook.AppointmentItem) oFolder.Items.Add("IPM.Appointment");
				_sItem = new SafeAppointmentItemClass();
				_sItem.Item = _item;

				_item.Subject = ""; //starting state of item
				_item.ReminderSet = false;

				//store custom props
				Outlook.UserProperties oProps;
				oProps = _item.UserProperties;
				UserProperty oProp;
				oProp = oProps.Add("RVEventBuyerId", OlUserPropertyType.olText, true,Missing.Value);
				oProp.Value = _contactId;
				oProp = oProps.Add("RVBShowingPropertyId", OlUserPropertyType.olText, true,Missing.Value);
				oProp.Value = "-1"; //no prop selected but saved in cal
				oProp = oProps.Add("RVBShowingUseAddressList", OlUserPropertyType.olText, true,Missing.Value);
				oProp.Value = "false";
				oProp = oProps.Add("RVEventType", OlUserPropertyType.olText, true,Missing.Value);
				oProp.Value = "Buyer Showing";
				oProp = oProps.Add("saveAppointment", OlUserPropertyType.olYesNo, true,Missing.Value);
				oProp.Value = false;

				//for grouping appointments
				oProp = oProps.Add("RVEventGroup", OlUserPropertyType.olText, true,Missing.Value);
				oProp.Value = "Buyer Showings";

				_item.ConferenceServerPassword = "delete"; //marked to delete if not changed
				_item.Save();
				
				//reset showingId
				_showingId = _item.EntryID;
				_newItemFlag = "new";
			}
			else
			{
				setShowingObject();
			}
		}

		/// <summary>
		/// Get Show Property
		/// </summary>
		/// <param name="prop"></param>
		/// <returns></returns>
		public System.String getProperty(System.String prop)
		{
			System.String retStr = "";
			switch (prop) {

				case "RVBShowingAddress" :
					retStr = _item.Subject;
					if (retStr != null && _addressRegEx.IsMatch(retStr)) {
						retStr = _addressRegEx.Matches(retStr)[0].Groups[1].ToString();
					} else {
						retStr = "";
					}
					break;
				case "RVBShowingStartDateTime" :
					retStr = _item.Start.ToShortDateString() + " " + _item.Start.ToShortTimeString();
					break;
				case "RVBShowingEndDateTime" :
					retStr = _item.End.ToShortDateString() + " " + _item.End.ToShortTimeString();
					break;
				case "RVBShowingEndTime" :
					retStr = _item.End.ToShortTimeString();
					break;
				case "RVBShowingId" :
					retStr = _item.EntryID;
					break;
				case "RVBShowingNotes" :
					if (_sItem.Body != null) {
						retStr = _sItem.Body.ToString().TrimEnd(_trimChars);
					}
					break;
				case "RVEventBuyerId" :
				case "RVBShowingPropertyId" :
				case "RVBShowingRemark" :
				case "RVBShowingAgentId" :
					retStr = getUserProperty(prop);
					break;
				case "RVBShowingReminderTimeList" :
					retStr = ListFactory.getInstance().getList(SelroLia.Lists.ListConstants.ListTypes.ShowingTimes, _item.ReminderMinutesBeforeStart.ToString());
					break;
				case "RVBShowingReminderList" :
					retStr = ListFactory.getInstance().getList(SelroLia.Lists.ListConstants.ListTypes.YesNoList, _item.ReminderSet.ToString());
					break;
				case "RVBShowingReminder" :
					retStr = _item.ReminderSet.ToString();
					break;
				case "RVBShowingReminderTime" :
					retStr = _item.ReminderMinutesBeforeStart.ToString();
					break;
				case "RVBShowingReminderFlag" :
					retStr = _item.ReminderSet ? "checked" : "";
					break;
				case "RVBShowingAddressList" :
					retStr = ListFactory.getInstance().getList(SelroLia.Lists.ListConstants.ListTypes.PropertyAddressList, getProperty("RVBShowingPropertyId"));
					break;
				case "RVBShowingUseAddressList" :
					retStr = getUserProperty(prop);
					if (retStr != null && retStr.Length > 0) {
						if (retStr.ToLower().Equals("true")) {
							retStr = "true";
						} else {
							retStr = "false";
						}
					} else {
						retStr = "false";
					}
					break;
				case "rvHoursGenerate" :
					retStr = ListFactory.getInstance().getList(SelroLia.Lists.ListConstants.ListTypes.CalHoursList, _item.End.ToShortTimeString());
					break;
				case "RVBShowingAgentList" :
					retStr = ListFactory.getInstance().getList(SelroLia.Lists.ListConstants.ListTypes.AgentList, getUserProperty("RVBShowingAgentId"));
					break;
				case "RVBShowingAgentInfo" :
					bool sendInfoToAgent = Convert.ToBoolean(getUserProperty(prop));
					if (sendInfoToAgent) {
						retStr = "checked";
					} else {
						retStr = "";
					}
					break;
				case "RVNEWITEMFLAG" :
					retStr = _newItemFlag;
					break;
				default :
					retStr = "";
					break;
			}
			return retStr;
		}

		/// <summary>
		/// Get custom prop from the MAPI 
		/// Calendar item.  Use the UserProperties obj.
		/// If the prop is missing it is added.
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		private System.String getUserProperty(System.String name)
		{
			if (_props == null)
			{
				_props = (Outlook.UserProperties) _item.UserProperties;
			}
			UserProperty oProp = (UserProperty) _props.Find(name, Missing.Value);

			if (oProp != null)
			{
				return (System.String) oProp.Value.ToString();
			}
			else //no prop add 
			{
				oProp = initProperty(name);
				return oProp.Value.ToString();
			}
		}



		private Outlook.UserProperty initProperty(System.String name)
		{
			UserProperty oProp = null;
			switch (name)
			{
				case "RVBShowingAgentInfo" :
					oProp = (UserProperty) _props.Add(name, OlUserPropertyType.olYesNo, true, Missing.Value);
					break;
				case "RVBShowingAgentId" :
				case "RVBShowingAgentList" :
				default :
					oProp = (UserProperty) _props.Add(name, OlUserPropertyType.olText, true, Missing.Value);
					break;
			}
			return oProp;
		}

		private void setUserProperty(System.String name, System.Object val)
		{
			if (_props == null)
			{
				_props = (Outlook.UserProperties) _item.UserProperties;
			}
			UserProperty oProp = (UserProperty) _props.Find(name, Missing.Value);

			if (oProp == null)
			{
				oProp = addMissingProp(name);
			}

			oProp.Value = val;
		}

		private UserProperty addMissingProp(System.String propName)
		{
			UserProperty oProp;
			System.Object oOpt = Missing.Value;
			switch (propName)
			{
				case "RVBShowingAgentInfo" :
					oProp = (UserProperty) _props.Add(propName, OlUserPropertyType.olYesNo, true, Missing.Value);
					break;
				default : //Strings
					oProp = (UserProperty) _props.Add(propName, OlUserPropertyType.olText, true, Missing.Value);
					break;
			}
			_item.Save(); //needed to update the props
			return oProp;
		}

		/// <summary>
		/// Reads the Hashtable of attributes and calls the
		/// set property on all elements, after it's done
		/// it calls save.  If errors occur, they are collected
		/// and thrown as one BaseException.
		/// </summary>
		/// <param name="atts">Hashtable with all values of the attributes</param>
		public void submit(System.Collections.Hashtable atts)
		{
			System.String errStr = "";
			if (atts.Contains("RVBShowingAgentId"))
			{
				setProperty("RVBShowingAgentId", atts["RVBShowingAgentId"].ToString());
				atts.Remove("RVBShowingAgentId");
			}

			if (atts.Contains("RVBShowingUseAddressList"))
			{
				setProperty("RVBShowingUseAddressList", atts["RVBShowingUseAddressList"].ToString());
				atts.Remove("RVBShowingUseAddressList");
			}

			if (atts.Contains("RVBShowingNotes"))
			{
				setProperty("RVBShowingNotes", atts["RVBShowingNotes"].ToString());
				atts.Remove("RVBShowingNotes");
				_item.Save();
			}

			setProperty("RVBShowingStartDateTime", atts["RVBShowingStartDateTime"].ToString());
			atts.Remove("RVBShowingStartDateTime");

			//set other properties
			System.Collections.IDictionaryEnumerator enu = atts.GetEnumerator();
			while (enu.MoveNext())
			{
				try
				{
					setProperty(enu.Key.ToString(), enu.Value.ToString());
				}
				catch (System.Exception e)
				{
					errStr += e.Message + "\n";
				}
			}

			if (errStr.Length != 0) {
				throw new BaseException(errStr);
			}

			//remove the saveAppointment flag, so the item is no longer treated as an unsaved blank
			Outlook.UserProperties props = (Outlook.UserProperties) _item.UserProperties;
			UserProperty prop = (UserProperty) props.Find("saveAppointment", true);
			if (prop != null) prop.Delete();

			if (atts.Contains("RVBShowingReminder")) { //is checkbox
				 _item.ReminderSet = Convert.ToBoolean(atts["RVBShowingReminder"]);
			}
			save();
		}

		/// <summary>
		/// Save's item
		/// </summary>
		public void save()
		{
			_item.Save();

		}

		/// <summary>
		/// Calls mapi and sets regular prop, sets to where user set
		/// and validted it
		/// </summary>
		/// <param name="prop">Prop - ie .Subject in MAPI</param>
		/// <param name="val">To value ie BODY or .Subject</param>
		public void setProperty(System.String prop, System.String val)
		{
			System.DateTime dt; //temp value for time functions
			SelroLia.Contacts.Contact oC;//used in rvbshowingagentid and address
			SelroLia.Properties.Property oProp; //used to build formatted address
			System.String currTop;
			System.String currBody;
			System.String oCPhone;
			System.String oCPhoneType;
			System.String fPhone;
			System.String fName;
			SelroLia.Contacts.Contact agentContact;
			switch (prop)
			{
				case "RVCONTACTENTRYID" :
					break;
				case "RVBShowingAddress" : //address required if not using address book
					if (getProperty("RVBShowingUseAddressList").Equals("false")) {
						oC = new SelroLia.Contacts.Contact(_contactId);
						_item.Subject = "Showing " + val + " for " + oC.getProperty("RVContactName");
					}
					break;
				case "RVBShowingStartDateTime" : 
					//keep end time if it is not before the new start
					dt = _item.End;
					_item.Start = Convert.ToDateTime(val);
					if (_item.Start <= dt) {
						_item.End = dt;
					}
					break;
				case "RVBShowingEndDateTime" : 
					_item.End =  Convert.ToDateTime(val);
					break;
				case "RVBShowingEndTime" :
					if (val != null && val.Length > 0) {
						dt = Convert.ToDateTime(val);
						_item.End = Convert.ToDateTime(_item.Start.ToShortDateString() + " " + dt.ToShortTimeString()); //attach time only to end date
					} else {
						_item.End = _item.Start;
					}
					break;
				case "RVBShowingNotes" :
					_sItem.Body = val.TrimEnd(null);
					break;
				case "RVBShowingPropertyId" :
					if (getProperty("RVBShowingUseAddressList").Equals("true")) {
						setUserProperty(prop, (System.Object)val);
						oProp = new SelroLia.Properties.Property(_contactId, val, "Seller");
						currTop = _item.Subject;
						oC = new SelroLia.Contacts.Contact(_contactId);
						if (currTop != null && _addressRegEx.IsMatch(currTop)) {
							_item.Subject = "Showing " + oProp.getProperty("RVPiAddress") + " for " + oC.getProperty("RVContactName");
						} else {
							_item.Subject = "Showing " + oProp.getProperty("RVPiAddress") + " for " + oC.getProperty("RVContactName");
						}
					}
					break;
				case "RVBShowingUseAddressList" :
					val = val.ToLower();
					if (val.Equals("true")) {
						setUserProperty(prop, "true");
					} else {//default
						setUserProperty(prop, "false");
					}
					break;
				case "RVBShowingReminderTime" :
					_item.ReminderMinutesBeforeStart = Convert.ToInt32(val);
					break;
				case "RVBShowingReminder" :
					_item.ReminderSet = Convert.ToBoolean(val);
					break;
				case "RVBShowingAgentId" :
					setUserProperty(prop, val); //sets the prop and then it is used to update the body if cbx is checkd
				break;
				case "RVBShowingAgentInfo" :
					currBody = _sItem.Body;
					if (currBody == null) currBody = "";
					setUserProperty(prop, Convert.ToBoolean(val));

					agentContact = null;
					if (Convert.ToBoolean(val)) {
						try {
							agentContact = new Contact(getProperty("RVBShowingAgentId"));
						} catch {}
						if (agentContact != null) { //add to the body, or replace the existing agent lines
							fPhone = "";
							fName = "Seller's Agent: "+agentContact.getProperty("RVContactName");
							oCPhone = agentContact.getProperty("RVCONTACTCURRENTPHONE");
							oCPhoneType = agentContact.getProperty("RVCONTACTPHONETYPE");
							oCPhoneType = oCPhoneType.Replace("RVCONTACT", "");
							if (oCPhoneType.Length > 0) oCPhoneType = oCPhoneType.Substring(0,1) + oCPhoneType.Substring(1, oCPhoneType.Length-1).ToLower();
							if (oCPhone.Length > 0) {
								fPhone += oCPhoneType + " Phone: " + oCPhone;
							}
							if (currBody == null) {
								_sItem.Body = fName + fPhone;
							} else {
								if (_agentNameRegEx.IsMatch(currBody)) {
									currBody = _agentNameRegEx.Replace(currBody, fName);
								} else {
									currBody = currBody + fName + "\n";
								}
								if (_agentPhoneRegEx.IsMatch(currBody)) { 
									currBody = _agentPhoneRegEx.Replace(currBody, fPhone);
								} else { 
									currBody = currBody + fPhone + "\n";
								}
								_sItem.Body = currBody;
							}
						}
					}
					if (agentContact == null) {
						currBody = _agentPhoneRegEx.Replace(currBody, "");
						currBody = _agentNameRegEx.Replace(currBody, "");
						_sItem.Body = currBody;
						
					}
					
					break;
				default :
					break;
			}
		}

		/// <summary>
		/// When item is loaded from MAPI
		/// </summary>
		private void setShowingObject()
		{
			Services oS = Services.getInstance();
			_item = (Outlook.AppointmentItem) oS.getAppointment(_showingId, oS.getCalendarFolderStoreId());
			_sItem = new SafeAppointmentItemClass();
			_sItem.Item = _item;
		}
	} //end of BuyerShowing class
}
