using System.Diagnostics;
using Cysaren.ExchangeServerToolbox;

namespace Cysaren.ComponentModel
{
    /// <summary>
    /// An entry of the product's event log: a source, a text and the mail it is about. It is in
    /// the framework's namespace, where its callers look for it, but with the product, whose mail
    /// it carries.
    /// </summary>
    public class Log
    {
        public Log(string pLogSource, string pLogMessage, ESTMailMessage pData)
        {
            Data = pData ?? new ESTMailMessage();
            Data.LogSource = pLogSource;
            Data.LogMessage = pLogMessage;
        }

        public ESTMailMessage Data { get; private set; }

        /// <summary>
        /// The event log entry of Data, when it was read from the log.
        /// </summary>
        public EventLogEntry EventLogEntry
        {
            get { return Data.EventLogEntry; }
        }

        /// <summary>
        /// The event ID of the entries of pLogSource.
        /// </summary>
        public static long GetEventSourceID(string pLogSource)
        {
            long id = 0;
            foreach (char c in pLogSource)
                id = (id * 31 + c) % 65521;
            return id;
        }

        /// <summary>
        /// Writes the entry as pType when the product's log level (CYSARENLogLevel) takes entries of
        /// pLevel.
        /// </summary>
        public void WriteEntry(EventLogEntryType pType, LogLevel pLevel)
        {
            LogLevel level = (LogLevel)Settings.Default.CYSARENLogLevel;
            if (level == LogLevel.Off || pLevel > level)
                return;
            Data.LogType = pType;
            Data.WriteEntry(ESTMailMessage.WindowsEventLog, GetEventSourceID(Data.LogSource));
        }
    }
}
