/*
 * Parser for mails that carry a vCard attachment. It claims a mail when any attachment's file name
 * ends in .vcf, and maps that card's name, email, phone and home address onto contact fields.
 */
using System;
using System.Collections;

using SelroLia.Util;

namespace SelroLia.Plugins.NewContactMailParsers {
	public class VCardNewContactMailParser : BaseNewContactMailParser {
		public override bool handlesMail(Redemption.SafeMailItem smi) {
			if (getVCardBody(smi) == null) {
				return false;
			}

			return true;
		}

		public override Hashtable parseMail(Redemption.SafeMailItem smi, string contactType) {
			// The attachment is looked up again here, so parseMail relies on handlesMail having
			// returned true for the same mail; otherwise VCard is given a null body.
			VCard vcard = new VCard(getVCardBody(smi));

			Hashtable result = new Hashtable();

			result["type"] = "Contact";
			result["RVCONTACTTYPE"] = contactType;
			result["RVCONTACTLASTNAME"] = vcard.getProperty("lastName");
			result["RVCONTACTFIRSTNAME"] = vcard.getProperty("firstName");
			// The same email value fills both the primary and the current email fields.
			result["RVCONTACTEMAIL1"] = vcard.getProperty("email");
			result["RVCONTACTCURRENTEMAIL"] = vcard.getProperty("email");

			result["RVCONTACTWORKPHONE"] = vcard.getProperty("workPhone");
			result["RVCONTACTHOMEPHONE"] = vcard.getProperty("homePhone");
			result["RVCONTACTMOBILEPHONE"] = vcard.getProperty("mobilePhone");
			result["RVCONTACTPAGERPHONE"] = vcard.getProperty("pagerPhone");
			result["RVCONTACTOTHERPHONE"] = vcard.getProperty("ohterPhone");
			result["RVCONTACTFAXPHONE"] = vcard.getProperty("faxPhone");

			result["RVCONTACTADDRESS"] = vcard.getProperty("homeStreet");
			result["RVCONTACTCITY"] = vcard.getProperty("homeCity");
			result["RVCONTACTSTATE"] = vcard.getProperty("homeState");
			result["RVCONTACTZIP"] = vcard.getProperty("homeZip");

			return result;
		}

		public override string getName() {
			return "VCard Mail Parser";
		}

		public override string getDescription() {
			return "Determines contact's information from the attached vcard.";
		}

		/// <summary>
		/// Returns the text of the first attachment whose name ends in ".vcf", or null if none
		/// does. The match is case-sensitive, so ".VCF" does not count.
		/// </summary>
		private String getVCardBody(Redemption.SafeMailItem smi) {
			Redemption.Attachments atts = smi.Attachments;

			for (int i = 0; i < atts.Count; i++) {
				Redemption.Attachment att = atts[i];
				if (att.FileName.EndsWith(".vcf")) {
					return att.AsText;
				}
			}

			return null;
		}
	}
}
