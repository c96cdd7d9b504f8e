/*
 * Hosts an ESTUserControlBase inside an MMC form view and tracks the host shown last in a static
 * field, through which static members read its scope node or select another.
 */
using System.Windows.Forms;

using Microsoft.ManagementConsole;

using Cysaren.ExchangeServerToolbox.Controls;

namespace Cysaren.ExchangeServerToolbox.MMC3
{
    public class ESTViewFormHost : FormView
    {
        private ESTUserControlBase _control;
        /// <summary>
        /// Null until a view initializes, and the static members above dereference it.
        /// </summary>
        private static ESTViewFormHost m_Shown;

        /// <summary>
        /// The scope node of the view shown last.
        /// </summary>
        public static new ScopeNode ScopeNode
        {
            get { return ((Microsoft.ManagementConsole.View)m_Shown).ScopeNode; }
        }

        /// <summary>
        /// Selects pScopeNode in the console, which shows its view.
        /// </summary>
        public static new void SelectScopeNode(ScopeNode pScopeNode)
        {
            ((Microsoft.ManagementConsole.View)m_Shown).SelectScopeNode(pScopeNode);
        }

        public ESTViewFormHost()
        {
        }

        protected override void OnInitialize(AsyncStatus status)
        {
            base.OnInitialize(status);
            // Throws if the form view's control is not an ESTUserControlBase.
            _control = (ESTUserControlBase)this.Control;
            m_Shown = this;
            // Switching between views re-points m_Shown at whichever host's control just became
            // visible.
            _control.VisibleChanged += delegate { if (_control.Visible) m_Shown = this; };
            this.Refresh();
        }



        protected void Refresh()
        {
        }
    }
}
