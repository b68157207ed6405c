/*
 * Keeps one lease offer in step across a LeaseOffers database row and up to ten Outlook items: one
 * closing appointment and nine tasks, whose EntryIDs live in the row's id columns. The constructor
 * inserts the row when asked for a new offer, loads it, then reopens every linked item whose id
 * resolves. getProperty and setProperty map field names to formatted columns, list lookups or item
 * properties through name tables that are built on first use. submit creates or deletes items from
 * the posted fields, applies every field, and writes the row and saves the items only if no field
 * failed; save performs just that writing step.
 */
using System;
using System.Data;
using System.Collections;
using System.Reflection;
using System.Windows.Forms;

using Outlook = Microsoft.Office.Interop.Outlook;

using Exceptions = SelroLia.Exceptions;
using FormatFactory = SelroLia.FieldFormatters.FieldFormatterFactory;
using Lists = SelroLia.Lists;
using ListConstants = SelroLia.Lists.ListConstants;

namespace SelroLia.Offers
{
	/// <summary>
	/// One instance is bound to a single offer row, keyed by contact id, offer id and type, and to
	/// the Outlook items that row points at. The item fields are reassigned whenever initializeApps
	/// runs, so an item reference held from before a submit can differ from the one in use after
	/// it.
	/// </summary>
	public class LeaseOffer : IItem
	{
		/// <summary>
		/// Contact that owns the offer; it is part of the row filter and is written into new items
		/// as the buyer or seller id.
		/// </summary>
		private string _contactId;
		/// <summary>
		/// Holds "new" only until the constructor swaps in the next numeric id; queries splice it
		/// in through sqlNumber, so a non-numeric id finds no row.
		/// </summary>
		private string _offerId;
		/// <summary>
		/// "R" selects the buyer id and the Lessee Offers group on new items, and any other value
		/// selects the seller id and Lessor Offers; it is also part of the row key.
		/// </summary>
		private string _type;

		/// <summary>
		/// Query result whose dataset holds the offer row and whose adapter writes edits back; save
		/// and submit both call Update on it.
		/// </summary>
		private ExternalData.UpdateQuery _upQuery;
		/// <summary>
		/// First row of that dataset; every column read and write, including the stored item
		/// EntryIDs, goes through it and stays in memory until the adapter update.
		/// </summary>
		private DataRow _offerRow;

		/// <summary>
		/// Null when no closing appointment is linked or its stored id could not be resolved; every
		/// get, set, save and delete helper skips a null item.
		/// </summary>
		private Outlook.AppointmentItem _closingAppt;
		/// <summary>
		/// Each task field follows the same null rule and is linked through its own RV...Id column
		/// in the offer row.
		/// </summary>
		private Outlook.TaskItem _earnestMoneyTask;
		private Outlook.TaskItem _moveInTask;
		private Outlook.TaskItem _moveInProcedureTask;
		private Outlook.TaskItem _propertyDisclosureTask;
		private Outlook.TaskItem _leadPaintTask;
		private Outlook.TaskItem _heatingTask;
		private Outlook.TaskItem _condoDocsTask;
		private Outlook.TaskItem _contingencyTask;
		private Outlook.TaskItem _moveInFormTask;

		/// <summary>
		/// Services singleton used to resolve EntryIDs to Outlook items, to delete items, and to
		/// supply the folder store ids for lookups.
		/// </summary>
		private Services _serv;

		/// <summary>
		/// Either "new" or "edit", fixed at construction and reported back through the
		/// RVNEWITEMFLAG property.
		/// </summary>
		private string _newItemFlag;

		/// <summary>
		/// These four name tables are built once, on the first use of each accessor by any
		/// instance, and are then shared; they only turn field-name strings into enum values so
		/// that a switch can group related names.
		/// </summary>
		private static Hashtable getPropLookup;
		private static Hashtable setPropLookup;
		private static Hashtable getTaskMap;
		private static Hashtable setTaskMap;

		/// <summary>
		/// Builds the object for an existing offer or, when offerId is "new", first inserts a
		/// placeholder row and then treats it like an existing one. Loading the row and reopening
		/// linked items happen in every case.
		/// </summary>
		public LeaseOffer(string contactId, string offerId, string type)
		{
			_contactId = contactId;
			_offerId = offerId;
			_newItemFlag = "edit";
			_type = type;

			// If it's a new item, create a blank record and get its id
			if(_offerId.Equals("new"))
			{
				int idNumber;

				// The next id is the largest RVLOfferId in the whole LeaseOffers table plus one,
				// regardless of contact or type, so ids are unique across the table rather than
				// per contact.
				ExternalData e = ExternalData.getInstance();
				DataSet ds = e.query("select max(RVLOfferId) as maxId from LeaseOffers");
				DataRow firstRow = ds.Tables[0].Rows[0];

				// Check to see if this is the first offer
				if(firstRow["maxId"] == System.DBNull.Value)
				{
					_offerId = "1";
				}
				else
				{
					// Otherwise, increment the id by one
					idNumber = (int)firstRow["maxId"] + 1;
					_offerId = idNumber.ToString();
				}

				// The placeholder starts with status Initial and an empty address so that
				// setOfferRow, run just below, finds exactly this record. Contact id, offer id and
				// type pass through sqlText, so an apostrophe in any of them is doubled instead of
				// ending the literal.
				e.execute( "insert into LeaseOffers(RVLOfferContactId,RVLOfferId,RVLOfferStatus,RVLOfferAddress,RVLOfferType) VALUES('" + sqlText(_contactId) + "','" + sqlText(_offerId) + "','Initial','','" + sqlText(_type) + "')" );

				// Only this path reports "new"; every offer opened by id stays "edit".
				_newItemFlag = "new";
			}

			// Services is fetched before the items are reopened, because initializeApps resolves
			// every stored id through it.
			_serv = Services.getInstance();
			// setOfferRow must run before initializeApps, since the item lookups read their
			// EntryIDs from _offerRow; a missing row throws here.
			setOfferRow();
			initializeApps();
		}

		/// <summary>
		/// Escapes a value for a single-quoted SQL literal by doubling each apostrophe, so it's
		/// becomes it''s; null becomes an empty string rather than the text null.
		/// </summary>
		private static string sqlText(string val)
		{
			return (val == null) ? "" : val.Replace("'", "''");
		}

		/// <summary>
		/// Renders a value for an unquoted numeric slot: text that int.TryParse accepts is
		/// reprinted, so " 7" gives "7", and anything else, null included, becomes the SQL keyword
		/// NULL, which matches no row in an equality comparison.
		/// </summary>
		private static string sqlNumber(string val)
		{
			int number;
			return int.TryParse(val, out number) ? number.ToString() : "NULL";
		}

		/// <summary>
		/// Removes the linked Outlook items first, using whatever references initializeApps last
		/// loaded, then removes the database row; items that were never linked are null and
		/// skipped.
		/// </summary>
		public void delete()
		{
			deleteAppt(_closingAppt);
			deleteTask(_earnestMoneyTask);
			deleteTask(_moveInTask);
			deleteTask(_moveInProcedureTask);
			deleteTask(_propertyDisclosureTask);
			deleteTask(_leadPaintTask);
			deleteTask(_heatingTask);
			deleteTask(_condoDocsTask);
			deleteTask(_contingencyTask);
			deleteTask(_moveInFormTask);

			ExternalData e = ExternalData.getInstance();
			// The row is matched on id and type only, while setOfferRow also filters on contact
			// id.
			e.execute( "DELETE FROM LeaseOffers WHERE [RVLOfferId] = " + sqlNumber(_offerId) + " AND [RVLOfferType] = '" + sqlText(_type) + "'" );
		}

		/// <summary>
		/// Names that getProperty computes instead of reading them straight from a column; any name
		/// missing here is read from the column of the same name.
		/// </summary>
		private enum getPropEnum {
			RVLOfferListingAgentList,
			RVLOfferSellerAgentList,
			RVLOfferStateList,
			RVLOfferInitialOffer,
			RVLOfferAcceptedPrice,
			RVLOfferCommissionAmount,
			RVLOfferInitialDeposit,
			RVLOfferAdditionalDeposit,
			RVLOfferDate,
			RVLOfferAcceptedDate,
			RVLOfferCommissionPercentage,
			RVLOfferStatusList,
			RVLOfferClosingDateTime,
			RVLOfferClosingReminder,
			RVLOfferClosingEndTime,
			RVLOfferClosingReminderTime,
			RVLOfferClosingRow,
			RVLOfferClosingNewRow,
			RVLOfferClosingReminderTimeList,
			RVLOfferClosingEndTimeList,
			RVLOfferDepositDueDate,
			RVLOfferDepositReminder,
			RVLOfferDepositReminderDateTime,
			RVLOfferDepositDone,
			RVLOfferDepositTaskNewRow,
			RVLOfferDepositTaskRow,
			RVLOfferMoveInDueDate,
			RVLOfferMoveInReminder,
			RVLOfferMoveInReminderDateTime,
			RVLOfferMoveInDone,
			RVLOfferMoveInTaskNewRow,
			RVLOfferMoveInTaskRow,
			RVLOfferMoveInProcedureDueDate,
			RVLOfferMoveInProcedureReminder,
			RVLOfferMoveInProcedureReminderDateTime,
			RVLOfferMoveInProcedureDone,
			RVLOfferMoveInProcedureTaskNewRow,
			RVLOfferMoveInProcedureTaskRow,
			RVLOfferPropertyDisclosureDueDate,
			RVLOfferPropertyDisclosureReminder,
			RVLOfferPropertyDisclosureReminderDateTime,
			RVLOfferPropertyDisclosureDone,
			RVLOfferPropertyDisclosureTaskNewRow,
			RVLOfferPropertyDisclosureTaskRow,
			RVLOfferLeadPaintDueDate,
			RVLOfferLeadPaintReminder,
			RVLOfferLeadPaintReminderDateTime,
			RVLOfferLeadPaintDone,
			RVLOfferLeadPaintTaskNewRow,
			RVLOfferLeadPaintTaskRow,
			RVLOfferHeatingDueDate,
			RVLOfferHeatingReminder,
			RVLOfferHeatingReminderDateTime,
			RVLOfferHeatingDone,
			RVLOfferHeatingTaskNewRow,
			RVLOfferHeatingTaskRow,
			RVLOfferCondoDocsDueDate,
			RVLOfferCondoDocsReminder,
			RVLOfferCondoDocsReminderDateTime,
			RVLOfferCondoDocsDone,
			RVLOfferCondoDocsTaskNewRow,
			RVLOfferCondoDocsTaskRow,
			RVLOfferContingencyDueDate,
			RVLOfferContingencyReminder,
			RVLOfferContingencyReminderDateTime,
			RVLOfferContingencyDone,
			RVLOfferContingencyTaskNewRow,
			RVLOfferContingencyTaskRow,
			RVLOfferMoveInFormDueDate,
			RVLOfferMoveInFormReminder,
			RVLOfferMoveInFormReminderDateTime,
			RVLOfferMoveInFormDone,
			RVLOfferMoveInFormTaskNewRow,
			RVLOfferMoveInFormTaskRow,
			RVLOfferMapUrl,
			RVNEWITEMFLAG
		};

		/// <summary>
		/// Returns the display string for one field name. Computed names go to the cases below, and
		/// any other name is read from _offerRow. For an item that is not linked, its value fields
		/// come back empty, and its Row/NewRow pair reports which of the two blocks should show.
		/// </summary>
		public string getProperty (string prop)
		{
			if(getPropLookup == null)
			{
				// Capacity and load factor are fixed up front so that the table holds all of its
				// entries without growing while they are added.
				Hashtable h = new Hashtable(154, (float)0.5);
				h.Add( "RVLOfferListingAgentList", getPropEnum.RVLOfferListingAgentList );
				h.Add( "RVLOfferSellerAgentList", getPropEnum.RVLOfferSellerAgentList );
				h.Add( "RVLOfferStateList", getPropEnum.RVLOfferStateList );
				h.Add( "RVLOfferInitialOffer", getPropEnum.RVLOfferInitialOffer );
				h.Add( "RVLOfferAcceptedPrice", getPropEnum.RVLOfferAcceptedPrice );
				h.Add( "RVLOfferCommissionAmount", getPropEnum.RVLOfferCommissionAmount );
				h.Add( "RVLOfferInitialDeposit", getPropEnum.RVLOfferInitialDeposit );
				h.Add( "RVLOfferAdditionalDeposit", getPropEnum.RVLOfferAdditionalDeposit );
				h.Add( "RVLOfferDate", getPropEnum.RVLOfferDate );
				h.Add( "RVLOfferAcceptedDate", getPropEnum.RVLOfferAcceptedDate );
				h.Add( "RVLOfferCommissionPercentage", getPropEnum.RVLOfferCommissionPercentage );
				h.Add( "RVLOfferStatusList", getPropEnum.RVLOfferStatusList );
				h.Add( "RVLOfferClosingDateTime", getPropEnum.RVLOfferClosingDateTime );
				h.Add( "RVLOfferClosingReminder", getPropEnum.RVLOfferClosingReminder );
				h.Add( "RVLOfferClosingEndTime", getPropEnum.RVLOfferClosingEndTime );
				h.Add( "RVLOfferClosingReminderTime", getPropEnum.RVLOfferClosingReminderTime );
				h.Add( "RVLOfferClosingRow", getPropEnum.RVLOfferClosingRow );
				h.Add( "RVLOfferClosingNewRow", getPropEnum.RVLOfferClosingNewRow );
				h.Add( "RVLOfferClosingReminderTimeList", getPropEnum.RVLOfferClosingReminderTimeList );
				h.Add( "RVLOfferClosingEndTimeList", getPropEnum.RVLOfferClosingEndTimeList );

				h.Add( "RVLOfferDepositDueDate", getPropEnum.RVLOfferDepositDueDate );
				h.Add( "RVLOfferDepositReminder", getPropEnum.RVLOfferDepositReminder );
				h.Add( "RVLOfferDepositReminderDateTime", getPropEnum.RVLOfferDepositReminderDateTime );
				h.Add( "RVLOfferDepositDone", getPropEnum.RVLOfferDepositDone );
				h.Add( "RVLOfferDepositTaskNewRow", getPropEnum.RVLOfferDepositTaskNewRow );
				h.Add( "RVLOfferDepositTaskRow", getPropEnum.RVLOfferDepositTaskRow );

				h.Add( "RVLOfferMoveInDueDate", getPropEnum.RVLOfferMoveInDueDate );
				h.Add( "RVLOfferMoveInReminder", getPropEnum.RVLOfferMoveInReminder );
				h.Add( "RVLOfferMoveInReminderDateTime", getPropEnum.RVLOfferMoveInReminderDateTime );
				h.Add( "RVLOfferMoveInDone", getPropEnum.RVLOfferMoveInDone );
				h.Add( "RVLOfferMoveInTaskNewRow", getPropEnum.RVLOfferMoveInTaskNewRow );
				h.Add( "RVLOfferMoveInTaskRow", getPropEnum.RVLOfferMoveInTaskRow );

				h.Add( "RVLOfferMoveInProcedureDueDate", getPropEnum.RVLOfferMoveInProcedureDueDate );
				h.Add( "RVLOfferMoveInProcedureReminder", getPropEnum.RVLOfferMoveInProcedureReminder );
				h.Add( "RVLOfferMoveInProcedureReminderDateTime", getPropEnum.RVLOfferMoveInProcedureReminderDateTime );
				h.Add( "RVLOfferMoveInProcedureDone", getPropEnum.RVLOfferMoveInProcedureDone );
				h.Add( "RVLOfferMoveInProcedureTaskNewRow", getPropEnum.RVLOfferMoveInProcedureTaskNewRow );
				h.Add( "RVLOfferMoveInProcedureTaskRow", getPropEnum.RVLOfferMoveInProcedureTaskRow );

				h.Add( "RVLOfferPropertyDisclosureDueDate", getPropEnum.RVLOfferPropertyDisclosureDueDate );
				h.Add( "RVLOfferPropertyDisclosureReminder", getPropEnum.RVLOfferPropertyDisclosureReminder );
				h.Add( "RVLOfferPropertyDisclosureReminderDateTime", getPropEnum.RVLOfferPropertyDisclosureReminderDateTime );
				h.Add( "RVLOfferPropertyDisclosureDone", getPropEnum.RVLOfferPropertyDisclosureDone );
				h.Add( "RVLOfferPropertyDisclosureTaskNewRow", getPropEnum.RVLOfferPropertyDisclosureTaskNewRow );
				h.Add( "RVLOfferPropertyDisclosureTaskRow", getPropEnum.RVLOfferPropertyDisclosureTaskRow );

				h.Add( "RVLOfferLeadPaintDueDate", getPropEnum.RVLOfferLeadPaintDueDate );
				h.Add( "RVLOfferLeadPaintReminder", getPropEnum.RVLOfferLeadPaintReminder );
				h.Add( "RVLOfferLeadPaintReminderDateTime", getPropEnum.RVLOfferLeadPaintReminderDateTime );
				h.Add( "RVLOfferLeadPaintDone", getPropEnum.RVLOfferLeadPaintDone );
				h.Add( "RVLOfferLeadPaintTaskNewRow", getPropEnum.RVLOfferLeadPaintTaskNewRow );
				h.Add( "RVLOfferLeadPaintTaskRow", getPropEnum.RVLOfferLeadPaintTaskRow );

				h.Add( "RVLOfferHeatingDueDate", getPropEnum.RVLOfferHeatingDueDate );
				h.Add( "RVLOfferHeatingReminder", getPropEnum.RVLOfferHeatingReminder );
				h.Add( "RVLOfferHeatingReminderDateTime", getPropEnum.RVLOfferHeatingReminderDateTime );
				h.Add( "RVLOfferHeatingDone", getPropEnum.RVLOfferHeatingDone );
				h.Add( "RVLOfferHeatingTaskNewRow", getPropEnum.RVLOfferHeatingTaskNewRow );
				h.Add( "RVLOfferHeatingTaskRow", getPropEnum.RVLOfferHeatingTaskRow );

				h.Add( "RVLOfferCondoDocsDueDate", getPropEnum.RVLOfferCondoDocsDueDate );
				h.Add( "RVLOfferCondoDocsReminder", getPropEnum.RVLOfferCondoDocsReminder );
				h.Add( "RVLOfferCondoDocsReminderDateTime", getPropEnum.RVLOfferCondoDocsReminderDateTime );
				h.Add( "RVLOfferCondoDocsDone", getPropEnum.RVLOfferCondoDocsDone );
				h.Add( "RVLOfferCondoDocsTaskNewRow", getPropEnum.RVLOfferCondoDocsTaskNewRow );
				h.Add( "RVLOfferCondoDocsTaskRow", getPropEnum.RVLOfferCondoDocsTaskRow );

				h.Add( "RVLOfferContingencyDueDate", getPropEnum.RVLOfferContingencyDueDate );
				h.Add( "RVLOfferContingencyReminder", getPropEnum.RVLOfferContingencyReminder );
				h.Add( "RVLOfferContingencyReminderDateTime", getPropEnum.RVLOfferContingencyReminderDateTime );
				h.Add( "RVLOfferContingencyDone", getPropEnum.RVLOfferContingencyDone );
				h.Add( "RVLOfferContingencyTaskNewRow", getPropEnum.RVLOfferContingencyTaskNewRow );
				h.Add( "RVLOfferContingencyTaskRow", getPropEnum.RVLOfferContingencyTaskRow );

				h.Add( "RVLOfferMoveInFormDueDate", getPropEnum.RVLOfferMoveInFormDueDate );
				h.Add( "RVLOfferMoveInFormReminder", getPropEnum.RVLOfferMoveInFormReminder );
				h.Add( "RVLOfferMoveInFormReminderDateTime", getPropEnum.RVLOfferMoveInFormReminderDateTime );
				h.Add( "RVLOfferMoveInFormDone", getPropEnum.RVLOfferMoveInFormDone );
				h.Add( "RVLOfferMoveInFormTaskNewRow", getPropEnum.RVLOfferMoveInFormTaskNewRow );
				h.Add( "RVLOfferMoveInFormTaskRow", getPropEnum.RVLOfferMoveInFormTaskRow );

				h.Add( "RVLOfferMapUrl", getPropEnum.RVLOfferMapUrl );

				h.Add( "RVNEWITEMFLAG", getPropEnum.RVNEWITEMFLAG );
				getPropLookup = h;
			}

			string s;
			FormatFactory FormatF = FormatFactory.getInstance();
			// The as cast turns a name absent from the table into null; a null name skips the
			// lookup. Both reach the default case and read a column directly.
			getPropEnum? propKey = (prop != null) ? getPropLookup[prop] as getPropEnum? : null;
			switch( propKey )
			{
				// Handle Combo Boxes
				case getPropEnum.RVLOfferListingAgentList:
					// The selected value comes from a recursive call with a name that is not in
					// the table, so it is the raw agent id column that marks the current choice in
					// the agent list.
					Lists.ListFactory lf = Lists.ListFactory.getInstance();
					s = lf.getList(Lists.ListConstants.ListTypes.AgentList, getProperty("RVLOfferListingAgentId"));
					break;
				case getPropEnum.RVLOfferSellerAgentList:
					lf = Lists.ListFactory.getInstance();
					s = lf.getList(Lists.ListConstants.ListTypes.AgentList, getProperty("RVLOfferSellerAgentId"));
					break;
				case getPropEnum.RVLOfferStateList:
					lf = Lists.ListFactory.getInstance();
					// Same pattern for the state list, with the stored state column as the
					// selection.
					s = lf.getList(Lists.ListConstants.ListTypes.StateList, getProperty("RVLOfferState"));
					break;
				case getPropEnum.RVLOfferInitialOffer:
				case getPropEnum.RVLOfferAcceptedPrice:
				case getPropEnum.RVLOfferCommissionAmount:
				case getPropEnum.RVLOfferInitialDeposit:
				case getPropEnum.RVLOfferAdditionalDeposit:
					// Money columns go through the money formatter for display; setProperty
					// reverses this for the same five names through unformatString.
					s = FormatF.getFormatter(FormatFactory.Format.MoneyField).formatString(_offerRow[prop]);
					break;
				case getPropEnum.RVLOfferDate:
				case getPropEnum.RVLOfferAcceptedDate:
					// Offer and accepted dates use the date formatter; percentages below use the
					// percent formatter.
					s = FormatF.getFormatter(FormatFactory.Format.DateField).formatString(_offerRow[prop]);
					break;
				case getPropEnum.RVLOfferCommissionPercentage:
					s = FormatF.getFormatter(FormatFactory.Format.PercentField).formatString(_offerRow[prop]);
					break;
				case getPropEnum.RVLOfferStatusList:
					lf = Lists.ListFactory.getInstance();
					s = lf.getList(Lists.ListConstants.ListTypes.LeaseOfferStatusList, getProperty("RVLOfferStatus"));
					break;

				// Closing appt
				case getPropEnum.RVLOfferClosingDateTime:
				case getPropEnum.RVLOfferClosingReminder:
				case getPropEnum.RVLOfferClosingEndTime:
				case getPropEnum.RVLOfferClosingReminderTime:
					// The four closing fields are read from the appointment by getApptProp; with
					// no appointment linked they come back as empty strings.
					s = getApptProp(_closingAppt, prop);
					break;
				case getPropEnum.RVLOfferClosingRow:
					// RVLOfferClosingRow and RVLOfferClosingNewRow are opposite flags: with an
					// appointment linked the first is "inline" and the second "none", and without
					// one the values swap.
					s = getRowValue(_closingAppt);
					break;
				case getPropEnum.RVLOfferClosingNewRow:
					s = getNewRowValue(_closingAppt);
					break;
				case getPropEnum.RVLOfferClosingReminderTimeList:
					lf = Lists.ListFactory.getInstance();
					// The current reminder minutes, read back through this same method, mark the
					// selected entry of the reminder time list.
					s = lf.getList(Lists.ListConstants.ListTypes.EventReminderTimeList, getProperty("RVLOfferClosingReminderTime"));
					break;
				case getPropEnum.RVLOfferClosingEndTimeList:
					lf = Lists.ListFactory.getInstance();
					// The appointment's end time, as a short time string, marks the selected hour
					// in the calendar hours list.
					s = lf.getList(Lists.ListConstants.ListTypes.CalHoursList, getProperty("RVLOfferClosingEndTime"));
					break;

				// Earnest Money task
				case getPropEnum.RVLOfferDepositDueDate:
				case getPropEnum.RVLOfferDepositReminder:
				case getPropEnum.RVLOfferDepositReminderDateTime:
				case getPropEnum.RVLOfferDepositDone:
					// Every task block follows this pattern: its four value names go to
					// getTaskProp with that task's field, and its Row/NewRow names report whether
					// the task exists.
					s = getTaskProp(_earnestMoneyTask, prop);
					break;
				case getPropEnum.RVLOfferDepositTaskNewRow:
					s = getNewRowValue(_earnestMoneyTask);
					break;
				case getPropEnum.RVLOfferDepositTaskRow:
					s = getRowValue(_earnestMoneyTask);
					break;

				// Move In task
				case getPropEnum.RVLOfferMoveInDueDate:
				case getPropEnum.RVLOfferMoveInReminder:
				case getPropEnum.RVLOfferMoveInReminderDateTime:
				case getPropEnum.RVLOfferMoveInDone:
					s = getTaskProp(_moveInTask, prop);
					break;
				case getPropEnum.RVLOfferMoveInTaskNewRow:
					s = getNewRowValue(_moveInTask);
					break;
				case getPropEnum.RVLOfferMoveInTaskRow:
					s = getRowValue(_moveInTask);
					break;

				// Move In Procedure task
				case getPropEnum.RVLOfferMoveInProcedureDueDate:
				case getPropEnum.RVLOfferMoveInProcedureReminder:
				case getPropEnum.RVLOfferMoveInProcedureReminderDateTime:
				case getPropEnum.RVLOfferMoveInProcedureDone:
					s = getTaskProp(_moveInProcedureTask, prop);
					break;
				case getPropEnum.RVLOfferMoveInProcedureTaskNewRow:
					s = getNewRowValue(_moveInProcedureTask);
					break;
				case getPropEnum.RVLOfferMoveInProcedureTaskRow:
					s = getRowValue(_moveInProcedureTask);
					break;

				// Property Disclosure task
				case getPropEnum.RVLOfferPropertyDisclosureDueDate:
				case getPropEnum.RVLOfferPropertyDisclosureReminder:
				case getPropEnum.RVLOfferPropertyDisclosureReminderDateTime:
				case getPropEnum.RVLOfferPropertyDisclosureDone:
					s = getTaskProp(_propertyDisclosureTask, prop);
					break;
				case getPropEnum.RVLOfferPropertyDisclosureTaskNewRow:
					s = getNewRowValue(_propertyDisclosureTask);
					break;
				case getPropEnum.RVLOfferPropertyDisclosureTaskRow:
					s = getRowValue(_propertyDisclosureTask);
					break;

				// Lead Paint Disclosure task
				case getPropEnum.RVLOfferLeadPaintDueDate:
				case getPropEnum.RVLOfferLeadPaintReminder:
				case getPropEnum.RVLOfferLeadPaintReminderDateTime:
				case getPropEnum.RVLOfferLeadPaintDone:
					s = getTaskProp(_leadPaintTask, prop);
					break;
				case getPropEnum.RVLOfferLeadPaintTaskNewRow:
					s = getNewRowValue(_leadPaintTask);
					break;
				case getPropEnum.RVLOfferLeadPaintTaskRow:
					s = getRowValue(_leadPaintTask);
					break;

				// Heating Disclosure task
				case getPropEnum.RVLOfferHeatingDueDate:
				case getPropEnum.RVLOfferHeatingReminder:
				case getPropEnum.RVLOfferHeatingReminderDateTime:
				case getPropEnum.RVLOfferHeatingDone:
					s = getTaskProp(_heatingTask, prop);
					break;
				case getPropEnum.RVLOfferHeatingTaskNewRow:
					s = getNewRowValue(_heatingTask);
					break;
				case getPropEnum.RVLOfferHeatingTaskRow:
					s = getRowValue(_heatingTask);
					break;

				// Condo Docs task
				case getPropEnum.RVLOfferCondoDocsDueDate:
				case getPropEnum.RVLOfferCondoDocsReminder:
				case getPropEnum.RVLOfferCondoDocsReminderDateTime:
				case getPropEnum.RVLOfferCondoDocsDone:
					s = getTaskProp(_condoDocsTask, prop);
					break;
				case getPropEnum.RVLOfferCondoDocsTaskNewRow:
					s = getNewRowValue(_condoDocsTask);
					break;
				case getPropEnum.RVLOfferCondoDocsTaskRow:
					s = getRowValue(_condoDocsTask);
					break;

				// Contingency task
				case getPropEnum.RVLOfferContingencyDueDate:
				case getPropEnum.RVLOfferContingencyReminder:
				case getPropEnum.RVLOfferContingencyReminderDateTime:
				case getPropEnum.RVLOfferContingencyDone:
					s = getTaskProp(_contingencyTask, prop);
					break;
				case getPropEnum.RVLOfferContingencyTaskNewRow:
					s = getNewRowValue(_contingencyTask);
					break;
				case getPropEnum.RVLOfferContingencyTaskRow:
					s = getRowValue(_contingencyTask);
					break;

				// Move In Form task
				case getPropEnum.RVLOfferMoveInFormDueDate:
				case getPropEnum.RVLOfferMoveInFormReminder:
				case getPropEnum.RVLOfferMoveInFormReminderDateTime:
				case getPropEnum.RVLOfferMoveInFormDone:
					s = getTaskProp(_moveInFormTask, prop);
					break;
				case getPropEnum.RVLOfferMoveInFormTaskNewRow:
					s = getNewRowValue(_moveInFormTask);
					break;
				case getPropEnum.RVLOfferMoveInFormTaskRow:
					s = getRowValue(_moveInFormTask);
					break;

				// Set the map url
				case getPropEnum.RVLOfferMapUrl:
					// Read from the mapUrl option each time it is requested, not cached on the
					// instance.
					s = Options.getInstance().getOption("mapUrl").ToString();
					break;

				// Get the new item flag
				case getPropEnum.RVNEWITEMFLAG:
					s = _newItemFlag;
					break;

				// By default, return datarow column
				default:
					// Plain columns are returned through ToString, so a DBNull value reads as an
					// empty string; a name that matches no column makes the DataRow indexer throw.
					s = _offerRow[prop].ToString();
					break;
			}
			return s;
		}

		/// <summary>
		/// Writes pending row changes through the adapter, then saves each linked Outlook item.
		/// Unlike submit, it applies no new values and neither creates nor removes items.
		/// </summary>
		public void save()
		{
			_upQuery.adapter.Update(_upQuery.ds);

			saveAppt(_closingAppt);
			saveTask(_earnestMoneyTask);
			saveTask(_moveInTask);
			saveTask(_moveInProcedureTask);
			saveTask(_propertyDisclosureTask);
			saveTask(_leadPaintTask);
			saveTask(_heatingTask);
			saveTask(_condoDocsTask);
			saveTask(_contingencyTask);
			saveTask(_moveInFormTask);
		}

		/// <summary>
		/// Applies a table of posted name/value pairs in three stages: link, create or delete the
		/// Outlook items; apply every value; then persist the row and items. The table passed in is
		/// altered, since the closing date entry is removed from it.
		/// </summary>
		public void submit(Hashtable atts)
		{
			// Collects one line per failed field, so every failure is reported together instead of
			// stopping at the first one.
			string fullMessage = "";

			// Initialize the appts/tasks
			initializeApps(atts);

			// Special case for closing timmer, since they need to be looked at together
			if(atts.Contains("RVLOfferClosingDateTime"))
			{
				// The end-time setter takes its date from the appointment's Start, so the new
				// start must be in place before any end time is applied. Hashtable enumeration
				// order is not defined, which is why this key is handled ahead of the loop.
				setProperty("RVLOfferClosingDateTime", atts["RVLOfferClosingDateTime"].ToString());
				// Removing the entry keeps the loop below from applying the start a second time.
				atts.Remove("RVLOfferClosingDateTime");
			}

			// Set all the remaining attributes
			IDictionaryEnumerator i = atts.GetEnumerator();
			// Read-only names such as the Row flags are ignored by setProperty, and any name it
			// does not know is written to the column of that name.
			while(i.MoveNext())
			{
				try
				{
					setProperty(i.Key.ToString(), i.Value.ToString());
				}
				catch(Exception exc)
				{
					// Conversion errors, such as a flag that Convert.ToBoolean rejects or a name
					// that matches no column, land here without stopping the other fields.
					fullMessage = fullMessage + exc.Message + "\n";
				}
			}

			// If there was any sort of error in updating fields, report it to the user
			if(fullMessage.Length != 0)
			{
				// Throwing here skips the adapter update and the item saves below, so no row
				// change reaches the database. Items already created or deleted by
				// initializeApps(atts) stay that way, and the in-memory row keeps the values
				// applied so far.
				throw new Exceptions.BaseException( fullMessage );
			}

			// The row is written first; it now carries any EntryIDs that initializeApp or
			// initializeTask stored for newly created items.
			_upQuery.adapter.Update(_upQuery.ds);

			saveAppt(_closingAppt);
			saveTask(_earnestMoneyTask);
			saveTask(_moveInTask);
			saveTask(_moveInProcedureTask);
			saveTask(_propertyDisclosureTask);
			saveTask(_leadPaintTask);
			saveTask(_heatingTask);
			saveTask(_condoDocsTask);
			saveTask(_contingencyTask);
			saveTask(_moveInFormTask);
		}

		/// <summary>
		/// Names that setProperty sends somewhere other than a plain column write, or deliberately
		/// ignores.
		/// </summary>
		private enum setPropEnum
		{
			RVCONTACTENTRYID,
			RVLOfferId,
			RVLOfferInitialOffer,
			RVLOfferAcceptedPrice,
			RVLOfferInitialDeposit,
			RVLOfferAdditionalDeposit,
			RVLOfferCommissionAmount,
			RVLOfferDate,
			RVLOfferAcceptedDate,
			RVLOfferCommissionPercentage,
			RVLOfferClosingRow,
			RVLOfferClosingNewRow,
			RVLOfferClosingEndTimeList,
			RVLOfferClosingDateTime,
			RVLOfferClosingReminder,
			RVLOfferClosingEndTime,
			RVLOfferClosingReminderTime,
			RVLOfferDepositTaskRow,
			RVLOfferDepositTaskNewRow,
			RVLOfferDepositDueDate,
			RVLOfferDepositReminder,
			RVLOfferDepositReminderDateTime,
			RVLOfferDepositDone,
			RVLOfferMoveInTaskRow,
			RVLOfferMoveInTaskNewRow,
			RVLOfferMoveInDueDate,
			RVLOfferMoveInReminder,
			RVLOfferMoveInReminderDateTime,
			RVLOfferMoveInDone,
			RVLOfferMoveInProcedureTaskRow,
			RVLOfferMoveInProcedureTaskNewRow,
			RVLOfferMoveInProcedureDueDate,
			RVLOfferMoveInProcedureReminder,
			RVLOfferMoveInProcedureReminderDateTime,
			RVLOfferMoveInProcedureDone,
			RVLOfferPropertyDisclosureTaskRow,
			RVLOfferPropertyDisclosureTaskNewRow,
			RVLOfferPropertyDisclosureDueDate,
			RVLOfferPropertyDisclosureReminder,
			RVLOfferPropertyDisclosureReminderDateTime,
			RVLOfferPropertyDisclosureDone,
			RVLOfferLeadPaintTaskRow,
			RVLOfferLeadPaintTaskNewRow,
			RVLOfferLeadPaintDueDate,
			RVLOfferLeadPaintReminder,
			RVLOfferLeadPaintReminderDateTime,
			RVLOfferLeadPaintDone,
			RVLOfferHeatingTaskRow,
			RVLOfferHeatingTaskNewRow,
			RVLOfferHeatingDueDate,
			RVLOfferHeatingReminder,
			RVLOfferHeatingReminderDateTime,
			RVLOfferHeatingDone,
			RVLOfferCondoDocsTaskRow,
			RVLOfferCondoDocsTaskNewRow,
			RVLOfferCondoDocsDueDate,
			RVLOfferCondoDocsReminder,
			RVLOfferCondoDocsReminderDateTime,
			RVLOfferCondoDocsDone,
			RVLOfferContingencyTaskRow,
			RVLOfferContingencyTaskNewRow,
			RVLOfferContingencyDueDate,
			RVLOfferContingencyReminder,
			RVLOfferContingencyReminderDateTime,
			RVLOfferContingencyDone,
			RVLOfferMoveInFormTaskRow,
			RVLOfferMoveInFormTaskNewRow,
			RVLOfferMoveInFormDueDate,
			RVLOfferMoveInFormReminder,
			RVLOfferMoveInFormReminderDateTime,
			RVLOfferMoveInFormDone,
			RVLOfferAddress
		};

		/// <summary>
		/// Stores one field value. Read-only names are dropped, formatted names are unformatted
		/// into their columns, and item fields go to the appointment or a task. Any other name is
		/// written as-is to the column of that name, which throws if there is no such column.
		/// </summary>
		public void setProperty(string prop, string val)
		{
			if(setPropLookup == null)
			{
				Hashtable h = new Hashtable(146, (float)0.5);
				h.Add( "RVCONTACTENTRYID", setPropEnum.RVCONTACTENTRYID );
				h.Add( "RVLOfferId", setPropEnum.RVLOfferId );
				h.Add( "RVLOfferInitialOffer", setPropEnum.RVLOfferInitialOffer );
				h.Add( "RVLOfferAcceptedPrice", setPropEnum.RVLOfferAcceptedPrice );
				h.Add( "RVLOfferInitialDeposit", setPropEnum.RVLOfferInitialDeposit );
				h.Add( "RVLOfferAdditionalDeposit", setPropEnum.RVLOfferAdditionalDeposit );
				h.Add( "RVLOfferCommissionAmount", setPropEnum.RVLOfferCommissionAmount );
				h.Add( "RVLOfferDate", setPropEnum.RVLOfferDate );
				h.Add( "RVLOfferAcceptedDate", setPropEnum.RVLOfferAcceptedDate );
				h.Add( "RVLOfferCommissionPercentage", setPropEnum.RVLOfferCommissionPercentage );
				h.Add( "RVLOfferClosingRow", setPropEnum.RVLOfferClosingRow );
				h.Add( "RVLOfferClosingNewRow", setPropEnum.RVLOfferClosingNewRow );
				h.Add( "RVLOfferClosingEndTimeList", setPropEnum.RVLOfferClosingEndTimeList );
				h.Add( "RVLOfferClosingDateTime", setPropEnum.RVLOfferClosingDateTime );
				h.Add( "RVLOfferClosingReminder", setPropEnum.RVLOfferClosingReminder );
				h.Add( "RVLOfferClosingEndTime", setPropEnum.RVLOfferClosingEndTime );
				h.Add( "RVLOfferClosingReminderTime", setPropEnum.RVLOfferClosingReminderTime );

				h.Add( "RVLOfferDepositTaskRow", setPropEnum.RVLOfferDepositTaskRow );
				h.Add( "RVLOfferDepositTaskNewRow", setPropEnum.RVLOfferDepositTaskNewRow );
				h.Add( "RVLOfferDepositDueDate", setPropEnum.RVLOfferDepositDueDate );
				h.Add( "RVLOfferDepositReminder", setPropEnum.RVLOfferDepositReminder );
				h.Add( "RVLOfferDepositReminderDateTime", setPropEnum.RVLOfferDepositReminderDateTime );
				h.Add( "RVLOfferDepositDone", setPropEnum.RVLOfferDepositDone );

				h.Add( "RVLOfferMoveInTaskRow", setPropEnum.RVLOfferMoveInTaskRow );
				h.Add( "RVLOfferMoveInTaskNewRow", setPropEnum.RVLOfferMoveInTaskNewRow );
				h.Add( "RVLOfferMoveInDueDate", setPropEnum.RVLOfferMoveInDueDate );
				h.Add( "RVLOfferMoveInReminder", setPropEnum.RVLOfferMoveInReminder );
				h.Add( "RVLOfferMoveInReminderDateTime", setPropEnum.RVLOfferMoveInReminderDateTime );
				h.Add( "RVLOfferMoveInDone", setPropEnum.RVLOfferMoveInDone );

				h.Add( "RVLOfferMoveInProcedureTaskRow", setPropEnum.RVLOfferMoveInProcedureTaskRow );
				h.Add( "RVLOfferMoveInProcedureTaskNewRow", setPropEnum.RVLOfferMoveInProcedureTaskNewRow );
				h.Add( "RVLOfferMoveInProcedureDueDate", setPropEnum.RVLOfferMoveInProcedureDueDate );
				h.Add( "RVLOfferMoveInProcedureReminder", setPropEnum.RVLOfferMoveInProcedureReminder );
				h.Add( "RVLOfferMoveInProcedureReminderDateTime", setPropEnum.RVLOfferMoveInProcedureReminderDateTime );
				h.Add( "RVLOfferMoveInProcedureDone", setPropEnum.RVLOfferMoveInProcedureDone );

				h.Add( "RVLOfferPropertyDisclosureTaskRow", setPropEnum.RVLOfferPropertyDisclosureTaskRow );
				h.Add( "RVLOfferPropertyDisclosureTaskNewRow", setPropEnum.RVLOfferPropertyDisclosureTaskNewRow );
				h.Add( "RVLOfferPropertyDisclosureDueDate", setPropEnum.RVLOfferPropertyDisclosureDueDate );
				h.Add( "RVLOfferPropertyDisclosureReminder", setPropEnum.RVLOfferPropertyDisclosureReminder );
				h.Add( "RVLOfferPropertyDisclosureReminderDateTime", setPropEnum.RVLOfferPropertyDisclosureReminderDateTime );
				h.Add( "RVLOfferPropertyDisclosureDone", setPropEnum.RVLOfferPropertyDisclosureDone );

				h.Add( "RVLOfferLeadPaintTaskRow", setPropEnum.RVLOfferLeadPaintTaskRow );
				h.Add( "RVLOfferLeadPaintTaskNewRow", setPropEnum.RVLOfferLeadPaintTaskNewRow );
				h.Add( "RVLOfferLeadPaintDueDate", setPropEnum.RVLOfferLeadPaintDueDate );
				h.Add( "RVLOfferLeadPaintReminder", setPropEnum.RVLOfferLeadPaintReminder );
				h.Add( "RVLOfferLeadPaintReminderDateTime", setPropEnum.RVLOfferLeadPaintReminderDateTime );
				h.Add( "RVLOfferLeadPaintDone", setPropEnum.RVLOfferLeadPaintDone );

				h.Add( "RVLOfferHeatingTaskRow", setPropEnum.RVLOfferHeatingTaskRow );
				h.Add( "RVLOfferHeatingTaskNewRow", setPropEnum.RVLOfferHeatingTaskNewRow );
				h.Add( "RVLOfferHeatingDueDate", setPropEnum.RVLOfferHeatingDueDate );
				h.Add( "RVLOfferHeatingReminder", setPropEnum.RVLOfferHeatingReminder );
				h.Add( "RVLOfferHeatingReminderDateTime", setPropEnum.RVLOfferHeatingReminderDateTime );
				h.Add( "RVLOfferHeatingDone", setPropEnum.RVLOfferHeatingDone );

				h.Add( "RVLOfferCondoDocsTaskRow", setPropEnum.RVLOfferCondoDocsTaskRow );
				h.Add( "RVLOfferCondoDocsTaskNewRow", setPropEnum.RVLOfferCondoDocsTaskNewRow );
				h.Add( "RVLOfferCondoDocsDueDate", setPropEnum.RVLOfferCondoDocsDueDate );
				h.Add( "RVLOfferCondoDocsReminder", setPropEnum.RVLOfferCondoDocsReminder );
				h.Add( "RVLOfferCondoDocsReminderDateTime", setPropEnum.RVLOfferCondoDocsReminderDateTime );
				h.Add( "RVLOfferCondoDocsDone", setPropEnum.RVLOfferCondoDocsDone );

				h.Add( "RVLOfferContingencyTaskRow", setPropEnum.RVLOfferContingencyTaskRow );
				h.Add( "RVLOfferContingencyTaskNewRow", setPropEnum.RVLOfferContingencyTaskNewRow );
				h.Add( "RVLOfferContingencyDueDate", setPropEnum.RVLOfferContingencyDueDate );
				h.Add( "RVLOfferContingencyReminder", setPropEnum.RVLOfferContingencyReminder );
				h.Add( "RVLOfferContingencyReminderDateTime", setPropEnum.RVLOfferContingencyReminderDateTime );
				h.Add( "RVLOfferContingencyDone", setPropEnum.RVLOfferContingencyDone );

				h.Add( "RVLOfferMoveInFormTaskRow", setPropEnum.RVLOfferMoveInFormTaskRow );
				h.Add( "RVLOfferMoveInFormTaskNewRow", setPropEnum.RVLOfferMoveInFormTaskNewRow );
				h.Add( "RVLOfferMoveInFormDueDate", setPropEnum.RVLOfferMoveInFormDueDate );
				h.Add( "RVLOfferMoveInFormReminder", setPropEnum.RVLOfferMoveInFormReminder );
				h.Add( "RVLOfferMoveInFormReminderDateTime", setPropEnum.RVLOfferMoveInFormReminderDateTime );
				h.Add( "RVLOfferMoveInFormDone", setPropEnum.RVLOfferMoveInFormDone );

				h.Add( "RVLOfferAddress", setPropEnum.RVLOfferAddress );
				setPropLookup = h;
			}

			FormatFactory FormatF = FormatFactory.getInstance();
			object s;
			// As in getProperty, a name absent from the table becomes null through the as cast and
			// falls to the default branch.
			setPropEnum? propKey = (prop != null) ? setPropLookup[prop] as setPropEnum? : null;
			switch( propKey )
			{
				// Read only fields
				case setPropEnum.RVCONTACTENTRYID:
				case setPropEnum.RVLOfferId:
				case setPropEnum.RVLOfferClosingRow:
				case setPropEnum.RVLOfferClosingNewRow:
				case setPropEnum.RVLOfferClosingEndTimeList:
				case setPropEnum.RVLOfferDepositTaskRow:
				case setPropEnum.RVLOfferDepositTaskNewRow:
				case setPropEnum.RVLOfferMoveInTaskRow:
				case setPropEnum.RVLOfferMoveInTaskNewRow:
				case setPropEnum.RVLOfferMoveInProcedureTaskRow:
				case setPropEnum.RVLOfferMoveInProcedureTaskNewRow:
				case setPropEnum.RVLOfferPropertyDisclosureTaskRow:
				case setPropEnum.RVLOfferPropertyDisclosureTaskNewRow:
				case setPropEnum.RVLOfferLeadPaintTaskRow:
				case setPropEnum.RVLOfferLeadPaintTaskNewRow:
				case setPropEnum.RVLOfferHeatingTaskRow:
				case setPropEnum.RVLOfferHeatingTaskNewRow:
				case setPropEnum.RVLOfferCondoDocsTaskRow:
				case setPropEnum.RVLOfferCondoDocsTaskNewRow:
				case setPropEnum.RVLOfferContingencyTaskRow:
				case setPropEnum.RVLOfferContingencyTaskNewRow:
				case setPropEnum.RVLOfferMoveInFormTaskRow:
				case setPropEnum.RVLOfferMoveInFormTaskNewRow:
				// These names identify the record or are computed by getProperty, so a posted
				// value for them is ignored rather than written.
				break;

				// Dates and Currency and Percentage
				case setPropEnum.RVLOfferInitialOffer:
				case setPropEnum.RVLOfferAcceptedPrice:
				case setPropEnum.RVLOfferInitialDeposit:
				case setPropEnum.RVLOfferAdditionalDeposit:
				case setPropEnum.RVLOfferCommissionAmount:
					// The money formatter turns display text back into a stored value, and the
					// result is written without the null check that the date fields apply below.
					_offerRow[prop] = FormatF.getFormatter(FormatFactory.Format.MoneyField).unformatString( val );
					break;
				case setPropEnum.RVLOfferDate:
				case setPropEnum.RVLOfferAcceptedDate:
					s = FormatF.getFormatter(FormatFactory.Format.DateField).unformatString( val );
					// A null result from the date formatter leaves the stored date as it was
					// instead of overwriting it.
					if (s != null) _offerRow[prop] = s;
					break;
				case setPropEnum.RVLOfferCommissionPercentage:
					_offerRow[prop] = FormatF.getFormatter(FormatFactory.Format.PercentField).unformatString( val );
					break;

				// Closing appt
				case setPropEnum.RVLOfferClosingDateTime:
				case setPropEnum.RVLOfferClosingReminder:
				case setPropEnum.RVLOfferClosingEndTime:
				case setPropEnum.RVLOfferClosingReminderTime:
					// A null _closingAppt makes setApptProp do nothing, so closing values posted
					// without a linked appointment are dropped.
					setApptProp(_closingAppt, prop, val);
					break;
				case setPropEnum.RVLOfferDepositDueDate:
				case setPropEnum.RVLOfferDepositReminder:
				case setPropEnum.RVLOfferDepositReminderDateTime:
				case setPropEnum.RVLOfferDepositDone:
					// The same rule holds for every task: values for a task that is not linked are
					// dropped by setTaskProp.
					setTaskProp(_earnestMoneyTask, prop, val);
					break;
				case setPropEnum.RVLOfferMoveInDueDate:
				case setPropEnum.RVLOfferMoveInReminder:
				case setPropEnum.RVLOfferMoveInReminderDateTime:
				case setPropEnum.RVLOfferMoveInDone:
					setTaskProp(_moveInTask, prop, val);
					break;
				case setPropEnum.RVLOfferMoveInProcedureDueDate:
				case setPropEnum.RVLOfferMoveInProcedureReminder:
				case setPropEnum.RVLOfferMoveInProcedureReminderDateTime:
				case setPropEnum.RVLOfferMoveInProcedureDone:
					setTaskProp(_moveInProcedureTask, prop, val);
					break;
				case setPropEnum.RVLOfferPropertyDisclosureDueDate:
				case setPropEnum.RVLOfferPropertyDisclosureReminder:
				case setPropEnum.RVLOfferPropertyDisclosureReminderDateTime:
				case setPropEnum.RVLOfferPropertyDisclosureDone:
					setTaskProp(_propertyDisclosureTask, prop, val);
					break;
				case setPropEnum.RVLOfferLeadPaintDueDate:
				case setPropEnum.RVLOfferLeadPaintReminder:
				case setPropEnum.RVLOfferLeadPaintReminderDateTime:
				case setPropEnum.RVLOfferLeadPaintDone:
					setTaskProp(_leadPaintTask, prop, val);
					break;
				case setPropEnum.RVLOfferHeatingDueDate:
				case setPropEnum.RVLOfferHeatingReminder:
				case setPropEnum.RVLOfferHeatingReminderDateTime:
				case setPropEnum.RVLOfferHeatingDone:
					setTaskProp(_heatingTask, prop, val);
					break;
				case setPropEnum.RVLOfferCondoDocsDueDate:
				case setPropEnum.RVLOfferCondoDocsReminder:
				case setPropEnum.RVLOfferCondoDocsReminderDateTime:
				case setPropEnum.RVLOfferCondoDocsDone:
					setTaskProp(_condoDocsTask, prop, val);
					break;
				case setPropEnum.RVLOfferContingencyDueDate:
				case setPropEnum.RVLOfferContingencyReminder:
				case setPropEnum.RVLOfferContingencyReminderDateTime:
				case setPropEnum.RVLOfferContingencyDone:
					setTaskProp(_contingencyTask, prop, val);
					break;
				case setPropEnum.RVLOfferMoveInFormDueDate:
				case setPropEnum.RVLOfferMoveInFormReminder:
				case setPropEnum.RVLOfferMoveInFormReminderDateTime:
				case setPropEnum.RVLOfferMoveInFormDone:
					setTaskProp(_moveInFormTask, prop, val);
					break;

				// address changes need to be rippled through everything
				case setPropEnum.RVLOfferAddress:
					// The address is stored and also pushed into each linked item's subject and
					// into the appointment's location; unlinked items are skipped by the setters'
					// null checks. During submit, items created by initializeApps(atts) carry the
					// old address, and this step renames them whatever the loop order, because
					// they exist before the loop starts.
					_offerRow[prop] = val;
					setApptProp(_closingAppt, "RVEventSubject", "Closing for " + val);
					setApptProp(_closingAppt, "RVEventLocation", val);
					setTaskProp(_earnestMoneyTask, "RVEventSubject", "Deposit Due for " + val);
					setTaskProp(_moveInTask, "RVEventSubject", "Move Out of " + val);
					setTaskProp(_moveInProcedureTask, "RVEventSubject", "Move In Procedure for " + val);
					setTaskProp(_propertyDisclosureTask, "RVEventSubject", "Property Disclosure for " + val);
					setTaskProp(_leadPaintTask, "RVEventSubject", "Lead Paint Disclosure for " + val);
					setTaskProp(_heatingTask, "RVEventSubject", "Heating Disclosure for " + val);
					setTaskProp(_condoDocsTask, "RVEventSubject", "Condo Docs for " + val);
					setTaskProp(_contingencyTask, "RVEventSubject", "Contingencies Docs for " + val);
					setTaskProp(_moveInFormTask, "RVEventSubject", "Move In Form for " + val);
					break;

				// Everything else is a simple Datarow item
				default:
					// Free-text fields go into their column as strings; a value the column cannot
					// take makes the DataRow throw, and submit collects that error.
					_offerRow[prop] = val;
					break;
			}
		}

		/// <summary>
		/// Loads the single row for this contact, offer id and type through an update query, so
		/// that the same dataset can later be written back through its adapter.
		/// </summary>
		private void setOfferRow()
		{
			ExternalData e = ExternalData.getInstance();
			_upQuery = e.updateQuery("select * from LeaseOffers where RVLOfferContactId='" + sqlText(_contactId) + "' and RVLOfferId=" + sqlNumber(_offerId) + " and RVLOfferType='" + sqlText(_type) + "'");

			// A missing table or zero rows raises BaseException; when several rows match, only the
			// first one is used.
			if (_upQuery.ds.Tables.Count < 1 || _upQuery.ds.Tables[0].Rows.Count < 1)
			{
				throw new Exceptions.BaseException("Could not find the lease's offer");
			}
			_offerRow = _upQuery.ds.Tables[0].Rows[0];
		}

		/// <summary>
		/// Sets up the item fields for a submit. The presence of RVLOfferClosingDateTime is taken
		/// as the sign that all the date fields were posted; each item is then created, reopened or
		/// deleted according to its own field. Without that key, the items are only reopened from
		/// their stored ids.
		/// </summary>
		private void initializeApps(Hashtable atts)
		{
			// Subjects use the address already in the row, before any posted address is applied;
			// setProperty renames them later if RVLOfferAddress is in the same post.
			string sub = getProperty("RVLOfferAddress");
			if(atts.Contains("RVLOfferClosingDateTime"))
			{
				_closingAppt = initializeApp("RVLOfferClosingId", atts, "RVLOfferClosingDateTime", "Closing for " + sub, "Closing");
				// The last argument becomes the RVEventType user property of a newly created task;
				// the subject is only its starting text.
				_earnestMoneyTask = initializeTask("RVLOfferDepositId", atts, "RVLOfferDepositDueDate", "Total Deposit Due for " + sub, "Deposit");
				_moveInTask = initializeTask("RVLOfferMoveInId", atts, "RVLOfferMoveInDueDate", "Move Out Date for " + sub, "Move In Date");
				_moveInProcedureTask = initializeTask("RVLOfferMoveInProcedureId", atts, "RVLOfferMoveInProcedureDueDate", "Move In Procedure for " + sub, "Move In Procedure");
				_propertyDisclosureTask = initializeTask("RVLOfferPropertyDisclosureId", atts, "RVLOfferPropertyDisclosureDueDate", "Property Disclosure for " + sub, "Property Disclosure");
				_leadPaintTask = initializeTask("RVLOfferLeadPaintId", atts, "RVLOfferLeadPaintDueDate", "Lead Paint Disclosure for " + sub, "Lead Paint Disclosure");
				_heatingTask = initializeTask("RVLOfferHeatingId", atts, "RVLOfferHeatingDueDate", "Heating Disclosure for " + sub, "Heating Disclosure");
				_condoDocsTask = initializeTask("RVLOfferCondoDocsId", atts, "RVLOfferCondoDocsDueDate", "Condo Docs for " + sub, "Condo Docs");
				_contingencyTask = initializeTask("RVLOfferContingencyId", atts, "RVLOfferContingencyDueDate", "Contingencies Docs for " + sub, "Contingencies Docs");
				_moveInFormTask = initializeTask("RVLOfferMoveInFormId", atts, "RVLOfferMoveInFormDueDate", "Move In Form for " + sub, "Move In Forms");
			}
			else
			{
				// Without the closing key, no item is created or deleted.
				initializeApps();
			}
		}

		/// <summary>
		/// Reopens every item from the EntryID in its column; an empty or unresolvable id leaves
		/// that field null, which the later helpers treat as no item.
		/// </summary>
		private void initializeApps()
		{
			_closingAppt = getAppointment("RVLOfferClosingId");
			_earnestMoneyTask = getTask("RVLOfferDepositId");
			_moveInTask = getTask("RVLOfferMoveInId");
			_moveInProcedureTask = getTask("RVLOfferMoveInProcedureId");
			_propertyDisclosureTask = getTask("RVLOfferPropertyDisclosureId");
			_leadPaintTask = getTask("RVLOfferLeadPaintId");
			_heatingTask = getTask("RVLOfferHeatingId");
			_condoDocsTask = getTask("RVLOfferCondoDocsId");
			_contingencyTask = getTask("RVLOfferContingencyId");
			_moveInFormTask = getTask("RVLOfferMoveInFormId");
		}

		/// <summary>
		/// Decides what happens to the appointment for a posted field. A blank value deletes the
		/// linked appointment and clears its column; a value with a resolvable id reuses that
		/// appointment; otherwise a new one is created and its EntryID recorded. When the field is
		/// not posted at all, the method returns null without touching the column.
		/// </summary>
		private Outlook.AppointmentItem initializeApp(string apptCol, Hashtable atts, string attName, string subject, string eventType)
		{
			//  Handle all of the different combinations
			// Attribute check determines what the parameter is, whether it's currently set and if the
			// new value equals "" (means we have to delete it)

			Outlook.AppointmentItem appt = null;

			// DBNull and non-string values come back as null through the as cast, which counts the
			// same as an empty id.
			string currentApptId = _offerRow[apptCol] as string;
			if(atts.Contains(attName))
			{
				// Attribute is set
				string attLocal = atts[attName] as string;
				// The column is cleared before the Outlook item is removed; the cleared id is
				// persisted only when the adapter next writes the row.
				if(attLocal == null || attLocal.Length == 0)
				{
					_offerRow[apptCol] = "";
					_serv.deleteApp(currentApptId);
					appt = null;
				}
				else
				{
					// Appointment is set
					if(currentApptId != null && currentApptId.Length > 0)
					{
						// If this lookup throws, the exception leaves submit before any field is
						// applied; if it returns null, a new appointment is created below.
						appt = _serv.getAppointment(currentApptId, _serv.getCalendarFolderStoreId());
					}

					// setting for the first time
					if(appt == null)
					{
						// A new appointment starts with no reminder and a start of today's date at
						// midnight, since the short date string drops the time; submit then sets
						// the real start through setProperty.
						Microsoft.Office.Interop.Outlook.MAPIFolder apptFolder = Services.getInstance().getCalendarFolder();
						appt = (Microsoft.Office.Interop.Outlook.AppointmentItem)apptFolder.Items.Add("IPM.Appointment");
						appt.ReminderSet = false;
						appt.Start = Convert.ToDateTime(DateTime.Now.ToShortDateString());

						appt.Subject = subject;
						appt.Location = getProperty("RVLOfferAddress");

						Outlook.UserProperties customProps = appt.UserProperties;
						Outlook.UserProperty customProp;
						// Type R records the contact as the buyer with an empty seller id, and any
						// other type does the reverse, so exactly one of the two ids is filled.
						if("R".Equals(_type))
						{
							customProp = customProps.Add("RVEventBuyerId", Microsoft.Office.Interop.Outlook.OlUserPropertyType.olText, true, System.Reflection.Missing.Value);
							customProp.Value = _contactId;
							customProp = customProps.Add("RVEventSellerId", Microsoft.Office.Interop.Outlook.OlUserPropertyType.olText, true, System.Reflection.Missing.Value);
							customProp.Value = "";
						}
						else
						{
							customProp = customProps.Add("RVEventBuyerId", Microsoft.Office.Interop.Outlook.OlUserPropertyType.olText, true, System.Reflection.Missing.Value);
							customProp.Value = "";
							customProp = customProps.Add("RVEventSellerId", Microsoft.Office.Interop.Outlook.OlUserPropertyType.olText, true, System.Reflection.Missing.Value);
							customProp.Value = _contactId;
						}
						// RVEventType, RVEventItemId and RVEventGroup tie the item back to this
						// offer: the label passed in, the offer id, and a group of Lessee Offers
						// for type R or Lessor Offers otherwise.
						customProp = customProps.Add("RVEventType", Microsoft.Office.Interop.Outlook.OlUserPropertyType.olText, true, System.Reflection.Missing.Value);
						customProp.Value = eventType;
						customProp = customProps.Add("RVEventItemId", Microsoft.Office.Interop.Outlook.OlUserPropertyType.olText, true, System.Reflection.Missing.Value);
						customProp.Value = _offerId;
						customProp = customProps.Add("RVEventGroup", Microsoft.Office.Interop.Outlook.OlUserPropertyType.olText, true, System.Reflection.Missing.Value);
						switch (_type)
						{
							case "R":
								customProp.Value = "Lessee Offers";
								break;
							default:
								customProp.Value = "Lessor Offers";
								break;
						}
						// Saving gives the item its EntryID, which is then kept in the offer row
						// so the next load can find it.
						appt.Save();

						_offerRow[apptCol] = appt.EntryID;
					}
				}
			}
			return appt;
		}
		/// <summary>
		/// Task counterpart of initializeApp, with one difference: a stored id is used as is, so
		/// when getTask cannot resolve it, no replacement task is created and null is returned. A
		/// blank value deletes the task and clears its column, and a missing id creates a new task.
		/// </summary>
		private Outlook.TaskItem initializeTask(string taskCol, Hashtable atts, string attName, string subject, string eventType)
		{
			//  Handle all of the different combinations
			// Attribute check determines what the parameter is, whether it's currently set and if the
			// new value equals "" (means we have to delete it)

			Outlook.TaskItem task = null;

			string currentTaskId = _offerRow[taskCol] as string;
			if(atts.Contains(attName))
			{
				// Attribute is set
				string attLocal = atts[attName] as string;
				if(attLocal == null || attLocal.Length == 0)
				{
					// Blank or not set, so just make sure to delete them, and set the currentTaskId to ""
					_offerRow[taskCol] = "";
					_serv.deleteTask(currentTaskId);
					task = null;
				}
				else if(currentTaskId == null || currentTaskId.Length == 0)
				{
					// New tasks start with no reminder and a due date of now; submit then applies
					// the posted due date through setProperty, which keeps the reminder settings.
					Outlook.MAPIFolder taskFolder = Services.getInstance().getTaskFolder();
					task = (Microsoft.Office.Interop.Outlook.TaskItem)taskFolder.Items.Add("IPM.Task");
					task.ReminderSet = false;
					task.DueDate = DateTime.Now;
					task.Subject = subject;

					Outlook.UserProperties customProps = task.UserProperties;
					Outlook.UserProperty customProp;
					if("R".Equals(_type))
					{
						customProp = customProps.Add("RVEventBuyerId", Microsoft.Office.Interop.Outlook.OlUserPropertyType.olText, true, System.Reflection.Missing.Value);
						customProp.Value = _contactId;
						customProp = customProps.Add("RVEventSellerId", Microsoft.Office.Interop.Outlook.OlUserPropertyType.olText, true, System.Reflection.Missing.Value);
						customProp.Value = "";
					}
					else
					{
						customProp = customProps.Add("RVEventBuyerId", Microsoft.Office.Interop.Outlook.OlUserPropertyType.olText, true, System.Reflection.Missing.Value);
						customProp.Value = "";
						customProp = customProps.Add("RVEventSellerId", Microsoft.Office.Interop.Outlook.OlUserPropertyType.olText, true, System.Reflection.Missing.Value);
						customProp.Value = _contactId;
					}
					customProp = customProps.Add("RVEventType", Microsoft.Office.Interop.Outlook.OlUserPropertyType.olText, true, System.Reflection.Missing.Value);
					customProp.Value = eventType;
					customProp = customProps.Add("RVEventItemId", Microsoft.Office.Interop.Outlook.OlUserPropertyType.olText, true, System.Reflection.Missing.Value);
					customProp.Value = _offerId;
					customProp = customProps.Add("RVEventGroup", Microsoft.Office.Interop.Outlook.OlUserPropertyType.olText, true, System.Reflection.Missing.Value);
					switch (_type)
					{
						case "R":
							customProp.Value = "Lessee Offers";
							break;
						default:
							customProp.Value = "Lessor Offers";
							break;
					}
					task.Save();

					// The EntryID is recorded only in memory here; it reaches the database when
					// submit runs the adapter update.
					_offerRow[taskCol] = task.EntryID;
				}
				else
				{
					// Task is set
					task = _serv.getTask(currentTaskId, _serv.getTaskFolderStoreId());
				}
			}
			// Null means there is no task for this field: it was not posted, was blanked, or its
			// id did not resolve.
			return task;
		}

		/// <summary>
		/// Reopens the appointment whose EntryID is in the given column. Any exception from the
		/// lookup is swallowed and the column is cleared, so an appointment that can no longer be
		/// found is unlinked the next time the row is written back.
		/// </summary>
		private Outlook.AppointmentItem getAppointment(string colId)
		{
			Outlook.AppointmentItem appt = null;
			string apptId = _offerRow[colId] as string;
			if(apptId != null && apptId.Length > 0)
			{
				try
				{
					appt = _serv.getAppointment(apptId, _serv.getCalendarFolderStoreId());
				}
				catch
				{
					_offerRow[colId] = "";
				}
			}
			return appt;
		}

		/// <summary>
		/// Same as getAppointment, but for tasks, using the task folder's store id.
		/// </summary>
		private Outlook.TaskItem getTask(string colId)
		{
			Outlook.TaskItem task = null;
			string taskId = _offerRow[colId] as string;
			if(taskId != null && taskId.Length > 0)
			{
				try
				{
					task = _serv.getTask(taskId, _serv.getTaskFolderStoreId());
				}
				catch
				{
					_offerRow[colId] = "";
				}
			}
			return task;
		}

		/// <summary>
		/// These four save and delete helpers accept null and then do nothing, so callers can pass
		/// every item field without checking which ones are linked.
		/// </summary>
		private void saveTask(Outlook.TaskItem task)
		{
			if(task != null) task.Save();
		}

		private void saveAppt(Outlook.AppointmentItem appt)
		{
			if(appt != null) appt.Save();
		}

		private void deleteTask(Outlook.TaskItem task)
		{
			if(task != null) task.Delete();
		}

		private void deleteAppt(Outlook.AppointmentItem appt)
		{
			if(appt != null) appt.Delete();
		}

		/// <summary>
		/// Formats one closing field for display; a null appointment or an unlisted name returns an
		/// empty string.
		/// </summary>
		private string getApptProp(Outlook.AppointmentItem appt, string prop)
		{
			string ret = "";
			if(appt != null)
			{
				switch (prop)
				{
					case "RVLOfferClosingDateTime":
						// The start is shown as short date and short time joined by one space, in
						// the current culture's formats; this is the combined form that
						// setApptProp parses back with Convert.ToDateTime.
						ret = appt.Start.ToShortDateString() + " " + appt.Start.ToShortTimeString();
						break;
					case "RVLOfferClosingEndTime":
						ret = appt.End.ToShortTimeString();
						break;
					case "RVLOfferClosingReminder":
						ret = appt.ReminderSet ? "checked" : "";
						break;
					case "RVLOfferClosingReminderTime":
						// Minutes are returned as a plain integer, which the reminder time list
						// uses as its selection.
						ret = appt.ReminderMinutesBeforeStart.ToString();
						break;
				}
			}
			return ret;
		}

		/// <summary>
		/// Applies one closing field to the appointment and returns val unchanged; a null
		/// appointment or an unlisted name changes nothing. Several branches read ReminderSet first
		/// and write it back afterwards, so that changing a time does not turn the reminder on or
		/// off.
		/// </summary>
		private string setApptProp(Outlook.AppointmentItem appt, string prop, string val)
		{
			if(appt != null)
			{
				switch(prop)
				{
					case "RVLOfferClosingDateTime":
						bool isReminderSet = appt.ReminderSet;
						// Setting Start moves End so that the duration is kept; the old end is
						// restored when the new start is not after it. Example: a 10:00–11:00
						// appointment moved to start at 10:30 ends at 11:00 again, while a move to
						// the next morning keeps the shifted end.
						DateTime oldEnd = appt.End;
						appt.Start = Convert.ToDateTime(val);
						if (appt.Start <= oldEnd)
						{
							appt.End = oldEnd;
						}
						appt.ReminderSet = isReminderSet;
						break;
					case "RVLOfferClosingEndTime":
						if (val != null && val.Length > 0)
						{
							isReminderSet = appt.ReminderSet;
							// The end time is joined to the start's date; for example, a start at
							// 10:00 and a val of 14:30 give an End at 14:30 on that same day.
							appt.End = Convert.ToDateTime(appt.Start.ToShortDateString() + " " + val);
							appt.ReminderSet = isReminderSet;
						}
						else 
						{
							// An empty end time collapses the appointment to zero length at its
							// start.
							appt.End = appt.Start;
						}
						break;
					case "RVLOfferClosingReminder":
						// Convert.ToBoolean accepts only True or False, in any case; other text
						// throws FormatException, which submit collects.
						appt.ReminderSet = Convert.ToBoolean(val);
						break;
					case "RVLOfferClosingReminderTime":
						isReminderSet = appt.ReminderSet;
						// Convert.ToInt16 throws for non-numeric text or values outside -32768 to
						// 32767, and the error ends up in submit's collected message.
						appt.ReminderMinutesBeforeStart = Convert.ToInt16(val);
						appt.ReminderSet = isReminderSet;
						break;
					// Subject and location reach this method only through the address handling in
					// setProperty.
					case "RVEventSubject":
						appt.Subject = val;
						break;
					case "RVEventLocation":
						appt.Location = val;
						break;
				}
			}
			return val;
		}

		/// <summary>
		/// Task field names grouped by kind rather than by task: due date, reminder time, reminder
		/// flag and done. Which task is affected depends only on the TaskItem passed in.
		/// </summary>
		private enum getTaskEnum
		{
			RVLOfferDepositDueDate,
			RVLOfferMoveInDueDate,
			RVLOfferMoveInProcedureDueDate,
			RVLOfferPropertyDisclosureDueDate,
			RVLOfferLeadPaintDueDate,
			RVLOfferHeatingDueDate,
			RVLOfferCondoDocsDueDate,
			RVLOfferContingencyDueDate,
			RVLOfferMoveInFormDueDate,
			RVLOfferDepositReminderDateTime,
			RVLOfferMoveInReminderDateTime,
			RVLOfferMoveInProcedureReminderDateTime,
			RVLOfferPropertyDisclosureReminderDateTime,
			RVLOfferLeadPaintReminderDateTime,
			RVLOfferHeatingReminderDateTime,
			RVLOfferCondoDocsReminderDateTime,
			RVLOfferContingencyReminderDateTime,
			RVLOfferMoveInFormReminderDateTime,
			RVLOfferDepositReminder,
			RVLOfferMoveInReminder,
			RVLOfferMoveInProcedureReminder,
			RVLOfferPropertyDisclosureReminder,
			RVLOfferLeadPaintReminder,
			RVLOfferHeatingReminder,
			RVLOfferCondoDocsReminder,
			RVLOfferContingencyReminder,
			RVLOfferMoveInFormReminder,
			RVLOfferDepositDone,
			RVLOfferMoveInDone,
			RVLOfferMoveInProcedureDone,
			RVLOfferPropertyDisclosureDone,
			RVLOfferLeadPaintDone,
			RVLOfferHeatingDone,
			RVLOfferCondoDocsDone,
			RVLOfferContingencyDone,
			RVLOfferMoveInFormDone
		};

		/// <summary>
		/// Formats one task field for display: the name only selects the kind of value, and the
		/// task object supplies it. A null task, a null name or a name outside the table returns an
		/// empty string.
		/// </summary>
		private string getTaskProp(Outlook.TaskItem task, string prop)
		{
			if(getTaskMap == null)
			{
				Hashtable h = new Hashtable(72, (float)0.5);
				h.Add( "RVLOfferDepositDueDate", getTaskEnum.RVLOfferDepositDueDate );
				h.Add( "RVLOfferMoveInDueDate", getTaskEnum.RVLOfferMoveInDueDate );
				h.Add( "RVLOfferMoveInProcedureDueDate", getTaskEnum.RVLOfferMoveInProcedureDueDate );
				h.Add( "RVLOfferPropertyDisclosureDueDate", getTaskEnum.RVLOfferPropertyDisclosureDueDate );
				h.Add( "RVLOfferLeadPaintDueDate", getTaskEnum.RVLOfferLeadPaintDueDate );
				h.Add( "RVLOfferHeatingDueDate", getTaskEnum.RVLOfferHeatingDueDate );
				h.Add( "RVLOfferCondoDocsDueDate", getTaskEnum.RVLOfferCondoDocsDueDate );
				h.Add( "RVLOfferContingencyDueDate", getTaskEnum.RVLOfferContingencyDueDate );
				h.Add( "RVLOfferMoveInFormDueDate", getTaskEnum.RVLOfferMoveInFormDueDate );
				h.Add( "RVLOfferDepositReminderDateTime", getTaskEnum.RVLOfferDepositReminderDateTime );
				h.Add( "RVLOfferMoveInReminderDateTime", getTaskEnum.RVLOfferMoveInReminderDateTime );
				h.Add( "RVLOfferMoveInProcedureReminderDateTime", getTaskEnum.RVLOfferMoveInProcedureReminderDateTime );
				h.Add( "RVLOfferPropertyDisclosureReminderDateTime", getTaskEnum.RVLOfferPropertyDisclosureReminderDateTime );
				h.Add( "RVLOfferLeadPaintReminderDateTime", getTaskEnum.RVLOfferLeadPaintReminderDateTime );
				h.Add( "RVLOfferHeatingReminderDateTime", getTaskEnum.RVLOfferHeatingReminderDateTime );
				h.Add( "RVLOfferCondoDocsReminderDateTime", getTaskEnum.RVLOfferCondoDocsReminderDateTime );
				h.Add( "RVLOfferContingencyReminderDateTime", getTaskEnum.RVLOfferContingencyReminderDateTime );
				h.Add( "RVLOfferMoveInFormReminderDateTime", getTaskEnum.RVLOfferMoveInFormReminderDateTime );
				h.Add( "RVLOfferDepositReminder", getTaskEnum.RVLOfferDepositReminder );
				h.Add( "RVLOfferMoveInReminder", getTaskEnum.RVLOfferMoveInReminder );
				h.Add( "RVLOfferMoveInProcedureReminder", getTaskEnum.RVLOfferMoveInProcedureReminder );
				h.Add( "RVLOfferPropertyDisclosureReminder", getTaskEnum.RVLOfferPropertyDisclosureReminder );
				h.Add( "RVLOfferLeadPaintReminder", getTaskEnum.RVLOfferLeadPaintReminder );
				h.Add( "RVLOfferHeatingReminder", getTaskEnum.RVLOfferHeatingReminder );
				h.Add( "RVLOfferCondoDocsReminder", getTaskEnum.RVLOfferCondoDocsReminder );
				h.Add( "RVLOfferContingencyReminder", getTaskEnum.RVLOfferContingencyReminder );
				h.Add( "RVLOfferMoveInFormReminder", getTaskEnum.RVLOfferMoveInFormReminder );
				h.Add( "RVLOfferDepositDone", getTaskEnum.RVLOfferDepositDone );
				h.Add( "RVLOfferMoveInDone", getTaskEnum.RVLOfferMoveInDone );
				h.Add( "RVLOfferMoveInProcedureDone", getTaskEnum.RVLOfferMoveInProcedureDone );
				h.Add( "RVLOfferPropertyDisclosureDone", getTaskEnum.RVLOfferPropertyDisclosureDone );
				h.Add( "RVLOfferLeadPaintDone", getTaskEnum.RVLOfferLeadPaintDone );
				h.Add( "RVLOfferHeatingDone", getTaskEnum.RVLOfferHeatingDone );
				h.Add( "RVLOfferCondoDocsDone", getTaskEnum.RVLOfferCondoDocsDone );
				h.Add( "RVLOfferContingencyDone", getTaskEnum.RVLOfferContingencyDone );
				h.Add( "RVLOfferMoveInFormDone", getTaskEnum.RVLOfferMoveInFormDone );
				getTaskMap = h;
			}

			string ret = "";
			if(task != null)
			{
				// As in the other accessors, a name absent from the map becomes null through the
				// as cast and matches no case.
				getTaskEnum? taskKey = (prop != null) ? getTaskMap[prop] as getTaskEnum? : null;
				switch(taskKey)
				{
					case getTaskEnum.RVLOfferDepositDueDate:
					case getTaskEnum.RVLOfferMoveInDueDate:
					case getTaskEnum.RVLOfferMoveInProcedureDueDate:
					case getTaskEnum.RVLOfferPropertyDisclosureDueDate:
					case getTaskEnum.RVLOfferLeadPaintDueDate:
					case getTaskEnum.RVLOfferHeatingDueDate:
					case getTaskEnum.RVLOfferCondoDocsDueDate:
					case getTaskEnum.RVLOfferContingencyDueDate:
					case getTaskEnum.RVLOfferMoveInFormDueDate:
						// Only the short date is returned, so the time part of DueDate, such as
						// the clock time set by DateTime.Now in initializeTask, is not shown.
						ret = task.DueDate.ToShortDateString();
						break;
					case getTaskEnum.RVLOfferDepositReminderDateTime:
					case getTaskEnum.RVLOfferMoveInReminderDateTime:
					case getTaskEnum.RVLOfferMoveInProcedureReminderDateTime:
					case getTaskEnum.RVLOfferPropertyDisclosureReminderDateTime:
					case getTaskEnum.RVLOfferLeadPaintReminderDateTime:
					case getTaskEnum.RVLOfferHeatingReminderDateTime:
					case getTaskEnum.RVLOfferCondoDocsReminderDateTime:
					case getTaskEnum.RVLOfferContingencyReminderDateTime:
					case getTaskEnum.RVLOfferMoveInFormReminderDateTime:
						// The reminder time is shown only while a reminder is set, so a
						// ReminderTime left over from a reminder that was switched off reads as
						// empty.
						if (task.ReminderSet)
						{
							ret = task.ReminderTime.ToShortDateString() + " " + task.ReminderTime.ToShortTimeString();
						}
						break;
					case getTaskEnum.RVLOfferDepositReminder:
					case getTaskEnum.RVLOfferMoveInReminder:
					case getTaskEnum.RVLOfferMoveInProcedureReminder:
					case getTaskEnum.RVLOfferPropertyDisclosureReminder:
					case getTaskEnum.RVLOfferLeadPaintReminder:
					case getTaskEnum.RVLOfferHeatingReminder:
					case getTaskEnum.RVLOfferCondoDocsReminder:
					case getTaskEnum.RVLOfferContingencyReminder:
					case getTaskEnum.RVLOfferMoveInFormReminder:
						if (task.ReminderSet)
						{
							ret = "checked";
						}
						else 
						{
							ret = "";
						}
						break;
					case getTaskEnum.RVLOfferDepositDone:
					case getTaskEnum.RVLOfferMoveInDone:
					case getTaskEnum.RVLOfferMoveInProcedureDone:
					case getTaskEnum.RVLOfferPropertyDisclosureDone:
					case getTaskEnum.RVLOfferLeadPaintDone:
					case getTaskEnum.RVLOfferHeatingDone:
					case getTaskEnum.RVLOfferCondoDocsDone:
					case getTaskEnum.RVLOfferContingencyDone:
					case getTaskEnum.RVLOfferMoveInFormDone:
						// Done reflects the task's Complete flag as "checked" or an empty string.
						if (task.Complete)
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

		/// <summary>
		/// Same grouping as getTaskEnum, plus RVEventSubject, which only the address handling in
		/// setProperty sends.
		/// </summary>
		private enum setTaskEnum
		{
			RVLOfferDepositDueDate,
			RVLOfferMoveInDueDate,
			RVLOfferMoveInProcedureDueDate,
			RVLOfferPropertyDisclosureDueDate,
			RVLOfferLeadPaintDueDate,
			RVLOfferHeatingDueDate,
			RVLOfferCondoDocsDueDate,
			RVLOfferContingencyDueDate,
			RVLOfferMoveInFormDueDate,
			RVLOfferDepositReminderDateTime,
			RVLOfferMoveInReminderDateTime,
			RVLOfferMoveInProcedureReminderDateTime,
			RVLOfferPropertyDisclosureReminderDateTime,
			RVLOfferLeadPaintReminderDateTime,
			RVLOfferHeatingReminderDateTime,
			RVLOfferCondoDocsReminderDateTime,
			RVLOfferContingencyReminderDateTime,
			RVLOfferMoveInFormReminderDateTime,
			RVLOfferDepositReminder,
			RVLOfferMoveInReminder,
			RVLOfferMoveInProcedureReminder,
			RVLOfferPropertyDisclosureReminder,
			RVLOfferLeadPaintReminder,
			RVLOfferHeatingReminder,
			RVLOfferCondoDocsReminder,
			RVLOfferContingencyReminder,
			RVLOfferMoveInFormReminder,
			RVLOfferDepositDone,
			RVLOfferMoveInDone,
			RVLOfferMoveInProcedureDone,
			RVLOfferPropertyDisclosureDone,
			RVLOfferLeadPaintDone,
			RVLOfferHeatingDone,
			RVLOfferCondoDocsDone,
			RVLOfferContingencyDone,
			RVLOfferMoveInFormDone,
			RVEventSubject
		}

		/// <summary>
		/// Applies one task field and returns val unchanged; a null task or an unlisted name
		/// changes nothing.
		/// </summary>
		private string setTaskProp(Outlook.TaskItem task, string prop, string val)
		{
			if(setTaskMap == null)
			{
				Hashtable h = new Hashtable(74, (float)0.5);
				h.Add( "RVLOfferDepositDueDate", setTaskEnum.RVLOfferDepositDueDate );
				h.Add( "RVLOfferMoveInDueDate", setTaskEnum.RVLOfferMoveInDueDate );
				h.Add( "RVLOfferMoveInProcedureDueDate", setTaskEnum.RVLOfferMoveInProcedureDueDate );
				h.Add( "RVLOfferPropertyDisclosureDueDate", setTaskEnum.RVLOfferPropertyDisclosureDueDate );
				h.Add( "RVLOfferLeadPaintDueDate", setTaskEnum.RVLOfferLeadPaintDueDate );
				h.Add( "RVLOfferHeatingDueDate", setTaskEnum.RVLOfferHeatingDueDate );
				h.Add( "RVLOfferCondoDocsDueDate", setTaskEnum.RVLOfferCondoDocsDueDate );
				h.Add( "RVLOfferContingencyDueDate", setTaskEnum.RVLOfferContingencyDueDate );
				h.Add( "RVLOfferMoveInFormDueDate", setTaskEnum.RVLOfferMoveInFormDueDate );
				h.Add( "RVLOfferDepositReminderDateTime", setTaskEnum.RVLOfferDepositReminderDateTime );
				h.Add( "RVLOfferMoveInReminderDateTime", setTaskEnum.RVLOfferMoveInReminderDateTime );
				h.Add( "RVLOfferMoveInProcedureReminderDateTime", setTaskEnum.RVLOfferMoveInProcedureReminderDateTime );
				h.Add( "RVLOfferPropertyDisclosureReminderDateTime", setTaskEnum.RVLOfferPropertyDisclosureReminderDateTime );
				h.Add( "RVLOfferLeadPaintReminderDateTime", setTaskEnum.RVLOfferLeadPaintReminderDateTime );
				h.Add( "RVLOfferHeatingReminderDateTime", setTaskEnum.RVLOfferHeatingReminderDateTime );
				h.Add( "RVLOfferCondoDocsReminderDateTime", setTaskEnum.RVLOfferCondoDocsReminderDateTime );
				h.Add( "RVLOfferContingencyReminderDateTime", setTaskEnum.RVLOfferContingencyReminderDateTime );
				h.Add( "RVLOfferMoveInFormReminderDateTime", setTaskEnum.RVLOfferMoveInFormReminderDateTime );
				h.Add( "RVLOfferDepositReminder", setTaskEnum.RVLOfferDepositReminder );
				h.Add( "RVLOfferMoveInReminder", setTaskEnum.RVLOfferMoveInReminder );
				h.Add( "RVLOfferMoveInProcedureReminder", setTaskEnum.RVLOfferMoveInProcedureReminder );
				h.Add( "RVLOfferPropertyDisclosureReminder", setTaskEnum.RVLOfferPropertyDisclosureReminder );
				h.Add( "RVLOfferLeadPaintReminder", setTaskEnum.RVLOfferLeadPaintReminder );
				h.Add( "RVLOfferHeatingReminder", setTaskEnum.RVLOfferHeatingReminder );
				h.Add( "RVLOfferCondoDocsReminder", setTaskEnum.RVLOfferCondoDocsReminder );
				h.Add( "RVLOfferContingencyReminder", setTaskEnum.RVLOfferContingencyReminder );
				h.Add( "RVLOfferMoveInFormReminder", setTaskEnum.RVLOfferMoveInFormReminder );
				h.Add( "RVLOfferDepositDone", setTaskEnum.RVLOfferDepositDone );
				h.Add( "RVLOfferMoveInDone", setTaskEnum.RVLOfferMoveInDone );
				h.Add( "RVLOfferMoveInProcedureDone", setTaskEnum.RVLOfferMoveInProcedureDone );
				h.Add( "RVLOfferPropertyDisclosureDone", setTaskEnum.RVLOfferPropertyDisclosureDone );
				h.Add( "RVLOfferLeadPaintDone", setTaskEnum.RVLOfferLeadPaintDone );
				h.Add( "RVLOfferHeatingDone", setTaskEnum.RVLOfferHeatingDone );
				h.Add( "RVLOfferCondoDocsDone", setTaskEnum.RVLOfferCondoDocsDone );
				h.Add( "RVLOfferContingencyDone", setTaskEnum.RVLOfferContingencyDone );
				h.Add( "RVLOfferMoveInFormDone", setTaskEnum.RVLOfferMoveInFormDone );
				h.Add( "RVEventSubject", setTaskEnum.RVEventSubject );

				setTaskMap = h;
			}
			if(task != null)
			{
				DateTime due;
				bool isReminderSet;
				setTaskEnum? taskKey = (prop != null) ? setTaskMap[prop] as setTaskEnum? : null;
				switch( taskKey )
				{
					case setTaskEnum.RVLOfferDepositDueDate:
					case setTaskEnum.RVLOfferMoveInDueDate:
					case setTaskEnum.RVLOfferMoveInProcedureDueDate:
					case setTaskEnum.RVLOfferPropertyDisclosureDueDate:
					case setTaskEnum.RVLOfferLeadPaintDueDate:
					case setTaskEnum.RVLOfferHeatingDueDate:
					case setTaskEnum.RVLOfferCondoDocsDueDate:
					case setTaskEnum.RVLOfferContingencyDueDate:
					case setTaskEnum.RVLOfferMoveInFormDueDate:
						// ReminderTime and ReminderSet are saved before DueDate changes and put
						// back afterwards, so moving the due date leaves an existing reminder at
						// the same moment, and on or off as before.
						isReminderSet = task.ReminderSet;
						due = task.ReminderTime;
						task.DueDate = Convert.ToDateTime(val);
						task.ReminderTime = due;
						task.ReminderSet = isReminderSet;
						break;
					case setTaskEnum.RVLOfferDepositReminderDateTime:
					case setTaskEnum.RVLOfferMoveInReminderDateTime:
					case setTaskEnum.RVLOfferMoveInProcedureReminderDateTime:
					case setTaskEnum.RVLOfferPropertyDisclosureReminderDateTime:
					case setTaskEnum.RVLOfferLeadPaintReminderDateTime:
					case setTaskEnum.RVLOfferHeatingReminderDateTime:
					case setTaskEnum.RVLOfferCondoDocsReminderDateTime:
					case setTaskEnum.RVLOfferContingencyReminderDateTime:
					case setTaskEnum.RVLOfferMoveInFormReminderDateTime:
						// A non-empty value turns the reminder on at that time, and an empty one
						// turns it off, so this field also drives the reminder flag. Because
						// submit applies fields in Hashtable order, a posted reminder flag that is
						// handled after this entry decides the final ReminderSet.
						if(val.Length > 0)
						{
							task.ReminderSet = true;
							task.ReminderTime = Convert.ToDateTime(val);
						}
						else
						{
							task.ReminderSet = false;
						}
						break;
					case setTaskEnum.RVLOfferDepositReminder:
					case setTaskEnum.RVLOfferMoveInReminder:
					case setTaskEnum.RVLOfferMoveInProcedureReminder:
					case setTaskEnum.RVLOfferPropertyDisclosureReminder:
					case setTaskEnum.RVLOfferLeadPaintReminder:
					case setTaskEnum.RVLOfferHeatingReminder:
					case setTaskEnum.RVLOfferCondoDocsReminder:
					case setTaskEnum.RVLOfferContingencyReminder:
					case setTaskEnum.RVLOfferMoveInFormReminder:
						// Convert.ToBoolean rejects anything but True or False, and the resulting
						// exception is collected by submit.
						task.ReminderSet = Convert.ToBoolean(val);
						break;
					case setTaskEnum.RVLOfferDepositDone:
					case setTaskEnum.RVLOfferMoveInDone:
					case setTaskEnum.RVLOfferMoveInProcedureDone:
					case setTaskEnum.RVLOfferPropertyDisclosureDone:
					case setTaskEnum.RVLOfferLeadPaintDone:
					case setTaskEnum.RVLOfferHeatingDone:
					case setTaskEnum.RVLOfferCondoDocsDone:
					case setTaskEnum.RVLOfferContingencyDone:
					case setTaskEnum.RVLOfferMoveInFormDone:
						// Complete uses the same True/False parsing, with errors collected the
						// same way.
						task.Complete = Convert.ToBoolean(val);
						break;
					// Only the address handling in setProperty sends this name; it replaces the
					// task's whole subject.
					case setTaskEnum.RVEventSubject:
						task.Subject = val;
						break;
				}
			}
			return val;
		}

		/// <summary>
		/// Pairs with getRowValue: it returns inline when no item is linked, so the block for
		/// creating one shows, and none when an item exists.
		/// </summary>
		private string getNewRowValue(object obj)
		{
			string ret;
			if (obj == null)
			{
				ret = "inline";
			}
			else
			{
				ret = "none";
			}
			return ret;
		}

		/// <summary>
		/// Returns inline when an item is linked and none otherwise, so for any item exactly one of
		/// the two blocks gets inline.
		/// </summary>
		private string getRowValue(object obj)
		{
			string ret;
			if (obj != null)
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
