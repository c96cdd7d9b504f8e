using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Cysaren.ComponentModel;
using Cysaren.ExchangeServerToolbox;
using Cysaren.ServiceProcess;
using Cysaren.Tests.Engine;
using Xunit;

namespace Cysaren.Tests.Agents
{
    /// <summary>
    /// An Exchange 2007/2010 server: the transport stand-in registered, the agents installed and
    /// enabled by ESTAgent.exe (which starts the transport), the service running with the default rules.
    /// </summary>
    public sealed class Exchange2007Server : IDisposable
    {
        private readonly RunningService m_Service;

        public Exchange2007Server()
        {
            AgentProgramTests.Run("edgetransport.exe", "/install");
            AgentProgramTests.Run("ESTAgent.exe", "/install");
            m_Service = new RunningService();
            AgentProgramTests.Run("ESTAgent.exe", "/enable");
        }

        public void Dispose()
        {
            Service.SimpleStopService("MSExchangeTransport");
            AgentProgramTests.Run("ESTAgent.exe", "/uninstall");
            m_Service.Dispose();
        }
    }

    /// <summary>
    /// Mails through the transport stand-in, its agents and the service.
    /// </summary>
    [Collection("Engine")]
    public class AgentMailTests : IClassFixture<Exchange2007Server>
    {
        /// <summary>
        /// Moves the mail pBody (headed by the envelope lines pEnvelope) into the transport's folder
        /// pFolder (Receive or Pickup); gives its outcome file's name and text, and its Message-ID.
        /// </summary>
        static string Transport(string pFolder, string pEnvelope, string pBody, out string pMessageId)
        {
            string mail = EngineMails.Write(pBody, out pMessageId);
            string stem = Path.Combine(Programs.BinFolder, "ExchangeTransport", pFolder, Path.GetFileNameWithoutExtension(mail));
            // Written beside the folder's mails first: a move across file systems is no rename.
            File.WriteAllText(stem + ".tmp", pEnvelope + File.ReadAllText(mail));
            File.Move(stem + ".tmp", stem + ".eml");
            return Programs.Retry(() =>
            {
                string outcome = new[] { ".delivered.eml", ".dropped.eml", ".rejected.txt", ".error.txt" }.Select(e => stem + e).First(File.Exists);
                return Path.GetFileName(outcome).Split('.')[1] + ": " + File.ReadAllText(outcome);
            });
        }

        /// <summary>
        /// The entries of the product's log about the mail pMessageId.
        /// </summary>
        static ESTMailMessage[] LogEntriesOf(string pMessageId)
        {
            return ESTMailMessage.WindowsEventLog.Entries.Cast<EventLogEntry>().Where(e => e.Data != null && e.Data.Length > 0)
                .Select(LogObjectAdapterWindowsEventLog.FromEventLogEntry<ESTMailMessage>).Where(m => m.MessageID == pMessageId).ToArray();
        }

        [Fact]
        public void ReceivedMailIsProcessedOnceAtEndOfData()
        {
            string id;
            string outcome = Transport("Receive", "X-Client-Address: 203.0.113.5\r\n", "Hello Frank, the meeting is at ten.", out id);
            Assert.StartsWith("delivered: X-Sender: erin@example.org\r\nX-Receiver: frank@example.com\r\nFrom: erin@example.org\r\n", outcome);
            Assert.Contains("Message-ID: " + id + "\r\n", outcome);
            ESTMailMessage entry = LogEntriesOf(id).Single();
            Assert.Equal("203.0.113.5", entry.RemoteIP);
            Assert.True(entry.IsSpamScanned && !entry.IsSpam);

            Assert.Equal("rejected: 554 5.7.1 Message refused by the mail filter\r\n", Transport("Receive", "X-Client-Address: 203.0.113.5\r\n", EngineMails.Gtube, out id));
            Assert.True(LogEntriesOf(id).Single().Refused);
            Assert.StartsWith("dropped: X-Sender: erin@example.org\r\nFrom:", Transport("Receive", "X-Client-Address: 203.0.113.5\r\n", EngineMails.Infected, out id));
            Assert.True(LogEntriesOf(id).Single().HasVirus);
        }

        [Fact]
        public void SubmittedMailIsProcessedWithItsSendersAddress()
        {
            string id;
            Assert.StartsWith("delivered: ", Transport("Pickup", "X-Originating-Domain: 198.51.100.7\r\n", "Hello Frank, see you tomorrow.", out id));
            ESTMailMessage entry = LogEntriesOf(id).Single();
            Assert.Equal("198.51.100.7", entry.RemoteIP);
            Assert.Equal(Cysaren.ExchangeServerToolbox.Interfaces.MailDirection.Incoming, entry.MailDirection);
        }
    }
}
