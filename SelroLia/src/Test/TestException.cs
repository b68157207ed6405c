using System;

namespace SelroLia.Test
{
	public class TestException : Exception
	{
		public TestException( string msg ) : base( msg )
		{
		}

		/// <summary>
		/// Wraps any exception so a result always holds a TestException.
		/// </summary>
		public TestException( Exception e ) : base( "Rethrowing...", e )
		{
		}
	}
}
