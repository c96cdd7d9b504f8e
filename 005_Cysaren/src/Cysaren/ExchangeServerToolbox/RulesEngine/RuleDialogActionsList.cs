using System;
using System.Collections;

namespace Cysaren.ExchangeServerToolbox.RulesEngine
{
    /// <summary>
    /// The actions a rule can have, checked where the rule has them.
    /// </summary>
    public class RuleDialogActionsList : RuleDialogConditionAndActionsListBase
    {
        protected override Type BaseType
        {
            get { return typeof(RuleAction); }
        }

        protected override IList ItemsOf(Rule pRule)
        {
            return pRule.Actions;
        }
    }
}
