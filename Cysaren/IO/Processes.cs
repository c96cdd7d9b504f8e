using System;
using System.Diagnostics;
using System.IO;

namespace Cysaren.IO
{
    public static class Processes
    {
        public static bool Is64BitProcess
        {
            get { return Environment.Is64BitProcess; }
        }

        /// <summary>
        /// Kills the processes of that name (without ".exe"), also a program that mono runs (named by its command line).
        /// </summary>
        public static void Kill(string pProcessName)
        {
            foreach (Process process in Process.GetProcesses())
            {
                try
                {
                    string cmdLine = "/proc/" + process.Id + "/cmdline";
                    if (String.Equals(process.ProcessName, pProcessName, StringComparison.OrdinalIgnoreCase)
                        || (File.Exists(cmdLine) && Array.Exists(File.ReadAllText(cmdLine).Split('\0'), a => String.Equals(System.IO.Path.GetFileName(a), pProcessName + ".exe", StringComparison.OrdinalIgnoreCase))))
                        process.Kill();
                }
                catch (Exception)
                {
                    // the process ended meanwhile or may not be killed
                }
            }
        }
    }
}
