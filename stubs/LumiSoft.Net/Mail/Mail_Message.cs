// Stand-in for LumiSoft.Net's Mail_Message: parses, reads, builds and writes a mail, handing on
// to MimeKit's MimeMessage.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using LumiSoft.Net.IO;
using LumiSoft.Net.MIME;
using MimeKit;

namespace LumiSoft.Net.Mail
{
    public class Mail_Message : MIME_Entity
    {
        private MimeMessage m_Message;
        private MIME_b m_Body;

        /// <summary>
        /// A new mail with Date, Message-ID and MIME-Version set.
        /// </summary>
        public Mail_Message()
        {
            m_Message = new MimeMessage();
        }

        internal Mail_Message(MimeMessage pMessage)
        {
            m_Message = pMessage;
        }

        public static Mail_Message ParseFromFile(string file, Encoding headerEncoding)
        {
            using (FileStream stream = File.OpenRead(file))
            {
                Mail_Message message = new Mail_Message();
                message.Parse(new SmartStream(stream, false), headerEncoding, new MIME_h_ContentType(MIME_MediaTypes.Text.plain));
                return message;
            }
        }

        /// <summary>
        /// Reads the mail from stream; 8-bit header text is read in headerEncoding, and a mail without
        /// Content-Type gets defaultContentType.
        /// </summary>
        public void Parse(SmartStream stream, Encoding headerEncoding, MIME_h_ContentType defaultContentType)
        {
            ParserOptions options = ParserOptions.Default.Clone();
            options.CharsetEncoding = headerEncoding;
            MemoryStream data = new MemoryStream();
            stream.SourceStream.CopyTo(data);
            data.Position = 0;
            m_Message = MimeMessage.Load(options, data);
            if (!m_Message.Body.Headers.Contains(HeaderId.ContentType) && defaultContentType.TypeWithSubtype != MIME_MediaTypes.Text.plain)
            {
                MemoryStream typed = new MemoryStream();
                byte[] field = Encoding.ASCII.GetBytes("Content-Type: " + defaultContentType.TypeWithSubtype + "\r\n");
                typed.Write(field, 0, field.Length);
                data.WriteTo(typed);
                typed.Position = 0;
                m_Message = MimeMessage.Load(options, typed);
            }
            m_Body = null;
        }

        public MIME_h_Collection Header
        {
            get { return new MIME_h_Collection(m_Message.Headers); }
        }

        public string Subject
        {
            get { return m_Message.Subject; }
            set { m_Message.Subject = value; }
        }

        /// <summary>
        /// Null when the mail names no sender.
        /// </summary>
        public Mail_t_MailboxList From
        {
            get { return m_Message.From.Count == 0 ? null : new Mail_t_MailboxList(m_Message.From); }
            set { SetList(m_Message.From, value == null ? null : value.List); }
        }

        /// <summary>
        /// Null when the mail names no recipient.
        /// </summary>
        public Mail_t_AddressList To
        {
            get { return m_Message.To.Count == 0 ? null : new Mail_t_AddressList(m_Message.To); }
            set { SetList(m_Message.To, value == null ? null : value.List); }
        }

        /// <summary>
        /// The Date header in local time; DateTime.MinValue when there is none.
        /// </summary>
        public DateTime Date
        {
            get { return m_Message.Headers.Contains(HeaderId.Date) ? m_Message.Date.LocalDateTime : DateTime.MinValue; }
        }

        public override MIME_b Body
        {
            get
            {
                if (m_Body == null && m_Message.Body != null)
                    m_Body = MIME_b.FromMime(m_Message.Body);
                return m_Body;
            }
            set { m_Body = value; }
        }

        /// <summary>
        /// The first text/plain body that is no attachment, or null.
        /// </summary>
        public string BodyText
        {
            get { return ToMimeMessage().TextBody; }
        }

        /// <summary>
        /// The first text/html body that is no attachment, or null.
        /// </summary>
        public string BodyHtmlText
        {
            get { return ToMimeMessage().HtmlBody; }
        }

        /// <summary>
        /// The entities marked as attachments.
        /// </summary>
        public MIME_Entity[] Attachments
        {
            get { return Array.FindAll(AllEntities, entity => entity.Body != null && entity.Body.Entity.IsAttachment); }
        }

        /// <summary>
        /// This entity and all entities below it, parents first; attached mails are not entered.
        /// </summary>
        public MIME_Entity[] AllEntities
        {
            get
            {
                List<MIME_Entity> entities = new List<MIME_Entity>();
                AddEntities(this, entities);
                return entities.ToArray();
            }
        }

        public void ToStream(Stream stream, MIME_Encoding_EncodedWord headerWordEncoder, Encoding headerParmetersCharset)
        {
            ToMimeMessage().WriteTo(stream);
        }

        /// <summary>
        /// The whole mail as text in headerParmetersCharset.
        /// </summary>
        public string ToString(MIME_Encoding_EncodedWord headerWordEncoder, Encoding headerParmetersCharset)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                ToStream(stream, headerWordEncoder, headerParmetersCharset);
                return headerParmetersCharset.GetString(stream.ToArray());
            }
        }

        internal MimeMessage ToMimeMessage()
        {
            if (m_Body != null)
                m_Message.Body = m_Body.ToMime();
            return m_Message;
        }

        private static void AddEntities(MIME_Entity pEntity, List<MIME_Entity> pEntities)
        {
            pEntities.Add(pEntity);
            MIME_b_Multipart multipart = pEntity.Body as MIME_b_Multipart;
            if (multipart != null)
            {
                foreach (MIME_Entity part in multipart.BodyParts)
                    AddEntities(part, pEntities);
            }
        }

        private static void SetList(InternetAddressList pTarget, InternetAddressList pValue)
        {
            pTarget.Clear();
            if (pValue != null)
                pTarget.AddRange(pValue);
        }
    }
}
