/*
 * Supplies license properties from the newest row of the License table, the one with the highest
 * id.
 */
using System;
using System.Data;

using SelroLia;

namespace SelroLia.License
{
	/// <summary>
	/// Summary description for MDBLicenseData.
	/// </summary>
	public class MDBLicenseData : ILicenseData
	{
		private DataRow _row;
		public MDBLicenseData() 
		{
			ExternalData ed = ExternalData.getInstance();
			DataSet ds =ed.query("select * from License order by id desc");
			
			if(ds.Tables.Count>0 && ds.Tables[0].Rows.Count>0)
			{
				_row = ds.Tables[0].Rows[0];
			}
		}

		public object getProperty(string name)
		{
			// With no row, every property reads as an empty string, which matches no registered
			// version.
			if(_row == null)
			{
				return "";
			}
			// The machine name always comes from the running computer, not from the stored row.
			if(name.Equals(LicenseConstants.MACHINE_NAME))
			{
				return System.Environment.MachineName;
			}
			return _row[name];
		}
	}
}
