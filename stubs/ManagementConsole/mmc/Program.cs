// Stand-in for MMC 3.0: mmc.exe, opens the .msc file given as its argument in the console window.
using System;
using Microsoft.ManagementConsole.Advanced;

namespace Microsoft.ManagementConsole
{
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: mmc.exe file.msc");
                return 1;
            }
            return ConsoleWindow.Run(args[0]) ? 0 : 1;
        }
    }
}
