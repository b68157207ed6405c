/*
 * Wraps the task folder's items in a Redemption MAPI table with two fixed columns, returned
 * unchanged by getMapiTable for SearchOutlook's AND and OR searches.
 */
namespace SelroLia.Search
{
    /// <summary>
    /// Searches the Outlook task folder.
    /// </summary>
    public class SearchTodos : SearchOutlook
    {
        private Redemption.MAPITable _mapiTable;

        public SearchTodos()
        {
            _mapiTable = new Redemption.MAPITableClass();
            _mapiTable.Item = Services.getInstance().getTaskFolder().Items;
            _mapiTable.Columns = new int[] { 0x0FFF0102, 0x0037001E }; // PR_ENTRYID, PR_SUBJECT
        }

        protected override Redemption.MAPITable getMapiTable()
        {
            return _mapiTable;
        }
    }
}
