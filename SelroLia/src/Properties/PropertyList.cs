/*
 * Builds HTML table rows listing one contact's properties of one contact type, read from the
 * Properties table through ExternalData. The constructor stores the contact id, sort column,
 * direction and lower-cased type, then deletes blank-address properties at once. getProperty
 * returns the type for "RVPiContactType". For any other name it runs the sorted query once, caches
 * the DataSet, and turns each row into a clickable row with development, address and status cells.
 */
using System;
using System.Data;
using System.Net;
using SelroLia.Util;

namespace SelroLia.Properties
{
    /// <summary>
    /// Summary description for PropertyList.
    /// </summary>
    public class PropertyList 
        {
        /// <summary>
        /// Query result cached by the first listing call of getProperty; later calls reuse it, so
        /// the rows reflect the data as it was at that first call.
        /// </summary>
        private DataSet _props;
        private string _contactId;
        private string _sortCol;
        private string _type;
        private bool _asc;

        public PropertyList(string contactId, string sortCol, bool asc, string type)
            {
            _contactId = contactId;
            _sortCol = sortCol;
            _asc = asc;
            // type must not be null, since ToLower would throw NullReferenceException; the
            // lower-cased value is what the query compares and what getProperty returns.
            _type = type.ToLower();
            // Runs before any listing query, so properties with a null or empty address are gone
            // before rows are built.
            deleteBlanks();
            }

        public string getProperty(string name)
            {
            string retval = "";

            switch (name)
                {
                case "RVPiContactType":
                    {
                    retval = _type;
                    break;
                    }
                default:
                    {
                    if (_props == null)
                        {
                        ExternalData edb = ExternalData.getInstance();						 
                        // Values are quote-escaped by escape; the ORDER BY clause is completed by
                        // the switch and the direction suffix below.
                        string sq = "select * from Properties where contactId = '" + escape(_contactId) + "' AND RVPiContactType='" + escape(_type) + "' ORDER BY ";

                        switch (_sortCol)
                            {
                            case "status": sq += "RVPiStatus"; break;
                            // Example: development with asc false gives "RVPiDevelopment
                            // DESC,RVPiAddress DESC" once the DESC below is appended, so ties on
                            // development sort by address in the same direction.
                            case "development": sq += "RVPiDevelopment" + (_asc ? "" : " DESC") + ",RVPiAddress"; break;
                            case "address": 
                            // Any other sort column, including null, orders by address.
                            default: sq += "RVPiAddress"; break;
                            }
                        sq += _asc ? "" : " DESC";
                    
                        _props = edb.query(sq); 
                        }	
								
                    // No tables or no rows yields the single "No Listings" row instead.
                    if ((_props.Tables.Count > 0)
                        && (_props.Tables[0].Rows.Count > 0))
                        {
                        DataRowCollection props = _props.Tables[0].Rows;

                        string address = "";
                        foreach (DataRow prop in props)
                            {
                            // address building - format should be street, city, state, zip
                            string propertyid = prop["RVPiPropertyId"].ToString();
                            // These casts need string values; a DBNull column throws
                            // InvalidCastException. Example: "12 Oak St", "Springfield", "IL",
                            // "62701" gives "12 Oak St, Springfield, IL 62701"; an empty city,
                            // state or zip is left out along with its separator.
                            address = (string)prop["RVPiAddress"];

                            if (!((string)prop["RVPiCity"]).Equals(""))
                                address += ", " + (string)prop["RVPiCity"];

                            if (!((string)prop["RVPiState"]).Equals(""))
                                address += ", " + (string)prop["RVPiState"];

                            if (!((string)prop["RVPiZip"]).Equals(""))
                                address += " " + (string)prop["RVPiZip"];

                            string encodedContactId = WebUtility.HtmlEncode(_contactId);
                            string encodedPropertyId = WebUtility.HtmlEncode(propertyid);

                            // Row id joins the row's contactId and the property id with an
                            // underscore, both HTML-encoded.
                            retval += "<tr id=\"" + WebUtility.HtmlEncode(prop["contactId"].ToString()) 
                                + "_" + encodedPropertyId
                                + "\" onclick=\"javascript:colorBack(this,'rowList','#bbbbbb','#e1e1e1');\" onmouseover=\"javascript:setCursor(this,'hand');\">";

                            // Both link cells call getContactDetail with the contact id and a
                            // "properties:edit?" target carrying the property id.
                            retval += "<td nowrap><a href=\"" + GeneralUtils.getVoid() + "\" onclick=\"vbscript:getContactDetail '" + encodedContactId + "','properties:edit?" + encodedPropertyId + "'\">" + WebUtility.HtmlEncode((string)prop["RVPiDevelopment"]) + "</a></td>";
                            retval += "<td nowrap><a href=\"" + GeneralUtils.getVoid() + "\" onclick=\"vbscript:getContactDetail '" + encodedContactId + "','properties:edit?" + encodedPropertyId + "'\">" + WebUtility.HtmlEncode(address) + "</a></td>";
                            retval += "<td nowrap>" + WebUtility.HtmlEncode(prop["RVPiStatus"].ToString()) + "</td>";
                            retval += "</tr>";
                            }
                        }
                    else
                        retval += "<tr><td colspan=\"2\">No Listings</td></tr>";
							
                    break;
                    }							
                }

            return retval;
            }

        /// <summary>
        /// Escapes single quotes so a value can be used inside a SQL string literal.
        /// </summary>
        private static string escape(string value)
            {
            return value == null ? null : value.Replace("'", "''");
            }

        /// <summary>
        /// Sometimes we get a property named "none" when there is no data in the fields.  We never add a property with blank address, however.
        /// To get around this, we loop thru properties and delete any with a blank address.
        /// </summary>
        private void deleteBlanks()
            {
            ExternalData data = ExternalData.getInstance();
            // Not limited by contact or type: every property with a blank address is selected.
            string sql = "SELECT RVPiPropertyId FROM Properties WHERE RVPiAddress IS NULL OR RVPiAddress=''";

            DataSet ds = data.query(sql);

            if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                Property prop;
                foreach (DataRow row in ds.Tables[0].Rows)
                    {
                    // Each blank row is deleted through Property, built with this list's contact
                    // id and type.
                    prop = new Property(_contactId, row["RVPiPropertyId"].ToString(), _type);
                    prop.delete();
                    }
                }
            }

        }
	}
