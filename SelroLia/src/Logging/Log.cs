/*
 * Process-wide singleton that passes each message to every registered file logger whose handleMsg
 * accepts its category and priority. bootstrap must run before log or initialize, because it
 * creates the logger list along with the error and usage logs. initialize then adds two loggers
 * configured from Options. It can be called again to replace those two while keeping the bootstrap
 * pair.
 */
using SelroLia.Logging;

namespace SelroLia.Logging
{
	using System.Collections;

	public class Log
	{
		private ArrayList _loggers;
		
		private string _installDir;

		private static Log _me;

		public static Log getInstance() 
		{					
			return _me;
		}

		public void log(LogConstants.LogCategories cat, 
			LogConstants.LogPriorities priority, object msg) 
		{
			// One message can reach several files. An Error/High message goes to error.log and
			// also to obrorex.log when logLevel is at least High.
			foreach(ILogger logger in _loggers) 
			{								
				if (logger.handleMsg(cat, priority)) 
				{
					logger.log(msg);
				}
			}	
		}

		

		public void debugLog(object msg) 
		{
		 // Debug is 4, so these lines are written only when the General level is Debug or All.
		 this.log(LogConstants.LogCategories.General, 
			 LogConstants.LogPriorities.Debug, msg); 
		}

		public void generalLog(object msg) 
		{
			this.log(LogConstants.LogCategories.General, 
				LogConstants.LogPriorities.High, msg); 
		}

		public void errorLog(object msg) 
		{
			this.log(LogConstants.LogCategories.Error, 
				LogConstants.LogPriorities.High, msg); 
		}
		
		public void close() 
		{
			foreach (ILogger logger in _loggers) 
			{
				logger.close();
			}
		}
		
		public void bootstrap(string dir) 
		{
			_loggers = new ArrayList();
			
			_installDir = dir;

			Hashtable prop = new Hashtable();
			
			prop[LogConstants.LogCategories.Error] = LogConstants.LogPriorities.All;											

			// dir is prefixed directly, so it needs a trailing separator. The file is capped at
			// 32768 bytes at open time, and append keeps earlier content.
			_loggers.Add(new FileLogger(dir + "error.log", prop, true, 32768));

			prop = new Hashtable();
			
			prop[LogConstants.LogCategories.Usage] = LogConstants.LogPriorities.All;											

			_loggers.Add(new FileLogger(dir + "usage.log", prop, true, 32768));
		}
		
		public void initialize() 
		{
			Options o = Options.getInstance();
			
			Hashtable prop = new Hashtable();
			
			string loggingDir = o.getOption("logDirectory") as string;

			// Keeps the first two entries, which bootstrap adds, and closes and removes the
			// others, newest first.
			while (_loggers.Count > 2) 
			{
				((ILogger)_loggers[_loggers.Count - 1]).close();

				_loggers.RemoveAt(_loggers.Count - 1);
			}

			prop[LogConstants.LogCategories.General] = o.getOption("logLevel");
			prop[LogConstants.LogCategories.Error] = o.getOption("logLevel");
			
			// With append false, the file is overwritten each time this logger first writes.
			_loggers.Add(new FileLogger(loggingDir + "obrorex.log", prop, false, 16384));

			prop = new Hashtable();
			
			prop[LogConstants.LogCategories.HTMLPages] = o.getOption("pageLogLevel");		
			
			// No size limit is passed, so this file is never deleted on open.
			_loggers.Add(new FileLogger(loggingDir + "obrorex_pages.log", prop, false));			
		}

		private Log()
		{			
		}

		static Log()
		{
			_me = new Log();
		}
	}
}
