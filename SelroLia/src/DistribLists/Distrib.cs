/*
 * Loads one DistributionLists row, or appends a blank one, through an update query that keeps its
 * DataSet and adapter together. For an existing row it builds a criteria group from the contact
 * type, status and filter columns. getProperty uses that group to count the matching contacts or
 * render them as HTML rows. submit checks the name and any date filter, copies every submitted
 * value into the row, and then pushes the DataSet back through the adapter, so one instance serves
 * both reading and saving.
 */
using System;
using System.Collections;

using SelroLia;
using SelroLia.Lists;
using SelroLia.Util;
using SelroLia.Exceptions;
using SelroLia.DistribLists.Criteria;

using System.Data;

namespace SelroLia.DistribLists
{
   public class Distrib
   {

      DataRow _row;
      ExternalData.UpdateQuery _upQuery;
      DistribListCriteriaGroup _criteriaGroup;
      string _id;
		
      public Distrib(string id)
      {
         _id = id;

         // "new" queries the whole table only to get its schema, then adds an empty row so that a
         // later Update inserts it; no criteria group is built in this branch.
         if (id.Equals("new"))
         {
            _upQuery = ExternalData.getInstance().updateQuery(
               "SELECT * FROM DistributionLists");
            _row = _upQuery.ds.Tables[0].NewRow();
            _upQuery.ds.Tables[0].Rows.Add(_row);
         }
         else
         { 
            // Convert.ToInt32 turns the id into an integer before it is placed in the SQL, so a
            // non-numeric id throws before any query runs.
            _upQuery = ExternalData.getInstance().updateQuery(
		         "select * from DistributionLists where RVDLId=" + Convert.ToInt32(id));
            // When no row matches, _row and _criteriaGroup both stay null.
            if (_upQuery.ds.Tables.Count > 0 && _upQuery.ds.Tables[0].Rows.Count > 0)
            {
               _row = _upQuery.ds.Tables[0].Rows[0];

               _criteriaGroup = new DistribListCriteriaGroup();

               // all lists need a contactType
               // they may also need a contactStatus or some filter
               string type = _row["RVDLContactType"] as string;
               if (type != null)
               {
                  ContactTypeCriteria ctc = new ContactTypeCriteria(type);
                  _criteriaGroup.addCriteria(ctc);
               }

               string status = _row["RVDLContactStatus"] as string;
               if (status != null)
               {
                  // The status criteria also gets the contact type, which may be null here.
                  StatusCriteria sc = new StatusCriteria(type, status);
                  _criteriaGroup.addCriteria(sc);
               }

               string filterType = _row["RVDLFilter"] as string;
               if (filterType != null)
               {
                  // The filter name, an empty string, the filter parameter and the contact type go
                  // to the factory, which picks the concrete criteria class.
                  _criteriaGroup.addCriteria(
                        CriteriaFactory.getInstance().getCriteria(
                          filterType, "", _row["RVDLFilterParam"] as string, type));
               }
            }
         }
      }

      public string getProperty(string exp)
      {
         string ret = "";
         // Any other key returns an empty string.
         switch (exp)
         {
            case "RVDLCount":
               ret = _criteriaGroup.getCount().ToString();
               break;
            case "RVDistribList":

               foreach (DistribListItem item in _criteriaGroup.getData())
               {
                  ret += "<tr><td>";

                  // Each checkbox uses the contact's email as its id and starts out checked; the
                  // link passes the contact id and this list's id.
                  ret += "<input type=\"checkbox\" id=\"" + item.getEmail()
                        + "\" checked>";

                  ret += "<a href=\"" + GeneralUtils.getVoid()
                        + "\" onclick=\"vbscript:getDLContact '" + item.getId()
                        + "', '" + _id + "'\">";

                  ret += item.getName() + "</a> ";

                  ret += item.getEmail();

                  ret += "</td>";
               }

               // An empty string after the loop means the group returned no items.
               if (ret.Length == 0)
               {
                  ret += "<tr><td><b>No Matching Items</b></td></tr>";
               }
               break;
         }
         return ret;
      }

      public void submit(Hashtable atts)
      {
         // name must be filled in
         if(atts.Contains("RVDLName"))
         {
            object val = atts["RVDLName"];
            if (val == null || ((string)val).Length == 0)
            {
               throw new BaseException("Distribution List must have a name");
            }
         }

         // if filter param is date, then ok. else make sure it's a 
         // valid date and is in the right format
         if(atts.Contains("RVDLFilter"))
         {
            object val = atts["RVDLFilter"];
            if (val != null)
            {
               // For the two date filters the parameter must parse with Convert.ToDateTime; it is
               // then rewritten as month/day/year with zero padding, and any parse failure becomes
               // one user-facing message.
               if (val.Equals("Created After") || val.Equals("Created Before"))
               {
                  try
                  {
                     DateTime d = Convert.ToDateTime(atts["RVDLFilterParam"].ToString());
                     atts["RVDLFilterParam"] = d.ToString("MM/dd/yyyy");
                  }
                  catch (Exception)
                  {
                     throw new BaseException("Date is invalid. Please enter a date in the format of MM/DD/YYYY.");
                  }
               }
            }
         }

         // Every submitted key, known or not, is written through setProperty, so a key that is not
         // a column of the table makes the DataRow indexer throw.
         IDictionaryEnumerator enumer = atts.GetEnumerator();

         while(enumer.MoveNext()) { 
            setProperty(enumer.Key.ToString(), enumer.Value.ToString());
         }
         // Update sends the added or modified row to the database through the same adapter that
         // loaded it.
         _upQuery.adapter.Update(_upQuery.ds);
      }

      private void setProperty(string prop, string val)
      {
         switch (prop)
         {
            // The id column is never written from submitted values.
            case "RVDLId":
               break;
            case "RVDLContactStatus" :
            {
               // When all five statuses arrive in exactly this order, the value is stored as "All"
               // instead of the joined list.
               if (val.Equals("Prospect|Active|In Contract|Closed|Inactive"))
               {
                  val = "All";
               }
               _row[prop] = val;
               break;
            }
            default:
               _row[prop] = val;
               break;
         }
      }

      /// <summary>
      /// Returns null when the constructor found no matching row.
      /// </summary>
      public DataRow getRow()
      {
         return _row;
      }


   }
}
