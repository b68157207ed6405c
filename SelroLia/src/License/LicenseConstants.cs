/*
 * Names the license properties read through ILicenseData: the key and version, and the fields that
 * License hashes.
 */
namespace SelroLia.License
{
	/// <summary>
	/// Summary description for LicenseConstants.
	/// </summary>
	public abstract class LicenseConstants
	{
		/// <summary>
		/// The key and version are read separately and are never part of a hashed field list.
		/// </summary>
		public const string LICENSE_KEY = "RVLicenseKey";
		public const string LICENSE_VERSION = "RVLicenseVersion";
		
		public const string FIRST_NAME = "firstName";
		public const string LAST_NAME = "lastName";
		public const string EMAIL = "email";
		public const string MAX_NUM_CONTACTS = "numContacts";
		public const string DEMO = "demo";
		public const string MACHINE_NAME = "machineName";

		public const string DEMO_LICENSE = "demo@obrorex.com";
	}
}
