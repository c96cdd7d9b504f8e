using System;
using Cysaren.ExchangeServerToolbox.Interfaces;
using Cysaren.ExchangeServerToolbox.MailSafe.Storages;
using Cysaren.Net;

namespace Cysaren.ExchangeServerToolbox.MailSafe
{
    /// <summary>
    /// The MailSafe archive: which mails are archived, and where (Storage).
    /// </summary>
    public sealed class MailSafeEngine
    {
        private static MailSafeEngine m_Instance;

        /// <summary>
        /// The product's settings, which hold the archive's (Settings.MailSafe.cs).
        /// </summary>
        public static ExchangeServerToolbox.Settings Settings
        {
            get { return ExchangeServerToolbox.Settings.Default; }
        }

        public static MailSafeEngine Instance
        {
            get { return m_Instance ?? (m_Instance = new MailSafeEngine()); }
        }

        /// <summary>
        /// The storage of Settings.BackupType: the backup path's folder or the database.
        /// </summary>
        public Storage Storage
        {
            get
            {
                if (Settings.BackupType == MailSafeBackupType.FileSystemFolder)
                    return new FolderStorage(Settings.JAMbackup_path);
                return new DatabaseStorage();
            }
        }

        /// <summary>
        /// Whether the backup options call for archiving pMsg: backup on, its direction chosen, and
        /// for a private or confidential mail (Sensitivity header) that kind chosen too.
        /// </summary>
        public static bool IsBackupWanted(IESTMailMessage pMsg)
        {
            if (!Settings.JAMdoMailBackup)
                return false;
            switch (pMsg.MailDirection)
            {
                case MailDirection.Incoming:
                    if (!Settings.CYSARENBackupIncoming)
                        return false;
                    break;
                case MailDirection.Outgoing:
                    if (!Settings.CYSARENBackupOutgoing)
                        return false;
                    break;
                default:
                    if (!Settings.CYSARENBackupInternal)
                        return false;
                    break;
            }
            foreach (string sensitivity in MailHelpers.GetHeaderFieldValues(pMsg.HeaderAsString, "Sensitivity"))
            {
                if (sensitivity.Equals("Private", StringComparison.OrdinalIgnoreCase) && !Settings.CYSARENBackupPrivateMail)
                    return false;
                if (sensitivity.Equals("Company-Confidential", StringComparison.OrdinalIgnoreCase) && !Settings.CYSARENBackupConfidentailMail)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// The backup step of processing: archives pMsg where the options call for it, and sets
        /// its BackupPath and BackupState (Error, with the reason in LogMessage, where it failed).
        /// </summary>
        public void Backup(IESTMailMessage pMsg)
        {
            if (!IsBackupWanted(pMsg))
                return;
            BackupState state = new BackupState();
            pMsg.BackupState = state;
            state.SetStatus(BackupStatus.InsertInProgress);
            try
            {
                state.Path = pMsg.BackupPath = Storage.Store(pMsg);
                state.SetStatus(BackupStatus.InsertDone);
            }
            catch (Exception ex)
            {
                state.SetStatus(BackupStatus.Error);
                state.LogMessage = ex.Message;
            }
        }
    }
}
