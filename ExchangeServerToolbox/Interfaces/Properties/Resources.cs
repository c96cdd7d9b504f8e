using System.Drawing;
using System.Globalization;
using System.Resources;

namespace Cysaren.ExchangeServerToolbox.Interfaces.Properties
{
    /// <summary>
    /// The core's texts, its mail HTML template and the product icon (Resources.resx).
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("Cysaren.ExchangeServerToolbox.Interfaces.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string EMailHTMLTemplate
        {
            get { return ResourceManager.GetString("EMailHTMLTemplate", Culture); }
        }

        internal static string Error
        {
            get { return ResourceManager.GetString("Error", Culture); }
        }

        internal static Icon ExchangeServerToolbox_Icon
        {
            get { return (Icon)ResourceManager.GetObject("ExchangeServerToolbox_Icon", Culture); }
        }

        internal static string ResendMailBody
        {
            get { return ResourceManager.GetString("ResendMailBody", Culture); }
        }

        internal static string ResendMailSubjPrefix
        {
            get { return ResourceManager.GetString("ResendMailSubjPrefix", Culture); }
        }

        internal static string TheMessageHasNoContent
        {
            get { return ResourceManager.GetString("TheMessageHasNoContent", Culture); }
        }

        internal static string TheMessageHasNoFromHeaderField
        {
            get { return ResourceManager.GetString("TheMessageHasNoFromHeaderField", Culture); }
        }

        internal static string TheMessageHasNoToHeaderField
        {
            get { return ResourceManager.GetString("TheMessageHasNoToHeaderField", Culture); }
        }

        internal static string WaitingTimeForMessageToGetBackupStatus0Exceeded
        {
            get { return ResourceManager.GetString("WaitingTimeForMessageToGetBackupStatus0Exceeded", Culture); }
        }

        internal static string UpdateCheckFailed
        {
            get { return ResourceManager.GetString("UpdateCheckFailed", Culture); }
        }

        internal static string UpdateCheckResult
        {
            get { return ResourceManager.GetString("UpdateCheckResult", Culture); }
        }
    }
}
