using System.Diagnostics;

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
            ProcessStartInfo info = new ProcessStartInfo(pFile, pArguments);
            info.UseShellExecute = true;
            using (Process process = Process.Start(info))
            {
                if (process != null && pWaitMilliseconds > 0)
                    process.WaitForExit(pWaitMilliseconds);
            }
        }
    }
}
