using System;
using System.Diagnostics;
using System.IO;
using System.IO;

namespace Cysaren.IO
{
    public static class Files
    {
        /// <summary>
        /// Starts a program, or opens a document or URL with its associated program, and returns
        /// without waiting.
        /// </summary>
        public static void Exec(string pFile, string pArguments)
        {
            Exec(pFile, pArguments, 0);
        }

        /// <summary>
        /// As Exec(pFile, pArguments), then waits up to pWaitMilliseconds for it to end.
        /// </summary>
        public static void Exec(string pFile, string pArguments, int pWaitMilliseconds)
        {
            // A verb and a document, as in Exec("open", file), run the verb of the document's
            // association.
            if (!File.Exists(pFile) && File.Exists(pArguments))
            {
                if ((long)WindowsShell.Shell.ShellExecute(IntPtr.Zero, pFile, pArguments, null, null, 1) <= 32)
                    throw new FileNotFoundException("No program is associated with " + pArguments + " for " + pFile + ".", pArguments);
                return;
            }
            ProcessStartInfo info = new ProcessStartInfo(pFile, pArguments);
            info.UseShellExecute = true;
            using (Process process = Process.Start(info))
            {
                if (process != null && pWaitMilliseconds > 0)
                    process.WaitForExit(pWaitMilliseconds);
            }
        }

        /// <summary>
        /// The whole text of a text file.
        /// </summary>
        public static string ReadFromTxtFile(string pFileName)
        {
            return File.ReadAllText(pFileName);
        }
    }
}
