using System.IO;
using System.Text;

namespace Cysaren.ExtensionMethods
{
    public static class StreamExtensions
    {
        /// <summary>
        /// Mail text is read 8-bit clean: each byte is one char, so the bytes survive the round trip.
        /// </summary>
        public static readonly Encoding MailEncoding = Encoding.GetEncoding(28591);

        /// <summary>
        /// Reads the stream from its position to its end.
        /// </summary>
        public static StringBuilder ToStringBuilder(this Stream pStream)
        {
            using (StreamReader reader = new StreamReader(pStream, MailEncoding, false, 81920, true))
            {
                return new StringBuilder(reader.ReadToEnd());
            }
        }
    }
}
