using System;
using System.Collections;

namespace Cysaren.ExchangeServerToolbox.RulesEngine
{
    /// <summary>
    /// The conditions a rule can have, checked where the rule has them.
    /// </summary>
    public class RuleDialogConditionsList : RuleDialogConditionAndActionsListBase
    {
        protected override Type BaseType
        {
            get { return typeof(Condition); }
        }

        protected override IList ItemsOf(Rule pRule)
        {
            return pRule.Conditions;
        }
    }
}
