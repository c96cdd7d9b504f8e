// Stand-in for the Outlook object model (Microsoft.Office.Interop.Outlook): the members the
// add-in calls. The Outlook window stand-in implements them over a mailbox folder of .eml files:
// its full path is the store's StoreID and the session's MAPIOBJECT, a mail's EntryID is the path
// of its .eml file relative to that folder (the same IDs the Redemption stand-in takes).
using System.Collections;

namespace Microsoft.Office.Interop.Outlook
{
    public interface _Application
    {
        Application Application { get; }

        NameSpace Session { get; }

        Explorer ActiveExplorer();

        /// <summary>
        /// The Outlook window in front: an Explorer or an Inspector.
        /// </summary>
        object ActiveWindow();

        NameSpace GetNamespace(string Type);
    }

    public interface Application : _Application
    {
    }

    public interface NameSpace
    {
        string ExchangeMailboxServerName { get; }

        object MAPIOBJECT { get; }
    }

    /// <summary>
    /// The main window: a folder and the mails selected in it.
    /// </summary>
    public interface Explorer
    {
        MAPIFolder CurrentFolder { get; }

        Selection Selection { get; }
    }

    /// <summary>
    /// The window of one opened item.
    /// </summary>
    public interface Inspector
    {
        object CurrentItem { get; }
    }

    public interface MAPIFolder
    {
        Store Store { get; }
    }

    public interface Store
    {
        string StoreID { get; }
    }

    public interface MailItem
    {
        string EntryID { get; }
    }

    public interface Selection : IEnumerable
    {
        int Count { get; }
    }
}
