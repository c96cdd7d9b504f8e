using System.ComponentModel;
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

        /// <summary>
        /// A new control named pName, with its texts and place from pResources, on pParent.
        /// </summary>
        public static T AddControl<T>(this Control pParent, ComponentResourceManager pResources, string pName) where T : Control, new()
        {
            T control = new T();
            control.Name = pName;
            pResources.ApplyResources(control, pName);
            pParent.Controls.Add(control);
            return control;
        }
    }
}
