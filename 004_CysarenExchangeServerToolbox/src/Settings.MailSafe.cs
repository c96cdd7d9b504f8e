using Cysaren.ExchangeServerToolbox.MailSafe;

namespace Cysaren.ExchangeServerToolbox
{
    public sealed partial class Settings
    {
        /// <summary>
        /// The archive's settings (MailSafeEngine.Settings) are saved, reloaded and counted as
        /// changes together with these.
        /// </summary>
        public Settings()
        {
            SettingsSaving += delegate { MailSafeEngine.Settings.Save(); };
            SettingsLoaded += delegate
            {
                bool loading = Loading;
                Loading = true;
                MailSafeEngine.Settings.Reload();
                Loading = loading;
            };
            MailSafeEngine.Settings.PropertyChanged += (sender, e) => Changed(sender, null);
        }
    }
}
