/*
 * Routes a Hashtable of submitted form values to a handler chosen by its "type" entry. submit
 * reads that entry and removes it, clears the last-updated keys kept in Services, and then calls
 * one of the private handlers. Each handler takes the ids it needs from the same table, builds the
 * matching object (a contact, property, expense, offer, showing, link set, distribution list or
 * custom fields), and passes the table on to that object's submit method. The static constructor
 * creates one shared instance, which getInstance returns, but the public constructor can still
 * make more.
 */
using System.Collections;
using SelroLia.Offers;

using Exceptions = SelroLia.Exceptions;
using Contacts = SelroLia.Contacts;
using Properties = SelroLia.Properties;
using Expenses = SelroLia.Expenses;
using Showings = SelroLia.Showings;
using Links = SelroLia.Links;
using DistribLists = SelroLia.DistribLists;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace SelroLia.Submit
{
	/// <summary>
	/// A singleton class for submitting all of the Obrorex data.
	/// </summary>
	public class Submit
	{
		/// <summary>
		/// Shared instance, assigned once by the static constructor before the class is first used.
		/// </summary>
		private static Submit _me;

		public Submit()
		{
			/* nothing */
		}

		static Submit()
		{
			_me = new Submit();
		}

		public static Submit getInstance()
		{
			return _me;
		}


		/// <summary>
		/// "type" is removed before dispatch so that handlers receive only field values, and a
		/// missing "type" key throws on ToString. The keys are reset to null first so that a failed
		/// submit never reports an item left over from an earlier one. A type with no matching case
		/// falls to default and does nothing. The method returns true whenever no exception
		/// escapes, so callers learn of failures only through exceptions.
		/// </summary>
		public bool submit(Hashtable args)
		{
			string type = args["type"].ToString();
			args.Remove("type");
			setLastUpdatesKeys(null, null);
			switch(type)
			{
				case "Contact":
					submitContact(args);
					break;
				case "Options":
					submitOptions(args);
					break;
				case "Property":
					submitProperty(args);
					break;
				case "SellerExpense":
					submitSellerExpense(args);
					break;
				case "BuyerExpense":
					submitBuyerExpense(args);
					break;
				case "SellerOffer":
					submitSellerOffer(args);
					break;
				case "BuyerOffer":
					submitBuyerOffer(args);
					break;
				case "BuyerShowing":
					submitBuyerShowing(args);
					break;
				case "SellerShowing":
					submitSellerShowing(args);
					break;
				case "Links":
					submitLinks(args);
					break;
				case "DistributionList":
					submitDistributionList(args);
					break;
				case "CustomFieldsList":
					submitCustomFieldsList(args);
					break;
				case "ContactCustomFields":
					submitContactCustomFields(args);
					break;
				case "LeaseOffer":
					submitLeaseOffer(args);
					break;
				default:
					break;
			}
			return true;
		}

		private void submitContact(Hashtable args)
		{
			Services s = Services.getInstance();
			string _entry_id = args["RVCONTACTENTRYID"] as string;
			Contacts.Contact c;
			object o_name = args["RVCONTACTFIRSTNAME"] ;
			object l_name = args["RVCONTACTLASTNAME"];
			// The contact is rejected only when both names are null or empty, for example a first
			// name of "" and a last name of null. Either name on its own is enough, and both
			// values are cast to string.
			if ((o_name == null || ((string)o_name).Length == 0) && (l_name == null || ((string)l_name).Length == 0))
			{
				throw new Exceptions.BaseException("Contact must have a first or last name");
			}
			// An entry id other than "new" loads the existing Outlook item from the contacts
			// store. A null id or "new" uses the contact staged earlier under "newContact" in
			// Services.
			if (_entry_id != null && !_entry_id.Equals("new"))
			{
				Outlook.ContactItem cont = (Outlook.ContactItem)s.getMapi().GetItemFromID(_entry_id, s.getContactsFolderStoreId());
				c = new Contacts.Contact(cont);
			}
			else
			{
				c = (Contacts.Contact)Services.getInstance().getData("newContact");
			}
			// Clears the staged contact so that a later submit cannot pick it up again.
			Services.getInstance().setData("newContact", null);
			// Records the contact's entry id before c.submit runs, so that if it throws the caller
			// knows which contact to reload.
			setLastUpdatesKeys(c.getProperty("RVCONTACTENTRYID"), null);
			c.submit(args);
		}

		private void submitOptions(Hashtable args)
		{
			Options.getInstance().submit(args);
		}

		private void submitProperty(Hashtable args)
		{
			string cont_EntryId = args["RVCONTACTENTRYID"].ToString();
			string pi_propid = args["RVPiPropertyId"].ToString();
			string pi_type = args["RVPiContactType"].ToString();
			
			Properties.Property p = new Properties.Property(cont_EntryId, pi_propid, pi_type);
			p.submit(args);

		}

		private void submitBuyerExpense(Hashtable args)
		{
			string cId = args["rvExpContactId"].ToString();
			string eId = args["rvExpEntryId"].ToString();
			Contacts.Contact c = new Contacts.Contact(cId);
			string contactType = c.getProperty("RVContactTypeGroup") as string;
			Expenses.Expense e;

			// The contact's type group picks the expense role: "Renter Group" gives "Lessee", and
			// every other value, including null, gives "Buyer".
			switch (contactType)
			{

				case "Renter Group":
					e = new Expenses.Expense(cId, eId, "Lessee"); break;
				case "Buyer Group":
				case "Buyer and Seller Group":
				default:
					e = new Expenses.Expense(cId, eId, "Buyer"); break;
			}
			e.submit(args);
		}

		private void submitSellerExpense(Hashtable args)
		{
			string cId = args["rvExpContactId"].ToString();
			string eId = args["rvExpEntryId"].ToString();
			Contacts.Contact c = new Contacts.Contact(cId);
			string contactType = c.getProperty("RVContactTypeGroup") as string;
			Expenses.Expense e;
			// "Lessor Group" gives "Lessor", and every other group value, including null, gives
			// "Seller".
			switch (contactType)
			{
				case "Lessor Group":
					e = new Expenses.Expense(cId, eId, "Lessor"); break;
				case "Seller Group":
				case "Buyer and Seller Group":
				default:
					e = new Expenses.Expense(cId, eId, "Seller"); break;
			}
			e.submit(args);
		}

		private void submitSellerOffer(Hashtable args)
		{
			string contactId = args["RVCONTACTENTRYID"].ToString();
			string offerId = args["RVSOfferId"].ToString();

			SellerOffer offer = new SellerOffer(contactId, offerId);
			offer.submit(args);
		}

		private void submitBuyerOffer(Hashtable args)
		{
			string contactId = args["RVCONTACTENTRYID"].ToString();
			string offerId = args["RVBOfferId"].ToString();

			BuyerOffer offer = new BuyerOffer(contactId, offerId);
			offer.submit(args);
		}

		private void submitBuyerShowing(Hashtable args)
		{
			string contactId = args["RVCONTACTENTRYID"].ToString();
			string showingId = args["RVBShowingId"].ToString();

			Showings.BuyerShowing showing = new Showings.BuyerShowing(contactId, showingId);
			showing.submit(args);
		}

		private void submitSellerShowing(Hashtable args)
		{
			string contactId = args["RVCONTACTENTRYID"].ToString();
			string showingId = args["RVSShowingId"].ToString();

			Showings.SellerShowing showing = new Showings.SellerShowing(contactId, showingId);
			showing.submit(args);
		}

		private void submitLinks(Hashtable args)
		{
			Links.Links l = new Links.Links();
			l.submit(args);
		}

		private void submitDistributionList(Hashtable args)
		{
			string id = args["RVDLId"].ToString();
			DistribLists.Distrib d = new DistribLists.Distrib(id);
			d.submit(args);
		}

		private void submitCustomFieldsList(Hashtable args)
		{
			CustomFields.CustomFields cfs = new CustomFields.CustomFields("");
			cfs.submit(args);
		}


		private void submitContactCustomFields(Hashtable args)
		{
			CustomFields.CustomFieldsList cfl = new CustomFields.CustomFieldsList();
			cfl.submit(args);
		}


		/// <summary>
		/// This stores the keys of the last thing that was updated,
		/// so that if saving it fails, the caller knows which item
		/// needs to be reloaded.
		/// </summary>
		/// <param name="key"></param>
		/// <param name="subKey"></param>
		private void setLastUpdatesKeys(object key, object subKey)
		{
			Services services = Services.getInstance();
			services.setData("lastUpdatedKey", key);
			services.setData("lastUpdatedSubKey", subKey);
		}

		private void submitLeaseOffer(Hashtable args)
		{
			string contactId = args["RVCONTACTENTRYID"].ToString();
			string offerId = args["RVLOfferId"].ToString();
			string offerType = args["RVLOfferType"].ToString();

			// Lease offers also need RVLOfferType, which is passed to the constructor along with
			// the contact and offer ids.
			LeaseOffer offer = new LeaseOffer(contactId, offerId, offerType);
			offer.submit(args);
		}
	}
}
