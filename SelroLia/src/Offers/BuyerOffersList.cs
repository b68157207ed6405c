/*
 * Builds HTML table rows for one contact's buyer offers, after deleting incomplete offers from the
 * whole BuyerOffers table. The constructor stores the contact id and sort settings, then runs
 * deleteBlanks at once. getProperty queries on its first call and caches the DataSet in _props, so
 * later calls reuse that result and its sort order. Each row shows the offer's address and status.
 */
using System;
using System.Data;
using System.Net;
using System.Text;
using SelroLia.Util;

namespace SelroLia.Offers
{
    public class BuyerOffersList
    {
        /// <summary>
        /// Stays null until the first getProperty call and is never refreshed afterwards.
        /// </summary>
        private DataSet _props;
        private string _contactId;
        private string _sortCol;
        private bool _asc;

        // Constructor
        public BuyerOffersList(string contactId, string sortCol, bool asc)
        {
            _contactId = contactId;
            _sortCol = sortCol;
            _asc = asc;
            // This runs before any query, so offers that are blank at construction time are gone
            // before getProperty lists them.
            deleteBlanks();
        }

        // Builds the HTML table rows for the contact's offers
        public string getProperty(string name)
        {
            StringBuilder result = new StringBuilder();
            if (_props == null)
            {
                ExternalData ed = ExternalData.getInstance();
                string sql = "select * from BuyerOffers where contactId = '" + escapeSql(_contactId) + "'";
                // The column name is added to the SQL without quotes, so it is used only if it is
                // made of letters, digits and underscores. Otherwise no order by clause is added.
                if (!string.IsNullOrEmpty(_sortCol) && _sortCol.Length > 0 && isValidColumn(_sortCol))
                {
                    sql += " order by " + _sortCol;
                    if (!_asc)
                    {
                        sql += " DESC";
                    }
                }
                _props = ed.query(sql);
            }
            if (_props.Tables.Count > 0 && _props.Tables[0].Rows.Count > 0)
            {
                var table = _props.Tables[0].Rows;
                foreach (DataRow d in table)
                {
                    // Empty parts are skipped: "12 Elm", "Springfield", "" and "62704" give "12
                    // Elm, Springfield 62704".
                    string address = (string)d["RVBOfferAddress"];
                    if (!((string)d["RVBOfferCity"]).Equals(""))
                    {
                        address = address + ", " + (string)d["RVBOfferCity"];
                    }
                    if (!((string)d["RVBOfferState"]).Equals(""))
                    {
                        address = address + ", " + (string)d["RVBOfferState"];
                    }
                    if (!((string)d["RVBOfferZip"]).Equals(""))
                    {
                        address = address + " " + (string)d["RVBOfferZip"];
                    }
                    // The row id joins contact id and offer id with an underscore, for example
                    // "7_3".
                    result.Append("<tr valign=\"top\" id=\"");
                    result.Append(htmlEncode(d["contactId"]));
                    result.Append("_");
                    result.Append(htmlEncode(d["RVBOfferId"]));
                    result.Append("\" onclick=\"javascript:colorBack(this,'rowList','#bbbbbb','#e1e1e1');\" onmouseover=\"javascript:setCursor(this,'hand');\">");
                    result.Append("<td nowrap><a href=\"");
                    result.Append(GeneralUtils.getVoid());
                    result.Append("\" onclick=\"vbscript:getContactDetail '");
                    result.Append(htmlEncode(_contactId));
                    result.Append("','offers:edit?");
                    result.Append(htmlEncode(d["RVBOfferId"]));
                    result.Append("'\">");
                    result.Append(htmlEncode(address));
                    result.Append("</td>");
                    result.Append("<td nowrap>" + htmlEncode(d["RVBOfferStatus"]) + "</td>");
                    result.Append("</tr>");
                }
            }
            else
            {
                // This single "No Offers" row spanning both columns is used when the query returns
                // no table or a table with no rows.
                result.Append("<tr><td colspan=\"2\">No Offers</td></tr>");
            }
            return result.ToString();
        }

        // Removes uninitialized offers and offers without an address
        public void deleteBlanks()
        {
            ExternalData ed = ExternalData.getInstance();
            // The query is not limited to _contactId, so blank offers of every contact are
            // deleted.
            string sql = "select contactId,RVBOfferId from BuyerOffers WHERE RVBOfferInitialized=false OR RVBOfferAddress=''";
            DataSet ds = ed.query(sql);
            if (ds.Tables.Count > 0)
            {
                foreach (DataRow d in ds.Tables[0].Rows)
                {
                    BuyerOffer offer = new BuyerOffer(d["contactId"].ToString(), d["RVBOfferId"].ToString());
                    offer.delete();
                }
            }
        }

        private static string htmlEncode(object value)
        {
            return value == null ? string.Empty : WebUtility.HtmlEncode(value.ToString());
        }

        private static string escapeSql(string value)
        {
            // Doubles each single quote, so O'Neil becomes O''Neil inside the quoted literal. Null
            // is returned unchanged.
            return value == null ? value : value.Replace("'", "''");
        }

        private static bool isValidColumn(string column)
        {
            foreach (char c in column)
            {
                // Any character other than a letter, digit or underscore, such as a space or
                // comma, rejects the whole name.
                if (!char.IsLetterOrDigit(c) && c != '_')
                {
                    return false;
                }
            }
            return true;
        }
    }
}
