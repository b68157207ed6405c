/*
 * Runs one test method on a fixture object through reflection and records the outcome in a
 * TestResult named "FixtureType.Method". run calls the fixture's set-up method, then the test, and
 * then always its tear-down method. Any exception from these is stored as a TestException along
 * with a failed status.
 */
using System;
using System.Reflection;

namespace SelroLia.Test
{
	public class TestCase
	{
		private TestResult _result;
		private object _fixture;
		private MethodInfo _method;

		public TestCase(object fixture, MethodInfo meth)
		{
			_fixture = fixture;
			_method = meth;

			_result = new TestResult(
				fixture.GetType().Name + "." + _method.Name );
		}

		/// <summary>
		/// If set-up fails, the test itself is skipped. If tear-down fails, the test is marked
		/// failed even after a pass, and the tear-down exception replaces any earlier one.
		/// </summary>
		public void run()
		{
			try
			{
				invokeSetUp();
				invokeTestCase();
				_result.setPassed(true);
			}
			catch(TestException te)
			{
				_result.setPassed(false);
				_result.setException(te);
			}
			catch(Exception e)
			{
				_result.setPassed(false);
				_result.setException(new TestException(e));
			}
			finally
			{
				try
				{
					invokeTearDown();
				}
				catch(TestException te)
				{
					_result.setPassed(false);
					_result.setException(te);
				}
				catch(Exception e)
				{
					_result.setPassed(false);
					_result.setException(new TestException(e));
				}

			}

		}

		public TestResult getResult()
		{
			return _result;
		}

		private void invokeTearDown()
		{
			MethodInfo meth = findTearDownMethod();

			if( meth != null )
			{
				invokeMethod(meth, _fixture);
			}
		}

		private MethodInfo findTearDownMethod()
		{
			return findMethodByAttribute( typeof( TearDownAttribute ) );
		}

		private void invokeSetUp()
		{
			MethodInfo meth = findSetUpMethod();

			if( meth != null )
			{
				invokeMethod( meth, _fixture );
			}
		}

		private MethodInfo findSetUpMethod()
		{
			return findMethodByAttribute( typeof( SetUpAttribute ) );
		}

		/// <summary>
		/// Reflection wraps whatever the test throws in a TargetInvocationException. Unwrapping it
		/// lets the result show the real failure.
		/// </summary>
		private void invokeTestCase()
		{
			try
			{
				_method.Invoke( _fixture, null );
			}
			catch( TargetInvocationException te )
			{
				Exception realException = te.InnerException;
				throw new TestException( realException );
			}
		}

		private void invokeMethod( MethodInfo method, object fixture )
		{
			if( method != null )
			{
				try
				{
					method.Invoke( fixture, null );
				}
				catch( TargetInvocationException te )
				{
					Exception realException = te.InnerException;
					throw new TestException( realException );
				}
			}
		}

		/// <summary>
		/// Returns the first public or non-public instance method that carries the attribute,
		/// counting inherited attribute markings. When several methods are marked, which one is
		/// returned depends on reflection order, and static methods are never found.
		/// </summary>
		protected MethodInfo findMethodByAttribute( Type type )
		{
			foreach(MethodInfo meth in _fixture.GetType().GetMethods(
				BindingFlags.Public|
				BindingFlags.NonPublic|
				BindingFlags.Instance ) )
			{
				if( meth.IsDefined( type, true ) )
				{
					return meth;
				}
			}

			return null;
		}
	}
}
