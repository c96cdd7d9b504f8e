using Cysaren.Data;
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
            MailSafeEngine.Settings.PropertyChanged += delegate
            {
                if (!Loading)
                    SaveUndoEnable = true;
            };
        }

        /// <summary>
        /// Signals that a page changed a rule collection (pSender) or a rule (pArgs): there are
        /// changes to save or discard.
        /// </summary>
        public void Changed(object pSender, ObjectEventArgs pArgs)
        {
            SaveUndoEnable = true;
        }
    }
}
