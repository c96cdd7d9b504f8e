/*
 * Tests the event log node of the console against a running service. Entries are written through
 * Log the way the service writes them and read back through EngineMails, then checked for the icon
 * text LogList picks. The list page, its context menu, the properties form, the refresh and clear
 * paths, the archived-mail link and the admin dialog are then driven through ConsolePages, which
 * reads private controls by field name and calls private handlers directly. All tests belong to
 * the "Engine" collection and share the RunningService fixture. Tests that change Settings.Default
 * reload or restore it before they end, and Dispose closes any form a test left open.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Cysaren.ComponentModel;
using Cysaren.ExchangeServerToolbox;
using Cysaren.ExchangeServerToolbox.Controls;
using Cysaren.ExchangeServerToolbox.Interfaces;
using Cysaren.ExchangeServerToolbox.MMC3;
using Cysaren.ExchangeServerToolbox.MailSafe;
using Cysaren.Tests.Engine;
using Cysaren.Tests.MailSafe;
using Microsoft.Win32;
using Xunit;

namespace Cysaren.Tests.Console
{
    /// <summary>
    /// The event log node: LogList's icons and texts for the entries the service writes, the list,
    /// its menu, the properties form, clearing and the size page, and the admin dialog with
    /// the replay of mails through the service.
    /// </summary>
    [Collection("Engine")]
    public class EventLogTests : IClassFixture<RunningService>, IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test and disposes it afterwards, so no open form
        /// carries over into the next test.
        /// </summary>
        public void Dispose()
        {
            ConsolePages.CloseForms();
        }

        /// <summary>
        /// Looks up a text by name in the console assembly's resources, so expected tooltips follow
        /// the resources instead of fixed strings.
        /// </summary>
        static string MMC3Text(string pName)
        {
            return ConsolePages.Text(typeof(LogList).Assembly, "Cysaren.ExchangeServerToolbox.MMC3.Properties.Resources", pName);
        }

        /// <summary>
        /// Same lookup in the assembly that holds ESTMailMessage; the tests use it for the event
        /// source names such as mailsrc_in and mailsrc_Backup.
        /// </summary>
        static string Source(string pName)
        {
            return ConsolePages.Text(typeof(ESTMailMessage).Assembly, "Cysaren.ExchangeServerToolbox.Properties.Resources", pName);
        }

        /// <summary>
        /// Writes an entry as the service does and reads it back as the list does.
        /// </summary>
        static ESTMailMessage Entry(string pSource, EventLogEntryType pType, MailDirection pDirection = MailDirection.Incoming, string pBackupPath = null, params string[] pFlags)
        {
            // A fresh Message-ID on each call lets LogEntryOf find exactly this entry among
            // everything already in the log.
            ESTMailMessage mail = new ESTMailMessage { Sender = "erin@example.org", Subject = "log test", MessageID = "<" + Guid.NewGuid() + "@example.org>", BackupPath = pBackupPath };
            // MailDirection is set by reflection, like the flags below; Incoming is the default
            // when the caller gives none.
            typeof(ESTMailMessage).GetProperty("MailDirection").SetValue(mail, pDirection);
            // Each name in pFlags must be a bool property of ESTMailMessage and is set to true, so
            // passing IsSpam and DeliveryAbort gives a mail with both flags.
            foreach (string flag in pFlags)
                typeof(ESTMailMessage).GetProperty(flag).SetValue(mail, true);
            // The entry carries the mail, and LogEntryOf reads it back by Message-ID, so the
            // tooltip checks see what the list would show.
            new Log(pSource, "log test", mail).WriteEntry(pType, LogLevel.ErrorsAndWarnings);
            return EngineMails.LogEntryOf(mail.MessageID);
        }

        /// <summary>
        /// Asks LogList for an entry's icon cell; an entry with no icon fails the assert here, so
        /// each tooltip check also proves that an icon was chosen.
        /// </summary>
        static string ToolTip(ESTMailMessage pEntry)
        {
            DataGridCellInfo cell;
            LogList.GetIconForESTMessage(pEntry, out cell);
            Assert.NotNull(cell.Icon);
            return cell.ToolTip;
        }

        /// <summary>
        /// Each line walks one branch of the icon choice, which depends on the entry type, the
        /// source, the direction, the backup path and the flags.
        /// </summary>
        [Fact]
        public void IconTextsFollowTheEntrysTypeSourceAndFlags()
        {
            // Error wins even though IsSpam is set on the mail.
            Assert.Equal(MMC3Text("Error"), ToolTip(Entry(Source("mailsrc_in"), EventLogEntryType.Error, pFlags: "IsSpam")));
            Assert.Equal(MMC3Text("Warning"), ToolTip(Entry(Source("mailsrc_in"), EventLogEntryType.Warning)));
            Assert.Equal(MMC3Text("MailIncoming"), ToolTip(Entry(Source("mailsrc_out"), EventLogEntryType.Information, MailDirection.Outgoing)));
            // A source that is none of the mail sources gets the plain info text.
            Assert.Equal(MMC3Text("Info"), ToolTip(Entry("ESTService", EventLogEntryType.Information)));
            // For the backup source the backup path decides: with a path set the text is
            // MailBackupOut, and without one, on the next line, it is EMailBackupFailed.
            Assert.Equal(MMC3Text("MailBackupOut"), ToolTip(Entry(Source("mailsrc_Backup"), EventLogEntryType.Information, MailDirection.Outgoing, "/tmp/x.eml", "IsSpam")));
            Assert.Equal(MMC3Text("EMailBackupFailed"), ToolTip(Entry(Source("mailsrc_Backup"), EventLogEntryType.Information)));
            // With DeliveryAbort set, Refused with IsSpam gives the refused-spam text, and
            // HasVirus on the next line gives the aborted-for-virus text.
            Assert.Equal(MMC3Text("MailRefusedSpam"), ToolTip(Entry(Source("mailsrc_in"), EventLogEntryType.Information, pFlags: new[] { "IsSpam", "Refused", "DeliveryAbort" })));
            Assert.Equal(MMC3Text("MailDeliveryAbortedVirus"), ToolTip(Entry(Source("mailsrc_in"), EventLogEntryType.Information, pFlags: new[] { "HasVirus", "DeliveryAbort" })));
            Assert.Equal(MMC3Text("MailAutoreply"), ToolTip(Entry(Source("mailsrc_intern"), EventLogEntryType.Information, MailDirection.Internal, null, "AutoReply")));
        }

        /// <summary>
        /// The event log page, shown and filled.
        /// </summary>
        static ReportNode ShowLog()
        {
            // Returns the shown page once LogList holds the whole log.
            ReportNode page = ConsolePages.Show(new ReportNode());
            LogList.Instance.Refresh();
            // The Retry pumps messages until LogList holds as many items as the event log has
            // entries; while the two counts differ, int.Parse on a non-number throws
            // FormatException, which makes that attempt fail.
            Programs.Retry(() => { ConsolePages.Pump(300); return LogList.Instance.Count == LogList.Instance.EventLog.Entries.Count ? 0 : int.Parse("loading"); });
            return page;
        }

        [Fact]
        public void ListMenuPropertiesAndClear()
        {
            string first, second;
            ServiceTests.ProcessPlainMail();
            ProcessMail(EngineMails.Write("First mail.", out first));
            ProcessMail(EngineMails.Write("Second mail.", out second, pFrom: "anna@example.org"));
            ReportNode page = ShowLog();
            DataGridView grid = ConsolePages.Field<DataGridView>(page, "dataGridViewLog");
            // The list is newest first, so the second mail's row must come before the first mail's
            // row; that row is the one the menu and the form work on.
            int row = LogList.Instance.ToList().FindIndex(m => m.MessageID == second);
            Assert.True(row < LogList.Instance.ToList().FindIndex(m => m.MessageID == first));
            // A non-null IconImage shows that the icon lookup also worked for an item in the list.
            Assert.NotNull(LogList.Instance[row].IconImage);

            // The menu on the newest row: copy it, add its sender to the blacklist, filter by its
            // Message-ID.
            grid.ClearSelection();
            // Only this row is selected, since the menu handlers act on the selection.
            grid.Rows[row].Selected = true;
            ConsolePages.Call(page, "logESTControl1_CopyToClipboard");
            // The copied text begins with the version line, followed by the row's data.
            Assert.StartsWith(ESTUtils.ESTVersionLine, Clipboard.GetText());
            ConsolePages.Call(page, "addSenderadressToBLToolStripMenuItem_Click", null, EventArgs.Empty);
            // The sender is appended at the end of the blacklist setting; the Reload at the end of
            // the test discards it.
            Assert.EndsWith("anna@example.org", Settings.Default.blacklist_from);
            ConsolePages.Call(page, "filterByMessageidToolStripMenuItem_Click", null, EventArgs.Empty);
            // Filtering hides every row whose Message-ID differs, and since the IDs are unique one
            // visible row remains.
            Assert.Equal(1, grid.Rows.Cast<DataGridViewRow>().Count(r => r.Visible));

            // The properties form: the newest mail, the next one is the mail before it.
            using (LogItemPropsForm form = new LogItemPropsForm(row))
            {
                // Opened on a row index, the form shows that row's sender; SelectNextRow moves to
                // row + 1, which is the older mail because the list is newest first.
                Assert.Equal("anna@example.org", ConsolePages.Field<TextBox>(form, "tBSender").Text);
                ConsolePages.Call(form, "SelectNextRow", null, EventArgs.Empty);
                Assert.Equal(LogList.Instance[row + 1].Sender, ConsolePages.Field<TextBox>(form, "tBSender").Text);
            }

            // The node's Refresh reads the log again.
            ServiceTests.ProcessPlainMail();
            // The node type is created by reflection with nonPublic set to true, which allows a
            // constructor that is not public.
            object node = Activator.CreateInstance(typeof(ReportNode).Assembly.GetType("ClearLogScope.ClearLogScopeNode"), true);
            ThreadContext.Install();
            // OnRefresh reloads LogList, and the same Retry as in ShowLog waits until the list
            // again matches the log, now including the mail processed above.
            ConsolePages.Call(node, "OnRefresh", new Microsoft.ManagementConsole.AsyncStatus());
            ConsolePages.EndNodes();
            Programs.Retry(() => { ConsolePages.Pump(300); return LogList.Instance.Count == LogList.Instance.EventLog.Entries.Count ? 0 : int.Parse("loading"); });

            // The size page stores the size; clearing empties the log and the list.
            object size = Activator.CreateInstance(typeof(ReportNode).Assembly.GetType("EventLogSettings.EventLogSettingsControl"), true);
            // The value is in kilobytes: once TryApplyLogSize returns true,
            // EventLog.MaximumKilobytes reads back 4096.
            ConsolePages.Field<NumericUpDown>(size, "logSizeUpDown").Value = 4096;
            Assert.True((bool)ConsolePages.Call(size, "TryApplyLogSize"));
            Assert.Equal(4096, LogList.Instance.EventLog.MaximumKilobytes);
            // Clearing empties both the system event log and LogList's items, as the next two
            // asserts require.
            ConsolePages.Call(size, "ClearButtonClick", null, EventArgs.Empty);
            Assert.Equal(0, LogList.Instance.EventLog.Entries.Count);
            Assert.Empty(LogList.Instance);
            // Reload discards the blacklist change made through the menu.
            Settings.Default.Reload();
        }

        [Fact]
        public void PropertiesOpenTheArchivedMailOfTheUser()
        {
            // A fresh archive folder for each run; the file that the open command copies to sits
            // next to it with its own name.
            string folder = Path.Combine(Path.GetTempPath(), "est-console-" + Guid.NewGuid().ToString("N"));
            string opened = folder + ".opened.eml";
            ArchiveMails.SetOptions(MailSafeBackupType.FileSystemFolder, folder);
            // A program id whose open command copies the file passed as %1 to the path in opened,
            // so a click on the link leaves a file to compare with the archived mail.
            using (RegistryKey command = Registry.ClassesRoot.CreateSubKey(@"ESTConsoleTest.eml\shell\open\command"))
                command.SetValue(string.Empty, "/bin/cp \"%1\" \"" + opened + "\"");
            // The old default value of .eml is kept so the finally block can put it back, or
            // delete the value when there was none.
            object progId = Registry.ClassesRoot.CreateSubKey(".eml").GetValue(string.Empty);
            Registry.ClassesRoot.CreateSubKey(".eml").SetValue(string.Empty, "ESTConsoleTest.eml");
            try
            {
                // To the user running the console (root@corp.local is root's address in the directory).
                ESTMailMessage mail = ArchiveMails.Process(ArchiveMails.Write("carol@example.com", Environment.UserName + "@corp.local", "archived"));
                ESTMailMessage other = ArchiveMails.Process(ArchiveMails.Write("carol@example.com", "jdoe@corp.local", "archived for another user"));
                ShowLog();
                // The filter on BackupPath picks the entry of this mail that has a backup path.
                int row = LogList.Instance.ToList().FindIndex(m => m.MessageID == mail.MessageID && m.BackupPath != null);
                // The form is created and shown inside ThreadContext.Install, which returns it,
                // and the using block disposes it.
                using (LogItemPropsForm form = ThreadContext.Install(() => { LogItemPropsForm shown = new LogItemPropsForm(row); shown.Show(); return shown; }))
                {
                    LinkLabel link = ConsolePages.Field<LinkLabel>(form, "lLBackupPath");
                    // Waits until the link is enabled and holds link data, which the form sets
                    // once it has checked the mail.
                    Programs.Retry(() => { ConsolePages.Pump(200); return link.Enabled && link.Links[0].LinkData != null ? 0 : int.Parse("checking"); });
                    // A left click hands the link to the shell, and the open command for .eml
                    // registered above copies the archived file.
                    ConsolePages.Call(form, "linkLabel1_LinkClicked", link, new LinkLabelLinkClickedEventArgs(link.Links[0], MouseButtons.Left));
                    // Retry rereads until the copy exists; its text must equal the archived file's
                    // text.
                    Assert.Equal(File.ReadAllText(mail.BackupPath), Programs.Retry(() => File.ReadAllText(opened)));

                    // The other user's mail: a grey link that opens nothing; back on the user's mail the link is as before.
                    Select(form, LogList.Instance.ToList().FindIndex(m => m.MessageID == other.MessageID && m.BackupPath != null));
                    // On another user's mail the link turns gray and its link data becomes null,
                    // so a click has nothing to open.
                    Programs.Retry(() => { ConsolePages.Pump(200); return link.LinkColor == Color.Gray ? 0 : int.Parse("checking"); });
                    Assert.Null(link.Links[0].LinkData);
                    // Back on the user's row, the link data returns and the color is no longer
                    // gray.
                    Select(form, row);
                    Programs.Retry(() => { ConsolePages.Pump(200); return link.Links[0].LinkData != null ? 0 : int.Parse("checking"); });
                    Assert.NotEqual(Color.Gray, link.LinkColor);
                }
            }
            finally
            {
                // Runs even after a failed assert: it resets the archive options, the .eml
                // association and the program id key, and removes the copied file and the archive
                // folder.
                ArchiveMails.ResetOptions();
                using (RegistryKey extension = Registry.ClassesRoot.CreateSubKey(".eml"))
                {
                    if (progId == null)
                        extension.DeleteValue(string.Empty, false);
                    else
                        extension.SetValue(string.Empty, progId);
                }
                Registry.ClassesRoot.DeleteSubKeyTree("ESTConsoleTest.eml", false);
                File.Delete(opened);
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// Sets the private _SelectedRow and calls the form's row-select handler, so the form loads
        /// that row as if the user had moved to it.
        /// </summary>
        static void Select(LogItemPropsForm pForm, int pRow)
        {
            typeof(LogItemPropsForm).GetField("_SelectedRow", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(pForm, pRow);
            ConsolePages.Call(pForm, "LogList_RowSelect");
        }

        /// <summary>
        /// Runs a mail file through the service in ClientLog mode; disposing MessageFromFile
        /// releases the file afterwards.
        /// </summary>
        static void ProcessMail(string pFile)
        {
            using (MessageFromFile mail = new MessageFromFile(pFile))
                ESTClientCannel.ProcessMessage(mail, ProcessMode.ClientLog);
        }

        [Fact]
        public void AdminDialogOpensSavesExpertSettingsAndReplaysMails()
        {
            ReportNode page = ShowLog();
            // Ctrl+Shift+A in the list opens the admin dialog; Answering returns the texts of the
            // dialogs shown during the call, and one of them must contain Admin options.
            Assert.Contains("Admin options", ConsolePages.Answering(() => ConsolePages.Call(page, "dataGridViewLog_KeyDown", null, new KeyEventArgs(Keys.Control | Keys.Shift | Keys.A))));

            // The checkbox writes straight to Settings.Default, so flipping it changes
            // CYSARENCheckSenderAgainstAD at once.
            CheckBox checkAD = ConsolePages.Field<CheckBox>(AdminOpt.Instance, "cBCheckAD");
            checkAD.Checked = !checkAD.Checked;
            Assert.Equal(checkAD.Checked, Settings.Default.CYSARENCheckSenderAgainstAD);
            Settings.Default.Save(false);
            // After Save(false) the settings file on disk names the setting.
            Assert.Contains("CYSARENCheckSenderAgainstAD", System.IO.File.ReadAllText(Settings.SettingsFile));

            // The replay's work for each chosen file: the mail through the service into the log.
            string id;
            // The Gtube mail goes through the service the same way the replay sends each chosen
            // file, and its log entry must be marked as spam.
            ProcessMail(EngineMails.Write(EngineMails.Gtube, out id));
            Assert.True(EngineMails.LogEntryOf(id).IsSpam);
            // Flips the box back and saves, so the settings file keeps its earlier value.
            checkAD.Checked = !checkAD.Checked;
            Settings.Default.Save(false);
        }
    }
}
