using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

namespace Cysaren.Tests
{
    /// <summary>
    /// Starts the product's programs from bin/ under Mono, as their README commands do.
    /// </summary>
    static class Programs
    {
        public static string BinFolder
        {
            get { return Path.GetDirectoryName(new Uri(typeof(Programs).Assembly.CodeBase).LocalPath); }
        }

        public static Process Start(string pExe, string pArguments = "")
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(BinFolder, pExe) + "\" " + pArguments);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            info.RedirectStandardInput = true;
            info.WorkingDirectory = BinFolder;
            return Process.Start(info);
        }

        /// <summary>
        /// The processes whose command line holds all of pParts.
        /// </summary>
        public static int[] ProcessesWith(params string[] pParts)
        {
            return Directory.GetDirectories("/proc").Select(d => Path.GetFileName(d)).Where(d => d.All(char.IsDigit))
                .Where(id => { try { string line = File.ReadAllText("/proc/" + id + "/cmdline"); return pParts.All(line.Contains); } catch (IOException) { return false; } })
                .Select(int.Parse).ToArray();
        }

        /// <summary>
        /// Runs xdotool (the X display's mouse and keys) and gives what it printed.
        /// </summary>
        public static string XDoTool(string pArguments)
        {
            ProcessStartInfo info = new ProcessStartInfo("xdotool", pArguments);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            using (Process xdotool = Process.Start(info))
            {
                string output = xdotool.StandardOutput.ReadToEnd();
                xdotool.WaitForExit();
                return output;
            }
        }

        /// <summary>
        /// Calls pAction until it stops throwing, for up to 90 s (a program's first window may be slow).
        /// </summary>
        public static T Retry<T>(Func<T> pAction)
        {
            DateTime end = DateTime.Now.AddSeconds(90);
            while (true)
            {
                try
                {
                    return pAction();
                }
                catch (Exception)
                {
                    if (DateTime.Now > end)
                        throw;
                }
                Thread.Sleep(500);
            }
        }
    }
}
