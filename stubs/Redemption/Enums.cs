// Stand-in for Redemption's enumerations: the members the product passes.
namespace Redemption
{
    /// <summary>
    /// File formats of RDOMail.SaveAs and Import. Only RFC 822 is stood in.
    /// </summary>
    public enum rdoSaveAsType
    {
        olRFC822 = 1024
    }

    /// <summary>
    /// The same formats under the name the Exchange 2003 sink uses.
    /// </summary>
    public enum RedemptionSaveAsType
    {
        olRFC822 = rdoSaveAsType.olRFC822
    }

    /// <summary>
    /// A store's default folders; each is the subfolder of that name in the mailbox folder.
    /// </summary>
    public enum rdoDefaultFolders
    {
        olFolderJunk = 23
    }
}
