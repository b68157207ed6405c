/*
 * Wraps one Outlook calendar appointment as a seller showing and exposes its fields through
 * string-keyed getProperty and setProperty calls. The constructor either creates and saves a new
 * appointment with default user properties, or loads an existing one by entry ID. In both cases it
 * pairs the appointment with a Redemption safe item, which is used to read and write the body.
 * Address and showee are not stored on their own; they are parsed from, and rebuilt into, a
 * subject of the form "Showing X for Y". submit applies a form's hashtable in a fixed order before
 * the remaining keys, gathers per-key errors, and then saves.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Text.RegularExpressions;

using Outlook = Microsoft.Office.Interop.Outlook;
using Redemption;

using SelroLia.Util;
using SelroLia.Exceptions;
using SelroLia.Lists;
using SelroLia.Contacts;


namespace SelroLia.Showings
{
	/// <summary>
	/// Summary description for SellerShowing.
	/// </summary>
	public class SellerShowing : IItem
	{
		private string _contactId;
		private string _showingId;
		
		/// <summary>
		/// The appointment every getter and setter works on; _sItem wraps this same item for body
		/// access.
		/// </summary>
		private Outlook.AppointmentItem _item = null;
		private Redemption.SafeAppointmentItem _sItem = null;
		/// <summary>
		/// Cached on first use by getUserProperty or setUserProperty.
		/// </summary>
		private Outlook.UserProperties _props = null;


		/// <summary>
		/// Only control whitespace is stripped from the end of notes on read, so trailing spaces
		/// survive getProperty, unlike the plain TrimEnd() in setProperty.
		/// </summary>
		private char[] _trimChars = new char[]{'\n','\r','\f','\t','\v'};

		/// <summary>
		/// Group 1 is the address and group 2 the showee; the first group is greedy, so "Showing A
		/// for B for C" gives "A for B" and "C".
		/// </summary>
		private Regex _addressRegEx;
       
		private Regex _agentPhoneRegEx;
		private Regex _agentNameRegEx;

		/// <summary>
		/// Stays "edit" for loaded items; the constructor switches it to "new" after creating one,
		/// and RVNEWITEMFLAG returns it.
		/// </summary>
		private string _newItemFlag = "edit";

        public SellerShowing(string contactId, string showingId)
		{
			_contactId = contactId;
			_showingId = showingId;

			_addressRegEx = new Regex("Showing (.*) for (.*)");
			_agentNameRegEx = new Regex("Buyer's Agent:(.*)", RegexOptions.IgnoreCase);
			// The lookbehind matches only the line directly after a "Buyer's Agent:" line; group 1
			// is the phone type and group 2 the number.
			_agentPhoneRegEx = new Regex("(?<=Buyer's Agent:.*\n)(.*) Phone:(.*)", RegexOptions.IgnoreCase); //only the phone line under the agent line
		
			// Any id other than "new" is treated as an existing entry ID.
			if(_showingId.Equals("new"))
			{
				Outlook.MAPIFolder calendarFolder = Services.getInstance().getCalendarFolder();
				_item = (Outlook.AppointmentItem)calendarFolder.Items.Add("IPM.Appointment");
				_sItem = new Redemption.SafeAppointmentItemClass();
				_sItem.Item = _item;

				_item.Subject="";
				_item.ReminderSet = false;
				

				Outlook.UserProperties props = _item.UserProperties;
				Outlook.UserProperty prop;
				// The true argument also adds each property to the folder's fields;
				// saveAppointment starts false and is deleted by a successful submit.
				prop = props.Add("RVEventSellerId",Outlook.OlUserPropertyType.olText,true,Missing.Value);
				prop.Value = _contactId;
				prop = props.Add("RVSShowingPropertyId",Outlook.OlUserPropertyType.olText,true,Missing.Value);
				prop.Value="-1";
				prop = props.Add("RVSShowingUseAddressList",Outlook.OlUserPropertyType.olText,true,Missing.Value);
				prop.Value="false";   //Default is to allow Address to be entered
				prop = props.Add("RVEventType",Outlook.OlUserPropertyType.olText,true,Missing.Value);
				prop.Value="Seller Showing";
				prop = props.Add("saveAppointment", Outlook.OlUserPropertyType.olYesNo, true, Missing.Value);
				prop.Value = false;
				prop = props.Add("RVEventGroup",Outlook.OlUserPropertyType.olText,true,Missing.Value);
				prop.Value="Seller Showings";

				// Outlook assigns EntryID only once the item is saved, so Save must come before
				// the id is read.
				_item.Save();

				_showingId = _item.EntryID;
				_newItemFlag="new";
			}
			else
			{
				setShowingObject();
			}
		}

		/// <summary>
		/// Unknown names return "", and the date and time strings follow the current culture's
		/// short formats.
		/// </summary>
		public string getProperty(string prop)
		{
			string val="";
		
			switch(prop)
			{
				case "RVSShowingAddress":
					val = _item.Subject;
					if(val!=null && _addressRegEx.IsMatch(val))
					{
						
						// Only the first match in the subject is used.
						val = _addressRegEx.Matches(val)[0].Groups[1].ToString();
					}
					else
					{
						val="";
					}
					break;
				case "RVSShowingShowee":
					val = _item.Subject;
					if(val!=null &&_addressRegEx.IsMatch(val))
					{
						
						val = _addressRegEx.Matches(val)[0].Groups[2].ToString();
					}
					else
					{
						val="";
					}
					break;
				case "RVSShowingStartDateTime":
					val = _item.Start.ToShortDateString()+" "+_item.Start.ToShortTimeString();
					break;
				case "RVSShowingEndDateTime":
					val = _item.End.ToShortDateString()+" "+_item.End.ToShortTimeString();
					break;
				case "RVSShowingEndTime":
					val = _item.End.ToShortTimeString();
					break;
				case "RVSShowingId":
					val = _item.EntryID;
					break;
				case "RVSShowingNotes":
					if(_sItem.Body!=null)
						val = _sItem.Body.TrimEnd(_trimChars);

					break;
				case "RVEventSellerId":
				case "RVSShowingRemark":
				case "RVSShowingAgentId":
				case "RVSShowingPropertyId":
					// If the property is missing, it is created on the item, so a read can add a
					// property.
					val=getUserProperty(prop);
					break;
				case "RVSShowingReminderTimeList":
					val=ListFactory.getInstance().getList(ListConstants.ListTypes.ShowingTimes, _item.ReminderMinutesBeforeStart.ToString());
					break;
				case "RVSShowingReminderList":
					val=ListFactory.getInstance().getList(ListConstants.ListTypes.YesNoList, _item.ReminderSet.ToString());
					break;
				case "RVSShowingReminder":
					val = _item.ReminderSet.ToString();
					break;
				case "RVSShowingReminderTime":
					val = _item.ReminderMinutesBeforeStart.ToString();
					break;
				case "RVSShowingReminderFlag":
					val = _item.ReminderSet?"checked":"";
					break;
				case "RVSShowingAddressList":
					// The stored property id is passed as the value the list should mark as
					// selected.
					val=ListFactory.getInstance().getList(ListConstants.ListTypes.PropertyAddressList,getProperty("RVSShowingPropertyId"));
					break;
				case "RVSShowingUseAddressList":
					val=getUserProperty(prop);
					
					// Any stored value other than a case-insensitive "true", including missing or
					// empty, reads as "false".
					if(val!=null && val.Length>0)
					{
						if(val.ToLower().Equals("true"))
						{
							val="true";
						}
						else
						{
							val="false";
						}
					}
					else
					{
						val="false";
					}
					break;
				case "rvHoursGenerate":
					val=ListFactory.getInstance().getList(ListConstants.ListTypes.CalHoursList,_item.End.ToShortTimeString());
					break;
				case "RVSShowingAgentList":
					val=ListFactory.getInstance().getList(ListConstants.ListTypes.AgentList,getUserProperty("RVSShowingAgentId"));
					break;
				case "RVSShowingAgentInfo":
					// Convert.ToBoolean throws FormatException if the stored text is not a boolean
					// string.
					val = Convert.ToBoolean(getUserProperty(prop)) ? "checked" : "";
					break;
				case "RVNEWITEMFLAG":
					val=_newItemFlag;
					break;
				default:
					val="";
					break;
			}

			return val;		
		}

		/// <summary>
		/// Looks up a user property by name and returns its value as text. If the property is
		/// absent, it is created through initProperty, without saving the item.
		/// </summary>
		private string getUserProperty(string name)
		{
			if(_props==null)
			{
				_props = _item.UserProperties;
			}
			
			Outlook.UserProperty prop = _props.Find(name,Missing.Value);
			
			if(prop!=null)
			{
				return prop.Value.ToString();
			}
			else
			{
				prop = initProperty(name);
				return prop.Value.ToString();
			}
		}

		/// <summary>
		/// Only RVSShowingAgentInfo is created as yes/no; every other name, listed or not, becomes
		/// a text property.
		/// </summary>
		private Outlook.UserProperty initProperty(string name)
		{
			Outlook.UserProperty prop=null;
			
			switch(name)
			{
				case "RVSShowingAgentInfo":
					prop = _props.Add(name,Outlook.OlUserPropertyType.olYesNo ,true,Missing.Value);
					break;
				case "RVSShowingAgentId":
				case "RVSShowingAgentList":
				default:
					prop = _props.Add(name,Outlook.OlUserPropertyType.olText ,true,Missing.Value);
					break;
			}
			
			return prop;
		}

		/// <summary>
		/// Assigns the value without saving; callers rely on a later save() or _item.Save().
		/// </summary>
		private void setUserProperty(string name, object val)
		{
			if(_props==null)
			{
				_props = _item.UserProperties;
			}
			
			Outlook.UserProperty prop = _props.Find(name,Missing.Value);
			
			if(prop==null)
			{
				prop = addMissingProp(name);
			}

			prop.Value=val;
		}

		/// <summary>
		/// Unlike initProperty, this saves the item immediately after adding the property.
		/// </summary>
		private Outlook.UserProperty addMissingProp(string propName)
		{
			Outlook.UserProperty prop;
			
			switch(propName)
			{
				case "RVSShowingAgentInfo":
					prop = _props.Add(propName,Outlook.OlUserPropertyType.olYesNo ,true,Missing.Value);
					break;
				default:
					prop = _props.Add(propName,Outlook.OlUserPropertyType.olText ,true,Missing.Value);
					break;
			}
			_item.Save();

			return prop;
			
		}
		/// <summary>
		/// Removes the handled keys from the caller's hashtable. The hashtable must contain
		/// RVSShowingStartDateTime, or ToString on null throws. The address-list flag goes first
		/// because the address and property-id setters check it. The agent id goes before
		/// RVSShowingAgentInfo, which reads it, and notes go first so the agent lines are edited
		/// into the new body rather than overwritten.
		/// </summary>
		public  void submit(Hashtable atts)
		{
			string errorSetting="";
			
			
			//RVSShowingUseAddressList and RVSShowingAgentId must be addressed first if they are included
			if(atts.Contains("RVSShowingUseAddressList"))
			{
				setProperty("RVSShowingUseAddressList",atts["RVSShowingUseAddressList"].ToString());
				atts.Remove("RVSShowingUseAddressList");
			}

			if(atts.Contains("RVSShowingAgentId"))
			{
				setProperty("RVSShowingAgentId",atts["RVSShowingAgentId"].ToString());
				atts.Remove("RVSShowingAgentId");
			}

			if(atts.Contains("RVSShowingNotes"))
			{
				setProperty("RVSShowingNotes",atts["RVSShowingNotes"].ToString());
				atts.Remove("RVSShowingNotes");
				_item.Save();
			}

			// Start is set before the enumerated keys so that RVSShowingEndTime takes its date
			// from the new start.
			setProperty("RVSShowingStartDateTime",atts["RVSShowingStartDateTime"].ToString());
			atts.Remove("RVSShowingStartDateTime");
			
			IDictionaryEnumerator myEnumerator = atts.GetEnumerator();

			while (myEnumerator.MoveNext())
			{
				try
				{
					// Every remaining key is attempted even after a failure; the messages are
					// joined with newlines.
					setProperty(myEnumerator.Key.ToString(),myEnumerator.Value.ToString());
				}
				catch (Exception e)
				{
					errorSetting = errorSetting + e.Message+"\n";
				}
			}

			if(errorSetting.Length!=0)
			{
				// When any key fails, the marker is kept and nothing is saved here, though the
				// successful changes remain on the in-memory item.
				throw new BaseException(errorSetting);
			}

			Outlook.UserProperties props = _item.UserProperties;

			Outlook.UserProperty prop = props.Find("saveAppointment",true);

			if(prop!=null)
			{
				prop.Delete();
			}

			// RVSShowingReminder was not removed from the hashtable, so the loop already applied
			// it; it is applied again here.
			if(atts.Contains("RVSShowingReminder"))
			{
				_item.ReminderSet = Convert.ToBoolean(atts["RVSShowingReminder"]);
			}

			save();
		}

		public  void save()
		{
			_item.Save();
		}

		/// <summary>
		/// Keys not listed, and RVCONTACTENTRYID, are ignored.
		/// </summary>
		public void setProperty(string prop, string val)
		{
			string tmp;

			switch(prop)
			{
				case "RVCONTACTENTRYID":
					break;
				case "RVSShowingAddress":
					// Typed addresses are written only when the address list is off; otherwise the
					// address comes from RVSShowingPropertyId.
					if(getProperty("RVSShowingUseAddressList").Equals("false"))
					{
					tmp = _item.Subject;
					if(tmp!=null && _addressRegEx.IsMatch(tmp))
					{
						
						// Keeps the current showee, or uses the "[Contact]" placeholder when the
						// subject does not match.
						_item.Subject = "Showing "+val+" for "+((Capture)_addressRegEx.Matches(tmp)[0].Groups[2]).ToString();
					}
					else
					{
						_item.Subject = "Showing "+val+" for [Contact]";
					}
					}
					break;
				case "RVSShowingShowee":
					tmp = _item.Subject;
					if(tmp!=null &&_addressRegEx.IsMatch(tmp))
					{
						
						_item.Subject = "Showing "+((Capture)_addressRegEx.Matches(tmp)[0].Groups[1]).ToString() +" for "+val;
					}
					else
					{
						_item.Subject = "Showing [Address] for "+val;
					}
					break;
				case "RVSShowingStartDateTime":
					
					// Outlook moves End to keep the duration when Start changes. For a 10:00–11:00
					// showing with a new start of 10:30, End is restored to 11:00. A new start
					// after 11:00 keeps Outlook's shifted end.
					DateTime origEnd = _item.End;
						_item.Start = Convert.ToDateTime(val);
					if(_item.Start<=origEnd)
					{
						_item.End = origEnd;
					}
					break;
				case "RVSShowingEndDateTime":
					_item.End = Convert.ToDateTime(val);
					break;
				case "RVSShowingEndTime":
					if(val!=null && val.Length>0)
					{
						//Showing End time is the same as the Showing Start date one
						DateTime newShowTime = Convert.ToDateTime(val);
						// Example: with a start of 14:00 on the start date and a value of "15:30",
						// End becomes 15:30 on that same date, built through culture-formatted
						// strings.
						_item.End = Convert.ToDateTime(String.Concat(_item.Start.ToShortDateString()," ",newShowTime.ToShortTimeString()));
					}
					else
					{
						// An empty value leaves the showing with zero length.
						_item.End = _item.Start;
					}
					break;
				case "RVSShowingNotes":
					_sItem.Body = val.TrimEnd();
					break;
				case "RVSShowingPropertyId":
					// Looks up the seller contact's type, loads that property, and writes its
					// RVPiAddress into the address part of the subject.
					if(getProperty("RVSShowingUseAddressList").Equals("true"))
					{
					setUserProperty(prop,val);
					SelroLia.Contacts.Contact sellerContact = new SelroLia.Contacts.Contact(_contactId);
					SelroLia.Properties.Property refProp = new SelroLia.Properties.Property(_contactId,val,sellerContact.getProperty("RVCONTACTTYPE"));
					
					tmp = _item.Subject;
					if(tmp!=null && _addressRegEx.IsMatch(tmp))
					{
						
						_item.Subject = "Showing "+refProp.getProperty("RVPiAddress")+" for "+((Capture)_addressRegEx.Matches(tmp)[0].Groups[2]).ToString();
					}
					else
					{
						_item.Subject = "Showing "+refProp.getProperty("RVPiAddress")+" for [Contact]";
					}
					}
					break;
				case "RVSShowingUseAddressList":
					// A null value throws here; anything other than "true" is stored as "false".
					val = val.ToLower();
					if(val.Equals("true"))
					{
						setUserProperty(prop,"true");
					}
					else
					{
						setUserProperty(prop,"false");
					}
					break;
				case "RVSShowingReminderTime":
					_item.ReminderMinutesBeforeStart = Convert.ToInt32(val);
					break;
				case "RVSShowingReminder":
					_item.ReminderSet = Convert.ToBoolean(val);
					break;
				case "RVSShowingAgentId":
					// The agent's name replaces the showee part of the subject; an empty id gives
					// "Unknown Agent".
					setUserProperty(prop,val);
					String agentName;
					
					if(val.Length>0)
					{
						SelroLia.Contacts.Contact agentContact = new SelroLia.Contacts.Contact(val);
						agentName = agentContact.getProperty("RVContactName");
					}
					else
					{
						agentName = "Unknown Agent";
					}

					tmp = _item.Subject;
					if(tmp!=null && _addressRegEx.IsMatch(tmp))
					{
						
						_item.Subject = "Showing "+((Capture)_addressRegEx.Matches(tmp)[0].Groups[1]).ToString()+" for "+agentName;
					}
					else
					{
						_item.Subject = "Showing [Address] for "+agentName;
					}
					break;
				case "RVSShowingAgentInfo":
					string preBody = _sItem.Body;
					if(preBody == null)
					{
						preBody = "";
					}
					// Stored as a boolean, matching the yes/no type created for this name.
					setUserProperty(prop,Convert.ToBoolean(val));

					
					SelroLia.Contacts.Contact agentCont = null;
					if(Convert.ToBoolean(val))
					{

						string agentPhone = "";
						string agentPhoneType = "";
						// A failed contact lookup is swallowed, leaving agentCont null so the
						// removal branch below runs.
						try
						{
							agentCont = new SelroLia.Contacts.Contact(getProperty("RVSShowingAgentId"));
						}
						catch
						{
						}

						if(agentCont!=null)
						{
							string newAgentPhone="";
							string newAgentWho = "Buyer's Agent: "+agentCont.getProperty("RVContactName");
							agentPhone = agentCont.getProperty("RVCONTACTCURRENTPHONE");
							agentPhoneType = agentCont.getProperty("RVCONTACTPHONETYPE");
							agentPhoneType = agentPhoneType.Replace("RVCONTACT","");
							// Example: "RVCONTACTHOME" becomes "HOME" and then "Home"; an empty
							// remainder makes Substring throw.
							agentPhoneType = agentPhoneType.Substring(0,1)+agentPhoneType.Substring(1,agentPhoneType.Length-1).ToLower();

							if(agentPhone.Length>0)
							{
								newAgentPhone += agentPhoneType+" Phone: "+agentPhone;
							}

							if(preBody == null)
							{
								_sItem.Body =  newAgentWho + newAgentPhone;
							}
							else
							{
								// Replaces every existing agent line's text in place; otherwise a
								// new agent line is appended.
								if(_agentNameRegEx.IsMatch(preBody))
								{
									preBody=_agentNameRegEx.Replace(preBody,newAgentWho);
								}
								else
								{
									preBody+=newAgentWho+"\n";
								}
								
								if(_agentPhoneRegEx.IsMatch(preBody))
								{
									// When the agent has no phone, the phone line is replaced with
									// empty text, or an empty line is appended.
									preBody = _agentPhoneRegEx.Replace(preBody,newAgentPhone);
								}
								else
								{
									preBody+=newAgentPhone+"\n";
								}
								_sItem.Body =  preBody;
							}
							
						}
						
					}
					
					
					// Runs when the flag is false or the agent could not be loaded. The phone line
					// is removed before the name line because its lookbehind needs the agent line
					// to still be present; the line breaks remain.
					if(agentCont==null)
					{
						preBody=_agentPhoneRegEx.Replace(preBody,"");
						preBody=_agentNameRegEx.Replace(preBody,"");
						_sItem.Body = preBody;
						
					}

					break;
				default:
					
					break;
			}
						
		}

		/// <summary>
		/// Loads the appointment by entry ID from the calendar folder's store and wraps it for body
		/// access.
		/// </summary>
		private void setShowingObject()
		{
			Services service = Services.getInstance();
			_item = service.getAppointment(_showingId,service.getCalendarFolderStoreId());

			_sItem = new Redemption.SafeAppointmentItemClass();
			_sItem.Item = _item;
		}
	}
}
