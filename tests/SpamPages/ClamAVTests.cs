using System.Diagnostics;
using System.IO;
using System.Text;
using Cysaren.ExchangeServerToolbox;
using Xunit;

namespace Cysaren.Tests.SpamPages
{
    /// <summary>
    /// J28's ClamAV pieces against clamd and the local signature mirror of tests/servers.sh.
    /// </summary>
    public class ClamAVTests
    {
        const string cMirror = "/tmp/est-clamav/mirror/est.ndb";

        [Fact]
        public void UpdateLoadsTheMirrorsSignaturesIntoClamd()
        {
            Settings.Default.CYSARENFreshclamConfig = "/tmp/est-clamav/freshclam.conf";
            string signatures = File.ReadAllText(cMirror);
            byte[] sample = Encoding.ASCII.GetBytes("EST signature update sample 4711");
            try
            {
                File.AppendAllText(cMirror, "Est-Update-Sample:0:*:" + string.Concat(System.Array.ConvertAll(sample, b => b.ToString("x2"))) + "\n");
                Assert.True(CYSARENClamAVHelper.Instance.UpdateClamAVDialog(false));
                Assert.NotEmpty(CYSARENClamAVHelper.Instance.GetLastDailyUpdate());
                Assert.StartsWith("Est-Update-Sample", Programs.Retry(() => CYSARENClamAVHelper.Instance.Scan(new MemoryStream(sample)) ?? throw new IOException("not found yet")));
            }
            finally
            {
                File.WriteAllText(cMirror, signatures);
                CYSARENClamAVHelper.Instance.UpdateClamAVDialog(false);
            }
        }

        [Fact]
        public void ScannerTestFindsEicarAndVersionIsClamds()
        {
            string message;
            Assert.True(Antivirus.TestVirusScanner(true, out message));
            Assert.StartsWith("Eicar-Test-Signature", message);
            Assert.False(Antivirus.TestVirusScanner(false, out message));

            Process clamd = Process.Start(new ProcessStartInfo("clamd", "--version") { UseShellExecute = false, RedirectStandardOutput = true });
            Assert.Equal(clamd.StandardOutput.ReadToEnd().Trim(), "ClamAV " + CYSARENClamAVHelper.Instance.GetClamAVVersion());
            Assert.True(CYSARENClamAVHelper.Instance.RegisterClamAVDll());
        }
    }
}
