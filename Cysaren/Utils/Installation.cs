using System;
using System.Runtime.InteropServices;

namespace Cysaren.Utils
{
    /// <summary>
    /// Console helpers for the programs' install switches.
    /// </summary>
    public static class Installation
    {
        [DllImport("kernel32.dll")]
        private static extern bool AttachConsole(int pProcessId);

        [DllImport("kernel32.dll")]
        private static extern bool AllocConsole();

        /// <summary>
        /// Gives a Windows program a console for its output: its parent's, else a new one. Under Mono it has one.
        /// </summary>
        public static void CreateConsoleForWindowsApplication()
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT && !AttachConsole(-1))
                AllocConsole();
        }

        /// <summary>
        /// Waits for Enter, so that the console is not closed before its text is read.
        /// </summary>
        public static void ConsoleAskForOption()
        {
            Console.WriteLine("Press Enter to continue.");
            Console.ReadLine();
        }
    }
}
