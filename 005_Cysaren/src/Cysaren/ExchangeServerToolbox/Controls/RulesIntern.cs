using System;
using System.Windows.Forms;
using Cysaren.Data;
using Cysaren.ExchangeServerToolbox.RulesEngine;

namespace Cysaren.ExchangeServerToolbox.Controls
{
    /// <summary>
    /// The internal rules page: the rules editor over Settings.InternalRules, as RulesOut is over the outgoing ones.
    /// </summary>
    public sealed class RulesIntern : ESTUserControlBase
    {
        private readonly RulesList internalRules = new RulesList();

        public RulesIntern()
        {
            try
            {
                internalRules.Dock = DockStyle.Fill;
                internalRules.Rules = Settings.Default.InternalRules;
                internalRules.RuleChanged += delegate (object sender, EventArgs e)
                {
                    Settings.Default.Changed(sender, new ObjectEventArgs(internalRules.SelectedRule));
                    Settings.Default.InternalRules = internalRules.Rules;
                };
                ContentPanel.Controls.Add(internalRules);
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        }
    }
}
