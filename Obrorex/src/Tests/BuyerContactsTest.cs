/*
 * Exercises the submit and deleteItems commands for a buyer contact and for its offers, showings
 * and expenses, end to end through the Connect singleton. Each test starts from the saved contact
 * made in buyerSetupMethod and reads its RVCONTACTENTRYID. It builds a cmd XML document by string
 * concatenation, with getXml turning the args Hashtable into the remaining params, and sends it
 * with connect.execute. It then builds a fresh object from the ids and passes it to verifyArgs
 * with the same Hashtable, adjusted where the stored form differs. Every test in the file deletes
 * the contact itself and nulls the field, so buyerTearDown only cleans up after a test that failed
 * part way.
 */
using System.Collections;
using System.Web;
using SelroLia.Test;
using SelroLia.Contacts;
using SelroLia.Offers;
using SelroLia.Expenses;
using SelroLia.Showings;

namespace Obrorex.Tests
{
 /// <summary>
 /// The tests rely on createContact, getXml and verifyArgs from BaseContactTests. The only state
 /// shared between setup, a test and teardown is the _contact field.
 /// </summary>
 [TestFixture()]
 public class BuyerContactsTest : BaseContactTests
 {
  /// <summary>
  /// Holds the contact under test. Tests replace it with a freshly built instance after each
  /// submit, and set it to null once they have deleted it.
  /// </summary>
  private Contact _contact;

  [SetUp()]
  public void buyerSetupMethod()
  {
   // The keys are the field names handed to createContact, with Buyer passed as RVCONTACTTYPE.
   Hashtable args = new Hashtable();
   args["RVCONTACTFIRSTNAME"] = "Test";
   args["RVCONTACTLASTNAME"] = "Buyer";
   args["RVCONTACTTYPE"]     = "Buyer";
   _contact = createContact(args);
   // The contact is saved here so that every test can read RVCONTACTENTRYID and address the stored
   // record by it in its submit.
   _contact.save();
  }

  [TearDown()]
  public void buyerTearDown()
  {
   // The field is null when a test has already deleted the contact, so teardown does not delete it
   // a second time.
   if (_contact != null)
   {
    _contact.delete();
   }
  }

  [Test()]
  public void testBuyerInfo()
  {
   Connect connect = Connect.getInstance();
   string xml;
   Hashtable args = new Hashtable();

   // This id is the record key for the submit. Below it is also the value of every related-party
   // field, so the contact is linked to itself instead of to separately created contacts.
   string id = _contact.getProperty("RVCONTACTENTRYID");
   // The cmd element names the command. The first two params select the record type and the target
   // record, and getXml appends the params built from args.
   xml  = "<cmd name=\"submit\">\n";
   xml += "<param type=\"string\" name=\"type\" value=\"Contact\" />\n";
   xml += "<param type=\"string\" name=\"RVCONTACTENTRYID\" value=\"" + id + "\" />\n";
   args["RVCONTACTFIRSTNAME"]       = "Test";
   args["RVCONTACTLASTNAME"]        = "Contact"; 
   args["RVBUYERSTATUS"]            = "Active";
   args["RVBUYERREFERRED"]          = "JoeBloe";
   args["RVBTimeFrame"]             = "Now";
   args["RVBuyerPreApproved"]       = "True";
   args["RVBuyerPreApprovedAmount"] = "$150.00";
   // These seven role fields all receive the contact's own id.
   args["RVBuyerAgent"]             = id;
   args["RVBUYERATTORNEY"]          = id;
   args["RVBUYERMORTGAGE"]          = id;
   args["RVBUYERINSPECTOR"]         = id;
   args["RVBuyerAppraiser"]         = id;
   args["RVBUYERCONTRACTOR"]        = id;
   args["RVBUYERTITLECOMPANY"]      = id;
   args["RVBuyerFirstTimeBuyer"]    = "True";
   // Values are kept percent-encoded: %0D%0A is a CR LF line break and %20 a space. The same
   // encoded strings are later passed to verifyArgs as the expected values.
   args["RVBUYERCOMMENTS"]          = "Here%0D%0AIs%0D%0AMy%20%0D%0ANote%0D%0AThat%0D%0AIs%0D%0ASomewhat%0D%0ALong";
   xml += getXml(args);
   xml += "</cmd>";

   // The return value is ignored. Success is judged only by the reload and verifyArgs below.
   connect.execute(xml);

   // A new Contact built from the id is used for verification, rather than the object saved in
   // setup.
   _contact = new Contact(id);
   // hacks for display formatting that's done on the front-end
   args["RVBuyerPreApproved"] = "checked";
   // Both fields were submitted as True and are expected back as checked; every other field is
   // expected exactly as submitted.
   args["RVBuyerFirstTimeBuyer"] = "checked";

   verifyArgs(_contact, args);
   // The contact is deleted and the field nulled here, so teardown skips it.
   _contact.delete();
   _contact = null;
  }

  [Test()]
  public void testBuyerFinancialArea()
  {
   Connect connect = Connect.getInstance();
   string  xml;
   Hashtable args = new Hashtable();

   string id      = _contact.getProperty("RVCONTACTENTRYID");
   xml  = "<cmd name=\"submit\">\n";
   xml += "<param type=\"string\" name=\"type\" value=\"Contact\" />\n";
   xml += "<param type=\"string\" name=\"RVCONTACTENTRYID\" value=\"" + id + "\" />\n";
   args["RVCONTACTFIRSTNAME"]         = "Test";
   args["RVCONTACTLASTNAME"]          = "Contact"; 
   args["RVBuyerSSN"]                 = "333-22-4444";
   args["RVBuyerSellingHome"]         = "True";
   args["RVBuyerCompany"]             = "Co";
   // %0D%0A inside the address submits a two-line value, 10 Main and St.
   args["RVBuyerCompanyAddress"]      = "10%20Main%0D%0ASt";
   args["RVBuyerCompanyCity"]         = "Chicago";
   args["RVBuyerCompanyState"]        = "IL";
   args["RVBuyerCompanyZip"]          = "10000";
   args["RVBuyerCurrentHousing"]      = "Own";
   // Currency values include a dollar sign and thousands separators and are expected back in that
   // same form.
   args["RVBuyerHousingCost"]         = "$2,500.00";
   args["RVBuyerTypeOfWork"]          = "Work";
   args["RVBuyerSalary"]              = "$60,000";
   args["RVBuyerTimeAtCompany"]       = "2%20year";
   args["RVBuyerOtherIncome"]         = "$2,500";
   args["RVBuyerTypeOfOtherIncome"]   = "rental";
   args["RVBuyerDownPayment"]         = "$20,000.00";
   args["RVBuyerCreditScore"]         = "650";
   args["RVBuyerMortgageBudget"]      = "$2,100";
   args["RVBuyerMonthlyExpenses"]     = "$950";
   args["RVBuyerNotes"]               = "Financial%0D%0ANote";
   xml += getXml(args);
   xml += "</cmd>";

   connect.execute(xml);

   _contact = new Contact(id);
   // hacks for display formatting that's done on the front-end
   args["RVBuyerSellingHome"] = "checked";
   // Only RVBuyerSellingHome was changed to checked before this call. All other financial fields,
   // such as $2,500.00 or 650, are compared as submitted.
   verifyArgs(_contact, args);
   _contact.delete();
   _contact = null;
  }


  [Test()]
  public void testBuyerSearchCriteria()
  {
   Connect connect = Connect.getInstance();
   string xml;
   Hashtable args = new Hashtable();

   string id = _contact.getProperty("RVCONTACTENTRYID");
   xml  = "<cmd name=\"submit\">\n";
   xml += "<param type=\"string\" name=\"type\" value=\"Contact\" />\n";
   xml += "<param type=\"string\" name=\"RVCONTACTENTRYID\" value=\"" + id + "\" />\n";
   args["RVCONTACTFIRSTNAME"] = "Test";
   args["RVCONTACTLASTNAME"]  = "Contact"; 
   args["RVSCLOWPRICE"] = "$175,000";
   args["RVSCHIGHPRICE"] = "$250,000";
   // Three neighborhoods are sent as one value separated by encoded line breaks.
   args["RVSCNEIGHBORHOODS"] = "Chicago%0D%0ADowntown%0D%0ALoop";
   args["RVSCSQUAREFOOTAGE"] = "1000";
   args["RVSCPETS"] = "cat";
   args["RVSCNUMBEDS"] = "5";
   args["RVSCNUMBATHS"] = "3";
   // %7C is a pipe, so multi-select fields are sent as pipe-separated lists. For example,
   // Duplex%7CHi-rise names two building types.
   args["RVSCTYPEOFHOME"] = "Co-Op%7CCommercial-Office%7CCommercial-Retail%7CCommercial-Warehouse%7CLand%7CMobile%20Home";
   args["RVSCTYPEOFBUILDING"] = "Duplex%7CHi-rise";
   args["RVSCBUILDINGCONDITION"] = "Rehabber%7CVintage";
   args["RVSCPARKING"] = "None";
   args["RVSCAMENITIES"] = "Door%20Person%7CHardwood%20Floors";
   args["RVSCEXPOSURE"] = "South%7CEast";
   args["RVSCDEN"] = "true";
   args["RVSCNOTES"] = "Search%0D%0ACriteria%0D%0ANotes";
   xml += getXml(args);
   xml += "</cmd>";

   connect.execute(xml);

   _contact = new Contact(id);
   // This field is submitted as lowercase true and expected back as True, unlike the buyer flags
   // above, which are expected as checked.
   args["RVSCDEN"] = "True";
   verifyArgs(_contact, args);
   _contact.delete();
   _contact = null;
  }

  [Test()]
  public void testBuyerMisc()
  {
   Connect connect = Connect.getInstance();
   string xml;
   Hashtable args = new Hashtable();

   string id = _contact.getProperty("RVCONTACTENTRYID");
   xml  = "<cmd name=\"submit\">\n";
   xml += "<param type=\"string\" name=\"type\" value=\"Contact\" />\n";
   xml += "<param type=\"string\" name=\"RVCONTACTENTRYID\" value=\"" + id + "\" />\n";
   args["RVCONTACTFIRSTNAME"] = "Test";
   args["RVCONTACTLASTNAME"]  = "Contact"; 
   args["RVCONTACTBIRTHDATE"] ="5/5/1970";
   args["RVCONTACTAGE"] ="34";
   // An empty value is included so a blank field is submitted and then compared as blank.
   args["RVContactSpouse"] ="";
   args["RVCONTACTPETS"] ="Cats%20and%20Dogs";
   args["RVCONTACTHOBBIES"] ="Programming%20AO";
   args["RVContactMiscNotes"] ="Buyer%0D%0AMisc%0D%0ANotes";

   xml += getXml(args);
   xml += "</cmd>";

   connect.execute(xml);

   _contact = new Contact(id);
   // Age is submitted but dropped from the expectations, so verifyArgs does not compare it.
   args.Remove("RVCONTACTAGE");
   verifyArgs(_contact, args);
   _contact.delete();
   _contact = null;
  }

  
  [Test()]
  public void testBuyerOffer()
  {
   Connect connect = Connect.getInstance();
   string  xml;
   Hashtable args = new Hashtable();

   // create a new BuyerOffer object associated with _contact
   string id = _contact.getProperty("RVCONTACTENTRYID");
   string offerId;
   // Constructing with "new" gives an offer whose generated RVBOfferId the submit below then
   // targets.
   BuyerOffer offer = new BuyerOffer(id, "new");
   offerId = offer.getProperty("RVBOfferId");
   
   xml  = "<cmd name=\"submit\">\n";
   xml += "<param type=\"string\" name=\"type\" value=\"BuyerOffer\" />\n";
   xml += "<param type=\"string\" name=\"RVCONTACTENTRYID\" value=\"" + id + "\" />\n";
   // An offer is addressed by both the contact id and the offer id.
   xml += "<param type=\"string\" name=\"RVBOfferId\" value=\"" + offerId + "\" />\n";

   args["RVBOfferStatus"]                = "Pulled";               
   args["RVBOfferStatusReason"]          = "Sucker";        
   args["RVBOfferMLS"]                   = "1234567890";                  
   args["RVBOfferAddress"]               = "12%20Sample%20Ave%0D%0ASuite%20100";               
   args["RVBOfferCity"]                  = "Chicago";                                  
   args["RVBOfferState"]                 = "IL";            
   args["RVBOfferZip"]                   = "60622";           
   args["RVBOfferListingAgentId"]        = "";               
   args["RVBOfferSellingAgentId"]        = "";              
   // $250,000.01 is submitted but $250,000.00 is expected after reload, so the expectation drops
   // the cent.
   args["RVBOfferInitialOffer"]          = "$250,000.01";
   args["RVBOfferDate"]                  = "10/1/2004";                  
   args["RVBOfferAcceptedDate"]          = "11/1/2004";         
   args["RVBOfferAcceptedPrice"]         = "$248,000.00";       
   args["RVBOfferInitialEarnestMoney"]   = "$5,000.00";
   args["RVBOfferAdditionalEarnestMoney"]= "$2,000.00";
   args["RVBOfferInitialEarnestMoneyHolder"] = "Bob";        
   args["RVBOfferEscrowBank"]            = "National";
   args["RVBOfferEscrowAccountNumber"]   = "123321321123";
   // This value decodes to 2.3, a space and a percent sign.
   args["RVBOfferCommissionPercentage"]  = "2.3%20%25";                              
   args["RVBOfferCommissionAmount"]      = "$5,704.00";
   args["RVBOfferContingencies"]         = "None%0D%0A";       
   args["RVBOfferNotes"]                 = "Contract%0D%0ANotes";                  
   // These assignments replace the empty strings set earlier for the same keys, so the contact's
   // own id is what gets submitted.
   args["RVBOfferListingAgentId"]        = id;
   args["RVBOfferSellingAgentId"]        = id;
   args["RVBOfferAttorneyId"]            = id;

   xml += getXml(args);
   xml += "</cmd>";

   connect.execute(xml);

   offer = new BuyerOffer(id, offerId);
   try
   {
    // Only whether getProperty throws matters here; any exception counts as the offer being
    // missing.
    offer.getProperty("RVBOfferId");
   }
   catch
   {
    Assert.Fail("BuyerOffer was not found");
   }

   // apply hacks: 
   args["RVBOfferInitialOffer"] = "$250,000.00";
   verifyArgs(offer, args);

   // Deleting the contact is expected to remove its offer too, which the lookup below checks.
   _contact.delete();
   _contact = null;
   // found becomes true only if both the constructor and getProperty succeed. An exception leaves
   // it false, which is the passing outcome.
   bool found = false;
   try
   {
    offer = new BuyerOffer(id, offerId);
    offer.getProperty("RVBOfferId");
    found = true;
   }
   catch
   { /* supposed to happen */ }
   if (found)
    Assert.Fail("Found the buyer's offer after the contact was deleted!");
  }

  [Test()]
  public void testBuyerOfferDeletes()
  {
   Connect connect = Connect.getInstance();
   string  xml;
   Hashtable args = new Hashtable();

   string id = _contact.getProperty("RVCONTACTENTRYID");
   string offerId1, offerId2;
   BuyerOffer offer;

   // create a new BuyerOffer object associated with _contact
   offer = new BuyerOffer(id, "new");
   // A second "new" offer is created only after the first submit, so the two get separate ids.
   offerId1 = offer.getProperty("RVBOfferId");
   // This create call is just a convenience so we can get an id to use below
   
   xml  = "<cmd name=\"submit\">\n";
   xml += "<param type=\"string\" name=\"type\" value=\"BuyerOffer\" />\n";
   xml += "<param type=\"string\" name=\"RVCONTACTENTRYID\" value=\"" + id + "\" />\n";
   xml += "<param type=\"string\" name=\"RVBOfferId\" value=\"" + offerId1 + "\" />\n";

   // args is reused for both submits. The second submit overwrites these two keys, so the offers
   // differ only in address, Num1 and Num2.
   args["RVBOfferAddress"]              = "Num1";
   args["RVBOfferState"]                = "IL";
   xml += getXml(args);
   xml += "</cmd>";

   connect.execute(xml);
   offer = new BuyerOffer(id, "new");
   offerId2 = offer.getProperty("RVBOfferId");

   xml  = "<cmd name=\"submit\">\n";
   xml += "<param type=\"string\" name=\"type\" value=\"BuyerOffer\" />\n";
   xml += "<param type=\"string\" name=\"RVCONTACTENTRYID\" value=\"" + id + "\" />\n";
   xml += "<param type=\"string\" name=\"RVBOfferId\" value=\"" + offerId2 + "\" />\n";

   args["RVBOfferAddress"]              = "Num2";
   args["RVBOfferState"]                = "IL";
   xml += getXml(args);
   xml += "</cmd>";

   connect.execute(xml);

   // Make sure they can all be found
   offer = new BuyerOffer(id, offerId1);
   try
   {
    offer.getProperty("RVBOfferId");
   }
   catch
   {
    Assert.Fail("First BuyerOffer was not found");
   }

   offer = new BuyerOffer(id, offerId2);
   try
   {
    offer.getProperty("RVBOfferId");
   }
   catch
   {
    Assert.Fail("2nd BuyerOffer was not found");
   }

   // Now delete 'em
   xml  = "<cmd name=\"deleteItems\">\n";
   xml += "  <param type=\"string\" name=\"type\" value=\"buyerOffers\" />\n";
   // Items are one comma-separated string of contactId_itemId pairs. With contact 7 and offers 1
   // and 2, the value would be 7_1,7_2.
   xml += "  <param type=\"array\" name=\"items\" value=\"" + id + "_" + offerId1 + "," + id + "_" + offerId2 + "\" />\n";
   xml += "</cmd>";
   // deleteItems returns the number of records removed, cast to int here. Both offers must be
   // counted.
   int numDeleted = (int)connect.execute(xml);
   Assert.AreEqual(2, numDeleted, "Wrong number of offers deleted");

   // Make sure they're dead
   bool found = false;
   try
   {
    // If either offer can still be loaded after the delete, the test fails.
    offer = new BuyerOffer(id, offerId1);
    offer.getProperty("RVBOfferId");
    found = true;
   }
   catch
   { /* supposed to happen */ }
   if (found)
    Assert.Fail("Found the buyer's 1st offer after it was deleted!");
   try
   {
    offer = new BuyerOffer(id, offerId2);
    offer.getProperty("RVBOfferId");
    found = true;
   }
   catch
   { /* supposed to happen */ }
   if (found)
    Assert.Fail("Found the buyer's 2nd offer after it was deleted!");

   _contact.delete();
   _contact = null;
  }


  /**********************************************************
   * showings
   */
  
  [Test()]
  public void testShowing()
  {
   Connect connect = Connect.getInstance();
   string xml;
   Hashtable args = new Hashtable();

   // create a new Showing associated with _contact
   string id = _contact.getProperty("RVCONTACTENTRYID");
   string showingId;
   BuyerShowing showing = new BuyerShowing(id, "new");
   // The showing gets its id the same way an offer does, by constructing it with "new".
   showingId = showing.getProperty("RVBShowingId");
   xml  = "<cmd name=\"submit\">\n";
   xml += "<param type=\"string\" name=\"type\" value=\"BuyerShowing\" />\n";
   xml += "<param type=\"string\" name=\"RVCONTACTENTRYID\" value=\"" + id + "\" />\n";
   xml += "<param type=\"string\" name=\"RVBShowingId\" value=\"" + showingId + "\" />\n";
   args["RVBShowingUseAddressList"]      = "false";
   args["RVBShowingAddress"]             = "10%20Main%20St";
   args["RVBShowingPropertyId"]          = "-1";
   args["RVBShowingAgentId"]             = "";
   // The start date and time share one field, with encoded spaces between the parts.
   args["RVBShowingStartDateTime"]       = "5/16/2040%209:30%20PM";
   args["RVBShowingEndTime"]             = "10:00%20PM";
   args["RVBShowingEndTimeList"]          = "10:00%20PM";
   // A reminder flag and a reminder time of 120 are submitted together.
   args["RVBShowingReminder"]            = "True";
   args["RVBShowingReminderTime"]        = "120";
   args["RVBShowingAgentInfo"]           = "True";
   args["RVBShowingNotes"]               = "Listing%20Notes%0D%0A2nd%20line";
   xml += getXml(args);
   xml += "</cmd>";

   connect.execute(xml);
   showing = new BuyerShowing(id, showingId);
   try
   {
    showing.getProperty("RVBShowingId");
   }
   catch
   {
    Assert.Fail("Buyer's Showing was not found");
   }

   // apply hacks:
   args["RVBShowingAgentInfo"] = "checked";
   // RVBShowingEndTimeList is removed from the expectations, so only RVBShowingEndTime is compared
   // after reload.
   args.Remove("RVBShowingEndTimeList");

   verifyArgs(showing, args);

   // Deleting the contact is expected to remove its showing, which the lookup below checks.
   _contact.delete();
   _contact = null;
   bool found = false;
   try
   {
    showing = new BuyerShowing(id, showingId);
    showing.getProperty("RVBShowingId");
    found = true;
   }
   catch
   { 
   }
   if (found)
    Assert.Fail("Found the buyer's showing after the contact was deleted!");
  }




  /*************************************************************
   * Buyer Showings
   */

  [Test()]
  public void testBuyerShowingDelete()
  {
   Connect connect = Connect.getInstance();
   string xml;
   Hashtable args = new Hashtable();

   string id = _contact.getProperty("RVCONTACTENTRYID");
   string showingId1, showingId2;
   BuyerShowing showing;

   // create two new BuyerShowing objects associated with _contact
   showing = new BuyerShowing(id, "new");
   // Both showing ids are obtained before either submit, unlike the offer delete test, which
   // creates the second offer after the first submit.
   showingId1 = showing.getProperty("RVBShowingId");
   showing = new BuyerShowing(id, "new");
   showingId2 = showing.getProperty("RVBShowingId");
   // This create call is just a convenience so 
   //  we can get an id to use below
   
   xml  = "<cmd name=\"submit\">\n";
   xml += "<param type=\"string\" name=\"type\" value=\"BuyerShowing\" />\n";
   xml += "<param type=\"string\" name=\"RVCONTACTENTRYID\" value=\"" + id + "\" />\n";
   xml += "<param type=\"string\" name=\"RVBShowingId\" value=\"" + showingId1 + "\" />\n";
   args["RVBShowingUseAddressList"]      = "false";
   args["RVBShowingAddress"]             = "10%20Main%20St";
   args["RVBShowingPropertyId"]          = "-1";
   args["RVBShowingAgentId"]             = "";
   args["RVBShowingStartDateTime"]       = "5/16/2040%209:30%20PM";
   args["RVBShowingEndTime"]             = "10:00%20PM";
   args["RVBShowingEndTimeList"]          = "10:00%20PM";
   args["RVBShowingReminder"]            = "True";
   args["RVBShowingReminderTime"]        = "120";
   args["RVBShowingAgentInfo"]           = "True";
   args["RVBShowingNotes"]               = "Listing%20Notes%0D%0A2nd%20line";
   xml += getXml(args);
   xml += "</cmd>";

   connect.execute(xml);


   xml  = "<cmd name=\"submit\">\n";
   xml += "<param type=\"string\" name=\"type\" value=\"BuyerShowing\" />\n";
   xml += "<param type=\"string\" name=\"RVCONTACTENTRYID\" value=\"" + id + "\" />\n";
   xml += "<param type=\"string\" name=\"RVBShowingId\" value=\"" + showingId2 + "\" />\n";
   // The Hashtable already holds these values, so the second showing gets content identical to the
   // first under its own id.
   args["RVBShowingUseAddressList"]      = "false";
   args["RVBShowingAddress"]             = "10%20Main%20St";
   args["RVBShowingPropertyId"]          = "-1";
   args["RVBShowingAgentId"]             = "";
   args["RVBShowingStartDateTime"]       = "5/16/2040%209:30%20PM";
   args["RVBShowingEndTime"]             = "10:00%20PM";
   args["RVBShowingEndTimeList"]          = "10:00%20PM";
   args["RVBShowingReminder"]            = "True";
   args["RVBShowingReminderTime"]        = "120";
   args["RVBShowingAgentInfo"]           = "True";
   args["RVBShowingNotes"]               = "Listing%20Notes%0D%0A2nd%20line";
   xml += getXml(args);
   xml += "</cmd>";

   connect.execute(xml);

   // Now delete 'em
   xml  = "<cmd name=\"deleteItems\">\n";
   xml += "  <param type=\"string\" name=\"type\" value=\"buyerShowings\" />\n";
   // The same contactId_itemId pair list as for offers, but with type buyerShowings.
   xml += "  <param type=\"array\" name=\"items\" value=\"" + id + "_" + showingId1 + "," + id + "_" + showingId2 + "\" />\n";
   xml += "</cmd>";

   // The count must be 2. This test checks only the count and does not try to reload the showings.
   int numDeleted = (int)connect.execute(xml);
   Assert.AreEqual(2, numDeleted, "Wrong number of showings deleted");

   _contact.delete();
   _contact = null;
  }



  [Test()]
  public void testBuyerExpense()
  {
   Connect connect = Connect.getInstance();
   string xml;
   Hashtable args = new Hashtable();

   // create a new Expense object associated with _contact
   string id = _contact.getProperty("RVCONTACTENTRYID");
   string expenseId;
   // Expenses take a third argument, Buyer, and the submit addresses them by rvExpContactId and
   // rvExpEntryId instead of the contact field names.
   Expense expense = new Expense(id, "new", "Buyer");
   expenseId = expense.getProperty("rvExpEntryId");
   xml  = "<cmd name=\"submit\">\n";
   // The submit uses type BuyerExpense, while deleteItems below uses buyerExpenses.
   xml += "<param type=\"string\" name=\"type\" value=\"BuyerExpense\" />\n";
   xml += "<param type=\"string\" name=\"rvExpContactId\" value=\"" + id + "\" />\n";
   xml += "<param type=\"string\" name=\"rvExpEntryId\" value=\"" + expenseId + "\" />\n";
   args["rvExpDate"] = "5/16/2004";
   args["rvExpCategory"] = "Open%20House";
   args["rvExpType"] = "Consulting";
   args["rvExpPayment"] = "Purchase%20Order";
   args["rvExpAmount"] = "$600,000.00";
   args["rvExpVendor"] = "Vendor123";
   args["rvExpCity"] = "Chicago";
   args["rvExpAttendees"] = "A1%0D%0AA2%0D%0AA3%0D%0AAnd%20many%20many%20more";
   args["rvExpNotes"] = "Some%20lame%20notes%20on%20my%0D%0Avery%20expensive%20expense%20report";
   xml += getXml(args);
   xml += "</cmd>";

   connect.execute(xml);
   expense = new Expense(id, expenseId, "Buyer");
   try
   {
    // Reading rvExpAmount serves as the existence check.
    expense.getProperty("rvExpAmount");
   }
   catch
   {
    Assert.Fail("Buyer's expense was not found");
   }
   // Unlike the other tests, no expected value is adjusted, so every submitted expense field must
   // come back unchanged.
   verifyArgs(expense, args);
   
   // Deleting the contact is expected to remove its expense, which the lookup below checks.
   _contact.delete();
   _contact = null;
   bool found = false;
   try
   {
    expense = new Expense(id, expenseId, "Buyer");
    expense.getProperty("rvExpAmount");
    found = true;
   }
   catch
   { 
   }
   if (found)
    Assert.Fail("Found the buyer's showing after the contact was deleted!");
  }




  /*************************************************************
   * Expenses
   */


  [Test()]
  public void testExpenseDeletes()
  {
   Connect connect = Connect.getInstance();
   string xml;
   Hashtable args = new Hashtable();

   // create two new Expense objects associated with _contact
   string id = _contact.getProperty("RVCONTACTENTRYID");
   string expenseId1, expenseId2;
   Expense expense;
   expense = new Expense(id, "new", "Buyer");
   // Both expense ids are taken before either submit, each from its own "new" Expense.
   expenseId1 = expense.getProperty("rvExpEntryId");

   expense = new Expense(id, "new", "Buyer");
   expenseId2 = expense.getProperty("rvExpEntryId");
   xml  = "<cmd name=\"submit\">\n";
   xml += "<param type=\"string\" name=\"type\" value=\"BuyerExpense\" />\n";
   xml += "<param type=\"string\" name=\"rvExpContactId\" value=\"" + id + "\" />\n";
   xml += "<param type=\"string\" name=\"rvExpEntryId\" value=\"" + expenseId1 + "\" />\n";
   args["rvExpDate"] = "5/16/2004";
   args["rvExpCategory"] = "Open%20House";
   args["rvExpType"] = "Consulting";
   args["rvExpPayment"] = "Purchase%20Order";
   args["rvExpAmount"] = "$600,000.00";
   args["rvExpVendor"] = "Vendor123";
   args["rvExpCity"] = "Chicago";
   args["rvExpAttendees"] = "A1%0D%0AA2%0D%0AA3%0D%0AAnd%20many%20many%20more";
   args["rvExpNotes"] = "Some%20lame%20notes%20on%20my%0D%0Avery%20expensive%20expense%20report";
   xml += getXml(args);
   xml += "</cmd>";

   connect.execute(xml);

   xml  = "<cmd name=\"submit\">\n";
   xml += "<param type=\"string\" name=\"type\" value=\"BuyerExpense\" />\n";
   xml += "<param type=\"string\" name=\"rvExpContactId\" value=\"" + id + "\" />\n";
   xml += "<param type=\"string\" name=\"rvExpEntryId\" value=\"" + expenseId2 + "\" />\n";
   // Reassigning identical values gives the second expense the same content as the first.
   args["rvExpDate"] = "5/16/2004";
   args["rvExpCategory"] = "Open%20House";
   args["rvExpType"] = "Consulting";
   args["rvExpPayment"] = "Purchase%20Order";
   args["rvExpAmount"] = "$600,000.00";
   args["rvExpVendor"] = "Vendor123";
   args["rvExpCity"] = "Chicago";
   args["rvExpAttendees"] = "A1%0D%0AA2%0D%0AA3%0D%0AAnd%20many%20many%20more";
   args["rvExpNotes"] = "Some%20lame%20notes%20on%20my%0D%0Avery%20expensive%20expense%20report";
   xml += getXml(args);
   xml += "</cmd>";

   connect.execute(xml);

   // Now delete 'em
   xml  = "<cmd name=\"deleteItems\">\n";
   // buyerExpenses selects the expense table for deletion, and items uses the same
   // contactId_itemId pair format as the offer and showing deletes.
   xml += "  <param type=\"string\" name=\"type\" value=\"buyerExpenses\" />\n";
   xml += "  <param type=\"array\" name=\"items\" value=\"" + id + "_" + expenseId1 + "," + id + "_" + expenseId2 + "\" />\n";
   xml += "</cmd>";

   int numDeleted = (int)connect.execute(xml);
   // The count must be 2. Nothing reloads the expenses afterwards.
   Assert.AreEqual(2, numDeleted, "Wrong number of expenses deleted");

   _contact.delete();
   _contact = null;
  }
 }
}
