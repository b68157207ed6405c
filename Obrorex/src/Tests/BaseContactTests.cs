/*
 * Shared helpers for the contact fixtures. They create a contact in the services contacts folder
 * and turn a field table into submit-command params. They also assert that each stored property
 * equals the URL-decoded table value.
 */
using System;
using System.Collections;
using System.Web;
using SelroLia.Contacts;
using SelroLia;

using SelroLia.Test;


namespace Obrorex.Tests
{
  public abstract class BaseContactTests
  {
    protected Contact createContact(Hashtable args)
    {
      Contact contact = new Contact(Services.getInstance().getContactsFolder());

      contact.submit( args );

      return contact;
    }

    protected String getXml(Hashtable args)
    {
      IDictionaryEnumerator enumerator = args.GetEnumerator();

      String outCmd = "";

      while (enumerator.MoveNext())
      {
        // Hashtable order is unspecified, so the params come out in no fixed order; an empty table
        // yields "".
        outCmd += "<param type=\"string\" name=\"" + enumerator.Key + "\" value=\"" + enumerator.Value + "\" />\n";
      }

      return outCmd;
    }

    protected void verifyArgs(IItem item, Hashtable args)
    {
      IDictionaryEnumerator enumerator = args.GetEnumerator();

      while( enumerator.MoveNext() )
      {
        object contactProp;
        object tmp;

        contactProp = item.getProperty(enumerator.Key as String);
        // Example: "Some%0D%0Amore%20misc" becomes "Some", CR LF, "more misc" before the
        // comparison.
        tmp = HttpUtility.UrlDecode(enumerator.Value.ToString());

        Assert.AreEqual(tmp, contactProp,"Contact property," + enumerator.Key + ", was not saved properly");
      }

    }
  }
}
