using System;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Windows.Forms;
using Cysaren.ExchangeServerToolbox;
using Cysaren.ExchangeServerToolbox.Interfaces;
using Cysaren.ExchangeServerToolbox.MailSafe;
using Cysaren.ExchangeServerToolbox.MailSafe.GUI;
using Cysaren.ExchangeServerToolbox.MailSafe.Storages;
using Microsoft.Win32;
using Xunit;

namespace Cysaren.Tests.MailSafe
{
    /// <summary>
    /// The archive service on 127.0.0.1 and a remote client's search control on a form.
    /// </summary>
    [Collection("MailSafe")]
    public class ArchiveServiceTests
    {
        [Fact]
        public void ARemoteClientFindsAndOpensArchivedMailsUntilTheServiceStops()
        {
            string folder = Path.Combine(Path.GetTempPath(), "est-mailsafe-" + Guid.NewGuid().ToString("N"));
            string opened = folder + ".opened.eml";
            ESTCommonUtils.SetRegistrySetting("JAMdoMailBackup", true);
            ESTCommonUtils.SetRegistrySetting("CYSARENBackupIncoming", true);
            ESTCommonUtils.SetRegistrySetting("JAMbackup_path", folder);
            MailSafeEngine.Settings.BackupType = MailSafeBackupType.FileSystemFolder;
            DateTime received = new DateTime(2024, 6, 1, 8, 0, 0);
            IESTMailMessage first = ArchiveMail.Create(ArchiveMail.Text("alice@example.org", "bob@example.com", "Quarterly figures"), MailDirection.Incoming, received);
            IESTMailMessage second = ArchiveMail.Create(ArchiveMail.Text("carol@example.com", "dave@example.org", "Lunch"), MailDirection.Incoming, received.AddDays(5));
            MailSafeEngine.Instance.Backup(first);
            MailSafeEngine.Instance.Backup(second);
            using (RegistryKey command = Registry.ClassesRoot.CreateSubKey(@"ESTTest.eml\shell\open\command"))
                command.SetValue(string.Empty, "/bin/cp \"%1\" \"" + opened + "\"");
            object oldProgId = Registry.ClassesRoot.CreateSubKey(".eml").GetValue(string.Empty);
            Registry.ClassesRoot.CreateSubKey(".eml").SetValue(string.Empty, "ESTTest.eml");
            StorageHelper.StartServiceHost();
            try
            {
                StorageHelper.IsRemoteClient = true;
                StorageHelper.HostInstance.Server = "127.0.0.1";
                StorageHelper.Instance.TestChannel();
                using (Form form = new Form())
                {
                    UserControlSearch search = new UserControlSearch { ServiceHost = StorageHelper.HostInstance, Dock = DockStyle.Fill };
                    form.Controls.Add(search);
                    form.Show();
                    Assert.Equal(new[] { second.MessageID }, Search(search, "textBoxSender", "CAROL"));
                    Assert.Equal(new[] { first.MessageID }, Search(search, "textBoxRecipient", "bob@"));
                    Assert.Equal(new[] { first.MessageID }, Search(search, "textBoxSubject", "quarterly"));
                    DateTimePicker from = (DateTimePicker)search.Controls["dateTimePickerFrom"];
                    from.Value = received.AddDays(1);
                    from.Checked = true;
                    Assert.Equal(new[] { second.MessageID }, Search(search, "textBoxSubject", ""));

                    ListView list = (ListView)search.Controls["listViewResults"];
                    list.Items[0].Selected = true;
                    ((ContextMenuBackup)list.ContextMenuStrip).OpenMailClick(list, EventArgs.Empty);
                    Assert.Equal(second.ContentReaderStream.ToArray(), Programs.Retry(() => File.ReadAllBytes(opened)));
                }
            }
            finally
            {
                StorageHelper.StopServiceHost();
                Registry.ClassesRoot.CreateSubKey(".eml").SetValue(string.Empty, oldProgId ?? string.Empty);
                Registry.ClassesRoot.DeleteSubKeyTree("ESTTest.eml", false);
                Directory.Delete(folder, true);
                File.Delete(opened);
            }
            try
            {
                Assert.Throws<EndpointNotFoundException>(() => StorageHelper.Instance.TestChannel());
            }
            finally
            {
                StorageHelper.IsRemoteClient = false;
            }
        }

        /// <summary>
        /// Fills the field pTextBox with pText, clicks Search and gives the Message-IDs listed.
        /// </summary>
        static string[] Search(UserControlSearch pSearch, string pTextBox, string pText)
        {
            foreach (string field in new[] { "textBoxSender", "textBoxRecipient", "textBoxSubject" })
                pSearch.Controls[field].Text = field == pTextBox ? pText : string.Empty;
            Button button = (Button)pSearch.Controls["buttonSearch"];
            button.PerformClick();
            DateTime end = DateTime.Now.AddSeconds(30);
            while (!button.Enabled && DateTime.Now < end)
                Application.DoEvents();
            return pSearch.SearchResultList.Select(m => m.MessageId).ToArray();
        }
    }
}
