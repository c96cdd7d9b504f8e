using System.IO;
using System.Threading;
using Cysaren.IO;

namespace Cysaren.ExchangeServerToolbox
{
    /// <summary>
    /// Checks that the virus scanner works, with the EICAR test file.
    /// </summary>
    public static class Antivirus
    {
        /// <summary>
        /// The message when the test file was gone before ClamAV could scan it.
        /// </summary>
        public const string cTestFileDeleted = "The file to be scanned with ClamAV may be already deleted by the installed antivirus";

        private const string cEicar = @"X5O!P%@AP[4\PZX54(P^)7CC)7}$EICAR-STANDARD-ANTIVIRUS-TEST-FILE!$H+H*";

        /// <summary>
        /// Writes the EICAR test file and has it found: by ClamAV (pUseClamAV), else by the
        /// antivirus installed on the server, which removes it. True when it was found; pMessage
        /// tells ClamAV's answer or what happened.
        /// </summary>
        public static bool TestVirusScanner(bool pUseClamAV, out string pMessage)
        {
            using (TempFile file = new TempFile())
            {
                File.WriteAllText(file.FilePath, cEicar);
                // time for an on-access scanner to remove it
                Thread.Sleep(1000);
                bool removed = !File.Exists(file.FilePath);
                if (!pUseClamAV || removed)
                {
                    pMessage = removed ? cTestFileDeleted : string.Empty;
                    return removed && !pUseClamAV;
                }
                using (FileStream stream = File.OpenRead(file.FilePath))
                    pMessage = CYSARENClamAVHelper.Instance.Scan(stream) ?? string.Empty;
                return pMessage.Length > 0;
            }
        }
    }
}
