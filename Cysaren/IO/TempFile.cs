using System;
using System.IO;

namespace Cysaren.IO
{
    /// <summary>
    /// A new empty file in the temp folder.
    /// </summary>
    public class TempFile : IDisposable
    {
        private readonly bool m_DeleteOnDispose;

        public TempFile()
            : this(true)
        {
        }

        /// <summary>
        /// pDeleteOnDispose false keeps the file after Dispose, for whoever it was handed to.
        /// </summary>
        public TempFile(bool pDeleteOnDispose)
        {
            m_DeleteOnDispose = pDeleteOnDispose;
            FilePath = System.IO.Path.GetTempFileName();
        }

        public string FilePath { get; private set; }

        public void Dispose()
        {
            if (m_DeleteOnDispose && File.Exists(FilePath))
                File.Delete(FilePath);
        }
    }
}
