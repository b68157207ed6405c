/*
 * Declares writing a message object, filtering by category and priority, and closing.
 */
using System;

namespace SelroLia.Logging
{
	public interface ILogger
  {
    void log(Object msg);
    bool handleMsg(LogConstants.LogCategories cat, LogConstants.LogPriorities prior);
    void close();
  }
}
