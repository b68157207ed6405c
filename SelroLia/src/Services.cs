/*
 * A process-wide singleton that finds Outlook folders through the MAPI namespace, returns items
 * and folders by entry and store ID, reads embedded text resources, and installs a license taken
 * from an Inbox mail. initialize must run first: it stores the Outlook application, namespace and
 * license, and findFolders caches Folder objects holding an entry ID and store ID, which the
 * folder getters resolve again through getFolder on each call. installLicense writes the license
 * to the external database, swaps in a database-backed License and raises licenseInstalled. A
 * shared Hashtable lets other code pass objects around through getData and setData.
 */
using System;
using System.Collections;
using System.IO;
using System.Data;
using System.Data.OleDb;
using System.Reflection;
using System.Text;
using System.Web;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using Redemption;
using Microsoft.Win32;
using System.Xml.XPath;

using SelroLia.Menus;
using SelroLia.Logging;
using SelroLia.License;
using SelroLia.Contacts;
using SelroLia.FieldFormatters;
using SelroLia.Lists;
using SelroLia.Forms;
using SelroLia.Pages;
using SelroLia.Exceptions;
using SelroLia.Search;
using SelroLia.Cache;
using SelroLia.Search.Results;
using SelroLia.CustomFields;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace SelroLia 
{
  public class Services
  {
    /// <summary>
    /// Backing delegate for licenseInstalled; it stays null until a handler is added, and
    /// installLicense invokes it directly after a successful install.
    /// </summary>
    private static LicenseInstalledHandler m;
    public delegate void LicenseInstalledHandler();
    /// <summary>
    /// The custom add and remove accessors change the static delegate under a lock on the Services
    /// type, so concurrent subscribers cannot overwrite each other's handlers.
    /// </summary>
    public static event LicenseInstalledHandler licenseInstalled
    {
      add
      {
        lock (typeof(Services)) 
        { 
          m = (LicenseInstalledHandler) Delegate.Combine(m, value);
        }
      }
      remove
      {
        lock (typeof(Services))
        {
          m = (LicenseInstalledHandler) Delegate.Remove(m, value);
        }
      }
    }

    /// <summary>
    /// MAPI property tag read from Exchange address entries in getSMTPAddress.
    /// </summary>
    private const int PR_SMTP_ADDRESS = 0x39FE001E;

    /// <summary>
    /// Becomes true only when findFolders finds a Contacts subfolder; nothing here sets it back to
    /// false.
    /// </summary>
    private bool _fullyInitialized = false;
    /// <summary>
    /// Created eagerly; because the constructor is private, getInstance is the only way to reach
    /// the instance.
    /// </summary>
    private static Services _me = new Services();
    private Folder _contactsFolder;
    private Folder _contactsMailFolder;
    private Folder _calendarFolder;
    private Folder _taskFolder;
    private Folder _mainFolder;
    private Assembly _assembly;
    private StreamReader _textStreamReader;
    private Outlook.NameSpace _mapi;
    private Hashtable _data;
    /// <summary>
    /// Store ID of the top-level folder matched in findFolders; getContactsMailFolder pairs it with
    /// the entry ID of the mail subfolder.
    /// </summary>
    private String _obrorexFolderStoreId;
    private SelroLia.License.License _license;
    private String _outlookVersion;
    private Log _log = Log.getInstance();
    private Outlook.Application _outlook;
    /// <summary>
    /// Static call counter for gcHack; as a short it wraps to a negative value after 32767
    /// increments.
    /// </summary>
    private static short _gcCount;

    /// <summary>
    /// Only the shared data table is created here; folders, namespace and license wait for
    /// initialize.
    /// </summary>
    private Services()
    {
      _data = new Hashtable();
    }

    public static Services getInstance() { return _me; }

    /// <summary>
    /// This must run before any member that uses _mapi or the cached folders. findFolders runs
    /// before the optional store removal, so it still sees every top-level folder.
    /// </summary>
    public void initialize(Outlook.Application outlook, SelroLia.License.License license, bool removeObrorexFolder)
    {        
      _mapi = outlook.GetNamespace("MAPI");
      Outlook.Folders folders = _mapi.Folders;
      _outlookVersion = outlook.Version;
      _outlook = outlook;
      _license = license;

      findFolders();

      // When the flag is set, each top-level folder with the matching name is removed from the
      // profile with RemoveStore, and every folder reference is released whether or not it
      // matched.
      if (removeObrorexFolder)
      {
        folders = _mapi.Folders;
        Outlook.MAPIFolder temp;
        while ((temp = folders.GetNext()) != null)
        {                
          if (removeObrorexFolder && temp.Name.Equals("Obrorex"))
            _mapi.RemoveStore(temp);
          ComObjects.release(temp);
        }
        ComObjects.release(folders);
      }

      // The calendar and task folders always come from the profile defaults, not from the store
      // found by findFolders. Only their IDs are kept, and the COM objects are released at once.
      Outlook.MAPIFolder tmp = _mapi.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderCalendar);
      _calendarFolder = new Folder(tmp.EntryID, tmp.StoreID);
      ComObjects.release(tmp);
      tmp = _mapi.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderTasks);
      _taskFolder = new Folder(tmp.EntryID, tmp.StoreID);
      ComObjects.release(tmp);
    }

    /// <summary>
    /// Scans the top-level folders for the fixed main folder name, records its store ID and Folder,
    /// then looks through its subfolders for Contacts, logging each name it visits.
    /// </summary>
    private void findFolders()
    {
      Outlook.Folders folders = _mapi.Folders;
      // Outlook collections are 1-based, so the index starts at 1 and runs up to Count.
      int i = 1;
      Log log = Log.getInstance();
      while (i <= folders.Count)
      {
        Outlook.MAPIFolder folder = (Outlook.MAPIFolder) folders.Item(i++);
        log.generalLog("Folder: " + folder.Name);
        // Equals compares names exactly and case-sensitively, so a folder whose name differs only
        // in letter case is not matched.
        if (folder.Name.Equals("AgentOutlook"))
        {
          _obrorexFolderStoreId = folder.StoreID;
          _mainFolder = new Folder(folder.EntryID, folder.StoreID);
          ComObjects.release(folders);
          folders = folder.Folders;
          Outlook.MAPIFolder subFolder;
          log.generalLog("Looking for Contacts folder...");
          // Every subfolder is released after it is checked. If more than one is named Contacts,
          // the last one visited is the one kept.
          for (subFolder = folders.GetFirst(); subFolder !=null; subFolder = folders.GetNext())
          {
            log.generalLog("  SubFolder: " + subFolder.Name);
            if (subFolder.Name.Equals("Contacts"))
            {
              log.generalLog("  Contact folder found :" + subFolder.EntryID + ":" + subFolder.StoreID);
              _contactsFolder = new Folder(subFolder.EntryID, subFolder.StoreID);
              _fullyInitialized = true;
            }
            ComObjects.release(subFolder);
          }
        }
        ComObjects.release(folder);
      }
      ComObjects.release(folders);
    }

    /// <summary>
    /// On versions whose string starts with 9., every gcFactor-th call forces a full collection;
    /// with a factor of 5, calls 5, 10, 15 collect. The counter is incremented first, so the first
    /// call counts as 1. A factor of 0 makes the modulo throw DivideByZeroException.
    /// </summary>
    public void gcHack()
    {
      short gcFactor = (short)Options.getInstance().getOption("gcRunFactor");
      _gcCount ++;
      if (_gcCount % gcFactor == 0 && _outlook.Version.StartsWith("9."))
        GC.Collect();
    }

    public bool getFullyInitialized() { return _fullyInitialized; }

    public Outlook.NameSpace getMapi() { return _mapi; }

    /// <summary>
    /// If no Contacts folder is cached, findFolders is retried once, and null is returned when it
    /// still finds nothing.
    /// </summary>
    public Outlook.MAPIFolder getContactsFolder()
    {
      Log vLog = Log.getInstance();
      if (_contactsFolder == null)
      {
        vLog.generalLog("getContactsFolder was called but contact folder was NULL");
        findFolders();
        if (_contactsFolder == null)
        {
          vLog.errorLog("Error finding contacts folder!");
          return null;
        }
      }
      // This first resolution is used only to log a null result; the returned folder comes from a
      // second getFolder call.
      Outlook.MAPIFolder folder = _contactsFolder.getFolder(_mapi);
      if (folder == null)
	vLog.errorLog("Error getting contacts folder.  Folder was null : " + _contactsFolder.getEntryId() + ":" + _contactsFolder.getStoreId());
      return _contactsFolder.getFolder(_mapi);
    }
    
    /// <summary>
    /// These getters resolve the cached IDs again on each call. They throw NullReferenceException
    /// if the matching Folder field was never set, for example when findFolders found no main
    /// folder.
    /// </summary>
    public Outlook.MAPIFolder getMainFolder() { return _mainFolder.getFolder(_mapi); }
    public String getMainFolderEntryId() { return _mainFolder.getEntryId(); }
    public Outlook.MAPIFolder getCalendarFolder() { return _calendarFolder.getFolder(_mapi); }
    public Outlook.MAPIFolder getTaskFolder() { return _taskFolder.getFolder(_mapi); }
    public String getTaskFolderStoreId() { return _taskFolder.getStoreId(); }
    public String getCalendarFolderStoreId() { return _calendarFolder.getStoreId(); }
    public String getContactsFolderStoreId() { return _contactsFolder.getStoreId(); }
    public Outlook.MAPIFolder getDefaultInboxFolder() { return _mapi.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderInbox); }
    
    /// <summary>
    /// The folder is looked up once, by exact name, under the Contacts folder and then cached with
    /// the main store's ID. If no subfolder matches, the cache stays null and the final getFolder
    /// call throws NullReferenceException.
    /// </summary>
    public Outlook.MAPIFolder getContactsMailFolder()
    {
      if (_contactsMailFolder == null)
      {
        Outlook.Folders folders = getContactsFolder().Folders;
        Outlook.MAPIFolder tmpFolder;
        for (tmpFolder = folders.GetFirst();tmpFolder != null;tmpFolder = folders.GetNext())
        {
          if (tmpFolder.Name.Equals("Contact Emails"))
          {
            _contactsMailFolder = new Folder(tmpFolder.EntryID, _obrorexFolderStoreId);
          }
          ComObjects.release(tmpFolder);
        }
        ComObjects.release(folders);
      }
      return _contactsMailFolder.getFolder(_mapi);
    }

    public Outlook.MAPIFolder getSentMailFolder() { return _mapi.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderSentMail); }
    
    public String getHtmlPage(String pageName)
    {
      return getHtmlPage("html", pageName);
    }

    /// <summary>
    /// The resource name is the root namespace, dirPath and pageName joined with dots, so ("html",
    /// "main.htm") becomes SelroLia.html.main.htm. A missing resource gives a null stream, the
    /// StreamReader constructor throws, and the catch turns this into an error string instead of an
    /// exception.
    /// </summary>
    public String getHtmlPage(String dirPath, String pageName)
    {
      _assembly = Assembly.GetExecutingAssembly();
      String returnStr;
      try
      {
        _textStreamReader = new StreamReader(_assembly.GetManifestResourceStream("SelroLia." + dirPath + "." + pageName ));
        returnStr = _textStreamReader.ReadToEnd();
      }
      catch
      {
        returnStr = "ERROR: Resource '" + pageName + "' not found.";
      }
      // Runs of two or more whitespace characters between a > and the next < are removed, so ">\n
      // <" becomes "><"; a single space between tags is kept.
      return Regex.Replace(returnStr, @"[>]\s{2,}[<]", "><");
    }

    /// <summary>
    /// The direct cast throws InvalidCastException when the ID belongs to some other kind of item.
    /// </summary>
    public Outlook.ContactItem getContact(String id, String storeId)
    {
      return (Outlook.ContactItem)_mapi.GetItemFromID(id, storeId);
    }

    /// <summary>
    /// Unlike getContact, this uses as, so it returns null when the item is not a mail.
    /// </summary>
    public Outlook.MailItem getMail(String id, String storeId)
    {
      return _mapi.GetItemFromID(id, storeId) as Outlook.MailItem;
    }

    /// <summary>
    /// An appointment whose parent folder is named Deleted Items is reported as null, so deleted
    /// copies count as missing. The cast throws if the ID belongs to another kind of item.
    /// </summary>
    public Outlook.AppointmentItem getAppointment(String id, String storeId)
    {
      Outlook.AppointmentItem appItem = (Outlook.AppointmentItem)_mapi.GetItemFromID(id, storeId);
      Outlook.MAPIFolder parent = appItem.Parent as Outlook.MAPIFolder;
      if (parent !=null)
      {
        if (parent.Name.Equals("Deleted Items"))
          appItem = null;
        ComObjects.release(parent);
      }
      return appItem;
    }

    /// <summary>
    /// The same Deleted Items rule as getAppointment, applied to tasks.
    /// </summary>
    public Outlook.TaskItem getTask(String id, String storeId)
    {
      Outlook.TaskItem taskItem = (Outlook.TaskItem)_mapi.GetItemFromID(id, storeId);
      Outlook.MAPIFolder parent = taskItem.Parent as Outlook.MAPIFolder;
      if (parent != null)
      {
        if (parent.Name.Equals("Deleted Items"))
          taskItem = null;
        ComObjects.release(parent);
      }
      return taskItem;
    }

    /// <summary>
    /// Only the contacts folders and the namespace are dropped; the other cached folders, the
    /// application and the license are kept. Members that use _mapi fail until initialize runs
    /// again.
    /// </summary>
    public void shutdown()
    {
      _contactsFolder = null;
      _contactsMailFolder = null;
      _mapi = null;
    }

    /// <summary>
    /// getData returns null for a missing key, setData adds or overwrites, and clearData does
    /// nothing for an absent key; a null key throws.
    /// </summary>
    public Object getData(Object key) { return _data[key]; }
    
    public void setData(Object key, Object val) { _data[key] = val; }

    public void clearData(Object key) { _data.Remove(key); }

    /// <summary>
    /// Increments the character code of the last character, so "Smi" becomes "Smj" and the rest of
    /// the string is kept. An empty string throws, because Substring is given a length of -1.
    /// </summary>
    public String upperLimit(String str)
    {
      return str.Substring(0,str.Length - 1) + (char)(Convert.ToChar(str.Substring(str.Length -1, 1)) + 1);
    }

    public SelroLia.License.License getLicense() { return _license; }

    public void setLicense(SelroLia.License.License l) { _license = l; }

    /// <summary>
    /// A count of 0 means unlimited and yields int.MaxValue; otherwise integer division halves it,
    /// so 25 gives 12. A missing property converts to 0 and so also counts as unlimited.
    /// </summary>
    public int getMaxDisplayedContacts()
    {
      int numContacts = Convert.ToInt32(_license.getProperty("numContacts"));
      if (numContacts == 0)
        numContacts = int.MaxValue;
      else
        numContacts = numContacts / 2;
      return numContacts;
    }

    /// <summary>
    /// Uses the same rule that 0 means unlimited, but returns the full licensed count without
    /// halving.
    /// </summary>
    public int getMaxAllowedContacts()
    {
      int numContacts = Convert.ToInt32(_license.getProperty("numContacts"));
      if (numContacts == 0)
        numContacts = int.MaxValue;
      return numContacts;
    }

    /// <summary>
    /// Null or empty IDs are ignored, and an appointment already in Deleted Items comes back null
    /// and is skipped. Only exceptions from Delete are swallowed; getAppointment runs outside the
    /// try, so lookup failures still propagate.
    /// </summary>
    public void deleteApp(String id)
    {
      if (id != null && id.Length > 0)
      {
        Outlook.AppointmentItem app = getAppointment(id, getCalendarFolderStoreId());
        try
        {
          if (app != null)
            app.Delete();
        }
        catch(Exception)
        {
          // not our problem
        }
      }
    }

    /// <summary>
    /// Same as deleteApp but for tasks: the lookup uses the task folder's store, and only errors
    /// from Delete are swallowed.
    /// </summary>
    public void deleteTask(String id)
    {
      if (id != null && id.Length > 0)
      {
        Outlook.TaskItem task = getTask(id, getTaskFolderStoreId());
        try
        {
          if (task != null)
            task.Delete();
        }
        catch (Exception)
        {
          // not our problem
        }
      }
    }

    public String getOutlookVersion() { return _outlookVersion; }

    /// <summary>
    /// Reads the license from the first attachment of a matching Inbox mail through Redemption's
    /// SafeMailItem, validates it, stores it in the database and makes it the active license. It
    /// throws BaseException when no mail matches or when the key is invalid.
    /// </summary>
    public bool installLicense()
    {
      bool success = false;
      Outlook.MAPIFolder inbox = getDefaultInboxFolder();
      Outlook.Items items = inbox.Items;
      Outlook.Items foundMails;
      Outlook.MailItem mail;
      SafeMailItem smi = new SafeMailItem();
      // Restrict keeps only mails with either license subject and the fixed sender; sorting by
      // ReceivedTime in descending order makes GetFirst return the newest of them.
      foundMails = items.Restrict("( [Subject] = 'Obrorex v1.0 License' OR [Subject] = 'AgentOutlook License' ) AND [From] = 'license@vendor.example'");
      foundMails.Sort("[ReceivedTime]", true);
      mail = (Outlook.MailItem)foundMails.GetFirst();
      if (mail == null)
      {
        throw new BaseException("No valid license email was found in your Inbox.  Please place the original license email from Obrorex in your inbox and try again.  If you continue to experience problems please contact support@vendor.example.");
      }

      // Mails without attachments are skipped with GetNext. The first mail that has any attachment
      // ends the loop through mail = null, whether or not its attachment has the expected name, so
      // older mails are never tried after it.
      while (mail != null)
      {
        smi.Item = mail;
        Attachments atts = smi.Attachments;
        if (atts.Count > 0)
        {
          // Redemption attachment collections are indexed from 1, so only the first attachment is
          // examined.
          Attachment att = atts.get__Item(1);
          if (att.DisplayName.Equals("ObrorexLicense.xml"))
          {
            XMLLicenseData vLicData = new XMLLicenseData(att.AsText);

            SelroLia.License.License vLic = new SelroLia.License.License(vLicData);
            // Validation first uses the five version 1.0 fields. Only after it passes is
            // machineName added to the same list and the field set applied again.
            ArrayList al = new ArrayList();
            al.Add("firstName");
            al.Add("lastName");
            al.Add("email");
            al.Add("numContacts");
            al.Add("demo");
            Hashtable required = new Hashtable();
            required.Add("1.0",al);
            vLic.setVersionFields(required);
            if (vLic.isValid())
            {
              ExternalData ed = ExternalData.getInstance();
              al.Add("machineName");
              required = new Hashtable();
              required.Add("1.0",al);
              vLic.setVersionFields(required);
              // Stores the five license fields, each passed through getSafeSqlString, together
              // with the key from checkLicense and the version 1.0.
              ed.execute("insert into license (firstName,lastName,email,numContacts,demo,RVLicenseKey,RVLicenseVersion) VALUES('" + ed.getSafeSqlString(vLicData.getProperty("firstName")) + "','" + ed.getSafeSqlString(vLicData.getProperty("lastName")) + "','" + ed.getSafeSqlString(vLicData.getProperty("email")) + "','" + ed.getSafeSqlString(vLicData.getProperty("numContacts")) + "','" + ed.getSafeSqlString(vLicData.getProperty("demo")) + "','" + vLic.checkLicense() + "','1.0')");
              // The active license is replaced by one backed by MDBLicenseData. Subscribers of
              // licenseInstalled are notified before the confirmation box is shown.
              SelroLia.License.MDBLicenseData newLicense = new SelroLia.License.MDBLicenseData();
              vLic = new SelroLia.License.License(newLicense);
              setLicense(vLic);
              success = true;
              if (m != null)
                m();
              MessageBox.Show("Your AgentOutlook License was successfully installed", "Obrorex");
            }
            else
            {
              // An invalid key aborts with BaseException naming the mail's subject, and nothing
              // has been written to the database by then.
              throw new BaseException("License key found in email, " + mail.Subject + ", is invalid.");
            }
          }
          mail = null;
        }
        else
        {
          mail = (Outlook.MailItem)foundMails.GetNext();
        }
      }
      // Returns false when no matching mail has attachments or when the first attachment has
      // another name; the other failures throw instead.
      return success;
    }

    /// <summary>
    /// Returns the first contact whose email address matches the license email, or null. A missing
    /// or empty email skips the search, and exceptions inside the try are swallowed and also yield
    /// null.
    /// </summary>
    public Contact getRegisteredUser()
    {
      Contact c = null;
      String email = _license.getProperty("email") as String;
      if (email != null && email.Length != 0)
      {
        Outlook.MAPIFolder f = getContactsFolder();
        Outlook.ContactItem ci;
        Outlook.Items items = f.Items;
        try
        {
          // The license email is checked against all three contact address fields, Email1Address
          // to Email3Address.
          String restrictStr = " ([Email1Address] = '" + email + "' OR [Email2Address] = '" + email + "' OR [Email3Address] = '" + email + "')";
          Outlook.Items foundContacts = items.Restrict(restrictStr);
          if (foundContacts.Count > 0)
          {
            ci = (Outlook.ContactItem)foundContacts.GetFirst();
            c = new Contact(ci);
          }
          ComObjects.release(items);
          ComObjects.release(foundContacts);
          ComObjects.release(f);
        }
        catch(Exception)
        {
        }
      }
      return c;
    }

    /// <summary>
    /// Uses the same dotted resource naming as getHtmlPage, but a missing resource throws
    /// BaseException and the text is returned without whitespace trimming.
    /// </summary>
    public String readTextResource(String nameSpace, String resName)
    {
      Assembly vMe = Assembly.GetExecutingAssembly();
      String returnStr;
      try
      {
        StreamReader _std = new StreamReader(vMe.GetManifestResourceStream("SelroLia." + nameSpace + "." + resName));
        returnStr = _std.ReadToEnd();
      }
      catch
      {
        throw new BaseException("ERROR: Resource '" + nameSpace + "." + resName + "' not found.");
      }
      return returnStr;
    }

    /// <summary>
    /// Parses an embedded XML resource into a DataSet by turning its text into UTF-8 bytes that
    /// ReadXml can read as a stream.
    /// </summary>
    public DataSet getXMLDataSet(String nameSpace, String resName)
    {
      DataSet ds = new DataSet();
      MemoryStream _xmlStream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(readTextResource(nameSpace, resName)));
      ds.ReadXml(_xmlStream);
      _xmlStream.Close();

      return ds;
    }

    /// <summary>
    /// For Exchange entries (type EX) the SMTP address is read from the MAPI property, because
    /// Address holds the Exchange-style address there; other types use Address directly. A null
    /// entry yields an empty string.
    /// </summary>
    public String getSMTPAddress(Redemption.IAddressEntry ae)
    {
      String email = "";
      if (ae != null)
      {
        if (ae.Type != null && ae.Type.Equals("EX"))
        {
          email = ae.get_Fields(PR_SMTP_ADDRESS).ToString();
        }
        else
        {
          email = ae.Address;
        }
      }
      return email;
    }

    /// <summary>
    /// Forwards to the Log instance that was captured when the singleton was created.
    /// </summary>
    public void log(LogConstants.LogCategories cat, LogConstants.LogPriorities priority, Object log)
    {
      _log.log(cat, priority, log);
    }

    /// <summary>
    /// Returns the application stored by initialize, or null if initialize has not run yet.
    /// </summary>
    internal Outlook.Application getOutlook()
    {
      return _outlook;
    }
  }
}
