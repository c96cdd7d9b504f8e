using System.Collections.Generic;
using System.Xml.Serialization;

namespace Cysaren.ExchangeServerToolbox.RulesEngine
{
    /// <summary>
    /// A rule: when it is enabled and all its conditions are true for a mail (a rule without
    /// conditions applies to every mail), its actions are done with the mail.
    /// </summary>
    public class Rule
    {
        public Rule()
        {
            Enabled = true;
            Conditions = new List<Condition>();
            Actions = new List<RuleAction>();
        }

        public string Name { get; set; }

        public bool Enabled { get; set; }

        public List<Condition> Conditions { get; set; }

        public List<RuleAction> Actions { get; set; }

        /// <summary>
        /// The collection the rule belongs or is to be added to.
        /// </summary>
        [XmlIgnore]
        public RulesCollection RulesCollection { get; set; }

        /// <summary>
        /// Does the actions with pMail when the rule applies to it; true when it did.
        /// </summary>
        public bool Apply(ESTMailMessage pMail)
        {
            if (!Enabled || !Conditions.TrueForAll(condition => condition.IsTrue(pMail)))
                return false;
            pMail.AddLogMessage(string.Format(Properties.Resources.RuleApplied0, Name));
            Actions.ForEach(action => action.Execute(pMail));
            return true;
        }
    }
}
