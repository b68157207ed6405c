/*
 * Marks a public, parameterless, void instance method for TestRunner to run, with an optional
 * Description.
 */
using System;

namespace SelroLia.Test
{
	[AttributeUsage(AttributeTargets.Method, AllowMultiple=false)]
	public sealed class TestAttribute : Attribute
	{
		private string description;
		public string Description
		{
			get{ return description; }
			set{ description = value; }
		}

		public TestAttribute()
		{
		}
	}
}
