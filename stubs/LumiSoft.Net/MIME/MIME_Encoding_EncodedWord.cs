// Stand-in for LumiSoft.Net's RFC 2047 encoded-word settings used when a mail is written out.
using System.Text;

namespace LumiSoft.Net.MIME
{
    public enum MIME_EncodedWordEncoding
    {
        Q,
        B
    }

    /// <summary>
    /// How header text that is not ASCII is written: MimeKit encodes each header field that is set
    /// in charset; fields read from a mail are written back as read.
    /// </summary>
    public class MIME_Encoding_EncodedWord
    {
        public MIME_Encoding_EncodedWord(MIME_EncodedWordEncoding encoding, Encoding charset)
        {
            Encoding = encoding;
            Charset = charset;
        }

        public MIME_EncodedWordEncoding Encoding { get; private set; }

        public Encoding Charset { get; private set; }
    }
}
