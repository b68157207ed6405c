/*
 * Category and priority enums for logging. Priorities are compared as numbers, Off 0 up to All 5,
 * so their order decides which messages pass.
 */
namespace SelroLia.Logging
{
	public abstract class LogConstants
	{
		public enum LogCategories
		{
			General,
			Error,
			HTMLPages,
			Usage
		}
		 
		public enum LogPriorities
		{
			Off,
			Low,
			Medium,
			High,
			Debug,
			All
		}

		protected LogConstants()
		{			
		}
	}
}
