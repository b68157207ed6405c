/*
 * Stands in for a Redemption address entry in tests. Only Address keeps a value, Type always
 * reports "SMTP", and every other member returns null, an empty string or a fixed value, or does
 * nothing.
 */
using System;
using Redemption;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace SelroLia.Tests
{
	class AddressEntryMockObject : IAddressEntry
	{
		private string _address;

		public string Address
		{
			get
			{
				return _address;
			}
			set
			{
				// get rid of the name field
				int loc = value.IndexOf( "<" );
				if( loc != -1 )
				{
					// -2, so that there is no < or >
					_address = value.Substring( loc + 1, value.Length - loc - 2 );
				}
				else
				{
					_address = value;
				}
			}
		}
		public object Application{ get{ return null; } }
		/// <summary>
		/// Class and DisplayType return fixed Outlook enum values rather than anything derived from
		/// Address.
		/// </summary>
		public int Class{ get{ return (int)Outlook.OlObjectClass.olNamespace; } }
		public int DisplayType{ get{ return (int)Outlook.OlDisplayType.olDistList; } }
		public string ID{ get{ return null; } }
		public Redemption.AddressEntry Manager{ get{ return null; } }

		public object MAPIOBJECT
		{
			get{ return null; }
			set{}
		}

		public object Members{ get{ return null; } }

		public string Name
		{
			get{ return null; }
			set{}
		}

		public object Parent{ get{ return null; } }
		public object Session{ get{ return null; } }

		public string Type
		{
			get{ return "SMTP"; }
			set{}
		}

		public void Cleanup(){}
		public void Delete(){}
		public void Details( object obj ){}
		public object get_Fields( int fld )
		{
			return null;
		}

		public string GetFreeBusy( DateTime dt, int i, object obj )
		{
			return "";
		}
		
		public void set_Fields( int fld, object val ){}
		public void Update( object o1, object o2 ){}
		public void UpdateFreeBusy(){}
	}
}
