using System.Diagnostics;
using System.IO;
using System.ServiceProcess;
using Cysaren.ServiceProcess;
using Xunit;

namespace Cysaren.Tests.EventSink
{
    /// <summary>
    /// ESTEventSink.exe's commands on the SEO bindings of the IIS SMTP stand-in.
    /// </summary>
    [Collection("Engine")]
    public class EventSinkProgramTests
    {
        /// <summary>
        /// Runs a bin/ program under mono with its input closed and gives its output.
        /// </summary>
        internal static string Run(string pExe, string pArguments)
        {
            // The program path is quoted so a bin folder with spaces stays one argument to mono;
            // pArguments is passed on as it is.
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(Programs.BinFolder, pExe) + "\" " + pArguments);
            info.UseShellExecute = false;
            info.RedirectStandardInput = true;
            info.RedirectStandardOutput = true;
            info.WorkingDirectory = Programs.BinFolder;
            using (Process process = Process.Start(info))
            {
                // Closing input at once means a program that waits for a key or a line sees end of
                // input instead of hanging the test.
                process.StandardInput.Close();
                // Output is read to its end before waiting, so a full output pipe cannot leave the
                // child blocked while the test waits for it to exit.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        [Fact]
        public void InstallListDisableEnableUninstallAndUsage()
        {
            Run("smtpsvc.exe", "/install");
            Assert.Contains("Usage:", Run("ESTEventSink.exe", ""));

            string install = Run("ESTEventSink.exe", "/install");
            Assert.DoesNotContain("Failed", install);
            Assert.Contains("Successfully installed the event sink", install);
            Assert.Equal(ServiceControllerStatus.Running, Service.GetServiceStatus("IISADMIN"));
            string list = Run("ESTEventSink.exe", "/list");
            Assert.Contains("OnArrival: ExchangeServerToolbox", list);
            Assert.Contains("SinkClass: Cysaren.ExchangeServerToolbox.EventSink", list);
            Assert.Contains("Rule: RCPT TO=*", list);
            Assert.Contains("Enabled: True", list);
            Assert.Contains("copied to the clipboard", list);

            Assert.Contains("Successfully disabled", Run("ESTEventSink.exe", "/disable"));
            Assert.Contains("Enabled: False", Run("ESTEventSink.exe", "/list"));
            Assert.Contains("Successfully enabled", Run("ESTEventSink.exe", "/enable"));
            Assert.Contains("Enabled: True", Run("ESTEventSink.exe", "/list"));

            Assert.Contains("Successfully uninstalled", Run("ESTEventSink.exe", "/uninstall"));
            Assert.DoesNotContain("ExchangeServerToolbox", Run("ESTEventSink.exe", "/list"));
            // After the uninstall there is no binding left, so enable must report a failure.
            Assert.Contains("Failed to enable the EST event sink: ", Run("ESTEventSink.exe", "/enable"));
            Service.StopService("IISADMIN");
            Run("smtpsvc.exe", "/uninstall");
        }
    }
}
