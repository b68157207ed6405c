/*
 * Exercises contact handling end to end: it builds XML command strings, runs them through the
 * Connect singleton, then reloads the stored contact by its entry id to compare fields. Test data
 * lives in Hashtables keyed by RV field names. getXml turns a table into the body of a submit
 * command, and verifyArgs checks a Contact against a table. The Services singleton's data slots
 * carry the pending new contact and the key of the last updated item. Two tests instead create raw
 * Outlook contact items and run the EventHooks update that assigns them a contact type.
 */
using System;
using System.Collections;

using SelroLia.Test;
using SelroLia.Contacts;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace Obrorex.Tests
{
	[TestFixture]
	public class ContactTests:BaseContactTests
	{
		/// <summary>
		/// Contact a test leaves for TearDown to delete; null means there is nothing to clean up.
		/// </summary>
		private Contact _contact;

		[SetUp]
		public void contactSetup()
		{
			// Reset before each test so TearDown never deletes a contact left over from an earlier
			// test.
			_contact = null;
		}

		[TearDown]
		public void contactTearDown()
		{
			// Tests that delete their own contact set the field back to null, which skips this
			// second delete.
			if(_contact != null)
			{
				_contact.delete();
			}
		}

		[Test]
		public void testAddingDeleting()
		{
			Connect connect         = Connect.getInstance();
			Hashtable newContactArgs = new Hashtable();
			SelroLia.Services services  = SelroLia.Services.getInstance();

			String creator     = "Test";
			String contactName = "Contact";

			newContactArgs["RVCONTACTFIRSTNAME"]   = creator;
			newContactArgs["RVCONTACTLASTNAME"]    = contactName;
			newContactArgs["RVCONTACTTYPE"]        = "Buyer";
			

			// Submit new contact
			Contact tmpContact = new Contact(services.getContactsFolder());
			// The blank contact is parked in the shared data slot before submitting; the
			// assertions below expect the submit to consume it and clear the slot.
			services.setData("newContact", tmpContact);


			String xml = "<cmd name=\"submit\">\n";
			xml       += "  <param type=\"string\" name=\"type\" value=\"Contact\" />\n";
			xml       += getXml(newContactArgs);
			xml       += "</cmd>";
			connect.execute(xml);
			
			// The submit reports the new item's entry id through the lastUpdatedKey slot, not
			// through a return value.
			string id = services.getData("lastUpdatedKey") as string;
			Assert.IsNotNull(id, "Entry id for newly entered contact is null");
			Assert.IsNull(services.getData("newContact"), "New Contact variable was not cleared");

			// Get the contact back and verify that it has the correct fields
			tmpContact = new Contact(id);
			verifyArgs(tmpContact, newContactArgs);
			

			
			// Delete the contact
			xml  =  "<cmd name=\"deleteItems\">\n";
			xml +=  "  <param type=\"string\" name=\"type\" value=\"contacts\" />\n";
			// The id is sent as the single array item, written with a leading underscore.
			xml +=  "  <param type=\"array\" name=\"items\" value=\"_" + id + "\" />\n";
			xml +=  "</cmd>";
			// For deleteItems, execute returns the count of removed items, so exactly 1 confirms
			// the new contact was found and deleted.
			int deletedItems = (int) connect.execute(xml);
			Assert.AreEqual(1, deletedItems, "Wrong number of contacts deleted");
		}

		[Test]
		public void testMainArea()
		{
			Connect connect         = Connect.getInstance();
			string xml;
			Hashtable newContactArgs = new Hashtable();

			newContactArgs["RVCONTACTFIRSTNAME"]   = "Test";
			newContactArgs["RVCONTACTLASTNAME"]    = "Area";
			newContactArgs["RVCONTACTTYPE"]        = "Buyer";

			// The contact is saved directly rather than through a command, so the submit below
			// targets an existing entry id.
			_contact = createContact(newContactArgs);
			_contact.save();
			string id = _contact.getProperty("RVCONTACTENTRYID");
			

			// Submit changes to the contact
			xml =  "<cmd name=\"submit\">\n";
			xml += "<param type=\"string\" name=\"type\" value=\"Contact\" />\n";
			xml += "<param type=\"string\" name=\"RVCONTACTENTRYID\" value=\"" + id + "\" />\n";
			
			// Values are percent-encoded as in a URL: %20 is a space and %0D%0A a line break, so
			// the address below spans two lines.
			newContactArgs["RVCONTACTHOMEPHONE"]    = "(773)%20555-1111";
			newContactArgs["RVCONTACTMOBILEPHONE"]  = "(773)%20555-2222";
			newContactArgs["RVCONTACTWORKPHONE"]    = "(773)%20555-3333";
			newContactArgs["RVCONTACTPAGERPHONE"]   = "(773)%20555-5555";
			newContactArgs["RVCONTACTFAXPHONE"]     = "(773)%20555-4444";
			newContactArgs["RVCONTACTOTHERPHONE"]   = "(773)%20555-6666";
			
			newContactArgs["RVCONTACTEMAIL1"]       = "email1";
			newContactArgs["RVCONTACTEMAIL2"]       = "email2";
			newContactArgs["RVCONTACTEMAIL3"]       = "email3";

			newContactArgs["RVCONTACTFIRSTNAME"]    = "Test";
			newContactArgs["RVCONTACTLASTNAME"]     = "Buyer";

			newContactArgs["RVCONTACTADDRESS"]      = "Address1%0D%0A2";
			newContactArgs["RVCONTACTCITY"]         = "City";
			newContactArgs["RVCONTACTSTATE"]        = "AZ";
			newContactArgs["RVCONTACTZIP"]          = "10000";

			newContactArgs["RVCONTACTTYPE"]         = "Buyer";
			newContactArgs["RVCONTACTOTHERTYPE"]    = "";

			// Each current phone or email names a slot and repeats that slot's value, here the
			// other phone and the first email.
			newContactArgs["RVCONTACTPHONETYPE"]    = "RVCONTACTOTHER";
			newContactArgs["RVCONTACTCURRENTPHONE"] = "(773)%20555-6666";

			newContactArgs["RVCONTACTEMAILTYPE"]    = "RVCONTACTEMAIL1";
			newContactArgs["RVCONTACTCURRENTEMAIL"] = "email1";

			newContactArgs["RVContactWebSite"]      = "http://web";
			newContactArgs["RVContactLastContactDate"] = "1/1/2000";

			newContactArgs["RVFollowUpDateTime"]       = "10/10/2040";
			newContactArgs["RVFollowUpReminder"]       = "True";
			newContactArgs["RVFollowUpReminderTime"]   = "30";
			newContactArgs["RVFollowUpNote"]           = "FollowUpNote";

			xml += getXml(newContactArgs);
			xml += "</cmd>";
			connect.execute(xml);
			
			// Check the contact to verify that it has the correct fields
			_contact = new Contact(id);
			// The reminder flag goes in as True but reads back as checked, so the expectation is
			// rewritten before comparing.
			newContactArgs["RVFollowUpReminder"] = "checked";
			verifyArgs(_contact, newContactArgs);

			// Deleted here and nulled so TearDown does not delete it again.
			_contact.delete();
			_contact = null;
		}

		[Test]
		public void testContctCreatedInOutlook()
		{
			Connect connect      = Connect.getInstance();
			SelroLia.Services services    = SelroLia.Services.getInstance();
			Outlook.MAPIFolder contactFolder =  services.getContactsFolder();
			// Created through the Outlook object model instead of a submit command, so its contact
			// type comes from the EventHooks update below.
			Outlook.ContactItem c = (Outlook.ContactItem) contactFolder.Items.Add("IPM.Contact");
			c.FirstName = "Test";
			c.LastName = "Contact";
			c.Save();

			string id = c.EntryID;
			SelroLia.EventHooks ehooks = SelroLia.EventHooks.getInstance();
			ehooks.updateNewNonAgentOutlookContacts();

			_contact = new Contact(id);
			Assert.IsNotNull(_contact, "Contact was not found");
			// With no categories set, the update assigns type Other in the Other Group.
			Assert.AreEqual("Other", _contact.getProperty("RVCONTACTTYPE"), "Contact type was not other");
			Assert.AreEqual("Other Group", _contact.getProperty("RVContactTypeGroup"), "Contact type group was not other group");
		}

		[Test]
		public void testContctCreatedOnPalm()
		{
			Connect connect      = Connect.getInstance();
			SelroLia.Services services    = SelroLia.Services.getInstance();
			Outlook.MAPIFolder contactFolder =  services.getContactsFolder();
			Outlook.ContactItem c = (Outlook.ContactItem) contactFolder.Items.Add("IPM.Contact");
			c.FirstName = "Test";
			c.LastName = "Contact";
			// The Buyer category is what sets this case apart from the test above; the update
			// takes the type from it and files the contact in Buyer Group.
			c.Categories = "Buyer";
			c.Save();

			string id = c.EntryID;
			SelroLia.EventHooks ehooks = SelroLia.EventHooks.getInstance();
			ehooks.updateNewNonAgentOutlookContacts();

			_contact = new Contact(id);
			Assert.IsNotNull(_contact, "Contact was not found");
			Assert.AreEqual("Buyer", _contact.getProperty("RVCONTACTTYPE"), "Contact type was not buyer");
			Assert.AreEqual(_contact.getProperty("RVContactTypeGroup"), "Buyer Group", "Contact type group was not buyer group");
		}

	}
}
