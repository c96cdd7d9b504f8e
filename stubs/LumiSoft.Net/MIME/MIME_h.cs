// Stand-in for LumiSoft.Net's MIME header classes and media type names, over MimeKit's headers.
using MimeKit;

namespace LumiSoft.Net.MIME
{
    public class MIME_h_ContentType
    {
        private readonly ContentType m_ContentType;

        /// <summary>
        /// pMediaType is "type/subtype".
        /// </summary>
        public MIME_h_ContentType(string mediaType)
        {
            m_ContentType = ContentType.Parse(mediaType);
        }

        public string TypeWithSubtype
        {
            get { return m_ContentType.MimeType; }
        }

        public string SubType
        {
            get { return m_ContentType.MediaSubtype; }
        }

        public string Param_Boundary
        {
            get { return m_ContentType.Boundary; }
            set { m_ContentType.Boundary = value; }
        }
    }

    /// <summary>
    /// The header fields of an entity.
    /// </summary>
    public class MIME_h_Collection
    {
        private readonly HeaderList m_Headers;

        internal MIME_h_Collection(HeaderList pHeaders)
        {
            m_Headers = pHeaders;
        }

        /// <summary>
        /// Adds a field given as "Name: value".
        /// </summary>
        public void Add(string field)
        {
            int colon = field.IndexOf(':');
            m_Headers.Add(field.Substring(0, colon).Trim(), field.Substring(colon + 1).Trim());
        }
    }

    public static class MIME_MediaTypes
    {
        public static class Text
        {
            public const string plain = "text/plain";
            public const string html = "text/html";
        }

        public static class Multipart
        {
            public const string mixed = "multipart/mixed";
            public const string alternative = "multipart/alternative";
        }
    }
}
