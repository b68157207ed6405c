/*
 * Application exception that writes diagnostics to the log as soon as it is constructed, whether
 * or not it is ever thrown. It can later either rethrow itself or show its message in a message
 * box.
 */
using System;
namespace SelroLia.Exceptions
{
	/// <summary>
	/// Summary description for BaseException.
	/// </summary>
	public class BaseException : Exception
	{
		public BaseException(string msg) : base(msg)
		{
			logDebugInfo();
		}

		public BaseException(Exception e) : base(e.Message, e)
		{
			logDebugInfo();
		}

		public BaseException(string msg, Exception e) : base(msg, e)
		{
			logDebugInfo();
		}

		public void displayError()
		{
			// When the stored "deubg" value is true, the exception is rethrown to the caller;
			// otherwise only a message box appears.
			object debug = Services.getInstance().getData("deubg");
			if(debug != null && (bool)debug)
			{
				throw this;
			}
			else
			{
				System.Windows.Forms.MessageBox.Show(this.Message, "AgentOutlook Error");
			}
		}

		/// <summary>
		/// This runs from every base constructor, so an override runs before a derived
		/// constructor's body. Failures while gathering version details are logged instead of
		/// escaping.
		/// </summary>
		protected virtual void logDebugInfo()
		{
			Logging.Log l = Logging.Log.getInstance();

			try
			{
			
				l.errorLog("Error: " + this.Message);

				string stackTrace;

				stackTrace = "" + this;

				Exception tmp = this.InnerException;
				while(tmp != null)
				{
					stackTrace = stackTrace + "\nCaused by:\n" + tmp;
					tmp = tmp.InnerException;
				}
				l.errorLog("Trace:\n" + stackTrace);

				l.errorLog("Outlook version: " + Services.getInstance().getOutlookVersion());

				Options o = Options.getInstance();

				l.errorLog("AgentOutlook version: " +  o.getOption("version"));
				l.errorLog("Install Root: " + o.getOption("installDir"));
				l.errorLog(".NET Version: " + System.Environment.Version.ToString(4));
				l.errorLog("OS: " + System.Environment.OSVersion.ToString());
				l.errorLog("----------------------");
			}
			catch(Exception e)
			{
				l.errorLog("Error getting info: " + e);
			}
		}
	}
}
