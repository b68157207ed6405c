/*
 * Fallback parser that accepts every mail and builds contact fields from the sender alone.
 */
using System;
using System.Collections;

namespace SelroLia.Plugins.NewContactMailParsers {
	public class DefaultNewContactMailParser : BaseNewContactMailParser {
		public override bool handlesMail(Redemption.SafeMailItem smi) {
			return true;
		}

		public override Hashtable parseMail(Redemption.SafeMailItem smi, String contactType) {
			Hashtable result = new Hashtable();

			String senderName = smi.SenderName;
			// The name is split at the first space, so "Ann Lee Smith" gives first name "Ann" and
			// last name "Lee Smith". A name with no space becomes the first name, with an empty
			// last name.
			int index = senderName.IndexOf(" ");
			String firstName, lastName;
			if (index != -1) {
				firstName = senderName.Substring(0, index);
				lastName = senderName.Substring(index + 1);
			} else {
				firstName = senderName;
				lastName = "";
			}

			Redemption.AddressEntry e =  smi.Sender;

			String email;
			// SMTP senders use the address directly, while other address types read it from a
			// property field by its tag.
			if (e.Type.Equals("SMTP")) {
				email = e.Address;
			} else {
				email = e.get_Fields(972947486) as String;
			}

			result["type"] = "Contact";
			result["RVCONTACTTYPE"] = contactType;
			result["RVCONTACTLASTNAME"] = lastName;
			result["RVCONTACTFIRSTNAME"] = firstName;
			result["RVCONTACTEMAIL1"] = email;
			result["RVCONTACTCURRENTEMAIL"] = email;

			return result;
		}

		public override string getName() {
			return "Default New Contact Mail Parser";
		}

		public override string getDescription() {
			return "Default email parser which only looks at the email headers.";
		}
	}
}
