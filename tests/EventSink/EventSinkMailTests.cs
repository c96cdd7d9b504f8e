/*
 * Builds an Exchange 2003 style setup around the event sink. The fixture removes the Exchange
 * transport service, registers and installs the sink and the SMTP service, and starts the product
 * service with one extra rule that forwards every mail to a copy address. Tests speak SMTP to port
 * 2025 directly and give each mail a unique Message-ID, then look for that ID among the files in
 * mailroot/Drop. The delivered envelope there carries x-receiver, x-message-status and x-scl lines
 * set from the service's verdict. Dispose undoes the installs, the setting and the extra rule.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using Cysaren.ExchangeServerToolbox;
using Cysaren.ExchangeServerToolbox.RulesEngine;
using Cysaren.ServiceProcess;
using Cysaren.Tests.Engine;
using Cysaren.Utils;
using ServiceControl;
using Xunit;

namespace Cysaren.Tests.EventSink
{
    /// <summary>
    /// An Exchange 2003 server (IIS SMTP stand-in, no Exchange 2007 transport) with the sink
    /// registered and installed as the installer does, SMTPSVC and the service running with a rule
    /// that forwards every mail to copy@example.com, mails from 127.0.0.1 taken as incoming.
    /// </summary>
    public sealed class Exchange2003Server : IDisposable
    {
        private readonly RunningService m_Service;
        /// <summary>
        /// Kept as a field so that Dispose can remove this very rule from the incoming rules.
        /// </summary>
        private readonly Rule m_Forward = new Rule { Name = "copy" };

        public Exchange2003Server()
        {
            try
            {
                // Uninstall throws InvalidOperationException when the service is not installed,
                // which is acceptable here.
                ServiceManager.Uninstall("MSExchangeTransport");
            }
            catch (InvalidOperationException)
            {
            }
            Installation.RegisterAssembly(Path.Combine(Programs.BinFolder, "ESTEventSink.exe"), true);
            EventSinkProgramTests.Run("smtpsvc.exe", "/install");
            EventSinkProgramTests.Run("ESTEventSink.exe", "/install");
            // Lists the loopback address as external, so mails sent from this machine are treated
            // as incoming and the incoming rules apply.
            Settings.Default.JAMIPsFromInsideAsExternal = "127.0.0.1";
            m_Forward.Actions.Add(new ForwardAction { Recipients = "copy@example.com" });
            // The forward rule must be in place before RunningService saves the rules and waits
            // for the service, and SMTPSVC starts last so the service is ready before any mail
            // arrives.
            m_Service = new RunningService(new[] { m_Forward });
            Service.StartService("SMTPSVC");
        }

        public void Dispose()
        {
            // Teardown runs roughly in reverse: the sink and SMTP services go first, then the
            // setting and the extra rule are dropped and saved before the service process is
            // closed.
            EventSinkProgramTests.Run("ESTEventSink.exe", "/uninstall");
            Service.StopService("IISADMIN");
            EventSinkProgramTests.Run("smtpsvc.exe", "/uninstall");
            Settings.Default.JAMIPsFromInsideAsExternal = string.Empty;
            Settings.Default.IncomingRules.Remove(m_Forward);
            Settings.Default.Save(false);
            m_Service.Dispose();
        }
    }

    /// <summary>
    /// Mails sent to the SMTP stand-in go through the OnArrival sink into the service.
    /// </summary>
    [Collection("Engine")]
    public class EventSinkMailTests : IClassFixture<Exchange2003Server>
    {
        /// <summary>
        /// Sends pContent to the SMTP stand-in and gives the envelope lines and content it delivered
        /// to mailroot/Drop, null when it dropped the mail.
        /// </summary>
        static string SendAndGetDelivered(string pContent)
        {
            // A fresh Message-ID per mail is how the delivered file is found again among earlier
            // ones in Drop.
            string id = "<" + Guid.NewGuid() + "@example.org>";
            // Retry waits until the SMTP listener accepts connections.
            using (TcpClient client = Programs.Retry(() => new TcpClient("127.0.0.1", 2025)))
            using (NetworkStream stream = client.GetStream())
            {
                StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                // Code page 28591 is Latin-1, which writes each character up to 255 as a single
                // byte, so the content is sent unchanged.
                StreamWriter writer = new StreamWriter(stream, Encoding.GetEncoding(28591)) { AutoFlush = true, NewLine = "\r\n" };
                // Only one line is read per reply: the greeting and each command's answer are
                // consumed but not checked.
                reader.ReadLine();
                foreach (string command in new[] { "HELO test", "MAIL FROM:<erin@example.org>", "RCPT TO:<frank@example.com>", "DATA" })
                {
                    writer.WriteLine(command);
                    reader.ReadLine();
                }
                // A dot at the start of a line is doubled, as SMTP dot-stuffing requires, and CRLF
                // dot CRLF ends the data.
                writer.Write("Message-ID: " + id + "\r\n" + pContent.Replace("\r\n.", "\r\n..") + "\r\n.\r\n");
                // The reply after the terminating dot must start with 250, meaning the server
                // accepted the mail.
                Assert.StartsWith("250", reader.ReadLine());
                writer.WriteLine("QUIT");
            }
            string drop = Path.Combine(Programs.BinFolder, "mailroot", "Drop");
            // A missing Drop folder, or no file containing the ID, gives null, which is how a
            // dropped mail shows up.
            return Directory.Exists(drop) ? Directory.GetFiles(drop).Select(File.ReadAllText).FirstOrDefault(mail => mail.Contains(id)) : null;
        }

        static string Mail(string pBody)
        {
            // A body that starts with its own Content-Type header continues the header block; any
            // other body is preceded by a blank line that ends the headers.
            return "From: erin@example.org\r\nTo: frank@example.com\r\nSubject: sink test\r\nMIME-Version: 1.0\r\n" + (pBody.StartsWith("Content-Type") ? "" : "\r\n") + pBody;
        }

        [Fact]
        public void SpamGetsTheStatusOfTheSpamRule()
        {
            string delivered = SendAndGetDelivered(Mail(EngineMails.Gtube + "\r\n"));
            Assert.Contains("x-receiver: frank@example.com\r\n", delivered);
            // The status is written as an unsigned number, and a refused spam mail gets SCL 9.
            Assert.Contains("x-message-status: " + (uint)ExchangeMessageStatus.SMTPReject_554_5_7_1_ACCESS_DENIED + "\r\nx-scl: 9\r\n", delivered);
        }

        [Fact]
        public void PlainMailGetsALowSclAndReachesTheRecipientARuleAdded()
        {
            string delivered = SendAndGetDelivered(Mail("Hello Frank, the meeting is at ten.\r\n"));
            // The forward rule's recipient follows the original one, and a passing mail gets SCL
            // 0.
            Assert.Contains("x-receiver: frank@example.com\r\nx-receiver: copy@example.com\r\nx-message-status: " + (uint)ExchangeMessageStatus.Success + "\r\nx-scl: 0\r\n", delivered);
        }

        [Fact]
        public void InfectedMailIsDroppedByTheAntivirusRule()
        {
            Assert.Null(SendAndGetDelivered(Mail(EngineMails.Infected)));
        }

        [Fact]
        public void TnefMailIsConvertedBeforeTheSpamCheck()
        {
            // The file's own Message-ID is removed so the unique one added on sending is the only
            // one; the refuse status shows the content was judged as spam once converted.
            string tnef = File.ReadAllText(TestData.PathOf("tnef.eml")).Replace("Message-ID: <tnef-1@example.org>\r\n", "");
            string delivered = SendAndGetDelivered(tnef);
            Assert.Contains("x-message-status: " + (uint)ExchangeMessageStatus.SMTPReject_554_5_7_1_ACCESS_DENIED + "\r\n", delivered);
        }
    }
}
