/*
 * Tests the backup options page and the archive search page, each hosted in a plain form. Editing
 * page controls changes Settings.Default, and SaveAndProcess saves and reloads the settings before
 * processing one mail, so every result shows the effect of the edits. Dispose resets the options
 * and the signature settings and deletes the per-test folder. The signature test builds a
 * certificate with openssl, and the search test points the .eml association at a copy command to
 * see a mail opened.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Linq;
using System.Windows.Forms;
using Cysaren.ExchangeServerToolbox;
using Cysaren.ExchangeServerToolbox.Controls;
using Cysaren.ExchangeServerToolbox.MailSafe;
using Cysaren.ExchangeServerToolbox.MailSafe.GUI;
using Cysaren.Shell;
using Cysaren.Tests.MailSafe;
using Microsoft.Win32;
using Xunit;

namespace Cysaren.Tests.RulesPages
{
    /// <summary>
    /// The backup options page decides whether and where processing archives a mail,
    /// and the archive search page finds and opens archived mails.
    /// </summary>
    [Collection("Engine")]
    public class BackupPagesTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own folder.
        /// </summary>
        readonly string m_Folder = Path.Combine(Path.GetTempPath(), "est-pages-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            ArchiveMails.ResetOptions();
            Settings.Default.SignatureCertificate = Settings.Default.SignatureCertificatePassword = string.Empty;
            Settings.Default.Save(false);
            if (Directory.Exists(m_Folder))
                Directory.Delete(m_Folder, true);
        }

        static T Find<T>(Control pPage, string pName) where T : Control
        {
            // Searches nested controls by name; Single throws when the name is missing or occurs
            // more than once.
            return (T)pPage.Controls.Find(pName, true).Single();
        }

        static ESTMailMessage SaveAndProcess()
        {
            // Save followed by Reload makes processing use the values as stored, not only as they
            // are held in memory.
            Settings.Default.Save(false);
            Settings.Default.Reload();
            return ArchiveMails.Process(ArchiveMails.Write("alice@example.org", "bob@example.org", "backup page"));
        }

        [Fact]
        public void TheBackupPageDecidesWhetherAndWhereMailsAreArchived()
        {
            ArchiveMails.SetOptions(MailSafeBackupType.FileSystemFolder, m_Folder);
            // Backup starts switched off, so the checkbox below is what turns it on.
            Settings.Default.JAMdoMailBackup = false;
            using (BackUpOpt page = new BackUpOpt())
            using (Form host = new Form())
            {
                host.Controls.Add(page);
                host.Show();
                Find<CheckBox>(page, "cBDoMailBackup").Checked = true;
                Find<PathEdit>(page, "pEBackupPath").Path = Path.Combine(m_Folder, "%Year%");
                // Editing a page control marks the settings as changed for save and undo.
                Assert.True(Settings.Default.SaveUndoEnable);
                ESTMailMessage mail = SaveAndProcess();
                // The %Year% placeholder becomes the four-digit year of the received time, so the
                // mail lies in a subfolder named after that year.
                Assert.Equal(Path.Combine(m_Folder, mail.ReceivedTime.ToString("yyyy")), Path.GetDirectoryName(mail.BackupPath));

                ComboBox type = Find<ComboBox>(page, "backupTypeComboBox");
                // Index 1 selects the database type: the file-system group is hidden, and the
                // backup path becomes a store key beginning with MailObject/.
                type.SelectedIndex = 1;
                Assert.False(Find<Control>(page, "FileSystemSingleLineGroupBox").Visible);
                mail = SaveAndProcess();
                Assert.StartsWith("MailObject/", mail.BackupPath);
                Assert.True(MailSafeEngine.Instance.Storage.IsMailinStore(mail.MessageID, mail.ReceivedTime));

                Find<CheckBox>(page, "cBDoMailBackup").Checked = false;
                // With the checkbox cleared again, processing sets no backup path.
                Assert.Null(SaveAndProcess().BackupPath);
            }
        }

        [Fact]
        public void AnArchivedMailIsSignedWithTheCertificateOfTheSignatureSettings()
        {
            ArchiveMails.SetOptions(MailSafeBackupType.FileSystemFolder, m_Folder);
            Directory.CreateDirectory(m_Folder);
            string pfx = Path.Combine(m_Folder, "archive.pfx");
            // openssl builds a self-signed RSA key and certificate and packs them into a PKCS#12
            // file protected with SHA1 and 3DES; its error output is discarded.
            Process.Start("/bin/sh", "-c \"cd " + m_Folder + " && openssl req -x509 -newkey rsa:2048 -nodes -keyout k.pem -out c.pem -days 30 -subj /CN=Archive 2>/dev/null"
                + " && openssl pkcs12 -export -inkey k.pem -in c.pem -out archive.pfx -passout pass:secret -certpbe PBE-SHA1-3DES -keypbe PBE-SHA1-3DES -macalg sha1 2>/dev/null\"").WaitForExit();
            using (BackUpOpt page = new BackUpOpt())
            {
                // The signer control sits inside the page; once it has a path and a password, its
                // label shows the certificate's subject.
                Control signator = Find<Control>(page, "userControlSignator1");
                Find<PathEdit>(signator, "pathEditCertificate").Path = pfx;
                Find<TextBox>(signator, "textBoxPassword").Text = "secret";
                Assert.StartsWith("Signed by CN=Archive", Find<Label>(signator, "labelCertificate").Text);
            }
            // The page is disposed before processing, but the values it set remain in the
            // settings.
            ESTMailMessage mail = SaveAndProcess();
            X509Certificate2 certificate = new X509Certificate2(pfx, "secret");
            // The signature file lies next to the archived mail with .sig appended, and it is
            // verified over the mail's bytes with SHA-256 and PKCS#1 v1.5 padding.
            Assert.True(certificate.GetRSAPublicKey().VerifyData(File.ReadAllBytes(mail.BackupPath), File.ReadAllBytes(mail.BackupPath + ".sig"), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
        }

        [Fact]
        public void TheSearchPageFindsAndOpensArchivedMails()
        {
            ArchiveMails.SetOptions(MailSafeBackupType.FileSystemFolder, m_Folder);
            ESTMailMessage archived = ArchiveMails.Process(ArchiveMails.Write("carol@example.org", "dave@example.org", "search page"));
            string opened = m_Folder + ".opened.eml";
            // The previous .eml association is kept for the finally block, and a separate type
            // name keeps this test apart from the service test's.
            object oldProgId = Registry.ClassesRoot.CreateSubKey(".eml").GetValue(string.Empty);
            using (RegistryKey command = Registry.ClassesRoot.CreateSubKey(@"ESTPagesTest.eml\shell\open\command"))
                command.SetValue(string.Empty, "/bin/cp \"%1\" \"" + opened + "\"");
            Registry.ClassesRoot.CreateSubKey(".eml").SetValue(string.Empty, "ESTPagesTest.eml");
            try
            {
                using (BackupSearch page = new BackupSearch())
                using (Form host = new Form())
                {
                    host.Controls.Add(page);
                    host.Show();
                    UserControlSearch search = Find<UserControlSearch>(page, "userControlSearch1");
                    search.Controls["textBoxSender"].Text = "carol@";
                    Button button = (Button)search.Controls["buttonSearch"];
                    button.PerformClick();
                    // The button stays disabled while the search runs; the loop pumps window
                    // messages until it finishes, for at most 30 seconds.
                    DateTime end = DateTime.Now.AddSeconds(30);
                    while (!button.Enabled && DateTime.Now < end)
                        Application.DoEvents();
                    Assert.Equal(new[] { archived.MessageID }, search.SearchResultList.Select(m => m.MessageId));

                    ListView list = (ListView)search.Controls["listViewResults"];
                    // OpenMailClick acts on the selected row, so the row is selected before the
                    // handler is called directly.
                    list.Items[0].Selected = true;
                    ((ContextMenuBackup)list.ContextMenuStrip).OpenMailClick(list, EventArgs.Empty);
                    // The opened bytes must equal the archived file's bytes, which shows that the
                    // archived file itself was opened.
                    Assert.Equal(File.ReadAllBytes(archived.BackupPath), Programs.Retry(() => File.ReadAllBytes(opened)));
                }
            }
            finally
            {
                // Writes back the saved association, or an empty default when there was none.
                Registry.ClassesRoot.CreateSubKey(".eml").SetValue(string.Empty, oldProgId ?? string.Empty);
                Registry.ClassesRoot.DeleteSubKeyTree("ESTPagesTest.eml", false);
                File.Delete(opened);
            }
        }
    }
}
