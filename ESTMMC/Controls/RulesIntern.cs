using Cysaren.ExchangeServerToolbox.RulesEngine;

namespace Cysaren.ExchangeServerToolbox.Controls
{
    /// <summary>
    /// The editor of the internal rules: the outgoing rules' editor (RulesOut) over InternalRules.
    /// </summary>
    public sealed class RulesIntern : RulesOut
    {
        protected override RulesCollection Rules
        {
            get { return Settings.Default.InternalRules; }
            set { Settings.Default.InternalRules = value; }
        }

        protected override string RulesPathSetting
        {
            get { return null; }
        }
    }
}
