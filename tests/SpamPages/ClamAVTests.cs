using Cysaren.ExchangeServerToolbox;
using Xunit;

namespace Cysaren.Tests.SpamPages
{
    /// <summary>
    /// The antivirus page's scanner test without ClamAV, and the ClamAV registration, against clamd of tests/servers.sh.
    /// </summary>
    public class ClamAVTests
    {
        [Fact]
        public void ScannerTestWithoutClamAVFindsNothingAndClamAVRegisters()
        {
            string message;
            Assert.False(Antivirus.TestVirusScanner(false, out message));
            Assert.True(CYSARENClamAVHelper.Instance.RegisterClamAVDll());
        }
    }
}
