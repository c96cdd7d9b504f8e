/*
 * Checks SpamDTest and SpamAssassinProtocol against the running spamd and against local sockets
 * that either refuse connections or give a scripted reply. The scan test checks the score, hits
 * and headers for a spam and a ham mail. The learn test checks Bayes results. The last two tests
 * check how a refused connection and a non-zero SPAMD response code are reported.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Cysaren.SpamUtils;
using Xunit;

namespace Cysaren.Tests.SpamUtils
{
    public class SpamDTestTests
    {
        [Fact]
        public void ScanGivesScoreHitsAndHeaders()
        {
            SpamDTest test = new SpamDTest("127.0.0.1", SpamD.ListeningPort, null);
            SpamTestResults spam = test.Scan(TestData.Read("gtube.eml"));
            // GTUBE always scores at least 1000.
            Assert.True(spam.Score >= 1000);
            Assert.Contains("GTUBE", spam.TestHits);
            Assert.Contains("X-Spam-Status: Yes", spam.ScannedHeader);
            Assert.Contains("X-Spam-Flag: YES", spam.ScannedMail);

            SpamTestResults ham = test.Scan(TestData.Read("plain.eml"));
            Assert.True(ham.Score < 5);
            // A mail that hits no test gives an empty string, not null.
            Assert.Equal(string.Empty, ham.TestHits);
        }

        [Fact]
        public void LearnAsSpamThenHam()
        {
            string mail = TestData.NewMail();
            Assert.True(SpamDTest.Learn(mail, true));
            // Learning the same mail as ham with the last argument true succeeds, since the
            // earlier spam learning is forgotten first.
            Assert.True(new SpamDTest().Learn(mail, false, true));
            // Without forgetting first, spamd has nothing new to store.
            Assert.False(new SpamDTest().Learn(mail, false, false));
        }

        [Fact]
        public void RefusedConnectionIsASocketException()
        {
            // Port 0 lets the system choose a free port. Stopping the listener straight away
            // leaves nothing listening there, so the connection is refused.
            TcpListener unused = new TcpListener(IPAddress.Loopback, 0);
            unused.Start();
            int port = ((IPEndPoint)unused.LocalEndpoint).Port;
            unused.Stop();
            SpamAssassinProtocol protocol = new SpamAssassinProtocol("127.0.0.1", port);
            Assert.Throws<SocketException>(() => protocol.ExecuteProcess(new SpamAssassinProcessArgs { TextToCheck = "x" }));
        }

        [Fact]
        public void NonZeroAnswerIsAnError()
        {
            TcpListener server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            Thread answer = new Thread(() =>
            {
                using (TcpClient client = server.AcceptTcpClient())
                {
                    // CopyTo returns only when the client closes its sending side, so the reply
                    // goes out after the whole request has been read.
                    client.GetStream().CopyTo(System.IO.Stream.Null);
                    // The status line carries the non-zero code 69 instead of 0.
                    byte[] reply = System.Text.Encoding.ASCII.GetBytes("SPAMD/1.5 69 Service Unavailable: TELL commands are not enabled\r\n");
                    client.GetStream().Write(reply, 0, reply.Length);
                }
            });
            answer.Start();
            SpamAssassinProtocol protocol = new SpamAssassinProtocol("127.0.0.1", ((IPEndPoint)server.LocalEndpoint).Port);
            SpamAssassinTellArgs args = new SpamAssassinTellArgs { TextToCheck = "x" };
            args.SetAction(TellAction.LearnMessageAsSpam);
            // A non-zero code raises ProtocolViolationException, and the code appears in its
            // message.
            ProtocolViolationException error = Assert.Throws<ProtocolViolationException>(() => protocol.ExecuteTell(args));
            Assert.Contains("69", error.Message);
            answer.Join();
            server.Stop();
        }
    }
}
