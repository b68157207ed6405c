using System;

namespace SelroLia.Test
{
	/// <summary>
	/// Inherited=true lets subclasses of a fixture count as fixtures too.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple=false, Inherited=true)]
	public sealed class TestFixtureAttribute : Attribute
	{
		private string description;
		public string Description
		{
			get{ return description; }
			set{ description = value; }
		}

		public TestFixtureAttribute()
		{
		}
	}
}
