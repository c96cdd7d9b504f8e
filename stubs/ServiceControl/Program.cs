// Command line of the service control manager stand-in (ServiceManager).
using System;
using System.Linq;
using System.ServiceProcess;

namespace ServiceControl
{
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("ServiceControl.exe install <name> <command line> [Automatic|Manual|Disabled] [DependOnService ...]");
                Console.WriteLine("ServiceControl.exe uninstall|start|stop|status <name>");
                return 1;
            }
            try
            {
                switch (args[0])
                {
                    case "install":
                        ServiceStartMode startMode = args.Length > 3 ? (ServiceStartMode)Enum.Parse(typeof(ServiceStartMode), args[3], true) : ServiceStartMode.Manual;
                        ServiceManager.Install(args[1], args[1], args[2], startMode, null, args.Skip(4).ToArray());
                        break;
                    case "uninstall":
                        ServiceManager.Uninstall(args[1]);
                        return 0;
                    case "start":
                        ServiceManager.Start(args[1]);
                        break;
                    case "stop":
                        ServiceManager.Stop(args[1]);
                        break;
                }
                Console.WriteLine(args[1] + ": " + ServiceManager.GetStatus(args[1]));
                return 0;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
                return 1;
            }
        }
    }
}
