// Stand-in for Redemption's RDOFolder and RDOStore: folders of the Outlook stand-in's mailbox.
using System.IO;

namespace Redemption
{
    /// <summary>
    /// A subfolder of the mailbox folder; its entry ID is its path relative to the mailbox.
    /// </summary>
    public class RDOFolder
    {
        internal RDOFolder(string pRoot, string pPath)
        {
            Root = pRoot;
            FullPath = pPath;
        }

        internal string Root { get; private set; }

        internal string FullPath { get; private set; }

        public string EntryID
        {
            get { return RDOStore.RelativePath(Root, FullPath); }
        }
    }

    /// <summary>
    /// The mailbox folder itself; a default folder is the subfolder named like the folder kind.
    /// </summary>
    public class RDOStore
    {
        private readonly string m_Root;

        internal RDOStore(string pRoot)
        {
            m_Root = pRoot;
        }

        public RDOFolder GetDefaultFolder(rdoDefaultFolders FolderType)
        {
            // Junk is the one default folder the product asks for.
            string path = Path.Combine(m_Root, "Junk");
            Directory.CreateDirectory(path);
            return new RDOFolder(m_Root, path);
        }

        internal static string RelativePath(string pRoot, string pPath)
        {
            return Path.GetFullPath(pPath).Substring(Path.GetFullPath(pRoot).TrimEnd(Path.DirectorySeparatorChar).Length + 1);
        }

        internal static string Normalize(string pEntryID)
        {
            return (pEntryID ?? string.Empty).Replace('\\', '/').Trim('/');
        }
    }
}
