using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Web;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace AgentOutlook.Tests
{
	/// <summary>
	/// The add-in, started once for the test run as the stand-in host starts it (a fresh profile and install root),
	/// with the code's debug switch on so that displayError throws instead of showing a dialog.
	/// </summary>
	public static class AddIn
	{
		static Obrorex.Connect _connect;
		static string _home;
		/// <summary>What the message boxes said.</summary>
		public static readonly StringWriter dialogs = new StringWriter();

		public static Obrorex.Connect connect()
		{
			// The lock makes sure the host is started only once, even if two callers arrive
			// together.
			lock(dialogs)
			{
				if(_connect == null)
				{
					// Both lines are needed. The default covers threads started later, and the
					// current thread already has its own culture. With en-US in place, values such
					// as "$100,000" and "12/18/2026 4:00 PM" parse as the tests expect.
					CultureInfo.DefaultThreadCurrentCulture = CultureInfo.GetCultureInfo("en-US");
					System.Threading.Thread.CurrentThread.CurrentCulture = CultureInfo.GetCultureInfo("en-US");
					_home = Path.Combine(Path.GetTempPath(), "ao-tests-" + Guid.NewGuid().ToString("N"));
					// a registry of this run's own (Mono keeps HKLM under it too)
					Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(_home, "registry"));
					// The debug switch and the dialog watcher must be set before start, so that
					// errors and messages during startup are already caught.
					SelroLia.Services.getInstance().setData(SelroLia.Constants.DEBUG, true);
					OutlookHost.Program.watchDialogs(TextWriter.Synchronized(dialogs));
					_connect = OutlookHost.Program.start(_home);
					// a licence row whose key is not valid: the lists can read numContacts, isValid() stays false
					SelroLia.ExternalData.getInstance().execute("insert into License (firstName, lastName, email, numContacts, demo, "
						+ "RVLicenseKey, RVLicenseVersion) values ('Test', 'Agent', 'agent@example.com', '200', 'false', 'not-a-key', '1.0')");
					SelroLia.Services.getInstance().setLicense(new SelroLia.License.License(new SelroLia.License.MDBLicenseData()));
				}
				return _connect;
			}
		}

		/// <summary>The install root the host made (ends with a separator).</summary>
		public static string installRoot()
		{
			connect();
			// The trailing separator lets callers append a file name directly, as in installRoot()
			// + "error.log".
			return Path.Combine(_home, "install") + Path.DirectorySeparatorChar;
		}

		/// <summary>Runs one command as the folder home page does: exec("sort", "sortType", "buyers", "asc", true).</summary>
		public static string exec(string cmd, params object[] nameValues)
		{
			// nameValues must hold name/value pairs; an odd count fails at i + 1. The cmd name and
			// param names are not encoded, only the values. For example, exec("sort", "asc", true)
			// gives <cmd name="sort"><param type="bool" name="asc" value="True"/></cmd>.
			StringBuilder xml = new StringBuilder("<cmd name=\"" + cmd + "\">");
			for(int i = 0; i < nameValues.Length; i += 2)
			{
				object v = nameValues[i + 1];
				// Only bool and int get their own type. Anything else, including "2" or "false"
				// given as strings, is sent as a string.
				string type = v is bool ? "bool" : v is int ? "int" : "string";
				xml.Append("<param type=\"" + type + "\" name=\"" + nameValues[i] + "\" value=\""
					+ HttpUtility.UrlEncode(Convert.ToString(v, CultureInfo.InvariantCulture)) + "\"/>");
			}
			xml.Append("</cmd>");
			// A command whose result is not a string gives null here. Tests that need such a
			// result call execute directly.
			return connect().execute(xml.ToString()) as string;
		}
	}
}
