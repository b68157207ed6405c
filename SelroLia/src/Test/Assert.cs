using System;

namespace SelroLia.Test
{
	/// <summary>
	/// The assertions of the in-app test fixtures; a failed one throws a TestException,
	/// which TestCase records as a failure.
	/// </summary>
	public class Assert
	{
		public static void AreEqual(object expected, object actual, string message)
		{
			// object.Equals compares boxed values by type too, so AreEqual(1, 1L, ...) fails.
			if(!object.Equals(expected, actual))
			{
				// The expected and actual values are appended so the log shows both.
				Fail(message + " (expected: " + expected + ", actual: " + actual + ")");
			}
		}

		public static void Fail(string message)
		{
			throw new TestException(message);
		}

		public static void IsNotNull(object o, string message)
		{
			IsTrue(o != null, message);
		}

		public static void IsNull(object o, string message)
		{
			IsTrue(o == null, message);
		}

		public static void IsTrue(bool condition, string message)
		{
			if(!condition)
			{
				Fail(message);
			}
		}
	}
}
