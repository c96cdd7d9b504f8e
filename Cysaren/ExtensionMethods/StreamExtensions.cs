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

        /// <summary>
        /// Copies the stream from its position to its end into pTarget.
        /// </summary>
        public static void CopyToStream(this Stream pSource, Stream pTarget)
        {
            pSource.CopyTo(pTarget);
        }

        /// <summary>
        /// The bytes of the whole stream, whatever its position.
        /// </summary>
        public static byte[] ToArray(this Stream pStream)
        {
            MemoryStream memoryStream = pStream as MemoryStream;
            if (memoryStream != null)
                return memoryStream.ToArray();
            using (MemoryStream copy = new MemoryStream())
            {
                pStream.Position = 0;
                pStream.CopyTo(copy);
                return copy.ToArray();
            }
        }
    }
}
