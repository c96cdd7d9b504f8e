using System.Configuration;
using Cysaren.ExchangeServerToolbox.MailSafe.Utils;

namespace Cysaren.ExchangeServerToolbox.MailSafe
{
    /// <summary>
    /// The archive's settings, kept in the product's registry key (subkey MailSafe), so the
    /// service, the snap-in and the installer share them.
    /// </summary>
    [SettingsProvider(typeof(RegistrySettingsProvider))]
    public sealed class MailSafeSettings : ApplicationSettingsBase
    {
        [UserScopedSetting]
        [DefaultSettingValue("FileSystemFolder")]
        public MailSafeBackupType BackupType
        {
            get { return (MailSafeBackupType)this["BackupType"]; }
            set { this["BackupType"] = value; }
        }

        /// <summary>
        /// The archive database (PostgreSQL), as an Npgsql connection string.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("Host=127.0.0.1;Port=5433;Database=mailsafe;Username=est")]
        public string DatabaseConnectionString
        {
            get { return (string)this["DatabaseConnectionString"]; }
            set { this["DatabaseConnectionString"] = value; }
        }
    }
}
