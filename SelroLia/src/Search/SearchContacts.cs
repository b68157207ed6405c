/*
 * Wraps the contacts folder's items in a Redemption MAPI table with two fixed columns;
 * getMapiTable returns this instance every time SearchOutlook's AND or OR search runs.
 */
namespace SelroLia.Search
{
    /// <summary>
    /// Summary description for SearchContacts.
    /// </summary>
    public class SearchContacts : SearchOutlook
    {
        private Redemption.MAPITable _mapiTable;

        public SearchContacts()
        {
            _mapiTable = new Redemption.MAPITableClass();
            _mapiTable.Item = Services.getInstance().getContactsFolder().Items;
            _mapiTable.Columns = new int[] { 0x0FFF0102, 0x0037001E }; // PR_ENTRYID, PR_SUBJECT
        }

        protected override Redemption.MAPITable getMapiTable()
        {
            return _mapiTable;
        }
    }
}
