/*
 * Checks that ESTCommonUtils.ConvertMailToHtml turns a parsed LumiSoft Mail_Message into an HTML
 * page. The first test checks that header values appear HTML-encoded, that the second argument is
 * included, that the HTML body is embedded and that cid: images are written to files the page
 * links to. The second test covers a plain-text body, whose line breaks become <br>, and a mail
 * with no From header, which must throw a FormatException naming that header.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Cysaren.ExchangeServerToolbox;
using LumiSoft.Net.Mail;
using Xunit;

namespace Cysaren.Tests.Core
{
    public class ConvertMailToHtmlTests
    {
        [Fact]
        public void FillsTheTemplateAndPointsCidImagesAtFiles()
        {
            Mail_Message mail = Mail_Message.ParseFromFile(TestData.PathOf("html-cid.eml"), Encoding.UTF8);
            string html = ESTCommonUtils.ConvertMailToHtml(mail, "notes.txt");

            // The display name's quote and angle brackets come back as entities, so header values
            // are HTML-escaped rather than inserted raw.
            Assert.Contains("Erin Example&quot; &lt;erin@example.org&gt;", html);
            Assert.Contains("frank@example.com", html);
            Assert.Contains("Quarterly report", html);
            Assert.Contains("notes.txt", html);
            // The expected date is converted to local time and formatted with the current
            // culture's default format, so the assertion follows the machine's settings.
            Assert.Contains(new DateTime(2026, 12, 15, 10, 30, 0, DateTimeKind.Utc).ToLocalTime().ToString(), html);
            Assert.Contains("<p>See the chart:</p>", html);
            // Takes the first img src in the page; after conversion it must be a path on disk
            // rather than a cid: reference.
            string image = Regex.Match(html, "<img src=\"([^\"]+)\"").Groups[1].Value;
            Assert.True(File.Exists(image), image);
            // The written file must hold exactly the decoded bytes of the literal, and the test
            // deletes the file itself afterwards.
            Assert.Equal(Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAAAAAA6fptVAAAACklEQVR4nGNgAAAAAgABSK+kcQAAAABJRU5ErkJggg=="), File.ReadAllBytes(image));
            File.Delete(image);
        }

        [Fact]
        public void ConvertsTheTextBodyAndRefusesAMailWithoutFrom()
        {
            Mail_Message mail = Mail_Message.ParseFromFile(TestData.PathOf("plain.eml"), Encoding.UTF8);
            string html = ESTCommonUtils.ConvertMailToHtml(mail, string.Empty);
            Assert.Contains("Hi Dave,<br>", html);
            Assert.Contains("carol@example.org", html);

            string noFrom = Path.GetTempFileName();
            File.WriteAllText(noFrom, "To: dave@example.com\r\nSubject: anonymous\r\n\r\nwho am I?\r\n");
            // The temp file has To and Subject but no From, so parsing still succeeds and the
            // conversion is the step that throws.
            FormatException error = Assert.Throws<FormatException>(() => ESTCommonUtils.ConvertMailToHtml(Mail_Message.ParseFromFile(noFrom, Encoding.UTF8), string.Empty));
            Assert.Contains("From", error.Message);
            File.Delete(noFrom);
        }
    }
}
