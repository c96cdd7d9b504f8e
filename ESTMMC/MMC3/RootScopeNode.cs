/*
 * A scope node whose actions pane gets one update-check action. Choosing that action runs
 * ESTUtils.CheckForUpd after the base class has handled it.
 */
namespace Cysaren.ExchangeServerToolbox.MMC3
{
    using System;
    using Microsoft.ManagementConsole;
    using System.Windows.Forms;

    public class RootScopeNode : BaseScopeNode
    {
        private const string _cTag_CheckForUpdate = "CheckForUpdate";

        public RootScopeNode()
            : base(false)
        {
            ActionsPaneItems.Add(new Microsoft.ManagementConsole.Action(
                Properties.Resources.CheckForUpdate,
                Properties.Resources.clearEvents_info,
                IconImageListContainer.cUpdateIndex,
                _cTag_CheckForUpdate));
        }

        protected override void OnAction(Microsoft.ManagementConsole.Action action, AsyncStatus status)
        {
            base.OnAction(action, status);
            // The tag given in the constructor identifies the action, and any other tag gets only
            // the base handling.
            switch ((string)(action.Tag))
            {
                case _cTag_CheckForUpdate:
                    ESTUtils.CheckForUpd();
                    break;
            }
        }
    }
}
