/*
 * Gives one interface over a Redemption mail object that arrives either as an IMessageItem or as a
 * SafeMailItem. The constructor keeps an IMessageItem in _item and otherwise tries SafeMailItem.
 * Each accessor uses _item when it is set and falls back to _smi. isValid reports whether either
 * cast succeeded, and the fallback paths assume it did.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Redemption;
using Outlook = Microsoft.Office.Interop.Outlook;
using SelroLia.Tests;

namespace SelroLia.Wrapper {
    public class RedemptionMailItemWrapper {
        IMessageItem _item;
        SafeMailItem _smi;

        public RedemptionMailItemWrapper(object item) {
            _item = item as IMessageItem;
            if(_item==null)
                _smi = item as SafeMailItem;
        }

        public bool isValid() {
            if (_item != null || _smi != null)
                return true;
            return false;
        }

        /// <summary>
        /// Without an IMessageItem or a SafeMailItem sender, the named From property is read and
        /// returned as a mock entry that carries only Address; null if that field is empty.
        /// </summary>
        public IAddressEntry Sender {
            get {
                if(_item!=null)
                    return _item.Sender;
                if(_smi.Sender!=null)
                    return _smi.Sender;

                int pridFrom=_smi.GetIDsFromNames("{00020386-0000-0000-C000-000000000046}", "From");
                // OL Enums doesn't like PR_SENDER_EMAIL_ADDRESS to so we have
                // to add a binary 0x1e on to the end of it.  That is what the | 30 does.
                object addr=_smi.get_Fields(pridFrom | 30);
                if(addr != null) {
                    AddressEntryMockObject senderMock = new AddressEntryMockObject();
                    senderMock.Address = addr.ToString();
                    return senderMock;
                }
                return null;
            }
        }

        public SafeRecipients Recipients {
            get {
                if(_item!=null)
                    return _item.Recipients;
                return _smi.Recipients;
            }
        }

        public string EntryID {
            get {
                if(_item!=null)
                    return _item.EntryID;
                Outlook.MailItem mItm=(Outlook.MailItem)_smi.Item;
                return mItm.EntryID;
            }
        }

        /// <summary>
        /// Only the IMessageItem form is released here.
        /// </summary>
        public void release() {
            if(_item != null)
                ComObjects.release(_item);
        }
    }
}
