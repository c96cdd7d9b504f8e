// Stand-in for LumiSoft.Net's SmartStream: the stream a mail is parsed from.
using System;
using System.IO;

namespace LumiSoft.Net.IO
{
    public class SmartStream : IDisposable
    {
        public SmartStream(Stream stream, bool owner)
        {
            SourceStream = stream;
            IsOwner = owner;
        }

        public Stream SourceStream { get; private set; }

        /// <summary>
        /// Whether Dispose closes SourceStream.
        /// </summary>
        public bool IsOwner { get; private set; }

        public void Dispose()
        {
            if (IsOwner)
                SourceStream.Dispose();
        }
    }
}
