using System.Windows.Forms;

namespace Cysaren.ExchangeServerToolbox.RulesEngine
{
    /// <summary>
    /// The states RulesCollection.GetAllEnabledState gives, as the check box that shows them takes
    /// them.
    /// </summary>
    public static class EnabledState
    {
        /// <summary>All the rules are enabled.</summary>
        public const CheckState Enabled = CheckState.Checked;

        /// <summary>None of the rules is enabled, or there is none.</summary>
        public const CheckState Disabled = CheckState.Unchecked;

        /// <summary>Some of the rules are enabled.</summary>
        public const CheckState Mixed = CheckState.Indeterminate;
    }
}
