/*
 * Marks the fixture method that TestCase runs before each test.
 */
using System;

namespace SelroLia.Test
{
	[ AttributeUsage( AttributeTargets.Method, AllowMultiple=false ) ]
	public sealed class SetUpAttribute : Attribute
	{
		public SetUpAttribute()
		{
		}

	}
}
