/*
 * Wraps a LumiSoft MIME message that is parsed from bytes, a stream or a string using an encoding
 * the caller picks, and caches its decoded bodies. The static Parse factories create the instance,
 * store the encoding, parse it with text/plain as the default content type, and only then attach
 * the IESTMailMessage reference. BodyText and BodyHtmlText read the base body once and keep it
 * until ReloadBodyText clears both caches. ToString(Encoding) serializes the message again with Q
 * encoded words.
 */
using System.Text;
using System.Runtime.CompilerServices;
using System.IO;
using LumiSoft.Net.IO;
using LumiSoft.Net.MIME;

namespace Cysaren.ExchangeServerToolbox.Interfaces
{
    public class MimeMailMessage : LumiSoft.Net.Mail.Mail_Message
    {
        /// <summary>
        /// Assigned by the factories after Parse returns, and HeaderAsString reads and writes
        /// through it, so it is null during parsing and on instances made with the default
        /// constructor.
        /// </summary>
        private IESTMailMessage mMailMessageRef;
        /// <summary>
        /// Caches the base body text. Null means it has not been read yet, so a body that the base
        /// returns as null is fetched again on every access.
        /// </summary>
        private string mBodyText;
        private string mBodyHtmlText;
        /// <summary>
        /// Decodes the parsed content, and in ParseFromString it also turns the input string into
        /// bytes.
        /// </summary>
        private Encoding mEncoding;

        public virtual Encoding Encoding
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.mEncoding;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.mEncoding = value;
            }
        }

        /// <summary>
        /// Hides the base property behind a get-only version, so code that holds a MimeMailMessage
        /// reference cannot assign Subject through it.
        /// </summary>
        public new string Subject
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return base.Subject;
            }
        }

        private string HeaderAsString
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.mMailMessageRef.HeaderAsString;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.mMailMessageRef.HeaderAsString = value;
            }
        }

        public new string BodyHtmlText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (this.mBodyHtmlText == null)
                {
                    this.mBodyHtmlText = base.BodyHtmlText;
                }
                return this.mBodyHtmlText;
            }
        }

        /// <summary>
        /// Gives the same cached value as BodyHtmlText, returned through a ref parameter.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetBodyHtmlText(ref string pHtmlText)
        {
            if (this.mBodyHtmlText == null)
            {
                this.mBodyHtmlText = base.BodyHtmlText;
            }
            pHtmlText = this.mBodyHtmlText;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReloadBodyText()
        {
            this.mBodyHtmlText = null;
            this.mBodyText = null;
        }

        public new string BodyText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (this.mBodyText == null)
                {
                    this.mBodyText = base.BodyText;
                }
                return this.mBodyText;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetBodyText(ref string pText)
        {
            if (this.mBodyText == null)
            {
                this.mBodyText = base.BodyText;
            }
            pText = this.mBodyText;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MimeMailMessage ParseFromByte(byte[] pNewContent, IESTMailMessage pMailMessageRef, Encoding pEncoding)
        {
            MimeMailMessage lMessage = new MimeMailMessage();
            lMessage.Encoding = pEncoding;
            // Content that carries no Content-Type header is text/plain (RFC 2045).
            lMessage.Parse(new SmartStream(new MemoryStream(pNewContent), true), lMessage.Encoding, new MIME_h_ContentType(MIME_MediaTypes.Text.plain));
            lMessage.mMailMessageRef = pMailMessageRef;
            return lMessage;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MimeMailMessage ParseFromStream(Stream pNewContent, IESTMailMessage pMailMessageRef, Encoding pEncoding)
        {
            MimeMailMessage lMessage = new MimeMailMessage();
            lMessage.Encoding = pEncoding;
            // As in ParseFromByte, content without a Content-Type header is text/plain.
            lMessage.Parse(new SmartStream(pNewContent, true), lMessage.Encoding, new MIME_h_ContentType(MIME_MediaTypes.Text.plain));
            lMessage.mMailMessageRef = pMailMessageRef;
            return lMessage;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MimeMailMessage ParseFromString(string pContent, IESTMailMessage pMailMessageRef, Encoding pEncoding)
        {
            // The same encoding both produces the bytes and decodes them, so characters it cannot
            // represent may be lost before parsing starts.
            return MimeMailMessage.ParseFromByte(pEncoding.GetBytes(pContent), pMailMessageRef, pEncoding);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ToString(Encoding pEncoding)
        {
            // Header text that needs encoding is written as Q encoded words, with pEncoding as
            // their charset.
            return base.ToString(new MIME_Encoding_EncodedWord(MIME_EncodedWordEncoding.Q, pEncoding), pEncoding);
        }

    }
}
