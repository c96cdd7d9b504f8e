/*
 * Runs the product service as a separate process with freshly written incoming rules, shared by
 * every test in the class through an xUnit class fixture. Test mails are handed to it over the
 * client channel. Each mail is written to a file and processed in client-log mode, then checked
 * twice: through the status and SMTP response set on the MessageFromFile, and through the log
 * entry found by its Message-ID. The cases are a spam test mail refused by the default spam rule,
 * an infected mail aborted by the antivirus rule, a plain mail that passes, and a mail without
 * recipients that fails.
 */
using System;
using System.Diagnostics;
using Cysaren.ExchangeServerToolbox;
using Cysaren.ExchangeServerToolbox.Interfaces;
using Cysaren.ExchangeServerToolbox.RulesEngine;
using Xunit;

namespace Cysaren.Tests.Engine
{
    /// <summary>
    /// The product's service (ESTService.exe /noservice) with the default rules of an install.
    /// </summary>
    public sealed class RunningService : IDisposable
    {
        private readonly Process m_Service;

        public RunningService()
            : this(new Rule[0])
        {
        }

        /// <summary>
        /// The service with pRules after the default rules.
        /// </summary>
        internal RunningService(Rule[] pRules)
        {
            // Clearing first leaves exactly the two default rules followed by pRules, and they are
            // saved before the process starts so it finds them in the settings file.
            Settings.Default.IncomingRules.Clear();
            Settings.Default.IncomingRules.CreateDefaultAntivirusRule(Settings.Default);
            Settings.Default.IncomingRules.CreateDefaultSpamRules(Settings.Default);
            Array.ForEach(pRules, Settings.Default.IncomingRules.Add);
            Settings.Default.Save(false);
            m_Service = Programs.Start("ESTService.exe", "/noservice");
            // Blocks until the service takes a mail, so tests using the fixture never race its
            // startup.
            ServiceTests.ProcessPlainMail();
        }

        public void Dispose()
        {
            // In /noservice mode the process ends only when its dialog is closed.
            ServiceTests.CloseDialog(m_Service);
            m_Service.Dispose();
        }
    }

    /// <summary>
    /// Mails handed to the running service through MessageFromFile, as the admin dialog replays
    /// them; each comes from outside, so the incoming rules apply.
    /// </summary>
    [Collection("Engine")]
    public class ProcessingTests : IClassFixture<RunningService>
    {
        /// <summary>
        /// pTo defaults to a single To header; passing an empty string produces a mail with no
        /// recipient.
        /// </summary>
        static MessageFromFile Process(string pBody, out string pMessageId, string pTo = "To: frank@example.com\r\n")
        {
            MessageFromFile mail = new MessageFromFile(EngineMails.Write(pBody, out pMessageId, pTo));
            ESTClientCannel.ProcessMessage(mail, ProcessMode.ClientLog);
            return mail;
        }

        [Fact]
        public void SpamIsRefusedByTheDefaultSpamRule()
        {
            string id;
            using (MessageFromFile mail = Process(EngineMails.Gtube, out id))
            {
                Assert.Equal(ExchangeMessageStatus.SMTPReject_554_5_7_1_ACCESS_DENIED, (ExchangeMessageStatus)mail.MessageStatus);
                Assert.Equal("Message refused by the mail filter", mail.CustomSMTPResponse);
            }
            // The log entry is looked up by the Message-ID that EngineMails.Write put into the
            // mail.
            ESTMailMessage entry = EngineMails.LogEntryOf(id);
            Assert.True(entry.IsSpam && entry.IsSpamScanned && entry.Refused);
            Assert.True(entry.SpamScore >= 1000);
            Assert.Contains("GTUBE", entry.SpamReport);
            Assert.Equal(MailDirection.Incoming, entry.MailDirection);
            Assert.Equal("erin@example.org", entry.Sender);
            Assert.Equal("frank@example.com", entry.SMTPRecipientsDisplay);
            Assert.Equal(EventLogEntryType.Information, entry.LogType);
            // The event log entry's InstanceId must equal the ID derived from the entry's log
            // source.
            Assert.Equal(Cysaren.ComponentModel.Log.GetEventSourceID(entry.LogSource), entry.EventLogEntry.InstanceId);
        }

        [Fact]
        public void InfectedMailIsDeliveredToNobody()
        {
            string id;
            using (MessageFromFile mail = Process(EngineMails.Infected, out id))
                Assert.Equal(ExchangeServer.Version == ExchangeServerVersion.Exchange2003 ? ExchangeMessageStatus.AbortDelivery : ExchangeMessageStatus.SMTP_ACCEPT_DROP, (ExchangeMessageStatus)mail.MessageStatus);
            ESTMailMessage entry = EngineMails.LogEntryOf(id);
            Assert.True(entry.HasVirus && entry.DeliveryAbort);
            Assert.StartsWith("Eicar-Test-Signature", entry.VirusName);
            Assert.Contains("Eicar-Test-Signature", entry.LogMessage);
        }

        [Fact]
        public void PlainMailPasses()
        {
            string id;
            using (MessageFromFile mail = Process("Hello Frank, the meeting is at ten.", out id))
                Assert.Equal(ExchangeMessageStatus.Success, (ExchangeMessageStatus)mail.MessageStatus);
            ESTMailMessage entry = EngineMails.LogEntryOf(id);
            Assert.True(entry.IsSpamScanned);
            Assert.False(entry.IsSpam || entry.HasVirus || entry.Refused || entry.DeliveryAbort);
            // A plain mail is still scored, only below 5.
            Assert.True(entry.SpamScore < 5);
        }

        [Fact]
        public void MailWithoutRecipientsFailsAndIsLoggedAsError()
        {
            string id = null;
            // EngineMails.Write assigns id before processing throws, so the lookup below still has
            // it.
            ExchangeMessageException error = Assert.Throws<ExchangeMessageException>(() => Process("Hello nobody.", out id, string.Empty));
            Assert.Equal("The message has no recipients", error.Message);
            Assert.Equal(EventLogEntryType.Error, EngineMails.LogEntryOf(id).LogType);
        }
    }
}
