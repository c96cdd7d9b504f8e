using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration.Install;
using System.Reflection;
using Microsoft.Win32;
using System.ServiceProcess;
using Cysaren.Utils;
using ServiceControl;

namespace Cysaren.ServiceProcess
{
    /// <summary>
    /// Controls Windows services by name, and installs the running service program.
    /// </summary>
    public static class Service
    {
        public static readonly TimeSpan cServiceTimeout = TimeSpan.FromSeconds(60);

        /// <summary>
        /// Starts the service unless it runs and waits until it runs. InvalidOperationException when
        /// it is not installed, ServiceStartException when it does not start.
        /// </summary>
        public static void StartService(string pServiceName)
        {
            using (ServiceController controller = new ServiceController(pServiceName))
            {
                bool stopped = controller.Status == ServiceControllerStatus.Stopped;
                try
                {
                    if (stopped)
                        controller.Start();
                    controller.WaitForStatus(ServiceControllerStatus.Running, cServiceTimeout);
                }
                catch (Exception ex) when (ex is InvalidOperationException || ex is System.ServiceProcess.TimeoutException)
                {
                    throw new ServiceStartException("Service " + pServiceName + " could not be started: " + ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Stops the service (and the services that depend on it) if it runs, and waits until it has stopped.
        /// </summary>
        public static void StopService(string pServiceName)
        {
            using (ServiceController controller = new ServiceController(pServiceName))
            {
                if (controller.Status == ServiceControllerStatus.Running)
                    controller.Stop();
                controller.WaitForStatus(ServiceControllerStatus.Stopped, cServiceTimeout);
            }
        }

        /// <summary>
        /// Stops the service and the services that depend on it, starts the service and the
        /// dependents that ran before; gives the status of each of them afterwards.
        /// </summary>
        public static IDictionary<string, ServiceControllerStatus> RestartServices(string pServiceName)
        {
            IDictionary<string, ServiceControllerStatus> restarted = new Dictionary<string, ServiceControllerStatus>(StringComparer.OrdinalIgnoreCase);
            using (ServiceController controller = new ServiceController(pServiceName))
            {
                ServiceController[] dependents = Array.FindAll(controller.DependentServices, d => d.Status == ServiceControllerStatus.Running);
                StopService(pServiceName);
                StartService(pServiceName);
                restarted[pServiceName] = controller.Status;
                foreach (ServiceController dependent in dependents)
                {
                    dependent.Start();
                    restarted[dependent.ServiceName] = dependent.Status;
                    dependent.Dispose();
                }
            }
            return restarted;
        }

        /// <summary>
        /// The service's status; InvalidOperationException when it is not installed.
        /// </summary>
        public static ServiceControllerStatus GetServiceStatus(string pServiceName)
        {
            using (ServiceController controller = new ServiceController(pServiceName))
            {
                return controller.Status;
            }
        }

        /// <summary>
        /// Starts the service and waits until it runs; false when it could not be started.
        /// </summary>
        public static bool SimpleStartService(string pServiceName)
        {
            try
            {
                StartService(pServiceName);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Stops the service and waits until it has stopped; false when it could not be stopped.
        /// </summary>
        public static bool SimpleStopService(string pServiceName)
        {
            try
            {
                StopService(pServiceName);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool IsServiceDisabled(string pServiceName)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\" + pServiceName))
            {
                return (int)key.GetValue("Start") == (int)ServiceStartMode.Disabled;
            }
        }

        public static void SetServiceStartMode(string pServiceName, ServiceStartMode pMode)
        {
            using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\" + pServiceName, true))
            {
                key.SetValue("Start", (int)pMode);
            }
        }

        /// <summary>
        /// Handles /install (with /username= and /password=, else as LocalSystem, started
        /// automatically) and /uninstall of the running program's service.
        /// </summary>
        public static ServiceInstallResult HandleServiceExeParams()
        {
            bool install = CommandLineParser.IsInstallParam;
            if (!install && !CommandLineParser.IsUninstallParam)
                return ServiceInstallResult.NoInstallParameter;
            Assembly exe = Assembly.GetEntryAssembly();
            string serviceName = null;
            try
            {
                using (ServiceBase service = (ServiceBase)Activator.CreateInstance(Array.Find(exe.GetTypes(), t => t.IsSubclassOf(typeof(ServiceBase)))))
                {
                    serviceName = service.ServiceName;
                }
                string userName = CommandLineParser.GetParamValue("/username=");
                if (install && ServiceController.IsMono)
                    ServiceManager.Install(serviceName, serviceName, "\"" + exe.Location + "\"", ServiceStartMode.Automatic, userName);
                else if (install)
                    CreateInstaller(serviceName, exe.Location, userName).Install(new Hashtable());
                else if (ServiceController.IsMono)
                    ServiceManager.Uninstall(serviceName);
                else
                    CreateInstaller(serviceName, exe.Location, userName).Uninstall(null);
                return install ? ServiceInstallResult.InstallSuccess : ServiceInstallResult.UnInstallSuccess;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                if (!install)
                    return ServiceInstallResult.UnInstallFailure;
                if (serviceName == null)
                    return ServiceInstallResult.InstallFailure;
                if (ServiceController.IsMono)
                    Registry.LocalMachine.DeleteSubKeyTree(@"SYSTEM\CurrentControlSet\Services\" + serviceName, false);
                return ServiceInstallResult.InstallRollback;
            }
        }

        /// <summary>
        /// The Windows installer of the service (its TransactedInstaller rolls a failed install back).
        /// </summary>
        private static TransactedInstaller CreateInstaller(string pServiceName, string pExePath, string pUserName)
        {
            ServiceProcessInstaller account = new ServiceProcessInstaller();
            account.Account = pUserName == null ? ServiceAccount.LocalSystem : ServiceAccount.User;
            account.Username = pUserName;
            account.Password = CommandLineParser.GetParamValue("/password=");
            ServiceInstaller service = new ServiceInstaller();
            service.ServiceName = pServiceName;
            service.StartType = ServiceStartMode.Automatic;
            TransactedInstaller installer = new TransactedInstaller();
            installer.Installers.Add(account);
            installer.Installers.Add(service);
            installer.Context = new InstallContext(null, new string[] { "/assemblypath=" + pExePath });
            return installer;
        }
    }
}
