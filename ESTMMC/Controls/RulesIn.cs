using Cysaren.ExchangeServerToolbox.RulesEngine;

namespace Cysaren.ExchangeServerToolbox.Controls
{
    /// <summary>
    /// The editor of the incoming rules: the outgoing rules' editor (RulesOut) over IncomingRules.
    /// </summary>
    public sealed class RulesIn : RulesOut
    {
        protected override RulesCollection Rules
        {
            get { return Settings.Default.IncomingRules; }
            set { Settings.Default.IncomingRules = value; }
        }

        protected override string RulesPathSetting
        {
            get { return null; }
        }
    }
}
