/*
 * Parses test mails with MimeMailMessage from a string, from bytes and from a stream, checking the
 * subject and body extraction. It then writes a mail back out with ToString and parses that output
 * again to confirm that the body survives the round trip.
 */
using System.Text;
using Cysaren.ExchangeServerToolbox.Interfaces;
using Xunit;

namespace Cysaren.Tests.Core
{
    public class MimeMailMessageTests
    {
        [Fact]
        public void ParsesBodiesOfMultipartAndPlainMails()
        {
            MimeMailMessage html = MimeMailMessage.ParseFromString(TestData.Read("html-cid.eml"), null, Encoding.UTF8);
            Assert.Equal("Quarterly report", html.Subject);
            Assert.Contains("cid:chart1@example.org", html.BodyHtmlText);
            // A mail whose only body is HTML leaves BodyText null.
            Assert.Null(html.BodyText);
            string reloaded = null;
            // GetBodyHtmlText fills the ref argument with the very string instance the property
            // already holds.
            html.GetBodyHtmlText(ref reloaded);
            Assert.Same(html.BodyHtmlText, reloaded);

            // A mail without Content-Type is text/plain (RFC 2045), from bytes and from a stream.
            MimeMailMessage plain = MimeMailMessage.ParseFromByte(Encoding.UTF8.GetBytes(TestData.Read("plain.eml")), null, Encoding.UTF8);
            Assert.Contains("shall we meet for lunch", plain.BodyText);
            using (var stream = System.IO.File.OpenRead(TestData.PathOf("plain.eml")))
                Assert.Contains("shall we meet for lunch", MimeMailMessage.ParseFromStream(stream, null, Encoding.UTF8).BodyText);

            // The written text must keep the headers, so the reparse below finds the same body.
            string written = plain.ToString(Encoding.UTF8);
            Assert.Contains("Subject: Lunch on Friday", written);
            Assert.Contains("shall we meet for lunch", MimeMailMessage.ParseFromString(written, null, Encoding.UTF8).BodyText);
        }
    }
}
