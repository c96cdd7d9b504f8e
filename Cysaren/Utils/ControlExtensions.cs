using System.Windows.Forms;

namespace Cysaren.Utils
{
    public static class ControlExtensions
    {
        /// <summary>
        /// Sets the text of pControl from any thread: from another thread it is set on the control's own.
        /// </summary>
        public static void SetTextToControl(this Control pControl, string pText)
        {
            if (pControl.InvokeRequired)
                pControl.Invoke(new MethodInvoker(() => pControl.Text = pText));
            else
                pControl.Text = pText;
        }
    }
}
