/*
 * Resends test mails with ESTCommonUtils.ResendMessage and ResendMessageAsAttachment, then finds
 * them in the maildir the SMTP sink writes by matching the X-RcptTo header it adds. Each send uses
 * a new random recipient, so mails from earlier runs never match. Resending as is keeps the
 * original From and subject. Resending as an attachment wraps the original as a message part under
 * a new text and HTML body. A file that is not a mail must raise an error box and send nothing;
 * CloseMessageBox finds and closes that box from another thread.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Cysaren.ExchangeServerToolbox;
using MimeKit;
using Xunit;

namespace Cysaren.Tests.Core
{
    /// <summary>
    /// Resends through the SMTP sink of tests/servers.sh, which CysarenSMTPClient's default server
    /// (localhost:25) reaches, and which keeps each mail in the maildir /tmp/est-smtp.
    /// </summary>
    public class ResendTests
    {
        [Fact]
        public void ResendsAMailAsItIsAndAsAnAttachment()
        {
            string recipient = NewRecipient();
            ESTCommonUtils.ResendMessage(TestData.PathOf("plain.eml"), recipient);
            MimeMessage resent = Programs.Retry(() => ReceivedBy(recipient));
            // X-MailFrom records the envelope sender, which is the postmaster address whatever the
            // header From says.
            Assert.Equal("postmaster@example.com", resent.Headers["X-MailFrom"]);
            Assert.Equal("carol@example.org", resent.From.Mailboxes.Single().Address);
            Assert.Equal("Lunch on Friday", resent.Subject);
            Assert.Contains("shall we meet for lunch", resent.TextBody);

            recipient = NewRecipient();
            ESTCommonUtils.ResendMessageAsAttachment(TestData.PathOf("plain.eml"), recipient);
            MimeMessage outer = Programs.Retry(() => ReceivedBy(recipient));
            Assert.Equal("postmaster@example.com", outer.Headers["X-MailFrom"]);
            Assert.Equal("carol@example.org", outer.From.Mailboxes.Single().Address);
            Assert.Equal(recipient, outer.To.Mailboxes.Single().Address);
            // Resent-From holds the bare local part, while From still names the original author.
            Assert.Equal("postmaster", outer.Headers["Resent-From"]);
            Assert.EndsWith("Lunch on Friday", outer.Subject);
            Assert.Contains("carol@example.org", outer.TextBody);
            Assert.Contains("carol@example.org", outer.HtmlBody);
            // Exactly one attached message must be present, and it keeps the original Message-ID
            // and body.
            MessagePart original = outer.BodyParts.OfType<MessagePart>().Single();
            Assert.Equal("lunch42@example.org", original.Message.MessageId);
            Assert.Contains("shall we meet for lunch", original.Message.TextBody);

            // A mail without To (its recipients in Bcc) is resent as an attachment too.
            string bccOnly = Path.GetTempFileName();
            // Replacing the header name at a line start turns To into Bcc, leaving the mail with
            // no visible recipients.
            File.WriteAllText(bccOnly, TestData.Read("plain.eml").Replace("\nTo:", "\nBcc:"));
            recipient = NewRecipient();
            ESTCommonUtils.ResendMessageAsAttachment(bccOnly, recipient);
            Assert.Equal("lunch42@example.org", Programs.Retry(() => ReceivedBy(recipient)).BodyParts.OfType<MessagePart>().Single().Message.MessageId);
            File.Delete(bccOnly);
        }

        [Fact]
        public void AFileThatIsNoMailIsReportedAndNotSent()
        {
            string recipient = NewRecipient(), file = Path.GetTempFileName();
            File.WriteAllText(file, "just some words\nno mail here\n");
            Assert.Equal("Error", CloseMessageBox(() => ESTCommonUtils.ResendMessage(file, recipient)));
            Assert.Equal("Error", CloseMessageBox(() => ESTCommonUtils.ResendMessageAsAttachment(file, recipient)));
            // Nothing may reach the sink for this recipient, so the lookup throws instead of
            // returning a mail.
            Assert.Throws<FileNotFoundException>(() => ReceivedBy(recipient));
            File.Delete(file);
        }

        static string NewRecipient()
        {
            // The GUID in "N" format is 32 hex digits without dashes, which keeps the local part a
            // plain token.
            return "r" + Guid.NewGuid().ToString("N") + "@example.com";
        }

        static MimeMessage ReceivedBy(string pRecipient)
        {
            // Scans every file under the maildir on each call; because Retry calls this
            // repeatedly, FileNotFoundException also serves as the not-there-yet signal.
            foreach (string file in Directory.GetFiles("/tmp/est-smtp", "*", SearchOption.AllDirectories))
            {
                MimeMessage message = MimeMessage.Load(file);
                if (message.Headers["X-RcptTo"] == pRecipient)
                    return message;
            }
            throw new FileNotFoundException("No mail for " + pRecipient);
        }

        /// <summary>
        /// Runs pAction, which must show a message box, closes the box and returns its caption.
        /// </summary>
        static string CloseMessageBox(Action pAction)
        {
            // The action runs on its own thread because the message box blocks its caller until it
            // is closed.
            Thread thread = new Thread(() => pAction());
            thread.Start();
            string caption = Programs.Retry(() =>
            {
                // First throws while no form is open, which makes Retry poll; Invoke is needed
                // because the form belongs to the other thread.
                Form box = Application.OpenForms.Cast<Form>().First();
                box.Invoke((Action)box.Close);
                return box.Text;
            });
            // Once its box is closed, the action must return within ten seconds.
            Assert.True(thread.Join(10000));
            return caption;
        }
    }
}
