using System;
using System.Windows.Forms;
using Cysaren.Data;
using Cysaren.ExchangeServerToolbox.RulesEngine;

namespace Cysaren.ExchangeServerToolbox.Controls
{
    /// <summary>
    /// The incoming rules page: the rules editor over Settings.IncomingRules, as RulesOut is over the outgoing ones.
    /// </summary>
    public sealed class RulesIn : ESTUserControlBase
    {
        private readonly RulesList incomingRules = new RulesList();

        public RulesIn()
        {
            try
            {
                incomingRules.Dock = DockStyle.Fill;
                incomingRules.Rules = Settings.Default.IncomingRules;
                incomingRules.RuleChanged += delegate (object sender, EventArgs e)
                {
                    Settings.Default.Changed(sender, new ObjectEventArgs(incomingRules.SelectedRule));
                    Settings.Default.IncomingRules = incomingRules.Rules;
                };
                ContentPanel.Controls.Add(incomingRules);
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        }
    }
}
