using System;
using System.IO;
using System.Text;
using LumiSoft.Net.Mail;
using LumiSoft.Net.MIME;
using LumiSoft.Net.SMTP.Client;

namespace Cysaren.Net.LumiSoft
{
    /// <summary>
    /// Builds mails and sends them through the SMTP server SmtpServer:SmtpPort.
    /// </summary>
    public static class CysarenSMTPClient
    {
        /// <summary>
        /// The SMTP server mails are handed to: by default the one on this machine.
        /// </summary>
        public static string SmtpServer = "localhost";

        public static int SmtpPort = 25;

        /// <summary>
        /// A new mail from pFrom to pTo; pMultipart gives it an empty multipart/mixed body for parts.
        /// </summary>
        public static Mail_Message CreateMail_Message(string pSubject, Mail_t_Mailbox pFrom, Mail_t_Mailbox pTo, bool pMultipart)
        {
            Mail_Message message = new Mail_Message();
            message.Subject = pSubject;
            Mail_t_MailboxList from = new Mail_t_MailboxList();
            from.Add(pFrom);
            message.From = from;
            Mail_t_AddressList to = new Mail_t_AddressList();
            to.Add(pTo);
            message.To = to;
            if (pMultipart)
                message.Body = new MIME_b_MultipartMixed(new MIME_h_ContentType(MIME_MediaTypes.Multipart.mixed));
            return message;
        }

        /// <summary>
        /// A new mail from the address pFrom to the address pTo.
        /// </summary>
        public static Mail_Message CreateMail_Message(string pSubject, string pFrom, string pTo, bool pMultipart)
        {
            return CreateMail_Message(pSubject, new Mail_t_Mailbox(null, pFrom), new Mail_t_Mailbox(null, pTo), pMultipart);
        }

        /// <summary>
        /// Makes pEntity's body multipart/alternative with pText as text/plain and pHtml as text/html.
        /// </summary>
        public static void AddMailContent(MIME_Entity pEntity, string pText, string pHtml)
        {
            MIME_b_MultipartAlternative alternative = new MIME_b_MultipartAlternative(new MIME_h_ContentType(MIME_MediaTypes.Multipart.alternative));
            alternative.BodyParts.Add(CreateTextEntity(MIME_MediaTypes.Text.plain, pText));
            alternative.BodyParts.Add(CreateTextEntity(MIME_MediaTypes.Text.html, "<html><body>" + pHtml + "</body></html>"));
            pEntity.Body = alternative;
        }

        /// <summary>
        /// Sends pMessage with the envelope sender pFrom to the recipient pTo.
        /// </summary>
        public static void SendMail(Mail_Message pMessage, string pFrom, string pTo)
        {
            using (MemoryStream data = new MemoryStream())
            {
                pMessage.ToStream(data, new MIME_Encoding_EncodedWord(MIME_EncodedWordEncoding.Q, Encoding.UTF8), Encoding.UTF8);
                data.Position = 0;
                SMTP_Client.QuickSendSmartHost(SmtpServer, SmtpPort, false, pFrom, new string[] { pTo }, data);
            }
        }

        private static MIME_Entity CreateTextEntity(string pMediaType, string pText)
        {
            MIME_b_Text text = new MIME_b_Text(pMediaType);
            text.SetText("quoted-printable", Encoding.UTF8, pText);
            MIME_Entity entity = new MIME_Entity();
            entity.Body = text;
            return entity;
        }
    }
}
