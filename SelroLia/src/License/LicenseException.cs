/*
 * A BaseException for license failures. The two-argument constructor can show the error at once,
 * and logDebugInfo is overridden to log nothing.
 */
using SelroLia.Exceptions;

namespace SelroLia.License
{
	/// <summary>
	/// Summary description for LicenseException.
	/// </summary>
	public class LicenseException : BaseException
	{
		public LicenseException(string msg):base(msg)
		{
		}

		public LicenseException(string msg, bool displayMsg):base(msg)
		{
			if(displayMsg)
			{
				displayError();
			}
		}

		protected override void logDebugInfo()
		{
		}
	}
}
