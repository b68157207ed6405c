/*
 * Finds test fixtures by reflection, runs their tests and reports the totals. run collects the
 * exported, non-abstract types marked with TestFixtureAttribute from both the executing and the
 * calling assembly, keeps those whose full name starts with the filter, and builds each one with
 * its parameterless constructor. Every qualifying method then becomes a TestCase that is run at
 * once. The results go to a fixed log file and are summed up in a message box.
 */
using System;
using System.Reflection;
using System.Collections;
using System.Windows.Forms;
using System.IO;

namespace SelroLia.Test
{
	public class TestRunner
	{
		private ArrayList _testCases;
		private string _filter;

		/// <summary>
		/// A null filter throws here, and an empty or all-whitespace filter matches every fixture.
		/// </summary>
		public TestRunner( string filter )
		{
			// Trim leading and trailing whitespace from the filter
			_filter = filter.Trim();
		}

		public void run()
		{
			Assembly exeAssembly = Assembly.GetExecutingAssembly();
			// When both calls return the same assembly, every fixture in it is built and run
			// twice.
			Assembly callingAssembly = Assembly.GetCallingAssembly();

			ArrayList fixtures = new ArrayList();
			addFixtures(exeAssembly, fixtures);
			addFixtures(callingAssembly, fixtures);

			_testCases = new ArrayList();
			foreach(object fixture in fixtures)
			{
				try
				{
					// run(object) adds to _testCases, so the list must already exist. If a fixture
					// throws while its methods are being listed, it is skipped, but the tests
					// already added are kept.
					run(fixture);
				}
				catch
				{}
			}

			int testCount = 0;
			int testPass = 0;
			int testFail = 0;

			StreamWriter sw = new StreamWriter("C:\\aoTestResults.log");
			foreach (TestCase theTest in _testCases)
			{
				testCount++;
				TestResult aResult = theTest.getResult();

				if (aResult.passed())
					testPass +=1;
				else
					testFail += 1;
				sw.WriteLine(aResult.getMessage());

			}
			sw.WriteLine("\n\nTest Results\n");
			sw.Write(testPass + " of " + testCount + " tests passed\n");
			sw.Write(testFail + " of " + testCount  + " tests failed");
			sw.Close();
			MessageBox.Show(testPass + " tests successful and " + testFail + " tests failed");
		}


		public void run(object fixture)
		{
			// Static methods are listed too, but the signature check in make rejects them.
			MethodInfo[] methds = fixture.GetType().GetMethods(
          BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance);

			foreach( MethodInfo meth in methds )
			{
				TestCase tc = make( fixture, meth );

				if( tc != null )
				{
					_testCases.Add( tc );
					tc.run();
				}
			}
		}

		private void addFixtures( Assembly assembly, ArrayList fixtures )
		{
			Type[] types = assembly.GetExportedTypes();

			foreach( Type t in types )
			{
				if( isTestFixture( t ) )
				{
					if( _filter.Length == 0 ||
						t.FullName.StartsWith( _filter ) )
					{
						// A type with no parameterless constructor, or whose constructor throws,
						// is left out without any report.
						try
						{
							object fixture = buildTestFixture( t );
							fixtures.Add( fixture );
						}
						catch
						{}
					}
				}
			}
		}

		private bool isTestFixture( Type type )
		{
			if( type.IsAbstract )
			{
				return false;
			}

			return type.IsDefined( typeof( TestFixtureAttribute ), true );
		}

		private object buildTestFixture( Type fixtureType )
		{
			ConstructorInfo constructorInfo = fixtureType.GetConstructor( Type.EmptyTypes );

			if( constructorInfo == null )
			{
				throw new Exception( fixtureType.FullName + " does not have a valid constructor" );
			}

			object fixture = constructorInfo.Invoke( Type.EmptyTypes );

			if( fixture == null )
			{
				throw new Exception( constructorInfo.Name + " cannot be invoked" );
			}

			return fixture;
		}

		private TestCase make( object fixture, MethodInfo method )
		{
			TestCase test = null;
			if( hasTestAttribute( method ) && isTestMethodSignatureCorrect( method ) )
			{
				test = new TestCase( fixture, method );
			}

			return test;
		}

		private bool hasTestAttribute( MethodInfo methodToCheck )
		{
			// Because inherit is false, an attribute that sits only on an overridden base method
			// does not count.
			return methodToCheck.IsDefined( typeof( TestAttribute ), false );
		}

		private bool isTestMethodSignatureCorrect( MethodInfo methodToCheck )
		{
			// A test must be a public, non-abstract instance method that takes no parameters and
			// returns void. Any other marked method is ignored without an error.
			return !methodToCheck.IsStatic &&
				!methodToCheck.IsAbstract &&
				methodToCheck.IsPublic &&
				methodToCheck.GetParameters().Length == 0 &&
				methodToCheck.ReturnType.Equals( typeof(void)  );
		}
	}
}
