namespace Cysaren.ExchangeServerToolbox
{
    /// <summary>
    /// The keys of the MailSafe archive (MailSafeEngine.Settings).
    /// </summary>
    public sealed partial class Settings
    {
        /// <summary>
        /// Where the archive keeps its mails.
        /// </summary>
        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("FileSystemFolder")]
        public MailSafe.MailSafeBackupType BackupType
        {
            get { return (MailSafe.MailSafeBackupType)this["BackupType"]; }
            set { this["BackupType"] = value; }
        }

        /// <summary>
        /// The archive database (PostgreSQL), as an Npgsql connection string.
        /// </summary>
        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("Host=127.0.0.1;Port=5433;Database=mailsafe;Username=est")]
        public string DatabaseConnectionString
        {
            get { return (string)this["DatabaseConnectionString"]; }
            set { this["DatabaseConnectionString"] = value; }
        }
    }
}
