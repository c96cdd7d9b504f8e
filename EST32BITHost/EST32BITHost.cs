/*
 * Hosts IApplicationControl over WCF through ESTCommonUtils.HostInstance. Main opens the host and
 * blocks until ShutdownApplication signals the shared event, then closes the host and exits.
 * TestChannel lets a client check the connection, and InvokeMethod runs a static method from an
 * assembly loaded by path.
 */
using System;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
using Cysaren.ServiceModel;

namespace Cysaren.ExchangeServerToolbox
{
    /// <summary>
    /// The product's 32-bit helper program: serves IApplicationControl at ESTCommonUtils.HostInstance
    /// until a client calls ShutdownApplication.
    /// </summary>
    public class EST32BITHost : IApplicationControl
    {
        /// <summary>
        /// Static, so every service instance the host creates signals the same event that Main
        /// waits on.
        /// </summary>
        private static readonly ManualResetEvent ShutdownRequested = new ManualResetEvent(false);

        [STAThread]
        public static void Main()
        {
            ESTCommonUtils.InitializeCysarenUtilsCore();
            using (ServiceHost host = ESTCommonUtils.HostInstance.CreateServiceHost(typeof(EST32BITHost), typeof(IApplicationControl)))
            {
                host.Open();
                ShutdownRequested.WaitOne();
                host.Close();
            }
        }

        public void TestChannel()
        {
        }

        public void InvokeMethod(string pAssemblyPath, string pTypeName, string pMethodName)
        {
            // A missing type throws because throwOnError is true. The method is called with no
            // target and no arguments, so it must be static and parameterless.
            Assembly.LoadFrom(pAssemblyPath).GetType(pTypeName, true).GetMethod(pMethodName).Invoke(null, null);
        }

        public void ShutdownApplication()
        {
            ShutdownRequested.Set();
        }
    }
}
