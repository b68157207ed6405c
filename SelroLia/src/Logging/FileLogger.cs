/*
 * Writes timestamped lines to a single file. The file is opened lazily on the first message.
 * handleMsg decides whether a message is accepted by comparing its priority with the level that
 * the supplied table holds for its category.
 */
using System;
using System.Collections;
using System.IO;

namespace SelroLia.Logging
{
	public class FileLogger :ILogger
	{
		private StreamWriter _sw;

		private Hashtable _props;
		
		private bool _append;
		
		private string _file;
		
		private int _maxSize;

		public FileLogger(string logFile, Hashtable configProps, bool append) 
		{
			_sw = null;
			_file = logFile;
			_props = configProps;
			_append = append;	
			// -1 means no size limit.
			_maxSize = -1;		
		}

		public FileLogger(string logFile, Hashtable configProps, bool append, int maxSize) 
		{
			_sw = null;
			_file = logFile;
			_props = configProps;
			_append = append;	
			_maxSize = maxSize;		
		}
		
		public void log(object msg)
		{
			if (_sw == null)
			{
				// The size check runs only when the writer is opened. So an existing file larger
				// than maxSize bytes is deleted once, at the first write of this instance, and can
				// then grow while it stays open.
				if (_maxSize != -1) 
				{
					FileInfo fi = new FileInfo(_file);
				
					if (fi.Exists && fi.Length > _maxSize) 
					{
						System.IO.File.Delete(_file);
					}		
				}
				
				_sw = new StreamWriter(_file, _append);
			}	
			
			_sw.WriteLine(DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString() + ":" + msg.ToString());
			// Flushing after each line puts the text on disk without waiting for close.
			_sw.Flush();
		}

		public bool handleMsg(LogConstants.LogCategories cat, LogConstants.LogPriorities prior)
		{
			bool handle = false;
				
			// A category that is not a key in the table is never handled.
			if (_props.Contains(cat))
			{
				//check the current level first
				int curValue = -1; 
				
				try 
				{
					curValue = Convert.ToInt32(_props[cat]);
				}
				catch 
				{
					// A level that cannot be converted to an integer rejects the message.
					return false;
				}

				// Example: level All (5) is at least High (3), so the message is accepted; level
				// Medium (2) rejects it.
				if (curValue >= (int)prior) 
				{
					handle = true;
				}												
			}
				
			return handle;
		}
		
		public void close()
		{
			if (_sw != null) 
			{
				_sw.Close();
			}
		}
	}
}
