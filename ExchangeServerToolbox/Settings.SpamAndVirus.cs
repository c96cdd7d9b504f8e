namespace Cysaren.ExchangeServerToolbox
{
    /// <summary>
    /// The keys of the spam and antivirus pages that Settings.Keys.cs lacks.
    /// </summary>
    public sealed partial class Settings
    {
        /// <summary>
        /// The provider that keeps the SpamAssassin settings (use_bayes, whitelist_from, ...) in
        /// spamd's configuration.
        /// </summary>
        public global::Cysaren.SpamUtils.SpamAssassinSettingsProvider SpamAssassinSettingsProvider
        {
            get { return (global::Cysaren.SpamUtils.SpamAssassinSettingsProvider)Properties["use_bayes"].Provider; }
        }

        /// <summary>
        /// Stores the settings; the SpamAssassin settings are read first, so that their provider
        /// also stores what it keeps beside them (the unwhitelist) when no page has read them.
        /// </summary>
        public override void Save()
        {
            bool read = use_bayes;
            base.Save();
        }

        /// <summary>
        /// The freshclam configuration with which the ClamAV signatures are updated (its mirrors or
        /// custom database URLs are the update's source).
        /// </summary>
        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("/etc/clamav/freshclam.conf")]
        public string CYSARENFreshclamConfig
        {
            get { return (string)this["CYSARENFreshclamConfig"]; }
            set { this["CYSARENFreshclamConfig"] = value; }
        }
    }
}
