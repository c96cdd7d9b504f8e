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
        private static MailSafeSettings m_Settings;
        private static MailSafeEngine m_Instance;

        public static MailSafeSettings Settings
        {
            get { return m_Settings ?? (m_Settings = new MailSafeSettings()); }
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
                    return new FolderStorage(BackupPath);
                return new DatabaseStorage();
            }
        }

        /// <summary>
        /// Whether the backup options call for archiving pMsg: backup on, its direction chosen, and
        /// for a private or confidential mail (Sensitivity header) that kind chosen too.
        /// </summary>
        public static bool IsBackupWanted(IESTMailMessage pMsg)
        {
            if (!Option("JAMdoMailBackup"))
                return false;
            switch (pMsg.MailDirection)
            {
                case MailDirection.Incoming:
                    if (!Option("CYSARENBackupIncoming"))
                        return false;
                    break;
                case MailDirection.Outgoing:
                    if (!Option("CYSARENBackupOutgoing"))
                        return false;
                    break;
                default:
                    if (!Option("CYSARENBackupInternal"))
                        return false;
                    break;
            }
            foreach (string sensitivity in MailHelpers.GetHeaderFieldValues(pMsg.HeaderAsString, "Sensitivity"))
            {
                if (sensitivity.Equals("Private", StringComparison.OrdinalIgnoreCase) && !Option("CYSARENBackupPrivateMail"))
                    return false;
                if (sensitivity.Equals("Company-Confidential", StringComparison.OrdinalIgnoreCase) && !Option("CYSARENBackupConfidentailMail"))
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

        // Until the product settings land: the backup options as the registry keeps them.
        private static bool Option(string pName)
        {
            return ESTCommonUtils.GetRegistrySetting<bool>(pName, false);
        }

        private static string BackupPath
        {
            get { return ESTCommonUtils.GetRegistrySetting<string>("JAMbackup_path", "Backup"); }
        }
    }
}
