// Stand-in for Redemption (not Redemption code): recipients, address entries, attachments and the current
// user, read from and written to the recipients and attachments of a mail in the Outlook stand-in.
using System;
using System.Collections;
using System.IO;
using System.Text;
using OutlookStandIn;

namespace Redemption
{
	/// <summary>The recipients of a mail (0-based indexer, as the code loops over it).</summary>
	public class SafeRecipients : IEnumerable
	{
		readonly PropertyData data;

		internal SafeRecipients(PropertyData data) { this.data = data; }

		public int Count { get { return data.Recipients.Count; } }

		public SafeRecipient this[int index] { get { return new SafeRecipient(data.Recipients[index]); } }

		/// <summary>Adds a To recipient given as "address" or "Name &lt;address&gt;".</summary>
		public SafeRecipient Add(string name)
		{
			RecipientData r = new RecipientData { Name = name, Type = 1 };
			data.Recipients.Add(r);
			SafeRecipient sr = new SafeRecipient(r);
			sr.Resolve(false);
			return sr;
		}

		public IEnumerator GetEnumerator()
		{
			foreach (RecipientData r in data.Recipients.ToArray())
				yield return new SafeRecipient(r);
		}
	}

	/// <summary>One recipient of a mail.</summary>
	public class SafeRecipient
	{
		readonly RecipientData r;

		internal SafeRecipient(RecipientData r) { this.r = r; }

		/// <summary>1 To, 2 CC, 3 BCC (OlMailRecipientType).</summary>
		public int Type
		{
			get { return r.Type; }
			set { r.Type = value; }
		}

		public AddressEntry AddressEntry { get { return new AddressEntry(r.Name, r.Address, r.AddressType); } }

		/// <summary>
		/// Resolves the recipient as a one-off SMTP address: "Name &lt;a@b&gt;" gives name Name and address a@b,
		/// a bare address is both. Returns false when no address can be made of it (no dialog is shown).
		/// </summary>
		public bool Resolve(bool showDialog)
		{
			string text = (r.Name ?? "").Trim();
			int lt = text.IndexOf('<'), gt = text.LastIndexOf('>');
			if (lt >= 0 && gt > lt) {
				r.Address = text.Substring(lt + 1, gt - lt - 1).Trim();
				string name = text.Substring(0, lt).Trim().Trim('"');
				r.Name = name.Length > 0 ? name : r.Address;
			} else if (string.IsNullOrEmpty(r.Address) && text.IndexOf('@') > 0) {
				r.Address = text;
			}
			if (string.IsNullOrEmpty(r.Address))
				return false;
			r.AddressType = "SMTP";
			return true;
		}
	}

	/// <summary>The part of an address entry the code asks for (SelroLia.Tests.AddressEntryMockObject implements it).</summary>
	public interface IAddressEntry
	{
		string Address { get; }
		string Type { get; }
		object get_Fields(int propTag);
	}

	/// <summary>An address entry made from a sender or recipient of a mail.</summary>
	public class AddressEntry : IAddressEntry
	{
		readonly string name, address, type;

		internal AddressEntry(string name, string address, string type)
		{
			this.name = name ?? "";
			this.address = address ?? "";
			this.type = string.IsNullOrEmpty(type) ? "SMTP" : type;
		}

		public string Address { get { return address; } }

		/// <summary>The address type: "SMTP" for internet addresses, "EX" for Exchange ones.</summary>
		public string Type { get { return type; } }

		/// <summary>PR_SMTP_ADDRESS, PR_EMAIL_ADDRESS, PR_DISPLAY_NAME, PR_ADDRTYPE; null for other tags.</summary>
		public object get_Fields(int propTag)
		{
			switch ((propTag >> 16) & 0xFFFF) {
			case 0x39FE:	// PR_SMTP_ADDRESS: the stand-in's entries hold internet addresses only
			case 0x3003:	// PR_EMAIL_ADDRESS
				return address;
			case 0x3001:	// PR_DISPLAY_NAME
				return name;
			case 0x3002:	// PR_ADDRTYPE
				return type;
			}
			return null;
		}
	}

	/// <summary>A message opened through Redemption's own MAPI session (none is made in the stand-in).</summary>
	public interface IMessageItem
	{
		AddressEntry Sender { get; }
		SafeRecipients Recipients { get; }
		string EntryID { get; }
	}

	/// <summary>The user of the current profile.</summary>
	public class SafeCurrentUser
	{
		/// <summary>The user's e-mail address, as the profile records it.</summary>
		public string Address { get { return Session.UserAddress ?? ""; } }
	}

	/// <summary>The attachments of a mail: 0-based indexer (as the vCard parser loops), 1-based get__Item.</summary>
	public class Attachments
	{
		readonly PropertyData data;

		internal Attachments(PropertyData data) { this.data = data; }

		public int Count { get { return data.Attachments.Count; } }

		public Attachment this[int index] { get { return new Attachment(data.Attachments[index]); } }

		public Attachment get__Item(int index) { return new Attachment(data.Attachments[index - 1]); }

		/// <summary>Attaches a copy of the file at source (olByValue); position (in the body) is not kept.</summary>
		public Attachment Add(object source, int type, int position, string displayName)
		{
			string path = Convert.ToString(source);
			byte[] bytes;
			using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete)) {
				bytes = new byte[fs.Length];
				int read = 0, n;
				while (read < bytes.Length && (n = fs.Read(bytes, read, bytes.Length - read)) > 0)
					read += n;
			}
			string fileName = Path.GetFileName(path);
			AttachmentData a = new AttachmentData {
				FileName = fileName,
				DisplayName = string.IsNullOrEmpty(displayName) ? fileName : displayName,
				Data = bytes
			};
			data.Attachments.Add(a);
			return new Attachment(a);
		}
	}

	/// <summary>One attachment of a mail.</summary>
	public class Attachment
	{
		readonly AttachmentData a;

		internal Attachment(AttachmentData a) { this.a = a; }

		public string DisplayName { get { return a.DisplayName ?? a.FileName ?? ""; } }
		public string FileName { get { return a.FileName ?? ""; } }

		/// <summary>The content as text (UTF-8 unless a byte-order mark says otherwise).</summary>
		public string AsText
		{
			get {
				if (a.Data == null)
					return "";
				using (StreamReader sr = new StreamReader(new MemoryStream(a.Data), Encoding.UTF8, true))
					return sr.ReadToEnd();
			}
		}
	}
}
