using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Cysaren.IO
{
    public static class Processes
    {
        public static bool Is64BitProcess
        {
            get { return Environment.Is64BitProcess; }
        }

        /// <summary>
        /// Ends every process of the program pProcessName (its file name without extension).
        /// </summary>
        public static void Kill(string pProcessName)
        {
            foreach (Process process in Process.GetProcesses())
            {
                using (process)
                {
                    if (process.ProcessName == pProcessName || RunsProgram(process.Id, pProcessName + ".exe"))
                        process.Kill();
                }
            }
        }

        /// <summary>
        /// Under Mono a managed program's process is mono, with the program among its arguments.
        /// </summary>
        private static bool RunsProgram(int pId, string pFileName)
        {
            try
            {
                return File.ReadAllText("/proc/" + pId + "/cmdline").Split('\0').Skip(1)
                    .Any(argument => Path.GetFileName(argument).Equals(pFileName, StringComparison.OrdinalIgnoreCase));
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
