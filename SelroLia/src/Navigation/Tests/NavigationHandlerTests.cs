/*
 * Drives the NavigationHandler singleton through a contact list, an agent's detail page, its
 * offers list, a new offer and a new attorney page, checking the previous and current PageInfo
 * after each step. Because the handler is shared, each call builds on state left by earlier calls.
 * The asserts hold only when the license check passes, since an invalid license skips all page
 * tracking.
 */
using System.Collections;

using SelroLia.Test;
using SelroLia.Exceptions;
using SelroLia.Contacts;
using SelroLia.Navigation;


namespace SelroLia.Navigation.Tests
{
	[TestFixture]
	public class NavigationHandlerTests
	{
    [Test]
    public void testNewOfferNewAttorney()
    {
		Hashtable args = new Hashtable();

      // create an agent to set on the entry id after created
      args["RVCONTACTFIRSTNAME"] = "Test";
      args["RVCONTACTLASTNAME"] = "Nav";
      args["RVCONTACTTYPE"] = "Agent";

      // Saves a real agent contact so that a genuine entry id exists; the finally block deletes it
      // whatever the asserts do.
      Contact agent = new Contact(Services.getInstance().getContactsFolder());
      agent.submit(args);
      agent.save();

      string agentEntryId;

      Services services = Services.getInstance();
      try
      {
      	agentEntryId = agent.getProperty("RVCONTACTENTRYID");

    	  NavigationHandler nh = NavigationHandler.getInstance();

    	  // getNextPage calls ToString on action, defPageId, defId and defSubId, so every step
    	  // must set all four keys after clearing.
    	  args.Clear();
    	  args["action"] = "contacts";
    	  args["defPageId"] = "contacts";
    	  args["defId"] = "";
    	  args["defSubId"] = "";
    	  nh.getNextPage(services.getOutlook(), args);

    	  args.Clear();
    	  args["action"] = "contactDetail";
    	  args["defPageId"] = "contactDetail";
    	  args["defId"] = agentEntryId;
    	  args["defSubId"] = "";
    	  nh.getNextPage(services.getOutlook(), args);

    	  // go to the offers list
    	  args.Clear();
    	  // Only the subId changes here, which still counts as a move, so the detail page with an
    	  // empty subId becomes the previous page.
    	  args["action"] = "contactDetail";
    	  args["defPageId"] = "contactDetail";
    	  args["defId"] = agentEntryId;
    	  args["defSubId"] = "offers:list";
    	  nh.getNextPage(services.getOutlook(), args);

    	  // now make sure we get the correct info
    	  PageInfo pi = nh.getPreviousPage();

    	  Assert.IsNotNull(pi, "Previous page was null after getting offers list");
    	  Assert.AreEqual(pi.getPageId(), "contactDetail", "Previous pageId was not contact details");
    	  Assert.AreEqual(pi.getId(), agentEntryId, "Previous id was not correct");
    	  Assert.AreEqual(pi.getSubId(), "", "Previous subId was not correct");

    	  pi = nh.getCurrentPage();

    	  Assert.IsNotNull(pi, "Current page was null after getting offers list");
    	  Assert.AreEqual(pi.getPageId(), "contactDetail", "Current pageId was not contact details");
    	  Assert.AreEqual(pi.getId(), agentEntryId, "Previous id was not correct");
    	  Assert.AreEqual(pi.getSubId(), "offers:list", "Current subId was not correct");

    	  // Contact details: new offer
    	  args.Clear();
    	  // The offers list is copied into previous because neither its id nor its subId ends with
    	  // "new"; current takes "offers:new".
    	  args["action"] = "contactDetail";
    	  args["defPageId"] = "contactDetail";
    	  args["defId"] = agentEntryId;
    	  args["defSubId"] = "offers:new";
    	  nh.getNextPage(services.getOutlook(), args);

    	  // now make sure we get the correct info
    	  pi = nh.getPreviousPage();

    	  Assert.IsNotNull(pi, "Previous page was null after getting offers list");
    	  Assert.AreEqual(pi.getPageId(), "contactDetail", "Previous pageId was not contact details");
    	  Assert.AreEqual(pi.getId(), agentEntryId, "Previous id was not correct");
    	  Assert.AreEqual(pi.getSubId(), "offers:list", "Previous subId was not correct");

    	  pi = nh.getCurrentPage();

    	  Assert.IsNotNull(pi, "Current page was null after getting offers list");
    	  Assert.AreEqual(pi.getPageId(), "contactDetail", "Current pageId was not contact details");
    	  Assert.AreEqual(pi.getId(), agentEntryId, "Current id was not correct");
    	  Assert.AreEqual(pi.getSubId(), "offers:new", "Current subId was not correct");

    	  args.Clear();
    	  args["action"] = "contactDetail";
    	  // Previous rejects areas ending in "new": copying current would bring in "offers:new",
    	  // so previous stays on the offers list, as asserted below.
    	  args["defPageId"] = "contactDetailNew";
    	  args["defId"] = "Attorney";
    	  args["defSubId"] = "";
    	  nh.getNextPage(services.getOutlook(), args);

    	  // now make sure we get the correct info
    	  pi = nh.getPreviousPage();

    	  Assert.IsNotNull(pi, "Previous page was null after getting offers list");
    	  Assert.AreEqual(pi.getPageId(), "contactDetail", "Previous pageId was not contact details");
    	  Assert.AreEqual(pi.getId(), agentEntryId, "Previous id was not correct");
    	  Assert.AreEqual(pi.getSubId(), "offers:list", "Previous subId was not correct");

    	  pi = nh.getCurrentPage();

    	  Assert.IsNotNull(pi, "Current page was null after getting offers list");
    	  // Current is set straight from the request without the "new" filter, so it holds the
    	  // contactDetailNew page with "Attorney" as its id.
    	  Assert.AreEqual(pi.getPageId(), "contactDetailNew", "Current pageId was not contact details");
    	  Assert.AreEqual(pi.getId(), "Attorney", "Current id was not correct");
    	  Assert.AreEqual(pi.getSubId(), "", "Current subId was not correct");
      }
      finally
      {
      	// Runs even after a failed assert, so the test agent does not stay in the contacts folder.
      	agent.delete();
      }
    }
  }
}
