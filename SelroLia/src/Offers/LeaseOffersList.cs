/*
 * Builds HTML table rows that list the lease offers for one contact and offer type, reading them
 * from the LeaseOffers table through ExternalData. Constructing the object first deletes every
 * offer of that type whose address is empty. After that, getProperty runs the select once and
 * caches the result in _props. Values are quoted with sqlEscape, and the sort column is appended
 * only when isSafeColumn accepts it.
 */
using System;
using System.Data;
using System.Net;
using SelroLia;
using SelroLia.Util;

namespace SelroLia.Offers
{
    public class LeaseOffersList
    {
        /// <summary>
        /// Null until getProperty first needs the rows. Later calls reuse this DataSet and skip the
        /// query.
        /// </summary>
        private DataSet _props;
        private string _contactId;
        private string _sortCol;
        private bool _asc;
        private string _type;

        public LeaseOffersList(string contactId, string sortCol, bool asc, string type)
        {
            _contactId = contactId;
            _sortCol = sortCol;
            _asc = asc;
            _type = type;
            deleteBlanks();
        }
      
        public string getProperty(string name)
        {
            string s = "";

            // "RVLOfferType" returns the stored type without touching the database; any other name
            // yields the HTML rows of offers.
            if (name=="RVLOfferType")
                return _type;

            //get other other data only if not retrieved before:
            if (_props == null)
            {
                ExternalData ed = ExternalData.getInstance();
                string query = "select * from LeaseOffers where RVLOfferContactId = '" + sqlEscape(_contactId) + "' AND RVLOfferType='" + sqlEscape(_type) + "'";
                // A name like "RVLOfferStatus" passes the check, while "x;drop" fails at ';' and
                // the query runs unsorted.
                if (_sortCol != null && _sortCol.Length > 0 && isSafeColumn(_sortCol))
                {
                    query += " order by " + _sortCol;
                    if (!_asc)
                        query += " DESC";
                }

                _props = ed.query(query);
            }

            if (_props.Tables.Count > 0 && _props.Tables[0].Rows.Count > 0)
            {
                DataRowCollection rows = _props.Tables[0].Rows;
                string tmp = "";
                foreach (DataRow row in rows)
                {
                    // Builds a label such as "12 Main St, Springfield, IL 62701": city and state
                    // are joined with ", ", the zip with a space, and empty parts are skipped.
                    tmp = (string)row["RVLOfferAddress"];
                    if (!row["RVLOfferCity"].Equals(""))
                        tmp = tmp + ", " + (string)row["RVLOfferCity"];
                    if (!row["RVLOfferState"].Equals(""))
                        tmp = tmp + ", " + (string)row["RVLOfferState"];
                    if (!row["RVLOfferZip"].Equals(""))
                        tmp = tmp +" "+ (string)row["RVLOfferZip"];

                    // The row id joins the contact id and offer id with "_". The link passes the
                    // contact id and "offers:edit?" plus the offer id to getContactDetail, with
                    // each value HTML-encoded.
                    s = s + "<tr valign=\"top\" id=\"" + WebUtility.HtmlEncode(row["RVLOfferContactId"].ToString())
                        + "_" + WebUtility.HtmlEncode(row["RVLOfferId"].ToString())
                        + "\" onclick=\"javascript:colorBack(this,'rowList','#bbbbbb','#e1e1e1');\" " 
                        + " onmouseover=\"javascript:setCursor(this,'hand');\">"
                        + "<td nowrap><a href=\"" + GeneralUtils.getVoid()
                        + "\" onclick=\"vbscript:getContactDetail '" 
                        + WebUtility.HtmlEncode(_contactId) + "','offers:edit?" + WebUtility.HtmlEncode(row["RVLOfferId"].ToString())+ "'\">" 
                        + WebUtility.HtmlEncode(tmp) + "</td>"
                        + "<td nowrap>" + WebUtility.HtmlEncode(row["RVLOfferStatus"].ToString()) + "</td>"
                        + "</tr>";
                }
            }
            else
            {
                // Used when the result has no table or no rows; one placeholder row spans both
                // columns.
                s = s + "<tr><td colspan=\"2\">No Offers</td></tr>";
            }

            return s;
        }
        public void deleteBlanks()
        {
            ExternalData ed = ExternalData.getInstance();
            // The filter uses only type and blank address, not _contactId, so blank offers of this
            // type are deleted for every contact.
            string query = "select RVLOfferContactId,RVLOfferId from LeaseOffers WHERE RVLOfferAddress='' AND RVLOfferType='" + sqlEscape(_type) + "'";
            DataSet ds = ed.query(query);

            if (ds.Tables.Count > 0)
            {
                LeaseOffer lo;
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    lo = new LeaseOffer(dr["RVLOfferContactId"].ToString(), dr["RVLOfferId"].ToString(), _type);
                    lo.delete();
                }
            }
        }

        private static string sqlEscape(string value)
        {
            if (value == null)
                return "";
            // Doubles single quotes, so O'Neil becomes O''Neil; null becomes an empty string.
            return value.Replace("'", "''");
        }

        private static bool isSafeColumn(string column)
        {
            foreach (char c in column)
            {
                // Letters, digits, underscore, dot and square brackets are allowed, so names like
                // [Offers].[RVLOfferZip] pass. An empty string returns true, but the caller checks
                // its length first.
                if (!char.IsLetterOrDigit(c) && c != '_' && c != '.' && c != '[' && c != ']')
                    return false;
            }
            return true;
        }
    }
}
