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
        {
            m_PreviousCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
        }

        public void Dispose()
        {
            Cursor.Current = m_PreviousCursor;
        }
    }
}
