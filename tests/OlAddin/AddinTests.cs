using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Windows.Forms;
using Cysaren.ExchangeServerToolbox;
using Cysaren.ExchangeServerToolbox.MailSafe;
using Cysaren.ExchangeServerToolbox.MailSafe.GUI;
using Cysaren.ExchangeServerToolbox.MailSafe.Storages;
using Cysaren.ExchangeServerToolbox.OlAddin;
using Cysaren.Forms;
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
    [Collection("MailSafe")]
    public class AddinTests
    {
        /// <summary>
        /// Runs pTest with the spam service and the archive service running, the add-in's settings
        /// naming this machine for both; pArchive is the archive folder.
        /// </summary>
        static void WithServices(Action<string> pTest)
        {
            string archive = Path.Combine(Path.GetTempPath(), "est-archive-" + Guid.NewGuid().ToString("N"));
            ESTCommonUtils.SetRegistrySetting("JAMbackup_path", archive);
            MailSafeEngine.Settings.BackupType = MailSafeBackupType.FileSystemFolder;
            Settings["saWcfHost"] = Settings["mailsafeWcfHost"] = "127.0.0.1"; Settings["traceLevel"] = "Verbose";
            using (Process spamService = Programs.Start("Cysaren.WcfSpamd.exe"))
            try
            {
                Programs.Retry(() => { StorageHelper.StartServiceHost(); return 0; });
                CysarenSpamdHelper.HostInstance.Server = "127.0.0.1";
                Programs.Retry(() => { ICysarenSpamdHelper channel = CysarenSpamdHelper.Instance; channel.TestChannel(); ((IClientChannel)channel).Close(); return 0; });
                pTest(archive);
            }
            finally
            {
                StorageHelper.StopServiceHost();
                try { CysarenSpamdHelper.HostInstance.Server = "127.0.0.1"; CysarenSpamdHelper.Instance.ShutdownApplication(); } catch (Exception) { }
                if (!spamService.WaitForExit(10000))
                    spamService.Kill();
                if (Directory.Exists(archive))
                    Directory.Delete(archive, true);
            }
        }

        static string Mail(string pSubject)
        {
            return TestData.NewMail().Replace("Subject: offer", "Subject: " + pSubject);
        }

        static bool Enabled(OutlookApplication pApp, string pCaption)
        {
            return Button(pApp.Explorer, pCaption).Enabled;
        }

        [Fact]
        public void StartLoadsTheAddinWhoseConnectionTestEnablesItsButtonsOrShowsItsBalloon()
        {
            string mailbox = Mailbox();
            WithServices(archive =>
            {
                OutlookApplication app = Start(mailbox, "localhost");
                try
                {
                    WaitFor(() => Enabled(app, "Learn as spam") && Enabled(app, "Learn as ham") && Enabled(app, "Search archive"));
                    Assert.Equal(typeof(AddinModule).Assembly.Location, Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Office\Outlook\Addins\Cysaren.ExchangeServerToolbox.OlAddin.AddinModule").GetValue("CodeBase"));
                }
                finally
                {
                    Close(app);
                }
            });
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
    }
}
