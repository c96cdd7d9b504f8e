using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Cysaren.ExchangeServerToolbox.RulesEngine
{
    /// <summary>
    /// The conditions a rule can have, checked where the rule has them, as the actions list does
    /// for actions.
    /// </summary>
    public class RuleDialogConditionsList : RuleDialogActionsList
    {
        /// <summary>
        /// The kinds of condition that the rules' files know.
        /// </summary>
        protected override IEnumerable<Type> Kinds
        {
            get { return typeof(Condition).GetCustomAttributes(typeof(XmlIncludeAttribute), true).Cast<XmlIncludeAttribute>().Select(a => a.Type); }
        }

        protected override IList ItemsOf(Rule pRule)
        {
            return pRule.Conditions;
        }
    }
}
