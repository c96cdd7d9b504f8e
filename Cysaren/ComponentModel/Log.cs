using System;
using System.Diagnostics;

namespace Cysaren.ComponentModel
{
    /// <summary>
    /// An entry for the Windows event log: its source, its text and the object it tells of.
    /// </summary>
    public class Log
    {
        public Log(string pSource, string pMessage, object pData)
        {
            Source = pSource;
            Message = pMessage;
            Data = pData;
        }

        public string Source { get; private set; }

        public string Message { get; private set; }

        public object Data { get; private set; }

        /// <summary>
        /// Writes the entry to the event log of its source (the running program's name when it has
        /// none); pLevel is the level it belongs to, Off for one written at every level.
        /// </summary>
        public void WriteEntry(EventLogEntryType pType, LogLevel pLevel)
        {
            EventLog.WriteEntry(string.IsNullOrEmpty(Source) ? AppDomain.CurrentDomain.FriendlyName : Source, Message, pType);
        }
    }
}
