/*
 * Checks a license by rebuilding a block of text from the license's field values and comparing its
 * MD5 hex digest with the stored key. The constructor registers which fields each version covers.
 * isValid looks up the version through ILicenseData, joins those fields in order, hashes the text
 * and caches the answer. checkLicense does the same build but returns the digest instead of
 * comparing it. Any exception while checking is logged and counts as invalid.
 */
using System;
using System.Security.Cryptography;
using System.Collections;

using SelroLia.Logging;

namespace SelroLia.License
{
	/// <summary>
	/// Summary description for License.
	/// </summary>
	public class License
	{
		private ILicenseData _data;
		/// <summary>
		/// Maps a version value to the ordered ArrayList of field names that are hashed for that
		/// version.
		/// </summary>
		private Hashtable _fields;
		private bool _isValid;
		/// <summary>
		/// Once true, isValid returns _isValid without reading the data again, so later changes to
		/// the data or the field table are not seen.
		/// </summary>
		private bool _cached;

		public License(ILicenseData data) 
		{
			_data = data;
			_cached = false;		
			ArrayList commonFields = new ArrayList();			
			commonFields.Add(LicenseConstants.FIRST_NAME);
			commonFields.Add(LicenseConstants.LAST_NAME);
			commonFields.Add(LicenseConstants.EMAIL);
			commonFields.Add(LicenseConstants.MAX_NUM_CONTACTS);
			commonFields.Add(LicenseConstants.DEMO);
			commonFields.Add(LicenseConstants.MACHINE_NAME);

			Hashtable fields = new Hashtable();

			//set version's fields
			fields["1.0"] = commonFields;
			
			// The demo set omits the machine name, so a demo key is not tied to one computer.
			ArrayList demoFields = new ArrayList();
			demoFields.Add(LicenseConstants.FIRST_NAME);
			demoFields.Add(LicenseConstants.LAST_NAME);
			demoFields.Add(LicenseConstants.EMAIL);
			demoFields.Add(LicenseConstants.MAX_NUM_CONTACTS);
			demoFields.Add(LicenseConstants.DEMO);
			//it's ok if there is no machine name in the demo license


			//set demo's fields
			fields["demo"] = demoFields;			
			
			setVersionFields(fields);
		}

		/// <summary>
		/// Replaces the whole version table. The cached isValid result is not reset.
		/// </summary>
		public void setVersionFields(Hashtable fields)
		{
			this._fields = fields;
		}

		public object getProperty(string name)
		{
			return _data.getProperty(name);
		}

		public bool isValid()
		{
			if(_cached)
			{	
				return _isValid;
			}

			try
			{
				if(this._fields == null)
				{
					throw new LicenseException("License Fields was not set.  setVersionFields must be called before isValid()");
				}

				// The lookup uses the raw property object as its key, so the version must equal a
				// registered key such as "1.0" or "demo". Any other version gives null.
				ArrayList fieldList = this._fields[_data.getProperty(LicenseConstants.LICENSE_VERSION)] as ArrayList;
				// If the key property is null, ToString throws, and the catch records the license
				// as invalid.
				string licenseKey = _data.getProperty(LicenseConstants.LICENSE_KEY).ToString();
				if(fieldList == null)
				{
					throw new LicenseException("License version, " + _data.getProperty(LicenseConstants.LICENSE_VERSION) + ", is not supported.");
				}
				if(licenseKey == null)
				{
					throw new LicenseException("License does not contain a license key.");
				}

				string licenseTest = "ObrorexLicense\n";
				// Order matters: each field adds one line, e.g. firstName Ann gives
				// firstNameX=XAnnx|x, so reordering a version's list changes every digest.
				foreach(string field in fieldList)
				{
					licenseTest += field + "X=X" + _data.getProperty(field) + "x|x\n";
				}

				string testHash = getHexHash(licenseTest); 
				// The comparison is ordinal and case-sensitive. getHexHash yields uppercase hex,
				// so a key stored in lowercase does not match.
				if(licenseKey != testHash)
				{
					_isValid = false;
				}
				else
				{
					_isValid = true;
				}
				_cached = true;
			}
			catch(Exception e)
			{
				// Failures are cached as well, so an error is final for this instance.
				_cached = true;
				_isValid = false;
				Log.getInstance().log(LogConstants.LogCategories.Error, LogConstants.LogPriorities.High, "Error verifying license: " + e);
			}
			return _isValid;
		}

		/// <summary>
		/// Produces the key that a valid license with this data would hold. On any error it logs
		/// and returns the empty string.
		/// </summary>
		public string checkLicense()
		{
			try
			{
				if(this._fields == null)
				{
					throw new LicenseException("License Fields was not set.  setVersionFields must be called before isValid()");
				}

				ArrayList fieldList = this._fields[_data.getProperty(LicenseConstants.LICENSE_VERSION)] as ArrayList;
				string licenseKey = _data.getProperty(LicenseConstants.LICENSE_KEY).ToString();
				if(fieldList == null)
				{
					throw new LicenseException("License version, " + _data.getProperty(LicenseConstants.LICENSE_VERSION) + ", is not supported.");
				}
				if(licenseKey == null)
				{
					throw new LicenseException("License does not contain a license key.");
				}

				string licenseTest = "ObrorexLicense\n";
				foreach(string field in fieldList)
				{
					licenseTest += field + "X=X" + _data.getProperty(field) + "x|x\n";
				}

				return getHexHash(licenseTest); 
			}
			catch(Exception e)
			{
				Log.getInstance().log(LogConstants.LogCategories.Error, LogConstants.LogPriorities.High, "Error generating license: " + e);
			}
			return "";
		}

		public override string ToString()
		{
			string s = "";
			string licenseVersion = _data.getProperty(LicenseConstants.LICENSE_VERSION) as string;
			ArrayList fieldList = this._fields[licenseVersion] as ArrayList;

			s += "LicenseVersion: " + licenseVersion + "\n";

			// Unlike isValid, an unknown version is tolerated here and prints only the header and
			// footer lines.
			if(fieldList != null)
			{
				foreach(string field in fieldList)
				{				
					s += "  " + field + ":" + _data.getProperty(field) + "\n";
				}
			}
			s += "LicenseVersion information done\n";

			return s;
		}

		public static string getHexHash(string hexHash)
		{
			MD5 md5 = new MD5CryptoServiceProvider();
			int len = hexHash.Length;
			byte[] tmp = new byte[len];
			for(int i=0;i<len;i++) {
				// Each char is cut to its low byte, so characters above U+00FF lose their high
				// bits before hashing.
				tmp[i] = (byte)hexHash[i];
			}
			byte[] result = md5.ComputeHash( tmp );
			string s = "";
			for( int j = 0; j < result.Length; j++ ) {
				// The 16-byte MD5 digest becomes 32 uppercase hex characters, e.g. byte 10 becomes
				// "0A".
				s = s + String.Format("{0,2:X2}",result[j]);
			}
			return s;
		}
	}
}
