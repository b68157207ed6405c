/*
 * Binds a Redemption MAPI table to the calendar folder's items with two fixed columns, and returns
 * that same instance through getMapiTable for SearchOutlook's AND and OR searches.
 */
namespace SelroLia.Search
{
    /// <summary>
    /// Searches the Outlook calendar folder.
    /// </summary>
    public class SearchCalendar : SearchOutlook
    {
        private Redemption.MAPITable _mapiTable;

        public SearchCalendar()
        {
            _mapiTable = new Redemption.MAPITableClass();
            _mapiTable.Item = Services.getInstance().getCalendarFolder().Items;
            _mapiTable.Columns = new int[] { 0x0FFF0102, 0x0037001E }; // PR_ENTRYID, PR_SUBJECT
        }

        protected override Redemption.MAPITable getMapiTable()
        {
            return _mapiTable;
        }
    }
}
