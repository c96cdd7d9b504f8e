/*
 * Runs ESTService.exe both as an installed Windows service, driven through the Service helper, and
 * in /noservice mode, where it serves until its dialog window is closed. ProcessPlainMail and
 * CloseDialog are shared helpers: the engine fixtures use them to wait for a started service and
 * to end a /noservice process. Each test proves the service works by having it process a plain
 * mail successfully.
 */
using System;
using System.Diagnostics;
using System.ServiceProcess;
using Cysaren.ExchangeServerToolbox;
using Cysaren.ServiceProcess;
using Xunit;

namespace Cysaren.Tests.Engine
{
    /// <summary>
    /// ESTService.exe: installed and run by the service-control stand-in, and with /noservice.
    /// Each test checks that the running service processes a mail.
    /// </summary>
    [Collection("Engine")]
    public class ServiceTests
    {
        /// <summary>
        /// Hands a plain mail to the service until it is taken, and gives its status.
        /// </summary>
        internal static ExchangeMessageStatus ProcessPlainMail()
        {
            string id;
            using (MessageFromFile mail = new MessageFromFile(EngineMails.Write("Hello Frank, see you tomorrow.", out id)))
            {
                // ProcessMessage fails while the service is not yet reachable, so Retry repeats it
                // until the mail is taken; the lambda returns 0 only because Retry needs a result.
                Programs.Retry(() => { ESTClientCannel.ProcessMessage(mail, ProcessMode.Classify); return 0; });
                return (ExchangeMessageStatus)mail.MessageStatus;
            }
        }

        /// <summary>
        /// Closes the /noservice dialog of pService, as its user does.
        /// </summary>
        internal static void CloseDialog(Process pService)
        {
            Programs.Retry(() =>
            {
                // Sends Return to the window titled with the started message, which closes the
                // dialog as a user would.
                using (Process xdotool = Process.Start("xdotool", "search --name \"Exchange Server Toolbox service started\" key --window %1 Return"))
                    xdotool.WaitForExit();
                // If the process is still running after two seconds, throwing makes Retry send the
                // key again.
                if (!pService.WaitForExit(2000))
                    throw new InvalidOperationException("The dialog is still open.");
                return 0;
            });
        }

        [Fact]
        public void InstalledServiceStartsProcessesStopsAndUninstalls()
        {
            using (Process install = Programs.Start("ESTService.exe", "/install /silent"))
                install.WaitForExit();
            try
            {
                // A fresh install leaves the service stopped until it is started explicitly.
                Assert.Equal(ServiceControllerStatus.Stopped, Service.GetServiceStatus(ESTClientCannel.cServiceName));
                Service.StartService(ESTClientCannel.cServiceName);
                Assert.Equal(ExchangeMessageStatus.Success, ProcessPlainMail());
                Service.StopService(ESTClientCannel.cServiceName);
                Assert.Equal(ServiceControllerStatus.Stopped, Service.GetServiceStatus(ESTClientCannel.cServiceName));
            }
            finally
            {
                using (Process uninstall = Programs.Start("ESTService.exe", "/uninstall /silent"))
                {
                    // Silent uninstall prints Done; reading standard output to the end before
                    // WaitForExit avoids blocking on a full output pipe.
                    Assert.Equal("Done", uninstall.StandardOutput.ReadToEnd().Trim());
                    uninstall.WaitForExit();
                    Assert.Equal(0, uninstall.ExitCode);
                }
            }
            // Once uninstalled, asking for the status throws because the service no longer exists.
            Assert.Throws<InvalidOperationException>(() => Service.GetServiceStatus(ESTClientCannel.cServiceName));
        }

        [Fact]
        public void NoServiceServesUntilItsDialogIsClosed()
        {
            using (Process service = Programs.Start("ESTService.exe", "/noservice"))
            {
                Assert.Equal(ExchangeMessageStatus.Success, ProcessPlainMail());
                CloseDialog(service);
                // Closing the dialog must end the process with exit code 0.
                Assert.Equal(0, service.ExitCode);
            }
        }
    }
}
