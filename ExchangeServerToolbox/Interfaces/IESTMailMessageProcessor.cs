using System.Configuration;
using System.Windows.Forms;
using Cysaren.ComponentModel;

namespace Cysaren.ExchangeServerToolbox.Interfaces
{
    /// <summary>
    /// IESTMailMessageProcessor must implement message processor.
    /// </summary>
    public interface IESTMailMessageProcessor
    {
        /// <summary>
        /// Processes ExchangeMessage and EST message. Exchange message must process as RFC822.
        /// </summary>
        /// <param name="pMessage">Est Message.</param>
        /// <param name="pESTMailLog">Log where to log status messages.</param>
        /// <param name="pParam">Generic param for transfering information between processors.</param>
        /// <returns>Returns processing result.</returns>
        object Process<T>(IESTMailMessage pMessage, ILogWindowsEventLog pESTMailLog, T pParam);
    }


    /// <summary>
    /// IESTMailMessageProcessor configurator.
    /// </summary>
    public interface IESTMailMessageProcessorConfig
    {
        /// <summary>
        /// User control used for configuring processor.
        /// </summary>
        UserControl UserControl { get; }

        /// <summary>
        /// ApplicationSettingsBase.
        /// </summary>
        ApplicationSettingsBase Settings { get; }

        /// <summary>
        /// Processor config title.
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Url that points to help how to configure this processor.
        /// </summary>
        string WebReference { get; }
    }
}
