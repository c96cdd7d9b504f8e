using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Cysaren.ComponentModel
{
    /// <summary>
    /// Base of the objects that are written to and read from a Windows event log as its entries: the
    /// entry's text, type and time, and the whole object serialized as the entry's data.
    /// </summary>
    [Serializable]
    public abstract class LogObjectAdapterWindowsEventLog
    {
        [NonSerialized]
        private EventLogEntry m_EventLogEntry;

        /// <summary>
        /// The name of what wrote the entry; its event ID is taken from it.
        /// </summary>
        public string LogSource { get; set; }

        public string LogMessage { get; set; }

        public DateTime LogTime { get; set; }

        public EventLogEntryType LogType { get; set; }

        /// <summary>
        /// The entry this object was read from; null for an object not read from a log.
        /// </summary>
        public EventLogEntry EventLogEntry
        {
            get { return m_EventLogEntry; }
        }

        /// <summary>
        /// Writes this object as one entry of pLog, with pEventId, LogMessage as its text and the
        /// object as its data.
        /// </summary>
        public void WriteEntry(EventLog pLog, long pEventId)
        {
            LogTime = DateTime.Now;
            using (MemoryStream data = new MemoryStream())
            {
                new BinaryFormatter().Serialize(data, this);
                pLog.WriteEntry(LogMessage ?? string.Empty, LogType, (int)pEventId, 0, data.ToArray());
            }
        }

        /// <summary>
        /// The object an entry holds, with the entry's text, type and time; for an entry without
        /// such data a new T with the entry's source, text, type and time.
        /// </summary>
        public static T FromEventLogEntry<T>(EventLogEntry pEntry) where T : LogObjectAdapterWindowsEventLog, new()
        {
            T logObject = null;
            if (pEntry.Data != null && pEntry.Data.Length > 0)
                logObject = new BinaryFormatter().Deserialize(new MemoryStream(pEntry.Data)) as T;
            if (logObject == null)
                logObject = new T { LogSource = pEntry.Source };
            logObject.m_EventLogEntry = pEntry;
            logObject.LogMessage = pEntry.Message;
            logObject.LogType = pEntry.EntryType;
            logObject.LogTime = pEntry.TimeGenerated;
            return logObject;
        }
    }
}
