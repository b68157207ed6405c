/*
 * Holds one test's name, pass flag and exception, and formats them as a framed text block.
 */
namespace SelroLia.Test
{
	public class TestResult
	{
		private bool _passed;
		private TestException _testException;
		private string _testName;

		public TestResult( string testName )
		{
			_testName = testName;
		}

		public void setPassed( bool b )
		{
			_passed = b;
		}

		public void setException( TestException te )
		{
			_testException = te;
		}


		public bool passed()
		{
			return _passed;
		}

		/// <summary>
		/// A failed result prints its stored exception, so setException must be called before
		/// getMessage is called on a failure.
		/// </summary>
		public string getMessage()
		{
			string message = "---------------------\n";
			message += "Test: " + _testName + "\n";

			if (_passed)
				message += " PASSED\n";
			else
				message += " FAILED\n" + _testException.ToString() + "\n";

			message += "---------------------\n";
			return message;
		}
	}
}
