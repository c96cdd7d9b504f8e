using System;

namespace Cysaren.ExchangeServerToolbox.RulesEngine
{
    public delegate void ConditionActionEventHandler(ConditionActionEventArgs e);

    /// <summary>
    /// Tells which condition or action of a rule was changed in a rule editing control.
    /// </summary>
    public class ConditionActionEventArgs : EventArgs
    {
        public ConditionActionEventArgs(object pConditionOrAction)
        {
            ConditionOrAction = pConditionOrAction;
        }

        public object ConditionOrAction { get; private set; }

        /// <summary>
        /// The name a condition or action type is shown with ("Abort delivery" for AbortDeliveryAction).
        /// </summary>
        public static string DisplayName(Type pType)
        {
            string name = System.Text.RegularExpressions.Regex.Replace(pType.Name, "(Action|Condition)$", string.Empty);
            return System.Text.RegularExpressions.Regex.Replace(name, "(?<=[a-z])([A-Z])", m => " " + m.Value.ToLowerInvariant());
        }
    }
}
