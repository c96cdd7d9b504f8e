// Stand-in for MMC 3.0: mmc.exe, opens the .msc file given as its argument in the console window;
// /register records the .msc association (as Windows holds it) that opens such files with it.
using System;
using System.Reflection;
using Microsoft.ManagementConsole.Advanced;
using Microsoft.Win32;

namespace Microsoft.ManagementConsole
{
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            if (args.Length == 1 && args[0] == "/register")
            {
                using (RegistryKey extension = Registry.ClassesRoot.CreateSubKey(".msc"))
                    extension.SetValue(string.Empty, "MSCFile");
                using (RegistryKey command = Registry.ClassesRoot.CreateSubKey(@"MSCFile\shell\open\command"))
                    command.SetValue(string.Empty, "mono \"" + Assembly.GetExecutingAssembly().Location + "\" \"%1\"");
                return 0;
            }
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: mmc.exe file.msc | /register");
                return 1;
            }
            return ConsoleWindow.Run(args[0]) ? 0 : 1;
        }
    }
}
