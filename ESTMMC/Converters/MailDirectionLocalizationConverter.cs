/*
 * Returns the console-language name of a MailDirection, taking Incoming, Outgoing and Internal
 * from the resources.
 */
using Cysaren.ExchangeServerToolbox.Interfaces;
using Cysaren.ExchangeServerToolbox.MMC3.Properties;

namespace Cysaren.ExchangeServerToolbox.Converters
{
    /// <summary>
    /// The name of a mail direction in the console's language.
    /// </summary>
    public static class MailDirectionLocalizationConverter
    {
        public static string Localize(MailDirection pMailDirection)
        {
            switch (pMailDirection)
            {
                case MailDirection.Incoming:
                    return Resources.Incoming;
                case MailDirection.Outgoing:
                    return Resources.Outgoing;
                case MailDirection.Internal:
                    return Resources.Internal;
                default:
                    // Any other value falls back to its enum name, or to its number when the value
                    // is not a defined member, so the result is never null.
                    return pMailDirection.ToString();
            }
        }
    }
}
