// Stand-in for LumiSoft.Net's SMTP client: sends a mail to a smart host, handing on to MailKit.
using System.IO;
using System.Linq;
using MailKit.Net.Smtp;
using MailKit.Security;
using MimeKit;

namespace LumiSoft.Net.SMTP.Client
{
    public class SMTP_Client
    {
        /// <summary>
        /// Sends the RFC 822 mail in message to host:port with the envelope from and to.
        /// </summary>
        public static void QuickSendSmartHost(string host, int port, bool ssl, string from, string[] to, Stream message)
        {
            MimeMessage mail = MimeMessage.Load(message);
            using (SmtpClient client = new SmtpClient())
            {
                client.Connect(host, port, ssl ? SecureSocketOptions.SslOnConnect : SecureSocketOptions.None);
                client.Send(mail, MailboxAddress.Parse(from), to.Select(MailboxAddress.Parse));
                client.Disconnect(true);
            }
        }
    }
}
