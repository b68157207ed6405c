/*
 * Wraps one row of the Properties table together with the Outlook appointments and tasks linked to
 * it, so callers can read display-ready field values and submit edited values as a batch. The
 * constructor loads the row, inserting it first when the ID is "new", then looks up two calendar
 * appointments and fourteen tasks whose Outlook EntryIDs are stored in the row's columns.
 * getProperty and setProperty route each field name to the row, to a formatter or list, or to one
 * of the linked Outlook items. submit re-initializes those items from the submitted values and
 * applies start times before the other fields. It gathers per-field errors and, only if there were
 * none, writes the row back and saves the linked items. delete removes the linked items and then
 * the row.
 */
using System;
using System.Collections;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using SelroLia;
using SelroLia.Lists;
using SelroLia.FieldFormatters;
using SelroLia.Exceptions;
using SelroLia.Util;
using Outlook = Microsoft.Office.Interop.Outlook;

//============================================================================
//== The property class provides all functionality for accessing and modifying
//== properties of saleable properties
//============================================================================
namespace SelroLia.Properties
{
	/// <summary>
	/// State for a single listing keyed by _propId. Each Outlook item field is either null or holds
	/// the item whose EntryID sits in the matching "...Id" column of _propRow. The getProperty,
	/// setProperty and initializeApps switches all dispatch on that same family of field names, so
	/// a new chore needs a field plus cases in each of them.
	/// </summary>
	public class Property:IItem
	{
		/// <summary>
		/// ID of the owning contact; written into new rows and stamped as RVEventSellerId on every
		/// Outlook item created here.
		/// </summary>
		private string _contactId;
		/// <summary>
		/// Property ID as text; it is "new" only until the constructor replaces it with the
		/// allocated number.
		/// </summary>
		private string _propId;
		/// <summary>
		/// Query holder whose dataset owns _propRow and whose adapter writes that row back in
		/// submit.
		/// </summary>
		private ExternalData.UpdateQuery _upQuery;
		/// <summary>
		/// The one Properties row for _propId. Every column read and write goes through it and
		/// stays in memory until submit calls the adapter's Update.
		/// </summary>
		private DataRow _propRow;
		/// <summary>
		/// Linked calendar appointments. Each is null when the row holds no usable EntryID, when
		/// the lookup failed, or when the submitted date was blank.
		/// </summary>
		private Outlook.AppointmentItem _openHouseApp = null;
		private Outlook.AppointmentItem _virtualTourApp = null;
		/// <summary>
		/// Linked Outlook tasks, one per listing chore. Each is paired with an "...Id" column of
		/// the row and a "...DueDate" form field in initializeApps.
		/// </summary>
		private Outlook.TaskItem _saleSignTask = null;
		private Outlook.TaskItem _openHouseSignTask = null;
		private Outlook.TaskItem _adPlacedTask = null;
		private Outlook.TaskItem _mlsListingTask = null;
		private Outlook.TaskItem _preApprovalFormTask = null;
		private Outlook.TaskItem _propertyDisclosureTask = null;
		private Outlook.TaskItem _leadPaintTask = null;
		private Outlook.TaskItem _heatingCertificateTask = null;
		private Outlook.TaskItem _zoningCertificateTask = null;
		private Outlook.TaskItem _condoDocsTask = null;
		private Outlook.TaskItem _contingencyFormTask = null;
		private Outlook.TaskItem _moveOutFormTask = null;
		private Outlook.TaskItem _virtualTourSelectedTask = null;
		private Outlook.TaskItem _listingExpireTask = null;
		/// <summary>
		/// Services singleton through which Outlook items are fetched and deleted by EntryID; it
		/// must be set before any lookup runs.
		/// </summary>
		private Services _serv;
		/// <summary>
		/// "new" when the constructor inserted the row, otherwise "edit"; getProperty returns it
		/// for RVNEWITEMFLAG.
		/// </summary>
		private string _newItemFlag;
		/// <summary>
		/// Used only when a new row is inserted, where it is stored as RVPiContactType.
		/// </summary>
		private string _type;
		/// <summary>
		/// Arguments telling the money formatter to leave out cents. They are built on the first
		/// getProperty call and reused afterwards.
		/// </summary>
		private Hashtable _moneyFormatArgs = null;
			
		//--------------------------------------------------------------------
		//-- Constructor
		//-- @param contactId ID of the SelroLia.Contacts.Contact for which this property is related
		//-- @param property ID of this property
		//--------------------------------------------------------------------
		public Property (string contactId, string propId, string type)
		{
			_contactId = contactId;
			_propId = propId;
			_type = type;
			// Defaults to "edit"; only the insert branch below changes it.
			_newItemFlag = "edit";
			
			//-- create new object in database, if ID is "new"
			if (_propId.Equals("new"))
			{
				//-- Get new ID
				ExternalData extData = ExternalData.getInstance();
				// The next ID is one past the largest existing one, so a maximum of 41 gives 42.
				DataSet ds = extData.query("select max(RVPiPropertyId) as maxId from Properties");
				DataRow row = ds.Tables[0].Rows[0];
				// An empty table makes MAX return DBNull, so the first property gets ID 1.
				if (row["maxId"].Equals(System.DBNull.Value))
				{
					_propId = "1";
				}
				else
				{
					// The cast expects the ID column to come back as Int32; any other type would
					// make it throw.
					Int32 nextId = ((Int32) row["maxId"])+1;
					_propId = nextId.ToString();
				}

				//-- Get state for this new contact
				SelroLia.Contacts.Contact contact = new SelroLia.Contacts.Contact(_contactId);
				// The new row copies the owning contact's state, read through that contact's own
				// getProperty.
				string state = contact.getProperty("RVCONTACTSTATE");
				// Each value goes through sqlQuote, so embedded single quotes are doubled inside
				// the string literals.
				extData.execute("insert into Properties(contactId,RVPiPropertyId,RVPiState,RVPiContactType) VALUES('"+sqlQuote(_contactId)+"','"+sqlQuote(_propId)+"','"+sqlQuote(state)+"','"+sqlQuote(_type)+"')");
				_newItemFlag = "new";
			}
			
			//-- Initialize objects
			_serv = Services.getInstance();
			// _serv is assigned first because initializeApps looks items up through it.
			// getPropertyRow must run before initializeApps, which reads the stored EntryIDs from
			// _propRow.
			getPropertyRow();
			// With no submitted values, the items are resolved only from the IDs already stored in
			// the row.
			initializeApps();
		} // end constructor

		//--------------------------------------------------------------------
		//-- Deletes the property and all appointments
		//--------------------------------------------------------------------
		public void delete()
		{
			// The helpers skip null fields, so only items that are actually linked get deleted.
			// The database row is removed last.
			deleteAppt(_openHouseApp);
			deleteAppt(_virtualTourApp);
			deleteTask(_saleSignTask);
			deleteTask(_openHouseSignTask);
			deleteTask(_adPlacedTask);
			deleteTask(_mlsListingTask);
			deleteTask(_preApprovalFormTask);
			deleteTask(_propertyDisclosureTask);
			deleteTask(_leadPaintTask);
			deleteTask(_heatingCertificateTask);
			deleteTask(_zoningCertificateTask);
			deleteTask(_condoDocsTask);
			deleteTask(_contingencyFormTask);
			deleteTask(_moveOutFormTask);
			deleteTask(_virtualTourSelectedTask);
			deleteTask(_listingExpireTask);
			// sqlId turns the ID into a bare number, or NULL when it isn't numeric; a NULL
			// comparison matches no row, so nothing is deleted then.
			ExternalData.getInstance().execute("DELETE FROM Properties WHERE [RVPiPropertyId] = "+sqlId(_propId));
		} // end delete
		
		//--------------------------------------------------------------------
		//-- Retrieves the real property, or properly formats response if field
		//-- requires special treatment
		//-- @param prop property to get
		//--------------------------------------------------------------------
		public string getProperty(string prop)
		{
			//-- Get singletons
			FieldFormatterFactory ffFactory = FieldFormatterFactory.getInstance();
			// lists is fetched once here; some list cases below fetch the same singleton again
			// before use.
			ListFactory lists = ListFactory.getInstance();
	
			//-- Create a hashtable of arguments for the money formatter
			if (_moneyFormatArgs == null)
			{
				// Built only once per instance; later calls reuse the same table with showCents
				// false.
				_moneyFormatArgs = new Hashtable();
				_moneyFormatArgs["showCents"] = false;
			}


			//-- Construct return buffer
			IFieldFormatter formatter;
			string buf;
			// Maps a field name to display text. The result is formatted money, an HTML list from
			// ListFactory seeded with the stored value, a value read from an Outlook item, a
			// display style, or raw column text.
			switch (prop)
			{
				//-- Money fields
				case "RVPiAssociationFees":
				case "RVPiTaxes":
					formatter = ffFactory.getFormatter(FieldFormatterFactory.Format.MoneyField);
					// Association fees and taxes use the money formatter's default arguments.
					buf = formatter.formatString(_propRow[prop]);
					break;
				//-- Money fields (no cents)
				case "RVPiHighPrice":
				case "RVPiLowPrice":
					formatter = ffFactory.getFormatter(FieldFormatterFactory.Format.MoneyField);
					// High and low prices pass _moneyFormatArgs, so they are formatted without
					// cents.
					buf = formatter.formatString(_propRow[prop],_moneyFormatArgs);
					break;
				//-- Lists
				case "RVPiStateList":
					// "...List" names have no column of their own. The stored value of the base
					// column, here RVPiState, is handed to ListFactory to build the list around
					// it.
					buf = lists.getList(ListConstants.ListTypes.StateList, _propRow["RVPiState"].ToString() );
					break;
				case "RVPiTypeOfBuildingList":
					buf = lists.getList(ListConstants.ListTypes.TypeOfBuildingList, _propRow["RVPiTypeOfBuilding"].ToString() );
					break;
				case "RVPiTypeOfHomeList":
					buf = lists.getList(ListConstants.ListTypes.TypeOfHomeList, _propRow["RVPiTypeOfHome"].ToString() );
					break;
				case "RVPiBuildingConditionList":
					buf = lists.getList(ListConstants.ListTypes.BuildingConditionList, _propRow["RVPiBuildingCondition"].ToString() );
					break;
				case "RVPiParkingList":
					buf = lists.getList(ListConstants.ListTypes.ParkingList, _propRow["RVPiParking"].ToString() );
					break;
				case "RVPiDenList":
					buf = lists.getList(ListConstants.ListTypes.YesNoList, _propRow["RVPiDen"].ToString() );
					break;
				case "RVPiAmenitiesList":
					buf = lists.getList(ListConstants.ListTypes.AmenitiesList, _propRow["RVPiAmenities"].ToString() );
					break;
				case "RVPiExposureList":
					buf = lists.getList(ListConstants.ListTypes.ExposureList, _propRow["RVPiExposure"].ToString() );
					break;
				case "RVPiStatusList":
					buf = lists.getList(ListConstants.ListTypes.PropertyInfoStatusList, _propRow["RVPiStatus"].ToString() );
					break;
				case "RVPiMapUrl":
					// Returns the mapUrl option as stored, with its placeholders unfilled;
					// getMapUrl is the method that substitutes the address parts.
					buf = Options.getInstance().getOption("mapUrl").ToString();
					break;
				case "RVPiOpenHouseDateTime":
				case "RVPiOpenHouseReminder":
				case "RVPiOpenHouseEndTime":
				case "RVPiOpenHouseReminderTime":
					// Start, end and reminder values come from the open house appointment;
					// getApptProp returns "" when none is linked.
					buf = getApptProp(_openHouseApp,prop);
					break;
				case "RVPiOpenHouseRow":
					// Row and NewRow give opposite display values, "inline" or "none". A page can
					// use them to show either the existing item's row or the row for adding one.
					buf = getRowValue(_openHouseApp);
					break;
				case "RVPiOpenHouseNewRow":
					buf = getNewRowValue(_openHouseApp);
					break;
				case "RVPiOpenHouseReminderTimeList":
					lists = ListFactory.getInstance();
					// Recursive call: the appointment's reminder minutes, as text, become the
					// value the reminder-time list is built around.
					buf = lists.getList(ListConstants.ListTypes.EventReminderTimeList, getProperty("RVPiOpenHouseReminderTime"));
					break;
				case "RVPiOpenHouseEndTimeList":
					lists = ListFactory.getInstance();
					// The end-time list is built around the appointment's short end time, or
					// around "" without an appointment.
					buf = lists.getList(ListConstants.ListTypes.CalHoursList, getProperty("RVPiOpenHouseEndTime"));
					break;
				case "RVPiVirtualTourDateTime":
				case "RVPiVirtualTourReminder":
				case "RVPiVirtualTourEndTime":
				case "RVPiVirtualTourReminderTime":
					buf = getApptProp(_virtualTourApp,prop);
					break;
				case "RVPiVirtualTourRow":
					buf = getRowValue(_virtualTourApp);
					break;
				case "RVPiVirtualTourNewRow":
					buf = getNewRowValue(_virtualTourApp);
					break;
				case "RVPiVirtualTourReminderTimeList":
					lists = ListFactory.getInstance();
					buf = lists.getList(ListConstants.ListTypes.EventReminderTimeList, getProperty("RVPiVirtualTourReminderTime"));
					break;
				case "RVPiVirtualTourEndTimeList":
					lists = ListFactory.getInstance();
					buf = lists.getList(ListConstants.ListTypes.CalHoursList, getProperty("RVPiVirtualTourEndTime"));
					break;
				case "RVPiSaleSignDueDate":
				case "RVPiSaleSignReminder":
				case "RVPiSaleSignReminderDateTime":
				case "RVPiSaleSignDone":
					// The four task field names go to getTaskProp, which picks the output by name
					// and returns "" when the task is not linked. The blocks below repeat this
					// pattern for each task.
					buf = getTaskProp(_saleSignTask,prop);
					break;
				case "RVPiSaleSignTaskNewRow":
					buf = getNewRowValue(_saleSignTask);
					break;
				case "RVPiSaleSignTaskRow":
					buf = getRowValue(_saleSignTask);
					break;
				case "RVPiOpenHouseSignDueDate":
				case "RVPiOpenHouseSignReminder":
				case "RVPiOpenHouseSignReminderDateTime":
				case "RVPiOpenHouseSignDone":
					buf = getTaskProp(_openHouseSignTask,prop);
					break;
				case "RVPiOpenHouseSignTaskNewRow":
					buf = getNewRowValue(_openHouseSignTask);
					break;
				case "RVPiOpenHouseSignTaskRow":
					buf = getRowValue(_openHouseSignTask);
					break;
				case "RVPiAdPlacedDueDate":
				case "RVPiAdPlacedReminder":
				case "RVPiAdPlacedReminderDateTime":
				case "RVPiAdPlacedDone":
					buf = getTaskProp(_adPlacedTask,prop);
					break;
				case "RVPiAdPlacedTaskNewRow":
					buf = getNewRowValue(_adPlacedTask);
					break;
				case "RVPiAdPlacedTaskRow":
					buf = getRowValue(_adPlacedTask);
					break;
				case "RVPiMLSListingDueDate":
				case "RVPiMLSListingReminder":
				case "RVPiMLSListingReminderDateTime":
				case "RVPiMLSListingDone":
					buf = getTaskProp(_mlsListingTask,prop);
					break;
				case "RVPiMLSListingTaskNewRow":
					buf = getNewRowValue(_mlsListingTask);
					break;
				case "RVPiMLSListingTaskRow":
					buf = getRowValue(_mlsListingTask);
					break;
				case "RVPiPreApprovalFormDueDate":
				case "RVPiPreApprovalFormReminder":
				case "RVPiPreApprovalFormReminderDateTime":
				case "RVPiPreApprovalFormDone":
					buf = getTaskProp(_preApprovalFormTask,prop);
					break;
				case "RVPiPreApprovalFormTaskNewRow":
					buf = getNewRowValue(_preApprovalFormTask);
					break;
				case "RVPiPreApprovalFormTaskRow":
					buf = getRowValue(_preApprovalFormTask);
					break;
				case "RVPiPropertyDisclosureDueDate":
				case "RVPiPropertyDisclosureReminder":
				case "RVPiPropertyDisclosureReminderDateTime":
				case "RVPiPropertyDisclosureDone":
					buf = getTaskProp(_propertyDisclosureTask,prop);
					break;
				case "RVPiPropertyDisclosureTaskNewRow":
					buf = getNewRowValue(_propertyDisclosureTask);
					break;
				case "RVPiPropertyDisclosureTaskRow":
					buf = getRowValue(_propertyDisclosureTask);
					break;
				case "RVPiLeadPaintDueDate":
				case "RVPiLeadPaintReminder":
				case "RVPiLeadPaintReminderDateTime":
				case "RVPiLeadPaintDone":
					buf = getTaskProp(_leadPaintTask,prop);
					break;
				case "RVPiLeadPaintTaskNewRow":
					buf = getNewRowValue(_leadPaintTask);
					break;
				case "RVPiLeadPaintTaskRow":
					buf = getRowValue(_leadPaintTask);
					break;
				case "RVPiHeatingCertificateDueDate":
				case "RVPiHeatingCertificateReminder":
				case "RVPiHeatingCertificateReminderDateTime":
				case "RVPiHeatingCertificateDone":
					buf = getTaskProp(_heatingCertificateTask,prop);
					break;
				case "RVPiHeatingCertificateTaskNewRow":
					buf = getNewRowValue(_heatingCertificateTask);
					break;
				case "RVPiHeatingCertificateTaskRow":
					buf = getRowValue(_heatingCertificateTask);
					break;
				case "RVPiZoningCertificateDueDate":
				case "RVPiZoningCertificateReminder":
				case "RVPiZoningCertificateReminderDateTime":
				case "RVPiZoningCertificateDone":
					buf = getTaskProp(_zoningCertificateTask,prop);
					break;
				case "RVPiZoningCertificateTaskNewRow":
					buf = getNewRowValue(_zoningCertificateTask);
					break;
				case "RVPiZoningCertificateTaskRow":
					buf = getRowValue(_zoningCertificateTask);
					break;
				case "RVPiCondoDocsDueDate":
				case "RVPiCondoDocsReminder":
				case "RVPiCondoDocsReminderDateTime":
				case "RVPiCondoDocsDone":
					buf = getTaskProp(_condoDocsTask,prop);
					break;
				case "RVPiCondoDocsTaskNewRow":
					buf = getNewRowValue(_condoDocsTask);
					break;
				case "RVPiCondoDocsTaskRow":
					buf = getRowValue(_condoDocsTask);
					break;
				case "RVPiContingencyFormDueDate":
				case "RVPiContingencyFormReminder":
				case "RVPiContingencyFormReminderDateTime":
				case "RVPiContingencyFormDone":
					buf = getTaskProp(_contingencyFormTask,prop);
					break;
				case "RVPiContingencyFormTaskNewRow":
					buf = getNewRowValue(_contingencyFormTask);
					break;
				case "RVPiContingencyFormTaskRow":
					buf = getRowValue(_contingencyFormTask);
					break;
				case "RVPiMoveOutFormDueDate":
				case "RVPiMoveOutFormReminder":
				case "RVPiMoveOutFormReminderDateTime":
				case "RVPiMoveOutFormDone":
					buf = getTaskProp(_moveOutFormTask,prop);
					break;
				case "RVPiMoveOutFormTaskNewRow":
					buf = getNewRowValue(_moveOutFormTask);
					break;
				case "RVPiMoveOutFormTaskRow":
					buf = getRowValue(_moveOutFormTask);
					break;
				case "RVPiVirtualTourSelectedDueDate":
				case "RVPiVirtualTourSelectedReminder":
				case "RVPiVirtualTourSelectedReminderDateTime":
				case "RVPiVirtualTourSelectedDone":
					buf = getTaskProp(_virtualTourSelectedTask,prop);
					break;
				case "RVPiVirtualTourSelectedTaskNewRow":
					buf = getNewRowValue(_virtualTourSelectedTask);
					break;
				case "RVPiVirtualTourSelectedTaskRow":
					buf = getRowValue(_virtualTourSelectedTask);
					break;
				case "RVPiListingExpireDueDate":
				case "RVPiListingExpireReminder":
				case "RVPiListingExpireReminderDateTime":
				case "RVPiListingExpireDone":
					buf = getTaskProp(_listingExpireTask,prop);
					break;
				case "RVPiListingExpireTaskNewRow":
					buf = getNewRowValue(_listingExpireTask);
					break;
				case "RVPiListingExpireTaskRow":
					buf = getRowValue(_listingExpireTask);
					break;
				case "RVNEWITEMFLAG":
					// Lets a page tell whether the constructor just created the row.
					buf = _newItemFlag;
					break;
				default:
					// Any other name is treated as a column. DBNull becomes "", the text is
					// trimmed, and a name that isn't a column makes the DataRow indexer throw.
					buf = _propRow[prop].ToString().Trim();
					break;
			}

			return buf;
		} // end getProperty
		
		//--------------------------------------------------------------------
		//-- Sets property
		//-- @param hashtable of atts for this property
		//--------------------------------------------------------------------
		public void submit (Hashtable atts)
		{
			// Messages from failing fields collect here so that one submit reports all of them.
			// initializeApps(atts) then runs first so each item field matches the submitted dates;
			// it may create and save new items, or delete cleared ones, before any value is
			// applied.
			string errorBuf = "";

			//-- Setup appointments, so that times can be correctly processed
			initializeApps(atts);

			//-- Create array of appointment date/time pairs to process first
			ArrayList appDateTimeProps = new ArrayList(2);
			// Start times are applied before the loop because the end-time setter builds End from
			// appt.Start's date, and Hashtable enumeration order is not fixed. For example, an end
			// of "2:00 PM" must land on the new start day and not on a new item's 1900 placeholder
			// date.
			appDateTimeProps.Add("RVPiOpenHouseDateTime");
			appDateTimeProps.Add("RVPiVirtualTourDateTime");

			//-- Set dates & times first and remove from hashtable
			foreach (string key in appDateTimeProps)
			{
				// These two are set outside the try, so a bad start date throws straight out of
				// submit. Removing them keeps the loop from setting them again, and the caller's
				// hashtable loses both keys.
				if (atts.Contains(key))
				{
					setProperty(key,atts[key].ToString());
					atts.Remove(key);
				}
			}

			//-- Iterate through fields and set matching properties
			IDictionaryEnumerator e = atts.GetEnumerator();
			while (e.MoveNext())
			{
				try
				{
					// Each remaining field is tried on its own. A failure's message is recorded
					// and the loop goes on with the next field; this includes format errors from
					// Convert and from the formatters.
					setProperty(e.Key.ToString(),e.Value.ToString());
				}
				catch (Exception ex)
				{
					errorBuf += ex.Message+"\n";
				}
			}

			//-- Throw exception if needed
			if (errorBuf.Length > 0)
			{
				// Thrown before the row update and the item saves, so none of the values applied
				// in memory are written. Items that initializeApps already created or deleted stay
				// that way.
				SelroLia.Exceptions.BaseException errorEx = new SelroLia.Exceptions.BaseException(errorBuf);
				throw errorEx;
			}

			//-- Save data to database
			_upQuery.adapter.Update(_upQuery.ds);

			//-- Save open house event/task
			saveAppt(_openHouseApp);
			// After the row is written, the linked appointments and tasks are saved so that
			// changes made through setApptProp and setTaskProp persist; the helpers skip null
			// fields.
			saveAppt(_virtualTourApp);
			saveTask(_saleSignTask);
			saveTask(_openHouseSignTask);
			saveTask(_adPlacedTask);
			saveTask(_mlsListingTask);
			saveTask(_preApprovalFormTask);
			saveTask(_propertyDisclosureTask);
			saveTask(_leadPaintTask);
			saveTask(_heatingCertificateTask);
			saveTask(_zoningCertificateTask);
			saveTask(_condoDocsTask);
			saveTask(_contingencyFormTask);
			saveTask(_moveOutFormTask);
			saveTask(_virtualTourSelectedTask);
			saveTask(_listingExpireTask);

		} // end submit
		
		//--------------------------------------------------------------------
		//-- Save task, if appopriate
		//--------------------------------------------------------------------
		private void saveTask(Outlook.TaskItem task)
		{
			// A null field means no linked task, so there is nothing to save.
			if (task != null)
			{
				task.Save();
			}
		} // end saveTask

		//--------------------------------------------------------------------
		//-- Save appointment, if appopriate
		//--------------------------------------------------------------------
		private void saveAppt(Outlook.AppointmentItem appt)
		{
			// A null field means no linked appointment, so there is nothing to save.
			if (appt != null)
			{
				appt.Save();
			}
		} // end saveAppt
	
		//--------------------------------------------------------------------
		//-- Delete task, if appopriate
		//--------------------------------------------------------------------
		private void deleteTask(Outlook.TaskItem task)
		{
			// Only a linked task is deleted; a null field is skipped.
			if (task != null)
			{
				task.Delete();
			}
		} // end deleteTask
		//--------------------------------------------------------------------
		//-- Delete appointment, if appopriate
		//--------------------------------------------------------------------
		private void deleteAppt(Outlook.AppointmentItem appt)
		{
			// Only a linked appointment is deleted; a null field is skipped.
			if (appt != null)
			{
				appt.Delete();
			}
		} // end deleteAppt
	

		//--------------------------------------------------------------------
		//-- Returns the styke for the appointment row
		//--
		//-- @param obj Object to check
		//--------------------------------------------------------------------
		private string getNewRowValue (object obj)
		{
			string buf;

			// Returns "inline" when no item exists, so the add row shows, and "none" once an item
			// exists. getRowValue is the exact inverse.
			if (obj == null)
			{
				buf = "inline";
			}
			else
			{
				buf = "none";
			} // end if
			return buf;
		} // end getNewRowValue
	
		//--------------------------------------------------------------------
		//-- Returns the styke for the appointment row
		//--
		//-- @param obj Object to check
		//--------------------------------------------------------------------
		private string getRowValue (object obj)
		{
			string buf;

			// Returns "inline" when the item exists, so its row shows, and "none" otherwise.
			if (obj != null)
			{
				buf = "inline";
			}
			else
			{
				buf = "none";
			} // end if
			return buf;
		} // end getRowValue
	
		//--------------------------------------------------------------------
		//-- Sets an object property
		//-- @param val property value to set
		//--------------------------------------------------------------------
		private void setProperty(string prop, string val)
		{
			//-- Get factories
			FieldFormatterFactory ffFactory = FieldFormatterFactory.getInstance();

			IFieldFormatter formatter;
			// Computed and display-only names are ignored. A form can post them back without them
			// reaching the row, where some have no column.
			switch (prop)
			{
				//-- no need to set read-only properties
				case "RVCONTACTENTRYID":
				case "RVPiPropertyId":
				case "RVPiOpenHouseEndTimeList":
				case "RVPiVirtualTourEndTimeList":
				case "RVPiSaleSignTaskRow":
				case "RVPiSaleSignTaskNewRow":
				case "RVPiOpenHouseSignTaskRow":
				case "RVPiOpenHouseSignTaskNewRow":
				case "RVPiAdPlacedTaskRow":
				case "RVPiAdPlacedTaskNewRow":
				case "RVPiMLSListingTaskRow":
				case "RVPiMLSListingTaskNewRow":
				case "RVPiPreApprovalFormTaskRow":
				case "RVPiPreApprovalFormTaskNewRow":
				case "RVPiPropertyDisclosureTaskRow":
				case "RVPiPropertyDisclosureTaskNewRow":
				case "RVPiLeadPaintTaskRow":
				case "RVPiLeadPaintTaskNewRow":
				case "RVPiHeatingCertificateTaskRow":
				case "RVPiHeatingCertificateTaskNewRow":
				case "RVPiZoningCertificateTaskRow":
				case "RVPiZoningCertificateTaskNewRow":
				case "RVPiCondoDocsTaskRow":
				case "RVPiCondoDocsTaskNewRow":
				case "RVPiContingencyFormTaskRow":
				case "RVPiContingencyFormTaskNewRow":
				case "RVPiMoveOutFormTaskRow":
				case "RVPiMoveOutFormTaskNewRow":
				case "RVPiVirtualTourSelectedTaskRow":
				case "RVPiVirtualTourSelectedTaskNewRow":
				case "RVPiListingExpireTaskRow":
				case "RVPiListingExpireTaskNewRow":
				case "RVPiOpenHouseRow":
				case "RVPiOpenHouseNewRow":
				case "RVPiVirtualTourRow":
				case "RVPiVirtualTourNewRow":
					break;

				//-- Money fields
				case "RVPiHighPrice":
				case "RVPiLowPrice":
				case "RVPiTaxes":
				case "RVPiAssociationFees":
					// The money formatter's unformatString turns display text back into a stored
					// value, the reverse of getProperty's formatting.
					formatter = ffFactory.getFormatter(FieldFormatterFactory.Format.MoneyField);
					_propRow[prop] = formatter.unformatString(val);
					break;
				
				//-- Sale sign (task) properties
				case "RVPiSaleSignDueDate":
				case "RVPiSaleSignReminder":
				case "RVPiSaleSignReminderDateTime":
				case "RVPiSaleSignDone":
					// Task fields change only the linked task. setTaskProp does nothing when the
					// task is null, so values for an unlinked task are dropped.
					setTaskProp(_saleSignTask,prop,val);
					break;
			
				//-- Open house sign properties
				case "RVPiOpenHouseSignDueDate":
				case "RVPiOpenHouseSignReminder":
				case "RVPiOpenHouseSignReminderDateTime":
				case "RVPiOpenHouseSignDone":
					setTaskProp(_openHouseSignTask,prop,val);
					break;
				
				//-- Ad placed properties
				case "RVPiAdPlacedDueDate":
				case "RVPiAdPlacedReminder":
				case "RVPiAdPlacedReminderDateTime":
				case "RVPiAdPlacedDone":
					setTaskProp(_adPlacedTask,prop,val);
					break;

				//-- MLS Listing properties
				case "RVPiMLSListingDueDate":
				case "RVPiMLSListingReminder":
				case "RVPiMLSListingReminderDateTime":
				case "RVPiMLSListingDone":
					setTaskProp(_mlsListingTask,prop,val);
					break;

				//-- Pre-approval Form properties
				case "RVPiPreApprovalFormDueDate":
				case "RVPiPreApprovalFormReminder":
				case "RVPiPreApprovalFormReminderDateTime":
				case "RVPiPreApprovalFormDone":
					setTaskProp(_preApprovalFormTask,prop,val);
					break;

				//-- Property Disclosure Form properties
				case "RVPiPropertyDisclosureDueDate":
				case "RVPiPropertyDisclosureReminder":
				case "RVPiPropertyDisclosureReminderDateTime":
				case "RVPiPropertyDisclosureDone":
					setTaskProp(_propertyDisclosureTask,prop,val);
					break;

				//-- Lead Paint Disclosure Form properties
				case "RVPiLeadPaintDueDate":
				case "RVPiLeadPaintReminder":
				case "RVPiLeadPaintReminderDateTime":
				case "RVPiLeadPaintDone":
					setTaskProp(_leadPaintTask,prop,val);
					break;

				//-- Heating Certificate properties
				case "RVPiHeatingCertificateDueDate":
				case "RVPiHeatingCertificateReminder":
				case "RVPiHeatingCertificateReminderDateTime":
				case "RVPiHeatingCertificateDone":
					setTaskProp(_heatingCertificateTask,prop,val);
					break;

				//-- Zoning Certificate properties
				case "RVPiZoningCertificateDueDate":
				case "RVPiZoningCertificateReminder":
				case "RVPiZoningCertificateReminderDateTime":
				case "RVPiZoningCertificateDone":
					setTaskProp(_zoningCertificateTask,prop,val);
					break;

				//-- Condo Docs properties
				case "RVPiCondoDocsDueDate":
				case "RVPiCondoDocsReminder":
				case "RVPiCondoDocsReminderDateTime":
				case "RVPiCondoDocsDone":
					setTaskProp(_condoDocsTask,prop,val);
					break;

				//-- Contingency Form properties
				case "RVPiContingencyFormDueDate":
				case "RVPiContingencyFormReminder":
				case "RVPiContingencyFormReminderDateTime":
				case "RVPiContingencyFormDone":
					setTaskProp(_contingencyFormTask,prop,val);
					break;

				//-- Move Out Docs properties
				case "RVPiMoveOutFormDueDate":
				case "RVPiMoveOutFormReminder":
				case "RVPiMoveOutFormReminderDateTime":
				case "RVPiMoveOutFormDone":
					setTaskProp(_moveOutFormTask,prop,val);
					break;

				//-- Virtual Tour Selected Docs properties
				case "RVPiVirtualTourSelectedDueDate":
				case "RVPiVirtualTourSelectedReminder":
				case "RVPiVirtualTourSelectedReminderDateTime":
				case "RVPiVirtualTourSelectedDone":
					setTaskProp(_virtualTourSelectedTask,prop,val);
					break;

				//-- Listing Expire Docs properties
				case "RVPiListingExpireDueDate":
				case "RVPiListingExpireReminder":
				case "RVPiListingExpireReminderDateTime":
				case "RVPiListingExpireDone":
					setTaskProp(_listingExpireTask,prop,val);
					break;

				//-- Open House appointment properties
				case "RVPiOpenHouseDateTime":
				case "RVPiOpenHouseReminder":
				case "RVPiOpenHouseEndTime":
				case "RVPiOpenHouseReminderTime":
					// Appointment fields change only the linked appointment, and setApptProp
					// ignores them when it is null. Start times normally arrive here first from
					// submit.
					setApptProp(_openHouseApp,prop,val);
					break;
			
				//-- Virtual Tour appointment properties
				case "RVPiVirtualTourDateTime":
				case "RVPiVirtualTourReminder":
				case "RVPiVirtualTourEndTime":
				case "RVPiVirtualTourReminderTime":
					setApptProp(_virtualTourApp,prop,val);
					break;

				//-- Address property
				case "RVPiAddress":
					//-- Set address & update appt location property
					_propRow[prop]=val;
					//-- Set appointment subject properites
					setApptProp(_openHouseApp, "RVEventSubject", "Open House at "+val);
					// Besides storing the address, these calls rebuild the listed items' subjects,
					// and both appointments' locations, from the new text; null items are skipped
					// by the setters.
					setApptProp(_openHouseApp, "RVEventLocation", val);
					setApptProp(_virtualTourApp, "RVEventSubject", "Virtual Tour at "+val);
					setApptProp(_virtualTourApp, "RVEventLocation", val);
					setTaskProp(_saleSignTask, "RVEventSubject", "Sale Sign Up at "+val);
					setTaskProp(_mlsListingTask, "RVEventSubject", "MLS Listing for "+val);
					setTaskProp(_preApprovalFormTask, "RVEventSubject", "Pre-approval Form for "+val);
					setTaskProp(_propertyDisclosureTask, "RVEventSubject", "Propery Disclosure Form for "+val);
					setTaskProp(_leadPaintTask, "RVEventSubject", "Lead Paint Disclosure Form for "+val);
					setTaskProp(_heatingCertificateTask, "RVEventSubject", "Heating Certificate for "+val);
					setTaskProp(_zoningCertificateTask, "RVEventSubject", "Zoning Certificate for "+val);
					setTaskProp(_condoDocsTask, "RVEventSubject", "Condo Docs for "+val);
					setTaskProp(_contingencyFormTask, "RVEventSubject", "Contingency Forms for "+val);
					setTaskProp(_moveOutFormTask, "RVEventSubject", "Move Out Forms for "+val);
					setTaskProp(_virtualTourSelectedTask, "RVEventSubject", "Virtual Tour Selected for "+val);
					setTaskProp(_listingExpireTask, "RVEventSubject", "Listing Expires for "+val);
					break;
			
				//-- Numeric properties
				case "RVPiNumBaths":
					// Bath count is parsed with the decimal formatter before storing.
					formatter = ffFactory.getFormatter(FieldFormatterFactory.Format.Decimal);
					_propRow[prop]=formatter.unformatString(val);
					break;
			
				//-- Numeric properties
				case "RVPiSquareFootage":
				case "RVPiNumBeds":
					// Square footage and bed count are parsed with the integer formatter before
					// storing.
					formatter = ffFactory.getFormatter(FieldFormatterFactory.Format.Integer);
					_propRow[prop]=formatter.unformatString(val);
					break;
			
				// Any other name is written to the column of that name. A name that isn't a column
				// makes DataRow throw, and submit records that message.
				default:
					//-- Normal case, properied don't affect an object or raise an exception
					_propRow[prop]=val;
					break;
			} // end switch

		} // end setProeprty
		
		//--------------------------------------------------------------------
		//-- Get property row
		//--------------------------------------------------------------------
		private void getPropertyRow ()
		{
			//-- Set basic relationship info
			ExternalData extData = ExternalData.getInstance();
			// Loads the row with an updatable query, so edits to _propRow can later be written
			// back through _upQuery's adapter.
			_upQuery = extData.updateQuery("select * from Properties where RVPiPropertyId="+sqlId(_propId));
			// Assumes a matching row exists; with no match, or with an ID that sqlId turned into
			// NULL, Rows[0] throws.
			_propRow = _upQuery.ds.Tables[0].Rows[0];
		} // end getPropertyRow

		//--------------------------------------------------------------------
		//-- Escapes a value for use inside a quoted SQL string
		//--------------------------------------------------------------------
		private static string sqlQuote(string val)
		{
			// A null value becomes an empty string inside the quotes.
			if (val == null)
			{
				return "";
			}
			// Doubles each single quote, so O'Neil becomes O''Neil and stays one literal.
			return val.Replace("'","''");
		} // end sqlQuote

		//--------------------------------------------------------------------
		//-- Returns a numeric ID for use in SQL, or NULL if it isn't numeric
		//--------------------------------------------------------------------
		private static string sqlId(string id)
		{
			long num;
			// long.TryParse accepts surrounding spaces and a sign, so " 007" yields "7" and "abc"
			// yields NULL.
			if (id != null && long.TryParse(id, out num))
			{
				return num.ToString();
			}
			return "NULL";
		} // end sqlId
		
		//--------------------------------------------------------------------
		//-- Gets appointment properties
		//--------------------------------------------------------------------
		private string getApptProp(Outlook.AppointmentItem appt, string prop)
		{
			// Returns "" when no appointment is linked or when the name is not one handled below.
			string buf = "";
			if (appt != null)
			{
				switch (prop)
				{
					case "RVPiOpenHouseDateTime":
					case "RVPiVirtualTourDateTime":
						// Date and time joined by a space in the current culture's short formats,
						// which Convert.ToDateTime in setApptProp can read back.
						buf = appt.Start.ToShortDateString()+" "+appt.Start.ToShortTimeString();
						break;
					case "RVPiOpenHouseEndTime":
					case "RVPiVirtualTourEndTime":
						// Only the end time is shown; the setter re-attaches it to the start's
						// date.
						buf = appt.End.ToShortTimeString();
						break;
					case "RVPiOpenHouseReminder":
					case "RVPiVirtualTourReminder":
						// "checked" lets the value drop straight into a checkbox; otherwise the
						// result is "".
						if (appt.ReminderSet == true)
						{
							buf = "checked";
						}
						else
						{
							buf = "";
						}
						break;
					case "RVPiOpenHouseReminderTime":
					case "RVPiVirtualTourReminderTime":
						// Reminder lead time in minutes, as text.
						buf = appt.ReminderMinutesBeforeStart.ToString();
						break;
				} // end switch
			}
			return buf;
		} // end getapptProp

		//--------------------------------------------------------------------
		//-- Sets appointment properties
		//--------------------------------------------------------------------
		private string setApptProp(Outlook.AppointmentItem appt, string prop, string val)
		{
			//-- Make sure we have an object
			if (appt != null)
			{
				// Returns val unchanged; callers ignore the result. An unknown name or a null
				// appointment changes nothing.
				bool reminderSet;
				DateTime origEndTime;
				
				switch (prop)
				{
					//-- Setting the start time keeps the original end time, if it's still after the start
					case "RVPiOpenHouseDateTime":
					case "RVPiVirtualTourDateTime":
						reminderSet = appt.ReminderSet;
						// The end is captured before Start is assigned so that it can be put back
						// afterwards.
						origEndTime = appt.End;
						appt.Start = System.Convert.ToDateTime(val);
						// The old end is kept while it is not before the new start. With 9:00 to
						// 11:00 and a new start of 10:00, the end is restored to 11:00. With a new
						// start of 12:00, End keeps whatever the Start assignment left.
						if (appt.Start <= origEndTime)
						{
							appt.End = origEndTime;
						}
						// The reminder flag read before the change is the one left afterwards.
						appt.ReminderSet = reminderSet;
						break;
					case "RVPiOpenHouseEndTime":
					case "RVPiVirtualTourEndTime":
						if (val != null && val.Length > 0)
						{
							reminderSet = appt.ReminderSet;
							// The time text is joined to the start's date, so "2:30 PM" on an
							// appointment starting at 10:00 gives an end of 2:30 PM that same day.
							appt.End = System.Convert.ToDateTime(appt.Start.ToShortDateString()+" "+val);
							appt.ReminderSet = reminderSet;
						}
						else
						{
							// A blank end time makes the appointment zero-length.
							appt.End = appt.Start;
						}
						break;
					case "RVPiOpenHouseReminder":
					case "RVPiVirtualTourReminder":
						// Needs text Convert.ToBoolean accepts ("true" or "false" in any case);
						// anything else throws, and submit records the message.
						appt.ReminderSet = System.Convert.ToBoolean(val);
						break;
					case "RVPiOpenHouseReminderTime":
					case "RVPiVirtualTourReminderTime":
						reminderSet = appt.ReminderSet;
						// The value must fit Int16, so at most 32767 minutes. The reminder flag is
						// put back after the change.
						appt.ReminderMinutesBeforeStart = System.Convert.ToInt16(val);
						appt.ReminderSet = reminderSet;
						break;
					case "RVEventSubject":
						// Subject and location are only set from the address handler in
						// setProperty.
						appt.Subject = val;
						break;
					case "RVEventLocation":
						appt.Location = val;
						break;
				} //-- end switch
			} //-- end if appt != null

			return val;
		} // end setApptProp
		
		//--------------------------------------------------------------------
		//-- Gets task properties
		//--------------------------------------------------------------------
		private string getTaskProp(Outlook.TaskItem task, string prop)
		{
			//-- Construct return buffer
			string buf = "";

			//-- Make sure we have an object
			if (task != null)
			{
				switch (prop)
				{
					case "RVPiSaleSignDueDate":
					case "RVPiOpenHouseSignDueDate":
					case "RVPiAdPlacedDueDate":
					case "RVPiMLSListingDueDate":
					case "RVPiPreApprovalFormDueDate":
					case "RVPiPropertyDisclosureDueDate":
					case "RVPiLeadPaintDueDate":
					case "RVPiHeatingCertificateDueDate":
					case "RVPiZoningCertificateDueDate":
					case "RVPiCondoDocsDueDate":
					case "RVPiContingencyFormDueDate":
					case "RVPiMoveOutFormDueDate":
					case "RVPiVirtualTourSelectedDueDate":
					case "RVPiListingExpireDueDate":
						// Only the date part of the due date is shown.
						buf = task.DueDate.ToShortDateString();
						break;
					case "RVPiSaleSignReminderDateTime":
					case "RVPiOpenHouseSignReminderDateTime":
					case "RVPiAdPlacedReminderDateTime":
					case "RVPiMLSListingReminderDateTime":
					case "RVPiPreApprovalFormReminderDateTime":
					case "RVPiPropertyDisclosureReminderDateTime":
					case "RVPiLeadPaintReminderDateTime":
					case "RVPiHeatingCertificateReminderDateTime":
					case "RVPiZoningCertificateReminderDateTime":
					case "RVPiCondoDocsReminderDateTime":
					case "RVPiContingencyFormReminderDateTime":
					case "RVPiMoveOutFormReminderDateTime":
					case "RVPiVirtualTourSelectedReminderDateTime":
					case "RVPiListingExpireReminderDateTime":
						// The reminder date and time are shown only while the reminder is on;
						// otherwise the result stays "".
						if (task.ReminderSet == true)
						{
							buf = task.ReminderTime.ToShortDateString()+" "+task.ReminderTime.ToShortTimeString();
						}
						break;
					case "RVPiSaleSignReminder":
					case "RVPiOpenHouseSignReminder":
					case "RVPiAdPlacedReminder":
					case "RVPiMLSListingReminder":
					case "RVPiPreApprovalFormReminder":
					case "RVPiPropertyDisclosureReminder":
					case "RVPiLeadPaintReminder":
					case "RVPiHeatingCertificateReminder":
					case "RVPiZoningCertificateReminder":
					case "RVPiCondoDocsReminder":
					case "RVPiContingencyFormReminder":
					case "RVPiMoveOutFormReminder":
					case "RVPiVirtualTourSelectedReminder":
					case "RVPiListingExpireReminder":
						// "checked" when the task's reminder is on, otherwise "".
						if (task.ReminderSet == true)
						{
							buf="checked";
						}
						else
						{
							buf="";
						}
						break;
					case "RVPiSaleSignDone":
					case "RVPiOpenHouseSignDone":
					case "RVPiAdPlacedDone":
					case "RVPiMLSListingDone":
					case "RVPiPreApprovalFormDone":
					case "RVPiPropertyDisclosureDone":
					case "RVPiLeadPaintDone":
					case "RVPiHeatingCertificateDone":
					case "RVPiZoningCertificateDone":
					case "RVPiCondoDocsDone":
					case "RVPiContingencyFormDone":
					case "RVPiMoveOutFormDone":
					case "RVPiVirtualTourSelectedDone":
					case "RVPiListingExpireDone":
						// "checked" when the task is complete, otherwise "".
						if (task.Complete == true)
						{
							buf="checked";
						}
						else
						{
							buf="";
						}
						break;
					} // end switch
				} //end if task

			// Returns "" for a null task or for any name not handled above.
			return buf;
		} // end getTaskProp

		//--------------------------------------------------------------------
		//-- Sets task properties
		//--------------------------------------------------------------------
		private string setTaskProp(Outlook.TaskItem task, string prop, string val)
		{
			//-- Make sure we have an object
			if (task != null)
			{
				DateTime reminderTime;
				bool reminderSet;
				switch (prop)
				{
					//-- Due date always affects popup time
					case "RVPiSaleSignDueDate":
					case "RVPiOpenHouseSignDueDate":
					case "RVPiAdPlacedDueDate":
					case "RVPiMLSListingDueDate":
					case "RVPiPreApprovalFormDueDate":
					case "RVPiPropertyDisclosureDueDate":
					case "RVPiLeadPaintDueDate":
					case "RVPiHeatingCertificateDueDate":
					case "RVPiZoningCertificateDueDate":
					case "RVPiCondoDocsDueDate":
					case "RVPiContingencyFormDueDate":
					case "RVPiMoveOutFormDueDate":
					case "RVPiVirtualTourSelectedDueDate":
					case "RVPiListingExpireDueDate":
						// The reminder time and flag are saved and restored around the due-date
						// change. A reminder set for some time keeps that time after the due date
						// moves.
						reminderSet = task.ReminderSet;
						reminderTime = task.ReminderTime;
						task.DueDate = System.Convert.ToDateTime(val);
						task.ReminderTime = reminderTime;
						task.ReminderSet = reminderSet;
						break;
					case "RVPiSaleSignReminderDateTime":
					case "RVPiOpenHouseSignReminderDateTime":
					case "RVPiAdPlacedReminderDateTime":
					case "RVPiMLSListingReminderDateTime":
					case "RVPiPreApprovalFormReminderDateTime":
					case "RVPiPropertyDisclosureReminderDateTime":
					case "RVPiLeadPaintReminderDateTime":
					case "RVPiHeatingCertificateReminderDateTime":
					case "RVPiZoningCertificateReminderDateTime":
					case "RVPiCondoDocsReminderDateTime":
					case "RVPiContingencyFormReminderDateTime":
					case "RVPiMoveOutFormReminderDateTime":
					case "RVPiVirtualTourSelectedReminderDateTime":
					case "RVPiListingExpireReminderDateTime":
						// A non-empty value turns the reminder on at that date and time; an empty
						// value turns it off and leaves the stored time alone.
						if (val.Length > 0)
						{
							task.ReminderSet = true;
							task.ReminderTime = System.Convert.ToDateTime(val);
						}
						else
						{
							task.ReminderSet = false;
						}
						break;
					case "RVPiSaleSignReminder":
					case "RVPiOpenHouseSignReminder":
					case "RVPiAdPlacedReminder":
					case "RVPiMLSListingReminder":
					case "RVPiPreApprovalFormReminder":
					case "RVPiPropertyDisclosureReminder":
					case "RVPiLeadPaintReminder":
					case "RVPiHeatingCertificateReminder":
					case "RVPiZoningCertificateReminder":
					case "RVPiCondoDocsReminder":
					case "RVPiContingencyFormReminder":
					case "RVPiMoveOutFormReminder":
					case "RVPiVirtualTourSelectedReminder":
					case "RVPiListingExpireReminder":
						// Needs Boolean text; anything else throws, and submit records the
						// message.
						task.ReminderSet = System.Convert.ToBoolean(val);
						break;
					case "RVPiSaleSignDone":
					case "RVPiOpenHouseSignDone":
					case "RVPiAdPlacedDone":
					case "RVPiMLSListingDone":
					case "RVPiPreApprovalFormDone":
					case "RVPiPropertyDisclosureDone":
					case "RVPiLeadPaintDone":
					case "RVPiHeatingCertificateDone":
					case "RVPiZoningCertificateDone":
					case "RVPiCondoDocsDone":
					case "RVPiContingencyFormDone":
					case "RVPiMoveOutFormDone":
					case "RVPiVirtualTourSelectedDone":
					case "RVPiListingExpireDone":
						// Marks the task complete or not, from Boolean text.
						task.Complete = System.Convert.ToBoolean(val);
						break;
					case "RVEventSubject":
						// Only the address handler in setProperty sets task subjects.
						task.Subject = val;
						break;
				} //-- end switch
			} //-- end if task != null

			// Returns val unchanged; a null task or an unknown name changes nothing.
			return val;
		} // end setTaskProp

		//--------------------------------------------------------------------
		//-- Gets property map URL
		//--------------------------------------------------------------------
		private string getMapUrl()
		{
			// Stays "" unless there is an address plus either a zip or both a city and a state.
			string mapUrl="";
			string address = getProperty("RVPiAddress");
			string city = getProperty("RVPiCity");
			string state = getProperty("RVPiState");
			string zip = getProperty("RVPiZip");


			//-- Parse address
			if (address.Length > 0 )
			{

				//-- Check to make sure other values are included
				if (zip.Length > 0 || ( city.Length > 0 && state.Length > 0 ))
				{
					//-- Pull mapURL from options

					mapUrl = (Options.getInstance().getOption("mapUrl")).ToString();

					// remove extraneous lines (i.e. extra returns)
					int index = address.IndexOf("\n");
					// Only the first line of the address is kept. The cut also drops the character
					// just before the newline, such as the \r of a \r\n break.
					if (index != -1)
					{
						address = address.Substring(0,index-1);
					}

					// replace spaces with plus signs for search
					address=address.Replace(" ","+");
					// Spaces become plus signs in each part before it replaces the matching
					// !ADDRESS!, !CITY!, !STATE! or !ZIP! placeholder in the template.
					mapUrl=mapUrl.Replace("!ADDRESS!",address);
					city=city.Replace(" ","+");
					mapUrl=mapUrl.Replace("!CITY!",city);
					state=state.Replace(" ","+");
					mapUrl=mapUrl.Replace("!STATE!",state);
					zip=zip.Replace(" ","+");
					mapUrl=mapUrl.Replace("!ZIP!",zip);
					// The filled URL is wrapped in an anchor whose href comes from
					// GeneralUtils.getVoid(). Clicking it opens the map in a resizable 800 by 600
					// popup window named listingMap.
					mapUrl="<a href=\""+GeneralUtils.getVoid()+"\" onClick=\"javascript:window.open('"+mapUrl+"','listingMap','width=800,height=600,resizable=yes,scrollbars=yes');\"><img src=map_icon.gif width=16 height=16 align=absmiddle>&nbsp;Map Property</a>";
				} // end if address is valid
			} //end if data is valid

			return mapUrl;
		} // end getMapUrl

		//=====================================
		//== Appointment/task handler functions
		//=====================================
		
		//--------------------------------------------------------------------
		//-- Initializes an appointment
		//--------------------------------------------------------------------
		private Outlook.AppointmentItem initializeApp(string apptCol, Hashtable atts, string attName, string subject, string eventType)
		{
			//-- Construct local vars
			Outlook.AppointmentItem appt;
			// Returns the appointment for apptCol, or null. It returns null both when attName was
			// not submitted and when its value is blank.
			string apptId;
			string dt;

			//-- Check to see if we've got an appointment ID
			apptId = _propRow[apptCol] as string;

			//-- Check for params in the hashtable
			if (atts.Contains(attName))
			{
				//-- Get datetime
				dt = atts[attName] as string;

				//-- If no date, delete appt, but keep ID
				if (dt == null || dt.Length == 0)
				{
					// A blank date clears the stored EntryID and asks Services to delete the old
					// appointment by its former ID.
					_propRow[apptCol]="";
					_serv.deleteApp(apptId);
					appt = null;
				}
				else
				{

					//--Look up appointment, if we have an ID
					if (apptId != null && apptId.Length > 0)
					{

						// The stored EntryID is looked up in the calendar folder's store.
						appt = _serv.getAppointment(apptId, _serv.getCalendarFolderStoreId());
					}
					else
					{
						appt = null;
					}

					//-- If opendhouse doesn't exist, create it
					if (appt == null)
					{
						Outlook.MAPIFolder calFolder = Services.getInstance().getCalendarFolder();
						// A new appointment is made only when no stored ID exists or the lookup
						// returned null. It gets no reminder, a fixed 1900 start that submit later
						// overwrites, and the current address as location.
						appt = (Outlook.AppointmentItem)calFolder.Items.Add("IPM.Appointment");
						appt.ReminderSet = false;
						appt.Start = new DateTime(1900,1,1);
						appt.Subject = subject;
						appt.Location = getProperty("RVPiAddress");
						Outlook.UserProperties aProps = appt.UserProperties;
						Outlook.UserProperty userProp;
							
							// These user properties link the item to the seller contact, event
							// type, property ID and the "Listings" group; the true argument also
							// adds each one to the folder's fields.
							userProp = aProps.Add("RVEventSellerId",Outlook.OlUserPropertyType.olText,true,System.Reflection.Missing.Value); 
							userProp.Value = _contactId;
							userProp = aProps.Add("RVEventBuyerId",Outlook.OlUserPropertyType.olText,true,System.Reflection.Missing.Value); 
							userProp.Value = "";
							userProp = aProps.Add("RVEventType",Outlook.OlUserPropertyType.olText,true,System.Reflection.Missing.Value); 
							userProp.Value = eventType;
							userProp = aProps.Add("RVEventItemId",Outlook.OlUserPropertyType.olText, true, System.Reflection.Missing.Value);
							userProp.Value = _propId;
							userProp = aProps.Add("RVEventGroup",Outlook.OlUserPropertyType.olText, true, System.Reflection.Missing.Value);
							userProp.Value = "Listings";
						// Saved at once so it has an EntryID, which is stored in the row and
						// written to the database when submit updates the row.
						appt.Save();
						_propRow[apptCol]=appt.EntryID;
					}
				} // end if date provided
			}
			else
			{
				// When the form did not send this date, the field ends up null even if the row
				// still stores an ID.
				appt=null;
			}

			return appt;
		} // end initializeApp

		//--------------------------------------------------------------------
		//-- Initializes a task
		//--------------------------------------------------------------------
		private Outlook.TaskItem initializeTask(string taskCol, Hashtable atts, string attName, string subject, string eventType)
		{
			//-- Construct local vars
			Outlook.TaskItem task;
			// Same flow as initializeApp, except that an existing ID is looked up without creating
			// a new task when the lookup returns null.
			string taskId;
			string dt;

			//-- Check to see if we've got a task ID
			taskId = _propRow[taskCol] as string;
			
			//-- Check for params in the hashtable
			if (atts.Contains(attName))
			{
				//-- Get datetime
				dt = atts[attName] as string;
				
				//-- If no date, delete task, but keep ID
				if (dt == null || dt.Length == 0)
				{
					// A blank due date clears the stored ID and asks Services to delete the task.
					_propRow[taskCol]="";
					_serv.deleteTask(taskId);
					task = null;
				}
				else if (taskId == null || taskId.Length == 0)
				{
					//-- Item not created
					Outlook.MAPIFolder taskFolder = Services.getInstance().getTaskFolder();
					// A new task gets no reminder, a fixed 1900 due date that submit later
					// overwrites, and the seller, type, property and group user properties.
					task = (Outlook.TaskItem)taskFolder.Items.Add("IPM.Task");
					task.ReminderSet = false;
					task.DueDate = new DateTime(1900,1,1);
					task.Subject = subject;
					Outlook.UserProperties tProps = task.UserProperties;
					Outlook.UserProperty userProp;
						userProp = tProps.Add("RVEventSellerId",Outlook.OlUserPropertyType.olText,true,System.Reflection.Missing.Value); 
						userProp.Value = _contactId;
						userProp = tProps.Add("RVEventBuyerId",Outlook.OlUserPropertyType.olText,true,System.Reflection.Missing.Value); 
						userProp.Value = "";
						userProp = tProps.Add("RVEventType",Outlook.OlUserPropertyType.olText,true,System.Reflection.Missing.Value); 
						userProp.Value = eventType;
						userProp = tProps.Add("RVEventItemId",Outlook.OlUserPropertyType.olText, true, System.Reflection.Missing.Value);
						userProp.Value = _propId;
						userProp = tProps.Add("RVEventGroup",Outlook.OlUserPropertyType.olText, true, System.Reflection.Missing.Value);
						userProp.Value = "Listings";
					// Saved at once so its EntryID can be stored in the row.
					task.Save();
					_propRow[taskCol]=task.EntryID;
				} else {
					//-- Get task for ID
					task = _serv.getTask(taskId,_serv.getTaskFolderStoreId());
				}	
			}
			else
			{
				// When the due date was not submitted, the field ends up null.
				task=null;
			}
			return task;
		} // end initializeTask

		//--------------------------------------------------------------------
		//-- Initializes the appointment and task objects from the hashtable,
		//-- or from the stored IDs if no open house data is pending
		//--------------------------------------------------------------------
		private void initializeApps(Hashtable atts)
		{
			//-- Get subject
			string subject = getProperty("RVPiAddress");

			//-- Create appointments and tasks if data is pending
			if (atts.Contains("RVPiOpenHouseDateTime"))
			{
				// The open house date key signals that the event fields were posted. All items are
				// then rebuilt from atts, and each one whose key is missing becomes null.
				_openHouseApp = initializeApp("RVPiOpenHouseDateId",atts,"RVPiOpenHouseDateTime","Open House at "+subject, "Open House");
				_virtualTourApp = initializeApp("RVPiVirtualTourDateId",atts,"RVPiVirtualTourDateTime","Virtual Tour at "+subject, "Virtual Tour");
				_saleSignTask = initializeTask("RVPiSaleSignId",atts,"RVPiSaleSignDueDate","Sale Sign Up for "+subject, "Sale Sign");
				_openHouseSignTask = initializeTask("RVPiOpenHouseSignId",atts,"RVPiOpenHouseSignDueDate","Open House Sign Ordered for "+subject, "Open House Sign");
				_adPlacedTask = initializeTask("RVPiAdPlacedId",atts,"RVPiAdPlacedDueDate","Ad Placed for "+subject, "Ad Placed");
				_mlsListingTask = initializeTask("RVPiMLSListingId",atts,"RVPiMLSListingDueDate","MLS Listing for "+subject, "MLS Listing");
				_preApprovalFormTask = initializeTask("RVPiPreApprovalFormId",atts,"RVPiPreApprovalFormDueDate","Pre-approval Form for "+subject, "Pre-Approval Form");
				_propertyDisclosureTask = initializeTask("RVPiPropertyDisclosureId",atts,"RVPiPropertyDisclosureDueDate","Property Disclosure Form for "+subject, "Property Disclosure Form");
				_leadPaintTask = initializeTask("RVPiLeadPaintId",atts,"RVPiLeadPaintDueDate","Lead Paint Form for "+subject, "Lead Paint Disclosure Form");
				_heatingCertificateTask = initializeTask("RVPiHeatingCertificateId",atts,"RVPiHeatingCertificateDueDate","Heating Certificate for "+subject, "Heating Certificate");
				_zoningCertificateTask = initializeTask("RVPiZoningCertificateId",atts,"RVPiZoningCertificateDueDate","Zoning Certificate for "+subject, "Zoning Certificate");
				_condoDocsTask = initializeTask("RVPiCondoDocsId",atts,"RVPiCondoDocsDueDate","Condo Docs for "+subject, "Condo Docs");
				_contingencyFormTask = initializeTask("RVPiContingencyFormId",atts,"RVPiContingencyFormDueDate","Contingency Form for "+subject, "Contingency Forms");
				_moveOutFormTask = initializeTask("RVPiMoveOutFormId",atts,"RVPiMoveOutFormDueDate","Move Out Forms for "+subject, "Move Out Forms");
				_virtualTourSelectedTask = initializeTask("RVPiVirtualTourSelectedId",atts,"RVPiVirtualTourSelectedDueDate","Virtual Tour Selected for "+subject, "Virtual Tour Selected");
				_listingExpireTask = initializeTask("RVPiListingExpireId",atts,"RVPiListingExpireDueDate","Listing Expires for "+subject, "Listing Expire");
			}
			else
			{
				// Without that key, the items are resolved from the stored IDs, as in the
				// constructor.
				initializeApps();
			}
		} // end initializeApp

		//--------------------------------------------------------------------
		//-- Initializes the appointment and task objects from the stored IDs
		//--------------------------------------------------------------------
		private void initializeApps()
		{
			// Each field is looked up by the EntryID in its column. A missing or broken ID leaves
			// the field null.
			_openHouseApp = getAppointment("RVPiOpenHouseDateId");
			_virtualTourApp = getAppointment("RVPiVirtualTourDateId");
			_saleSignTask = getTask("RVPiSaleSignId");
			_openHouseSignTask = getTask("RVPiOpenHouseSignId");
			_adPlacedTask = getTask("RVPiAdPlacedId");
			_mlsListingTask = getTask("RVPiMLSListingId");
			_preApprovalFormTask = getTask("RVPiPreApprovalFormId");
			_propertyDisclosureTask = getTask("RVPiPropertyDisclosureId");
			_leadPaintTask = getTask("RVPiLeadPaintId");
			_heatingCertificateTask = getTask("RVPiHeatingCertificateId");
			_zoningCertificateTask = getTask("RVPiZoningCertificateId");
			_condoDocsTask = getTask("RVPiCondoDocsId");
			_contingencyFormTask = getTask("RVPiContingencyFormId");
			_moveOutFormTask = getTask("RVPiMoveOutFormId");
			_virtualTourSelectedTask = getTask("RVPiVirtualTourSelectedId");
			_listingExpireTask = getTask("RVPiListingExpireId");
		} // end initializeApp

		//--------------------------------------------------------------------
		//-- Gets the appointment whose ID is stored in the given column
		//--------------------------------------------------------------------
		private Outlook.AppointmentItem getAppointment(string colId)
		{
			//-- Get open house appointment ID
			string appId = _propRow[colId] as string;

			//-- Check to see if we've got an appointment ID
			Outlook.AppointmentItem appt = null;
			// Only a non-empty ID triggers a lookup.
			if (appId != null && appId.Length > 0)
			{
				try
				{
					appt = _serv.getAppointment(appId, _serv.getCalendarFolderStoreId());
				}
				catch
				{
					// A failed lookup clears the stored ID, so the next submit writes an empty
					// column. The appointment stays null.
					_propRow[colId]="";
				}
			}
			else
			{
				appt = null;
			}

			return appt;
		} // end getAppointment

		//--------------------------------------------------------------------
		//-- Gets the task whose ID is stored in the given column
		//--------------------------------------------------------------------
		private Outlook.TaskItem getTask(string colId)
		{

			//-- Get task ID
			string taskId = _propRow[colId] as string;
			
			//-- Check to see if we've got a task ID
			Outlook.TaskItem task = null;
			// Only a non-empty ID triggers a lookup.
			if (taskId != null && taskId.Length > 0)
			{
				try
				{
					task = _serv.getTask(taskId, _serv.getTaskFolderStoreId());
				}
				catch
				{
					// A failed lookup clears the stored ID, so the next submit writes an empty
					// column. The task stays null.
					_propRow[colId]="";
				}
			}
			else
			{
				task = null;
			}

			return task;
		} // end getTask
	}
}
