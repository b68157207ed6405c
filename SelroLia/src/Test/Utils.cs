/*
 * Creates and saves a test contact. It puts the first name, last name and type into args, using a
 * new table when args is null, submits them to a Contact built on the contacts folder, and then
 * saves that contact.
 */
using System.Collections;
using SelroLia.Contacts;

namespace SelroLia.Test
{
	public class Utils
	{
		public static Contact createContact(string first, string last, string type, Hashtable args)
		{
			if(args == null)
				args = new Hashtable();
			args["RVCONTACTFIRSTNAME"] = first;
			args["RVCONTACTLASTNAME"] = last;
			args["RVCONTACTTYPE"] = type;

			Contact c = new Contact(Services.getInstance().getContactsFolder());
			c.submit(args);

			c.save();
			return c;
		}
		
		public static Contact createContact(string first, string last, string type)
		{
			return createContact(first, last, type, null);
		}
	}
}
