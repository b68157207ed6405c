/*
 * Keeps one row of the BuyerOffers table in step with up to three Outlook calendar appointments
 * and eleven Outlook tasks, whose EntryIDs are stored in the row's own Id columns. The constructor
 * settles on a numeric offer id, inserting a fresh row when given "new", then loads that row
 * through an update query and looks up each linked Outlook item from the stored EntryIDs.
 * getProperty and setProperty take string field names and route each one to a row column, a
 * formatter, a list builder or a property of one of the Outlook items. submit applies a whole
 * posted form: it first creates or deletes linked items, then applies the values and writes the
 * row and items back. save writes back without applying anything, and delete removes the items and
 * then the row. setOfferRow must run before initializeApps, because the item lookups read their
 * EntryIDs from _offerRow.
 */
using System;
using System.Data;
using System.Reflection;
using System.Collections;
using SelroLia.Exceptions;
using SelroLia.Lists;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace SelroLia.Offers {
	/// <summary>
	/// BuyerOffer represents someone who wants to buy one of the sellers' homes
	/// </summary>
    public class BuyerOffer : IItem {
        /// <summary>
        /// Contact key of the buyer. It scopes the row lookup in setOfferRow, goes into the insert
        /// for a new offer, and is written into each newly created Outlook item as RVEventBuyerId.
        /// </summary>
        private string _contactId;
        /// <summary>
        /// RVBOfferId as a string. Once the constructor finishes it holds digits only, so it is put
        /// straight into SQL text and into each new item's RVEventItemId.
        /// </summary>
        private string _offerId;
        /// <summary>
        /// Adapter and dataset that _offerRow came from. Calling Update on it is what writes row
        /// edits, including new or cleared EntryIDs, back to the table.
        /// </summary>
        private ExternalData.UpdateQuery _upQuery;
        /// <summary>
        /// The single offer row. It holds both plain offer fields and the EntryIDs of linked
        /// Outlook items in columns such as RVBOfferInspectionId, so it is shared state for every
        /// method below.
        /// </summary>
        private DataRow _offerRow;
        /// <summary>
        /// Linked appointments. Each is null when its Id column is empty, when the lookup failed,
        /// or when submit did not post its date; getters then return "" and setters do nothing.
        /// </summary>
        private Outlook.AppointmentItem _inspectionAppt;
        private Outlook.AppointmentItem _walkThroughAppt;
        private Outlook.AppointmentItem _closingAppt;
        /// <summary>
        /// Linked tasks, with the same null rules as the appointments above.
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
        /// Services singleton, used to look up and delete Outlook items by EntryID and store id.
        /// </summary>
        private Services _serv;
        /// <summary>
        /// Either "edit" or "new", handed back unchanged by getProperty("RVNEWITEMFLAG").
        /// </summary>
        private string _newItemFlag; // hack to get xslt to work
        /// <summary>
        /// With offerId "new" it inserts a row with the next free id; any other value must parse as
        /// an integer. In both cases the row is then loaded and its linked Outlook items are
        /// fetched.
        /// </summary>
        public BuyerOffer(string contactId,string offerId) {
            _contactId = contactId;
            _offerId = offerId;

            // Default for an existing offer; replaced by "new" only after a row is inserted below.
            _newItemFlag = "edit";
            if(_offerId.Equals("new")) {
                ExternalData exData = ExternalData.getInstance();
                // The new id is the largest existing RVBOfferId plus one. An empty table yields
                // DBNull from max(), which gives "1"; a maximum of 7 gives "8".
                DataSet ds = exData.query("select max(RVBOfferId) as maxId from BuyerOffers");
                DataRow row = ds.Tables[0].Rows[0];
                if(row["maxId"]==System.DBNull.Value) {
                    _offerId="1";
                }else {
                    // The unboxing cast only succeeds when the provider returns max() as a boxed
                    // int; any other numeric type throws InvalidCastException.
                    int tmp = (int)(row["maxId"]);
                    tmp++;
                    _offerId=tmp.ToString();
                }
                // Starts the row with status Initial, an empty address and RVBOfferInitialized
                // false. submit later sets that flag to true. The contact id is quote-escaped, and
                // _offerId is a generated number here.
                exData.execute("insert into BuyerOffers(contactId,RVBOfferId,RVBOfferStatus,RVBOfferAddress,RVBOfferInitialized) VALUES('"+escapeSql(_contactId)+"','"+_offerId+"','Initial','',false)");
                _newItemFlag = "new";
            }else {
                int parsedId;
                // NumberStyles.Integer allows surrounding whitespace and a leading sign. Text that
                // does not parse gets the same error as a row that is not found.
                if(_offerId == null || !Int32.TryParse(_offerId, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out parsedId)) {
                    throw new BaseException("Could not find the buyer's offer");
                }
                // Stores the canonical form of the number, so " 012" becomes "12". This is the
                // text that setOfferRow and delete put directly into their SQL.
                _offerId = parsedId.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            // Must be assigned before initializeApps, whose lookups go through _serv.
            _serv = Services.getInstance();
            // Loads _offerRow, or throws when no row matches both the contact and the id.
            setOfferRow();
            // Only fetches items whose EntryIDs are already stored; it never creates new ones.
            initializeApps();
        } // public BuyerOffer(string contactId,string offerId) {
        
        /// <summary>
        /// Deletes each linked item that is not null, then deletes the table row. An item that
        /// failed to load earlier is null here and is skipped, not deleted.
        /// </summary>
        public void delete() {
            deleteAppt(_inspectionAppt);
            deleteAppt(_walkThroughAppt);
            deleteAppt(_closingAppt);
            deleteTask(_earnestMoneyTask);
            deleteTask(_moveInTask);
            deleteTask(_moveInProcedureTask);
            deleteTask(_attorneyReviewTask);
            deleteTask(_propertyDisclosureTask);
            deleteTask(_leadPaintTask);
            deleteTask(_heatingTask);
            deleteTask(_zoningTask);
            deleteTask(_condoDocsTask);
            deleteTask(_contingencyTask);
            deleteTask(_moveInFormTask);

            // Only the id is matched here, not the contact. _offerId holds digits only after the
            // constructor.
            string sql = "DELETE FROM BuyerOffers WHERE [RVBOfferId] = " + _offerId;
            ExternalData.getInstance().execute(sql);
        } // public void delete() {
        
        /// <summary>
        /// Turns a field name into display text. List names call getProperty again to fetch the
        /// matching stored value and hand it to ListFactory.getList. Money, date and percent
        /// columns go through formatters. Outlook-backed names read the linked item, and every
        /// other name reads the row column directly.
        /// </summary>
        public string getProperty(string prop) {
            switch(prop) {
                case "RVBOfferListingAgentList":
                    // For example, RVBOfferListingAgentList first reads RVBOfferListingAgentId
                    // through the default case and passes that value along with the agent list
                    // type.
                    return (ListFactory.getInstance()).getList(ListConstants.ListTypes.AgentList,getProperty("RVBOfferListingAgentId"));
                case "RVBOfferSellingAgentList":    
                    return (ListFactory.getInstance()).getList(ListConstants.ListTypes.AgentList,getProperty("RVBOfferSellingAgentId"));
                case "RVBOfferAttorneyList":
                    return (ListFactory.getInstance()).getList(ListConstants.ListTypes.AttorneyContactList,getProperty("RVBOfferAttorneyId"));
                case "RVBOfferStateList":
                    return (ListFactory.getInstance()).getList(ListConstants.ListTypes.StateList,getProperty("RVBOfferState"));
                case "RVBOfferInitialOffer":
                case "RVBOfferAcceptedPrice":
                case "RVBOfferCommissionAmount":
                case "RVBOfferInitialEarnestMoney":
                case "RVBOfferAdditionalEarnestMoney":
                    // Formats the raw column value, which may be DBNull, through the money
                    // formatter. setProperty undoes this with unformatString on the way back in.
                    return SelroLia.FieldFormatters.FieldFormatterFactory.getInstance().getFormatter(SelroLia.FieldFormatters.FieldFormatterFactory.Format.MoneyField).formatString(_offerRow[prop]);
                case "RVBOfferDate":
                case "RVBOfferAcceptedDate":
                    return SelroLia.FieldFormatters.FieldFormatterFactory.getInstance().getFormatter(SelroLia.FieldFormatters.FieldFormatterFactory.Format.DateField).formatString(_offerRow[prop]);
                case "RVBOfferCommissionPercentage":
                    return SelroLia.FieldFormatters.FieldFormatterFactory.getInstance().getFormatter(SelroLia.FieldFormatters.FieldFormatterFactory.Format.PercentField).formatString(_offerRow[prop]);
                case "RVBOfferStatusList":
                    return (ListFactory.getInstance()).getList(ListConstants.ListTypes.BuyerOfferStatusList,getProperty("RVBOfferStatus"));
                case "RVBOfferInspectionDateTime":
                case "RVBOfferInspectionReminder":
                case "RVBOfferInspectionEndTime":
                case "RVBOfferInspectionReminderTime":
                    // These four read Start, End, the reminder flag or the reminder minutes from
                    // the inspection appointment, and give "" when there is none.
                    return getApptProp(_inspectionAppt, prop);
                case "RVBOfferInspectionRow":   
                    // Row and NewRow return opposite display values: Row is "inline" when the item
                    // exists, NewRow is "inline" when it does not.
                    return getRowValue(_inspectionAppt);               
                case "RVBOfferInspectionNewRow":
                    return getNewRowValue(_inspectionAppt);                
                case "RVBOfferInspectionReminderTimeList":
                    // The list is built around the current reminder minutes, read as text through
                    // getApptProp.
                    return (ListFactory.getInstance()).getList(ListConstants.ListTypes.EventReminderTimeList,getProperty("RVBOfferInspectionReminderTime"));
                case "RVBOfferInspectionEndTimeList":
                    return (ListFactory.getInstance()).getList(ListConstants.ListTypes.CalHoursList,getProperty("RVBOfferInspectionEndTime"));
                case "RVBOfferClosingDateTime":
                case "RVBOfferClosingReminder":
                case "RVBOfferClosingEndTime":
                case "RVBOfferClosingReminderTime":
                    return getApptProp(_closingAppt, prop);
                case "RVBOfferClosingRow": 
                    return getRowValue(_closingAppt);                 
                case "RVBOfferClosingNewRow":
                    return getNewRowValue(_closingAppt);
                case "RVBOfferClosingReminderTimeList":
                    return (ListFactory.getInstance()).getList(ListConstants.ListTypes.EventReminderTimeList,getProperty("RVBOfferClosingReminderTime"));
                case "RVBOfferClosingEndTimeList":
                    return (ListFactory.getInstance()).getList(ListConstants.ListTypes.CalHoursList,getProperty("RVBOfferClosingEndTime"));
                case "RVBOfferWalkThroughDateTime":
                case "RVBOfferWalkThroughReminder":
                case "RVBOfferWalkThroughEndTime":
                case "RVBOfferWalkThroughReminderTime":
                    return getApptProp(_walkThroughAppt, prop);
                case "RVBOfferWalkThroughRow":
                    return getRowValue(_walkThroughAppt); 
                case "RVBOfferWalkThroughNewRow":
                    return getNewRowValue(_walkThroughAppt);
                case "RVBOfferWalkThroughReminderTimeList":
                    return (ListFactory.getInstance()).getList(ListConstants.ListTypes.EventReminderTimeList,getProperty("RVBOfferWalkThroughReminderTime"));
                case "RVBOfferWalkThroughEndTimeList":
                    return (ListFactory.getInstance()).getList(ListConstants.ListTypes.CalHoursList,getProperty("RVBOfferWalkThroughEndTime"));
                case "RVBOfferEarnestMoneyDueDate":
                case "RVBOfferEarnestMoneyReminder":
                case "RVBOfferEarnestMoneyReminderDateTime":
                case "RVBOfferEarnestMoneyDone":
                    // Due date, reminder flag, reminder time and completion of the earnest money
                    // task are read through getTaskProp; each gives "" when the task is null.
                    return getTaskProp(_earnestMoneyTask,prop);
                case "RVBOfferEarnestMoneyTaskNewRow":
                    return getNewRowValue(_earnestMoneyTask); 
                case "RVBOfferEarnestMoneyTaskRow":
                    return getRowValue(_earnestMoneyTask);
                case "RVBOfferMoveInDueDate":
                case "RVBOfferMoveInReminder":
                case "RVBOfferMoveInReminderDateTime":
                case "RVBOfferMoveInDone":
                    return getTaskProp(_moveInTask,prop);
                case "RVBOfferMoveInTaskNewRow":
                    return getNewRowValue(_moveInTask); 
                case "RVBOfferMoveInTaskRow":
                    return getRowValue(_moveInTask);
                case "RVBOfferMoveInProcedureDueDate":
                case "RVBOfferMoveInProcedureReminder":
                case "RVBOfferMoveInProcedureReminderDateTime":
                case "RVBOfferMoveInProcedureDone":               
                    return getTaskProp(_moveInProcedureTask,prop);
                case "RVBOfferMoveInProcedureTaskNewRow":               
                    return getNewRowValue(_moveInProcedureTask); 
                case "RVBOfferMoveInProcedureTaskRow":
                    return getRowValue(_moveInProcedureTask);
                case "RVBOfferAttorneyReviewDueDate":
                case "RVBOfferAttorneyReviewReminder":
                case "RVBOfferAttorneyReviewReminderDateTime":
                case "RVBOfferAttorneyReviewDone":               
                    return getTaskProp(_attorneyReviewTask,prop);
                case "RVBOfferAttorneyReviewTaskNewRow":               
                    return getNewRowValue(_attorneyReviewTask); 
                case "RVBOfferAttorneyReviewTaskRow":
                    return getRowValue(_attorneyReviewTask);   
                case "RVBOfferPropertyDisclosureDueDate":
                case "RVBOfferPropertyDisclosureReminder":
                case "RVBOfferPropertyDisclosureReminderDateTime":
                case "RVBOfferPropertyDisclosureDone":
                    return getTaskProp(_propertyDisclosureTask,prop);
                case "RVBOfferPropertyDisclosureTaskNewRow":
                    return getNewRowValue(_propertyDisclosureTask); 
                case "RVBOfferPropertyDisclosureTaskRow":
                    return getRowValue(_propertyDisclosureTask);  
                case "RVBOfferLeadPaintDueDate":
                case "RVBOfferLeadPaintReminder":
                case "RVBOfferLeadPaintReminderDateTime":
                case "RVBOfferLeadPaintDone":
                    return getTaskProp(_leadPaintTask,prop);
				case "RVBOfferLeadPaintTaskNewRow":
                    return getNewRowValue(_leadPaintTask); 
                case "RVBOfferLeadPaintTaskRow":
                    return getRowValue(_leadPaintTask);    
                case "RVBOfferHeatingDueDate":
                case "RVBOfferHeatingReminder":
                case "RVBOfferHeatingReminderDateTime":
                case "RVBOfferHeatingDone":
                    return getTaskProp(_heatingTask,prop);
				case "RVBOfferHeatingTaskNewRow":
                    return getNewRowValue(_heatingTask); 
                case "RVBOfferHeatingTaskRow":
                    return getRowValue(_heatingTask);       
                case "RVBOfferZoningDueDate":
                case "RVBOfferZoningReminder":
                case "RVBOfferZoningReminderDateTime":
                case "RVBOfferZoningDone":
                    return getTaskProp(_zoningTask,prop);
				case "RVBOfferZoningTaskNewRow":
                    return getNewRowValue(_zoningTask); 
                case "RVBOfferZoningTaskRow":
                    return getRowValue(_zoningTask);     
                case "RVBOfferCondoDocsDueDate":
                case "RVBOfferCondoDocsReminder":
                case "RVBOfferCondoDocsReminderDateTime":
                case "RVBOfferCondoDocsDone":
                    return getTaskProp(_condoDocsTask,prop);
				case "RVBOfferCondoDocsTaskNewRow":
                    return getNewRowValue(_condoDocsTask); 
                case "RVBOfferCondoDocsTaskRow":
                    return getRowValue(_condoDocsTask);  
                case "RVBOfferContingencyDueDate":
                case "RVBOfferContingencyReminder":
                case "RVBOfferContingencyReminderDateTime":
                case "RVBOfferContingencyDone":
                    return getTaskProp(_contingencyTask,prop);
				case "RVBOfferContingencyTaskNewRow":
                    return getNewRowValue(_contingencyTask); 
                case "RVBOfferContingencyTaskRow":
                    return getRowValue(_contingencyTask);     
                case "RVBOfferMoveInFormDueDate":
                case "RVBOfferMoveInFormReminder":
                case "RVBOfferMoveInFormReminderDateTime":
                case "RVBOfferMoveInFormDone":
                    return getTaskProp(_moveInFormTask,prop);
				case "RVBOfferMoveInFormTaskNewRow":
                    return getNewRowValue(_moveInFormTask); 
                case "RVBOfferMoveInFormTaskRow":
                    return getRowValue(_moveInFormTask);    
                case "RVBOfferMapUrl":
                    // Read from application options, not from the offer row.
                    return Options.getInstance().getOption("mapUrl").ToString();
                case "RVNEWITEMFLAG":
                    return _newItemFlag;
                default:
                    // Any other name must be a column of BuyerOffers, or the DataRow indexer
                    // throws ArgumentException. A DBNull value turns into "".
                    return _offerRow[prop].ToString();
            }
        } // public string getProperty(string prop) {
        
        /// <summary>
        /// Writes the row first, then saves each linked item that is not null. No form values are
        /// applied here.
        /// </summary>
        public void save() {
            _upQuery.adapter.Update(_upQuery.ds);
            saveAppt(_inspectionAppt);
            saveAppt(_inspectionAppt);
            saveAppt(_walkThroughAppt);
            saveAppt(_closingAppt);
            saveTask(_earnestMoneyTask);
            saveTask(_moveInTask);
            saveTask(_moveInProcedureTask);
            saveTask(_attorneyReviewTask);
            saveTask(_propertyDisclosureTask);
            saveTask(_leadPaintTask);
            saveTask(_heatingTask);
            saveTask(_zoningTask);
            saveTask(_condoDocsTask);
            saveTask(_contingencyTask);
            saveTask(_moveInFormTask);
        } // public void save() {
        
        /// <summary>
        /// Applies a posted form. Items are created or deleted first, then values are applied, and
        /// the row and items are written only when every value was accepted.
        /// </summary>
        public void submit(Hashtable atts) {
            string error = "";
            // Must come first: it creates items for newly posted dates and nulls out cleared ones,
            // so the setProperty calls below reach the right items.
            initializeApps(atts);

            // The start dates are applied before all other fields because setApptProp builds an
            // end time from the appointment's Start date, and Hashtable enumeration order is not
            // defined.
            ArrayList dateFields = new ArrayList(3);
            dateFields.Add("RVBOfferInspectionDateTime");
            dateFields.Add("RVBOfferWalkThroughDateTime");
            dateFields.Add("RVBOfferClosingDateTime");
            foreach(string dateProp in dateFields) {
                if(atts.Contains(dateProp)) {
                    setProperty(dateProp,atts[dateProp].ToString());        
                    // Removed so the general loop below does not apply the start date a second
                    // time.
                    atts.Remove(dateProp);
                }   // if(atts.Contains(dateProp)) {
            }   // foreach(string dateProp in dateFields) {
            
            // Each remaining field is applied on its own; one failure does not stop the others.
            // With two bad dates, error ends up holding two messages, one per line.
            IDictionaryEnumerator enu = atts.GetEnumerator();
            while(enu.MoveNext()) {
                try {
                    setProperty(enu.Key.ToString(),enu.Value.ToString());
                }catch(Exception ex) {
                    error+=ex.Message+"\n";
                }
            } // while(enu.MoveNext()) {
            
            // This throws before the row is updated, so the row edits stay in memory only. Items
            // that initializeApp or initializeTask created have already been saved to Outlook at
            // this point.
            if(error.Length > 0) {
                throw new BaseException(error);
            } // if(error.Length > 0) {
            // if there weren't any errors set that this offer has been initialized
            setProperty("RVBOfferInitialized","true");                                                                                       
            // Also writes any EntryIDs that initializeApps stored in or cleared from the row.
            _upQuery.adapter.Update(_upQuery.ds);
            saveAppt(_inspectionAppt);
            saveAppt(_walkThroughAppt);
            saveAppt(_closingAppt);
            saveTask(_earnestMoneyTask);
            saveTask(_moveInTask);
            saveTask(_moveInProcedureTask);
            saveTask(_attorneyReviewTask);
            saveTask(_propertyDisclosureTask);
            saveTask(_leadPaintTask);
            saveTask(_heatingTask);
            saveTask(_zoningTask);
            saveTask(_condoDocsTask);
            saveTask(_contingencyTask);
            saveTask(_moveInFormTask);
        } // public void submit(Hashtable atts) {
        
        /// <summary>
        /// Stores one form value. Display-only names are ignored, and the rest go to a column, a
        /// formatter or a linked Outlook item. Anything not matched is written raw into a column of
        /// the same name.
        /// </summary>
        public void setProperty(string prop,string val) {
            switch(prop) {
                // These names only exist for display or identity. They are dropped so a posted
                // form that echoes them back does not write them as columns.
                case "RVCONTACTENTRYID":
                case "RVBOfferId":
                case "RVBOfferInspectionRow":
                case "RVBOfferInspectionNewRow":
                case "RVBOfferInspectionEndTimeList":                                
                case "RVBOfferClosingRow":
                case "RVBOfferClosingNewRow":
                case "RVBOfferClosingEndTimeList":
                case "RVBOfferWalkThroughRow":
                case "RVBOfferWalkThroughNewRow":
                case "RVBOfferWalkThroughEndTimeList":
                case "RVBOfferEarnestMoneyTaskRow":
                case "RVBOfferEarnestMoneyTaskNewRow":
                case "RVBOfferMoveInTaskRow":
                case "RVBOfferMoveInTaskNewRow":
                case "RVBOfferMoveInProcedureTaskRow":
                case "RVBOfferMoveInProcedureTaskNewRow":
                case "RVBOfferAttorneyReviewTaskRow":
                case "RVBOfferAttorneyReviewTaskNewRow":
                case "RVBOfferPropertyDisclosureTaskRow":
                case "RVBOfferPropertyDisclosureTaskNewRow":
                case "RVBOfferLeadPaintTaskRow":
                case "RVBOfferLeadPaintTaskNewRow":
                case "RVBOfferHeatingTaskRow":
                case "RVBOfferHeatingTaskNewRow":
                case "RVBOfferZoningTaskRow":
                case "RVBOfferZoningTaskNewRow":
                case "RVBOfferCondoDocsTaskRow":
                case "RVBOfferCondoDocsTaskNewRow":
                case "RVBOfferContingencyTaskRow":
                case "RVBOfferContingencyTaskNewRow":
                case "RVBOfferMoveInFormTaskRow":
                case "RVBOfferMoveInFormTaskNewRow":
                    break;
                case "RVBOfferInitialOffer":
                case "RVBOfferAcceptedPrice":
                case "RVBOfferInitialEarnestMoney":
                case "RVBOfferAdditionalEarnestMoney":
                case "RVBOfferCommissionAmount":
                    // The money formatter parses the display text back into the stored form before
                    // it is put in the column.
                    _offerRow[prop] = SelroLia.FieldFormatters.FieldFormatterFactory.getInstance().getFormatter(SelroLia.FieldFormatters.FieldFormatterFactory.Format.MoneyField).unformatString(val);
                    break;
                case "RVBOfferDate":
                case "RVBOfferAcceptedDate":
                    // When the date text does not parse to a value (null), the column keeps its
                    // old date instead of being cleared.
                    object date = SelroLia.FieldFormatters.FieldFormatterFactory.getInstance().getFormatter(SelroLia.FieldFormatters.FieldFormatterFactory.Format.DateField).unformatString(val);
                    if(date != null) {
                        _offerRow[prop] = date;
                    } // if(date != null) {
                    break;
                case "RVBOfferCommissionPercentage":
                    _offerRow[prop] = SelroLia.FieldFormatters.FieldFormatterFactory.getInstance().getFormatter(SelroLia.FieldFormatters.FieldFormatterFactory.Format.PercentField).unformatString(val);
                    break;
                case "RVBOfferInspectionDateTime":
                case "RVBOfferInspectionReminder":
                case "RVBOfferInspectionEndTime":
                case "RVBOfferInspectionReminderTime":
                    // Shared by the four inspection fields; setApptProp picks the action from the
                    // field name.
                    setApptProp(_inspectionAppt, prop, val);                   
                    break;
                case "RVBOfferClosingDateTime":
                case "RVBOfferClosingReminder":
                case "RVBOfferClosingEndTime":
                case "RVBOfferClosingReminderTime":
                    setApptProp(_closingAppt, prop, val);                   
                    break;                    
                case "RVBOfferWalkThroughDateTime":
                case "RVBOfferWalkThroughReminder":
                case "RVBOfferWalkThroughEndTime":
                case "RVBOfferWalkThroughReminderTime":
                    setApptProp(_walkThroughAppt, prop, val);
                    break;                    
                case "RVBOfferEarnestMoneyDueDate":
                case "RVBOfferEarnestMoneyReminder":
                case "RVBOfferEarnestMoneyReminderDateTime":
                case "RVBOfferEarnestMoneyDone":
                    // setTaskProp picks the action from the field name; for a null task the value
                    // is ignored.
                    setTaskProp(_earnestMoneyTask,prop,val);
                    break;
                case "RVBOfferMoveInDueDate":
                case "RVBOfferMoveInReminder":
                case "RVBOfferMoveInReminderDateTime":
                case "RVBOfferMoveInDone":
                    setTaskProp(_moveInTask,prop,val);
                    break;
                case "RVBOfferMoveInProcedureDueDate":
                case "RVBOfferMoveInProcedureReminder":
                case "RVBOfferMoveInProcedureReminderDateTime":
                case "RVBOfferMoveInProcedureDone":
                    setTaskProp(_moveInProcedureTask,prop,val);
                    break;
                case "RVBOfferAttorneyReviewDueDate":
                case "RVBOfferAttorneyReviewReminder":
                case "RVBOfferAttorneyReviewReminderDateTime":
                case "RVBOfferAttorneyReviewDone":
                    setTaskProp(_attorneyReviewTask,prop,val);
                    break;
                case "RVBOfferPropertyDisclosureDueDate":
                case "RVBOfferPropertyDisclosureReminder":
                case "RVBOfferPropertyDisclosureReminderDateTime":
                case "RVBOfferPropertyDisclosureDone":
                    setTaskProp(_propertyDisclosureTask,prop,val);
                    break;
                case "RVBOfferLeadPaintDueDate":
                case "RVBOfferLeadPaintReminder":
                case "RVBOfferLeadPaintReminderDateTime":
                case "RVBOfferLeadPaintDone":
                    setTaskProp(_leadPaintTask,prop,val);
                    break;
                case "RVBOfferHeatingDueDate":
                case "RVBOfferHeatingReminder":
                case "RVBOfferHeatingReminderDateTime":
                case "RVBOfferHeatingDone":
                    setTaskProp(_heatingTask,prop,val);
                    break;
                case "RVBOfferZoningDueDate":
                case "RVBOfferZoningReminder":
                case "RVBOfferZoningReminderDateTime":
                case "RVBOfferZoningDone":
                    setTaskProp(_zoningTask,prop,val);
                    break;
                case "RVBOfferCondoDocsDueDate":
                case "RVBOfferCondoDocsReminder":
                case "RVBOfferCondoDocsReminderDateTime":
                case "RVBOfferCondoDocsDone":
                    setTaskProp(_condoDocsTask,prop,val);
                    break;
                case "RVBOfferContingencyDueDate":
                case "RVBOfferContingencyReminder":
                case "RVBOfferContingencyReminderDateTime":
                case "RVBOfferContingencyDone":
                    setTaskProp(_contingencyTask,prop,val);
                    break;
                case "RVBOfferMoveInFormDueDate":
                case "RVBOfferMoveInFormReminder":
                case "RVBOfferMoveInFormReminderDateTime":
                case "RVBOfferMoveInFormDone":
                    setTaskProp(_moveInFormTask,prop,val);
                    break;
                
                // Besides the column, the address renames and relocates every linked item that
                // exists. Appointments get both subject and location; tasks get only the subject.
                // Null items are skipped inside the setters.
                case "RVBOfferAddress":
                    _offerRow[prop] = val;
                    setApptProp(_inspectionAppt,"RVEventSubject","Inspection at "+val);
                    setApptProp(_inspectionAppt,"RVEventLocation",val);
                    setApptProp(_closingAppt,"RVEventSubject","Closing for "+val);
                    setApptProp(_closingAppt,"RVEventLocation",val);
                    setApptProp(_walkThroughAppt,"RVEventSubject","Final Walk Through for "+val);
                    setApptProp(_walkThroughAppt,"RVEventLocation",val);
                    setTaskProp(_earnestMoneyTask,"RVEventSubject","Earnest Money Due for "+val);
                    setTaskProp(_moveInTask,"RVEventSubject","Move Out of "+val);
                    setTaskProp(_moveInProcedureTask,"RVEventSubject","Move In Procedure for "+val);
                    setTaskProp(_attorneyReviewTask,"RVEventSubject","Attorney Review for "+val);
                    setTaskProp(_propertyDisclosureTask,"RVEventSubject","Property Disclosure for "+val);
                    setTaskProp(_leadPaintTask,"RVEventSubject","Lead Paint Disclosure for "+val);
                    setTaskProp(_heatingTask,"RVEventSubject","Heating Disclosure for "+val);
                    setTaskProp(_zoningTask,"RVEventSubject","Zoning Disclosure for "+val);
                    setTaskProp(_condoDocsTask,"RVEventSubject","Condo Docs for "+val);
                    setTaskProp(_contingencyTask,"RVEventSubject","Contingencies Docs for "+val);
                    setTaskProp(_moveInFormTask,"RVEventSubject","Move In Form for "+val);
                    break;
                default:
                    // A name that is not a column throws here, and submit collects that message as
                    // one of its errors.
                    _offerRow[prop] = val;
                    break;
            } // switch(prop) {            
        } // public void setProperty(string prop,string val) {
        
        
        /// Offer related methods
        private void setOfferRow() {
            // Loads the offer through an updatable query that must match both the contact and the
            // numeric id. _upQuery is kept so that save and submit can write the row back later.
            ExternalData exData = ExternalData.getInstance();
            _upQuery = exData.updateQuery("select * from BuyerOffers where contactId='"+escapeSql(_contactId)+"' and RVBOfferId="+_offerId);   
            // A result with no table or no row counts as not found; when several rows match, only
            // the first is used.
            if(_upQuery.ds.Tables.Count < 1 || 
                _upQuery.ds.Tables[0].Rows.Count < 1) {
                throw new BaseException("Could not find the buyer's offer");
            } // if(_upQuery.ds.Tables.Count < 1 || 
            _offerRow=_upQuery.ds.Tables[0].Rows[0];    
        } // private void setOfferRow() {
        
        
        /// calendar and task related methods
        private void initializeApps(Hashtable atts) {
            // The address is read before any posted values are applied, so new items get subjects
            // from the stored address. If the form also changes the address, setProperty renames
            // them afterwards.
            string address = getProperty("RVBOfferAddress");
            // A posted inspection date key is taken as the sign that the full scheduling form was
            // sent. Only then is each item created, kept or removed to match the posted fields.
            if(atts.Contains("RVBOfferInspectionDateTime")) {
                // Each call returns null when its date key is absent or empty; an empty value also
                // clears the stored EntryID and deletes the item.
                _inspectionAppt = initializeApp("RVBOfferInspectionId", atts, "RVBOfferInspectionDateTime","Inspection at " + address,"Inspection");
                _walkThroughAppt = initializeApp("RVBOfferWalkThroughId", atts,"RVBOfferWalkThroughDateTime", "Final Walk Through for " + address,"Final Walk Through");
                _closingAppt = initializeApp("RVBOfferClosingId",atts,"RVBOfferClosingDateTime","Closing for " + address, "Closing");
                // Tasks go through initializeTask, which decides from the due date key in the same
                // way.
                _earnestMoneyTask = initializeTask("RVBOfferEarnestMoneyId",atts,"RVBOfferEarnestMoneyDueDate","Total Earnest Money Due for " + address, "Earnest Money");
                _moveInTask = initializeTask("RVBOfferMoveInId",atts,"RVBOfferMoveInDueDate","Move Out Date for " + address, "Move In Date");
                _moveInProcedureTask = initializeTask("RVBOfferMoveInProcedureId",atts,"RVBOfferMoveInProcedureDueDate","Move In Procedure for " + address, "Move In Procedure");
                _attorneyReviewTask = initializeTask("RVBOfferAttorneyReviewId",atts,"RVBOfferAttorneyReviewDueDate","Attorney Review for " + address, "Attorney Review");
                _propertyDisclosureTask = initializeTask("RVBOfferPropertyDisclosureId",atts,"RVBOfferPropertyDisclosureDueDate","Property Disclosure for " + address, "Property Disclosure");
                _leadPaintTask = initializeTask("RVBOfferLeadPaintId",atts,"RVBOfferLeadPaintDueDate","Lead Paint Disclosure for " + address, "Lead Paint Disclosure");
                _heatingTask = initializeTask("RVBOfferHeatingId",atts,"RVBOfferHeatingDueDate","Heating Disclosure for " + address, "Heating Disclosure");
                _zoningTask = initializeTask("RVBOfferZoningId",atts,"RVBOfferZoningDueDate","Zoning Disclosure for " + address, "Zoning Disclosure");
                _condoDocsTask = initializeTask("RVBOfferCondoDocsId",atts,"RVBOfferCondoDocsDueDate","Condo Docs for " + address, "Condo Docs");
                _contingencyTask = initializeTask("RVBOfferContingencyId",atts,"RVBOfferContingencyDueDate","Contingencies Docs for " + address, "Contingencies Docs");
                _moveInFormTask = initializeTask("RVBOfferMoveInFormId",atts,"RVBOfferMoveInFormDueDate","Move In Form for " + address, "Move In Forms");
            }else {
                // Without the inspection date key, only the already linked items are loaded.
                initializeApps();
            }
        } // private void initializeApps(Hashtable atts) {

        /// <summary>
        /// Fills every item field from the EntryIDs stored in the row. A missing or failed lookup
        /// leaves that field null.
        /// </summary>
        private void initializeApps() {
            _inspectionAppt = getAppointment("RVBOfferInspectionId");
            _walkThroughAppt = getAppointment("RVBOfferWalkThroughId");
            _closingAppt = getAppointment("RVBOfferClosingId");
            _earnestMoneyTask = getTask("RVBOfferEarnestMoneyId");
            _moveInTask = getTask("RVBOfferMoveInId");
            _moveInProcedureTask = getTask("RVBOfferMoveInProcedureId");
            _attorneyReviewTask = getTask("RVBOfferAttorneyReviewId");
            _propertyDisclosureTask = getTask("RVBOfferPropertyDisclosureId");
            _leadPaintTask = getTask("RVBOfferLeadPaintId");
            _heatingTask = getTask("RVBOfferHeatingId");
            _zoningTask = getTask("RVBOfferZoningId");
            _condoDocsTask = getTask("RVBOfferCondoDocsId");
            _contingencyTask = getTask("RVBOfferContingencyId");
            _moveInFormTask = getTask("RVBOfferMoveInFormId");
        } // private void initializeApps() {

        /// <summary>
        /// Returns null and changes nothing when attName is not posted. An empty posted value
        /// clears the column and deletes the stored item. Otherwise it returns the stored
        /// appointment, creating, saving and linking a new one when there is none.
        /// </summary>
        private Outlook.AppointmentItem initializeApp(string apptCol, Hashtable atts, string attName, string subject, string eventType) {
            // A DBNull or non-string column value comes back as null here, which is then treated
            // as no stored item.
            string apptId = _offerRow[apptCol] as string;
            Outlook.AppointmentItem appt = null;
            if(atts.Contains(attName)) {
                // if time is null or empty get rid of the event
                string time = atts[attName] as string;
                if(time == null || time.Length == 0) {
                    // Clearing the column unlinks the item from the row; the change reaches the
                    // table on the next Update.
                    _offerRow[apptCol] = "";
                    _serv.deleteApp(apptId);
                    appt = null;
                }else {
                    if(apptId != null && apptId.Length > 0) {
                        // Unlike getAppointment, this lookup has no try/catch, so any exception
                        // from it reaches submit's caller.
                        appt = _serv.getAppointment(apptId,_serv.getCalendarFolderStoreId());
                    } // if(apptId != null) {
                    // A new appointment is made when no EntryID was stored or the lookup returned
                    // null.
                    if(appt == null) {    
                        Outlook.MAPIFolder calFolder = Services.getInstance().getCalendarFolder();
                        appt = (Outlook.AppointmentItem)calFolder.Items.Add("IPM.Appointment");
                        appt.ReminderSet = false;
                        // Round-tripping today's short date string yields today at midnight. This
                        // is only a starting value until submit applies the posted start date.
                        appt.Start = Convert.ToDateTime(System.DateTime.Now.ToShortDateString());
                        appt.Subject = subject;
                        appt.Location = getProperty("RVBOfferAddress");
                        Outlook.UserProperties props = appt.UserProperties;
                        // The third argument adds each property to the folder's fields. Buyer id,
                        // empty seller id, event type, offer id and the group "Buyer Offers" tie
                        // the appointment back to this offer.
                        Outlook.UserProperty prop = props.Add("RVEventBuyerId",Outlook.OlUserPropertyType.olText,true,System.Reflection.Missing.Value);
                        prop.Value = _contactId;
                        prop = props.Add("RVEventSellerId",Outlook.OlUserPropertyType.olText,true,System.Reflection.Missing.Value);
                        prop.Value = "";
                        prop = props.Add("RVEventType",Outlook.OlUserPropertyType.olText,true,System.Reflection.Missing.Value);
                        prop.Value = eventType;
                        prop = props.Add("RVEventItemId",Outlook.OlUserPropertyType.olText,true,System.Reflection.Missing.Value);
                        prop.Value = _offerId;
                        prop = props.Add("RVEventGroup",Outlook.OlUserPropertyType.olText,true,System.Reflection.Missing.Value);
                        prop.Value = "Buyer Offers";
                        // The item is saved before its EntryID is read, because a new Outlook item
                        // only gets an EntryID once it is saved.
                        appt.Save();
                        // Storing the EntryID links the item to the row, so initializeApps and
                        // getAppointment can find it again.
                        _offerRow[apptCol] = appt.EntryID;
                    } // if(appt == null) {
                } // if(time == null || time.Length == 0) {
            } // if(atts.Contains(attName)) {
            return appt;
        } // private Outlook.AppointmentItem initializeApp(string apptCol, Hashtable atts, string attName, string subject, string eventType) {
        
        /// <summary>
        /// Same decision as initializeApp, in a different order. An existing taskId is looked up
        /// with no null fallback, and a new task is created only when the column is empty.
        /// </summary>
        private Outlook.TaskItem initializeTask(string taskCol, Hashtable atts, string attName, string subject, string eventType) {
            string taskId = _offerRow[taskCol] as string;
            Outlook.TaskItem task = null;
            if(atts.Contains(attName)) {
                // if time is null or empty get rid of the event
                string time = atts[attName] as string;
                if(time == null || time.Length == 0) {
                    _offerRow[taskCol] = "";
                    _serv.deleteTask(taskId);
                    task = null;
                }else if(taskId == null || taskId.Length == 0) {
                    Outlook.MAPIFolder taskFolder = Services.getInstance().getTaskFolder();
                    task = (Outlook.TaskItem)taskFolder.Items.Add("IPM.Task");
                    task.ReminderSet = false;
                    // Due date starts as the current moment; a posted due date replaces it in
                    // submit.
                    task.DueDate = System.DateTime.Now;
                    task.Subject = subject;
                    Outlook.UserProperties props = task.UserProperties;
                    // Same five user properties as for appointments, marking the task as part of
                    // this buyer's offer.
                    Outlook.UserProperty prop = props.Add("RVEventBuyerId",Outlook.OlUserPropertyType.olText,true,System.Reflection.Missing.Value);
                    prop.Value = _contactId;
                    prop = props.Add("RVEventSellerId",Outlook.OlUserPropertyType.olText,true,System.Reflection.Missing.Value);
                    prop.Value = "";
                    prop = props.Add("RVEventType",Outlook.OlUserPropertyType.olText,true,System.Reflection.Missing.Value);
                    prop.Value = eventType;
                    prop = props.Add("RVEventItemId",Outlook.OlUserPropertyType.olText,true,System.Reflection.Missing.Value);
                    prop.Value = _offerId;
                    prop = props.Add("RVEventGroup",Outlook.OlUserPropertyType.olText,true,System.Reflection.Missing.Value);
                    prop.Value = "Buyer Offers";
					task.Save();
                    // The EntryID exists only after the Save above.
                    _offerRow[taskCol] = task.EntryID;
                }else {
                    // Whatever the lookup returns, null included, becomes the task field.
                    task = _serv.getTask(taskId,_serv.getTaskFolderStoreId());
                } // if(time == null || time.Length == 0) {
            } // if(atts.Contains(attName)) {
            return task;
        } // private Outlook.TaskItem initializeTask(string taskCol, Hashtable atts, string attName, string subject, string eventType) {

        /// <summary>
        /// Returns the stored appointment or null. A lookup that throws clears the column, so the
        /// next Update drops that EntryID from the row.
        /// </summary>
        private Outlook.AppointmentItem getAppointment(string colId) {
            Outlook.AppointmentItem appt = null;
            string apptId = _offerRow[colId] as string;
            if(apptId != null && apptId.Length > 0) {
                try {
                    appt = _serv.getAppointment(apptId,_serv.getCalendarFolderStoreId());
                }catch(Exception) {
                    _offerRow[colId] = "";
                } // try {
            } // if(apptId != null && apptId.Length > 0) {
            return appt;
        } // private Outlook.AppointmentItem getAppointment(string colId) {
        
        /// <summary>
        /// Same as getAppointment, for tasks and the task folder store.
        /// </summary>
        private Outlook.TaskItem getTask(string colId) {
            Outlook.TaskItem task = null;
            string taskId = _offerRow[colId] as string;
            if(taskId != null && taskId.Length > 0) {
                try {
                    task = _serv.getTask(taskId,_serv.getTaskFolderStoreId());
                }catch(Exception) {
                    _offerRow[colId] = "";
                }
            } // if(taskId != null && taskId.Length > 0) {
            return task;
        } // private Outlook.TaskItem getTask(string colId) {
        
        /// <summary>
        /// Null items are skipped, so save and submit can pass every field whether or not it is
        /// linked.
        /// </summary>
        private void saveTask(Outlook.TaskItem task) {
            if(task != null) {
                task.Save();
            } // if(task != null) {
        } // private void saveTask(Outlook.TaskItem task) {

        private void saveAppt(Outlook.AppointmentItem appt) {
            if(appt != null) {
                appt.Save();
            } // if(appt != null) {
        } // private void saveAppt(Outlook.AppointmentItem appt) {
        
        /// <summary>
        /// Deletes the task from Outlook only; the row's Id column is left as it is.
        /// </summary>
        private void deleteTask(Outlook.TaskItem task) {
            if(task != null) {
                task.Delete();
            } // if(task != null) {
        } // private void deleteTask(Outlook.TaskItem task) {
        
        private void deleteAppt(Outlook.AppointmentItem appt) {
            if(appt != null) {
                appt.Delete();
            } // if(appt != null) {
        } // private void deleteAppt(Outlook.AppointmentItem appt) {

        /// <summary>
        /// Converts one appointment field to display text. A null item, or a name not listed here,
        /// gives "".
        /// </summary>
        private string getApptProp(Outlook.AppointmentItem appt, string prop) {
            string val = "";
            if(appt != null) {
                switch(prop) {                   
                    case "RVBOfferInspectionDateTime":
                    case "RVBOfferWalkThroughDateTime":
                    case "RVBOfferClosingDateTime":
                        // Short date and time are culture-formatted, and setApptProp reads them
                        // back with Convert.ToDateTime under the same culture.
                        val = appt.Start.ToShortDateString() + " " + appt.Start.ToShortTimeString();
                        break;
                    case "RVBOfferInspectionEndTime":
                    case "RVBOfferWalkThroughEndTime":
                    case "RVBOfferClosingEndTime":
                        // Time only; setApptProp puts it back onto the Start date.
                        val = appt.End.ToShortTimeString();
                        break;
                    case "RVBOfferInspectionReminder":
                    case "RVBOfferWalkThroughReminder":
                    case "RVBOfferClosingReminder":
                        if(appt.ReminderSet) {                            
                            // "checked" or "" is returned so the value can be used as a checkbox
                            // state.
                            val = "checked";
                        }else {
                            val = "";
                        } // if(appt.ReminderSet) {
                        break;                       
                    case "RVBOfferInspectionReminderTime":
                    case "RVBOfferWalkThroughReminderTime":
                    case "RVBOfferClosingReminderTime":
                        // Minutes as plain digits, for example 15 becomes "15", which also selects
                        // the matching reminder time list entry.
                        val = Convert.ToString(appt.ReminderMinutesBeforeStart);
                        break;
                } // switch(prop) {   
            } // if(appt != null) {         
            return val;
        } // private string getApptProp(Outlook.AppointmentItem appt, string prop) {
        
        /// <summary>
        /// Applies one display value to an appointment and returns val unchanged. A null
        /// appointment or an unknown name is ignored. Conversion errors propagate, and submit
        /// collects them.
        /// </summary>
        private string setApptProp(Outlook.AppointmentItem appt, string prop,string val) {
            if(appt != null) {
                switch(prop) {
                    case "RVBOfferInspectionDateTime":
                    case "RVBOfferWalkThroughDateTime":
                    case "RVBOfferClosingDateTime":
                        // The reminder flag is saved before and restored after the Start change,
                        // so moving the appointment keeps it as it was.
                        bool done = appt.ReminderSet;
                        DateTime endDate = appt.End;
                        appt.Start=Convert.ToDateTime(val);
                        // The old End is kept when the new Start is not after it. For example,
                        // with End at 11:00 and Start moved to 10:00, End stays 11:00. A Start
                        // moved to 12:00 skips the restore, so End is whatever the Start change
                        // left it as.
                        if(appt.Start <= endDate) {
                            appt.End=endDate;
                        } // if(appt.Start <= endDate) {
                        appt.ReminderSet=done;
                        break;
                    case "RVBOfferInspectionEndTime":
                    case "RVBOfferWalkThroughEndTime":
                    case "RVBOfferClosingEndTime":
                        if(val != null && val.Length > 0) {
                            bool done2 = appt.ReminderSet;
                            // Combines Start's date with the posted time, so "4:30 PM" gives an
                            // end of 4:30 PM on the start day. That is why submit applies start
                            // dates first.
                            appt.End=Convert.ToDateTime(appt.Start.ToShortDateString() + " " + val);
                            appt.ReminderSet=done2;
                        }else {
                            // An empty end time makes the appointment zero length.
                            appt.End=appt.Start;
                        } // if(val != null && val.Length > 0) {
                        break;
                    case "RVBOfferInspectionReminder":
                    case "RVBOfferWalkThroughReminder":
                    case "RVBOfferClosingReminder":
                        // Convert.ToBoolean accepts only "true" or "false" in any case; other text
                        // throws FormatException.
                        appt.ReminderSet=Convert.ToBoolean(val);
                        break;
                    case "RVBOfferInspectionReminderTime":
                    case "RVBOfferWalkThroughReminderTime":
                    case "RVBOfferClosingReminderTime":
                        bool done3 = appt.ReminderSet;
                        // Text outside the Int16 range throws OverflowException, and non-numeric
                        // text throws FormatException.
                        appt.ReminderMinutesBeforeStart=Convert.ToInt16(val);
                        appt.ReminderSet=done3;
                        break;
                    // Subject and location are set only by the address case of setProperty.
                    case "RVEventSubject":
                        appt.Subject = val;
                        break;
                    case "RVEventLocation":
                        appt.Location = val;
                        break;
                } // switch(prop) {   
            } // if(appt != null) {         
            return val;
        } // private string setApptProp(Outlook.AppointmentItem appt, string prop,string val) {

        /// <summary>
        /// Converts one task field to display text, giving "" for a null task or an unlisted name.
        /// </summary>
        private string getTaskProp(Outlook.TaskItem task, string prop) {
            string val = "";
            if(task != null) {
                switch(prop) {
                    case "RVBOfferEarnestMoneyDueDate":
                    case "RVBOfferMoveInDueDate":
                    case "RVBOfferMoveInProcedureDueDate":
                    case "RVBOfferAttorneyReviewDueDate":
                    case "RVBOfferPropertyDisclosureDueDate":
                    case "RVBOfferLeadPaintDueDate":
                    case "RVBOfferHeatingDueDate":
                    case "RVBOfferZoningDueDate":
                    case "RVBOfferCondoDocsDueDate":
                    case "RVBOfferContingencyDueDate":
                    case "RVBOfferMoveInFormDueDate":                    
                        // Date only, with no time, matching how due dates are posted.
                        val = task.DueDate.ToShortDateString();
                        break;
                    case "RVBOfferEarnestMoneyReminderDateTime":
                    case "RVBOfferMoveInReminderDateTime":
                    case "RVBOfferMoveInProcedureReminderDateTime":
                    case "RVBOfferAttorneyReviewReminderDateTime":
                    case "RVBOfferPropertyDisclosureReminderDateTime":
                    case "RVBOfferLeadPaintReminderDateTime":
                    case "RVBOfferHeatingReminderDateTime":
                    case "RVBOfferZoningReminderDateTime":
                    case "RVBOfferCondoDocsReminderDateTime":
                    case "RVBOfferContingencyReminderDateTime":
                    case "RVBOfferMoveInFormReminderDateTime":                    
                        if(task.ReminderSet) {
                            // The reminder time is shown only while the reminder is on, so a stale
                            // time behind a switched-off reminder shows as "".
                            val = task.ReminderTime.ToShortDateString() + " " + task.ReminderTime.ToShortTimeString();
                        }else {
                            val = "";
                        } // if(task.ReminderSet) {
                        break;
                    case "RVBOfferEarnestMoneyReminder":
                    case "RVBOfferMoveInReminder":
                    case "RVBOfferMoveInProcedureReminder":
                    case "RVBOfferAttorneyReviewReminder":
                    case "RVBOfferPropertyDisclosureReminder":
                    case "RVBOfferLeadPaintReminder":
                    case "RVBOfferHeatingReminder":
                    case "RVBOfferZoningReminder":
                    case "RVBOfferCondoDocsReminder":
                    case "RVBOfferContingencyReminder":
                    case "RVBOfferMoveInFormReminder":
                        if(task.ReminderSet) {
                            val = "checked";
                        }else {
                            val = "";
                        } // if(task.ReminderSet) {
                        break;
                    case "RVBOfferEarnestMoneyDone":
                    case "RVBOfferMoveInDone":
                    case "RVBOfferMoveInProcedureDone":
                    case "RVBOfferAttorneyReviewDone":
                    case "RVBOfferPropertyDisclosureDone":
                    case "RVBOfferLeadPaintDone":
                    case "RVBOfferHeatingDone":
                    case "RVBOfferZoningDone":
                    case "RVBOfferCondoDocsDone":  
                    case "RVBOfferContingencyDone":  
                    case "RVBOfferMoveInFormDone":                        
                        // "checked" reflects Outlook's Complete flag, which setTaskProp sets from
                        // "true" or "false".
                        if(task.Complete) {
                            val = "checked";
                        }else {
                            val = "";
                        } // if(task.Complete) {
                        break;
                } // switch(prop) {   
            } // if(task != null) {         
            return val;
        } // private string getTaskProp(Outlook.TaskItem task, string prop) {
        
        /// <summary>
        /// Applies one display value to a task and returns val. A null task or an unknown name is
        /// ignored, and conversion errors propagate to submit.
        /// </summary>
        private string setTaskProp(Outlook.TaskItem task, string prop,string val) {
            if(task != null) {
                switch(prop) {
                    case "RVBOfferEarnestMoneyDueDate":
                    case "RVBOfferMoveInDueDate":
                    case "RVBOfferMoveInProcedureDueDate":
                    case "RVBOfferAttorneyReviewDueDate":
                    case "RVBOfferPropertyDisclosureDueDate":
                    case "RVBOfferLeadPaintDueDate":
                    case "RVBOfferHeatingDueDate":
                    case "RVBOfferZoningDueDate":
                    case "RVBOfferCondoDocsDueDate":
                    case "RVBOfferContingencyDueDate":  
                    case "RVBOfferMoveInFormDueDate":
                        // Reminder flag and time are captured before the due date changes and
                        // written back after it, so a new due date leaves the reminder as it was.
                        bool done = task.ReminderSet;
                        System.DateTime revDate = task.ReminderTime;
                        task.DueDate=Convert.ToDateTime(val);
                        task.ReminderTime=Convert.ToDateTime(revDate);
                        task.ReminderSet=done;
                        break;
                    case "RVBOfferEarnestMoneyReminderDateTime":
                    case "RVBOfferMoveInReminderDateTime":
                    case "RVBOfferMoveInProcedureReminderDateTime":
                    case "RVBOfferAttorneyReviewReminderDateTime":
                    case "RVBOfferPropertyDisclosureReminderDateTime":
                    case "RVBOfferLeadPaintReminderDateTime":
                    case "RVBOfferHeatingReminderDateTime":
                    case "RVBOfferZoningReminderDateTime":
                    case "RVBOfferCondoDocsReminderDateTime":
                    case "RVBOfferContingencyReminderDateTime":
                    case "RVBOfferMoveInFormReminderDateTime":                    
                        // Non-empty text turns the reminder on at that time; empty text turns it
                        // off and leaves the stored time alone.
                        if(val.Length > 0) {
                            task.ReminderSet=true;
                            task.ReminderTime=Convert.ToDateTime(val);
                        }else {
                            task.ReminderSet=false;
                        } // if(val.Length > 0) {
                        break;
                    case "RVBOfferEarnestMoneyReminder":
                    case "RVBOfferMoveInReminder":
                    case "RVBOfferMoveInProcedureReminder":
                    case "RVBOfferAttorneyReviewReminder":
                    case "RVBOfferPropertyDisclosureReminder":
                    case "RVBOfferLeadPaintReminder":
                    case "RVBOfferHeatingReminder":
                    case "RVBOfferZoningReminder":
                    case "RVBOfferCondoDocsReminder":
                    case "RVBOfferContingencyReminder":
                    case "RVBOfferMoveInFormReminder":
                        task.ReminderSet=Convert.ToBoolean(val);
                        break;
                    case "RVBOfferEarnestMoneyDone":
                    case "RVBOfferMoveInDone":
                    case "RVBOfferMoveInProcedureDone":
                    case "RVBOfferAttorneyReviewDone":
                    case "RVBOfferPropertyDisclosureDone":
                    case "RVBOfferLeadPaintDone":
                    case "RVBOfferHeatingDone":
                    case "RVBOfferZoningDone":
                    case "RVBOfferCondoDocsDone":  
                    case "RVBOfferContingencyDone":  
                    case "RVBOfferMoveInFormDone":                    
                        // Convert.ToBoolean again: only "true" or "false" are accepted.
                        task.Complete=Convert.ToBoolean(val);
                        break;
                    // Used only by the address case of setProperty to rename the task.
                    case "RVEventSubject":
                        task.Subject = val;
                        break;
                } // switch(prop) {   
            } // if(task != null) {         
            return val;
        } // private string setTaskProp(Outlook.TaskItem task, string prop,string val) {
        
        /// utility(util) methods
        private string getNewRowValue(object obj) {
            // Display value for a row that offers a new item: "inline" when there is no item,
            // "none" when there is one. For the same object, exactly one of getNewRowValue and
            // getRowValue returns "inline".
            if(obj == null) {
                return "inline";
            }else {
                return "none";
            }
        } // private string getNewRowValue(object obj) {
        
        /// <summary>
        /// Display value for a row that shows an existing item: "inline" when the item exists,
        /// "none" when it is null.
        /// </summary>
        private string getRowValue(object obj) {
            if(obj != null) {
                return "inline";
            }else {
                return "none";
            }
        } // private string getRowValue(object obj) {

        /// <summary>
        /// Doubles each single quote so the value can sit inside a single-quoted SQL literal; for
        /// example a'b becomes a''b. Null comes back as null, which C# string concatenation turns
        /// into empty text.
        /// </summary>
        private string escapeSql(string val) {
            if(val == null) {
                return val;
            }
            return val.Replace("'","''");
        } // private string escapeSql(string val) {

    } // public class BuyerOffer : IItem {
} // namespace SelroLia.Offers {
