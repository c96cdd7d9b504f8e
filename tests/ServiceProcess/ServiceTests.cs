/*
 * Installs real Windows services and checks the Service and ServiceManager helpers against them,
 * so the tests need rights to create services and uninstall them in finally blocks.
 * TestService.exe is driven through its command line and reports a success or failure word on
 * standard output, while the other services are installed directly with a command line, a start
 * mode and an optional dependency. Together the tests cover the installed registry values, start
 * and stop, failing and disabled services, and restarts that carry along running dependents.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.ServiceProcess;
using Cysaren.ServiceProcess;
using Microsoft.Win32;
using ServiceControl;
using Xunit;

namespace Cysaren.Tests.ServiceProcess
{
    public class ServiceTests
    {
        const string cTestService = "CysarenTestService";

        /// <summary>
        /// Standard output is read to the end before waiting for exit, so the child cannot block on
        /// a full pipe; the trim lets the output compare to a single word.
        /// </summary>
        static string RunTestService(string pArguments)
        {
            using (Process process = Programs.Start("TestService.exe", pArguments))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output.Trim();
            }
        }

        [Fact]
        public void ServiceProgramInstallsRunsAndUninstalls()
        {
            string log = Path.Combine(Programs.BinFolder, "TestService.log");
            // The log is cleared first because the assertion below expects exactly the start and
            // stop lines of this run.
            File.Delete(log);
            // The install stores the account in ObjectName, the quoted executable path in
            // ImagePath and an automatic start mode, as the registry checks below confirm.
            Assert.Equal("InstallSuccess", RunTestService(@"/install /username=""corp\est"" /password=secret"));
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\" + cTestService))
                {
                    Assert.Equal(@"corp\est", key.GetValue("ObjectName"));
                    Assert.Equal("\"" + Path.Combine(Programs.BinFolder, "TestService.exe") + "\"", key.GetValue("ImagePath"));
                    Assert.Equal((int)ServiceStartMode.Automatic, key.GetValue("Start"));
                }
                Assert.Equal(ServiceControllerStatus.Stopped, Service.GetServiceStatus(cTestService));
                Service.StartService(cTestService);
                Assert.Equal(ServiceControllerStatus.Running, Service.GetServiceStatus(cTestService));
                // RestartServices returns the status of each restarted service, keyed by name.
                Assert.Equal(ServiceControllerStatus.Running, Service.RestartServices(cTestService)[cTestService]);
                Service.StopService(cTestService);
                Assert.Equal(ServiceControllerStatus.Stopped, Service.GetServiceStatus(cTestService));
                // Start, restart (a stop and a start) and stop leave four lines in this order.
                Assert.Equal("start\nstop\nstart\nstop\n", File.ReadAllText(log));
            }
            finally
            {
                // Uninstall runs even after a failed assertion, and its success word is still
                // checked.
                Assert.Equal("UnInstallSuccess", RunTestService("/uninstall"));
            }
            Assert.Throws<InvalidOperationException>(() => Service.GetServiceStatus(cTestService));
            // A second uninstall of the removed service ends its output with the failure word;
            // EndsWith allows other text before it.
            Assert.EndsWith("UnInstallFailure", RunTestService("/uninstall"));
        }

        [Fact]
        public void StartFailuresAndDisabledServices()
        {
            ServiceManager.Install("CysarenTestFails", "CysarenTestFails", "false", ServiceStartMode.Manual, null);
            ServiceManager.Install("CysarenTestSleeps", "CysarenTestSleeps", "sleep 300", ServiceStartMode.Disabled, null);
            try
            {
                // A name that is not installed throws InvalidOperationException, while an
                // installed service whose command fails throws ServiceStartException.
                Assert.Throws<InvalidOperationException>(() => Service.StartService("CysarenTestMissing"));
                Assert.Throws<ServiceStartException>(() => Service.StartService("CysarenTestFails"));
                // SimpleStartService returns false instead of throwing for the disabled service;
                // once set to manual it starts, and starting it again while it runs still returns
                // true.
                Assert.False(Service.SimpleStartService("CysarenTestSleeps"));
                Assert.True(Service.IsServiceDisabled("CysarenTestSleeps"));
                Service.SetServiceStartMode("CysarenTestSleeps", ServiceStartMode.Manual);
                Assert.True(Service.SimpleStartService("CysarenTestSleeps"));
                Assert.True(Service.SimpleStartService("CysarenTestSleeps"));
                Assert.True(Service.SimpleStopService("CysarenTestSleeps"));
                Assert.Equal(ServiceControllerStatus.Stopped, Service.GetServiceStatus("CysarenTestSleeps"));
            }
            finally
            {
                ServiceManager.Uninstall("CysarenTestFails");
                ServiceManager.Uninstall("CysarenTestSleeps");
            }
        }

        [Fact]
        public void RestartRestartsTheRunningDependents()
        {
            ServiceManager.Install("CysarenTestBase", "CysarenTestBase", "sleep 300", ServiceStartMode.Manual, null);
            // The last argument makes CysarenTestDependent depend on CysarenTestBase.
            ServiceManager.Install("CysarenTestDependent", "CysarenTestDependent", "sleep 300", ServiceStartMode.Manual, null, "CysarenTestBase");
            try
            {
                Service.StartService("CysarenTestBase");
                // With no dependent running, the restart result holds only the base service.
                Assert.Single(Service.RestartServices("CysarenTestBase"));
                Service.StartService("CysarenTestDependent");
                // Once the dependent runs, restarting the base restarts it too, and both come back
                // running.
                IDictionary<string, ServiceControllerStatus> restarted = Service.RestartServices("CysarenTestBase");
                Assert.Equal(ServiceControllerStatus.Running, restarted["CysarenTestBase"]);
                Assert.Equal(ServiceControllerStatus.Running, restarted["CysarenTestDependent"]);
            }
            finally
            {
                ServiceManager.Uninstall("CysarenTestDependent");
                ServiceManager.Uninstall("CysarenTestBase");
            }
        }
    }
}
