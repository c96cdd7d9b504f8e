using System;
using System.IO;
using System.Linq;
using Cysaren.ExchangeServerToolbox;
using Cysaren.ExchangeServerToolbox.Interfaces;
using Cysaren.ExchangeServerToolbox.MailSafe;
using Cysaren.ExchangeServerToolbox.MailSafe.DatabaseLibrary;
using Cysaren.ExchangeServerToolbox.MailSafe.Storages;
using Cysaren.ExchangeServerToolbox.MailSafe.Storages.Classes;
using Xunit;

namespace Cysaren.Tests.MailSafe
{
    /// <summary>
    /// The backup step into the folder (below a new temporary backup path) and into the database
    /// that tests/servers.sh serves; the backup options are set in the product's registry key.
    /// </summary>
    [Collection("MailSafe")]
    public class BackupTests : IDisposable
    {
        readonly string m_Folder = Path.Combine(Path.GetTempPath(), "est-mailsafe-" + Guid.NewGuid().ToString("N"));

        public BackupTests()
        {
            SetOptions(true, true, true, true, true, true);
            ESTCommonUtils.SetRegistrySetting("JAMbackup_path", Path.Combine(m_Folder, "%Direction%", "%Year%"));
        }

        public void Dispose()
        {
            MailSafeEngine.Settings.Reload();
            if (Directory.Exists(m_Folder))
                Directory.Delete(m_Folder, true);
        }

        static void SetOptions(bool pBackup, bool pIncoming, bool pOutgoing, bool pInternal, bool pConfidential, bool pPrivate)
        {
            ESTCommonUtils.SetRegistrySetting("JAMdoMailBackup", pBackup);
            ESTCommonUtils.SetRegistrySetting("CYSARENBackupIncoming", pIncoming);
            ESTCommonUtils.SetRegistrySetting("CYSARENBackupOutgoing", pOutgoing);
            ESTCommonUtils.SetRegistrySetting("CYSARENBackupInternal", pInternal);
            ESTCommonUtils.SetRegistrySetting("CYSARENBackupConfidentailMail", pConfidential);
            ESTCommonUtils.SetRegistrySetting("CYSARENBackupPrivateMail", pPrivate);
        }

        static bool Wanted(MailDirection pDirection, string pHeaders = "")
        {
            return MailSafeEngine.IsBackupWanted(ArchiveMail.Create(ArchiveMail.Text("a@example.org", "b@example.com", "s", pHeaders), pDirection, DateTime.Now));
        }

        [Fact]
        public void DirectionAndSensitivityDecideWhatIsArchived()
        {
            Assert.True(Wanted(MailDirection.Incoming));
            SetOptions(false, true, true, true, true, true);
            Assert.False(Wanted(MailDirection.Incoming));

            SetOptions(true, true, false, false, true, true);
            Assert.True(Wanted(MailDirection.Incoming));
            Assert.False(Wanted(MailDirection.Outgoing));
            Assert.False(Wanted(MailDirection.Internal));
            SetOptions(true, false, true, true, true, true);
            Assert.False(Wanted(MailDirection.Incoming));
            Assert.True(Wanted(MailDirection.Internal));

            SetOptions(true, true, true, true, false, true);
            Assert.False(Wanted(MailDirection.Incoming, "Sensitivity: Company-Confidential\r\n"));
            Assert.True(Wanted(MailDirection.Incoming, "Sensitivity: Private\r\n"));
            SetOptions(true, true, true, true, true, false);
            Assert.False(Wanted(MailDirection.Incoming, "Sensitivity: private\r\n"));
            Assert.True(Wanted(MailDirection.Incoming, "Sensitivity: Company-Confidential\r\n"));
            Assert.True(Wanted(MailDirection.Incoming, "Sensitivity: Personal\r\n"));
        }

        [Theory]
        [InlineData(MailSafeBackupType.FileSystemFolder)]
        [InlineData(MailSafeBackupType.DatabaseMailbox)]
        public void ArchivedMailsAreFoundBySenderRecipientSubjectAndDate(MailSafeBackupType pType)
        {
            MailSafeEngine.Settings.BackupType = pType;
            string tag = Guid.NewGuid().ToString("N");
            DateTime received = new DateTime(2024, 3, 5, 10, 20, 30);
            IESTMailMessage first = ArchiveMail.Create(ArchiveMail.Text("alice@example.org", "bob@example.com", "Invoice " + tag), MailDirection.Incoming, received);
            IESTMailMessage second = ArchiveMail.Create(ArchiveMail.Text("carol." + tag + "@example.com", "dave@example.org, " + tag + "@example.org", "Report"), MailDirection.Outgoing, received.AddDays(2));
            IESTMailMessage skipped = ArchiveMail.Create(ArchiveMail.Text("alice@example.org", "bob@example.com", "Skipped " + tag, "Sensitivity: Private\r\n"), MailDirection.Incoming, received);
            SetOptions(true, true, true, true, true, false);
            foreach (IESTMailMessage mail in new[] { first, second, skipped })
                MailSafeEngine.Instance.Backup(mail);

            Assert.Equal(BackupStatus.InsertDone, first.BackupState.Status);
            Assert.Equal(first.BackupPath, first.BackupState.Path);
            Assert.Null(skipped.BackupPath);
            Storage storage = MailSafeEngine.Instance.Storage;
            Assert.True(storage.IsMailinStore(first.MessageID, received));
            Assert.False(storage.IsMailinStore(first.MessageID, received.AddHours(1)));
            Assert.False(storage.IsMailinStore(skipped.MessageID, received));
            Assert.Equal(first.ContentReaderStream.ToArray(), storage.GetMail(first.MessageID, received));

            Assert.Equal(new[] { first.MessageID }, Found(SearchField.Subject, "invoice " + tag));
            Assert.Equal(new[] { second.MessageID }, Found(SearchField.Sender, "CAROL." + tag));
            Assert.Equal(new[] { second.MessageID }, Found(SearchField.Recipient, tag + "@example.org"));
            Assert.Equal(new[] { second.MessageID, first.MessageID }, Found(new SearchObject(SearchField.Recipient, "example"), new SearchObject(SearchField.Sender, "example"), new SearchObject(SearchField.Subject, ""),
                new SearchObject(SearchField.ReceivedFrom, received.Date), new SearchObject(SearchField.ReceivedTo, received.Date.AddDays(3))).Where(id => id == first.MessageID || id == second.MessageID));
            Assert.Equal(new[] { first.MessageID }, Found(new SearchObject(SearchField.Subject, tag), new SearchObject(SearchField.ReceivedTo, received.AddDays(1))));
            Assert.Empty(Found(new SearchObject(SearchField.Subject, tag), new SearchObject(SearchField.ReceivedFrom, received.AddDays(3))));
        }

        static string[] Found(SearchField pField, string pValue)
        {
            return Found(new SearchObject(pField, pValue));
        }

        static string[] Found(params SearchObject[] pConditions)
        {
            SearchObjectList search = new SearchObjectList();
            search.AddRange(pConditions);
            return StorageHelper.Instance.Search(search, 100).Select(m => m.MessageId).ToArray();
        }

        [Fact]
        public void BackupIntoAFolderThatCannotBeWrittenFails()
        {
            File.WriteAllText(m_Folder, "a file, no folder");
            try
            {
                ESTCommonUtils.SetRegistrySetting("JAMbackup_path", Path.Combine(m_Folder, "%Year%"));
                IESTMailMessage mail = ArchiveMail.Create(ArchiveMail.Text("a@example.org", "b@example.com", "s"), MailDirection.Incoming, DateTime.Now);
                MailSafeEngine.Instance.Backup(mail);
                Assert.Equal(BackupStatus.Error, mail.BackupState.Status);
                Assert.NotEmpty(mail.BackupState.LogMessage);
                Assert.Null(mail.BackupPath);
            }
            finally
            {
                File.Delete(m_Folder);
            }
        }

        [Fact]
        public void AnUnreachableDatabaseGivesDatabaseConnectionException()
        {
            MailSafeEngine.Settings.BackupType = MailSafeBackupType.DatabaseMailbox;
            MailSafeEngine.Settings.DatabaseConnectionString = "Host=127.0.0.1;Port=1;Database=mailsafe;Username=est";
            Assert.Throws<DatabaseConnectionException>(() => MailSafeEngine.Instance.Storage.IsMailinStore("<x@example.org>", DateTime.Now));
        }

        [Fact]
        public void GetAddressesForUserGivesTheDirectorysAddressesOfTheUser()
        {
            Assert.Equal(new[] { "john.doe@corp.local", "jd@sales.corp.local" }, Storage.GetAddressesForUser("jdoe").Select(s => s.SearchValue.ToString()));
            Assert.Null(Storage.GetAddressesForUser("nobody"));
        }
    }
}
