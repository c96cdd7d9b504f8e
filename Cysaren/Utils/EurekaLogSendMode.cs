namespace Cysaren.Utils
{
    /// <summary>
    /// How bug reports of a product are sent.
    /// </summary>
    public enum EurekaLogSendMode
    {
        None,
        EMailEx
    }
}
