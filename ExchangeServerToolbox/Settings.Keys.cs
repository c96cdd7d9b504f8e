/*
 * Declares the product's user-scoped settings as typed properties. Each getter reads the settings
 * indexer by the setting's name and casts the value to the property's type, and each setter writes
 * it back the same way. A changed value is kept only once the settings are saved. Most settings
 * use the default provider, while those marked with SettingsProvider are loaded and saved through
 * the provider type named there.
 */
namespace Cysaren.ExchangeServerToolbox
{
    /// <summary>
    /// The typed keys of the product's settings.
    /// </summary>
    public sealed partial class Settings
    {
        /// <summary>
        /// The product version that last stored the settings (4.03 for 4.0.3); 0 before the first install.
        /// </summary>
        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("0")]
        public decimal CYSARENVersion
        {
            // The indexer key must equal the property's name, since the settings base holds the
            // value under that name. The cast works because the value is already converted to
            // decimal, including the default "0".
            get { return (decimal)this["CYSARENVersion"]; }
            // Writing raises the settings base's SettingChanging event, which may cancel the
            // write, then PropertyChanged.
            set { this["CYSARENVersion"] = value; }
        }

        /// <summary>
        /// The end of the trial, as the evaluation install stores it.
        /// </summary>
        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("0001-01-01")]
        public global::System.DateTime IDate
        {
            // The default parses to DateTime.MinValue, which is what is read until a trial end is
            // stored.
            get { return (global::System.DateTime)this["IDate"]; }
            set { this["IDate"] = value; }
        }

        /// <summary>
        /// User scope means the value is stored per user and can be written at run time; it reads
        /// False until set.
        /// </summary>
        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool CYSARENUserDeletedDefaultVirusRule
        {
            get { return (bool)this["CYSARENUserDeletedDefaultVirusRule"]; }
            set { this["CYSARENUserDeletedDefaultVirusRule"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool CYSARENUserDeletedDefaultSpamRules
        {
            get { return (bool)this["CYSARENUserDeletedDefaultSpamRules"]; }
            set { this["CYSARENUserDeletedDefaultSpamRules"] = value; }
        }

        /// <summary>
        /// Viruses are looked for with clamd.
        /// </summary>
        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("True")]
        public bool CYSARENUseClamAV
        {
            // The bool defaults here are parsed from the strings True and False by the property
            // type's converter.
            get { return (bool)this["CYSARENUseClamAV"]; }
            set { this["CYSARENUseClamAV"] = value; }
        }

        /// <summary>
        /// The address of clamd.
        /// </summary>
        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("localhost")]
        public string CYSARENClamAVServer
        {
            // Defaults to the name localhost, the local machine.
            get { return (string)this["CYSARENClamAVServer"]; }
            set { this["CYSARENClamAVServer"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("3310")]
        public int CYSARENClamAVPort
        {
            // The value is read as an int, and the default is parsed from its string.
            get { return (int)this["CYSARENClamAVPort"]; }
            set { this["CYSARENClamAVPort"] = value; }
        }

        /// <summary>
        /// The port on this machine where the service takes the mails to process (ESTClientCannel).
        /// </summary>
        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("8074")]
        public int CYSARENServicePort
        {
            get { return (int)this["CYSARENServicePort"]; }
            set { this["CYSARENServicePort"] = value; }
        }

        /// <summary>
        /// Addresses of this network whose mails count as coming from outside (mail gateways), separated by ; , or blanks.
        /// </summary>
        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("")]
        public string JAMIPsFromInsideAsExternal
        {
            // Empty by default, so no address of the network is treated this way until some are
            // entered.
            get { return (string)this["JAMIPsFromInsideAsExternal"]; }
            set { this["JAMIPsFromInsideAsExternal"] = value; }
        }

        /// <summary>
        /// Every mail counts as coming from outside.
        /// </summary>
        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool CYSARENAllwaysFromOutside
        {
            get { return (bool)this["CYSARENAllwaysFromOutside"]; }
            set { this["CYSARENAllwaysFromOutside"] = value; }
        }

        /// <summary>
        /// A mail comes from inside only when it is sent from an address of this network.
        /// </summary>
        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("True")]
        public bool CYSARENCheckSenderAgainstNetwork
        {
            get { return (bool)this["CYSARENCheckSenderAgainstNetwork"]; }
            set { this["CYSARENCheckSenderAgainstNetwork"] = value; }
        }

        /// <summary>
        /// A mail comes from inside only when its sender is an address of the domain's directory.
        /// </summary>
        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool CYSARENCheckSenderAgainstAD
        {
            get { return (bool)this["CYSARENCheckSenderAgainstAD"]; }
            set { this["CYSARENCheckSenderAgainstAD"] = value; }
        }

        /// <summary>
        /// The LogLevel of the event log.
        /// </summary>
        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("3")]
        public int CYSARENLogLevel
        {
            // The default is parsed from its string into an int.
            get { return (int)this["CYSARENLogLevel"]; }
            set { this["CYSARENLogLevel"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("True")]
        public bool CYSARENLogErrorsToWindowsAppLog
        {
            get { return (bool)this["CYSARENLogErrorsToWindowsAppLog"]; }
            set { this["CYSARENLogErrorsToWindowsAppLog"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool CYSARENLogAllToTXT
        {
            get { return (bool)this["CYSARENLogAllToTXT"]; }
            set { this["CYSARENLogAllToTXT"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool DebugSaveOriginalMail
        {
            get { return (bool)this["DebugSaveOriginalMail"]; }
            set { this["DebugSaveOriginalMail"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool CYSARENSaveBeforeFWD
        {
            get { return (bool)this["CYSARENSaveBeforeFWD"]; }
            set { this["CYSARENSaveBeforeFWD"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool CYSARENAllowAddADToAWL
        {
            get { return (bool)this["CYSARENAllowAddADToAWL"]; }
            set { this["CYSARENAllowAddADToAWL"] = value; }
        }

        /// <summary>
        /// The compression level (0-9) of DoBackup.
        /// </summary>
        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("3")]
        public int CYSARENSettingsBackupCompression
        {
            get { return (int)this["CYSARENSettingsBackupCompression"]; }
            set { this["CYSARENSettingsBackupCompression"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("")]
        public string CYSARENTestMailRecipient
        {
            // The empty default reads as an empty string, not null.
            get { return (string)this["CYSARENTestMailRecipient"]; }
            set { this["CYSARENTestMailRecipient"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("")]
        public string CYSARENOutgoingRulesPath
        {
            get { return (string)this["CYSARENOutgoingRulesPath"]; }
            set { this["CYSARENOutgoingRulesPath"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool JAMdoMailBackup
        {
            get { return (bool)this["JAMdoMailBackup"]; }
            set { this["JAMdoMailBackup"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("")]
        public string JAMbackup_path
        {
            get { return (string)this["JAMbackup_path"]; }
            set { this["JAMbackup_path"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("True")]
        public bool CYSARENBackupIncoming
        {
            get { return (bool)this["CYSARENBackupIncoming"]; }
            set { this["CYSARENBackupIncoming"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("True")]
        public bool CYSARENBackupOutgoing
        {
            get { return (bool)this["CYSARENBackupOutgoing"]; }
            set { this["CYSARENBackupOutgoing"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("True")]
        public bool CYSARENBackupInternal
        {
            get { return (bool)this["CYSARENBackupInternal"]; }
            set { this["CYSARENBackupInternal"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("True")]
        public bool CYSARENBackupConfidentailMail
        {
            get { return (bool)this["CYSARENBackupConfidentailMail"]; }
            set { this["CYSARENBackupConfidentailMail"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("True")]
        public bool CYSARENBackupPrivateMail
        {
            get { return (bool)this["CYSARENBackupPrivateMail"]; }
            set { this["CYSARENBackupPrivateMail"] = value; }
        }

        /// <summary>
        /// This and the other settings with a SettingsProvider attribute are loaded and saved by
        /// that provider type instead of the default one. The property name is the setting name the
        /// provider receives.
        /// </summary>
        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.SettingsProvider(typeof(global::Cysaren.SpamUtils.SpamAssassinSettingsProvider))]
        [global::System.Configuration.DefaultSettingValue("")]
        public string blacklist_from
        {
            get { return (string)this["blacklist_from"]; }
            set { this["blacklist_from"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.SettingsProvider(typeof(global::Cysaren.SpamUtils.SpamAssassinSettingsProvider))]
        [global::System.Configuration.DefaultSettingValue("")]
        public string whitelist_from
        {
            get { return (string)this["whitelist_from"]; }
            set { this["whitelist_from"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.SettingsProvider(typeof(global::Cysaren.SpamUtils.SpamAssassinSettingsProvider))]
        [global::System.Configuration.DefaultSettingValue("True")]
        public bool use_bayes
        {
            get { return (bool)this["use_bayes"]; }
            set { this["use_bayes"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("True")]
        public bool CYSARENAddRCPTOfOutMailToWL
        {
            get { return (bool)this["CYSARENAddRCPTOfOutMailToWL"]; }
            set { this["CYSARENAddRCPTOfOutMailToWL"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("")]
        public string CYSARENAutoWLExceptions
        {
            get { return (string)this["CYSARENAutoWLExceptions"]; }
            set { this["CYSARENAutoWLExceptions"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.SettingsProvider(typeof(global::Cysaren.SpamUtils.SpamAssassinSettingsProvider))]
        [global::System.Configuration.DefaultSettingValue("")]
        public string rawbody__CYSAREN__SP2E_BodyWordWLRule
        {
            get { return (string)this["rawbody__CYSAREN__SP2E_BodyWordWLRule"]; }
            set { this["rawbody__CYSAREN__SP2E_BodyWordWLRule"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.SettingsProvider(typeof(global::Cysaren.SpamUtils.SpamAssassinSettingsProvider))]
        [global::System.Configuration.DefaultSettingValue("-1")]
        public double score__CYSAREN__SP2E_BodyWordWLRule
        {
            // The default "-1" parses to the double -1, and all three score settings share it.
            get { return (double)this["score__CYSAREN__SP2E_BodyWordWLRule"]; }
            set { this["score__CYSAREN__SP2E_BodyWordWLRule"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.SettingsProvider(typeof(global::Cysaren.SpamUtils.SpamAssassinSettingsProvider))]
        [global::System.Configuration.DefaultSettingValue("-1")]
        public double score__CYSAREN__SP2E_HeaderWordWLRule
        {
            get { return (double)this["score__CYSAREN__SP2E_HeaderWordWLRule"]; }
            set { this["score__CYSAREN__SP2E_HeaderWordWLRule"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.SettingsProvider(typeof(global::Cysaren.SpamUtils.SpamAssassinSettingsProvider))]
        [global::System.Configuration.DefaultSettingValue("-1")]
        public double score__CYSAREN__SP2E_CompleteWordWLRule
        {
            get { return (double)this["score__CYSAREN__SP2E_CompleteWordWLRule"]; }
            set { this["score__CYSAREN__SP2E_CompleteWordWLRule"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("1")]
        public int JAMWWLMultiply
        {
            get { return (int)this["JAMWWLMultiply"]; }
            set { this["JAMWWLMultiply"] = value; }
        }

        /// <summary>
        /// The licence of the customer, as the product holds it.
        /// </summary>
        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.SettingsSerializeAs(global::System.Configuration.SettingsSerializeAs.Xml)]
        [global::System.Configuration.DefaultSettingValue("<CustomerLicenseInfo />")]
        public CustomerLicenseInfo CustomerLicenseInfo
        {
            // Serialized as XML, and the default is an empty element of that type. A fresh install
            // therefore reads an instance with its default field values rather than null.
            get { return (CustomerLicenseInfo)this["CustomerLicenseInfo"]; }
            set { this["CustomerLicenseInfo"] = value; }
        }
    }
}
