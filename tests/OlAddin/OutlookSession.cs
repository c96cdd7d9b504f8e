using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Cysaren.ExchangeServerToolbox.OlAddin;
using Cysaren.Forms;
using Outlook;
using Xunit;

namespace Cysaren.Tests.OlAddin
{
    /// <summary>
    /// The Outlook window stand-in run in the tests' process on a UI thread of its own, with the
    /// add-in registered as its setup does (OUTLOOK.exe /register=EstOlAddin.dll).
    /// </summary>
    static class OutlookSession
    {
        static OutlookSession()
        {
            AddinModule.AddinRegister(typeof(AddinModule));
        }

        /// <summary>
        /// The add-in's user settings (Properties.Settings.Default).
        /// </summary>
        public static ApplicationSettingsBase AddinSettings
        {
            get { return (ApplicationSettingsBase)typeof(AddinModule).Assembly.GetType("Cysaren.ExchangeServerToolbox.OlAddin.Properties.Settings").GetProperty("Default").GetValue(null); }
        }

        /// <summary>
        /// Runs pAction from the message loop, as a click that opens a modal dialog.
        /// </summary>
        public static void Post(Action pAction)
        {
            SynchronizationContext.Current.Post(delegate { pAction(); }, null);
        }

        /// <summary>
        /// A new mailbox folder holding pMails (name, text) in its Inbox.
        /// </summary>
        public static string Mailbox(params string[] pMails)
        {
            string mailbox = Path.Combine(Path.GetTempPath(), "est-mailbox-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(mailbox, "Inbox"));
            for (int i = 0; i < pMails.Length; i += 2)
                File.WriteAllText(Path.Combine(mailbox, "Inbox", pMails[i]), pMails[i + 1]);
            return mailbox;
        }

        /// <summary>
        /// Outlook over pMailbox with the Exchange server pServer: its window shown, its add-ins loaded.
        /// The add-ins start with the context of this thread, Outlook's UI thread.
        /// </summary>
        public static OutlookApplication Start(string pMailbox, string pServer)
        {
            return ThreadContext.Install(() =>
            {
                OutlookApplication app = new OutlookApplication(pMailbox, pServer, 14);
                app.Explorer.Show();
                return app;
            });
        }

        public static void Close(OutlookApplication pApp)
        {
            // As Outlook's process ends: the module's balloon icon and its Ctrl+A hook on the About
            // dialog, which all modules of this process share, go.
            AddinNotifyIcon.Dispose();
            InformationForm.Instance.KeyDown -= (KeyEventHandler)Delegate.CreateDelegate(typeof(KeyEventHandler), Addin, typeof(AddinModule).GetMethod("Form_KeyDown", BindingFlags.NonPublic | BindingFlags.Instance));
            pApp.Explorer.Close();
        }

        public static AddinModule Addin
        {
            get { return AddinModule.CurrentInstance; }
        }

        public static NotifyIcon AddinNotifyIcon
        {
            get { return (NotifyIcon)typeof(AddinModule).GetField("notifyIcon", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Addin); }
        }

        /// <summary>
        /// Runs the message loop until pCondition holds, for up to 90 s.
        /// </summary>
        public static void WaitFor(Func<bool> pCondition)
        {
            DateTime end = DateTime.Now.AddSeconds(90);
            while (!pCondition())
            {
                Assert.True(DateTime.Now < end, "timed out");
                Application.DoEvents();
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// The add-in's button with pCaption in a window's ribbon.
        /// </summary>
        public static ToolStripItem Button(Control pWindow, string pCaption)
        {
            return Descendants(pWindow).OfType<ToolStrip>().SelectMany(s => s.Items.Cast<ToolStripItem>()).First(i => i is ToolStripButton && i.Text == pCaption);
        }

        public static ListView MailList(Control pWindow)
        {
            return Descendants(pWindow).OfType<ListView>().First();
        }

        public static Form OpenForm(string pTypeName)
        {
            return Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == pTypeName && f.Visible && f.IsHandleCreated);
        }

        static System.Collections.Generic.IEnumerable<Control> Descendants(Control pControl)
        {
            return pControl.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));
        }

        /// <summary>
        /// Whether spamd has learned the mail as pType (spam or ham): spamc says it knows it already.
        /// </summary>
        public static bool Learned(string pFile, string pType)
        {
            ProcessStartInfo info = new ProcessStartInfo("spamc", "-d 127.0.0.1 -L " + pType) { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true };
            using (Process spamc = Process.Start(info))
            {
                spamc.StandardInput.Write(File.ReadAllText(pFile));
                spamc.StandardInput.Close();
                string answer = spamc.StandardOutput.ReadToEnd();
                spamc.WaitForExit();
                return answer.Contains("already");
            }
        }
    }
}
