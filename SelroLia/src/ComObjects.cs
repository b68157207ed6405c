using System.Runtime.InteropServices;

namespace SelroLia
{
	/// <summary>
	/// Releases the Outlook, Redemption and ProfMan objects the code is done with. Only COM objects
	/// are released: Marshal.ReleaseComObject throws for any other object.
	/// </summary>
	public class ComObjects
	{
		/// <summary>
		/// Null and non-COM objects are ignored. The caller must not use a released object again.
		/// </summary>
		public static void release(object o)
		{
			if(o != null && Marshal.IsComObject(o))
			{
				Marshal.ReleaseComObject(o);
			}
		}
	}
}
