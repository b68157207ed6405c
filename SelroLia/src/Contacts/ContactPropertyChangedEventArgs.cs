using System;

namespace SelroLia.Contacts
{
	/// <summary>
	/// Tells the listeners of Contact.propertyChanged which property changed, from what and to what.
	/// </summary>
	public class ContactPropertyChangedEventArgs : EventArgs
	{
		private string _name;
		private object _oldVal;
		private object _newVal;

		/// <summary>
		/// Both values are stored as given and may be null; listeners cast them to the property's
		/// own type.
		/// </summary>
		public ContactPropertyChangedEventArgs(string propName, object oldVal, object newVal)
		{
			_name = propName;
			_oldVal = oldVal;
			_newVal = newVal;
		}

		public string getName()
		{
			return _name;
		}

		public object getOldVal()
		{
			return _oldVal;
		}

		public object getNewVal()
		{
			return _newVal;
		}
	}
}
