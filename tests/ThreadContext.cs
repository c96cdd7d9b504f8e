using System;
using System.Threading;
using System.Windows.Forms;

namespace Cysaren.Tests
{
    /// <summary>
    /// Runs what is sent or posted to it in the message loop of the thread that made it. Mono's
    /// WindowsFormsSynchronizationContext sends to the first thread of the process that made one,
    /// which in the full run can be another test's; a test installs this one on its own thread, as
    /// the one UI thread of Outlook or of the console, before the product takes the current context.
    /// </summary>
    sealed class ThreadContext : SynchronizationContext
    {
        readonly Control m_Control = new Control();

        ThreadContext()
        {
            GC.KeepAlive(m_Control.Handle);
        }

        public static void Install()
        {
            SetSynchronizationContext(new ThreadContext());
        }

        /// <summary>
        /// Installs it and runs pMake, whose new controls leave it installed.
        /// </summary>
        public static T Install<T>(Func<T> pMake)
        {
            WindowsFormsSynchronizationContext.AutoInstall = false;
            Install();
            try
            {
                return pMake();
            }
            finally
            {
                WindowsFormsSynchronizationContext.AutoInstall = true;
            }
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            m_Control.Invoke(d, state);
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            m_Control.BeginInvoke(d, state);
        }
    }
}
