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
        [global::System.Configuration.DefaultSettingValue("Host=127.0.0.1;Port=5433;Database=mailsafe;Username=est;Enlist=false")]
        public string DatabaseConnectionString
        {
            get { return (string)this["DatabaseConnectionString"]; }
            set { this["DatabaseConnectionString"] = value; }
        }

        /// <summary>
        /// The certificate (.pfx file) that signs each archived mail; empty: none is signed.
        /// </summary>
        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("")]
        public string SignatureCertificate
        {
            get { return (string)this["SignatureCertificate"]; }
            set { this["SignatureCertificate"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("")]
        public string SignatureCertificatePassword
        {
            get { return (string)this["SignatureCertificatePassword"]; }
            set { this["SignatureCertificatePassword"] = value; }
        }
    }
}
