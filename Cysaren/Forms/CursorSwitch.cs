using System;
using System.Windows.Forms;

namespace Cysaren.Forms
{
    /// <summary>
    /// Shows the wait cursor until disposed, then the cursor shown before.
    /// </summary>
    public class CursorSwitch : IDisposable
    {
        private readonly Cursor m_PreviousCursor;

        public CursorSwitch()
            : this(true)
        {
        }

        /// <summary>
        /// pWaitCursor false keeps the current cursor.
        /// </summary>
        public CursorSwitch(bool pWaitCursor)
        {
            m_PreviousCursor = Cursor.Current;
            if (pWaitCursor)
                Cursor.Current = Cursors.WaitCursor;
        }

        public void Dispose()
        {
            Cursor.Current = m_PreviousCursor;
        }
    }
}
