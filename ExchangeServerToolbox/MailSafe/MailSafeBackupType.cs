namespace Cysaren.ExchangeServerToolbox.MailSafe
{
    /// <summary>
    /// Where the archive keeps its mails.
    /// </summary>
    public enum MailSafeBackupType
    {
        /// <summary>One .eml file a mail below the backup path.</summary>
        FileSystemFolder,

        /// <summary>One MailObject row a mail in the archive database.</summary>
        DatabaseMailbox
    }
}
