/*
 * Runs one end-to-end pass over the archive service. Options are set and saved so that the
 * separately started service process reads them, and two mails are handed to that process. The
 * test then switches the storage helper to remote-client mode and drives the search control on a
 * shown form, including its date filter and the open-mail menu action. Opening a mail is observed
 * by pointing the .eml file association at a copy command, so the opened mail appears as a file at
 * a known path. The finally block restores every shared setting and registry value, because the
 * other tests in the same collection reuse them.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Windows.Forms;
using Cysaren.ExchangeServerToolbox;
using Cysaren.ExchangeServerToolbox.Interfaces;
using Cysaren.ExchangeServerToolbox.MailSafe;
using Cysaren.ExchangeServerToolbox.MailSafe.GUI;
using Cysaren.ExchangeServerToolbox.MailSafe.Storages;
using Cysaren.Tests.Engine;
using Microsoft.Win32;
using Xunit;

namespace Cysaren.Tests.MailSafe
{
    /// <summary>
    /// The backup and the archive access: mails processed by the running service (ESTService.exe /noservice)
    /// land in the archive, which a remote client on 127.0.0.1 searches with the search control on
    /// a form and opens a mail of, until the service stops.
    /// </summary>
    [Collection("Engine")]
    public class ArchiveServiceTests
    {
        [Fact]
        public void TheServiceArchivesMailsThatARemoteClientFindsAndOpens()
        {
            MailSafeBackupType pType = MailSafeBackupType.DatabaseMailbox;
            // A fresh folder name per run, so mails left by earlier runs never lie in this folder.
            string folder = Path.Combine(Path.GetTempPath(), "est-mailsafe-" + Guid.NewGuid().ToString("N"));
            string opened = folder + ".opened.eml", tag = Guid.NewGuid().ToString("N");
            ArchiveMails.SetOptions(pType, folder);
            // Saving writes the options where the service process started below reads them;
            // without it the service would archive by its stored settings.
            Settings.Default.Save(false);
            // Registers a file type whose open verb copies the mail file to the opened path, so
            // the open action can be checked by reading that file.
            using (RegistryKey command = Registry.ClassesRoot.CreateSubKey(@"ESTTest.eml\shell\open\command"))
                command.SetValue(string.Empty, "/bin/cp \"%1\" \"" + opened + "\"");
            // The previous .eml association is kept for the finally block; it is null when none
            // was set.
            object oldProgId = Registry.ClassesRoot.CreateSubKey(".eml").GetValue(string.Empty);
            Registry.ClassesRoot.CreateSubKey(".eml").SetValue(string.Empty, "ESTTest.eml");
            // The service runs as its own process in console mode; the try begins right after, so
            // the finally block always stops it.
            Process service = Programs.Start("ESTService.exe", "/noservice");
            try
            {
                // The unique tag in both subjects keeps the later searches from matching mails of
                // earlier runs that remain in the shared database.
                string first = ProcessInService(ArchiveMails.Write("alice@example.org", "bob@example.com", "Quarterly figures " + tag));
                string second = ProcessInService(ArchiveMails.Write("carol@example.com", "dave@example.org", "Lunch " + tag));
                // The store keys a mail on Message-ID and received time together, and the log
                // entry supplies the received time the service recorded.
                ESTMailMessage entry = EngineMails.LogEntryOf(second);
                Assert.True(MailSafeEngine.Instance.Storage.IsMailinStore(second, entry.ReceivedTime));

                // From here storage calls go through a channel to the service on this machine
                // instead of the in-process storage; TestChannel fails at once if that service
                // does not answer.
                StorageHelper.IsRemoteClient = true;
                StorageHelper.HostInstance.Server = "127.0.0.1";
                StorageHelper.Instance.TestChannel();
                using (Form form = new Form())
                {
                    UserControlSearch search = new UserControlSearch { ServiceHost = StorageHelper.HostInstance, Dock = DockStyle.Fill };
                    form.Controls.Add(search);
                    form.Show();
                    // A prefix of the sender address is enough, and it matches only the second
                    // mail.
                    Assert.Equal(new[] { second }, Search(search, "carol@", tag));
                    // The upper-case subject still finds the first mail, so subject matching
                    // ignores case; the recipient condition narrows the result to that one mail.
                    Assert.Equal(new[] { first }, Search(search, "", "QUARTERLY FIGURES " + tag, "bob@"));
                    DateTimePicker from = (DateTimePicker)search.Controls["dateTimePickerFrom"];
                    from.Value = DateTime.Today;
                    from.Checked = true;
                    // The from-date filter applies only while the picker is Checked; both mails
                    // were received today, and the newer one is listed first.
                    Assert.Equal(new[] { second, first }, Search(search, "", tag));
                    // A from date of tomorrow lies after both received times, so the search gives
                    // nothing.
                    from.Value = DateTime.Today.AddDays(1);
                    Assert.Empty(Search(search, "", tag));

                    // Unchecking removes the date filter again before the open step.
                    from.Checked = false;
                    Search(search, "", "Lunch " + tag);
                    ListView list = (ListView)search.Controls["listViewResults"];
                    // OpenMailClick acts on the selected row, so a row is selected first; the
                    // handler is then called directly instead of through the menu.
                    list.Items[0].Selected = true;
                    ((ContextMenuBackup)list.ContextMenuStrip).OpenMailClick(list, EventArgs.Empty);
                    // The copy runs in a started process, so the read is retried until the file
                    // exists; the subject line shows that the right mail was opened.
                    Assert.Contains("Subject: Lunch " + tag, Programs.Retry(() => File.ReadAllText(opened)));
                }
                // After the service is closed, a new channel test must fail, which shows the
                // earlier calls really went to that process.
                ServiceTests.CloseDialog(service);
                Assert.Throws<EndpointNotFoundException>(() => StorageHelper.Instance.TestChannel());
            }
            finally
            {
                // The process is killed only when CloseDialog was not reached or did not end it.
                if (!service.HasExited)
                    service.Kill();
                StorageHelper.IsRemoteClient = false;
                ArchiveMails.ResetOptions();
                Settings.Default.Save(false);
                // Writes back the saved association, or an empty default when there was none.
                Registry.ClassesRoot.CreateSubKey(".eml").SetValue(string.Empty, oldProgId ?? string.Empty);
                Registry.ClassesRoot.DeleteSubKeyTree("ESTTest.eml", false);
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
                File.Delete(opened);
            }
        }

        /// <summary>
        /// Hands the mail pFile to the running service and gives its Message-ID.
        /// </summary>
        static string ProcessInService(string pFile)
        {
            using (MessageFromFile mail = new MessageFromFile(pFile))
            {
                // Retry repeats the call while it throws, which covers the time the freshly
                // started service needs before it accepts messages; the lambda returns 0 only
                // because Retry expects a result.
                Programs.Retry(() => { ESTClientCannel.ProcessMessage(mail, ProcessMode.ClientLog); return 0; });
                // The Message-ID is read inside the using block, before the MessageFromFile is
                // disposed.
                return mail.MessageID;
            }
        }

        /// <summary>
        /// Fills in sender, subject and recipient, clicks Search and gives the Message-IDs listed.
        /// </summary>
        static string[] Search(UserControlSearch pSearch, string pSender, string pSubject, string pRecipient = "")
        {
            // Every field is written, empty ones included, because the control keeps its text from
            // one search to the next.
            pSearch.Controls["textBoxSender"].Text = pSender;
            pSearch.Controls["textBoxSubject"].Text = pSubject;
            pSearch.Controls["textBoxRecipient"].Text = pRecipient;
            Button button = (Button)pSearch.Controls["buttonSearch"];
            // The button stays disabled while the search runs; the loop pumps window messages so
            // the search can finish on this thread, and gives up after 30 seconds.
            button.PerformClick();
            DateTime end = DateTime.Now.AddSeconds(30);
            while (!button.Enabled && DateTime.Now < end)
                Application.DoEvents();
            // The IDs come back in the order the control listed its results.
            return pSearch.SearchResultList.Select(m => m.MessageId).ToArray();
        }
    }
}
