// Stand-in for Redemption's RDOMail: a mail of the Outlook stand-in's .eml mailbox or an Outlook
// .msg file, held as a MimeKit message; .msg files are read by MsgReader, TNEF by MimeKit.
using System;
using System.IO;
using System.Linq;
using MimeKit;
using MimeKit.Tnef;
using MsgReader.Outlook;

namespace Redemption
{
    /// <summary>
    /// A mail held in a file: an .eml of the mailbox (with its mailbox folder) or a .msg file.
    /// Read state is the mbox "Status" header (R = read).
    /// </summary>
    public class RDOMail : IDisposable
    {
        private readonly string m_Root;
        private readonly string m_Path;
        private MimeMessage m_Message;

        internal RDOMail(string pRoot, string pPath, bool pCreateNew = false)
        {
            m_Root = pRoot;
            m_Path = pPath;
            if (pCreateNew)
            {
                m_Message = new MimeMessage();
            }
        }

        private MimeMessage Message
        {
            get
            {
                if (m_Message == null)
                {
                    m_Message = m_Root == null ? ReadMsgFile(m_Path) : MimeMessage.Load(m_Path);
                }
                return m_Message;
            }
        }

        public string EntryID
        {
            get { return RDOStore.RelativePath(m_Root, m_Path); }
        }

        public object Parent
        {
            get { return new RDOFolder(m_Root, Path.GetDirectoryName(m_Path)); }
        }

        public RDOStore Store
        {
            get { return new RDOStore(m_Root); }
        }

        /// <summary>
        /// Writes the mail as RFC 822 text (CRLF line ends), the one format stood in.
        /// </summary>
        public void SaveAs(string Path, object Type)
        {
            Message.WriteTo(new FormatOptions { NewLineFormat = NewLineFormat.Dos }, Path);
        }

        /// <summary>
        /// Replaces the content with an RFC 822 file; a TNEF stream (winmail.dat), alone or as a
        /// part, is converted to MIME as Outlook reads it.
        /// </summary>
        public void Import(string Path, object Type)
        {
            using (FileStream stream = File.OpenRead(Path))
            {
                byte[] signature = new byte[4];
                int read = stream.Read(signature, 0, 4);
                stream.Position = 0;
                if (read == 4 && BitConverter.ToInt32(signature, 0) == 0x223E9F78)
                {
                    m_Message = new TnefPart { Content = new MimeContent(stream) }.ConvertToMessage();
                    return;
                }
                m_Message = MimeMessage.Load(stream);
            }
            TnefPart tnef = m_Message.BodyParts.OfType<TnefPart>().FirstOrDefault();
            if (tnef != null)
            {
                MimeMessage converted = tnef.ConvertToMessage();
                Multipart mixed = new Multipart("mixed");
                mixed.Add(converted.Body);
                foreach (MimeEntity attachment in m_Message.Attachments.Where(a => a != tnef))
                {
                    mixed.Add(attachment);
                }
                m_Message.Body = mixed.Count == 1 ? converted.Body : mixed;
            }
        }

        /// <summary>
        /// Moves the mail's file into the folder and returns the mail at its new place.
        /// </summary>
        public RDOMail Move(RDOFolder DestFolder)
        {
            string name = System.IO.Path.GetFileNameWithoutExtension(m_Path);
            string target = System.IO.Path.Combine(DestFolder.FullPath, name + ".eml");
            for (int i = 1; File.Exists(target); i++)
            {
                target = System.IO.Path.Combine(DestFolder.FullPath, name + "_" + i + ".eml");
            }
            File.Move(m_Path, target);
            return new RDOMail(m_Root, target);
        }

        public void MarkRead(bool SuppressReceipt)
        {
            Message.Headers["Status"] = "RO";
        }

        public void Save()
        {
            string temp = m_Path + ".tmp";
            Message.WriteTo(temp);
            File.Delete(m_Path);
            File.Move(temp, m_Path);
        }

        public void Dispose()
        {
            if (m_Message != null)
            {
                m_Message.Dispose();
            }
        }

        /// <summary>
        /// Builds a MIME message from an Outlook .msg file: its transport headers (or sender,
        /// recipients, subject and date), text and HTML bodies and file attachments.
        /// </summary>
        private static MimeMessage ReadMsgFile(string pPath)
        {
            using (Storage.Message msg = new Storage.Message(pPath, FileAccess.Read))
            {
                MimeMessage message = new MimeMessage();
                if (!string.IsNullOrEmpty(msg.TransportMessageHeaders))
                {
                    using (MemoryStream headers = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(msg.TransportMessageHeaders.TrimEnd() + "\r\n\r\n")))
                    {
                        foreach (Header header in HeaderList.Load(headers).Where(h => !h.Field.StartsWith("Content-", StringComparison.OrdinalIgnoreCase) && h.Id != HeaderId.MimeVersion))
                        {
                            message.Headers.Add(header);
                        }
                    }
                }
                else
                {
                    message.From.AddRange(InternetAddressList.Parse(msg.GetEmailSenderRfc822Format()));
                    AddRecipients(message.To, msg.GetEmailRecipientsRfc822Format(RecipientType.To));
                    AddRecipients(message.Cc, msg.GetEmailRecipientsRfc822Format(RecipientType.Cc));
                    message.Subject = msg.Subject;
                    if (msg.SentOn.HasValue)
                    {
                        message.Date = msg.SentOn.Value;
                    }
                }
                BodyBuilder body = new BodyBuilder { TextBody = msg.BodyText, HtmlBody = msg.BodyHtml };
                foreach (Storage.Attachment attachment in msg.Attachments.OfType<Storage.Attachment>())
                {
                    body.Attachments.Add(attachment.FileName, attachment.Data);
                }
                message.Body = body.ToMessageBody();
                return message;
            }
        }

        private static void AddRecipients(InternetAddressList pList, string pAddresses)
        {
            if (!string.IsNullOrEmpty(pAddresses))
            {
                pList.AddRange(InternetAddressList.Parse(pAddresses));
            }
        }
    }
}
