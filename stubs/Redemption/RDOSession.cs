// Stand-in for Redemption's RDOSession over the Outlook stand-in's mailbox of .eml files.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Redemption
{
    /// <summary>
    /// A session on a mailbox folder. The Outlook stand-in hands out the folder's full path as
    /// its MAPIOBJECT and as the StoreID; an entry ID is the path of a mail or folder relative to it.
    /// </summary>
    public class RDOSession
    {
        const int MAPI_E_NOT_FOUND = unchecked((int)0x8004010F);

        public object MAPIOBJECT { get; set; }

        /// <summary>
        /// Opens a mail of the mailbox; a store ID left empty means the session's mailbox.
        /// </summary>
        public RDOMail GetMessageFromID(string EntryIDMessage, string EntryIDStore, object Flags)
        {
            string root = string.IsNullOrEmpty(EntryIDStore) ? (string)MAPIOBJECT : EntryIDStore;
            string path = Path.Combine(root, EntryIDMessage);
            if (!File.Exists(path))
            {
                throw new COMException("Message not found: " + EntryIDMessage, MAPI_E_NOT_FOUND);
            }
            return new RDOMail(root, path);
        }

        public bool CompareEntryIDs(string EntryID1, string EntryID2)
        {
            return RDOStore.Normalize(EntryID1) == RDOStore.Normalize(EntryID2);
        }

        /// <summary>
        /// Opens an Outlook .msg file, or with CreateNew a new empty message to be filled by Import.
        /// </summary>
        public RDOMail GetMessageFromMsgFile(string Path, bool CreateNew)
        {
            if (!CreateNew && !File.Exists(Path))
            {
                throw new COMException("File not found: " + Path, MAPI_E_NOT_FOUND);
            }
            return new RDOMail(null, System.IO.Path.GetFullPath(Path), CreateNew);
        }
    }
}
