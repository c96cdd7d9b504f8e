using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace Cysaren.ExchangeServerToolbox.RulesEngine
{
    /// <summary>
    /// The rules of one mail direction, in the order they are applied, kept in the file SavePath.
    /// </summary>
    public class RulesCollection : BindingList<Rule>
    {
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(List<Rule>));

        public string SavePath { get; set; }

        public int CountActive
        {
            get { return this.Count(rule => rule.Enabled); }
        }

        /// <summary>
        /// The first spam condition of the rules, or null.
        /// </summary>
        public IsSpamCondition FirstSpamCondition
        {
            get { return Conditions<IsSpamCondition>().FirstOrDefault(); }
        }

        /// <summary>
        /// The first virus condition of the rules, or null.
        /// </summary>
        public HasVirusCondition FirstAntivirusCondition
        {
            get { return Conditions<HasVirusCondition>().FirstOrDefault(); }
        }

        /// <summary>
        /// The rules of the file pSavePath; none when there is no such file.
        /// </summary>
        public static RulesCollection Load(string pSavePath)
        {
            RulesCollection rules = new RulesCollection { SavePath = pSavePath };
            if (File.Exists(pSavePath))
            {
                using (FileStream stream = File.OpenRead(pSavePath))
                {
                    foreach (Rule rule in (List<Rule>)Serializer.Deserialize(stream))
                        rules.Add(rule);
                }
            }
            return rules;
        }

        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(SavePath));
            using (FileStream stream = File.Create(SavePath))
                Serializer.Serialize(stream, this.ToList());
        }

        /// <summary>
        /// Applies each rule to pMail in turn.
        /// </summary>
        public void Apply(ESTMailMessage pMail)
        {
            foreach (Rule rule in this)
                rule.Apply(pMail);
        }

        /// <summary>
        /// Adds the default spam rule: spam is refused.
        /// </summary>
        public void CreateDefaultSpamRules(Settings pSettings)
        {
            Rule rule = new Rule { Name = Properties.Resources.DefaultSpamRule };
            rule.Conditions.Add(new IsSpamCondition());
            rule.Actions.Add(new RefuseAction());
            Add(rule);
            pSettings.CYSARENUserDeletedDefaultSpamRules = false;
        }

        /// <summary>
        /// Adds the default virus rule: infected mail is delivered to nobody.
        /// </summary>
        public void CreateDefaultAntivirusRule(Settings pSettings)
        {
            Rule rule = new Rule { Name = Properties.Resources.DefaultVirusRule };
            rule.Conditions.Add(new HasVirusCondition());
            rule.Actions.Add(new AbortDeliveryAction());
            Add(rule);
            pSettings.CYSARENUserDeletedDefaultVirusRule = false;
        }

        /// <summary>
        /// Whether the rules with a condition of type T are enabled: all, none (or there is no such
        /// rule) or some of them (EnabledState).
        /// </summary>
        public CheckState GetAllEnabledState<T>() where T : Condition
        {
            Rule[] rules = RulesWith<T>().ToArray();
            if (rules.Length > 0 && rules.All(rule => rule.Enabled))
                return EnabledState.Enabled;
            return rules.Any(rule => rule.Enabled) ? EnabledState.Mixed : EnabledState.Disabled;
        }

        /// <summary>
        /// Enables or disables every rule with a condition of type T; the list tells of the change
        /// when there is such a rule.
        /// </summary>
        public void SetRulesEnabled<T>(bool pEnabled) where T : Condition
        {
            Rule[] rules = RulesWith<T>().ToArray();
            foreach (Rule rule in rules)
                rule.Enabled = pEnabled;
            // with no such rule nothing changed: the switch of a page stays as the user set it
            if (rules.Length > 0)
                ResetBindings();
        }

        /// <summary>
        /// Ties an added rule and its conditions to this collection.
        /// </summary>
        protected override void InsertItem(int index, Rule item)
        {
            item.RulesCollection = this;
            item.Conditions.ForEach(condition => condition.Rule = item);
            base.InsertItem(index, item);
        }

        private IEnumerable<T> Conditions<T>() where T : Condition
        {
            return this.SelectMany(rule => rule.Conditions).OfType<T>();
        }

        private IEnumerable<Rule> RulesWith<T>() where T : Condition
        {
            return this.Where(rule => rule.Conditions.OfType<T>().Any());
        }
    }
}
