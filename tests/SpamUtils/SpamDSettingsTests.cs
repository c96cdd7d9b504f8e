/*
 * Checks that SpamD's max-children and max-spare values are parsed from, and written into, its
 * parameter string, and that a restarted spamd runs with them.
 */
using System.Linq;
using Cysaren.SpamUtils;
using Xunit;

namespace Cysaren.Tests.SpamUtils
{
    public class SpamDSettingsTests
    {
        [Fact]
        public void ParametersCarryMaxChildrenAndSpare()
        {
            string old = SpamD.Parameters;
            try
            {
                SpamD.Parameters = SpamD.cSpamDParametersKeyDefaultValue;
                // The default parameters carry 12 children and 3 spares.
                Assert.Equal(12, SpamD.MaxChildenValue);
                Assert.Equal(3, SpamD.MaxSpareValue);
                SpamD.MaxChildenValue = 25;
                SpamD.MaxSpareValue = 5;
                // Each setter rewrites its option in the parameter string; the other options stay
                // in place.
                Assert.Equal("--allow-tell --syslog=\"spamdLog.txt\" --max-spare=5 --max-children=25", SpamD.Parameters);
                Assert.Equal(SpamD.DefaultPort, SpamD.ListeningPort);

                // spamd restarted at once runs with the changed parameters.
                SpamD.StoppService();
                SpamD.StartService();
                // The NUL between the two options means they must appear as consecutive arguments
                // of the spamd process.
                Programs.Retry(() => Programs.ProcessesWith("/usr/sbin/spamd", "--max-spare=5\0--max-children=25").Single());
            }
            finally
            {
                SpamD.Parameters = old;
                SpamD.StoppService();
                SpamD.StartService();
            }
        }
    }
}
