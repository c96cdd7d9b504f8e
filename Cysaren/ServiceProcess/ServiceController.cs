using System;
using System.ServiceProcess;
using System.Threading;
using ServiceControl;

namespace Cysaren.ServiceProcess
{
    /// <summary>
    /// Controls one service: through System.ServiceProcess.ServiceController on Windows, through the
    /// service control manager stand-in (ServiceControl.ServiceManager) on Mono, which lacks one.
    /// </summary>
    public class ServiceController : IDisposable
    {
        internal static readonly bool IsMono = Type.GetType("Mono.Runtime") != null;

        private readonly System.ServiceProcess.ServiceController m_Controller;

        public ServiceController(string pServiceName)
        {
            ServiceName = pServiceName;
            if (!IsMono)
                m_Controller = new System.ServiceProcess.ServiceController(pServiceName);
        }

        public string ServiceName { get; private set; }

        /// <summary>
        /// The current status; InvalidOperationException when the service is not installed.
        /// </summary>
        public ServiceControllerStatus Status
        {
            get
            {
                if (IsMono)
                    return ServiceManager.GetStatus(ServiceName);
                m_Controller.Refresh();
                return m_Controller.Status;
            }
        }

        public ServiceController[] DependentServices
        {
            get
            {
                string[] names = IsMono ? ServiceManager.GetDependentServices(ServiceName) : Array.ConvertAll(m_Controller.DependentServices, c => c.ServiceName);
                return Array.ConvertAll(names, n => new ServiceController(n));
            }
        }

        public void Start()
        {
            if (IsMono)
                ServiceManager.Start(ServiceName);
            else
                m_Controller.Start();
        }

        /// <summary>
        /// Stops the service and the services that depend on it.
        /// </summary>
        public void Stop()
        {
            if (IsMono)
                ServiceManager.Stop(ServiceName);
            else
                m_Controller.Stop();
        }

        /// <summary>
        /// Waits until the service has the status; System.ServiceProcess.TimeoutException after pTimeout.
        /// </summary>
        public void WaitForStatus(ServiceControllerStatus pStatus, TimeSpan pTimeout)
        {
            if (!IsMono)
            {
                m_Controller.WaitForStatus(pStatus, pTimeout);
                return;
            }
            DateTime end = DateTime.Now + pTimeout;
            while (ServiceManager.GetStatus(ServiceName) != pStatus)
            {
                if (DateTime.Now > end)
                    throw new System.ServiceProcess.TimeoutException("Service " + ServiceName + " did not reach " + pStatus + " in time.");
                Thread.Sleep(250);
            }
        }

        public void Dispose()
        {
            if (m_Controller != null)
                m_Controller.Dispose();
        }
    }
}
