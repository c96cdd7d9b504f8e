/*
 * Drives each spam-related console page through its own controls and checks the effect in two
 * places: what mail processing returns and what spamd and ClamAV then do. Each test shows a page
 * with ConsolePages, sets fields or invokes handlers by name, saves Settings.Default, and then
 * checks the result with Process, Score or the written local.cf. The constructor snapshots the
 * spamd configuration files that saving rewrites. Dispose closes the pages, puts those files and
 * the settings back, and restarts spamd. Tests in the "Engine" collection do not run in parallel,
 * so the shared settings and the running spamd are never touched by two tests at once.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Cysaren.ExchangeServerToolbox;
using Cysaren.ExchangeServerToolbox.Controls;
using Cysaren.ExchangeServerToolbox.RulesEngine;
using Cysaren.Forms;
using Cysaren.SpamUtils;
using Cysaren.Tests.Console;
using Cysaren.Tests.Engine;
using System.Windows.Forms;
using Xunit;

namespace Cysaren.Tests.SpamPages
{
    /// <summary>
    /// The spam filter, black/white list, auto-whitelist, word whitelist and antivirus
    /// pages, shown as the console shows them, change what processing does and what spamd reads.
    /// </summary>
    [Collection("Engine")]
    public class SpamPagesConsoleTests : IDisposable
    {
        /// <summary>
        /// Signature file of the local ClamAV mirror. The antivirus test appends a line here and
        /// always writes the old content back in its finally block.
        /// </summary>
        const string cMirror = "/tmp/est-clamav/mirror/est.ndb";
        /// <summary>
        /// A per-instance folder under the temp path, made unique by the Guid. It holds the files
        /// the Bayes training dialog picks, and Dispose deletes it with everything in it.
        /// </summary>
        readonly string m_Folder = Path.Combine(Path.GetTempPath(), "est-spampages-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Maps each spamd configuration file path to its content before the test, or to null if
        /// the file did not exist.
        /// </summary>
        readonly Dictionary<string, string> m_Kept = new Dictionary<string, string>();
        /// <summary>
        /// Captured when the test instance is built so that Dispose can put this multiplier back
        /// whatever a test did to it.
        /// </summary>
        readonly int m_Multiply = Settings.Default.JAMWWLMultiply;

        public SpamPagesConsoleTests()
        {
            Directory.CreateDirectory(m_Folder);
            // These are the local.cf, unwhitelist and two auto-whitelist files. Saving settings or
            // using the whitelist pages rewrites them, so all four are snapshotted.
            foreach (string name in new[] { SpamAssassinConstants.LocalCFFilename, SpamAssassinConstants.CYSARENUnWhiteList, SpamAssassinConstants.CYSARENAutoWLFile, SpamAssassinConstants.CYSARENAutoWLPartialFile })
            {
                string file = SpamAssassinSettingsProvider.GetSettingsFile(name);
                // Null records that the file was absent, so Dispose deletes it instead of leaving
                // an empty file behind.
                m_Kept[file] = File.Exists(file) ? File.ReadAllText(file) : null;
            }
        }

        /// <summary>
        /// Closes the pages, restores the settings and spamd's configuration (read again, and by spamd).
        /// </summary>
        public void Dispose()
        {
            // The forms are closed first so no open page reacts to the settings reloads and saves
            // below.
            ConsolePages.CloseForms();
            Settings.Default.Reload();
            Settings.Default.IncomingRules.Clear();
            Settings.Default.JAMWWLMultiply = m_Multiply;
            // Saving here writes the restored settings, which also rewrites spamd's files. For
            // that reason the kept file contents are written back only after this call.
            Settings.Default.Save(false);
            foreach (KeyValuePair<string, string> kept in m_Kept)
            {
                if (kept.Value == null)
                    File.Delete(kept.Key);
                else
                    File.WriteAllText(kept.Key, kept.Value);
            }
            // A second reload makes Settings read the files just restored rather than what
            // Save(false) wrote.
            Settings.Default.Reload();
            // spamd reads its configuration at start, so a restart is needed before it uses the
            // restored files.
            SpamD.StoppService();
            SpamD.StartService();
            Directory.Delete(m_Folder, true);
        }

        /// <summary>
        /// The status that processing gives a mail of pBody from pFrom, from outside (the incoming rules).
        /// </summary>
        static ExchangeMessageStatus Process(string pBody, string pFrom = "erin@example.org")
        {
            string id;
            // EngineMails.Write stores the body as a mail from pFrom and gives back its path. The
            // mail is disposed once its status has been read.
            using (MessageFromFile mail = new MessageFromFile(EngineMails.Write(pBody, out id, pFrom: pFrom)))
            {
                // Classify mode runs the incoming rules, including any rule a page has just
                // switched on. The resulting status is then read from the mail.
                new ESTMailMessage(mail, ProcessMode.Classify).Process();
                return (ExchangeMessageStatus)mail.MessageStatus;
            }
        }

        static double Score(string pFrom, string pBody)
        {
            // Each call builds a fresh mail, with a new Message-ID from a Guid, around the given
            // sender and body, and uses CRLF line ends as SMTP does.
            string mail = "From: " + pFrom + "\r\nTo: frank@example.com\r\nSubject: hello\r\nMessage-ID: <" + Guid.NewGuid() + "@example.org>\r\n\r\n" + pBody + "\r\n";
            // The scan goes straight to the running spamd on its listening port. It is wrapped in
            // Programs.Retry so a failed attempt is made again.
            return Programs.Retry(() => new SpamDTest("127.0.0.1", SpamD.ListeningPort, null).Scan(mail).Score);
        }

        static void Check<T>(RuleDialogActionsList pList, bool pChecked)
        {
            // Every item's Tag holds the action's Type. Single throws when no item, or more than
            // one item, carries typeof(T).
            pList.Items.Cast<ListViewItem>().Single(i => (Type)i.Tag == typeof(T)).Checked = pChecked;
        }

        static string LocalCf()
        {
            return File.ReadAllText(SpamAssassinSettingsProvider.GetSettingsFile(SpamAssassinConstants.LocalCFFilename));
        }

        [Fact]
        public void SpamPageSwitchesTheFilterAndItsActionsAndTrainsBayes()
        {
            // Clearing the incoming rules first leaves only the rule that the page's check box
            // adds.
            Settings.Default.IncomingRules.Clear();
            SpamOpt page = ConsolePages.Show(new SpamOpt());
            Assert.Equal("SpamAssassin version " + FileVersionInfo.GetVersionInfo(SpamD.EXEFileLocation).FileVersion, ConsolePages.Field<Label>(page, "lSAVersion").Text);
            CheckBox spam = ConsolePages.Field<CheckBox>(page, "cBUseSpamFilter");
            // With the filter on and the default actions kept, GTUBE is refused with 554 5.7.1.
            spam.CheckState = CheckState.Checked;
            Assert.Equal(ExchangeMessageStatus.SMTPReject_554_5_7_1_ACCESS_DENIED, Process(EngineMails.Gtube));
            RuleDialogActionsList actions = ConsolePages.Field<RuleDialogActionsList>(page, "rDALSpamruleActions");
            Check<RefuseAction>(actions, false);
            Check<AbortDeliveryAction>(actions, true);
            // Once Refuse is swapped for Abort delivery, either of the two listed statuses counts
            // as a pass.
            Assert.Contains(Process(EngineMails.Gtube), new[] { ExchangeMessageStatus.AbortDelivery, ExchangeMessageStatus.SMTP_ACCEPT_DROP });
            spam.CheckState = CheckState.Unchecked;
            Assert.Equal(ExchangeMessageStatus.Success, Process(EngineMails.Gtube));

            ConsolePages.Field<CheckBox>(page, "cBUseBayes").Checked = false;
            // The check box changes only the setting in memory; Save writes use_bayes into
            // local.cf.
            Settings.Default.Save();
            Assert.Contains("use_bayes 0", LocalCf());
            ConsolePages.Field<CheckBox>(page, "cBUseBayes").Checked = true;
            Settings.Default.Save();
            Assert.Contains("use_bayes 1", LocalCf());

            // A spam .eml, a spam .msg and an empty file, picked in the page's file dialog.
            string[] files = { Path.Combine(m_Folder, "empty.eml"), Path.Combine(m_Folder, "spam.eml"), Path.Combine(m_Folder, "spam.msg") };
            File.WriteAllText(files[0], string.Empty);
            File.WriteAllText(files[1], "From: mallory@example.net\r\nTo: frank@example.com\r\nSubject: pills " + Guid.NewGuid() + "\r\n\r\nCheap pills " + Guid.NewGuid() + "\r\n");
            File.Copy(TestData.PathOf("spam.msg"), files[2]);
            OpenFileDialog dialog = ConsolePages.Field<OpenFileDialog>(page, "openFileDialog");
            string progress = null;
            // Answering runs TrainBayes and passes each form it meets to this callback. The first
            // time the file dialog appears, the callback types all three paths, each quoted and
            // separated by spaces as the dialog's multi-select syntax wants. It then clicks Open
            // through BeginInvoke, so the click runs after the callback returns. Setting progress
            // to empty marks the dialog as answered, so later activations only return true. Other
            // forms get false, and Answering handles them and collects their texts, which the
            // asserts below search.
            List<string> texts = ConsolePages.Answering(() => ConsolePages.Call(page, "TrainBayes", true), form =>
            {
                if (form == ConsolePages.DialogField(dialog, "form"))
                {
                    if (progress == null)
                    {
                        progress = string.Empty;
                        ((ComboBox)ConsolePages.DialogField(dialog, "fileNameComboBox")).Text = string.Join(" ", files.Select(f => "\"" + f + "\""));
                        form.BeginInvoke(new MethodInvoker(((Button)ConsolePages.DialogField(dialog, "openSaveButton")).PerformClick));
                    }
                    return true;
                }
                ProgressWindow window = form as ProgressWindow;
                if (window == null)
                    return false;
                // The progress window's only text box holds the log. The latest text is kept, and
                // the window is closed once its button reads Close, which means training has
                // finished.
                progress = window.Controls.OfType<TextBox>().Single().Text;
                if (window.Controls.OfType<Button>().Single().Text == "Close")
                    window.Close();
                return true;
            });
            // The empty file is reported and still handed to spamd, which learns it too.
            Assert.Contains(string.Format(ControlsResourcesText("bayesLearnedFrom"), 3, "Spam"), texts);
            // The log names the empty file as not a valid EML or MSG file, even though it still
            // counts among the three learned.
            Assert.Contains(string.Format(ConsolePages.Text(typeof(SpamOpt).Assembly, "Cysaren.ExchangeServerToolbox.MMC3.Properties.Resources", "notValidEMLorMSGFile"), files[0]), progress);

            // A closed page stops following the settings.
            page.Dispose();
            // Disposing the page must take its handler off the settings-loaded event. Otherwise
            // the closed page would still be kept alive and updated.
            Assert.DoesNotContain(ConsolePages.SettingsLoadedHandlers(), handler => handler.Target == page);
        }

        static string ControlsResourcesText(string pName)
        {
            return ConsolePages.Text(typeof(SpamOpt).Assembly, "Cysaren.ExchangeServerToolbox.MMC3.NodeControls.Properties.ControlsResources", pName);
        }

        [Fact]
        public void BlackAndWhiteListPageChangesTheSendersScore()
        {
            BWList page = ConsolePages.Show(new BWList());
            ConsolePages.Field<TextBox>(page, "rTBBlacklist").Text = "mallory@example.net";
            TextBox white = ConsolePages.Field<TextBox>(page, "rTBWhiteList");
            white.Text = "*@partner.example";
            // The fill-in link appends the directory's mail addresses after the lines already in
            // the box. For example, "*@partner.example" stays first, followed by every address
            // from ADUtils.MailAddresses in order.
            ConsolePages.Call(page, "RTBWhiteListLinkFillInAddresses", null, null);
            Assert.Equal(new[] { "*@partner.example" }.Concat(Cysaren.ActiveDirectory.ADUtils.MailAddresses.Cast<string>()), white.Lines);
            Assert.Contains("john.doe@corp.local", white.Lines);
            Settings.Default.Save();
            // After saving, a blacklisted sender's plain greeting scores at least 100.
            Assert.True(Score("mallory@example.net", "Hello Frank, see you tomorrow.") >= 100);
            // GTUBE alone reaches at least 1000. From a sender matching the whitelisted wildcard,
            // it must come out at least 50 lower.
            Assert.True(Score("anna@partner.example", EngineMails.Gtube) < 1000 - 50);
        }

        [Fact]
        public void AutoWhitelistPageListsAndMovesEntriesToTheUnwhitelist()
        {
            // Two entries are written to the auto-whitelist before the page opens, so the page's
            // background read finds them.
            SpamAssassinSettingsProvider.AddToAutoWhitelist(new[] { "frank@autowl.example", "grace@autowl.example" });
            AutoWL page = new AutoWL();
            // The list, read in the background, is handed to the page's list box on the console's thread.
            List<int> threads = new List<int>();
            // Each time the list's data source is replaced, the id of the thread doing it is
            // recorded.
            ConsolePages.Field<BindingSource>(page, "autoWhitelistbindingSource").DataSourceChanged += delegate { threads.Add(System.Threading.Thread.CurrentThread.ManagedThreadId); };
            ConsolePages.Show(page);
            ListBox list = ConsolePages.Field<ListBox>(page, "autoWhitelistSearchableListBox");
            // Pumping messages lets the background result reach the list box. The retry goes on
            // until frank's entry appears exactly once.
            Programs.Retry(() => { ConsolePages.Pump(100); return list.Items.Cast<string>().Single(a => a == "frank@autowl.example"); });
            // Only the test's own thread, on which the page runs, ever sets the data source.
            Assert.Equal(new[] { System.Threading.Thread.CurrentThread.ManagedThreadId }, threads.Distinct());
            list.SelectedItem = "frank@autowl.example";
            ((Cysaren.Forms.SearchableControls.SearchableListBox)list).ContextMenuItemDelete.PerformClick();
            Assert.Contains("frank@autowl.example", ConsolePages.Field<ListBox>(page, "unwhiteListsearchableListBox").Items.Cast<string>());
            Assert.True(Settings.Default.SaveUndoEnable);
            Settings.Default.Save();
            // Refresh reads the auto-whitelist again after the save. It no longer shows frank, and
            // grace stays.
            ConsolePages.Call(page, "refreshButtonLinkControl_LinkClicked", null, null);
            Assert.Equal(new[] { "grace@autowl.example" }, list.Items.Cast<string>().Where(a => a.EndsWith("@autowl.example")));
            // The save wrote an unwhitelist_from directive for the moved address.
            Assert.Contains("unwhitelist_from frank@autowl.example", File.ReadAllLines(SpamAssassinSettingsProvider.GetSettingsFile(SpamAssassinConstants.CYSARENUnWhiteList)));
            // The entry is taken out of the shared unwhitelist so later tests do not find it
            // there.
            SpamAssassinSettingsProvider.UnWhiteList.Remove("frank@autowl.example");
            // The closed page stops following the unwhitelist.
            ConsolePages.Field<BindingSource>(page, "unwhiteListbindingSource").DataSource = null;
        }

        [Fact]
        public void WordWhitelistPageLowersTheScoreByItsWeight()
        {
            // This is the score before any word whitelist exists, used as the baseline.
            double before = Score("erin@example.org", "Let us talk about project bluebird tomorrow.");
            WordWL page = ConsolePages.Show(new WordWL());
            ConsolePages.Field<TextBox>(page, "rTBWordWL").Text = "project bluebird\r\nquarterly report";
            TrackBar slider = ConsolePages.Field<TrackBar>(page, "trackBar1");
            // The slider is set to 1 first, so the rule's score reads the unscaled base. Three
            // times that base is then the expected weight; for example, a base of -1 gives -3.
            slider.Value = 1;
            double weight = Settings.Default.score__CYSAREN__SP2E_BodyWordWLRule * 3;
            // At 3 the rule's score becomes three times the base, and Save writes it into
            // local.cf.
            slider.Value = 3;
            Settings.Default.Save();
            Assert.Contains("score CYSAREN__SP2E_BodyWordWLRule " + weight, LocalCf());
            // The same mail now matches the rule and gains exactly the weight, compared to one
            // decimal place.
            Assert.Equal(before + weight, Score("erin@example.org", "Let us talk about project bluebird tomorrow."), 1);
        }

        [Fact]
        public void AntivirusPageSwitchesTheScannerAndItsActionsTestsAndUpdates()
        {
            Settings.Default.IncomingRules.Clear();
            // freshclam is pointed at the configuration that fetches signatures from the local
            // mirror.
            Settings.Default.CYSARENFreshclamConfig = "/tmp/est-clamav/freshclam.conf";
            AntiVirusOpt page = ConsolePages.Show(new AntiVirusOpt());
            // Running clamd --version gives the version the page is expected to show.
            Process clamd = System.Diagnostics.Process.Start(new ProcessStartInfo("clamd", "--version") { UseShellExecute = false, RedirectStandardOutput = true });
            string version = clamd.StandardOutput.ReadToEnd().Trim();
            // The label is filled in the background. The loop pumps messages until it matches,
            // adding the "ClamAV " prefix that the label leaves out.
            Programs.Retry(() => { ConsolePages.Pump(100); Assert.Equal(version, "ClamAV " + ConsolePages.Field<Label>(page, "lClamAVVersionValue").Text); return 0; });

            CheckBox virus = ConsolePages.Field<CheckBox>(page, "cBUseVirusScanner");
            virus.CheckState = CheckState.Checked;
            // With the default actions, an infected mail is aborted or dropped.
            Assert.Contains(Process(EngineMails.Infected), new[] { ExchangeMessageStatus.AbortDelivery, ExchangeMessageStatus.SMTP_ACCEPT_DROP });
            RuleDialogActionsList actions = ConsolePages.Field<RuleDialogActionsList>(page, "rDALAntiVirusRuleActions");
            Check<AbortDeliveryAction>(actions, false);
            Check<RefuseAction>(actions, true);
            Assert.Equal(ExchangeMessageStatus.SMTPReject_554_5_7_1_ACCESS_DENIED, Process(EngineMails.Infected));
            virus.CheckState = CheckState.Unchecked;
            Assert.Equal(ExchangeMessageStatus.Success, Process(EngineMails.Infected));

            // The test button shows exactly one message, the virus-found text.
            Assert.Equal(new[] { ControlsResourcesText("testVirusWasFound") }, ConsolePages.Answering(() => ConsolePages.Call(page, "TestVirusScanner_Click", null, null)));

            // The update loads a signature that the local mirror (tests/servers.sh) got since.
            Label update = ConsolePages.Field<Label>(page, "lLastClamAVUpdateValue");
            // Clearing the label first means the check below proves the update wrote it again.
            update.Text = string.Empty;
            string signatures = File.ReadAllText(cMirror);
            // The Guid makes the sample unique, so no signature that existed before can match it.
            byte[] sample = System.Text.Encoding.ASCII.GetBytes("EST signature update sample " + Guid.NewGuid());
            try
            {
                // The line adds a body signature in the .ndb form of name, target type, any offset
                // and the sample's bytes in hex.
                File.AppendAllText(cMirror, "Est-Update-Sample:0:*:" + string.Concat(sample.Select(b => b.ToString("x2"))) + "\n");
                // A successful update shows no message box.
                Assert.Empty(ConsolePages.Answering(() => ConsolePages.Call(page, "UpdateVirusSigButtonLinkControl_LinkClicked", null, null)));
                Assert.Equal(CYSARENClamAVHelper.Instance.GetLastDailyUpdate(), update.Text);
                Assert.NotEmpty(update.Text);
                // Scan returns null until clamd has loaded the new signature. Throwing makes Retry
                // try again; the result starts with the signature's name.
                Assert.StartsWith("Est-Update-Sample", Programs.Retry(() => CYSARENClamAVHelper.Instance.Scan(new MemoryStream(sample)) ?? throw new IOException("not found yet")));
            }
            finally
            {
                // The mirror is written back and the update run again, so the scanner no longer
                // carries the sample signature.
                File.WriteAllText(cMirror, signatures);
                CYSARENClamAVHelper.Instance.UpdateClamAVDialog(false);
            }
        }
    }
}
