using System;
using System.IO;
using Cysaren.ExchangeServerToolbox;
using Cysaren.ExchangeServerToolbox.Interfaces;
using Cysaren.ExchangeServerToolbox.MailSafe;

namespace Cysaren.Tests.MailSafe
{
    /// <summary>
    /// Test mails for the archive, and the backup settings they are processed with.
    /// </summary>
    static class ArchiveMails
    {
        /// <summary>
        /// Backup on for every kind of mail into pBackupPath (or pType's store); mails from a
        /// network address are from inside.
        /// </summary>
        public static void SetOptions(MailSafeBackupType pType, string pBackupPath)
        {
            Settings settings = Settings.Default;
            settings.JAMdoMailBackup = settings.CYSARENBackupIncoming = settings.CYSARENBackupOutgoing = settings.CYSARENBackupInternal = true;
            settings.CYSARENBackupConfidentailMail = settings.CYSARENBackupPrivateMail = true;
            settings.CYSARENAllwaysFromOutside = settings.CYSARENCheckSenderAgainstAD = false;
            settings.CYSARENCheckSenderAgainstNetwork = true;
            settings.JAMbackup_path = pBackupPath;
            settings.BackupType = pType;
        }

        /// <summary>
        /// Backup off again, as installed.
        /// </summary>
        public static void ResetOptions()
        {
            Settings.Default.JAMdoMailBackup = false;
            Settings.Default.BackupType = MailSafeBackupType.FileSystemFolder;
        }

        /// <summary>
        /// A new .eml file from pFrom to pTo, received from pRemoteIp; pHeaders are added to its header.
        /// </summary>
        public static string Write(string pFrom, string pTo, string pSubject, string pHeaders = "", string pRemoteIp = "192.0.2.7")
        {
            string path = Path.Combine(Path.GetTempPath(), "est-" + Guid.NewGuid() + ".eml");
            File.WriteAllText(path, "Received: from client ([" + pRemoteIp + "])\r\nFrom: " + pFrom + "\r\nTo: " + pTo + "\r\nSubject: " + pSubject
                + "\r\nMessage-ID: <" + Guid.NewGuid() + "@example.org>\r\n" + pHeaders + "\r\nHello.\r\n");
            return path;
        }

        /// <summary>
        /// The mail processed in this process as the product processes it, without rules.
        /// </summary>
        public static ESTMailMessage Process(string pFile)
        {
            ESTMailMessage mail = new ESTMailMessage(new MessageFromFile(pFile), ProcessMode.None);
            mail.Process();
            File.Delete(pFile);
            return mail;
        }
    }
}
