using System.Net;
using System.Reflection;
using System.Text;
using Cysaren.ExchangeServerToolbox;
using Cysaren.ExchangeServerToolbox.Agent;
using Cysaren.ExchangeServerToolbox.Interfaces;
using Cysaren.Utils;
using Microsoft.Exchange.Data.Transport;
using Microsoft.Exchange.Data.Transport.Smtp;
using Xunit;

namespace Cysaren.Tests.Agents
{
    /// <summary>
    /// The agents' rules on a mail of the transport: the sender's address of a submitted mail, and the
    /// service's results written back into the mail.
    /// </summary>
    public class Exchange2007MessageTests
    {
        static MailItem NewMailItem(DeliveryMethod pDeliveryMethod = DeliveryMethod.Smtp, string pOriginatingDomain = "example.org")
        {
            // The raw message is plain ASCII with CRLF line ends; the envelope sender and one
            // recipient match its headers, and only the delivery method and originating domain
            // vary between tests.
            MailItem item = new MailItem(Encoding.ASCII.GetBytes("From: erin@example.org\r\nTo: frank@example.com\r\nSubject: write back\r\nMessage-ID: <wb@example.org>\r\n\r\nHello.\r\n"),
                new RoutingAddress("erin@example.org"), pDeliveryMethod, pOriginatingDomain);
            item.Recipients.Add(new RoutingAddress("frank@example.com"));
            return item;
        }

        static string RemoteEndPointOf(MailItem pItem)
        {
            // GetRemoteEndPoint is private and static, so it is reached by name through
            // reflection; renaming it breaks this test only at run time.
            MethodInfo method = typeof(ESTBackupAndProcessAgentOnSubmittedMessage).GetMethod("GetRemoteEndPoint", BindingFlags.NonPublic | BindingFlags.Static);
            return method.Invoke(null, new object[] { pItem }).ToString();
        }

        [Fact]
        public void SubmittedMailTakesTheStoredAddressElseDnsElseTheLiteralElseAFallback()
        {
            MailItem received = NewMailItem();
            received.Properties.Add(AngentsShared.cRemoteEndPoint, "203.0.113.5");
            // An address stored on the mail under cRemoteEndPoint is taken first, and every result
            // carries port 0.
            Assert.Equal("203.0.113.5:0", RemoteEndPointOf(received));
            Assert.Equal("127.0.0.1:0", RemoteEndPointOf(NewMailItem(DeliveryMethod.ExchangeRpc, "localhost")));
            Assert.Equal("198.51.100.7:0", RemoteEndPointOf(NewMailItem(DeliveryMethod.ExchangeRpc, "198.51.100.7")));
            Assert.Equal("127.0.0.3:0", RemoteEndPointOf(NewMailItem(DeliveryMethod.ExchangeRpc, "nowhere.invalid")));
            Assert.Equal("127.0.0.2:0", RemoteEndPointOf(NewMailItem(DeliveryMethod.SmtpRelayToTransportSiteGroup)));
        }

        [Fact]
        public void RejectRecipientsContentAndDropAreWrittenIntoTheMail()
        {
            ReceiveMessageEventSource source = new ReceiveMessageEventSource();
            MailItem item = NewMailItem();
            using (Exchange2007Message message = new Exchange2007Message(item, new IPEndPoint(IPAddress.Loopback, 25), source))
            {
                message.CustomSMTPResponse = "Refusé";
                message.MessageStatus = (uint)ExchangeMessageStatus.SMTPReject_554_5_7_1_ACCESS_DENIED;
                // The custom response is reduced to ASCII, so "é" becomes "?", and each reject
                // status puts its own code in front of the same text.
                Assert.Equal("554 5.7.1 Refus?", source.Rejected.ToString());
                message.MessageStatus = (uint)ExchangeMessageStatus.SMTPReject_554_5_0_0_Sender_OU_Banned;
                Assert.Equal("554 5.0.0 Refus?", source.Rejected.ToString());

                message.SMTPRecipients = new StringCollectionEx(new[] { "gina@example.com", "hank@example.com" });
                message.AddRCPT(new[] { "ivy@example.com" }, true);
                // AddRCPT appends to the recipients already set rather than replacing them, and
                // the mail item's own recipient list follows, holding 3.
                Assert.Equal("gina@example.com;hank@example.com;ivy@example.com", message.SMTPRecipients.ToString(";"));
                Assert.Equal(3, item.Recipients.Count);

                // Only the first 25 bytes are taken: "Subject: changed" (16), CRLF (18), CRLF
                // (20), "Hi." (23), CRLF (25), so "unused" is dropped.
                message.SetContentByteArray(Encoding.ASCII.GetBytes("Subject: changed\r\n\r\nHi.\r\nunused"), 25);
                Assert.Equal("changed", item.Message.Subject);
                Assert.Equal(25, message.ContentByteArray.Length);

                message.MessageStatus = (uint)ExchangeMessageStatus.SMTP_ACCEPT_DROP;
                // A drop status removes every recipient from the mail item.
                Assert.Equal(0, item.Recipients.Count);
            }
            // A mail submitted over RPC, with no endpoint and no event source, must throw when
            // given an SMTP reject status.
            using (Exchange2007Message submitted = new Exchange2007Message(NewMailItem(DeliveryMethod.ExchangeRpc), null, null))
                Assert.Throws<ExchangeMessageException>(() => submitted.MessageStatus = (uint)ExchangeMessageStatus.SMTPReject_554_5_7_1_ACCESS_DENIED);
        }
    }
}
