/*
 * Tests the mail side of the add-in against the Outlook object model that the test host provides.
 * The areas covered are logging received and sent mail for each contact, making contacts from mail
 * through toolbar buttons and mail parsers, filling the email log with findEmails, the goto button
 * and shortcut, licence installation, importing a vendor's customer list through an HTTP proxy,
 * and the support mail. The helpers save contacts directly through the Contact class, render a
 * contact's email log and wrap text as a mail attachment. The tests share one session and data
 * store, so each one uses its own names and subjects containing "mailtests" to find its records in
 * shared logs and queries.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using OutlookStandIn;
using SelroLia;
using SelroLia.Contacts;
using SelroLia.Plugins.NewContactMailParsers;
using Xunit;
using Outlook = Microsoft.Office.Interop.Outlook;
using Office = Microsoft.Office.Core;

namespace AgentOutlook.Tests
{
	/// <summary>Mail hooks, adding contacts from mail, findEmails, toolbar and shortcut, licence install, customer import, support mail.</summary>
	public class MailTests
	{
		/// <summary>
		/// A vCard with work, home and cell phones, a work fax, a home address and a preferred
		/// email; its lines end in CRLF, and it is used both as an attachment and parsed directly.
		/// </summary>
		const string Card = "BEGIN:VCARD\r\nVERSION:2.1\r\nN:Cardmail;Cora\r\nFN:Cora Cardmail\r\nTEL;WORK;VOICE:555-0301\r\nTEL;HOME;VOICE:555-0302\r\n"
			+ "TEL;CELL;VOICE:555-0303\r\nTEL;WORK;FAX:555-0304\r\nADR;HOME:;;7 Oak Rd;Shelbyville;IL;62565;\r\nEMAIL;PREF;INTERNET:cora@mailtests.example\r\nEND:VCARD\r\n";

		/// <summary>
		/// Wraps any text as a UTF-8 attachment, including the licence XML below and not only
		/// vCards.
		/// </summary>
		static AttachmentData vcf(string name, string text)
		{
			return new AttachmentData { FileName = name, DisplayName = name, Data = Encoding.UTF8.GetBytes(text) };
		}

		/// <summary>
		/// Saves through the Contact class rather than the form, so no page is rendered; every
		/// contact made here shares the last name "Mailtests".
		/// </summary>
		static Contact contact(string first, string email)
		{
			AddIn.connect();
			Contact c = new Contact(Services.getInstance().getContactsFolder());
			c.setProperty("RVCONTACTFIRSTNAME", first);
			c.setProperty("RVCONTACTLASTNAME", "Mailtests");
			c.setProperty("RVCONTACTEMAIL1", email);
			c.setProperty("RVCONTACTTYPE", "Personal");
			c.save();
			return c;
		}

		static string emailLog(Contact c)
		{
			// asc is false, so the log sorted by date lists the newest mail first.
			return AddIn.exec("getSortedDiv", "sortType", "contactEmailLog", "id", c.getProperty("RVCONTACTENTRYID"), "subId", "", "sortCol", "date", "asc", false);
		}

		[Fact]
		public void newMailFromAContactIsLoggedInItsEmailLog()
		{
			Contact c = contact("Nora", "nora@mailtests.example");
			// Delivering mail from the contact's address lets the new-mail hook log it as
			// "Received".
			Session.Deliver("Nora Mailtests", "nora@mailtests.example", "agent@example.com", "mailtests hello from nora", "hi");
			Assert.Matches("Received.*mailtests hello from nora", emailLog(c));
		}

		[Fact]
		public void sentMailToAContactIsLoggedAndDeletedFromTheLog()
		{
			Contact c = contact("Sam", "sam@mailtests.example");
			Outlook.MailItem mail = (Outlook.MailItem)Session.Application.CreateItem(Outlook.OlItemType.olMailItem);
			mail.To = "Sam Mailtests <sam@mailtests.example>";
			mail.Subject = "mailtests note to sam";
			// Sending through the object model lets the send hook log it as "Sent".
			mail.Send();
			string log = emailLog(c);
			Assert.Matches("Sent.*mailtests note to sam", log);
			Assert.Equal("Sent Items", mail.Folder.Name);	// the user's sent mail stays

			// Log entries are keyed "emailId_" plus a hexadecimal id, and that key is the delete
			// item.
			string id = Regex.Match(log, "emailId_([0-9A-F]+)").Groups[1].Value;
			Assert.Equal(1, AddIn.connect().execute("<cmd name=\"deleteItems\"><param type=\"string\" name=\"type\" value=\"emailLog\"/>"
				+ "<param type=\"array\" name=\"items\" value=\"emailId_" + id + "\"/></cmd>"));
			Assert.Contains("No email history", emailLog(c));
		}

		[Fact]
		public void addContactButtonsMakeContactsFromMail()
		{
			AddIn.connect();
			Outlook.Application outlook = Session.Application;
			Outlook.Explorer explorer = outlook.ActiveExplorer();
			// the toolbar button adds the selected mails, as the drop-down's contact type: a vCard gives the fields
			Outlook.MailItem carded = Session.Deliver("Someone Else", "else@mailtests.example", "agent@example.com", "mailtests card", "", vcf("Cora Cardmail.vcf", Card));
			explorer.CurrentFolder = Services.getInstance().getDefaultInboxFolder();
			explorer.AddToSelection(carded);
			Office.CommandBar bar = explorer.CommandBars["AgentOutlook"];
			((Office.CommandBarComboBox)bar.Controls[3]).Text = "Buyer";
			// Runs on the mails selected in the explorer; with a vCard attached, the contact's
			// fields come from the card instead of the sender.
			bar.Controls["Add AgentOutlook Contact:"].Execute();
			explorer.ClearSelection();
			Contact c = (Contact)Services.getInstance().getData("newContact");
			Assert.Equal(new[] { "Cora", "Cardmail", "Buyer", "cora@mailtests.example", "555-0301", "555-0302", "555-0303", "7 Oak Rd", "Shelbyville" },
				new[] { "RVCONTACTFIRSTNAME", "RVCONTACTLASTNAME", "RVCONTACTTYPE", "RVCONTACTEMAIL1", "RVCONTACTWORKPHONE", "RVCONTACTHOMEPHONE",
					"RVCONTACTMOBILEPHONE", "RVCONTACTADDRESS", "RVCONTACTCITY" }.Select(p => c.getProperty(p)));
			// AddIn.dialogs records the message boxes shown, so the success text can be checked.
			Assert.Contains("Successfully added 1 Buyer contact(s)", AddIn.dialogs.ToString());
			AddIn.exec("clearNewContactStatus");
			// clearNewContactStatus removes the "newContact" entry from the Services data.
			Assert.Null(Services.getInstance().getData("newContact"));

			// the "Obrorex" bar of a mail's window adds its sender (no vCard)
			Outlook.MailItem plain = Session.Deliver("Pia Plainmail", "pia@mailtests.example", "agent@example.com", "mailtests plain", "call me");
			plain.Display();
			bar = outlook.ActiveInspector().CommandBars["Obrorex"];
			((Office.CommandBarComboBox)bar.Controls[2]).Text = "Seller";
			// Without a vCard, the sender's display name is split into first and last names, and
			// the address becomes the email.
			bar.Controls[1].Execute();
			c = (Contact)Services.getInstance().getData("newContact");
			Assert.Equal(new[] { "Pia", "Plainmail", "Seller", "pia@mailtests.example" },
				new[] { "RVCONTACTFIRSTNAME", "RVCONTACTLASTNAME", "RVCONTACTTYPE", "RVCONTACTEMAIL1" }.Select(p => c.getProperty(p)));
			// Adding a contact leaves the explorer showing the add-in's main folder.
			Assert.Equal(Services.getInstance().getMainFolder().EntryID, explorer.CurrentFolder.EntryID);
		}

		[Fact]
		public void vCardParserReadsTheCardAndOtherMailGoesToTheDefaultParser()
		{
			AddIn.connect();
			Outlook.MailItem mail = (Outlook.MailItem)Session.Application.CreateItem(Outlook.OlItemType.olMailItem);
			Redemption.SafeMailItem smi = new Redemption.SafeMailItemClass();
			smi.Item = mail;
			// A mail with no attachment gets the default parser; adding a .vcf attachment to the
			// same mail switches it to the vCard parser.
			Assert.IsType<DefaultNewContactMailParser>(NewContactMailParserFactory.getInstance().getParser(smi));
			mail.Data.Attachments.Add(vcf("card.vcf", Card));
			Assert.IsType<VCardNewContactMailParser>(NewContactMailParserFactory.getInstance().getParser(smi));

			SelroLia.Util.VCard card = new SelroLia.Util.VCard(Card);
			// homeZip comes from the sixth field of the ADR line, and faxPhone comes from the
			// WORK;FAX telephone.
			Assert.Equal(new[] { "Cora", "Cardmail", "555-0302", "555-0304", "62565", "cora@mailtests.example" },
				new[] { "firstName", "lastName", "homePhone", "faxPhone", "homeZip", "email" }.Select(card.getProperty));
			// a one-word name gives no first or last name
			Assert.Null(new SelroLia.Util.VCard("FN:Cher").getProperty("firstName"));
		}

		[Fact]
		public void findEmailsLogsTheContactsMailsOfThePickedFolder()
		{
			AddIn.connect();
			// arrives before she is a contact: not logged then
			Session.Deliver("Fay Mailtests", "fay@mailtests.example", "agent@example.com", "mailtests earlier from fay", "");
			Contact c = contact("Fay", "fay@mailtests.example");
			Assert.DoesNotContain("mailtests earlier from fay", emailLog(c));
			// Records how much dialog text existed before, so later checks look only at what
			// findEmails adds.
			int shown = AddIn.dialogs.ToString().Length;
			AddIn.exec("findEmails", "contactId", c.getProperty("RVCONTACTENTRYID"));	// the stand-in's user picks the Inbox
			Assert.Contains("mailtests earlier from fay", emailLog(c));
			// logged once: the add-in's own copy of the mail is not taken for newly arrived mail
			Assert.Equal(1L, Convert.ToInt64(ExternalData.getInstance().query("select count(*) from ContactEmails where Subject='mailtests earlier from fay'").Tables[0].Rows[0][0]));
			// the worker's own message box; wait till it is gone (two modal loops at once upset Mono's Windows Forms)
			for(int i = 0; i < 100 && !AddIn.dialogs.ToString().Substring(shown).Contains("email(s) were found and added to the EmailLog"); i++)
			{
				Thread.Sleep(100);
			}
			Assert.Contains("email(s) were found and added to the EmailLog", AddIn.dialogs.ToString().Substring(shown));
			// Then waits until no open form has a title ending in "found".
			while(System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().Any(f => f.Text.EndsWith("found")))
			{
				Thread.Sleep(100);
			}
		}

		[Fact]
		public void gotoButtonAndShortcutOpenTheAgentOutlookFolder()
		{
			AddIn.connect();
			Outlook.Explorer explorer = Session.Application.ActiveExplorer();
			string main = Services.getInstance().getMainFolder().EntryID;
			explorer.CurrentFolder = Services.getInstance().getDefaultInboxFolder();
			// The goto button moves the explorer from the Inbox to the main folder.
			explorer.CommandBars["AgentOutlook"].Controls["Goto AgentOutlook"].Execute();
			Assert.Equal(main, explorer.CurrentFolder.EntryID);
			explorer.CurrentFolder = Services.getInstance().getDefaultInboxFolder();
			// The shortcut is clicked through OutlookHost.User.act, and its reply names the folder
			// shown.
			Assert.Contains("folder shown: \\\\AgentOutlook", OutlookHost.User.act("<user do=\"shortcut\" name=\"AgentOutlook\"/>"));
			Assert.Equal(main, explorer.CurrentFolder.EntryID);
		}

		[Fact]
		public void installLicenseRefusesWithoutAValidLicenceMail()
		{
			AddIn.connect();
			Outlook.Items old = Services.getInstance().getDefaultInboxFolder().Items.Restrict("[Subject] = 'AgentOutlook License'");
			// GetFirst is called again after every delete, because each delete removes the mail
			// from the restricted collection; the loop ends when none is left.
			for(object m = old.GetFirst(); m != null; m = old.GetFirst())
			{
				((Outlook.MailItem)m).Delete();
			}
			// With no licence mail in the Inbox, installLicense throws, and its message names the
			// missing email.
			Assert.Contains("No valid license email was found in your Inbox", Assert.ThrowsAny<Exception>(() => AddIn.exec("installLicense")).Message);

			Session.Deliver("Licensing", "license@vendor.example", "agent@example.com", "AgentOutlook License", "", vcf("ObrorexLicense.xml",
				"<RVLicense><firstName>Mail</firstName><lastName>Tests</lastName><email>m@mailtests.example</email><numContacts>50</numContacts>"
				+ "<demo>false</demo><RVLicenseVersion>1.0</RVLicenseVersion><RVLicenseKey>00000000000000000000000000000000</RVLicenseKey></RVLicense>"));
			// A licence mail whose key fails the check throws, naming the mail subject, and the
			// licence stays invalid.
			Assert.Contains("License key found in email, AgentOutlook License, is invalid.", Assert.ThrowsAny<Exception>(() => AddIn.exec("installLicense")).Message);
			Assert.False(Services.getInstance().getLicense().isValid());
		}

		[Fact]
		public void aoImportTakesTheVendorsListThroughTheProxyOnce()
		{
			AddIn.connect();
			string list = Path.Combine(AddIn.installRoot(), "rvcusts-mailtests.txt");
			// Each line holds colon-separated first name, last name, office, email and phone; the
			// malformed middle line sits between two good ones.
			File.WriteAllText(list, "Vic:Importer:Acme Realty:vic@acme.example:555-0401\nbad line\nWyn:Importer:Acme Realty:wyn@acme.example:555-0402\n");
			// Port 0 lets the operating system choose a free port, which is read back from
			// LocalEndpoint.
			TcpListener server = VendorServer.Program.start(list, 0);
			// as a user's run sets http_proxy for the host: Mono makes its default proxy of it
			Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port + "/");
			// The default proxy is rebuilt after the environment variable changes, so the import's
			// requests go through the local server.
			WebRequest.DefaultWebProxy = WebRequest.GetSystemWebProxy();
			try
			{
				AddIn.exec("aoImport");
				AddIn.exec("aoImport");
			}
			finally
			{
				// The finally block clears the proxy variable, rebuilds the default proxy and
				// stops the server even if an import throws.
				Environment.SetEnvironmentVariable("http_proxy", null);
				WebRequest.DefaultWebProxy = WebRequest.GetSystemWebProxy();
				server.Stop();
			}
			Outlook.Items vic = Services.getInstance().getContactsFolder().Items.Restrict("[FirstName] = \"Vic\" AND [LastName] = \"Importer\"");
			// Two imports still give one contact, and the bad line does not stop the line after it
			// from being imported.
			Assert.Equal(1, vic.Count);
			Contact c = new Contact((Outlook.ContactItem)vic.GetFirst());
			// Imported contacts get the type "AgentOutlook", and their office is stored in
			// RVOtherOffice.
			Assert.Equal(new[] { "AgentOutlook", "vic@acme.example", "555-0401", "Acme Realty" },
				new[] { "RVCONTACTTYPE", "RVCONTACTEMAIL1", "RVCONTACTWORKPHONE", "RVOtherOffice" }.Select(p => c.getProperty(p)));
			Assert.Equal(1, Services.getInstance().getContactsFolder().Items.Restrict("[FirstName] = \"Wyn\" AND [LastName] = \"Importer\"").Count);
		}

		[Fact]
		public void supportEmailIsShownWithTheLogsAndOutlooksEndClosesTheLog()
		{
			// in a host of its own: the support mail starts the log files anew
			string home = Path.Combine(Path.GetTempPath(), "ao-mail-" + Guid.NewGuid().ToString("N"));
			// StartTests.run launches a separate OUTLOOK.exe with this home directory and sends
			// each command as an input line, returning the host's output.
			Directory.CreateDirectory(home);
			string output = StartTests.run(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OUTLOOK.exe"), home,
				"<cmd name=\"clearNewContactStatus\"></cmd>",	// a command: a line in the usage log
				"<cmd name=\"supportEmail\"></cmd>");	// then the end of input: Outlook shuts down
			// The support mail is shown addressed to support and carries both log files as
			// attachments.
			Assert.Matches(@"\[Outlook\] Message window:\s+To: support@vendor.example\s+Subject: AgentOutlook Support Request\s+Attachments: error.log, usage.log", output);
			// OnDisconnection wrote its line last and closed the log
			Assert.EndsWith("AgentOutlook is disconnecting", File.ReadAllLines(Path.Combine(home, "install", "obrorex.log")).Last());
		}
	}
}
