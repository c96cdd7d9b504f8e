using System;
using System.IO;
using System.ServiceProcess;
using Cysaren.ServiceProcess;

namespace Cysaren.Tests
{
    /// <summary>
    /// Handles /install and /uninstall as ESTService.exe does; as the service it writes start and stop to TestService.log.
    /// </summary>
    class TestService : ServiceBase
    {
        static readonly string cLog = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TestService.log");

        public TestService()
        {
            ServiceName = "CysarenTestService";
        }

        protected override void OnStart(string[] args)
        {
            File.AppendAllText(cLog, "start\n");
        }

        protected override void OnStop()
        {
            File.AppendAllText(cLog, "stop\n");
        }

        static void Main()
        {
            ServiceInstallResult result = Service.HandleServiceExeParams();
            Console.Write(result);
            if (result == ServiceInstallResult.NoInstallParameter)
                Run(new TestService());
        }
    }
}
