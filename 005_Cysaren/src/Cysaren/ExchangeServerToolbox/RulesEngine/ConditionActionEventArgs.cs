using System;

namespace Cysaren.ExchangeServerToolbox.RulesEngine
{
    /// <summary>
    /// Handles a change of a rule's conditions or actions.
    /// </summary>
    public delegate void ConditionActionEventHandler(ConditionActionEventArgs e);

    /// <summary>
    /// The condition or action that was added, removed or changed.
    /// </summary>
    public class ConditionActionEventArgs : EventArgs
    {
        public ConditionActionEventArgs(object pConditionOrAction)
        {
            ConditionOrAction = pConditionOrAction;
        }

        public object ConditionOrAction { get; private set; }
    }
}
