using System.Diagnostics;
using System.Linq;
using System.IO;
using System.ServiceProcess;
using System.Xml.Linq;
using Cysaren.ExchangePowershellCommands;
using Cysaren.ServiceProcess;
using ServiceControl;
using Xunit;

namespace Cysaren.Tests.Agents
{
    /// <summary>
    /// xUnit runs tests in the same collection one after another, which matters here because these
    /// tests rewrite the single agents.config and start and stop the transport service.
    /// </summary>
    [Collection("Engine")]
    public class AgentProgramTests
    {
        public static readonly string AgentsConfig = Path.Combine(Programs.BinFolder, "ExchangeTransport", "agents.config");

        public static string Run(string pExe, string pArguments)
        {
            using (Process process = Programs.Start(pExe, pArguments))
            {
                // Closing standard input first means a program that reads input sees end of stream
                // instead of waiting forever.
                process.StandardInput.Close();
                // Output is read to the end before WaitForExit; otherwise a child that fills the
                // pipe buffer would block, and the wait would never return.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output + process.ExitCode;
            }
        }

        /// <summary>
        /// The enabled state of each installed agent, by name.
        /// </summary>
        static string Agents()
        {
            // The result looks like "A=true,B=false", with agents in the order of their elements
            // in the file, which is their priority order.
            return string.Join(",", XDocument.Load(AgentsConfig).Root.Elements("agent").Select(a => a.Attribute("name").Value + "=" + a.Attribute("enabled").Value));
        }

        [Fact]
        public void InstallListDisableEnableUninstallAndUsage()
        {
            // Deleting the file first makes the install start from an empty agent list, so the
            // exact strings compared below hold.
            File.Delete(AgentsConfig);
            Run("edgetransport.exe", "/install");
            try
            {
                Assert.EndsWith("Done0", Run("ESTAgent.exe", "/install"));
                Assert.Equal("ExchangeServerToolbox SMTP Agent=true,ExchangeServerToolbox Routing Agent=true", Agents());
                Assert.Contains("TransportAgentFactory: Cysaren.ExchangeServerToolbox.Agent.ESTRoutingAgentFactory", Run("ESTAgent.exe", "/list"));
                Assert.EndsWith("Done0", Run("ESTAgent.exe", "/disable"));
                Assert.Equal("ExchangeServerToolbox SMTP Agent=false,ExchangeServerToolbox Routing Agent=false", Agents());
                // After /disable the transport service must be running again, not left stopped.
                Assert.Equal(ServiceControllerStatus.Running, Service.GetServiceStatus("MSExchangeTransport"));
                string log = Path.Combine(ServiceManager.StateFolder, "msexchangetransport.log");
                // The log is emptied here, so the "loaded" line checked after /enable can only
                // come from the restart that /enable causes.
                File.WriteAllText(log, string.Empty);
                Assert.EndsWith("Done0", Run("ESTAgent.exe", "/enable"));
                Assert.Equal("ExchangeServerToolbox SMTP Agent=true,ExchangeServerToolbox Routing Agent=true", Agents());
                Assert.Contains("Agent ExchangeServerToolbox Routing Agent: loaded", File.ReadAllText(log));
                Assert.EndsWith("Done0", Run("ESTAgent.exe", "/uninstall"));
                Assert.Equal("", Agents());
                // A second uninstall, with nothing left installed, must fail with exit code 1.
                Assert.EndsWith("Done1", Run("ESTAgent.exe", "/uninstall"));
                // Empty arguments make the program print its usage text.
                Assert.Contains("/disable\t\tdisable the Exchange agents", Run("ESTAgent.exe", ""));
            }
            finally
            {
                // The service is stopped even when an assertion fails, so the next test does not
                // find it still running.
                Service.SimpleStopService("MSExchangeTransport");
            }
        }

        [Fact]
        public void FailedInstallGivesItsMessage()
        {
            // The text "broken" is not XML, so every command that loads the agent configuration
            // fails.
            File.WriteAllText(AgentsConfig, "broken");
            try
            {
                string message = ExchangePowerShellCommands.InstallExchange2007Agents();
                Assert.Contains("transport agent ExchangeServerToolbox SMTP Agent could not be installed properly", message);
                Assert.Contains("Please try installing manually", message);
                Assert.False(ExchangePowerShellCommands.AreExchange2007AgentsInstalled());

                // The programs' failures end with exit code 1 (the transport service left alone), the
                // install's once its dialog is closed.
                string enable = Run("ESTAgent.exe", "/enable");
                Assert.EndsWith("Done1", enable);
                Assert.DoesNotContain("Stopping the transport service", enable);
                Assert.EndsWith("Done1", Run("ESTAgent.exe", "/disable"));
                using (Process install = Programs.Start("ESTAgent.exe", "/install /silent"))
                {
                    // xdotool prints one window id per line; the first is taken, and parsing fails
                    // as long as no window titled exactly "Error" is shown yet.
                    int dialog = Programs.Retry(() => int.Parse(Programs.XDoTool("search --name \"^Error$\"").Split('\n')[0]));
                    // Pressing Return closes the error dialog, which the silent install waits on
                    // before it can exit.
                    Programs.XDoTool("key --window " + dialog + " Return");
                    Assert.True(install.WaitForExit(60000));
                    Assert.Equal(1, install.ExitCode);
                }
            }
            finally
            {
                // The broken file is removed so that later tests start without an agent
                // configuration.
                File.Delete(AgentsConfig);
            }
        }
    }
}
