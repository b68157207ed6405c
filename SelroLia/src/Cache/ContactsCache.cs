/*
 * Holds contact view data in a hashtable, either as plain key-value entries or as a second-level
 * hashtable for each main key, and drops entries when contacts change. The single instance
 * subscribes in its constructor to the contact property-change, contact-deletion and
 * license-installed events. Because of this, cached groups are cleared by key without callers
 * having to clear them.
 */
using System;
using System.Collections.Generic;
using SelroLia.Contacts;

namespace SelroLia.Cache {
	public class ContactsCache : ICache {
		private System.Collections.Hashtable _cache;

		static private ContactsCache _me = new ContactsCache();

		static public ICache getInstance() {
			return _me;
		}

		public object getItem(object key) {
			return _cache[key];
		}

		public void addItem(object key, object val) {
			_cache[key] = val;
		}

		/// <summary>
		/// The inner table is created the first time a main key is used. A value under that key
		/// that is not a hashtable is replaced by the new table.
		/// </summary>
		public void addItem(object key, object subKey, object val) {
			System.Collections.Hashtable sub = _cache[key] as System.Collections.Hashtable;
			if (sub == null) {
				sub = new System.Collections.Hashtable();
				_cache[key] = sub;
			}
			sub[subKey] = val;
		}

		/// <summary>
		/// Returns null when the main key is missing, when it holds something other than a
		/// hashtable, or when the sub key is missing.
		/// </summary>
		public object getItem(object mainKey, object subKey) {
			object ret = null;

			System.Collections.Hashtable sub = _cache[mainKey] as System.Collections.Hashtable;
			if (sub != null) {
				ret = sub[subKey];
			}

			return ret;
		}

		public void clearItem(object key) {
			_cache.Remove(key);
		}

		public void clearItem(object key, object subKey) {
			System.Collections.Hashtable sub = _cache[key] as System.Collections.Hashtable;
			if (sub != null) {
				sub.Remove(subKey);
			}
		}

		public void clearAll() {
			_cache.Clear();
		}

		private void contactDeleted(Object sender) {
			SelroLia.Contacts.Contact c = sender as SelroLia.Contacts.Contact;
			String group = c.getProperty("RVContactTypeGroup");
			clearGroup(group);
		}

		private void propChanged(Object sender, ContactPropertyChangedEventArgs args) {
			String propName = args.getName();

			String group;
			SelroLia.Contacts.Contact c = sender as SelroLia.Contacts.Contact;
			// Only these names and the group property clear cached data, and any other property
			// change keeps the cache. A group change clears both the old and the new group, since
			// the contact leaves one and joins the other.
			switch (propName) {
				case "RVCONTACTFIRSTNAME":
				case "RVCONTACTLASTNAME":
				case "RVCONTACTEMAIL1":
				case "RVCONTACTEMAIL2":
				case "RVCONTACTEMAIL3":
				case "RVBUYERSTATUS":
				case "RVSellerStatus":
				case "RVCONTACTHOMEPHONE":
				case "RVCONTACTWORKPHONE":
				case "RVCONTACTPAGERPHONE":
				case "RVCONTACTFAXPHONE":
				case "RVCONTACTMOBILEPHONE":
				case "RVCONTACTOTHERPHONE":
					group = c.getProperty("RVContactTypeGroup");
					clearGroup(group);
					break;
				case "RVContactTypeGroup":
					clearGroup(args.getOldVal() as String);
					clearGroup(args.getNewVal() as String);
					break;
			}
		}

		private void clearGroup(String group) {
			// The combined group clears the Buyer Group and Seller Group entries, and any other
			// group name is used directly as the key.
			if ("Buyer and Seller Group".Equals(group)) {
				clearItem("Buyer Group");
				clearItem("Seller Group");
			} else {
				clearItem(group);
			}
		}

		private void licenseInstalled() {
			clearAll();
		}
		
		private ContactsCache() {
			_cache = new System.Collections.Hashtable();
			SelroLia.Contacts.Contact.propertyChanged += propChanged;
			SelroLia.Contacts.Contact.contactDeleted += contactDeleted;
			Services.licenseInstalled += licenseInstalled;
		}
	}
}
