/*
 * Lists, deletes and cleans up the seller showings of one contact, found by filtering the calendar
 * folder on RVEventSellerId and RVEventType. The sorting constructor first deletes blank showings,
 * meaning those whose saveAppointment flag is still false. getProperty renders the matching
 * appointments as HTML table rows, reading entry ID, a display column, start and end through a
 * Redemption MAPITable. delete removes every showing of the contact. Exceptions raised after the
 * folder is fetched are caught, and getProperty then returns a "No Showings" row.
 */
using System;
using System.Data;

using Outlook = Microsoft.Office.Interop.Outlook;

using SelroLia.Util;
using SelroLia.Exceptions;
using Redemption;

namespace SelroLia.Showings
{
	/// <summary>
	/// Summary description for SellerShowingsList.
	/// </summary>
	public class SellerShowingsList
	{
		private string _contactId;
		private string _sortCol;
		/// <summary>
		/// Passed as the second argument of Items.Sort, which Outlook treats as the Descending
		/// flag.
		/// </summary>
		private bool _asc;
		
		
		//http://support.microsoft.com/support/kb/articles/q316/7/92.asp#kbresolution
		
		private string APPOINTMENT_PROP_GUID = "{00062002-0000-0000-C000-000000000046}";
		
		
		/// <summary>
		/// Only this constructor runs deleteBlanks; the one-argument constructor leaves _sortCol
		/// null, which the switch in getProperty treats as no sorting.
		/// </summary>
		public SellerShowingsList(string contactId,string sortCol,bool asc)
		{
			_contactId = contactId;
			_sortCol = sortCol;
			_asc = asc;
			
			deleteBlanks();
		}

		public SellerShowingsList(string contactId)
		{
			_contactId = contactId;
		}

		/// <summary>
		/// Doubles single quotes so the value can sit inside a quoted Restrict filter literal; null
		/// becomes "".
		/// </summary>
		private static string escapeFilterValue(string value)
		{
			if(value==null)
			{
				return "";
			}
			return value.Replace("'","''");
		}

		/// <summary>
		/// &amp; is replaced first so that the entities produced by the later replacements are not
		/// encoded twice.
		/// </summary>
		private static string htmlEncode(string value)
		{
			if(value==null)
			{
				return "";
			}
			return value.Replace("&","&amp;").Replace("<","&lt;").Replace(">","&gt;").Replace("\"","&quot;").Replace("'","&#39;");
		}
		
		/// <summary>
		/// Returns only table rows, one per showing, for the caller to place in a table; the name
		/// argument is not used.
		/// </summary>
		public string getProperty(string name)
		{
			string val="";
			
			Services service = Services.getInstance();
			Outlook.MAPIFolder appts = service.getCalendarFolder();
			
			Outlook.Items appointments = appts.Items;
			
			try
			{
				Outlook.Items filteredAppts = appointments.Restrict(" [RVEventSellerId] = '"+escapeFilterValue(_contactId)+"' AND [RVEventType] = 'Seller Showing'");


				switch(_sortCol)
					{
						case "RVSShowingAddress":
							filteredAppts.Sort("[Subject]",_asc);
							break;
						case "RVSShowingStartDateTime":
							filteredAppts.Sort("[Start]",_asc);
							break;
						case "RVSShowingEndDateTime":
							filteredAppts.Sort("[End]",_asc);
							break;
						default:
							break;
					}
				
				if (filteredAppts.Count > 0)
				{
				
						// The first item is wrapped only to resolve the named property IDs for the
						// start and end columns.
						Redemption.SafeAppointmentItem showingItem = new Redemption.SafeAppointmentItemClass();
						showingItem.Item = filteredAppts.GetFirst();

						MAPIUtils mapiUtil = new MAPIUtilsClass();

						MAPITable mapiTable = new MAPITableClass();
						mapiTable.Item = filteredAppts;

						int[] arrCol = new int[4];
						arrCol[0] = 268370178;//Entry ID
						arrCol[1] = 3604510;
						arrCol[2] = showingItem.GetIDsFromNames(APPOINTMENT_PROP_GUID,33293) | 64;// Start
						arrCol[3] = showingItem.GetIDsFromNames(APPOINTMENT_PROP_GUID,33294) | 64;// End

						mapiTable.Columns = arrCol;

						mapiTable.GoToFirst();

						
						// Each GetRow returns the next row's values in the column order set above.
						for(int j=0;j<mapiTable.RowCount;j++)
						{
							Array arrCols = (Array)mapiTable.GetRow();
						
							if(arrCols.Length>=1)
							{
								// The binary entry ID becomes a string, used as the row id suffix
								// and in the edit link.
								string tempId  = mapiUtil.HrArrayToString(arrCols.GetValue(0));
							
								val+="<tr valign=\"top\" id=\"sellerShowings_"+tempId+"\" onclick=\"javascript:colorBack(this,'rowList','#bbbbbb','#e1e1e1');\" onmouseover=\"javascript:setCursor(this,'hand');\">";
								val+="<td nowrap><a href=\""+GeneralUtils.getVoid()+"\" onclick=\"vbscript:getContactDetail '"+htmlEncode(_contactId)+"','showings:edit?"+htmlEncode(tempId)+"'\">"+htmlEncode(arrCols.GetValue(1).ToString())+"</a></td>";
										
								// The table returns times in GMT, so they are converted to local
								// time before display.
								DateTime showStart = mapiUtil.HrGMTToLocal((DateTime)arrCols.GetValue(2));
								DateTime showEnd = mapiUtil.HrGMTToLocal((DateTime)arrCols.GetValue(3));
							
								val+="<td nowrap>"+showStart.ToShortDateString()+"</td>";
						
								val+="<td nowrap>"+showStart.ToShortTimeString()+"</td>";
								val+="<td nowrap>"+showEnd.ToShortTimeString()+"</td>";
							
								val+="</tr>";
							}

						}
				}
				else
				{
					val+="<tr><td colspan=\"4\">No Showings</td></tr>";
				}
			}
			catch(Exception )
			{
				val+="<tr><td colspan=\"4\">No Showings</td></tr>";
			}
			
			return val;
		}


		public void delete()
		{
			Services service = Services.getInstance();
			Outlook.MAPIFolder appts = service.getCalendarFolder();

			Outlook.Items appointments = appts.Items;
						
			try
			{
				Outlook.Items filteredAppts = appointments.Restrict(" [RVEventSellerId] = '"+escapeFilterValue(_contactId)+"' AND [RVEventType] = 'Seller Showing'");
		
				if(filteredAppts.Count>0)
				{
					// Counts down from Count to 1 so the indices not yet visited stay valid as
					// items are removed.
					for(int i=filteredAppts.Count;i>=1;i--)
					{
						Outlook.AppointmentItem tmpItem = (Outlook.AppointmentItem)filteredAppts.Item(i);
						tmpItem.Delete();
					}
				}
			}
			catch(Exception )
			{
				
			}
		}

		private void deleteBlanks()
		{
			Services service = Services.getInstance();
			Outlook.MAPIFolder appts = service.getCalendarFolder();
			
			try
			{
				Outlook.Items appointments = appts.Items;
			
				// Blank showings are those created but never submitted, whose saveAppointment flag
				// is still false.
				Outlook.Items filteredAppts = appointments.Restrict(" [RVEventSellerId] = '"+escapeFilterValue(_contactId)+"' AND [RVEventType] = 'Seller Showing' AND [saveAppointment] = false");

				for(int i=filteredAppts.Count;i>=1;i--)
				{
					Outlook.AppointmentItem itm = (Outlook.AppointmentItem)filteredAppts.Item(i);
					itm.Delete();
				}
			}
			catch
			{
			}
		}
	}
}
