using System;
using System.Windows.Forms;

namespace Cysaren.Forms
{
    /// <summary>
    /// Shows the wait cursor until disposed, then the cursor shown before; over a control, the
    /// control's cursor.
    /// </summary>
    public class CursorSwitch : IDisposable
    {
        private readonly Cursor m_PreviousCursor;
        private readonly Control m_Control;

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

        public CursorSwitch(Control pControl)
        {
            m_Control = pControl;
            m_PreviousCursor = pControl.Cursor;
            pControl.Cursor = Cursors.WaitCursor;
        }

        public void Dispose()
        {
            if (m_Control != null)
                m_Control.Cursor = m_PreviousCursor;
            else
                Cursor.Current = m_PreviousCursor;
        }
    }
}
