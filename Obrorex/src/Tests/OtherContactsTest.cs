/*
 * Checks the fields of a contact of type Other after it is updated through submit commands sent to
 * Connect. SetUp creates and saves a fresh Other contact before every test. Each test submits
 * changes keyed by that contact's entry id, reloads it, and compares it against the submitted
 * table with verifyArgs. Each test then deletes the contact and nulls the field, so TearDown
 * deletes it only when a test stops early.
 */
using System.Collections;

using SelroLia.Test;
using SelroLia.Contacts;

namespace Obrorex.Tests
{
	[TestFixture]
	public class OtherContactsTest:BaseContactTests
	{
		/// <summary>
		/// Set by SetUp for every test; null once a test has deleted it.
		/// </summary>
		private Contact _contact;

		[SetUp]
		public void otherSetupMethod()
		{
			Hashtable args = new Hashtable();

			args["RVCONTACTFIRSTNAME"] = "Test";
			args["RVCONTACTLASTNAME"]  = "Other";
			args["RVCONTACTTYPE"]      = "Other";

			_contact = createContact(args);
			_contact.save();

		}

		[TearDown]
		public void otherTearDown()
		{
			if(_contact != null)
			{
				_contact.delete();
			}
		}

		[Test]
		public void testOtherType()
		{
			string xml;
			Connect connect = Connect.getInstance();
			Hashtable tmpContactArgs = new Hashtable();


			// Entry id of the contact made in SetUp, used to target the update.
			string id = _contact.getProperty("RVCONTACTENTRYID");

			// Update other area
			xml =  "<cmd name=\"submit\">\n";
			xml += "<param type=\"string\" name=\"type\" value=\"Contact\" />\n";
			xml += "<param type=\"string\" name=\"RVCONTACTENTRYID\" value=\"" + id + "\" />\n";
			tmpContactArgs["RVCONTACTFIRSTNAME"]      = "AAAAA";
			tmpContactArgs["RVCONTACTLASTNAME"]       = "AAAAA";
			tmpContactArgs["RVCONTACTADDRESS"]        = "Testing%20Other";
			tmpContactArgs["RVCONTACTTYPE"]           = "Other";
			// Type Other is submitted together with a custom other type, and the stored type
			// becomes that custom name.
			tmpContactArgs["RVCONTACTOTHERTYPE"]      = "NewOtherType";
			xml += getXml(tmpContactArgs);
			xml += "</cmd>";
			connect.execute(xml);

			// Verify change
			_contact = new Contact(id);
			// The expectations are rewritten to match: no separate other-type field, type
			// NewOtherType and group Other Group.
			tmpContactArgs.Remove("RVCONTACTOTHERTYPE"); 
			tmpContactArgs["RVCONTACTTYPE"] = "NewOtherType";
			tmpContactArgs["RVContactTypeGroup"] = "Other Group";
			verifyArgs(_contact, tmpContactArgs);
			_contact.delete();
			_contact = null;
		}

		[Test]
		public void testOtherInfoArea()
		{
			string xml;
			Connect connect = Connect.getInstance();
			Hashtable tmpContactArgs = new Hashtable();


			string id = _contact.getProperty("RVCONTACTENTRYID");

			// Update other area
			xml =  "<cmd name=\"submit\">\n";
			xml += "<param type=\"string\" name=\"type\" value=\"Contact\" />\n";
			xml += "<param type=\"string\" name=\"RVCONTACTENTRYID\" value=\"" + id + "\" />\n";
			tmpContactArgs["RVCONTACTFIRSTNAME"]      = "Test";
			tmpContactArgs["RVCONTACTLASTNAME"]       = "Contact";
			// Long values and multi-line percent-encoded text, with %0D%0A for each line break,
			// check that the office fields and notes come back exactly as submitted.
			tmpContactArgs["RVOtherOffice"]           = "CompanyLineIsHereabcdefadsfasdfasdfasdfa";
			tmpContactArgs["RVOtherOfficeAddress"]    = "12312312312%20Main%20St%0D%0AYour%20Town%20%0D%0ASomewhere%20is%20some%0D%0Aother%20country";
			tmpContactArgs["RVOtherOfficeCity"]       = "other%20city%20goes%20here%20aaaaaaaaaaaaaaaaaaa";
			tmpContactArgs["RVOtherOfficeState"]      = "IL";
			tmpContactArgs["RVOtherOfficeZip"]        = "123123123123123%20333333333333333333333333";
			tmpContactArgs["RVBUYERCOMMENTS"]         = "Here%0D%0Ais%0D%0Aan%0D%0AOther%20contact%20Notes%0D%0A";
			xml += getXml(tmpContactArgs);
			xml += "</cmd>";
			connect.execute(xml);

			// Verify change
			_contact = new Contact(id);
			verifyArgs(_contact, tmpContactArgs);
			_contact.delete();
			_contact = null;
		}

		[Test]
		public void testOtherMisc()
		{
			string xml;
			Connect connect = Connect.getInstance();
			Hashtable tmpContactArgs = new Hashtable();

			string id = _contact.getProperty("RVCONTACTENTRYID");

			// Update other area
			xml =  "<cmd name=\"submit\">\n";
			xml += "<param type=\"string\" name=\"type\" value=\"Contact\" />\n";
			xml += "<param type=\"string\" name=\"RVCONTACTENTRYID\" value=\"" + id + "\" />\n";
			tmpContactArgs["RVCONTACTFIRSTNAME"]      = "Test";
			tmpContactArgs["RVCONTACTLASTNAME"]       = "Contact";
			tmpContactArgs["RVCONTACTBIRTHDATE"]      = "6/1/1970";
			// Age is submitted along with the birth date but removed from the expectations, so its
			// stored value is not checked.
			tmpContactArgs["RVCONTACTAGE"]            = "33";
			tmpContactArgs["RVContactMiscNotes"]      = "Some%0D%0Amore%20misc%0D%0Anotes";
			xml += getXml(tmpContactArgs);
			xml += "</cmd>";
			connect.execute(xml);

			// Verify change
			_contact = new Contact(id);
			tmpContactArgs.Remove("RVCONTACTAGE");
			verifyArgs(_contact, tmpContactArgs);
			_contact.delete();
			_contact = null;
		}

	}
}
