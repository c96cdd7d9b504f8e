using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Cysaren.ActiveDirectory
{
    /// <summary>
    /// A combo box that offers the mail addresses of the domain's directory.
    /// </summary>
    public class ADMailAddressesComboBox : Cysaren.Forms.CysarenComboBox
    {
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (DesignMode || Items.Count > 0)
                return;
            try
            {
                Items.AddRange(ADUtils.MailAddresses.ToArray());
            }
            catch (COMException)
            {
                // Without a reachable directory the address is typed in.
            }
        }
    }
}
