/*
 * Exercises the backup step of mail processing in-process. Each test writes a mail file, runs it
 * through processing and inspects the resulting BackupPath, backup state, log entry or storage
 * search. The constructor points backups at a per-instance temporary folder whose path holds
 * placeholders, and Dispose resets the options and deletes that folder, so every test starts from
 * the same options. One test flips the on/off, direction and sensitivity settings and judges
 * archiving by whether BackupPath is set. The others run searches against both backup types, write
 * to a path that cannot be created, reach for an unreachable database and look up a user's
 * directory addresses.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Cysaren.ExchangeServerToolbox;
using Cysaren.ExchangeServerToolbox.Interfaces;
using Cysaren.ExchangeServerToolbox.MailSafe;
using Cysaren.ExchangeServerToolbox.MailSafe.DatabaseLibrary;
using Cysaren.ExchangeServerToolbox.MailSafe.Storages;
using Cysaren.ExchangeServerToolbox.MailSafe.Storages.Classes;
using Cysaren.Tests.Engine;
using Xunit;

namespace Cysaren.Tests.MailSafe
{
    /// <summary>
    /// The backup step of processing into a new temporary backup path and into the database that
    /// tests/servers.sh serves.
    /// </summary>
    [Collection("Engine")]
    public class BackupTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own folder.
        /// </summary>
        readonly string m_Folder = Path.Combine(Path.GetTempPath(), "est-mailsafe-" + Guid.NewGuid().ToString("N"));

        public BackupTests()
        {
            // The path carries placeholders that processing fills in per mail.
            ArchiveMails.SetOptions(MailSafeBackupType.FileSystemFolder, Path.Combine(m_Folder, "%Direction%", "%Year%"));
        }

        public void Dispose()
        {
            // Runs after every test, so settings changed inside a test do not carry into the next
            // one.
            ArchiveMails.ResetOptions();
            if (Directory.Exists(m_Folder))
                Directory.Delete(m_Folder, true);
        }

        /// <summary>
        /// A mail counts as archived when processing set its BackupPath; the assert checks that the
        /// mail was classified in the direction the caller asked for.
        /// </summary>
        static bool IsArchived(MailDirection pDirection, string pHeaders = "")
        {
            // Direction is chosen only through the recipient domain and the client address:
            // outgoing mails go to the .com address, incoming ones come from an outside client
            // address, and the others come from a private-range one.
            string to = pDirection == MailDirection.Outgoing ? "bob@example.com" : "bob@example.org";
            ESTMailMessage mail = ArchiveMails.Process(ArchiveMails.Write("alice@example.org", to, "rule", pHeaders, pDirection == MailDirection.Incoming ? "192.0.2.7" : "10.0.0.7"));
            Assert.Equal(pDirection, mail.MailDirection);
            return mail.BackupPath != null;
        }

        [Fact]
        public void DirectionAndSensitivityDecideWhatIsArchived()
        {
            // Settings.Default is shared, so each group of checks sets its switch back before the
            // next group begins.
            Settings settings = Settings.Default;
            Assert.True(IsArchived(MailDirection.Incoming));
            // The main switch off stops archiving even for incoming mail, which is archived by
            // default.
            settings.JAMdoMailBackup = false;
            Assert.False(IsArchived(MailDirection.Incoming));
            settings.JAMdoMailBackup = true;

            // The direction switches work independently: with only incoming on, outgoing and
            // internal mails are skipped, and with it off the reverse holds.
            settings.CYSARENBackupOutgoing = settings.CYSARENBackupInternal = false;
            Assert.True(IsArchived(MailDirection.Incoming));
            Assert.False(IsArchived(MailDirection.Outgoing));
            Assert.False(IsArchived(MailDirection.Internal));
            settings.CYSARENBackupIncoming = false;
            settings.CYSARENBackupOutgoing = settings.CYSARENBackupInternal = true;
            Assert.False(IsArchived(MailDirection.Incoming));
            Assert.True(IsArchived(MailDirection.Outgoing));
            Assert.True(IsArchived(MailDirection.Internal));
            settings.CYSARENBackupIncoming = true;

            // With confidential mail off, only the Company-Confidential value is skipped; a
            // Private mail is still archived.
            settings.CYSARENBackupConfidentailMail = false;
            Assert.False(IsArchived(MailDirection.Incoming, "Sensitivity: Company-Confidential\r\n"));
            Assert.True(IsArchived(MailDirection.Incoming, "Sensitivity: Private\r\n"));
            settings.CYSARENBackupConfidentailMail = true;
            // With private mail off, the lower-case 'private' is still skipped, so the header
            // value is compared without regard to case; Personal is not treated as private.
            settings.CYSARENBackupPrivateMail = false;
            Assert.False(IsArchived(MailDirection.Outgoing, "Sensitivity: private\r\n"));
            Assert.True(IsArchived(MailDirection.Incoming, "Sensitivity: Company-Confidential\r\n"));
            Assert.True(IsArchived(MailDirection.Incoming, "Sensitivity: Personal\r\n"));
        }

        [Theory]
        [InlineData(MailSafeBackupType.FileSystemFolder)]
        [InlineData(MailSafeBackupType.DatabaseMailbox)]
        public void ArchivedMailsAreFoundBySenderRecipientSubjectAndDate(MailSafeBackupType pType)
        {
            // Runs once per backup type, and the same searches must give the same results from the
            // folder and from the database.
            Settings.Default.BackupType = pType;
            string tag = Guid.NewGuid().ToString("N");
            ESTMailMessage first = ArchiveMails.Process(ArchiveMails.Write("alice@example.org", "bob@example.com", "Invoice " + tag));
            // The sleeps put 1.5 seconds on each side of between, so the first received time falls
            // clearly before it and the second clearly after it.
            Thread.Sleep(1500);
            DateTime between = DateTime.Now;
            Thread.Sleep(1500);
            // The sender and one of the two recipients contain the tag, so sender and recipient
            // searches can single out this mail.
            ESTMailMessage second = ArchiveMails.Process(ArchiveMails.Write("carol." + tag + "@example.com", "dave@example.org, " + tag + "@example.org", "Report " + tag));

            // BackupState records the insert and the path used, and BackupPath carries the same
            // path.
            Assert.Equal(BackupStatus.InsertDone, first.BackupState.Status);
            Assert.Equal(first.BackupPath, first.BackupState.Path);
            ESTMailMessage entry = EngineMails.LogEntryOf(second.MessageID);
            Assert.Equal(second.BackupPath, entry.BackupPath);
            // The log entry belongs to the backup step and has the same path as the mail.
            Assert.Equal("Mail backup", entry.LogSource);
            Storage storage = MailSafeEngine.Instance.Storage;
            Assert.True(storage.IsMailinStore(entry.MessageID, entry.ReceivedTime));
            // The same Message-ID at a received time one hour later is not found, so the store
            // keys on both values.
            Assert.False(storage.IsMailinStore(first.MessageID, first.ReceivedTime.AddHours(1)));
            // GetMail gives back exactly the bytes of the processed content.
            Assert.Equal(first.ContentReaderStream.ToArray(), storage.GetMail(first.MessageID, first.ReceivedTime));

            // 'invoice' finds 'Invoice' and 'CAROL.' finds the lower-case sender, so these
            // searches ignore case.
            Assert.Equal(new[] { first.MessageID }, Found(new SearchObject(SearchField.Subject, "invoice " + tag)));
            Assert.Equal(new[] { second.MessageID }, Found(new SearchObject(SearchField.Sender, "CAROL." + tag)));
            // A recipient search matches one address out of the comma-separated recipient list.
            Assert.Equal(new[] { second.MessageID }, Found(new SearchObject(SearchField.Recipient, tag + "@example.org")));
            // All conditions must hold at once; both mails match, and the newer one is listed
            // first.
            Assert.Equal(new[] { second.MessageID, first.MessageID }, Found(new SearchObject(SearchField.Subject, tag), new SearchObject(SearchField.Recipient, "example"), new SearchObject(SearchField.ReceivedFrom, DateTime.Today)));
            // ReceivedTo and ReceivedFrom split the two mails at between: only the first lies
            // before it, and only the second after it.
            Assert.Equal(new[] { first.MessageID }, Found(new SearchObject(SearchField.Subject, tag), new SearchObject(SearchField.ReceivedTo, between)));
            Assert.Equal(new[] { second.MessageID }, Found(new SearchObject(SearchField.Subject, tag), new SearchObject(SearchField.ReceivedFrom, between)));
        }

        /// <summary>
        /// Builds a condition list from the arguments and searches through StorageHelper, returning
        /// the Message-IDs in result order.
        /// </summary>
        static string[] Found(params SearchObject[] pConditions)
        {
            SearchObjectList search = new SearchObjectList();
            search.AddRange(pConditions);
            return StorageHelper.Instance.Search(search, 100).Select(m => m.MessageId).ToArray();
        }

        [Fact]
        public void ABackupPathThatCannotBeWrittenGivesAFailedBackupEntry()
        {
            // A plain file at the folder path makes it impossible to create any subfolder beneath
            // it.
            File.WriteAllText(m_Folder, "a file, no folder");
            try
            {
                // Setting JAMbackup_path directly replaces the path set by the constructor.
                Settings.Default.JAMbackup_path = Path.Combine(m_Folder, "%Year%");
                ESTMailMessage mail = ArchiveMails.Process(ArchiveMails.Write("alice@example.org", "bob@example.com", "failing"));
                Assert.Equal(BackupStatus.Error, mail.BackupState.Status);
                ESTMailMessage entry = EngineMails.LogEntryOf(mail.MessageID);
                Assert.Equal("Mail backup", entry.LogSource);
                // A failed backup still writes a log entry for the backup step, but without a
                // path, and its message includes the state's message.
                Assert.Null(entry.BackupPath);
                Assert.Contains(mail.BackupState.LogMessage, entry.LogMessage);
            }
            finally
            {
                // Deleting the file lets Dispose find no folder, so its cleanup skips the delete.
                File.Delete(m_Folder);
            }
        }

        [Fact]
        public void AnUnreachableDatabaseGivesDatabaseConnectionException()
        {
            Settings.Default.BackupType = MailSafeBackupType.DatabaseMailbox;
            // The connection string points at port 1 on this machine, where the test expects no
            // database to answer.
            Settings.Default.DatabaseConnectionString = "Host=127.0.0.1;Port=1;Database=mailsafe;Username=est";
            try
            {
                // Even a read query raises DatabaseConnectionException instead of letting the
                // driver's exception through.
                Assert.Throws<DatabaseConnectionException>(() => MailSafeEngine.Instance.Storage.IsMailinStore("<x@example.org>", DateTime.Now));
            }
            finally
            {
                // Restores the default connection string from the settings property, so later
                // database tests connect again.
                Settings.Default.DatabaseConnectionString = (string)Settings.Default.Properties["DatabaseConnectionString"].DefaultValue;
            }
        }

        [Fact]
        public void GetAddressesForUserGivesTheDirectorysAddressesOfTheUser()
        {
            // A known user gives its two directory addresses in this order, and an unknown user
            // gives null rather than an empty list.
            Assert.Equal(new[] { "john.doe@corp.local", "jd@sales.corp.local" }, Storage.GetAddressesForUser("jdoe").Select(s => s.SearchValue.ToString()));
            Assert.Null(Storage.GetAddressesForUser("nobody"));
        }
    }
}
