/*
 * Tests updating a Broker contact through a submit command and reading the stored fields back.
 * Before each test, SetUp creates and saves a fresh Broker contact. Each test builds an XML submit
 * command holding that contact's entry id, runs it through Connect and reloads the contact by id.
 * It then compares every field after URL-decoding, deletes the contact and sets the field to null
 * so TearDown does nothing more.
 */
using System;
using System.Collections;

using SelroLia.Contacts;
using SelroLia;

using SelroLia.Test;

namespace Obrorex.Tests
{
  [TestFixture]
  public class BrokerContactsTest : BaseContactTests
  {
    /// <summary>
    /// Holds the contact created in SetUp, and later the reloaded copy; tests that delete it set
    /// this to null for TearDown's check.
    /// </summary>
    private Contact _contact;

    [SetUp]
    public void brokerSetupMethod()
    {
      Hashtable args = new Hashtable();
      args["RVCONTACTFIRSTNAME"] = "Test";
      args["RVCONTACTLASTNAME"] = "Broker";
      args["RVCONTACTTYPE"] = "Broker";

      _contact = createContact(args);
      _contact.save();
    }

    [TearDown]
    public void brokerTearDown()
    {
      if( _contact != null )
      {
        _contact.delete();
      }
    }

    [Test]
    public void testBrokerInfoArea()
    {
      String outCmd;
      Connect connect = Connect.getInstance();
      Hashtable args = new Hashtable();
      String entryId = _contact.getProperty("RVCONTACTENTRYID");

      outCmd = "<cmd name=\"submit\">\n";
      outCmd += "<param type=\"string\" name=\"type\" value=\"Contact\" />\n";
      outCmd += "<param type=\"string\" name=\"RVCONTACTENTRYID\" value=\"" + entryId + "\" />\n";
      args["RVCONTACTFIRSTNAME"] = "Test";
      args["RVCONTACTLASTNAME"] = "Contact";
      args["RVAgentId"] = "aaaaaaaaaaaaaaaaaaa123123123123";
      args["RVAgentStartDate"] = "1/1/1990";
      args["RVAgentLicenseNumber"] = "abcabacabcacbabcabcabcabcabc";
      args["RVAgentOffice"] = "123";
      args["RVAgentOfficeAddress"] = "123";
      args["RVAgentOfficeCity"] = "123";
      args["RVAgentOfficeState"] = "IL";
      args["RVAgentOfficeZip"] = "123";
      // This value is sent URL-encoded; after decoding, the saved property must be "Broker", CR
      // LF, "Notes".
      args["RVBUYERCOMMENTS"] = "Broker%0D%0ANotes";

      outCmd += getXml( args );
      outCmd += "</cmd>";
     
      connect.execute( outCmd );

      // The comparison runs against a Contact rebuilt from the entry id, not the instance SetUp
      // created.
      _contact = new Contact(entryId);
      verifyArgs(_contact, args);

      _contact.delete();
      _contact = null;
    }


    [Test]
    public void testBrokerMisc()
    {
      String outCmd;
      Connect connect = Connect.getInstance();
      Hashtable args = new Hashtable();
      String entryId = _contact.getProperty("RVCONTACTENTRYID");

      outCmd = "<cmd name=\"submit\">\n";
      outCmd += "<param type=\"string\" name=\"type\" value=\"Contact\" />\n";
      outCmd += "<param type=\"string\" name=\"RVCONTACTENTRYID\" value=\"" + entryId + "\" />\n";
      args["RVCONTACTFIRSTNAME"] = "Test";
      args["RVCONTACTLASTNAME"] = "Contact";
      args["RVCONTACTBIRTHDATE"] = "6/1/1970";
      args["RVCONTACTAGE"] = "33";
      args["RVContactMiscNotes"] = "Some%0D%0Amore%20misc%0D%0Anotes";

      outCmd += getXml( args );
      outCmd += "</cmd>";
     
      connect.execute( outCmd );

      _contact = new Contact(entryId);
      // Age is submitted but removed before verifyArgs, so only the other four fields are
      // compared.
      args.Remove( "RVCONTACTAGE" );
      verifyArgs(_contact, args);

      _contact.delete();
      _contact = null;
    }

  }
}
