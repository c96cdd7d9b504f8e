using System;
using System.ServiceProcess;

namespace Cysaren.ServiceProcess
{
    /// <summary>
    /// Controls Windows services by name.
    /// </summary>
    public static class Service
    {
        public static readonly TimeSpan cServiceTimeout = TimeSpan.FromSeconds(60);

        /// <summary>
        /// Starts the service and waits until it runs; false when it could not be started.
        /// </summary>
        public static bool SimpleStartService(string pServiceName)
        {
            try
            {
                using (ServiceController controller = new ServiceController(pServiceName))
                {
                    if (controller.Status != ServiceControllerStatus.Running)
                    {
                        controller.Start();
                        controller.WaitForStatus(ServiceControllerStatus.Running, cServiceTimeout);
                    }
                    return true;
                }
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
                using (ServiceController controller = new ServiceController(pServiceName))
                {
                    if (controller.Status != ServiceControllerStatus.Stopped)
                    {
                        controller.Stop();
                        controller.WaitForStatus(ServiceControllerStatus.Stopped, cServiceTimeout);
                    }
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool IsServiceDisabled(string pServiceName)
        {
            using (ServiceController controller = new ServiceController(pServiceName))
            {
                return controller.StartType == ServiceStartMode.Disabled;
            }
        }

        public static void SetServiceStartMode(string pServiceName, ServiceStartMode pMode)
        {
            using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\" + pServiceName, true))
            {
                key.SetValue("Start", (int)pMode);
            }
        }
    }
}
