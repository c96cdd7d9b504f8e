using System.ServiceProcess;
using Cysaren.ServiceProcess;
using Cysaren.SpamUtils;
using Xunit;

// The test below stops the spamd that the other tests use, so the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Cysaren.Tests.SpamUtils
{
    public class SpamDServiceTests
    {
        /// <summary>
        /// Needs spamd registered as SpamdServiceControl (tests/servers.sh); leaves it running.
        /// </summary>
        [Fact]
        public void ScanRetryStartsTheStoppedDisabledSpamdService()
        {
            try
            {
                SpamD.StoppService();
                Service.SetServiceStartMode(SpamD.cSpamDServiceName, ServiceStartMode.Disabled);
                Assert.Equal(ServiceControllerStatus.Stopped, Service.GetServiceStatus(SpamD.cSpamDServiceName));

                SpamTestResults result = new SpamDTest("127.0.0.1", SpamD.ListeningPort, null).Scan(TestData.Read("gtube.eml"));
                Assert.True(result.Score >= 1000);
                Assert.Equal(ServiceControllerStatus.Running, Service.GetServiceStatus(SpamD.cSpamDServiceName));
                Assert.False(Service.IsServiceDisabled(SpamD.cSpamDServiceName));
            }
            finally
            {
                SpamD.StartService();
            }
        }
    }
}
