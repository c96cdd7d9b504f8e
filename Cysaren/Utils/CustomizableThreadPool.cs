using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Cysaren.Utils
{
    /// <summary>
    /// A fixed number of background threads of one apartment state that run the queued tasks in order.
    /// </summary>
    public class CustomizableThreadPool
    {
        private readonly BlockingCollection<Action<CancellationToken>> m_Tasks = new BlockingCollection<Action<CancellationToken>>();

        public CustomizableThreadPool(int pThreadCount, ApartmentState pApartmentState)
        {
            for (int i = 0; i < pThreadCount; i++)
            {
                Thread thread = new Thread(Work) { IsBackground = true, Name = "CustomizableThreadPool " + i };
                thread.SetApartmentState(pApartmentState);
                thread.Start();
            }
        }

        /// <summary>
        /// Runs pTask on the next free thread. Nothing cancels a queued task, so its token never fires.
        /// </summary>
        public void QueueTask(Action<CancellationToken> pTask)
        {
            m_Tasks.Add(pTask);
        }

        private void Work()
        {
            foreach (Action<CancellationToken> task in m_Tasks.GetConsumingEnumerable())
                task(CancellationToken.None);
        }
    }
}
