/*
 * Builds a MailMsg the way smtpsvc.exe fills it and checks that Exchange2003Message reads and
 * writes its properties, recipients and content through it. NewMailMsg first writes the raw
 * content, then puts the string properties and a zero status, and finally adds the recipients as
 * one list. Every test wraps that message and disposes the wrapper when done.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Cysaren.ExchangeServerToolbox;
using Cysaren.ExchangeServerToolbox.EventSinks.Transport.EventWrappers;
using Cysaren.ExchangeServerToolbox.Interfaces;
using Cysaren.Utils;
using Microsoft.Exchange.Transport.EventInterop;
using Xunit;

namespace Cysaren.Tests.EventSink
{
    /// <summary>
    /// Exchange2003Message over a MailMsg of the IIS SMTP stand-in, filled as smtpsvc.exe fills it.
    /// </summary>
    public class Exchange2003MessageTests
    {
        /// <summary>
        /// All strings go through this one encoding, and the TNEF test turns file bytes into a
        /// string and back through it, relying on each byte mapping to one character and back.
        /// </summary>
        static readonly Encoding Latin1 = Encoding.GetEncoding(28591);

        internal static MailMsg NewMailMsg(string pContent, string pSender, params string[] pRecipients)
        {
            MailMsg msg = new MailMsg();
            uint written;
            byte[] content = Latin1.GetBytes(pContent);
            msg.WriteContent(0, (uint)content.Length, out written, content, null);
            // With a null sender this property is never put, which the fallback test uses to make
            // the wrapper read the From header instead.
            if (pSender != null)
                PutString(msg, 4098, pSender);
            PutString(msg, 4129, "Hello");
            PutString(msg, 4128, "<m1@example.org>");
            // This four-byte zero is what MessageStatus reads, as the later GetDWORD with the same
            // id shows.
            msg.PutProperty(4116, 4, BitConverter.GetBytes(0u));
            IMailMsgRecipientsAdd recipients;
            // Recipients are added to a new list, and WriteList then writes that list to the
            // message as a whole.
            msg.AllocNewList(out recipients);
            foreach (string recipient in pRecipients)
            {
                uint index;
                recipients.AddSMTPRecipient(recipient, out index);
            }
            msg.WriteList(recipients);
            return msg;
        }

        static void PutString(MailMsg pMsg, uint pPropId, string pValue)
        {
            // Strings are stored with a trailing zero counted in the length, so "Hello" becomes
            // six bytes.
            byte[] value = Latin1.GetBytes(pValue + "\0");
            pMsg.PutProperty(pPropId, (uint)value.Length, value);
        }

        [Fact]
        public void PropertiesStatusAndSclAreReadAndWritten()
        {
            using (Exchange2003Message msg = new Exchange2003Message(NewMailMsg("Subject: Hello\r\n\r\nx\r\n", "erin@example.org", "bob@example.com")))
            {
                Assert.Equal("Hello", msg.Rfc822MsgSubject);
                Assert.Equal("<m1@example.org>", msg.MessageID);
                Assert.Equal("erin@example.org", msg.SenderAddressSMTP);
                // NewMailMsg never puts a remote address, so this value comes from the MailMsg
                // itself.
                Assert.Equal("127.0.0.2", msg.RemoteIp);
                // HrCatStatus was never put, so reading it throws instead of giving a default.
                Assert.Throws<PropertyAccessor.PropNotSetException>(() => msg.HrCatStatus);

                Assert.Equal(0, msg.SCLValue);
                msg.SCLValue = 7;
                Assert.Equal(7, msg.SCLValue);

                msg.MessageStatus = (uint)ExchangeMessageStatus.SpamMail;
                msg.MessageStatus = (uint)ExchangeMessageStatus.Custom;
                // The test expects the first status written to stay: writing Custom afterwards
                // leaves SpamMail, both through the property and through the raw DWORD.
                Assert.Equal((uint)ExchangeMessageStatus.SpamMail, msg.MessageStatus);
                Assert.Equal((uint)ExchangeMessageStatus.SpamMail, msg.GetDWORD(4116));
            }
        }

        [Fact]
        public void SenderFallsBackToTheFirstAddressOfTheFromHeader()
        {
            string mail = "From: \"Alice A.\" <alice@example.org>, carol@example.org\r\nSubject: Hello\r\n\r\nFrom: nobody@example.net\r\n";
            using (Exchange2003Message msg = new Exchange2003Message(NewMailMsg(mail, null, "bob@example.com")))
            {
                // Only the first address of the header counts, and without its display name; the
                // From line in the body is not read.
                Assert.Equal("alice@example.org", msg.SenderAddressSMTP);
            }
        }

        [Fact]
        public void RecipientsAreListedAddedAndReplaced()
        {
            using (Exchange2003Message msg = new Exchange2003Message(NewMailMsg("Subject: x\r\n\r\nx\r\n", "erin@example.org", "bob@example.com", "carol@example.com")))
            {
                Assert.Equal(new[] { "bob@example.com", "carol@example.com" }, msg.SMTPRecipients.Cast<string>());

                // With true, the address is added to the existing recipients, trimmed of its
                // spaces; with false, below, the given addresses replace the whole list.
                msg.AddRCPT(new[] { " dave@example.com " }, true);
                Assert.Equal(new[] { "bob@example.com", "carol@example.com", "dave@example.com" }, msg.SMTPRecipients.Cast<string>());

                msg.AddRCPT(new[] { "erin@example.com" }, false);
                Assert.Equal(new[] { "erin@example.com" }, msg.SMTPRecipients.Cast<string>());
                Assert.Equal(1u, msg.Recipients.Count);

                msg.SMTPRecipients = new StringCollectionEx(new[] { "frank@example.com", "gina@example.com" });
                Assert.Equal(new[] { "frank@example.com", "gina@example.com" }, msg.SMTPRecipients.Cast<string>());
            }
        }

        [Theory]
        [InlineData(2048)]
        [InlineData(2500)]
        public void ContentIsReadWholeAndReplaced(int pLength)
        {
            // The header is 14 characters, so the content is exactly pLength long; 2048 and 2500
            // both divide by 1024 to an InternalSize of 2.
            string content = "Subject: x\r\n\r\n" + new string('a', pLength - 14);
            using (Exchange2003Message msg = new Exchange2003Message(NewMailMsg(content, "erin@example.org", "bob@example.com")))
            {
                Assert.Equal(content, Latin1.GetString(msg.ContentByteArray));
                Assert.Equal(content, new StreamReader(msg.ContentStream, Latin1).ReadToEnd());
                Assert.Equal(pLength / 1024, msg.InternalSize);

                byte[] buffer = Latin1.GetBytes("Subject: y\r\n\r\nshort\r\n-unused-");
                // Only the given count is taken, so the last 8 bytes, "-unused-", are left out.
                msg.SetContentByteArray(buffer, buffer.Length - 8);
                Assert.Equal("Subject: y\r\n\r\nshort\r\n", Latin1.GetString(msg.ContentByteArray));
            }
        }

        [Fact]
        public void TnefMailIsConvertedToRfc822()
        {
            byte[] tnef = File.ReadAllBytes(TestData.PathOf("tnef.eml"));
            string converted, again;
            using (Exchange2003Message msg = new Exchange2003Message(NewMailMsg(Latin1.GetString(tnef), "alice@example.org", "bob@example.com")))
            {
                converted = Latin1.GetString(msg.ConvertToRFC822(msg.ContentByteArray, tnef.Length, MailDirection.Incoming));
                // Converting other content, as after the content was replaced, converts that content.
                byte[] plain = File.ReadAllBytes(TestData.PathOf("plain.eml"));
                again = Latin1.GetString(msg.ConvertToRFC822(plain, plain.Length, MailDirection.Incoming));
            }
            Assert.Contains("shall we meet for lunch", again);
            Assert.Contains("Hello from the TNEF body\r\n" + Cysaren.Tests.Engine.EngineMails.Gtube, converted);
            Assert.Contains("report.txt", converted);
            Assert.DoesNotContain("ms-tnef", converted);
            // This is checked after the wrapper is disposed: no EST_RDO file may be left in the
            // working folder.
            Assert.Empty(Directory.GetFiles(Environment.CurrentDirectory, "EST_RDO*"));
        }
    }
}
