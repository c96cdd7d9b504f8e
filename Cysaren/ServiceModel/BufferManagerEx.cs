using System.ServiceModel.Channels;

namespace Cysaren.ServiceModel
{
    /// <summary>
    /// A pool of byte buffers for mail content, so big mails do not each allocate anew.
    /// </summary>
    public class BufferManagerEx
    {
        private readonly BufferManager m_BufferManager;

        /// <summary>
        /// pMaxBufferPoolSize bytes are kept in the pool at most, buffers of pMaxBufferSize bytes at most.
        /// </summary>
        public BufferManagerEx(long pMaxBufferPoolSize, int pMaxBufferSize)
        {
            m_BufferManager = BufferManager.CreateBufferManager(pMaxBufferPoolSize, pMaxBufferSize);
        }
    }
}
