// Stand-in for LumiSoft.Net's MIME bodies: single parts, multiparts and attached mails, each over
// the MimeKit entity that holds it.
using System.IO;
using System.Text;
using LumiSoft.Net.Mail;
using MimeKit;

namespace LumiSoft.Net.MIME
{
    /// <summary>
    /// Wraps MimeKit entities as body objects: FromMime picks the wrapper from the entity's MimeKit
    /// type, and ToMime writes changes made on the wrappers back into MimeKit before a mail is
    /// written. Multiparts rebuild their children from BodyParts, skipping entries without a body,
    /// and attached mails put their Message back into the MessagePart.
    /// </summary>
    public abstract class MIME_b
    {
        internal MIME_b(MimeEntity pEntity)
        {
            Entity = pEntity;
        }

        internal MimeEntity Entity { get; private set; }

        /// <summary>
        /// The MimeKit entity with the parts added since.
        /// </summary>
        internal virtual MimeEntity ToMime()
        {
            return Entity;
        }

        internal static MIME_b FromMime(MimeEntity pEntity)
        {
            if (pEntity is Multipart)
                return new MIME_b_Multipart((Multipart)pEntity);
            if (pEntity is MessagePart)
                return new MIME_b_MessageRfc822((MessagePart)pEntity);
            if (pEntity is TextPart)
                return new MIME_b_Text((TextPart)pEntity);
            return new MIME_b_SinglepartBase((MimePart)pEntity);
        }
    }

    public class MIME_b_SinglepartBase : MIME_b
    {
        internal MIME_b_SinglepartBase(MimePart pPart)
            : base(pPart)
        {
        }

        /// <summary>
        /// The decoded data.
        /// </summary>
        public Stream GetDataStream()
        {
            MimePart part = (MimePart)Entity;
            return part.Content == null ? new MemoryStream() : part.Content.Open();
        }
    }

    public class MIME_b_Text : MIME_b_SinglepartBase
    {
        public MIME_b_Text(string mediaType)
            : base(new TextPart(ContentType.Parse(mediaType).MediaSubtype))
        {
        }

        internal MIME_b_Text(TextPart pPart)
            : base(pPart)
        {
        }

        /// <summary>
        /// Sets the text in charset, sent with transferEncoding ("quoted-printable", "base64", ...).
        /// </summary>
        public void SetText(string transferEncoding, Encoding charset, string text)
        {
            TextPart part = (TextPart)Entity;
            part.SetText(charset, text);
            ContentEncoding encoding;
            MimeKit.Utils.MimeUtils.TryParse(transferEncoding, out encoding);
            part.ContentTransferEncoding = encoding;
        }
    }

    public class MIME_b_Multipart : MIME_b
    {
        public MIME_b_Multipart(MIME_h_ContentType contentType)
            : base(new Multipart(contentType.SubType))
        {
            if (contentType.Param_Boundary != null)
                ((Multipart)Entity).Boundary = contentType.Param_Boundary;
            BodyParts = new MIME_EntityCollection();
        }

        internal MIME_b_Multipart(Multipart pMultipart)
            : base(pMultipart)
        {
            BodyParts = new MIME_EntityCollection();
            foreach (MimeEntity part in pMultipart)
                BodyParts.Add(new MIME_Entity(part));
        }

        public MIME_EntityCollection BodyParts { get; private set; }

        internal override MimeEntity ToMime()
        {
            Multipart multipart = (Multipart)Entity;
            multipart.Clear();
            foreach (MIME_Entity part in BodyParts)
            {
                if (part.Body != null)
                    multipart.Add(part.Body.ToMime());
            }
            return multipart;
        }
    }

    public class MIME_b_MultipartMixed : MIME_b_Multipart
    {
        public MIME_b_MultipartMixed(MIME_h_ContentType contentType)
            : base(contentType)
        {
        }
    }

    public class MIME_b_MultipartAlternative : MIME_b_Multipart
    {
        public MIME_b_MultipartAlternative(MIME_h_ContentType contentType)
            : base(contentType)
        {
        }
    }

    /// <summary>
    /// A whole mail as the body: message/rfc822.
    /// </summary>
    public class MIME_b_MessageRfc822 : MIME_b
    {
        private Mail_Message m_Message;

        public MIME_b_MessageRfc822()
            : base(new MessagePart("rfc822"))
        {
        }

        internal MIME_b_MessageRfc822(MessagePart pPart)
            : base(pPart)
        {
            if (pPart.Message != null)
                m_Message = new Mail_Message(pPart.Message);
        }

        public Mail_Message Message
        {
            get { return m_Message; }
            set { m_Message = value; }
        }

        internal override MimeEntity ToMime()
        {
            ((MessagePart)Entity).Message = m_Message == null ? null : m_Message.ToMimeMessage();
            return Entity;
        }
    }
}
