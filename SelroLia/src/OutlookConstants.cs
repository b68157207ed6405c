/*
 * Maps the application's column names to MAPI property tags used for Redemption table columns and
 * restrictions. Fixed tags are returned as they are; named properties are resolved at run time by
 * GetIDsFromNames on one SafeContactItem that the static constructor builds, so the first use of
 * the class needs the contacts folder from Services. Names not listed return 1.
 */
using Redemption;
using Microsoft.Office.Interop.Outlook;
using Outlook = Microsoft.Office.Interop.Outlook;
namespace SelroLia
{
	public class OutlookConstants
	{
		private const string CUSTOM_PROP_GUID = "{00020329-0000-0000-C000-000000000046}";
		private const string CDO_PROP2 = "{00062003-0000-0000-C000-000000000046}";
		private const string CDO_PROP3 = "{00062004-0000-0000-C000-000000000046}";
		private const string CDO_PROP4 = "{00062008-0000-0000-C000-000000000046}";
		private const string CDO_PROP5 = "{00020329-0000-0000-C000-000000000046}";

		/// <summary>
		/// The one wrapped contact used only to resolve named property ids; getSafeContactItem
		/// hands the same object out.
		/// </summary>
		private static SafeContactItem _item;
		
		public static int getColId(string colName) 
		{
			switch (colName)
			{
				//PR_ENTRYID
				case "RVCONTACTENTRYID":
				// Both entry id names map to the same tag, so contacts and mail items share one
				// lookup.
				case "RVMailEntryId": 
					return 0x0FFF0102;
				//User
				case "RVCONTACTFIRSTNAME":
					return 0x3A06001E;
				case "RVCONTACTLASTNAME":
					return 0x3A11001E;
				case "RVCONTACTADDRESS":
					return 0x3A59001E;
				case "RVCONTACTHOMEPHONE":
					return 0x3A09001F;
				case "RVCONTACTMOBILEPHONE":
					return 0x3A1C001F;
				case "RVCONTACTWORKPHONE":
					return 0x3A08001F;
				case "RVCONTACTPAGERPHONE":
					return 0x3A21001F;
				case "RVCONTACTFAXPHONE":
					return 0x3A24001F;
				case "RVCONTACTOTHERPHONE":
					return 0x3A1F001F;
				case "RVCONTACTEMAIL1":
					// The id returned for this property set and numeric id is OR-ed with a type
					// value in the low 16 bits, the type half of a MAPI property tag.
					return _item.GetIDsFromNames(CDO_PROP3, 0x8083) | 0x001E;
				case "RVCONTACTEMAIL2":
					return _item.GetIDsFromNames(CDO_PROP3, 0x8093) | 0x001E;
				case "RVCONTACTEMAIL3":
					return _item.GetIDsFromNames(CDO_PROP3, 0x80A3) | 0x001E;
				case "RVCONTACTCITY":
					return 0x3A59001E;
				case "RVCONTACTSTATE":
					return 0x3A5C001E;
				case "RVCONTACTZIP":
					return 0x3A5B001E;
				case "RVCONTACTBIRTHDATE":
					return 0x3A420040;
				case "RVCONTACTHOBBIES":
					return 0x3A43001E;
				case "RVContactWebSite":
					return _item.GetIDsFromNames(CDO_PROP3, 0x802B) | 0x001E;
				//Message
				case "RVCreationTime":
					return 0x0E060040;
				case "RVMailTo":
					return 0x0E04001E;
				case "RVMailFrom":
					return 0x0042001E;
				case "RVMailCC":
					return 0x0E03001E;
				case "RVMailBCC":
					return 0x0E02001E;
				case "RVMailRecipients":
					return 0x0E12000D;
				case "RVMailSubject":
					return 0x0037001E;
				case "RVMailReceivedTime":
					return 0x0E060040;
				case "RVRecipientAddress":
					return 0x3003001E;
				case "RVLastModifiedTime":
					return 0x30080040;
				//User
				case "RVCONTACTCURRENTEMAIL":
				case "RVCONTACTCURRENTPHONE":
				case "RVBUYERSTATUS":
				case "RVSellerStatus":
				case "RVCONTACTTYPE":
				case "RVContactTypeGroup":
				case "RVBTimeFrame":
					// For these names the column name itself is the named property looked up in
					// the custom property set.
					return _item.GetIDsFromNames(CUSTOM_PROP_GUID, colName) | 0x001E; 
				default:       
					// Unknown names fall through to 1 rather than throwing, so callers get a value
					// that matches no listed tag.
					return 1;
			}
		}
		

		public static SafeContactItem getSafeContactItem() 
		{
			return _item;
		}		

		//SafeContactItem is terrible class, but it sure has that
		//one useful method, GetIDsFromNames.  We make one and store it
		//for future use.

		static OutlookConstants() 
		{
			// Runs once, on the first use of the class, before any getColId call reaches _item.
			Outlook.MAPIFolder m = Services.getInstance().getContactsFolder();			
			Outlook.Items items = m.Items;
			ContactItem contact = null;
			_item = new SafeContactItem();
			// A new contact is created only to have an item to wrap; Save is not called on it
			// here.
			contact = (Outlook.ContactItem)items.Add("IPM.Contact");
			_item.Item = contact;						
			// The folder and items collection are released, but the contact stays referenced
			// through _item for later lookups.
			ComObjects.release(m);
			ComObjects.release(items);
		}
	}
}
