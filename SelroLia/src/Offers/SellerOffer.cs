/*
 * Binds one seller-offer database row to three Outlook calendar appointments and eleven Outlook
 * tasks, and exposes all of them through string-keyed getProperty and setProperty calls. The
 * constructor inserts a placeholder row when the offer id is "new", loads the row through an
 * update query, and then looks up the Outlook items whose EntryIDs are stored in the row's id
 * columns. submit creates, reuses or deletes items from the posted attributes, applies start times
 * before the other values, and then writes the row back through the data adapter and saves each
 * item that exists. A null item field means there is no Outlook item, and every accessor, save
 * helper and delete helper skips such fields.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;
using SelroLia;
using SelroLia.Lists;
using SelroLia.FieldFormatters;
using SelroLia.Exceptions;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace SelroLia.Offers
{
	/// <summary>
	/// Implements IItem over the row and the Outlook items. Each property name is routed to a raw
	/// column, a field formatter, a list builder or one of the Outlook items.
	/// </summary>
	public class SellerOffer : IItem
	{
		/// <summary>
		/// Seller contact id. It filters the row query together with the offer id and is stamped as
		/// RVEventSellerId on each new Outlook item.
		/// </summary>
		private String _contactId;
		/// <summary>
		/// Holds "new" on entry when an offer is being created, and the numeric key as a string
		/// after that. It is converted with Convert.ToInt32 whenever it is placed in SQL.
		/// </summary>
		private String _offerId;
		/// <summary>
		/// Holds the adapter and data set that _offerRow comes from. Edits to _offerRow, including
		/// EntryID columns that get blanked, reach the database only when save or submit calls the
		/// adapter's Update.
		/// </summary>
		private ExternalData.UpdateQuery _upQuery;
		/// <summary>
		/// The first row of the update query's result. All column reads and writes in this class go
		/// through it.
		/// </summary>
		private DataRow _offerRow;
		/// <summary>
		/// Calendar items for inspection, walk-through and closing. A field is null when its id
		/// column is empty, when the lookup failed, or when submit posted an empty value for it.
		/// </summary>
		private Outlook.AppointmentItem _inspectionAppt;
		private Outlook.AppointmentItem _walkThroughAppt;
		private Outlook.AppointmentItem _closingAppt;
		/// <summary>
		/// Task items, with the same null rule as the appointments. Each is paired with an id
		/// column named after it, such as RVSOfferEarnestMoneyId.
		/// </summary>
		private Outlook.TaskItem _earnestMoneyTask;
		private Outlook.TaskItem _moveInTask;
		private Outlook.TaskItem _moveInProcedureTask;
		private Outlook.TaskItem _attorneyReviewTask;
		private Outlook.TaskItem _propertyDisclosureTask;
		private Outlook.TaskItem _leadPaintTask;
		private Outlook.TaskItem _heatingTask;
		private Outlook.TaskItem _zoningTask;
		private Outlook.TaskItem _condoDocsTask;
		private Outlook.TaskItem _contingencyTask;
		private Outlook.TaskItem _moveInFormTask;
		/// <summary>
		/// Services singleton used to fetch and delete Outlook items by EntryID and store id.
		/// </summary>
		private Services _serv;
		/// <summary>
		/// Set to "new" when the constructor inserted the row and to "edit" otherwise. getProperty
		/// returns it for RVNEWITEMFLAG.
		/// </summary>
		private String _newItemFlag;

		//
		// Constructor
		//
		public SellerOffer( string contactId, string offerId )
		{
			_contactId = contactId;
			_offerId = offerId;
			// Defaults to "edit". The creation branch below overwrites it.
			_newItemFlag = "edit";
			//if this is a new offer, create the db rows to file.
			//get the next primary key.
			if( _offerId.Equals( "new" ) )
			{
				// The next key is the current maximum plus one. For example, a maximum of 41 gives
				// "42". An empty table returns DBNull, which gives "1".
				ExternalData data = ExternalData.getInstance();
				DataSet ds =  data.query( "select max(RVSOfferId) as maxId from SellerOffers" );
				DataRow r = ds.Tables[0].Rows[0];
				if( r["maxId"] == System.DBNull.Value )
				{
					_offerId = "1";
				}
				else
				{
					// The cast expects the aggregate to come back boxed as an int.
					int newId = (int)r["maxId"] + 1;
					_offerId = newId.ToString();
				}
				// Inserts a placeholder row with status Initial, an empty address and
				// RVSOfferInitialized false. submit later sets that flag to true. Single quotes in
				// the contact id are doubled by sqlEscape.
				data.execute(	"insert into SellerOffers(" +
					"contactId," +
					"RVSOfferId," +
					"RVSOfferStatus," +
					"RVSOfferAddress,RVSOfferInitialized" +
					") VALUES('"
					+ sqlEscape( _contactId ) + "','"
					+ _offerId + "','Initial','',false)" );
				_newItemFlag = "new";
			}
			// The order matters here. setOfferRow must run before initializeApps because the
			// lookups read the row's id columns, and _serv must already be assigned because those
			// lookups call it.
			_serv = Services.getInstance();
			setOfferRow();
			initializeApps();
		}

		//
		// Delete the seller offer from the database
		//
		public void delete()
		{
			//delete appointments if any
			deleteAppt( _inspectionAppt );
			// Only items currently loaded are deleted. An id column whose lookup failed during
			// construction was blanked, so it has no item here and nothing is deleted for it.
			deleteAppt( _walkThroughAppt );
			deleteAppt( _closingAppt );
			
			//delete tasks if any
			deleteTask( _earnestMoneyTask );
			deleteTask( _moveInTask );
			deleteTask( _moveInProcedureTask );
			deleteTask( _attorneyReviewTask );
			deleteTask( _propertyDisclosureTask );
			deleteTask( _leadPaintTask );
			deleteTask( _heatingTask );
			deleteTask( _zoningTask );
			deleteTask( _condoDocsTask );
			deleteTask( _contingencyTask );
			deleteTask( _moveInFormTask );
			
			// Removes the row by its numeric key alone, without the contact id. The statement runs
			// immediately and does not go through the adapter, so _offerRow still holds the old
			// values in memory.
			ExternalData.getInstance().execute( "DELETE FROM SellerOffers" +
				" WHERE [RVSOfferId] = " + Convert.ToInt32( _offerId ) );
		}

		//
		// Gets a property from the underlying SellerOffer object,
		// Returns a string.
		//
		public string getProperty( string prop )
		{
			// Computed and formatted names are matched first. Any other name falls through to a
			// raw column read.
			switch( prop )
			{
				case "RVSOfferListingAgentList":
					// List cases first call getProperty recursively to get the stored value, such
					// as the agent id. They then pass that value to the list factory along with
					// the list type.
					return ListFactory.getInstance().getList( ListConstants.ListTypes.AgentList, getProperty( "RVSOfferListingAgentId" ) );
				case "RVSOfferSellingAgentList":
					return ListFactory.getInstance().getList( ListConstants.ListTypes.AgentList, getProperty( "RVSOfferSellingAgentId" ) );
				case "RVSOfferAttorneyList":
					return ListFactory.getInstance().getList( ListConstants.ListTypes.AttorneyContactList, getProperty( "RVSOfferAttorneyId" ) );
				case "RVSOfferStateList":
					return ListFactory.getInstance().getList( ListConstants.ListTypes.StateList, getProperty( "RVSOfferState" ) );
				case "RVSOfferInitialOffer":
				case "RVSOfferAcceptedPrice":
				case "RVSOfferInitialEarnestMoney":
				case "RVSOfferAdditionalEarnestMoney":
				case "RVSOfferCommissionAmount":
					// The raw column value goes through the money formatter. setProperty reverses
					// this with unformatString on the same formatter.
					return FieldFormatterFactory.getInstance().getFormatter( FieldFormatterFactory.Format.MoneyField ).formatString(	_offerRow[prop] );
				case "RVSOfferDate":
				case "RVSOfferAcceptedDate":
					// Date columns are formatted the same way, using the date formatter.
					return FieldFormatterFactory.getInstance().getFormatter( FieldFormatterFactory.Format.DateField ).formatString(	_offerRow[prop] );
				case "RVSOfferCommissionPercentage":
					return FieldFormatterFactory.getInstance().getFormatter( FieldFormatterFactory.Format.PercentField ).formatString(	_offerRow[prop] );
				case "RVSOfferStatusList":
					return ListFactory.getInstance().getList( ListConstants.ListTypes.SellerOfferStatusList, getProperty( "RVSOfferStatus" ) );
				case "RVSOfferInspectionDateTime":
				case "RVSOfferInspectionReminder":
				case "RVSOfferInspectionEndTime":
				case "RVSOfferInspectionReminderTime":
					// Read from the appointment by getApptProp, which returns "" when no
					// appointment exists.
					return getApptProp( _inspectionAppt, prop );
				case "RVSOfferInspectionRow":
					// The Row and NewRow names return opposite CSS display strings, based on
					// whether the item exists.
					return getRowValue( _inspectionAppt );
				case "RVSOfferInspectionNewRow":
					return this.getNewRowValue( _inspectionAppt );
				case "RVSOfferInspectionReminderTimeList":
					// The list is built around the reminder minutes read back from the
					// appointment.
					return ListFactory.getInstance().getList( ListConstants.ListTypes.EventReminderTimeList, getProperty( "RVSOfferInspectionReminderTime" ) );
				case "RVSOfferInspectionEndTimeList":
					return ListFactory.getInstance().getList( ListConstants.ListTypes.CalHoursList, getProperty( "RVSOfferInspectionEndTime" ) );
				case "RVSOfferClosingDateTime":
				case "RVSOfferClosingReminder":
				case "RVSOfferClosingEndTime":
				case "RVSOfferClosingReminderTime":
					return getApptProp( _closingAppt, prop );
				case "RVSOfferClosingRow":
					return getRowValue( _closingAppt );
				case "RVSOfferClosingNewRow":
					return this.getNewRowValue( _closingAppt );
				case "RVSOfferClosingReminderTimeList":
					return ListFactory.getInstance().getList( ListConstants.ListTypes.EventReminderTimeList, getProperty( "RVSOfferClosingReminderTime" ) );
				case "RVSOfferClosingEndTimeList":
					return ListFactory.getInstance().getList( ListConstants.ListTypes.CalHoursList, getProperty( "RVSOfferClosingEndTime" ) );
				case "RVSOfferWalkThroughDateTime":
				case "RVSOfferWalkThroughReminder":
				case "RVSOfferWalkThroughEndTime":
				case "RVSOfferWalkThroughReminderTime":
					return getApptProp( _walkThroughAppt, prop );
				case "RVSOfferWalkThroughRow":
					return getRowValue( _walkThroughAppt );
				case "RVSOfferWalkThroughNewRow":
					return this.getNewRowValue( _walkThroughAppt );
				case "RVSOfferWalkThroughReminderTimeList":
					return ListFactory.getInstance().getList( ListConstants.ListTypes.EventReminderTimeList, getProperty( "RVSOfferWalkThroughReminderTime" ) );
				case "RVSOfferWalkThroughEndTimeList":
					return ListFactory.getInstance().getList( ListConstants.ListTypes.CalHoursList, getProperty( "RVSOfferWalkThroughEndTime" ) );
				case "RVSOfferEarnestMoneyDueDate":
				case "RVSOfferEarnestMoneyReminder":
				case "RVSOfferEarnestMoneyReminderDateTime":
				case "RVSOfferEarnestMoneyDone":
					// Task values come from getTaskProp, which returns "" when the task is null.
					return getTaskProp( _earnestMoneyTask, prop );
				case "RVSOfferEarnestMoneyTaskNewRow":
					return this.getNewRowValue( _earnestMoneyTask );
				case "RVSOfferEarnestMoneyTaskRow":
					return this.getRowValue( _earnestMoneyTask );
				case "RVSOfferMoveInDueDate":
				case "RVSOfferMoveInReminder":
				case "RVSOfferMoveInReminderDateTime":
				case "RVSOfferMoveInDone":
					return getTaskProp( _moveInTask, prop );
				case "RVSOfferMoveInTaskNewRow":
					return this.getNewRowValue( _moveInTask );
				case "RVSOfferMoveInTaskRow":
					return this.getRowValue( _moveInTask );
				case "RVSOfferMoveInProcedureDueDate":
				case "RVSOfferMoveInProcedureReminder":
				case "RVSOfferMoveInProcedureReminderDateTime":
				case "RVSOfferMoveInProcedureDone":
					return getTaskProp( _moveInProcedureTask, prop );
				case "RVSOfferMoveInProcedureTaskNewRow":
					return this.getNewRowValue( _moveInProcedureTask );
				case "RVSOfferMoveInProcedureTaskRow":
					return this.getRowValue( _moveInProcedureTask );
				case "RVSOfferAttorneyReviewDueDate":
				case "RVSOfferAttorneyReviewReminder":
				case "RVSOfferAttorneyReviewReminderDateTime":
				case "RVSOfferAttorneyReviewDone":
					return getTaskProp( _attorneyReviewTask, prop );
				case "RVSOfferAttorneyReviewTaskNewRow":
					return this.getNewRowValue( _attorneyReviewTask );
				case "RVSOfferAttorneyReviewTaskRow":
					return this.getRowValue( _attorneyReviewTask );
				case "RVSOfferPropertyDisclosureDueDate":
				case "RVSOfferPropertyDisclosureReminder":
				case "RVSOfferPropertyDisclosureReminderDateTime":
				case "RVSOfferPropertyDisclosureDone":
					return getTaskProp( _propertyDisclosureTask, prop );
				case "RVSOfferPropertyDisclosureTaskNewRow":
					return this.getNewRowValue( _propertyDisclosureTask );
				case "RVSOfferPropertyDisclosureTaskRow":
					return this.getRowValue( _propertyDisclosureTask );
				case "RVSOfferLeadPaintDueDate":
				case "RVSOfferLeadPaintReminder":
				case "RVSOfferLeadPaintReminderDateTime":
				case "RVSOfferLeadPaintDone":
					return getTaskProp( _leadPaintTask, prop );
				case "RVSOfferLeadPaintTaskNewRow":
					return this.getNewRowValue( _leadPaintTask );
				case "RVSOfferLeadPaintTaskRow":
					return this.getRowValue( _leadPaintTask );
				case "RVSOfferHeatingDueDate":
				case "RVSOfferHeatingReminder":
				case "RVSOfferHeatingReminderDateTime":
				case "RVSOfferHeatingDone":
					return getTaskProp( _heatingTask, prop );
				case "RVSOfferHeatingTaskNewRow":
					return this.getNewRowValue( _heatingTask );
				case "RVSOfferHeatingTaskRow":
					return this.getRowValue( _heatingTask );
				case "RVSOfferZoningDueDate":
				case "RVSOfferZoningReminder":
				case "RVSOfferZoningReminderDateTime":
				case "RVSOfferZoningDone":
					return getTaskProp( _zoningTask, prop );
				case "RVSOfferZoningTaskNewRow":
					return this.getNewRowValue( _zoningTask );
				case "RVSOfferZoningTaskRow":
					return this.getRowValue( _zoningTask );
				case "RVSOfferCondoDocsDueDate":
				case "RVSOfferCondoDocsReminder":
				case "RVSOfferCondoDocsReminderDateTime":
				case "RVSOfferCondoDocsDone":
					return getTaskProp( _condoDocsTask, prop );
				case "RVSOfferCondoDocsTaskNewRow":
					return this.getNewRowValue( _condoDocsTask );
				case "RVSOfferCondoDocsTaskRow":
					return this.getRowValue( _condoDocsTask );
				case "RVSOfferContingencyDueDate":
				case "RVSOfferContingencyReminder":
				case "RVSOfferContingencyReminderDateTime":
				case "RVSOfferContingencyDone":
					return getTaskProp( _contingencyTask, prop );
				case "RVSOfferContingencyTaskNewRow":
					return this.getNewRowValue( _contingencyTask );
				case "RVSOfferContingencyTaskRow":
					return this.getRowValue( _contingencyTask );
				case "RVSOfferMoveInFormDueDate":
				case "RVSOfferMoveInFormReminder":
				case "RVSOfferMoveInFormReminderDateTime":
				case "RVSOfferMoveInFormDone":
					return getTaskProp( _moveInFormTask, prop );
				case "RVSOfferMoveInFormTaskNewRow":
					return this.getNewRowValue( _moveInFormTask );
				case "RVSOfferMoveInFormTaskRow":
					return this.getRowValue( _moveInFormTask );
				case "RVSOfferMapUrl":
					// Comes from the Options singleton, not from the offer row.
					return Options.getInstance().getOption( "mapUrl" ).ToString();
				case "RVNEWITEMFLAG":
					return _newItemFlag;
				default:
					// The raw column is read directly, and a DBNull value becomes "". A name that
					// is not a column makes the DataRow indexer throw.
					return _offerRow[prop].ToString() ;
			}
		}

		//
		// Save the offer and the associated appointments and reminders
		//
		public void save()
		{
			((System.Data.Common.DataAdapter)_upQuery.adapter).Update( _upQuery.ds );
			// The row was pushed to the database first through the adapter. Unlike submit, this
			// path neither creates nor deletes items; it only saves the ones already loaded.
			saveAppt( _inspectionAppt );
			saveAppt( _walkThroughAppt );
			saveAppt( _closingAppt );
			saveTask( _earnestMoneyTask );
			saveTask( _moveInTask );
			saveTask( _moveInProcedureTask );
			saveTask( _attorneyReviewTask );
			saveTask( _propertyDisclosureTask );
			saveTask( _leadPaintTask );
			saveTask( _heatingTask );
			saveTask( _zoningTask );
			saveTask( _condoDocsTask );
			saveTask( _contingencyTask );
			saveTask( _moveInFormTask );
		}

		//
		// Submit the offer and the associated appointments and reminders
		//
		public void submit( Hashtable atts )
		{
			// Collects the messages of failed property assignments so that every bad value is
			// reported together.
			string errors = "";
			//create the appointments
			initializeApps( atts );
			//iterate through the hashmap and set the properties
			ArrayList dateList = new ArrayList( 3 );
			// initializeApps(atts) above must run first, so that the item fields point at the
			// items the posted values are written into.
			dateList.Add( "RVSOfferInspectionDateTime" );
			dateList.Add( "RVSOfferWalkThroughDateTime" );
			dateList.Add( "RVSOfferClosingDateTime" );

			// Start times are applied before anything else. The end-time case in setApptProp
			// builds End from appt.Start's date, and a Hashtable enumerates in no fixed order. For
			// example, a posted end time of "11:30 AM" must land on the new start date, not the
			// old one.
			foreach( string att in dateList )
			{
				if( atts.Contains( att ) )
				{
					// This call is outside any try, so an exception here propagates directly
					// rather than being collected in errors.
					setProperty( att, atts[att].ToString() );
					// Removing the key stops the enumeration below from setting the start time a
					// second time. The removal happens on atts, while the loop runs over dateList,
					// so the loop is unaffected.
					atts.Remove( att );
				}
			}

			IDictionaryEnumerator ide = atts.GetEnumerator();
			while( ide.MoveNext() )
			{
				try
				{
					// Each remaining attribute is routed through setProperty. A failure is
					// recorded and the loop continues with the next attribute.
					setProperty( ide.Key.ToString(), ide.Value.ToString() );
				}
				catch( Exception e )
				{
					errors += e.Message + "\n";
				}
			}
			// The throw happens before the initialized flag is set and before Update runs, so the
			// row changes are not written to the database. New Outlook items created by
			// initializeApps were already saved when they were created.
			if( errors.Length != 0 )
			{
				throw new BaseException( errors );
			}
			// The flag is set in the row before the Update below writes the row.
			setProperty( "RVSOfferInitialized", "true" );
			//save the offer object.
			((System.Data.Common.DataAdapter)_upQuery.adapter).Update( _upQuery.ds );
			// Items are saved in the same order as in save.
			saveAppt( _inspectionAppt );
			saveAppt( _walkThroughAppt );
			saveAppt( _closingAppt );
			saveTask( _earnestMoneyTask );
			saveTask( _moveInTask );
			saveTask( _moveInProcedureTask );
			saveTask( _attorneyReviewTask );
			saveTask( _propertyDisclosureTask );
			saveTask( _leadPaintTask );
			saveTask( _heatingTask );
			saveTask( _zoningTask );
			saveTask( _condoDocsTask );
			saveTask( _contingencyTask );
			saveTask( _moveInFormTask );
		}

		//
		// Sets a property on the underlying SellerOffer object.
		//
		public void setProperty( string prop, string val )
		{
			// One formatter factory serves the money, date and percent cases below.
			FieldFormatterFactory ffFactory =  FieldFormatterFactory.getInstance();
			switch( prop )
			{
				// These names are computed by getProperty or are identifiers, so posted values for
				// them are ignored.
				case "RVCONTACTENTRYID":
				case "RVSOfferId":
				case "RVSOfferInspectionRow":
				case "RVSOfferInspectionNewRow":
				case "RVSOfferInspectionEndTimeList":
				case "RVSOfferClosingRow":
				case "RVSOfferClosingNewRow":
				case "RVSOfferClosingEndTimeList":
				case "RVSOfferWalkThroughRow":
				case "RVSOfferWalkThroughNewRow":
				case "RVSOfferWalkThroughEndTimeList":
				case "RVSOfferEarnestMoneyTaskRow":
				case "RVSOfferEarnestMoneyTaskNewRow":
				case "RVSOfferMoveInTaskRow":
				case "RVSOfferMoveInTaskNewRow":
				case "RVSOfferMoveInProcedureTaskRow":
				case "RVSOfferMoveInProcedureTaskNewRow":
				case "RVSOfferAttorneyReviewTaskRow":
				case "RVSOfferAttorneyReviewTaskNewRow":
				case "RVSOfferPropertyDisclosureTaskRow":
				case "RVSOfferPropertyDisclosureTaskNewRow":
				case "RVSOfferLeadPaintTaskRow":
				case "RVSOfferLeadPaintTaskNewRow":
				case "RVSOfferHeatingTaskRow":
				case "RVSOfferHeatingTaskNewRow":
				case "RVSOfferZoningTaskRow":
				case "RVSOfferZoningTaskNewRow":
				case "RVSOfferCondoDocsTaskRow":
				case "RVSOfferCondoDocsTaskNewRow":
				case "RVSOfferContingencyTaskRow":
				case "RVSOfferContingencyTaskNewRow":
				case "RVSOfferMoveInFormTaskRow":
				case "RVSOfferMoveInFormTaskNewRow":
					return; //don't do anything with these props
				//money fields
				case "RVSOfferInitialOffer":
				case "RVSOfferAcceptedPrice":
				case "RVSOfferCommissionAmount":
				case "RVSOfferInitialEarnestMoney":
				case "RVSOfferAdditionalEarnestMoney":
					// Stores whatever unformatString returns for the posted money text.
					_offerRow[prop] = ffFactory.getFormatter( FieldFormatterFactory.Format.MoneyField ).unformatString( val );
					break;
				//date fields
				case "RVSOfferDate":
				case "RVSOfferAcceptedDate":
					object date = ffFactory.getFormatter( FieldFormatterFactory.Format.DateField ).unformatString( val );
					// When the formatter yields null, the column keeps its previous value rather
					// than being cleared.
					if( date == null )
					{
						break;
					}
					_offerRow[prop] = date;
					break;
				//percent fields
				case "RVSOfferCommissionPercentage":
					_offerRow[prop] = ffFactory.getFormatter( FieldFormatterFactory.Format.PercentField ).unformatString( val );
					break;
				//inspection event props
				case "RVSOfferInspectionDateTime":
				case "RVSOfferInspectionReminder":
				case "RVSOfferInspectionEndTime":
				case "RVSOfferInspectionReminderTime":
					// Appointment fields are forwarded to setApptProp, which does nothing when the
					// appointment is null.
					setApptProp( _inspectionAppt, prop, val );
					break;
				//closing event props
				case "RVSOfferClosingDateTime":
				case "RVSOfferClosingReminder":
				case "RVSOfferClosingEndTime":
				case "RVSOfferClosingReminderTime":
					setApptProp( _closingAppt, prop, val );
					break;
				//walk through event props
				case "RVSOfferWalkThroughDateTime":
				case "RVSOfferWalkThroughReminder":
				case "RVSOfferWalkThroughEndTime":
				case "RVSOfferWalkThroughReminderTime":
					setApptProp( _walkThroughAppt, prop, val );
					break;
				//earnest money task props
				case "RVSOfferEarnestMoneyDueDate":
				case "RVSOfferEarnestMoneyReminder":
				case "RVSOfferEarnestMoneyReminderDateTime":
				case "RVSOfferEarnestMoneyDone":
					// Task fields are forwarded to setTaskProp, which does nothing when the task
					// is null.
					setTaskProp( _earnestMoneyTask, prop, val );
					break;
				//move in task props
				case "RVSOfferMoveInDueDate":
				case "RVSOfferMoveInReminder":
				case "RVSOfferMoveInReminderDateTime":
				case "RVSOfferMoveInDone":
					setTaskProp( _moveInTask, prop, val );
					break;
				//move in procedure task props
				case "RVSOfferMoveInProcedureDueDate":
				case "RVSOfferMoveInProcedureReminder":
				case "RVSOfferMoveInProcedureReminderDateTime":
				case "RVSOfferMoveInProcedureDone":
					setTaskProp( _moveInProcedureTask, prop, val );
					break;
				//attorney review task props
				case "RVSOfferAttorneyReviewDueDate":
				case "RVSOfferAttorneyReviewReminder":
				case "RVSOfferAttorneyReviewReminderDateTime":
				case "RVSOfferAttorneyReviewDone":
					setTaskProp( _attorneyReviewTask, prop, val );
					break;
				//property disclosure task props
				case "RVSOfferPropertyDisclosureDueDate":
				case "RVSOfferPropertyDisclosureReminder":
				case "RVSOfferPropertyDisclosureReminderDateTime":
				case "RVSOfferPropertyDisclosureDone":
					setTaskProp( _propertyDisclosureTask, prop, val );
					break;
				//lead paint task props
				case "RVSOfferLeadPaintDueDate":
				case "RVSOfferLeadPaintReminder":
				case "RVSOfferLeadPaintReminderDateTime":
				case "RVSOfferLeadPaintDone":
					setTaskProp( _leadPaintTask, prop, val );
					break;
				//heating task props
				case "RVSOfferHeatingDueDate":
				case "RVSOfferHeatingReminder":
				case "RVSOfferHeatingReminderDateTime":
				case "RVSOfferHeatingDone":
					setTaskProp( _heatingTask, prop, val );
					break;
				//zoning task props
				case "RVSOfferZoningDueDate":
				case "RVSOfferZoningReminder":
				case "RVSOfferZoningReminderDateTime":
				case "RVSOfferZoningDone":
					setTaskProp( _zoningTask, prop, val );
					break;
				//condo docs task props
				case "RVSOfferCondoDocsDueDate":
				case "RVSOfferCondoDocsReminder":
				case "RVSOfferCondoDocsReminderDateTime":
				case "RVSOfferCondoDocsDone":
					setTaskProp( _condoDocsTask, prop, val );
					break;
				//contingencies task props
				case "RVSOfferContingencyDueDate":
				case "RVSOfferContingencyReminder":
				case "RVSOfferContingencyReminderDateTime":
				case "RVSOfferContingencyDone":
					setTaskProp( _contingencyTask, prop, val );
					break;
				//move in form task props
				case "RVSOfferMoveInFormDueDate":
				case "RVSOfferMoveInFormReminder":
				case "RVSOfferMoveInFormReminderDateTime":
				case "RVSOfferMoveInFormDone":
					setTaskProp( _moveInFormTask, prop, val );
					break;
				//address gets special treatment
				case "RVSOfferAddress":
					// The address is stored, and then the subjects of every loaded item are
					// rewritten around it. Only the appointments also get the address as their
					// location. Null items are skipped inside the helpers.
					_offerRow[prop] = val;
					setApptProp( _inspectionAppt, "RVEventSubject", "Inspection at " + val );
					setApptProp( _inspectionAppt, "RVEventLocation", val );
					setApptProp( _closingAppt, "RVEventSubject", "Closing for " + val );
					setApptProp( _closingAppt, "RVEventLocation", val );
					setApptProp( _walkThroughAppt, "RVEventSubject", "Final Walk Through for " + val );
					setApptProp( _walkThroughAppt, "RVEventLocation", val );
					setTaskProp( _earnestMoneyTask, "RVEventSubject", "Earnest Money Due for " + val );
					setTaskProp( _moveInTask, "RVEventSubject", "Move Out of " + val );
					setTaskProp( _moveInProcedureTask, "RVEventSubject", "Move In Procedure for " + val );
					setTaskProp( _attorneyReviewTask, "RVEventSubject", "Attorney Review for " + val );
					setTaskProp( _propertyDisclosureTask, "RVEventSubject", "Property Disclosure for " + val );
					setTaskProp( _leadPaintTask, "RVEventSubject", "Lead Paint Disclosure for " + val );
					setTaskProp( _heatingTask, "RVEventSubject", "Heating Disclosure for " + val );
					setTaskProp( _zoningTask, "RVEventSubject", "Zoning Disclosure for " + val );
					setTaskProp( _condoDocsTask, "RVEventSubject", "Condo Docs for " + val );
					setTaskProp( _contingencyTask, "RVEventSubject", "Contingencies Docs for " + val );
					setTaskProp( _moveInFormTask, "RVEventSubject", "Move In Form for " + val );
					break;
				//any other property
				default:
					// The raw string is stored, and DataRow converts it to the column's type. A
					// value the column cannot take, or a name that is not a column, throws; submit
					// collects that error.
					_offerRow[prop] = val;
					break;
			}
		}

		//
		// Load the offer row from the database
		//
		private void setOfferRow()
		{
			ExternalData data = ExternalData.getInstance();
			// The row is selected by both the contact id and the numeric offer id. Convert.ToInt32
			// throws FormatException for an id that is not numeric.
			_upQuery = data.updateQuery( "select * from SellerOffers where"
				+ " contactId='" + sqlEscape( _contactId )
				+ "' and RVSOfferId=" + Convert.ToInt32( _offerId ) );
			// Assumes a matching row exists. With no match, Rows[0] throws.
			_offerRow = _upQuery.ds.Tables[0].Rows[0];
		}

		//
		// Doubles single quotes so a value can be placed in a quoted SQL literal
		//
		private static string sqlEscape( string value )
		{
			// A null value is returned as null. Otherwise each quote is doubled, so "a'b" becomes
			// "a''b".
			if( value == null )
			{
				return null;
			}
			return value.Replace( "'", "''" );
		}

		//
		// Initializes the outlook appointment items from the hashmap
		// of posted offers data.
		//
		private void initializeApps( Hashtable atts )
		{
			// The address is read before the posted values are applied, so new items get subjects
			// built from the stored address. If the address was posted, setProperty later in
			// submit renames the items.
			string address = getProperty( "RVSOfferAddress" );
			// The presence of the inspection start time is taken as the sign that the whole set of
			// event fields was posted. Without it, the items are simply reloaded from the
			// database.
			if( atts.Contains( "RVSOfferInspectionDateTime" ) )
			{
				_inspectionAppt = initializeApp( "RVSOfferInspectionId",
					atts, "RVSOfferInspectionDateTime",
					"Inspection at " + address, "Inspection" );
				_walkThroughAppt = initializeApp( "RVSOfferWalkThroughId",
					atts, "RVSOfferWalkThroughDateTime",
					"Final Walk Through for " + address, "Final Walk Through" );
				_closingAppt = initializeApp( "RVSOfferClosingId",
					atts, "RVSOfferClosingDateTime",
					"Closing for " + address, "Closing" );
				_earnestMoneyTask = initializeTask( "RVSOfferEarnestMoneyId",
					atts, "RVSOfferEarnestMoneyDueDate",
					"Total Earnest Money Due for " + address, "Earnest Money" );
				_moveInTask = initializeTask( "RVSOfferMoveInId",
					atts, "RVSOfferMoveInDueDate",
					"Move Out Date for " + address, "Move Out Date" );
				_moveInProcedureTask = initializeTask( "RVSOfferMoveInProcedureId",
					atts, "RVSOfferMoveInProcedureDueDate",
					"Move In Procedure for " + address, "Move In Procedure" );
				_attorneyReviewTask = initializeTask( "RVSOfferAttorneyReviewId",
					atts, "RVSOfferAttorneyReviewDueDate",
					"Attorney Review for " + address, "Attorney Review" );
				_propertyDisclosureTask = initializeTask( "RVSOfferPropertyDisclosureId",
					atts, "RVSOfferPropertyDisclosureDueDate",
					"Property Disclosure for " + address, "Property Disclosure" );
				_leadPaintTask = initializeTask( "RVSOfferLeadPaintId",
					atts, "RVSOfferLeadPaintDueDate",
					"Lead Paint Disclosure for " + address, "Lead Paint Disclosure" );
				_heatingTask = initializeTask( "RVSOfferHeatingId",
					atts, "RVSOfferHeatingDueDate",
					"Heating Disclosure for " + address, "Heating Disclosure" );
				_zoningTask = initializeTask( "RVSOfferZoningId",
					atts, "RVSOfferZoningDueDate",
					"Zoning Disclosure for " + address, "Zoning Disclosure" );
				_condoDocsTask = initializeTask( "RVSOfferCondoDocsId",
					atts, "RVSOfferCondoDocsDueDate",
					"Condo Docs for " + address, "Condo Docs" );
				_contingencyTask = initializeTask( "RVSOfferContingencyId",
					atts, "RVSOfferContingencyDueDate",
					"Contingencies Docs for " + address, "Contingencies Docs" );
				_moveInFormTask = initializeTask( "RVSOfferMoveInFormId",
					atts, "RVSOfferMoveInFormDueDate",
					"Move In Form for " + address, "Move In Forms" );
			}
			else
			{
				// Falls back to the database lookups, which ignore atts.
				initializeApps();
			}
		}

		//
		// Initializes the outlook appointment items from the database.
		//
		private void initializeApps()
		{
			// Each lookup reads one EntryID column. A failed lookup blanks that column, and the
			// blank is persisted on the next adapter Update.
			_inspectionAppt = getAppointment( "RVSOfferInspectionId" );
			_walkThroughAppt = getAppointment( "RVSOfferWalkThroughId" );
			_closingAppt = getAppointment( "RVSOfferClosingId" );
			_earnestMoneyTask = getTask( "RVSOfferEarnestMoneyId" );
			_moveInTask = getTask( "RVSOfferMoveInId" );
			_moveInProcedureTask = getTask( "RVSOfferMoveInProcedureId" );
			_attorneyReviewTask = getTask( "RVSOfferAttorneyReviewId" );
			_propertyDisclosureTask = getTask( "RVSOfferPropertyDisclosureId" );
			_leadPaintTask = getTask( "RVSOfferLeadPaintId" );
			_heatingTask = getTask( "RVSOfferHeatingId" );
			_zoningTask = getTask( "RVSOfferZoningId" );
			_condoDocsTask = getTask( "RVSOfferCondoDocsId" );
			_contingencyTask = getTask( "RVSOfferContingencyId" );
			_moveInFormTask = getTask( "RVSOfferMoveInFormId" );
		}

		//
		// Initialize the outlook appointment items
		//
		private Outlook.AppointmentItem initializeApp( string apptCol,
			Hashtable atts, string attName, string subject, string eventType )
		{
			//get the hashmap value
			Outlook.AppointmentItem appt = null;
			//get the db column value
			string dbAppt = _offerRow[apptCol] as string;
			//only initialize if this event att has been posted.
			if( atts.Contains( attName ) )
			{
				// The as cast turns a value that is not a string into null, and null is treated
				// the same as an empty value.
				string att = atts[attName] as string;
				//the att has been posted and is empty
				if( att == null || att.Length == 0 )
				{
					// The posted value is empty, so the column is blanked and Services is asked to
					// delete the stored EntryID, even when that column was already empty.
					_offerRow[apptCol] = "";
					_serv.deleteApp( dbAppt );
					appt = null;
				}
				else //the att has been posted and is not empty
				{
					if( dbAppt != null && dbAppt.Length > 0 )
					{
						// An existing EntryID is looked up. If the lookup returns null, a new
						// appointment is created below.
						appt = _serv.getAppointment( dbAppt, _serv.getCalendarFolderStoreId() );
					}
					if( appt == null ) //no outlook event exists
					{
						//create a new outlook appt item
						Outlook.MAPIFolder folder = Services.getInstance().getCalendarFolder();
						appt = (Outlook.AppointmentItem)folder.Items.Add( "IPM.Appointment" );
						appt.ReminderSet = false;
						// Sets Start to today's date at midnight, because the short-date round
						// trip drops the time. For example, a creation at 14:37 gets 00:00. The
						// posted start time is applied later by setProperty.
						appt.Start = Convert.ToDateTime( DateTime.Now.ToShortDateString() );
						appt.Subject = subject;
						appt.Location = getProperty( "RVSOfferAddress" );
						Outlook.UserProperties props = appt.UserProperties; 
						// User properties tag the item with the seller id, an empty buyer id, the
						// event type, the offer id and the group "Seller Offers". The true
						// argument also adds each field to the folder.
						Outlook.UserProperty prop = props.Add("RVEventSellerId",	Outlook.OlUserPropertyType.olText,true,System.Reflection.Missing.Value); 
						prop.Value = this._contactId; 
						prop = props.Add("RVEventBuyerId",Outlook.OlUserPropertyType.olText,true,System.Reflection.Missing.Value); 
						prop.Value = ""; 
						prop = props.Add("RVEventType",Outlook.OlUserPropertyType.olText,true,System.Reflection.Missing.Value); 
						prop.Value = eventType; 
						prop = props.Add("RVEventItemId",Outlook.OlUserPropertyType.olText,true,System.Reflection.Missing.Value); 
						prop.Value = this._offerId;
						prop = props.Add("RVEventGroup",Outlook.OlUserPropertyType.olText,true,System.Reflection.Missing.Value); 
						prop.Value = "Seller Offers";

						// The item is saved before EntryID is read, because Outlook assigns
						// EntryID to a new item on its first save. The id is written into the row
						// and persisted on the next Update.
						appt.Save();
						_offerRow[apptCol] = appt.EntryID;
					}
				}
			}
			// Returns null when the attribute was not posted or was posted empty. In the
			// not-posted case the column is left untouched and no item is loaded for this call.
			return appt;
		}

		//
		// Initialize the outlook task items
		//
		private Outlook.TaskItem initializeTask( string taskCol,
			Hashtable atts, string attName, string subject, string eventType )
		{
			//get the hashmap value
			Outlook.TaskItem task = null;
			//get the db column value
			string dbTask = _offerRow[taskCol] as string;
			//only initialize if this event att has been posted.
			if( atts.Contains( attName ) )
			{
				string att = atts[attName] as string;
				//the att has been posted and is empty
				if( att == null || att.Length == 0 )
				{
					// Mirrors the appointment case: the column is blanked and the stored EntryID
					// is handed to Services for deletion.
					_offerRow[taskCol] = "";
					_serv.deleteTask( dbTask );
					task = null;
				}
				else //the att has been updated
				{
					// Unlike initializeApp, an existing EntryID goes straight to getTask in the
					// else branch, and its result is used as returned, with no creation fallback.
					if( dbTask == null || dbTask.Length == 0 ) //no outlook event exists
					{
						//create a new outlook task item
						Outlook.MAPIFolder folder = Services.getInstance().getTaskFolder();
						task = (Outlook.TaskItem)folder.Items.Add( "IPM.Task" );
						task.ReminderSet = false;
						// The due date starts at the current time. The posted due date is applied
						// afterwards through setProperty.
						task.DueDate = System.DateTime.Now;
						task.Subject = subject;
						Outlook.UserProperties props = task.UserProperties; 
						Outlook.UserProperty prop = props.Add("RVEventSellerId",	Outlook.OlUserPropertyType.olText,true,System.Reflection.Missing.Value); 
						prop.Value = this._contactId; 
						prop = props.Add("RVEventBuyerId",Outlook.OlUserPropertyType.olText,true,System.Reflection.Missing.Value); 
						prop.Value = ""; 
						prop = props.Add("RVEventType",Outlook.OlUserPropertyType.olText,true,System.Reflection.Missing.Value); 
						prop.Value = eventType; 
						prop = props.Add("RVEventItemId",Outlook.OlUserPropertyType.olText,true,System.Reflection.Missing.Value); 
						prop.Value = this._offerId;
						prop = props.Add("RVEventGroup",Outlook.OlUserPropertyType.olText,true,System.Reflection.Missing.Value); 
						prop.Value = "Seller Offers";

						task.Save();
						// The EntryID becomes available after Save and is stored in the row for
						// the next Update to persist.
						_offerRow[taskCol] = task.EntryID;
					}
					else //outlook task exists
					{
						task = _serv.getTask( dbTask, _serv.getTaskFolderStoreId() );
					}
				}
			}
			return task;
		}

		//
		// Get an existing outlook appointment from the db row.
		//
		private Outlook.AppointmentItem getAppointment( string colId )
		{
			Outlook.AppointmentItem appt = null;
			//get the db column value
			string dbAppt = _offerRow[colId] as string;
			// An empty or missing column means there is no appointment, so null is returned
			// without calling Services.
			if( dbAppt != null && dbAppt.Length > 0 )
			{
				try
				{
					appt = _serv.getAppointment( dbAppt, _serv.getCalendarFolderStoreId() );
				}
				catch
				{
					// Any failure blanks the column in memory. After the next Update, later loads
					// skip this lookup.
					_offerRow[colId] = "";
				}
			}
			return appt;
		}

		//
		// Gets an existing task from the db row.
		//
		private Outlook.TaskItem getTask( string colId )
		{
			Outlook.TaskItem task = null;
			//get the db column value
			string dbTask = _offerRow[colId] as string;
			if( dbTask != null && dbTask.Length > 0 )
			{
				try
				{
					task = _serv.getTask( dbTask, _serv.getTaskFolderStoreId() );
				}
				catch
				{
					// Same recovery as for appointments: a failed task lookup clears the stored
					// EntryID.
					_offerRow[colId] = "";
				}
			}
			return task;
		}

		//
		// Handle saving a task object
		//
		private void saveTask( Outlook.TaskItem task )
		{
			// Null means there is no task, so nothing is saved.
			if( task != null )
			{
				task.Save();
			}
		}

		//
		// Handles saving an appt object
		//
		private void saveAppt( Outlook.AppointmentItem appt )
		{
			// Null means there is no appointment, so nothing is saved.
			if( appt != null )
			{
				appt.Save();
			}
		}

		//
		// handles deleting a task object
		//
		private void deleteTask( Outlook.TaskItem task )
		{
			if( task != null )
			{
				// Delete removes the item from Outlook. Its id column in the row is not touched
				// here.
				task.Delete();
			}
		}
	
		//
		// handles deleting an appt object
		//
		private void deleteAppt( Outlook.AppointmentItem appt )
		{
			if( appt != null )
			{
				// Delete removes the appointment from Outlook. Its id column in the row is not
				// touched here.
				appt.Delete();
			}
		}

		//
		// Get a property on the underlying appointment item
		//
		private string getApptProp( Outlook.AppointmentItem appt, string prop )
		{
			// An unknown name or a null appointment yields "".
			string ret = "";
			if( appt != null )
			{
				switch( prop )
				{
					case "RVSOfferInspectionDateTime":
					case "RVSOfferWalkThroughDateTime":
					case "RVSOfferClosingDateTime":
						// Returns the start as the short date, a space, and the short time, in the
						// current culture's formats.
						ret = appt.Start.ToShortDateString()
							+ " " + appt.Start.ToShortTimeString();
						break;
					case "RVSOfferInspectionEndTime":
					case "RVSOfferWalkThroughEndTime":
					case "RVSOfferClosingEndTime":
						// Returns only the time of the end. setApptProp reattaches the start's
						// date when this value comes back.
						ret = appt.End.ToShortTimeString();
						break;
					case "RVSOfferInspectionReminder":
					case "RVSOfferWalkThroughReminder":
					case "RVSOfferClosingReminder":
						if( appt.ReminderSet )
						{
							// A set reminder is reported as "checked" and an unset one as "".
							ret = "checked";
						}
						else
						{
							ret = "";
						}
						break;
					case "RVSOfferInspectionReminderTime":
					case "RVSOfferWalkThroughReminderTime":
					case "RVSOfferClosingReminderTime":
						// Returns the minutes as a number string, such as "15".
						ret = appt.ReminderMinutesBeforeStart.ToString();
						break;
				}
			}
			return ret;
		}

		//
		// Set a property on the underlying appointment item
		//
		private string setApptProp( Outlook.AppointmentItem appt, string prop, string val )
		{
			if( appt != null )
			{
				bool reminder;
				System.DateTime appEnd;
				switch( prop )
				{
					case "RVSOfferInspectionDateTime":
					case "RVSOfferWalkThroughDateTime":
					case "RVSOfferClosingDateTime":
						// The reminder flag and the old end are captured before Start is assigned,
						// so that both can be put back afterwards.
						reminder = appt.ReminderSet;
						appEnd = appt.End;
						appt.Start = Convert.ToDateTime( val );
						// The old end is restored only if it is not before the new start. For
						// example, an end of 11:00 with a new start of 10:00 is put back to 11:00.
						// With a new start of 12:00 it is not restored.
						if( appt.Start <= appEnd )
						{
							appt.End = appEnd;
						}
						appt.ReminderSet = reminder;
						break;
					case "RVSOfferInspectionEndTime":
					case "RVSOfferWalkThroughEndTime":
					case "RVSOfferClosingEndTime":
						if( val != null && val.Length > 0 )
						{
							reminder = appt.ReminderSet;
							// End takes the start's date plus the posted time. For example, the
							// start date followed by "11:30 AM" gives 11:30 on that date.
							appt.End = Convert.ToDateTime( appt.Start.ToShortDateString() + " " + val );
							appt.ReminderSet = reminder;
						}
						else
						{
							// An empty end time makes the appointment zero-length, ending at its
							// start.
							appt.End = appt.Start;
						}
						break;
					case "RVSOfferInspectionReminder":
					case "RVSOfferWalkThroughReminder":
					case "RVSOfferClosingReminder":
						// Convert.ToBoolean accepts only "true" or "false", ignoring case. Any
						// other text, including "checked", throws FormatException, which submit
						// collects.
						appt.ReminderSet = Convert.ToBoolean( val );
						break;
					case "RVSOfferInspectionReminderTime":
					case "RVSOfferWalkThroughReminderTime":
					case "RVSOfferClosingReminderTime":
						reminder = appt.ReminderSet;
						// Convert.ToInt16 parses the minutes, and the reminder flag is put back
						// afterwards.
						appt.ReminderMinutesBeforeStart = Convert.ToInt16( val );
						appt.ReminderSet = reminder;
						break;
					case "RVEventSubject":
						appt.Subject = val;
						break;
					case "RVEventLocation":
						appt.Location = val;
						break;
				}
			}
			// Returns val unchanged. The callers in this class ignore the result.
			return val;
		}

		//
		// Get a property on the underlying task item
		//
		private string getTaskProp( Outlook.TaskItem task, string prop )
		{
			string ret = "";
			if( task != null )
			{
				switch( prop )
				{
					case "RVSOfferEarnestMoneyDueDate":
					case "RVSOfferMoveInDueDate":
					case "RVSOfferMoveInProcedureDueDate":
					case "RVSOfferAttorneyReviewDueDate":
					case "RVSOfferPropertyDisclosureDueDate":
					case "RVSOfferLeadPaintDueDate":
					case "RVSOfferHeatingDueDate":
					case "RVSOfferZoningDueDate":
					case "RVSOfferCondoDocsDueDate":
					case "RVSOfferContingencyDueDate":
					case "RVSOfferMoveInFormDueDate":
						// Returns the due date as a short date, with no time.
						ret = task.DueDate.ToShortDateString();
						break;
					case "RVSOfferEarnestMoneyReminderDateTime":
					case "RVSOfferMoveInReminderDateTime":
					case "RVSOfferMoveInProcedureReminderDateTime":
					case "RVSOfferAttorneyReviewReminderDateTime":
					case "RVSOfferPropertyDisclosureReminderDateTime":
					case "RVSOfferLeadPaintReminderDateTime":
					case "RVSOfferHeatingReminderDateTime":
					case "RVSOfferZoningReminderDateTime":
					case "RVSOfferCondoDocsReminderDateTime":
					case "RVSOfferContingencyReminderDateTime":
					case "RVSOfferMoveInFormReminderDateTime":
						// Returns the reminder's date and time only when a reminder is set;
						// otherwise the result stays "".
						if( task.ReminderSet )
						{
							ret = task.ReminderTime.ToShortDateString()
								+ " " + task.ReminderTime.ToShortTimeString();
						}
						break;
					case "RVSOfferEarnestMoneyReminder":
					case "RVSOfferMoveInReminder":
					case "RVSOfferMoveInProcedureReminder":
					case "RVSOfferAttorneyReviewReminder":
					case "RVSOfferPropertyDisclosureReminder":
					case "RVSOfferLeadPaintReminder":
					case "RVSOfferHeatingReminder":
					case "RVSOfferZoningReminder":
					case "RVSOfferCondoDocsReminder":
					case "RVSOfferContingencyReminder":
					case "RVSOfferMoveInFormReminder":
						if( task.ReminderSet )
						{
							ret = "checked";
						}
						else
						{
							ret = "";
						}
						break;
						
					case "RVSOfferEarnestMoneyDone":
					case "RVSOfferMoveInDone":
					case "RVSOfferMoveInProcedureDone":
					case "RVSOfferAttorneyReviewDone":
					case "RVSOfferPropertyDisclosureDone":
					case "RVSOfferLeadPaintDone":
					case "RVSOfferHeatingDone":
					case "RVSOfferZoningDone":
					case "RVSOfferCondoDocsDone":
					case "RVSOfferContingencyDone":
					case "RVSOfferMoveInFormDone":
						// The Done fields report task completion as "checked" or "".
						if( task.Complete )
						{
							ret = "checked";
						}
						else
						{
							ret = "";
						}
						break;
				}
			}
			return ret;
		}

		//
		// Set a property on the underlying task item
		//
		private string setTaskProp( Outlook.TaskItem task, string prop, string val )
		{
			if( task != null )
			{
				bool reminder;
				System.DateTime reminderTime;
				switch( prop )
				{
					case "RVSOfferEarnestMoneyDueDate":
					case "RVSOfferMoveInDueDate":
					case "RVSOfferMoveInProcedureDueDate":
					case "RVSOfferAttorneyReviewDueDate":
					case "RVSOfferPropertyDisclosureDueDate":
					case "RVSOfferLeadPaintDueDate":
					case "RVSOfferHeatingDueDate":
					case "RVSOfferZoningDueDate":
					case "RVSOfferCondoDocsDueDate":
					case "RVSOfferContingencyDueDate":
					case "RVSOfferMoveInFormDueDate":
						// The reminder time and flag are captured before the due date changes and
						// reassigned afterwards, so that they survive the change.
						reminder = task.ReminderSet;
						reminderTime = task.ReminderTime;
						task.DueDate = Convert.ToDateTime( val );
						task.ReminderTime = reminderTime;
						task.ReminderSet = reminder;
						break;
					case "RVSOfferEarnestMoneyReminderDateTime":
					case "RVSOfferMoveInReminderDateTime":
					case "RVSOfferMoveInProcedureReminderDateTime":
					case "RVSOfferAttorneyReviewReminderDateTime":
					case "RVSOfferPropertyDisclosureReminderDateTime":
					case "RVSOfferLeadPaintReminderDateTime":
					case "RVSOfferHeatingReminderDateTime":
					case "RVSOfferZoningReminderDateTime":
					case "RVSOfferCondoDocsReminderDateTime":
					case "RVSOfferContingencyReminderDateTime":
					case "RVSOfferMoveInFormReminderDateTime":
						// A non-empty value turns the reminder on and sets its time. An empty
						// value turns it off and leaves the time unchanged.
						if( val.Length > 0 )
						{
							task.ReminderSet = true;
							task.ReminderTime = Convert.ToDateTime( val );
						}
						else
						{
							task.ReminderSet = false;
						}
						break;
					case "RVSOfferEarnestMoneyReminder":
					case "RVSOfferMoveInReminder":
					case "RVSOfferMoveInProcedureReminder":
					case "RVSOfferAttorneyReviewReminder":
					case "RVSOfferPropertyDisclosureReminder":
					case "RVSOfferLeadPaintReminder":
					case "RVSOfferHeatingReminder":
					case "RVSOfferZoningReminder":
					case "RVSOfferCondoDocsReminder":
					case "RVSOfferContingencyReminder":
					case "RVSOfferMoveInFormReminder":
						// Same parsing rule as for appointments: the value must be "true" or
						// "false".
						task.ReminderSet = Convert.ToBoolean( val );
						break;
					case "RVSOfferEarnestMoneyDone":
					case "RVSOfferMoveInDone":
					case "RVSOfferMoveInProcedureDone":
					case "RVSOfferAttorneyReviewDone":
					case "RVSOfferPropertyDisclosureDone":
					case "RVSOfferLeadPaintDone":
					case "RVSOfferHeatingDone":
					case "RVSOfferZoningDone":
					case "RVSOfferCondoDocsDone":
					case "RVSOfferContingencyDone":
					case "RVSOfferMoveInFormDone":
						// Marks the task complete or incomplete from a "true" or "false" string.
						task.Complete = Convert.ToBoolean( val );
						break;
					// Tasks take a subject only. There is no location case, so an RVEventLocation
					// value for a task is ignored.
					case "RVEventSubject":
						task.Subject = val;
						break;
				}
			}
			return val;
		}

		//
		// This function gets a value for the css to set to determine
		// if the current offer event table should be displayed. Based
		// on if this event was created.
		//
		private string getNewRowValue( object obj )
		{
			string ret;
			// Returns "inline" when the item is missing and "none" when it exists. getRowValue
			// returns the opposite.
			if( obj == null )
			{
				ret = "inline";
			}
			else
			{
				ret = "none";
			}
			return ret;
		}

		//
		// This function gets a value for the css to set to determine
		// if the current offer event table should be displayed. Based
		// on if this event was created.
		//
		private string getRowValue( object obj )
		{
			string ret;
			// Returns "inline" when the item exists and "none" when it does not. For example, an
			// existing inspection gives "inline" here and "none" from getNewRowValue.
			if( obj != null )
			{
				ret = "inline";
			}
			else
			{
				ret = "none";
			}
			return ret;
		}
	}
}
