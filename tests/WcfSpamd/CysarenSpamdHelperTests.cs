/*
 * Starts the WcfSpamd program, connects to it through CysarenSpamdHelper, scans spam and ham,
 * trains Bayes both ways, then shuts the program down and expects it to exit with code 0.
 */
using System.Diagnostics;
using System.ServiceModel;
using System.Text;
using Cysaren.SpamUtils;
using Cysaren.WcfSpamd;
using Xunit;

namespace Cysaren.Tests.WcfSpamd
{
    public class CysarenSpamdHelperTests
    {
        [Fact]
        public void ProgramServesScanAndTrainingUntilShutdown()
        {
            // The finally block runs before the using disposes the process, so a program that is
            // still running gets killed.
            using (Process program = Programs.Start("Cysaren.WcfSpamd.exe"))
            try
            {
                // The server is set before Instance is first read, so the channel opens to the
                // local program.
                CysarenSpamdHelper.HostInstance.Server = "127.0.0.1";
                // The retry continues until the program answers TestChannel, since it needs time
                // to start listening.
                ICysarenSpamdHelper client = Programs.Retry(() => { ICysarenSpamdHelper channel = CysarenSpamdHelper.Instance; channel.TestChannel(); return channel; });

                SpamTestResults spam = client.SpamTest(Encoding.ASCII.GetBytes(TestData.Read("gtube.eml")));
                Assert.True(spam.Score >= 1000);
                Assert.Contains("GTUBE", spam.TestHits);
                Assert.Contains("X-Spam-Flag: YES", spam.ScannedHeader);
                Assert.True(client.SpamTest(Encoding.ASCII.GetBytes(TestData.Read("plain.eml"))).Score < 5);

                byte[] mail = Encoding.ASCII.GetBytes(TestData.NewMail());
                Assert.True(client.TrainBayes(mail, true, true));
                // Learning the same mail as ham succeeds because the third argument is true.
                Assert.True(client.TrainBayes(mail, false, true));

                client.ShutdownApplication();
                Assert.True(program.WaitForExit(30000));
                // If the exit code is not 0, the program's error and normal output become the
                // failure message.
                Assert.True(program.ExitCode == 0, program.StandardError.ReadToEnd() + program.StandardOutput.ReadToEnd());
            }
            finally
            {
                if (!program.HasExited)
                    program.Kill();
            }
        }
    }
}
