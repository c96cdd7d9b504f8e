/*
 * Tests the installer's wizard by reaching into its private fields and handlers through
 * reflection. It checks which pages NextTo keeps or drops, and how a failed account check or a
 * failed install keeps the user on the page. It also checks how the Exchange settings page
 * corrects limits, and how the standard setup upgrades old settings and rule files. The installer
 * assembly is referenced under the extern alias installer. The form reads the shared
 * Settings.Default and a static fresh-install flag, so tests set these before using the form.
 */
extern alias installer;
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Cysaren.ActiveDirectory;
using Cysaren.ExchangePowershellCommands;
using Cysaren.ExchangeServerToolbox;
using Cysaren.ExchangeServerToolbox.RulesEngine;
using Gui.Wizard;
using Xunit;
using ExchangeSettingsUserControl = installer::Cysaren.ExchangeServerToolbox.Install.ExchangeSettingsUserControl;
using InstallForm = installer::Cysaren.ExchangeServerToolbox.InstallForm;

namespace Cysaren.Tests.Installer
{
    /// <summary>
    /// The wizard's rules: which pages it skips, the service account it keeps the user on, and
    /// the settings upgrade of its standard setup.
    /// </summary>
    [Collection("Engine")]
    public class InstallFormTests
    {
        static T Field<T>(object pForm, string pName)
        {
            // Reads a private instance field of InstallForm by its name and casts it to the type
            // the test asks for.
            return (T)typeof(InstallForm).GetField(pName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pForm);
        }

        static void SetFreshInstall(bool pFresh)
        {
            // IsFreshInstall is a non-public static property of a type found by name in the
            // installer assembly, so its value is shared by every form until it is set again.
            typeof(InstallForm).Assembly.GetType("Installation.InstallActions").GetProperty("IsFreshInstall", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, pFresh);
        }

        /// <summary>
        /// Runs pAction with the default spam rules, enabled or not, as the incoming rules (kept in a
        /// file of their own), then gives the settings their rules back.
        /// </summary>
        static void WithSpamRules(bool pEnabled, Action pAction)
        {
            RulesCollection saved = Settings.Default.IncomingRules;
            // GetTempFileName creates this file; the rules live in a second file named after it
            // with .config added, and both are deleted at the end.
            string file = Path.GetTempFileName();
            try
            {
                Settings.Default.IncomingRules = RulesCollection.Load(file + ".config");
                Settings.Default.IncomingRules.CreateDefaultSpamRules(Settings.Default);
                Settings.Default.IncomingRules.SetRulesEnabled<IsSpamCondition>(pEnabled);
                pAction();
            }
            finally
            {
                Settings.Default.IncomingRules = saved;
                // ClamAV use is set to true here, not back to whatever value it had before.
                Settings.Default.CYSARENUseClamAV = true;
                File.Delete(file);
                File.Delete(file + ".config");
            }
        }

        [Fact]
        public void MailGatewayPageOnlyOnAFreshInstall()
        {
            Settings.Default.CYSARENUseClamAV = true;
            WithSpamRules(true, () =>
            {
                foreach (bool fresh in new[] { true, false })
                {
                    using (InstallForm form = new InstallForm())
                    {
                        SetFreshInstall(fresh);
                        Wizard wizard = Field<Wizard>(form, "wizard");
                        WizardPage gateway = Field<WizardPage>(form, "wizardPageMailGateway");
                        wizard.NextTo(gateway);
                        // On a fresh install the gateway page stays in the wizard and otherwise it
                        // is dropped; the ClamAV page stays in both cases, since ClamAV is used
                        // and the spam rules are on.
                        Assert.Equal(fresh, wizard.Pages.Contains(gateway));
                        Assert.Contains(Field<WizardPage>(form, "wizardPageClamAV"), wizard.Pages);
                    }
                }
            });
        }

        [Fact]
        public void ClamAVPageSkippedWithoutClamAVOrWithTheSpamRulesDisabled()
        {
            foreach (bool useClamAV in new[] { false, true })
            {
                Settings.Default.CYSARENUseClamAV = useClamAV;
                // Each pass removes one of the two things the page needs: without ClamAV the spam
                // rules are on, and with ClamAV they are off.
                WithSpamRules(!useClamAV, () =>
                {
                    using (InstallForm form = new InstallForm())
                    {
                        Wizard wizard = Field<Wizard>(form, "wizard");
                        WizardPage clamAV = Field<WizardPage>(form, "wizardPageClamAV");
                        wizard.NextTo(clamAV);
                        Assert.DoesNotContain(clamAV, wizard.Pages);
                        // When the page is dropped, its update check box is left unchecked.
                        Assert.False(Field<CheckBox>(form, "updateClamAVCheckBox").Checked);
                    }
                });
            }
        }

        [Fact]
        public void ServiceAccountThatDoesNotValidateKeepsTheWizardOnItsPage()
        {
            using (InstallForm form = new InstallForm())
            {
                Wizard wizard = Field<Wizard>(form, "wizard");
                WizardPage service = Field<WizardPage>(form, "pageService");
                ADUserControl account = Field<ADUserControl>(form, "adUserControl");
                wizard.NextTo(service);
                Assert.Equal("ESTServiceUser", account.DesiredUser);
                account.UserOption = ADUserDialogOption.SelectUserFromAD;
                account.UsernameWithoutAD = "jdoe";
                account.PasswordWithoutAD = "wrong";
                // The arguments point at the page after the service page, as a Next click would,
                // and the handler is called directly with them.
                PageEventArgs next = new PageEventArgs(wizard.Pages.IndexOf(service) + 1, wizard.Pages);
                typeof(InstallForm).GetMethod("wPageService_CloseFromNext", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { wizard, next });
                // The handler sets the target back to the service page when the account does not
                // validate, and the control's message says why.
                Assert.Same(service, next.Page);
                Assert.Equal("The password of jdoe is wrong.", account.Message);
                wizard.Next();
                // Next after the failed check must not start the installation worker.
                Assert.False(Field<BackgroundWorker>(form, "backgroundWorkerInstallation").IsBusy);
            }
        }

        [Fact]
        public void AFailedInstallIsShownAndKeepsTheWizardOnItsPage()
        {
            using (InstallForm form = new InstallForm())
            {
                Wizard wizard = Field<Wizard>(form, "wizard");
                wizard.CancelEnabled = false;
                MethodInfo completed = typeof(InstallForm).GetMethod("backgroundRegisterAssemblyCompleted", BindingFlags.NonPublic | BindingFlags.Instance);
                // The completed handler receives the worker's exception, and the form shows a
                // single text: "Installation error: " followed by the exception's message.
                Assert.Equal(new[] { "Installation error: the service did not start" }, Cysaren.Tests.Console.ConsolePages.Answering(() =>
                    completed.Invoke(form, new object[] { null, new RunWorkerCompletedEventArgs(null, new InvalidOperationException("the service did not start"), false) })));
                // Cancel was disabled before the call, so true shows that the handler enabled it
                // again after the failure.
                Assert.True(wizard.CancelEnabled);
            }
        }

        [Fact]
        public void ExchangeSettingsCorrectOnlyTheLimitsOutOfRange()
        {
            int connections = ExchangePowerShellCommands.MaxInboundConnection, perSource = ExchangePowerShellCommands.MaxInboundConnectionPerSource;
            try
            {
                ExchangePowerShellCommands.SetMaxInboundConnection(30);
                ExchangePowerShellCommands.SetMaxInboundConnectionPerSource(100);
                // Both static fields are set to 0 before the page is built, so a value left by an
                // earlier test does not carry into this one.
                foreach (string cached in new[] { "currentMaxInboundConnection", "currentMaxInboundConnectionPerSource" })
                    typeof(ExchangeSettingsUserControl).GetField(cached, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
                using (ExchangeSettingsUserControl page = new ExchangeSettingsUserControl())
                {
                    Assert.True(page.SettingsToChange());
                    NumericUpDown locked = (NumericUpDown)page.Controls["MaxInConnections"];
                    Assert.False(locked.Enabled);
                    // The total of 30 is kept and its field locked; the 100 per source is the
                    // limit out of range, and it is corrected to 10, as checked below.
                    Assert.Equal("30", locked.Text);
                    Assert.Equal("Maximum inbound connections (recommended: 20):", page.Controls["MaxConnections"].Text);

                    // The locked limit, changed on the server meanwhile, is left as it is.
                    ExchangePowerShellCommands.SetMaxInboundConnection(40);
                    page.ApplySettings();
                    Assert.Equal(40, ExchangePowerShellCommands.MaxInboundConnection);
                    // Only the per-source limit was written, so the total stays at the 40 set on
                    // the server.
                    Assert.Equal(10, ExchangePowerShellCommands.MaxInboundConnectionPerSource);
                }
            }
            finally
            {
                // The server's limits are put back whether or not the assertions pass.
                ExchangePowerShellCommands.SetMaxInboundConnection(connections);
                ExchangePowerShellCommands.SetMaxInboundConnectionPerSource(perSource);
            }
        }

        [Fact]
        public void UpgradeMovesOldRuleFilesAndAddsTheDefaultRules()
        {
            using (SetupFolder setup = new SetupFolder())
            {
                File.WriteAllText(setup.PathOf("Settings/ExchangeServerToolbox.config"), "<Settings><Setting name=\"CYSARENVersion\">3.5</Setting></Settings>");
                File.WriteAllText(setup.PathOf("IncomingRules.config"), "<ArrayOfRule><Rule><Name>Rule of version 3.5</Name><Enabled>true</Enabled><Conditions /><Actions /></Rule></ArrayOfRule>");
                // An .old file already exists, so the moved rules have to go under a numbered
                // name.
                File.WriteAllText(setup.PathOf("IncomingRules.config.old"), "an earlier upgrade's");
                setup.RunStandardSetup();
                string rules = File.ReadAllText(setup.PathOf("Settings/IncomingRules.config"));
                Assert.Contains("Rule of version 3.5", rules);
                Assert.Contains("HasVirusCondition", rules);
                Assert.Contains("IsSpamCondition", rules);
                // The rules file at the top of the folder is gone, and its content is kept as
                // IncomingRules.config(1).old next to the earlier .old file.
                Assert.False(File.Exists(setup.PathOf("IncomingRules.config")));
                Assert.Contains("Rule of version 3.5", File.ReadAllText(setup.PathOf("IncomingRules.config(1).old")));
            }
        }

        [Fact]
        public void UpgradeKeepsTheSettingsAndARuleTheUserDeleted()
        {
            using (SetupFolder setup = new SetupFolder())
            {
                File.WriteAllText(setup.PathOf("Settings/ExchangeServerToolbox.config"), "<Settings><Setting name=\"CYSARENVersion\">4.0</Setting>" +
                    "<Setting name=\"JAMIPsFromInsideAsExternal\">192.0.2.7</Setting><Setting name=\"CYSARENUserDeletedDefaultSpamRules\">True</Setting></Settings>");
                // A rule file left by a version before 4.0 is moved into the settings, which keep their values.
                File.WriteAllText(setup.PathOf("IncomingRules.config"), "<ArrayOfRule><Rule><Name>Rule left behind</Name><Enabled>true</Enabled><Conditions /><Actions /></Rule></ArrayOfRule>");
                setup.RunStandardSetup();
                // The setting stored before the upgrade keeps its value.
                Assert.Equal("192.0.2.7", setup.Setting("JAMIPsFromInsideAsExternal"));
                string rules = File.ReadAllText(setup.PathOf("Settings/IncomingRules.config"));
                Assert.Contains("Rule left behind", rules);
                Assert.Contains("HasVirusCondition", rules);
                // The virus rule is added but the spam rules are not, because the settings record
                // that the user deleted them.
                Assert.DoesNotContain("IsSpamCondition", rules);
            }
        }
    }
}
