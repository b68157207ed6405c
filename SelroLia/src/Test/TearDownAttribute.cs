/*
 * Marks the fixture method that TestCase runs after each test, whether it passed or failed.
 */
using System;

namespace SelroLia.Test
{
	[ AttributeUsage( AttributeTargets.Method, AllowMultiple=false ) ]
	public sealed class TearDownAttribute : Attribute
	{
		public TearDownAttribute()
		{
		}

	}
}
