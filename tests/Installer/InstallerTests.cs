using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceProcess;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Cysaren.ActiveDirectory;
using Cysaren.ExchangeServerToolbox;
using Cysaren.ExchangeServerToolbox.RulesEngine;
using Cysaren.ServiceProcess;
using Gui.Wizard;
using Microsoft.Win32;
using Xunit;

namespace Cysaren.Tests.Installer
{
    /// <summary>
    /// A copy of bin/'s programs without settings, as on a new server: Installer.exe runs there
    /// with an event log of its own.
    /// </summary>
    sealed class SetupFolder : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "est-setup-" + Guid.NewGuid().ToString("N").Substring(0, 8));

        public SetupFolder()
        {
            Directory.CreateDirectory(Path.Combine(Folder, "Settings"));
            foreach (string file in Directory.GetFiles(Programs.BinFolder))
            {
                if (Path.GetFileName(file) != "MetaBase.xml" && Path.GetFileName(file) != "firewall.rules")
                    File.Copy(file, PathOf(Path.GetFileName(file)));
            }
        }

        public string PathOf(string pName)
        {
            return Path.Combine(Folder, pName);
        }

        public Process Start(string pExe, string pArguments)
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + PathOf(pExe) + "\" " + pArguments);
            info.UseShellExecute = false;
            info.RedirectStandardInput = true;
            info.WorkingDirectory = Folder;
            info.EnvironmentVariables["MONO_EVENTLOG_TYPE"] = "local:" + PathOf("eventlog");
            return Process.Start(info);
        }

        /// <summary>
        /// Runs the program to its end, for up to two minutes.
        /// </summary>
        public void Run(string pExe, string pArguments)
        {
            using (Process process = Start(pExe, pArguments))
            {
                process.StandardInput.Close();
                if (!process.WaitForExit(120000))
                    process.Kill();
            }
        }

        /// <summary>
        /// The value of a setting in the folder's settings file, or null.
        /// </summary>
        public string Setting(string pName)
        {
            Match match = Regex.Match(File.ReadAllText(PathOf("Settings/ExchangeServerToolbox.config")), "<Setting name=\"" + pName + "\">([^<]*)<");
            return match.Success ? match.Groups[1].Value : null;
        }

        /// <summary>
        /// Starts the installer and ends it once its standard setup (settings upgrade, default
        /// rules) has stamped the settings with this version.
        /// </summary>
        public void RunStandardSetup()
        {
            using (Process installer = Start("Installer.exe", ""))
            {
                try
                {
                    WaitUntil(() => { try { return Setting("CYSARENVersion") == "4.03"; } catch (IOException) { return false; } }, 120);
                    Thread.Sleep(5000);
                }
                finally
                {
                    installer.Kill();
                }
            }
        }

        /// <summary>
        /// Waits up to pSeconds until pCondition holds; whether it does.
        /// </summary>
        public static bool WaitUntil(Func<bool> pCondition, int pSeconds)
        {
            DateTime end = DateTime.Now.AddSeconds(pSeconds);
            while (!pCondition() && DateTime.Now < end)
                Thread.Sleep(1000);
            return pCondition();
        }

        public void Dispose()
        {
            Directory.Delete(Folder, true);
        }
    }

    /// <summary>
    /// Gives the Exchange stand-ins' services back the registration they had before a test: that
    /// of bin/'s programs, or none.
    /// </summary>
    sealed class ExchangeRegistrations : IDisposable
    {
        private readonly bool m_Transport = InstallerTests.IsInstalled("MSExchangeTransport");
        private readonly bool m_Smtp = InstallerTests.IsInstalled("MSExchangeIS");

        public void Dispose()
        {
            if (m_Transport)
                Programs.Start("edgetransport.exe", "/install").WaitForExit();
            else if (InstallerTests.IsInstalled("MSExchangeTransport"))
                ServiceControl.ServiceManager.Uninstall("MSExchangeTransport");
            Programs.Start("smtpsvc.exe", m_Smtp ? "/install" : "/uninstall").WaitForExit();
        }
    }

    /// <summary>
    /// The setup wizard and the uninstall of Installer.exe, run from a copy of bin/ on the
    /// Exchange 2007 stand-in (edgetransport) or the Exchange 2003 stand-in (smtpsvc).
    /// </summary>
    [Collection("Engine")]
    public class InstallerTests
    {
        private const string cServiceName = "ExchangeServerToolboxService";
        private const string cServicePassword = "Serv1ce!";

        /// <summary>
        /// The top left corner of the setup window on the screen.
        /// </summary>
        static Point SetupWindow()
        {
            return Programs.Retry(() =>
            {
                string geometry = Programs.XDoTool("search --name \"^Exchange Server Toolbox Setup$\" getwindowgeometry --shell");
                return new Point(int.Parse(Regex.Match(geometry, "X=(\\d+)").Groups[1].Value), int.Parse(Regex.Match(geometry, "Y=(\\d+)").Groups[1].Value));
            });
        }

        /// <summary>
        /// Clicks the point (pX, pY) of the window, then waits pWait ms.
        /// </summary>
        static void Click(Point pWindow, int pX, int pY, int pWait)
        {
            Programs.XDoTool("mousemove --sync " + (pWindow.X + pX) + " " + (pWindow.Y + pY) + " click 1");
            Thread.Sleep(pWait);
        }

        static void Next(Point pWindow, int pWait)
        {
            Click(pWindow, 425, 400, pWait);
        }

        /// <summary>
        /// The agents of the transport stand-in's configuration in pFolder.
        /// </summary>
        static string Agents(SetupFolder pSetup)
        {
            string config = pSetup.PathOf("ExchangeTransport/agents.config");
            return File.Exists(config) ? File.ReadAllText(config) : string.Empty;
        }

        /// <summary>
        /// The assembly paths of the registered snap-ins.
        /// </summary>
        static string[] SnapIns()
        {
            using (RegistryKey snapIns = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\MMC\SnapIns"))
            {
                return snapIns.GetSubKeyNames().Select(n => { using (RegistryKey key = snapIns.OpenSubKey(n)) return key.GetValue("AssemblyPath") as string; }).Where(p => p != null).ToArray();
            }
        }

        internal static bool IsInstalled(string pService)
        {
            try
            {
                Service.GetServiceStatus(pService);
                return true;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }

        [Fact]
        public void SetupWizardOnExchange2007InstallsEverythingAndTheServiceRefusesGtube()
        {
            using (new ExchangeRegistrations())
            using (SetupFolder setup = new SetupFolder())
            {
                setup.Run("edgetransport.exe", "/install");
                Process installer = setup.Start("Installer.exe", "");
                try
                {
                    // The standard setup has written the default rules before the first page is left.
                    Programs.Retry(() => File.ReadAllText(setup.PathOf("Settings/IncomingRules.config")));
                    Point window = SetupWindow();
                    Thread.Sleep(3000);
                    Next(window, 3000);             // mail gateway (fresh install) to ClamAV
                    Click(window, 18, 137, 500);    // no signature update
                    Next(window, 5000);             // to the Exchange settings
                    Next(window, 3000);             // applied; to the service account
                    Click(window, 434, 63, 500);
                    Programs.XDoTool("type --delay 50 '" + cServicePassword + "'");
                    Next(window, 0);                // registering, then the Outlook add-in page
                    SetupFolder.WaitUntil(() => Agents(setup).Contains("ESTRoutingAgentFactory"), 180);
                    Thread.Sleep(3000);
                    Next(window, 0);                // Finish: the firewall rule, then the end
                    Assert.True(installer.WaitForExit(60000));

                    Assert.Equal(ServiceControllerStatus.Running, Service.GetServiceStatus(cServiceName));
                    string agents = Agents(setup);
                    foreach (string factory in new[] { "ESTSMTPAgentFactory", "ESTRoutingAgentFactory" })
                        Assert.Matches("transportAgentFactory=\"[^\"]*" + factory + "\" assemblyPath=\"" + Regex.Escape(setup.PathOf("ESTAgent.exe")) + "\" enabled=\"true\"", agents);
                    Assert.Contains(setup.PathOf("ESTMMC.exe"), SnapIns());
                    string rules = File.ReadAllText(setup.PathOf("Settings/IncomingRules.config"));
                    Assert.Contains("HasVirusCondition", rules);
                    Assert.Contains("IsSpamCondition", rules);
                    Assert.Contains("localport=8072", File.ReadAllText(setup.PathOf("firewall.rules")));

                    // The trial began when it was first installed; its end is kept in the settings.
                    using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\CYSAREN Software\ExchangeServerToolbox"))
                    {
                        DateTime start = DateTime.ParseExact((string)key.GetValue("TrialStart"), "yyyy-MM-dd", null);
                        Assert.Equal(start.AddDays(30), DateTime.Parse(setup.Setting("IDate"), System.Globalization.CultureInfo.InvariantCulture).Date);
                    }

                    string mail = setup.PathOf("ExchangeTransport/Receive/gtube.eml");
                    File.WriteAllText(mail + ".tmp", "X-Client-Address: 203.0.113.5\r\n" + TestData.Read("gtube.eml"));
                    File.Move(mail + ".tmp", mail);
                    Assert.Equal("554 5.7.1 Message refused by the mail filter\r\n", Programs.Retry(() => File.ReadAllText(setup.PathOf("ExchangeTransport/Receive/gtube.rejected.txt"))));
                }
                finally
                {
                    if (!installer.HasExited)
                        installer.Kill();
                    setup.Run("Installer.exe", "/uninstall");
                    Service.SimpleStopService("MSExchangeTransport");
                }
            }
        }

        [Fact]
        public void UninstallOnExchange2007RemovesTheAgentsTheServiceAndTheSnapIn()
        {
            using (new ExchangeRegistrations())
            using (SetupFolder setup = new SetupFolder())
            {
                setup.Run("edgetransport.exe", "/install");
                try
                {
                    setup.Run("ESTService.exe", "/install /silent");
                    setup.Run("ESTAgent.exe", "/install /silent");
                    setup.Run("ESTMMC.exe", "/install /silent");
                    Assert.Contains("ESTSMTPAgentFactory", Agents(setup));
                    Assert.True(IsInstalled(cServiceName));
                    Assert.Contains(setup.PathOf("ESTMMC.exe"), SnapIns());

                    setup.Run("Installer.exe", "/uninstall");

                    // ESTAgent.exe /uninstall runs on after the installer has ended.
                    Assert.True(SetupFolder.WaitUntil(() => !Agents(setup).Contains("ESTSMTPAgentFactory"), 60));
                    Assert.False(IsInstalled(cServiceName));
                    Assert.DoesNotContain(setup.PathOf("ESTMMC.exe"), SnapIns());
                }
                finally
                {
                    Service.SimpleStopService("MSExchangeTransport");
                }
            }
        }

        [Fact]
        public void UninstallOnExchange2003RemovesTheSinkAndTheService()
        {
            using (new ExchangeRegistrations())
            using (SetupFolder setup = new SetupFolder())
            {
                if (IsInstalled("MSExchangeTransport"))
                    ServiceControl.ServiceManager.Uninstall("MSExchangeTransport");
                setup.Run("smtpsvc.exe", "/install");
                try
                {
                    setup.Run("ESTService.exe", "/install /silent");
                    setup.Run("ESTEventSink.exe", "/install");
                    Assert.Contains("ExchangeServerToolbox", File.ReadAllText(setup.PathOf("MetaBase.xml")));
                    Assert.True(IsInstalled(cServiceName));

                    setup.Run("Installer.exe", "/uninstall");

                    Assert.False(IsInstalled(cServiceName));
                    Assert.DoesNotContain("ExchangeServerToolbox", File.ReadAllText(setup.PathOf("MetaBase.xml")));
                }
                finally
                {
                    Service.SimpleStopService("IISADMIN");
                    Service.SimpleStopService("MSExchangeIS");
                    setup.Run("smtpsvc.exe", "/uninstall");
                }
            }
        }
    }
}
