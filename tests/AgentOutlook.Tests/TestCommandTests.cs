/*
 * Runs the add-in's "test" command with a namespace filter, then checks the results file it writes
 * and the summary dialog it shows.
 */
using System.IO;
using Xunit;

namespace AgentOutlook.Tests
{
	public class TestCommandTests
	{
		[Fact]
		public void testCommandRunsTheFilteredFixturesAndWritesTheResults()
		{
			// the runner writes this name as it stands, in the working directory here
			string resultsFile = @"C:\aoTestResults.log";
			AddIn.connect();
			// Deleted first, so the read below cannot pass on a file left by an earlier run.
			File.Delete(resultsFile);
			AddIn.exec("test", "filter", "SelroLia.Search");
			string results = File.ReadAllText(resultsFile);
			Assert.Contains("Test: SearchContactsTests.testAndEqualsCombination\n PASSED", results);
			Assert.DoesNotContain("NavigationHandlerTests", results);
			Assert.Contains("5 of 5 tests passed", results);
			Assert.Contains("5 tests successful and 0 tests failed", AddIn.dialogs.ToString());
		}
	}
}
