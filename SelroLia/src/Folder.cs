/*
 * Stores the entry id and store id pair naming an Outlook folder, and turns it back into a live
 * MAPIFolder through a MAPI namespace on request.
 */
using Microsoft.Office.Interop.Outlook;

namespace SelroLia
{
	public class Folder 
	{		
		private string _entryId;
		private string _storeId;

		/// <param name="entryId">entry id</param>
		/// <param name="storeId">store id</param>
		public Folder(string entryId, string storeId) 
		{
			_entryId = entryId;
			_storeId = storeId;
		}		

		internal MAPIFolder getFolder(NameSpace mapi) 
		{
			return mapi.GetFolderFromID(_entryId, _storeId);
		}		

		internal string getEntryId() 
		{
			return _entryId;
		}		

		internal string getStoreId() 
		{
			return _storeId;
		}
	}
}
