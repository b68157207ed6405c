/*
 * Tests that create a buyer contact through Test.Utils, run a SearchContacts search with AND or OR
 * criteria, and check the match count. Each test deletes the contact in a finally block, so it is
 * removed even when an assertion fails. Exact counts assume no other contact in the folder matches
 * the same values; the StartsWith tests only require at least one match. The last two methods have
 * no Test attribute and only add criteria, without running a search.
 */
using SelroLia.Search;
using SelroLia.Test;
using SelroLia.Contacts;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace SelroLia.Search.Tests
{
    [TestFixture] 
    public class SearchContactsTests
    {

        [Test.Test] 
        public void testAndEqualsCombination()
        {
            // Created before the try, so a failure here leaves nothing to delete.
            Contact contact = Test.Utils.createContact("Test", "Search", "Buyer");
            SearchCriteria sc = null;    
            ISearch search  = new SearchContacts();
            try
            {
                sc = new SearchCriteria("RVCONTACTFIRSTNAME", SearchCriteria.Operation.Equals, "Test");
                search.addAndCriteria(sc);
                sc = new SearchCriteria("RVCONTACTLASTNAME", SearchCriteria.Operation.Equals, "Search");
                search.addAndCriteria(sc);
                // Two AND criteria make getAndFilter build a RES_AND restriction; Equals maps to a
                // full-string, case-insensitive content match.
                System.Collections.ArrayList results = search.doAndSearch();
                // Exactly one is expected, so any other contact named Test Search in the folder
                // fails this test.
                Assert.AreEqual(1,results.Count,"first=Test and last=Search did not return 1 contact");
            }
            finally 
            {
                contact.delete();
            }
        }

        [Test.Test] 
        public void testOrContains()
        {
            Contact contact = Test.Utils.createContact("Test", "Search", "Buyer");
            SearchCriteria sc = null;    
            ISearch search  = new SearchContacts();
            try
            {
                sc = new SearchCriteria("RVCONTACTLASTNAME", SearchCriteria.Operation.Contains, "earch");
                search.addOrCriteria(sc);
                // This criterion never matches, so the OR result rests only on the Contains
                // criterion for the last name.
                sc = new SearchCriteria("RVCONTACTFIRSTNAME", SearchCriteria.Operation.Equals, "somethingDoesntMatchzzz");
                search.addOrCriteria(sc);
                // Contains maps to a case-insensitive substring match, so "earch" matches
                // "Search".
                System.Collections.ArrayList results = search.doOrSearch();
                Assert.AreEqual(1,results.Count,"last contains earch did not return 1 contact");
            }
            finally 
            {
                contact.delete();
            }
        }

        [Test.Test] 
        public void testStartsWith()
        {
            Contact contact = Test.Utils.createContact("Test", "Search", "Buyer");
            SearchCriteria sc = null;    
            ISearch search  = new SearchContacts();
            try
            {
                sc = new SearchCriteria("RVCONTACTFIRSTNAME", SearchCriteria.Operation.StartsWith, "T");
                search.addOrCriteria(sc);
                System.Collections.ArrayList results = search.doOrSearch();
                // At least one, because other contacts may also have first names starting with T,
                // and case is ignored.
                Assert.IsTrue(results.Count >= 1,"first starts with T did not return at least 1 contact");
            }
            finally 
            {
                contact.delete();
            }
        }

        [Test.Test] 
        public void testAndStartsWith()
        {                            
            Contact contact = Test.Utils.createContact("Test", "Search", "Buyer");
            SearchCriteria sc = null;    
            ISearch search  = new SearchContacts();
            try
            {
                sc = new SearchCriteria("RVCONTACTFIRSTNAME", SearchCriteria.Operation.StartsWith, "T");
                search.addAndCriteria(sc);
                sc = new SearchCriteria("RVCONTACTLASTNAME", SearchCriteria.Operation.StartsWith, "S");
                search.addAndCriteria(sc);
                // Both StartsWith criteria become prefix matches inside one RES_AND restriction.
                System.Collections.ArrayList results = search.doAndSearch();
                Assert.IsTrue(results.Count >= 1,"first starts with T and last starts with S did not return at least 1 contact");
            }
            finally 
            {
                contact.delete();
            }
        }

        [Test.Test] 
        public void testNot()
        {
            Contact contact = Test.Utils.createContact("ZZZXXXABC", "Search", "Buyer");
            SearchCriteria sc = null;    
            ISearch search  = new SearchContacts();
            try
            {
                // The fourth argument sets not, so getAndFilter wraps the single content
                // restriction in RES_NOT.
                sc = new SearchCriteria("RVCONTACTFIRSTNAME", SearchCriteria.Operation.Equals, "ZZZXXXABC", true);
                search.addAndCriteria(sc);
                System.Collections.ArrayList results = search.doAndSearch();
                Outlook.Items items = Services.getInstance().getContactsFolder().Items;
                // Counts every item in the contacts folder, including the contact created above.
                int numItems = items.Count;
                // Example: 40 items in the folder with one ZZZXXXABC contact should give 39
                // results.
                Assert.AreEqual(numItems-1, results.Count,
                    "first != ZZZXXXABC did not return the correct number ofcontact.  The assumption is that only 1 contact has a first name of ZZZXXXABC.");
            }
            finally 
            {
                contact.delete();
            }
        }

        //These 2 tests are not run: combining AND criteria with OR criteria is not supported.
        //For example first starts with Y and status does not equal closed OR first = ZZZXXXABC
        public void test2And1Or()
        {
            Contact contactA = Test.Utils.createContact("ZZZXXXABC", "Search", "Buyer");
            Contact contactB = Test.Utils.createContact("YYY", "Search", "Buyer");
            // Status is set and saved so this contact meets the not-closed criterion added below.
            contactB.setProperty("RVBUYERSTATUS", "active");
            contactB.save();

            SearchCriteria sc = null;    
            ISearch search  = new SearchContacts();
            try
            {
                sc = new SearchCriteria("RVCONTACTFIRSTNAME", SearchCriteria.Operation.StartsWith, "YYY");
                search.addAndCriteria(sc);
                sc = new SearchCriteria("RVBUYERSTATUS", SearchCriteria.Operation.Equals, "closed", true);
                search.addAndCriteria(sc);
                sc = new SearchCriteria("RVCONTACTFIRSTNAME", SearchCriteria.Operation.Equals, "ZZZXXXABC");
                // Criteria are only added; no search runs and nothing is asserted.
                search.addOrCriteria(sc);
            }
            finally 
            {
                contactA.delete();
                contactB.delete();
            }
        }
            
        public void test2Or1And()
        {   
            Contact contactA = Test.Utils.createContact("ZZZXXXABC", "Search", "Buyer");
            Contact contactB = Test.Utils.createContact("YYY", "Search", "Buyer");
            contactB.setProperty("RVBUYERSTATUS", "active");
            contactB.save();
            // Same first name as contactA but type Seller, so it differs only in the field the AND
            // criterion below tests.
            Contact contactC = Test.Utils.createContact("ZZZXXXABC", "Search", "Seller");
    
            SearchCriteria sc = null;    
            ISearch search  = new SearchContacts();
            try
            {
                sc = new SearchCriteria("RVCONTACTFIRSTNAME", SearchCriteria.Operation.StartsWith, "YYY");
                search.addOrCriteria(sc);
                sc = new SearchCriteria("RVCONTACTFIRSTNAME", SearchCriteria.Operation.Equals, "ZZZXXXABC");
                search.addOrCriteria(sc);
                sc = new SearchCriteria("RVCONTACTTYPE", SearchCriteria.Operation.Equals, "Buyer");
                search.addAndCriteria(sc);
            }
            finally 
            {
                // All three contacts are deleted whatever happens in the try block.
                contactA.delete();
                contactB.delete();
                contactC.delete();
            }
        }
    }
}
