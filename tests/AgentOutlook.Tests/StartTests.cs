using System.IO;
using Xunit;

namespace AgentOutlook.Tests
{
	public class StartTests
	{
		[Fact]
		public void startInitializesAndAnswersCommands()
		{
			Assert.NotNull(AddIn.connect());
			string log = File.ReadAllText(AddIn.installRoot() + "obrorex.log");
			Assert.Contains("Done with initialization", log);
			Assert.Contains("<table", AddIn.exec("sort", "sortType", "buyers", "col", "name", "asc", true));
		}
	}
}
