/*
 * These fixture tests drive a contact of type Lessee through Connect's XML command interface and
 * check what is stored afterwards. SetUp creates and saves one contact, and each test reads its
 * RVCONTACTENTRYID. Each test then builds a submit command with a type param, the record's key
 * params and the params that getXml makes from a Hashtable of field values, and runs it with
 * connect.execute. The test reloads the record by id, adjusts the Hashtable to the form a stored
 * value reads back in, and passes both to verifyArgs. Showing and expense tests also check that
 * child records go away with the contact, and that deleteItems reports how many it removed.
 */
using System.Collections;

using SelroLia;
using SelroLia.Test;

using SelroLia.Contacts;
using SelroLia.Showings;
using SelroLia.Expenses;

namespace Obrorex.Tests
{
	[TestFixture]
	public class RenterContactsTest : BaseContactTests
	{
		/// <summary>
		/// Created and saved in SetUp for each test. A test that deletes it itself sets it to null,
		/// so TearDown does not delete it a second time.
		/// </summary>
		private Contact _contact;

		[SetUp]
		public void renterSetupMethod()
		{
			// Keys are field names and values are the raw strings. createContact is inherited,
			// since it is not declared in this class.
			Hashtable args = new Hashtable();
			args["RVCONTACTFIRSTNAME"] = "Test";
			args["RVCONTACTLASTNAME"]  = "Renter";
			// The expense tests pass the same "Lessee" string to the Expense constructor, so the
			// contact type and the expense owner type stay in step.
			args["RVCONTACTTYPE"]      = "Lessee";

			_contact = createContact(args);

			// Saved here so every test can start by reading RVCONTACTENTRYID from it.
			_contact.save();
		}

		[TearDown]
		public void renterTearDown()
		{
			// Null after any test that already deleted the contact; non-null if a test stopped
			// before reaching its own cleanup.
			if (_contact != null)
			{
				_contact.delete();
			}
		}

		[Test]
		public void testRenterInfo()
		{
			Connect	connect = Connect.getInstance();
			string xml;
			Hashtable args = new Hashtable();
			string id;

			// This id becomes the record key in the submit XML and is also used to reload the
			// contact.
			id = _contact.getProperty("RVCONTACTENTRYID");

			// The command is a cmd element with one param per field: the type selects which kind
			// of record is submitted, and the entry id selects which record. getXml appends the
			// field params, and the closing tag must come after them.
			xml  = "<cmd name=\"submit\">\n";
			xml += "<param type=\"string\" name=\"type\" value=\"Contact\" />\n";
			xml += "<param type=\"string\" name=\"RVCONTACTENTRYID\" value=\"" + id + "\" />\n";

			args["RVCONTACTFIRSTNAME"]    = "Test";
			args["RVCONTACTLASTNAME"]     = "Contact";
			args["RVBUYERREFERRED"]       = "JoeBloe";
			args["RVBTimeFrame"]          = "Now";
			args["RVBuyerPreApproved"]    = "True";
			args["RVBuyerPreApprovedAmount"]    = "$150.00";
			// The contact's own id fills every role reference below, so the referenced contacts
			// are sure to exist.
			args["RVBuyerAgent"]          = id;
			args["RVBUYERATTORNEY"]       = id;
			args["RVBUYERMORTGAGE"]       = id;
			args["RVBUYERINSPECTOR"]      = id;
			args["RVBuyerAppraiser"]      = id;
			args["RVBUYERCONTRACTOR"]     = id;
			args["RVBUYERTITLECOMPANY"]   = id;
			args["RVBuyerFirstTimeBuyer"] = "True";
			// Multi-line text is sent percent-encoded, with %0D%0A for each line break and %20 for
			// a space.
			args["RVBUYERCOMMENTS"]        = "Here%0D%0AIs%0D%0AMy%20%0D%0ANote%0D%0AThat%0D%0AIs%0D%0ASomewhat%0D%0ALong";

			xml += getXml(args);
			xml += "</cmd>";

			connect.execute(xml);

			string dayPhoneType = _contact.getProperty("RVCONTACTPHONETYPE");
			string web          = _contact.getProperty("RVContactWebSite");

			// A new Contact built from the id, so verifyArgs reads the record as it stands after
			// the submit rather than the object built in SetUp.
			_contact = new Contact(id);

			// Flags are submitted as "True" but are expected to read back as "checked", so the
			// Hashtable is rewritten before it is used as the expectation.
			args["RVBuyerPreApproved"] = "checked";
			args["RVBuyerFirstTimeBuyer"] = "checked";

			verifyArgs(_contact, args);

			// Deleting and nulling here leaves nothing for TearDown to do.
			_contact.delete();
			_contact = null;
		}

		[Test]
		public void testRenterFinancialArea()
		{
			Connect	connect = Connect.getInstance();
			string xml;

			Hashtable args = new Hashtable();
			string id;

			id = _contact.getProperty("RVCONTACTENTRYID");

			xml  = "<cmd name=\"submit\">\n";
			xml += "<param type=\"string\" name=\"type\" value=\"Contact\" />\n";
			xml += "<param type=\"string\" name=\"RVCONTACTENTRYID\" value=\"" + id + "\" />\n";

			// Set before the other financial fields; Hashtable order does not fix the order getXml
			// emits them in.
			args["RVBuyerSSN"] = "333-22-4444";

			args["RVCONTACTFIRSTNAME"]      = "Test";
			args["RVCONTACTLASTNAME"]       = "Contact";
			args["RVBuyerSellingHome"]      = "True";
			args["RVBuyerCompany"]          = "Co";
			args["RVBuyerCompanyAddress"]   = "10%20Main%0D%0ASt";
			args["RVBuyerCompanyCity"]      = "Chicago";
			args["RVBuyerCompanyState"]     = "IL";
			args["RVBuyerCompanyZip"]       = "10000";
			args["RVBuyerCurrentHousing"]   = "Own";
			args["RVBuyerHousingCost"]      = "$2,500.00";
			args["RVBuyerTypeOfWork"]       = "Work";
			args["RVBuyerSalary"]	        = "$60,000";
			args["RVBuyerTimeAtCompany"]    = "2%20year";
			args["RVBuyerOtherIncome"]      = "$2,500";
			args["RVBuyerTypeOfOtherIncome"] = "rental";
			args["RVBuyerDownPayment"]      = "$20,000.00";
			args["RVBuyerCreditScore"]      = "650";
			args["RVBuyerMortgageBudget"]   = "$2,100";
			args["RVBuyerMonthlyExpenses"]  = "$950";
			args["RVBuyerNotes"]            = "Financial%0D%0ANote";

			xml += getXml(args);
			xml += "</cmd>";
			connect.execute(xml);
			_contact = new Contact(id);

			// Same rule as the contact flags: a submitted "True" is expected back as "checked".
			args["RVBuyerSellingHome"]     = "checked";

			verifyArgs( _contact, args );

			_contact.delete();
			_contact = null;
		}

		[Test]
		public void testRenterSearchCriteria()
		{
			Connect	connect = Connect.getInstance();
			string xml;

			Hashtable args = new Hashtable();
			string id;

			id = _contact.getProperty("RVCONTACTENTRYID");

			xml  = "<cmd name=\"submit\">\n";
			xml += "<param type=\"string\" name=\"type\" value=\"Contact\" />\n";
			xml += "<param type=\"string\" name=\"RVCONTACTENTRYID\" value=\"" + id + "\" />\n";

			args["RVCONTACTFIRSTNAME"]    = "Test";
			args["RVCONTACTLASTNAME"]     = "Contact";

			args["RVSCLOWPRICE"]           = "$175,000";
			args["RVSCHIGHPRICE"]          = "$250,000";
			args["RVSCNEIGHBORHOODS"]      = "Chicago%0D%0ADowntown%0D%0ALoop";
			args["RVSCSQUAREFOOTAGE"]      = "1000";
			args["RVSCPETS"]               = "cat";
			args["RVSCNUMBEDS"]            = "5";
			args["RVSCNUMBATHS"]           = "3";

			// Multi-select fields join their choices with %7C, the encoded '|', and one encoded
			// string carries all the chosen values.
			args["RVSCTYPEOFHOME"]         = "Co-Op%7CCommercial-Office%7CCommercial-Retail%7CCommercial-Warehouse%7CLand%7CMobile%20Home";
			args["RVSCTYPEOFBUILDING"]     = "Duplex%7CHi-rise";
			args["RVSCBUILDINGCONDITION"]  = "Rehabber%7CVintage";
			args["RVSCPARKING"]            = "None";
			args["RVSCAMENITIES"]          = "Door%20Person%7CHardwood%20Floors";
			args["RVSCEXPOSURE"]           = "South%7CEast";
			args["RVSCDEN"]                = "true";

			args["RVSCNOTES"]              = "Search%0D%0ACriteria%0D%0ANotes";

			xml += getXml(args);
			xml += "</cmd>";

			connect.execute(xml);

			_contact = new Contact(id);

			// Submitted in lower case as "true" but expected back as "True", unlike the "checked"
			// flags in the other tests.
			args["RVSCDEN"] = "True";

			verifyArgs( _contact, args );

			_contact.delete();
			_contact = null;
		}

		[Test]
		public void testRenterMisc()
		{
			Connect	connect = Connect.getInstance();
			string xml;

			Hashtable args = new Hashtable();
			string id;

			id = _contact.getProperty("RVCONTACTENTRYID");

			xml  = "<cmd name=\"submit\">\n";
			xml += "<param type=\"string\" name=\"type\" value=\"Contact\" />\n";
			xml += "<param type=\"string\" name=\"RVCONTACTENTRYID\" value=\"" + id + "\" />\n";

			args["RVCONTACTFIRSTNAME"]    = "Test";
			args["RVCONTACTLASTNAME"]     = "Contact";

			args["RVCONTACTBIRTHDATE"]     = "5/5/1970";
			args["RVCONTACTAGE"]           = "34";
			// An empty value is submitted to check that a blank field is stored and read back as
			// blank.
			args["RVContactSpouse"]        = "";
			args["RVCONTACTPETS"]          = "Cats%20and%20Dogs";
			args["RVCONTACTHOBBIES"]       = "Programming%20AO";
			args["RVContactMiscNotes"]       = "Buyer%0D%0AMisc%0D%0ANotes";

			xml += getXml(args);
			xml += "</cmd>";

			connect.execute(xml);

			_contact = new Contact(id);
			// The age is submitted but removed from the expectation, so its stored value is not
			// compared.
			args.Remove("RVCONTACTAGE");

			verifyArgs( _contact, args );

			_contact.delete();
			_contact = null;
		}

		[Test]
		public void testShowing()
		{
			Connect	connect = Connect.getInstance();
			string xml;

			Hashtable args = new Hashtable();
			string id;
			string showingId;

			id = _contact.getProperty("RVCONTACTENTRYID");

			SelroLia.Showings.BuyerShowing look;

			// Constructing with "new" gives a showing whose RVBShowingId is read here. The submit
			// that follows uses that id to fill the showing in.
			look = new BuyerShowing( id, "new" );
			showingId = look.getProperty("RVBShowingId");

			xml  = "<cmd name=\"submit\">\n";
			xml += "<param type=\"string\" name=\"type\" value=\"BuyerShowing\" />\n";
			xml += "<param type=\"string\" name=\"RVCONTACTENTRYID\" value=\"" + id + "\" />\n";
			// A showing submit needs both keys: the owning contact's id and the showing id.
			xml += "<param type=\"string\" name=\"RVBShowingId\" value=\"" + showingId + "\" />\n";

			args["RVBShowingUseAddressList"]   = "false";
			args["RVBShowingAddress"]          = "10%20Main%20St";
			args["RVBShowingPropertyId"]       = "-1";
			args["RVBShowingAgentId"]          = "";
			// The start is a date and time in one encoded string, while the end is a time only.
			args["RVBShowingStartDateTime"]    = "5/16/2040%209:30%20PM";
			args["RVBShowingEndTime"]          = "10:00%20PM";
			args["RVBShowingEndTimeList"]      = "10:00%20PM";
			args["RVBShowingReminder"]         = "True";
			args["RVBShowingReminderTime"]     = "120";
			args["RVBShowingAgentInfo"]        = "True";
			args["RVBShowingNotes"]            = "Listing%20Notes%0D%0A2nd%20line";

			xml += getXml(args);
			xml += "</cmd>";

			connect.execute(xml);

			look = new BuyerShowing( id, showingId );
			// Any exception when reading the reloaded showing means the submit did not produce a
			// stored record.
			try 
			{
				string check = look.getProperty("RVBShowingId");
			}
			catch 
			{
				Assert.Fail("Buyer's Showing was not found");
			}

			// The agent-info flag is expected as "checked". The end-time list field is submitted
			// but dropped from what verifyArgs compares.
			args["RVBShowingAgentInfo"] = "checked";
			args.Remove("RVBShowingEndTimeList");
			verifyArgs( look, args );

			// The contact is deleted before its showing is probed, so the probe below checks that
			// deleting a contact also removes its showings.
			_contact.delete();
			_contact = null;


			try
			{
				look = new BuyerShowing( id, showingId );
				string check = look.getProperty("RVBShowingId");
				// Reached only if the showing could still be loaded, so the test fails.
				Assert.Fail("Found the renter's showing after the contact was deleted!");
			}
			catch (TestException)
			{
				// Rethrown so that the failure raised inside the try is not swallowed by the bare
				// catch below, which treats any other exception as the expected outcome.
				throw;
			}
			catch
			{
				// A good failure!
			}
		}

		[Test]
		public void testRenterShowingDelete()
		{
			Connect		connect = Connect.getInstance();
			string		xml;

			Hashtable	args = new Hashtable();
			string		id;
			string		showingId1;
			string		showingId2;

			id = _contact.getProperty("RVCONTACTENTRYID");

			SelroLia.Showings.BuyerShowing look;

			// Two separate "new" showings give two ids, and both are filled by identical submits.
			look = new BuyerShowing( id, "new" );
			showingId1 = look.getProperty("RVBShowingId");

			look = new BuyerShowing( id, "new" );
			showingId2 = look.getProperty("RVBShowingId");

			xml  = "<cmd name=\"submit\">\n";
			xml += "<param type=\"string\" name=\"type\" value=\"BuyerShowing\" />\n";
			xml += "<param type=\"string\" name=\"RVCONTACTENTRYID\" value=\"" + id + "\" />\n";
			xml += "<param type=\"string\" name=\"RVBShowingId\" value=\"" + showingId1 + "\" />\n";

			args["RVBShowingUseAddressList"]   = "false";
			args["RVBShowingAddress"]          = "10%20Main%20St";
			args["RVBShowingPropertyId"]       = "-1";
			args["RVBShowingAgentId"]          = "";
			args["RVBShowingStartDateTime"]    = "5/16/2040%209:30%20PM";
			args["RVBShowingEndTime"]          = "10:00%20PM";
			args["RVBShowingEndTimeList"]      = "10:00%20PM";
			args["RVBShowingReminder"]         = "True";
			args["RVBShowingReminderTime"]     = "120";
			args["RVBShowingAgentInfo"]        = "True";
			args["RVBShowingNotes"]            = "Listing%20Notes%0D%0A2nd%20line";

			xml += getXml(args);
			xml += "</cmd>";
			connect.execute(xml);

			xml  = "<cmd name=\"submit\">\n";
			xml += "<param type=\"string\" name=\"type\" value=\"BuyerShowing\" />\n";
			xml += "<param type=\"string\" name=\"RVCONTACTENTRYID\" value=\"" + id + "\" />\n";
			xml += "<param type=\"string\" name=\"RVBShowingId\" value=\"" + showingId2 + "\" />\n";

			args["RVBShowingUseAddressList"]   = "false";
			args["RVBShowingAddress"]          = "10%20Main%20St";
			args["RVBShowingPropertyId"]       = "-1";
			args["RVBShowingAgentId"]          = "";
			args["RVBShowingStartDateTime"]    = "5/16/2040%209:30%20PM";
			args["RVBShowingEndTime"]          = "10:00%20PM";
			args["RVBShowingEndTimeList"]      = "10:00%20PM";
			args["RVBShowingReminder"]         = "True";
			args["RVBShowingReminderTime"]     = "120";
			args["RVBShowingAgentInfo"]        = "True";
			args["RVBShowingNotes"]            = "Listing%20Notes%0D%0A2nd%20line";

			xml += getXml(args);
			xml += "</cmd>";
			connect.execute(xml);

			xml = "<cmd name=\"deleteItems\">\n";
			xml += "  <param type=\"string\" name=\"type\" value=\"buyerShowings\" />\n";
			// Items are comma-separated "contactId_showingId" pairs. For example, contact 7 with
			// showings 1 and 2 gives "7_1,7_2".
			xml += "  <param type=\"array\" name=\"items\" value=\"" + id + "_" + showingId1 + "," + id + "_" + showingId2 + "\" />\n";
			xml += "</cmd>";

			// execute returns an object, which for deleteItems is cast to the count of removed
			// items. Both pairs must be matched to give 2.
			int delSize = (int)connect.execute(xml);
			Assert.AreEqual(2, delSize, "Wrong number of showings deleted");

			_contact.delete();
			_contact = null;
		}

		[Test]
		public void testRenterExpense()
		{
			Connect	connect = Connect.getInstance();
			string xml;

			Hashtable args = new Hashtable();
			string id;
			string expenseId;

			id = _contact.getProperty("RVCONTACTENTRYID");

			Expense look;

			// The third argument matches the contact type set in SetUp, and the new expense's
			// entry id is read from rvExpEntryId.
			look = new Expense( id, "new", "Lessee" );
			expenseId = look.getProperty("rvExpEntryId");

			xml  = "<cmd name=\"submit\">\n";
			xml += "<param type=\"string\" name=\"type\" value=\"BuyerExpense\" />\n";
			// Expense submits carry their keys in rvExpContactId and rvExpEntryId rather than the
			// RVCONTACTENTRYID and showing-id params.
			xml += "<param type=\"string\" name=\"rvExpContactId\" value=\"" + id + "\" />\n";
			xml += "<param type=\"string\" name=\"rvExpEntryId\" value=\"" + expenseId + "\" />\n";

			args["rvExpDate"]                 = "5/16/2004";
			args["rvExpCategory"]             = "Open%20House";
			args["rvExpType"]                 = "Consulting";
			args["rvExpPayment"]              = "Purchase%20Order";
			// Amounts are sent in the formatted form with a currency sign and separators, and
			// verifyArgs is given that same string.
			args["rvExpAmount"]               = "$600,000.00";
			args["rvExpVendor"]               = "Vendor123";
			args["rvExpCity"]                 = "Chicago";
			args["rvExpAttendees"]            = "A1%0D%0AA2%0D%0AA3%0D%0AAnd%20many%20many%20more";
			args["rvExpNotes"]                = "Some%20lame%20notes%20on%20my%0D%0Avery%20expensive%20expense%20report";

			xml += getXml(args);
			xml += "</cmd>";

			connect.execute(xml);

			look = new Expense( id, expenseId, "Lessee" );
			// Reading rvExpAmount is a probe: a failure here means the submitted expense cannot be
			// loaded.
			try 
			{
				string check = look.getProperty("rvExpAmount");
			}
			catch 
			{
				Assert.Fail("Buyer's expense was not found");
			}
			verifyArgs( look, args );

			// Deleting the contact before probing the expense checks that its expenses are removed
			// with it.
			_contact.delete();
			_contact = null;


			try
			{
				look = new Expense( id, expenseId, "Lessee" );
				string check = look.getProperty("rvExpAmount");
				Assert.Fail("Found the renter's showing after the contact was deleted!");
			}
			catch (TestException)
			{
				// As in the showing test, test failures raised in the try pass through, and only
				// other exceptions count as the expense being gone.
				throw;
			}
			catch
			{
				// A good failure!
			}
		}

		[Test]
		public void testExpenseDeletes()
		{
			Connect	connect = Connect.getInstance();
			string xml;

			Hashtable args = new Hashtable();
			string id;
			string expenseId1;
			string expenseId2;

			id = _contact.getProperty("RVCONTACTENTRYID");

			Expense look;

			// Two expenses are created so that one deleteItems call must remove more than one
			// entry.
			look = new Expense( id, "new", "Lessee" );
			expenseId1 = look.getProperty("rvExpEntryId");

			look = new Expense( id, "new", "Lessee" );
			expenseId2 = look.getProperty("rvExpEntryId");

			xml  = "<cmd name=\"submit\">\n";
			xml += "<param type=\"string\" name=\"type\" value=\"BuyerExpense\" />\n";
			xml += "<param type=\"string\" name=\"rvExpContactId\" value=\"" + id + "\" />\n";
			xml += "<param type=\"string\" name=\"rvExpEntryId\" value=\"" + expenseId1 + "\" />\n";

			args["rvExpDate"]                 = "5/16/2004";
			args["rvExpCategory"]             = "Open%20House";
			args["rvExpType"]                 = "Consulting";
			args["rvExpPayment"]              = "Purchase%20Order";
			args["rvExpAmount"]               = "$600,000.00";
			args["rvExpVendor"]               = "Vendor123";
			args["rvExpCity"]                 = "Chicago";
			args["rvExpAttendees"]            = "A1%0D%0AA2%0D%0AA3%0D%0AAnd%20many%20many%20more";
			args["rvExpNotes"]                = "Some%20lame%20notes%20on%20my%0D%0Avery%20expensive%20expense%20report";

			xml += getXml(args);
			xml += "</cmd>";
			connect.execute(xml);

			// The second submit reuses the same field values and changes only the entry id.
			xml  = "<cmd name=\"submit\">\n";
			xml += "<param type=\"string\" name=\"type\" value=\"BuyerExpense\" />\n";
			xml += "<param type=\"string\" name=\"rvExpContactId\" value=\"" + id + "\" />\n";
			xml += "<param type=\"string\" name=\"rvExpEntryId\" value=\"" + expenseId2 + "\" />\n";

			args["rvExpDate"]                 = "5/16/2004";
			args["rvExpCategory"]             = "Open%20House";
			args["rvExpType"]                 = "Consulting";
			args["rvExpPayment"]              = "Purchase%20Order";
			args["rvExpAmount"]               = "$600,000.00";
			args["rvExpVendor"]               = "Vendor123";
			args["rvExpCity"]                 = "Chicago";
			args["rvExpAttendees"]            = "A1%0D%0AA2%0D%0AA3%0D%0AAnd%20many%20many%20more";
			args["rvExpNotes"]                = "Some%20lame%20notes%20on%20my%0D%0Avery%20expensive%20expense%20report";

			xml += getXml(args);
			xml += "</cmd>";
			connect.execute(xml);

			xml = "<cmd name=\"deleteItems\">\n";
			xml += "  <param type=\"string\" name=\"type\" value=\"buyerExpenses\" />\n";
			// The same "contactId_entryId" pair format as the showing delete, under the
			// buyerExpenses type.
			xml += "  <param type=\"array\" name=\"items\" value=\"" + id + "_" + expenseId1 + "," + id + "_" + expenseId2 + "\" />\n";
			xml += "</cmd>";

			int delSize = (int)connect.execute(xml);
			// Exactly 2 is expected, so both the pair format and the type name must match the
			// stored expenses.
			Assert.AreEqual(2, delSize, "Wrong number of expenses deleted");

			_contact.delete();
			_contact = null;
		}
	}
}
