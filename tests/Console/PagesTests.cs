/*
 * Drives three console pages through ConsolePages, reading their private controls by field name
 * and calling their private handlers, and checks each change on Settings.Default. Root's spam and
 * virus switches edit the incoming rules, and its backup box edits the backup setting. CommonOpt
 * writes the external IPs and the log level and sends a test mail, which lands as a file in a
 * folder. It also imports an exported settings archive through its open-file dialog. License shows
 * the version and licence texts. Tests that change settings reload or restore them at the end, and
 * Dispose closes open forms after each test.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Cysaren.ComponentModel;
using Cysaren.ExchangeServerToolbox;
using Cysaren.ExchangeServerToolbox.Controls;
using Cysaren.ExchangeServerToolbox.RulesEngine;
using Cysaren.ExchangeServerToolbox.UserControls;
using Xunit;

namespace Cysaren.Tests.Console
{
    /// <summary>
    /// The Root page, the common options and the About page.
    /// </summary>
    public class PagesTests : IDisposable
    {
        public void Dispose()
        {
            ConsolePages.CloseForms();
        }

        [Fact]
        public void RootSwitchesChangeTheRulesAndTheBackup()
        {
            // With no incoming rules the spam box starts unchecked, which the first assert relies
            // on.
            Settings.Default.IncomingRules.Clear();
            // The old backup value is kept so the check below can flip it and compare.
            bool backup = Settings.Default.JAMdoMailBackup;
            Root root = ConsolePages.Show(new Root());
            CheckBox spam = ConsolePages.Field<CheckBox>(root, "cBUseSpamFilter");
            CheckBox virus = ConsolePages.Field<CheckBox>(root, "cBUseVirusScanner");
            Assert.Equal(CheckState.Unchecked, spam.CheckState);

            // A click sets the CheckState (Mono's Checked setter raises no CheckStateChanged).
            spam.CheckState = CheckState.Checked;
            virus.CheckState = CheckState.Checked;
            // Checking the spam box enables the spam conditions of the incoming rules, and
            // checking the virus box adds an antivirus condition.
            Assert.Equal(CheckState.Checked, Settings.Default.IncomingRules.GetAllEnabledState<IsSpamCondition>());
            Assert.NotNull(Settings.Default.IncomingRules.FirstAntivirusCondition);
            // Turning spam off leaves the virus box checked, so each box changes only its own
            // conditions.
            spam.CheckState = CheckState.Unchecked;
            Assert.Equal(CheckState.Unchecked, Settings.Default.IncomingRules.GetAllEnabledState<IsSpamCondition>());
            Assert.Equal(CheckState.Checked, virus.CheckState);

            ConsolePages.Field<CheckBox>(root, "cBDoMailBackup").Checked = !backup;
            Assert.Equal(!backup, Settings.Default.JAMdoMailBackup);
            // Reload undoes the rule and backup changes for later tests.
            Settings.Default.Reload();

            // A closed page stops following the settings.
            root.Dispose();
            // Disposing the page must remove its SettingsLoaded handler, so a closed page is no
            // longer called when settings load.
            Assert.DoesNotContain(ConsolePages.SettingsLoadedHandlers(), handler => handler.Target == root);
        }

        [Fact]
        public void CommonOptionsSetIPsAndLogLevelAndSendATestMail()
        {
            CommonOpt page = ConsolePages.Show(new CommonOpt());
            // The IP list is separated by semicolons and stored exactly as given.
            ConsolePages.Field<ExternalIPAddresses>(page, "externalIPAddresses1").IpAddresses = "192.0.2.1;192.0.2.2";
            Assert.Equal("192.0.2.1;192.0.2.2", Settings.Default.JAMIPsFromInsideAsExternal);
            ConsolePages.Field<RadioButton>(page, "rBDetailed").Checked = true;
            // The radio button stores the LogLevel as an int in CYSARENLogLevel.
            Assert.Equal((int)LogLevel.Detailed, Settings.Default.CYSARENLogLevel);

            // No recipient: the page says so and sends nothing.
            ConsolePages.Field<ComboBox>(page, "adMailAddressesComboBox").Text = string.Empty;
            Assert.Contains(ConsolePages.Text(typeof(CommonOpt).Assembly, "Cysaren.ExchangeServerToolbox.MMC3.Properties.Resources", "TestMailRecipientMissing"),
                ConsolePages.Answering(() => ConsolePages.Call(page, "OnSendTestMail", null, null)));

            // A unique recipient lets the Retry find exactly one file among the mails already in
            // the folder; Single throws until that file appears.
            string recipient = "console-" + Guid.NewGuid().ToString("N") + "@corp.local";
            ConsolePages.Answering(() => ConsolePages.Call(page, "SendTestMail", recipient));
            string mail = Programs.Retry(() => Directory.GetFiles("/tmp/est-smtp/new").Select(File.ReadAllText).Single(m => m.Contains("X-RcptTo: " + recipient)));
            Assert.Contains("X-MailFrom: ExchangeServerToolbox@corp.local", mail);
            Assert.Contains("Subject: Exchange Server Toolbox test mail", mail);
            Settings.Default.Reload();
        }

        [Fact]
        public void ExportedSettingsAreImportedAgain()
        {
            // The export target is a zip with a unique name in the temp folder.
            string file = Path.Combine(Path.GetTempPath(), "est-settings-" + Guid.NewGuid() + ".zip");
            Settings settings = Settings.Default;
            // The old values are kept so they can be put back at the end.
            string ips = settings.JAMIPsFromInsideAsExternal;
            int level = settings.CYSARENLogLevel;
            settings.JAMIPsFromInsideAsExternal = "192.0.2.10";
            settings.CYSARENLogLevel = (int)LogLevel.Detailed;
            settings.IncomingRules.Clear();
            settings.IncomingRules.CreateDefaultSpamRules(settings);
            settings.Save(false);
            // An empty result from DoBackup is the success case here.
            Assert.Empty(settings.DoBackup(file));

            // The values change after the export, so only a working import can bring back the
            // exported ones.
            settings.JAMIPsFromInsideAsExternal = "192.0.2.20";
            settings.CYSARENLogLevel = (int)LogLevel.MailFlow;
            settings.IncomingRules.Clear();
            settings.Save(false);

            // Imported through the common options page's file dialog, which then shows the imported log level.
            CommonOpt page = ConsolePages.Show(new CommonOpt());
            OpenFileDialog dialog = ConsolePages.Field<OpenFileDialog>(page, "openFileDialog");
            // The callback handles only the open-file dialog's own form; it types the zip path and
            // posts the Open click through BeginInvoke, so the click runs from the dialog's
            // message loop and not inside the callback.
            ConsolePages.Answering(() => ConsolePages.Call(page, "OnImportSettings", null, null), form =>
            {
                if (form != ConsolePages.DialogField(dialog, "form"))
                    return false;
                ((ComboBox)ConsolePages.DialogField(dialog, "fileNameComboBox")).Text = file;
                form.BeginInvoke(new MethodInvoker(((Button)ConsolePages.DialogField(dialog, "openSaveButton")).PerformClick));
                return true;
            });
            Assert.Equal("192.0.2.10", settings.JAMIPsFromInsideAsExternal);
            Assert.Equal((int)LogLevel.Detailed, settings.CYSARENLogLevel);
            Assert.True(ConsolePages.Field<RadioButton>(page, "rBDetailed").Checked);
            Assert.NotNull(settings.IncomingRules.FirstSpamCondition);
            // After the import, SaveUndoEnable is false.
            Assert.False(settings.SaveUndoEnable);
            // Restores the old values, saves them and deletes the zip.
            settings.CYSARENLogLevel = level;
            settings.JAMIPsFromInsideAsExternal = ips;
            settings.Save(false);
            File.Delete(file);
        }

        [Fact]
        public void AboutShowsTheVersionAndTheLicence()
        {
            License about = ConsolePages.Show(new License());
            // Joins, one per line, the texts of the controls that sit inside the page's direct
            // child controls.
            string text = string.Join("\n", about.Controls.Cast<Control>().SelectMany(c => c.Controls.Cast<Control>()).Select(c => c.Text));
            Assert.Contains("Version " + ESTAssembly.Version, text);
            Assert.Contains("Licensed mailboxes: " + Settings.Default.CustomerLicenseInfo.AllowedMailboxcount, text);
        }
    }
}
