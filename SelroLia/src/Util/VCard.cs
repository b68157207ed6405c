/*
 * Parses vCard text into a table of named values that callers read with getProperty. The
 * constructor runs parseBody once. Each line is split at its first colon into a name part and a
 * value, the name part is split on semicolons, and its first piece, in lower case, picks how the
 * value is stored. Phone and address lines go to handlePhoneNumber and handleAddress, which use
 * the later pieces to choose the key. Lines with no colon or an unknown name are skipped, and a
 * later line with the same key overwrites an earlier one.
 */
using System;
using System.Collections;
using System.IO;
using SelroLia.Contacts;
using SelroLia.Test;
using Outlook      = Microsoft.Office.Interop.Outlook;

namespace SelroLia.Util
{
    /// <summary>
    /// This class conains logic to parse and interperet an input vCard
    /// </summary>
    public class VCard{
        /// <summary>
        /// These constants are the keys under which parsed values are stored in _props and read
        /// back through getProperty.
        /// </summary>
        public const string NAME="FN";

        public const string FIRST_NAME="firstName";
        public const string LAST_NAME="lastName";

        public const string HOME_STREET="homeStreet";
        public const string HOME_CITY="homeCity";
        public const string HOME_STATE="homeState";
        public const string HOME_ZIP="homeZip";

        public const string WORK_STREET="bizStreet";
        public const string WORK_CITY="bizCity";
        public const string WORK_STATE="bizState";
        public const string WORK_ZIP="bizZip";

        public const string WORK_PHONE="workPhone";
        public const string HOME_PHONE="homePhone";
        public const string MOBILE_PHONE="mobilePhone";
        public const string FAX_PHONE="faxPhone";
        public const string PAGER_PHONE="pagerPhone";
        public const string OTHER_PHONE="ohterPhone";

        public const string EMAIL="email";
        public const string WEBSITE="website";

        Hashtable _props;

        /// <summary>
        /// Construct a VCard object from the given vCard body 
        /// </summary>
        /// <param name="vcardBody"></param>
        public VCard(string vcardBody) {
            parseBody(vcardBody);
        }

        /// <summary>
        /// Gets the value of the passed in property
        /// </summary>
        /// <param name="prop"></param>
        /// <returns></returns>
        public string getProperty(string prop) {
            // Returns null for any key that no line set, because the Hashtable indexer yields null
            // for a missing key.
            return _props[prop] as string;
        }

        /// <summary>
        /// Parses the body of the vCard into a map
        /// </summary>
        /// <param name="body"></param>
        private void parseBody(string body) {
            _props=new Hashtable();
            string line, key, val;
            string[] keys;
            StringReader sr=new StringReader(body);
            while((line=sr.ReadLine())!=null) {
                // Only the first colon splits the line, so further colons stay in the value:
                // "a:b:c" gives key "a" and value "b:c".
                int idx=line.IndexOf(":");
                if(idx!=-1) {
                    key=line.Substring(0, idx);
                    val=line.Substring(idx+1);

                    // For "TEL;WORK;VOICE", keys becomes ["TEL","WORK","VOICE"]; only keys[0] is
                    // used here to choose the handler.
                    keys=key.Split(';');
                    switch(keys[0].ToLower()) {
                        case "fn":
                            _props[NAME]=val;
                            // With no space, only NAME is set. Otherwise the text before the first
                            // space becomes the first name and the rest the last name, so "A B C"
                            // gives "A" and "B C".
                            int pos=val.IndexOf(" ");
                            if(pos<0)
                                break;
                            _props[FIRST_NAME] = val.Substring(0, pos);
                            _props[LAST_NAME] = val.Substring(pos+1);
                            break;
                        case "tel":handlePhoneNumber(keys, val); break;
                        case "adr":handleAddress(keys, val); break;
                        case "url": _props[WEBSITE] = val; break;
                        // EMAIL is "email", so it also works as the lowercased field name to
                        // match.
                        case EMAIL: _props[EMAIL] = val; break;
                    }
                }
            }
        }

        /// <summary>
        /// HAndles a phone number parse
        /// </summary>
        /// <param name="keys"></param>
        /// <param name="val"></param>
        private void handlePhoneNumber(string[] keys, string val) {
            // Missing type pieces become empty strings, so a bare "TEL:123" has key "" and matches
            // no case.
            string key=keys.Length>1 ? keys[1].ToLower() : "";
            string qualifier = keys.Length>2 ? keys[2].ToLower() : "";

            // WORK with VOICE gives the work phone, WORK with FAX the fax, and WORK with no third
            // piece the other phone; other qualifiers are dropped. HOME, CELL and PAGER are stored
            // only with VOICE.
            switch(key) {
                case "work":
                    if("voice".Equals(qualifier))
                        _props[WORK_PHONE] = val;
                    else switch(qualifier) {
                            case "fax":
                                _props[FAX_PHONE]=val;
                                break;
                            case "":
                                _props[OTHER_PHONE]=val;
                                break;
                        }
                    break;
                case "home":
                    if("voice".Equals(qualifier))
                        _props[HOME_PHONE] = val;
                    break;
                case "cell":
                    if("voice".Equals(qualifier))
                        _props[MOBILE_PHONE] = val;
                    break;
                case "pager":
                    if("voice".Equals(qualifier))
                        _props[PAGER_PHONE] = val;
                    break;
            }
        }

        /// <summary>
        /// HAndles a parse of an address
        /// </summary>
        /// <param name="keys"></param>
        /// <param name="val"></param>
        private void handleAddress(string[] keys, string val) {
            string key=keys.Length>1 ? keys[1].ToLower() : "";
            string[] addrParts;
            switch(key) {
                case "home":
                    // The semicolon pieces are read by position: index 2 is the street, 3 the
                    // city, 4 the state and 5 the zip.
                    addrParts = val.Split(';');
                    // Padding to 5 slots keeps indexes 2 to 4 in range, and the added slots are
                    // null. For "a;b;Main", city and state stay null, and a zip is stored only
                    // when there are at least 6 pieces.
                    if(addrParts.Length<5)
                        Array.Resize(ref addrParts, 5);
                    _props[HOME_STREET] = addrParts[2];
                    _props[HOME_CITY] = addrParts[3];
                    _props[HOME_STATE] = addrParts[4];
                    if(addrParts.Length>5)
                        _props[HOME_ZIP] = addrParts[5];
                    break;
                case "work":
                    addrParts = val.Split(';');
                    if(addrParts.Length<5)
                        Array.Resize(ref addrParts, 5);
                    _props[WORK_STREET] = addrParts[2];
                    _props[WORK_CITY] = addrParts[3];
                    _props[WORK_STATE] = addrParts[4];
                    if(addrParts.Length>5)
                        _props[WORK_ZIP] = addrParts[5];
                    break;
            }
        }
    }
}
