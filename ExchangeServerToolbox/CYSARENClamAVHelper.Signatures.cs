using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;

namespace Cysaren.ExchangeServerToolbox
{
    /// <summary>
    /// ClamAV's version and signatures, as the antivirus page and the installer show and update them.
    /// </summary>
    public partial class CYSARENClamAVHelper
    {
        /// <summary>
        /// How long freshclam may take.
        /// </summary>
        private static readonly TimeSpan cUpdateTimeout = TimeSpan.FromMinutes(5);

        /// <summary>
        /// The version of clamd ("1.4.6" of "ClamAV 1.4.6/27000/date").
        /// </summary>
        public string GetClamAVVersion()
        {
            return Command("VERSION").Split('/')[0].Replace("ClamAV ", string.Empty);
        }

        /// <summary>
        /// When the signatures were last updated: the time of the newest file in freshclam's database folder.
        /// </summary>
        public string GetLastDailyUpdate()
        {
            string folder = File.ReadAllLines(Settings.Default.CYSARENFreshclamConfig).Select(l => l.Trim().Split(new[] { ' ', '\t' }, 2))
                .Where(l => l[0] == "DatabaseDirectory" && l.Length == 2).Select(l => l[1].Trim()).FirstOrDefault() ?? "/var/lib/clamav";
            return new DirectoryInfo(folder).GetFiles().Max(f => f.LastWriteTime).ToString();
        }

        /// <summary>
        /// ClamAV is reached through clamd, where nothing is to be registered: true when clamd answers.
        /// </summary>
        public bool RegisterClamAVDll()
        {
            return Command("PING") == "PONG";
        }

        /// <summary>
        /// Updates the signatures: runs freshclam with CYSARENFreshclamConfig (pShowWindow: in a
        /// window of its own), waits up to cUpdateTimeout (else TimeoutException) and has clamd load
        /// them. True when freshclam succeeded.
        /// </summary>
        public bool UpdateClamAVDialog(bool pShowWindow)
        {
            ProcessStartInfo info = new ProcessStartInfo("freshclam", "--config-file=\"" + Settings.Default.CYSARENFreshclamConfig + "\"");
            info.UseShellExecute = false;
            info.CreateNoWindow = !pShowWindow;
            using (Process freshclam = Process.Start(info))
            {
                if (!freshclam.WaitForExit((int)cUpdateTimeout.TotalMilliseconds))
                {
                    freshclam.Kill();
                    throw new TimeoutException("freshclam took longer than " + cUpdateTimeout);
                }
                // 1: the signatures were up to date
                if (freshclam.ExitCode > 1)
                    return false;
            }
            Command("RELOAD");
            return true;
        }

        /// <summary>
        /// clamd's answer to a command.
        /// </summary>
        private static string Command(string pCommand)
        {
            using (TcpClient client = new TcpClient(Settings.Default.CYSARENClamAVServer, Settings.Default.CYSARENClamAVPort))
            using (NetworkStream stream = client.GetStream())
            {
                byte[] command = Encoding.ASCII.GetBytes("z" + pCommand + "\0");
                stream.Write(command, 0, command.Length);
                return new StreamReader(stream, Encoding.ASCII).ReadToEnd().TrimEnd('\0');
            }
        }
    }
}
