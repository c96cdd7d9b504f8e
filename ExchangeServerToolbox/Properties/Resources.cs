/*
 * Gives the product's texts by name from the resource set
 * "Cysaren.ExchangeServerToolbox.Properties.Resources" embedded in this assembly. One
 * ResourceManager is made on first use and kept, and every text property reads through it in the
 * language Culture names.
 */
using System.Globalization;
using System.Resources;

namespace Cysaren.ExchangeServerToolbox.Properties
{
    /// <summary>
    /// The texts of the product's processing and log (Resources.resx).
    /// </summary>
    internal class Resources
    {
        /// <summary>
        /// Made on the first read of ResourceManager and kept for every later lookup.
        /// </summary>
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get { return resourceMan ?? (resourceMan = new ResourceManager("Cysaren.ExchangeServerToolbox.Properties.Resources", typeof(Resources).Assembly)); }
        }

        /// <summary>
        /// Null unless set, so each lookup uses the current thread's UI culture; once set, every
        /// property below reads that culture's text.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// Each property looks its text up again on every read, so a change of Culture shows on the
        /// next read; a name the resources lack gives null.
        /// </summary>
        internal static string DefaultSpamRule { get { return ResourceManager.GetString("DefaultSpamRule", Culture); } }
        internal static string DefaultVirusRule { get { return ResourceManager.GetString("DefaultVirusRule", Culture); } }
        internal static string MailPassed { get { return ResourceManager.GetString("MailPassed", Culture); } }
        internal static string mailsrc_Backup { get { return ResourceManager.GetString("mailsrc_Backup", Culture); } }
        internal static string mailsrc_in { get { return ResourceManager.GetString("mailsrc_in", Culture); } }
        internal static string mailsrc_intern { get { return ResourceManager.GetString("mailsrc_intern", Culture); } }
        internal static string mailsrc_out { get { return ResourceManager.GetString("mailsrc_out", Culture); } }
        internal static string MessageRefused { get { return ResourceManager.GetString("MessageRefused", Culture); } }
        /// <summary>
        /// A format text whose {0} Rule.Apply fills with the rule's name before logging it.
        /// </summary>
        internal static string RuleApplied0 { get { return ResourceManager.GetString("RuleApplied0", Culture); } }
        internal static string SpamScore0 { get { return ResourceManager.GetString("SpamScore0", Culture); } }
        internal static string TheMessageHasNoRecipients { get { return ResourceManager.GetString("TheMessageHasNoRecipients", Culture); } }
        internal static string VirusFound0 { get { return ResourceManager.GetString("VirusFound0", Culture); } }
    }
}
