// Stand-in for LumiSoft.Net's Net_Utils: the stream copy the product calls.
using System.IO;

namespace LumiSoft.Net
{
    public static class Net_Utils
    {
        /// <summary>
        /// Copies source to its end into target in blocks of pBlockSize bytes; returns the count.
        /// </summary>
        public static long StreamCopy(Stream source, Stream target, int blockSize)
        {
            byte[] buffer = new byte[blockSize];
            long count = 0;
            int read;
            while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
            {
                target.Write(buffer, 0, read);
                count += read;
            }
            return count;
        }
    }
}
