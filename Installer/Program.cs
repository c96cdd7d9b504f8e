/*
 * Entry point of the installer: it sets up shared utilities and event log names, routes UI-thread
 * exceptions to a handler, and shows the install form, which runs in uninstall mode when any
 * argument is passed.
 */
using System;
using System.Windows.Forms;
using Cysaren.ComponentModel;
using Cysaren.ExchangeServerToolbox;

namespace Installer
{
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            ESTCommonUtils.InitializeCysarenUtilsCore();
            LogObjectBaseWindowsEventLog<ESTMailMessage>.WindowsEventLogName = "ExchangeServerToolbox";
            LogObjectBaseWindowsEventLog<ESTMailMessage>.AlternativeWindowEventLogName = "ExchSvrToolbox";
            Application.ThreadException += (sender, e) => OnUnhandledException(sender, new Cysaren.Forms.EnhancedUnhandledExceptionEventArgs(e.Exception));
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            using (InstallForm installForm = new InstallForm())
            {
                // Any argument counts, so a single "/x" gives true, while no arguments give false.
                installForm.DeInstallation = args.Length > 0;
                Application.Run(installForm);
            }
        }

        /// <summary>
        /// Ignores exception objects that are not Exception instances; any other exception goes to
        /// the handler and is marked as handled.
        /// </summary>
        private static void OnUnhandledException(object sender, Cysaren.Forms.EnhancedUnhandledExceptionEventArgs e)
        {
            Exception exception = e.ExceptionObject as Exception;
            if (exception == null)
            {
                return;
            }
            EurekaLogSystem.ExceptionHandler.HandleException(exception);
            e.Handled = true;
        }
    }
}
