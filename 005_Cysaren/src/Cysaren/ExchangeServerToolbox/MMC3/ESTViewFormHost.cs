using System.Windows.Forms;

using Microsoft.ManagementConsole;

using Cysaren.ExchangeServerToolbox.Controls;

namespace Cysaren.ExchangeServerToolbox.MMC3
{
    /// <summary>
    /// Hosts an ESTUserControlBase inside an MMC form view.
    /// </summary>
    public class ESTViewFormHost : FormView
    {
        private ESTUserControlBase _control;

        public ESTViewFormHost()
        {
        }

        protected override void OnInitialize(AsyncStatus status)
        {
            base.OnInitialize(status);
            // The hosted control must derive from ESTUserControlBase, or this cast throws.
            _control = (ESTUserControlBase)this.Control;
            this.Refresh();
        }



        protected void Refresh()
        {
        }
    }
}
