using System.Xml.Serialization;

namespace Cysaren.ExchangeServerToolbox.RulesEngine
{
    /// <summary>
    /// What a mail must be for its rule to apply.
    /// </summary>
    [XmlInclude(typeof(IsSpamCondition)), XmlInclude(typeof(HasVirusCondition))]
    public abstract class Condition
    {
        /// <summary>
        /// The rule the condition belongs to.
        /// </summary>
        [XmlIgnore]
        public Rule Rule { get; set; }

        public abstract bool IsTrue(ESTMailMessage pMail);
    }

    /// <summary>
    /// True for a mail that spamd finds to be spam; the mail is scanned when the condition is first
    /// asked.
    /// </summary>
    public class IsSpamCondition : Condition
    {
        public override bool IsTrue(ESTMailMessage pMail)
        {
            return pMail.ScanSpam();
        }
    }

    /// <summary>
    /// True for a mail in which the virus scanner finds a virus; the mail is scanned when the
    /// condition is first asked.
    /// </summary>
    public class HasVirusCondition : Condition
    {
        public override bool IsTrue(ESTMailMessage pMail)
        {
            return pMail.ScanVirus();
        }
    }
}
