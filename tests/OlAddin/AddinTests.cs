/*
 * Drives the mail-client add-in inside a scripted client window. WithServices starts the spam and
 * archive service processes with settings naming this machine and keeps probe channels open for
 * the whole test. InOutlook builds on it: it starts a client over a prepared mailbox and waits
 * until the add-in has enabled its buttons, and each test then clicks buttons and checks files,
 * settings, balloons and forms. The services must be running before the client starts, because the
 * add-in tests its connections at start; two tests start the client with no services, or with
 * other host names, to check what it does then. Modal dialogs are driven from a second thread, and
 * xdotool sends key presses to windows found by their title.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Windows.Forms;
using Cysaren.ExchangeServerToolbox;
using Cysaren.ExchangeServerToolbox.MailSafe;
using Cysaren.ExchangeServerToolbox.MailSafe.GUI;
using Cysaren.ExchangeServerToolbox.MailSafe.Storages;
using Cysaren.ExchangeServerToolbox.OlAddin;
using Cysaren.Forms;
using Cysaren.Tests.Engine;
using Cysaren.Tests.MailSafe;
using Cysaren.IO;
using Cysaren.WcfSpamd;
using Microsoft.Win32;
using Outlook;
using Xunit;
using static Cysaren.Tests.OlAddin.OutlookSession;

namespace Cysaren.Tests.OlAddin
{
    /// <summary>
    /// The Outlook add-in in the Outlook window stand-in, with the spam service (Cysaren.WcfSpamd.exe)
    /// and the archive service on this machine.
    /// </summary>
    [Collection("Engine")]
    public class AddinTests
    {
        /// <summary>
        /// Runs pTest with the spam service and ESTService.exe (the archive service) running, the
        /// add-in's settings naming this machine for both; pArchive is the archive folder.
        /// </summary>
        static void WithServices(Action<string> pTest)
        {
            // A fresh archive folder per run; the options are saved so that the archive service
            // process reads them.
            string archive = Path.Combine(Path.GetTempPath(), "est-archive-" + Guid.NewGuid().ToString("N"));
            ArchiveMails.SetOptions(MailSafeBackupType.FileSystemFolder, archive);
            Settings.Default.Save(false);
            // Both add-in host settings and both client helpers name this machine, and
            // remote-client mode sends storage calls to the service instead of the local storage.
            AddinSettings["saWcfHost"] = AddinSettings["mailsafeWcfHost"] = "127.0.0.1";
            StorageHelper.HostInstance.Server = CysarenSpamdHelper.HostInstance.Server = "127.0.0.1";
            StorageHelper.IsRemoteClient = true;
            // Declared outside the try so that finally can abort whichever probes were opened;
            // entries still null are skipped there.
            IClientChannel[] probes = new IClientChannel[2];
            // The usings wrap the try, so finally stops both processes before their Process
            // objects are disposed.
            using (Process spamService = Programs.Start("Cysaren.WcfSpamd.exe"))
            using (Process archiveService = Programs.Start("ESTService.exe", "/noservice"))
            try
            {
                // The probes stay open while the test runs: Mono's service host can drop a connection
                // that arrives while it closes another session, such as the add-in's connection test.
                probes[0] = Programs.Retry(() => { ICysarenSpamdHelper channel = CysarenSpamdHelper.Instance; channel.TestChannel(); return (IClientChannel)channel; });
                // Each probe is retried until its service answers TestChannel, so pTest starts
                // only after both services are up.
                probes[1] = Programs.Retry(() => { IStorageHelper channel = StorageHelper.Instance; channel.TestChannel(); return (IClientChannel)channel; });
                pTest(archive);
            }
            finally
            {
                // Abort drops each channel at once, without a closing exchange with a service that
                // is about to stop.
                foreach (IClientChannel probe in probes)
                    probe?.Abort();
                // The archive service is closed through its dialog, while the spam service is
                // asked to shut down; that call's errors are ignored, and the process is killed if
                // it is still running after ten seconds.
                ServiceTests.CloseDialog(archiveService);
                try { CysarenSpamdHelper.Instance.ShutdownApplication(); } catch (Exception) { }
                if (!spamService.WaitForExit(10000))
                    spamService.Kill();
                StorageHelper.IsRemoteClient = false;
                ArchiveMails.ResetOptions();
                Settings.Default.Save(false);
                if (Directory.Exists(archive))
                    Directory.Delete(archive, true);
            }
        }

        static string Mail(string pSubject)
        {
            // Relies on TestData.NewMail containing the subject line 'offer'; if it did not,
            // Replace would leave the mail unchanged.
            return TestData.NewMail().Replace("Subject: offer", "Subject: " + pSubject);
        }

        static bool Enabled(OutlookApplication pApp, string pCaption)
        {
            return Button(pApp.Explorer, pCaption).Enabled;
        }

        [Fact]
        public void StartLoadsTheAddinWhoseConnectionTestEnablesItsButtonsOrShowsItsBalloon()
        {
            // The mailbox is used by both client starts, so it is created before the services and
            // deleted at the very end.
            string mailbox = Mailbox();
            WithServices(archive =>
            {
                OutlookApplication app = Start(mailbox, "localhost");
                try
                {
                    // Waits until the add-in has enabled all three buttons, then checks that the
                    // add-in's registration names the tested assembly as its CodeBase.
                    WaitFor(() => Enabled(app, "Learn as spam") && Enabled(app, "Learn as ham") && Enabled(app, "Search archive"));
                    Assert.Equal(typeof(AddinModule).Assembly.Location, Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Office\Outlook\Addins\Cysaren.ExchangeServerToolbox.OlAddin.AddinModule").GetValue("CodeBase"));
                }
                finally
                {
                    Close(app);
                }
            });
            // Started after WithServices has stopped both services, so the connection test fails:
            // a balloon with the hint text appears and the buttons stay disabled.
            OutlookApplication stopped = Start(mailbox, "localhost");
            try
            {
                WaitFor(() => OpenForm("BalloonWindow") != null && AddinNotifyIcon.BalloonTipText.EndsWith("Click here for more information"));
                Assert.False(Enabled(stopped, "Learn as spam") || Enabled(stopped, "Search archive"));
            }
            finally
            {
                Close(stopped);
                Directory.Delete(mailbox, true);
            }
        }

        /// <summary>
        /// Outlook with the add-in, connected to both services, over a mailbox holding pMails.
        /// </summary>
        static void InOutlook(Action<OutlookApplication, string> pTest, params string[] pMails)
        {
            // pMails alternates file names and mail contents, and the mailbox is built before the
            // services start.
            string mailbox = Mailbox(pMails);
            WithServices(archive =>
            {
                OutlookApplication app = Start(mailbox, "localhost");
                try
                {
                    WaitFor(() => Enabled(app, "Learn as spam") && Enabled(app, "Search archive"));
                    pTest(app, archive);
                }
                finally
                {
                    Close(app);
                    // Runs inside WithServices, so the client is closed and the mailbox deleted
                    // while the services are still up.
                    Directory.Delete(mailbox, true);
                }
            });
        }

        static void Select(OutlookApplication pApp, params string[] pFiles)
        {
            // Sets every listed item, selecting the named files and deselecting all others; with
            // no names it clears the selection.
            foreach (ListViewItem item in MailList(pApp.Explorer).Items)
                item.Selected = pFiles.Contains(Path.GetFileName(((Mail)item.Tag).FullPath));
        }

        [Fact]
        public void SpamButtonTrainsTheSelectedMailsAndMovesThemToJunkHamButtonTrainsAsHam()
        {
            InOutlook((app, archive) =>
            {
                string inbox = Path.Combine(app.Mailbox, "Inbox"), junk = Path.Combine(app.Mailbox, "Junk");
                // Waits until the client has listed all three mails before any selection is made.
                WaitFor(() => MailList(app.Explorer).Items.Count == 3);
                Select(app, "a.eml", "b.eml");
                Button(app.Explorer, "Learn as spam").PerformClick();
                // Spam training moves the selected mails into Junk, and each moved file must be
                // recorded as trained as spam.
                WaitFor(() => File.Exists(Path.Combine(junk, "a.eml")) && File.Exists(Path.Combine(junk, "b.eml")));
                Assert.True(Learned(Path.Combine(junk, "a.eml"), "spam") && Learned(Path.Combine(junk, "b.eml"), "spam"));
                // The balloon reports the number of trained mails: 2 here, and 1 after the ham
                // click below.
                WaitFor(() => AddinNotifyIcon.BalloonTipText.Contains("2"));

                Select(app, "c.eml");
                Button(app.Explorer, "Learn as ham").PerformClick();
                WaitFor(() => AddinNotifyIcon.BalloonTipText.Contains("1"));
                Assert.True(Learned(Path.Combine(inbox, "c.eml"), "ham"));
                // Ham training leaves the mail where it is, in the Inbox.
                Assert.True(File.Exists(Path.Combine(inbox, "c.eml")));
            }, "a.eml", Mail("a"), "b.eml", Mail("b"), "c.eml", Mail("c"));
        }

        [Fact]
        public void AnOpenMailIsTrainedFromItsWindowAndTheSelectionOnlyFromTheMainWindow()
        {
            InOutlook((app, archive) =>
            {
                string junk = Path.Combine(app.Mailbox, "Junk");
                WaitFor(() => MailList(app.Explorer).Items.Count == 2);
                // Clicks spam with nothing selected, then selects only b.eml in the main window.
                Select(app);
                Button(app.Explorer, "Learn as spam").PerformClick();
                Select(app, "b.eml");
                Mail opened = MailList(app.Explorer).Items.Cast<ListViewItem>().Select(i => (Mail)i.Tag).First(m => m.FullPath.EndsWith("a.eml"));
                // a.eml is opened in its own window while b.eml stays selected in the main window.
                app.Open(opened);
                Form inspector = OpenForm("InspectorForm");
                // The button of the mail's window trains that open mail, not the main window's
                // selection.
                Button(inspector, "Learn as spam").PerformClick();
                WaitFor(() => File.Exists(Path.Combine(junk, "a.eml")));
                // The pause gives any wrong move, of b.eml or from the empty click, time to reach
                // Junk before the test expects a.eml alone there.
                Thread.Sleep(1000);
                Assert.Equal(new[] { "a.eml" }, Directory.GetFiles(junk).Select(Path.GetFileName).ToArray());
                Assert.True(Learned(Path.Combine(junk, "a.eml"), "spam"));
                inspector.Close();
            }, "a.eml", Mail("a"), "b.eml", Mail("b"));
        }

        [Fact]
        public void ArchiveButtonOpensTheSearchFormThatFindsArchivedMails()
        {
            InOutlook((app, archive) =>
            {
                // A mail is placed straight into the archive folder, and the search is expected to
                // find it without any processing.
                Directory.CreateDirectory(archive);
                File.WriteAllText(Path.Combine(archive, "archived.eml"), TestData.Read("plain.eml"));
                Button(app.Explorer, "Search archive").PerformClick();
                MailArchiveForm form = (MailArchiveForm)OpenForm("MailArchiveForm");
                try
                {
                    // The form uses the same host object the add-in set up, and its status bar
                    // shows that host.
                    Assert.Same(StorageHelper.HostInstance, form.ServiceHost);
                    Assert.Contains("127.0.0.1", form.Controls.OfType<StatusStrip>().Single().Items[0].Text);
                    UserControlSearch search = form.GetUserControl;
                    search.Controls["textBoxSender"].Text = "carol";
                    Button button = (Button)search.Controls["buttonSearch"];
                    button.PerformClick();
                    // Waits until the search has finished and listed something; the placed mail
                    // must be the only result.
                    WaitFor(() => button.Enabled && search.SearchResultList.Count > 0);
                    Assert.Equal("<lunch42@example.org>", search.SearchResultList.Single().MessageId);
                }
                finally
                {
                    form.Close();
                }
            });
        }

        [Fact]
        public void AboutOpensTheAdminFormOnCtrlAWhichSetsHostsAndTraceLevelAndHelpOpensTheHelpFile()
        {
            InOutlook((app, archive) =>
            {
                string opened = Path.Combine(Path.GetTempPath(), "est-help-" + Guid.NewGuid().ToString("N") + ".chm");
                // The .chm association is pointed at a copy command, as is done for mails
                // elsewhere, and the old value is kept for the finally block.
                object oldProgId = Registry.ClassesRoot.CreateSubKey(".chm").GetValue(string.Empty);
                Registry.ClassesRoot.CreateSubKey(".chm").SetValue(string.Empty, "ESTTest.chm");
                Registry.ClassesRoot.CreateSubKey(@"ESTTest.chm\shell\open\command").SetValue(string.Empty, "/bin/cp \"%1\" \"" + opened + "\"");
                try
                {
                    Button(app.Explorer, "Help").PerformClick();
                    byte[] help = File.ReadAllBytes(Path.Combine(Programs.BinFolder, "add-in.chm"));
                    // Waits for the full length, because the copy may still be writing when the
                    // file first appears.
                    WaitFor(() => File.Exists(opened) && new FileInfo(opened).Length == help.Length);
                    Assert.Equal(help, File.ReadAllBytes(opened));
                }
                finally
                {
                    Registry.ClassesRoot.CreateSubKey(".chm").SetValue(string.Empty, oldProgId ?? string.Empty);
                    Registry.ClassesRoot.DeleteSubKeyTree("ESTTest.chm", false);
                    File.Delete(opened);
                }

                // The dialogs are modal: another thread drives them while this one runs them.
                bool done = false;
                // error carries a failure out of the thread, so that the assert on this thread
                // reports it; done ends the wait below.
                Exception error = null;
                AdminForm admin = null;
                new Thread(() =>
                {
                    try
                    {
                        admin = (AdminForm)Programs.Retry(() =>
                        {
                            // xdotool focuses the about window by its title and sends Ctrl+A;
                            // Retry repeats this until the admin form is open, since the about
                            // window may not exist yet.
                            using (Process xdotool = Process.Start("xdotool", "search --name \"About Exchange Server Toolbox\" windowfocus --sync key ctrl+a sleep 0.5"))
                                xdotool.WaitForExit();
                            return OpenForm("AdminForm") ?? throw new Exception("no admin form");
                        });
                        // BeginInvoke runs the edits and the OK click on the thread that owns the
                        // form's controls.
                        admin.BeginInvoke((Action)(() =>
                        {
                            admin.saWcfHostTextBox.Text = "spam.example.com";
                            admin.Controls["comboBoxTraceLevel"].Text = "Info";
                            ((Button)admin.Controls["btnOk"]).PerformClick();
                        }));
                        // Saving raises a message box, which is answered with OK.
                        Form restart = Programs.Retry(() => OpenForm("MessageBoxForm") ?? throw new Exception("no message"));
                        restart.BeginInvoke((Action)(() => restart.DialogResult = DialogResult.OK));
                    }
                    catch (Exception ex)
                    {
                        error = ex;
                    }
                    // The about dialog is closed whether or not the steps above failed, so the
                    // modal click on the test thread returns.
                    Form about = OpenForm("InformationForm");
                    if (about != null)
                        about.BeginInvoke((Action)(() => about.DialogResult = DialogResult.OK));
                    done = true;
                }) { IsBackground = true }.Start();
                // PerformClick blocks in the modal about dialog until the other thread closes it.
                Button(app.Explorer, "About").PerformClick();
                WaitFor(() => done);
                admin?.Dispose();
                Assert.Null(error);
                // The host is checked in memory and again after Reload, which shows it was saved;
                // the trace level must also be in effect in Log.
                Assert.Equal("spam.example.com", AddinSettings["saWcfHost"]);
                AddinSettings.Reload();
                Assert.Equal("spam.example.com", AddinSettings["saWcfHost"]);
                Assert.Equal("Info", AddinSettings["traceLevel"]);
                Assert.Equal(TraceLogLevel.Info, Log.CurrentLogLevel);

                // About's window destroyed from outside (xdotool's close) ends it, and Outlook works on.
                new Thread(() => Programs.XDoTool("search --sync --name \"About Exchange Server Toolbox\" windowclose")) { IsBackground = true }.Start();
                // This time the window is closed from outside; the click must still return and
                // leave the main window enabled.
                Button(app.Explorer, "About").PerformClick();
                Assert.True(app.Explorer.Enabled);
            });
        }

        [Fact]
        public void ServiceHostsAreTheExchangeServerUnlessTheSettingsNameOthers()
        {
            string mailbox = Mailbox();
            // An empty saWcfHost falls back to the server name given to Start, while a non-empty
            // mailsafeWcfHost takes precedence over it.
            AddinSettings["saWcfHost"] = string.Empty;
            AddinSettings["mailsafeWcfHost"] = "archive.example.com";
            OutlookApplication app = Start(mailbox, "exchange.example.com");
            // The hosts are set while the client starts, so it can be closed at once.
            Close(app);
            Assert.Equal("exchange.example.com", CysarenSpamdHelper.HostInstance.Server);
            Assert.Equal("archive.example.com", StorageHelper.HostInstance.Server);

            AddinSettings["mailsafeWcfHost"] = string.Empty;
            // With no server name and both settings empty, both hosts stay empty and the add-in
            // shows its could-not-connect balloon.
            app = Start(mailbox, string.Empty);
            try
            {
                Assert.Equal(string.Empty, StorageHelper.HostInstance.Server + CysarenSpamdHelper.HostInstance.Server);
                Assert.StartsWith("Could not connect to the Exchange Server Toolbox.", AddinNotifyIcon.BalloonTipText);
            }
            finally
            {
                Close(app);
                Directory.Delete(mailbox, true);
            }
        }
    }
}
