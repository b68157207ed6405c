/*
 * Builds the HTML table rows that list one seller contact's offers from the SellerOffers table.
 * Constructing an instance first purges blank offer records. The first getProperty call then runs
 * the query, optionally sorted, and caches the DataSet. Later calls render the same cached rows.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Data;
using System.Net;
using System.Text.RegularExpressions;
using SelroLia.Util;

// This class holds the information about offers for a seller
// contact. It is for the sellerOffersList.htm page.
namespace SelroLia.Offers
{
  public class SellerOffersList
  {
    private DataSet _props;
    private string _contactId;
    // for sorting
    private string _sortCol;
    private bool _asc;

    public SellerOffersList(string contactId, string sortCol, bool asc)
    {
      _contactId = contactId;
      _sortCol = sortCol;
      _asc = asc;
      // Purging here, before any query, keeps uninitialized or address-less offers out of the list
      // that getProperty builds.
      deleteBlanks();
    }

    // This method will query the database (or use the _props data set if it is
    // already populated) for the offer data and return it as HTML table rows.
    public string getProperty(string name)
    { 
      string ret = "";

      
      // The query runs only once per instance, so changing the sort means creating a new instance.
      if(_props==null)
      {
        ExternalData ed = ExternalData.getInstance();
        // Doubling single quotes keeps the id inside the SQL string literal, and a null id matches
        // an empty contactId.
        string contactId = _contactId == null ? "" : _contactId.Replace("'", "''");
        string query = "select * from SellerOffers where contactId = '"+contactId+"'";
        // A sort column is appended only if it is made entirely of word characters; otherwise the
        // rows keep whatever order the database returns.
        if(_sortCol!=null && _sortCol.Length>0 && Regex.IsMatch(_sortCol, @"^\w+$"))
        {
          query = query + " order by "+_sortCol;
          if(!_asc)
            query += " DESC";
        }
        _props = ed.query(query);
      }
      
      if(_props.Tables.Count>0 && _props.Tables[0].Rows.Count>0)
      {   
        DataRowCollection rows = _props.Tables[0].Rows;
        string theAddress = "";
        foreach(DataRow r in rows)
        {
          // Empty parts are skipped along with their separator. Address "A", City "B", empty State
          // and Zip "Z" gives "A, B Z".
          theAddress = (string)r["RVSOfferAddress"];
          if(!((string)r["RVSOfferCity"]).Equals(""))
            theAddress = theAddress + ", "+(string)r["RVSOfferCity"];
          if(!((string)r["RVSOfferState"]).Equals(""))
            theAddress = theAddress + ", "+(string)r["RVSOfferState"];
          if(!((string)r["RVSOfferZip"]).Equals(""))
            theAddress = theAddress + " "+(string)r["RVSOfferZip"];
          // The row id joins contactId and RVSOfferId with an underscore, giving each row a
          // distinct id per offer.
          ret += "<tr valign=\"top\" id=\""+WebUtility.HtmlEncode(r["contactId"].ToString())+"_"+WebUtility.HtmlEncode(r["RVSOfferId"].ToString())+"\" onclick=\"javascript:colorBack(this,'rowList','#bbbbbb','#e1e1e1');\" onmouseover=\"javascript:setCursor(this,'hand');\">";
          // The edit target passed to getContactDetail is "offers:edit?" followed by the offer id.
          ret += "<td nowrap><a href=\""+GeneralUtils.getVoid()+"\" onclick=\"vbscript:getContactDetail '"+WebUtility.HtmlEncode(_contactId)+"','offers:edit?"+WebUtility.HtmlEncode(r["RVSOfferId"].ToString())+"'\">"+WebUtility.HtmlEncode(theAddress)+"</td>";
          ret += "<td nowrap>"+WebUtility.HtmlEncode(r["RVSOfferStatus"].ToString())+"</td>";
          ret += "</tr>";
        }
      }
      else
      {
        // An empty result gets one row spanning both columns, the address and the status.
        ret += "<tr><td colspan=\"2\">No Offers</td></tr>";
      }
      
      return ret;
    }

    public void deleteBlanks()
    {
      ExternalData ed = ExternalData.getInstance();
      // delete all records that are blank.
      DataSet ds = ed.query("select contactId,RVSOfferId from SellerOffers WHERE RVSOfferInitialized=false OR RVSOfferAddress=''");
      SellerOffer so = null;
      if(ds.Tables.Count>0)
      {
        foreach(DataRow r in ds.Tables[0].Rows)
        {
          so = new SellerOffer(r["contactId"].ToString(),r["RVSOfferId"].ToString());
          so.delete();
        }
      }
    }
  }
}
