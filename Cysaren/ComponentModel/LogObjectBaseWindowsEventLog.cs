using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Cysaren.ComponentModel
{
    /// <summary>
    /// The Windows event log of the entries of type T: its name, and simple text entries. T's static
    /// constructor may set the names; it runs before they are first read.
    /// </summary>
    [Serializable]
    public abstract class LogObjectBaseWindowsEventLog<T> : LogObjectAdapterWindowsEventLog, ILogWindowsEventLog
    {
        private static string m_WindowsEventLogName;
        private static string m_AlternativeWindowEventLogName;
        private static EventLog m_WindowsEventLog;

        static LogObjectBaseWindowsEventLog()
        {
            RuntimeHelpers.RunClassConstructor(typeof(T).TypeHandle);
        }

        /// <summary>
        /// The log's name; it is also the source of its entries.
        /// </summary>
        public static string WindowsEventLogName
        {
            get { return m_WindowsEventLogName; }
            set { m_WindowsEventLogName = value; m_WindowsEventLog = null; }
        }

        /// <summary>
        /// The name used where Windows refuses WindowsEventLogName (custom logs must differ in their
        /// first eight characters).
        /// </summary>
        public static string AlternativeWindowEventLogName
        {
            get { return m_AlternativeWindowEventLogName; }
            set { m_AlternativeWindowEventLogName = value; m_WindowsEventLog = null; }
        }

        /// <summary>
        /// Whether the entries meant for debugging are written.
        /// </summary>
        public static bool DebugMode { get; set; }

        /// <summary>
        /// The log, created with its source on first use.
        /// </summary>
        public static EventLog WindowsEventLog
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                if (m_WindowsEventLog == null)
                {
                    string logName = WindowsEventLogName;
                    try
                    {
                        if (!EventLog.SourceExists(logName))
                            EventLog.CreateEventSource(logName, logName);
                    }
                    catch (ArgumentException)
                    {
                        logName = AlternativeWindowEventLogName;
                        if (!EventLog.SourceExists(logName))
                            EventLog.CreateEventSource(logName, logName);
                    }
                    m_WindowsEventLog = new EventLog(logName, ".", logName);
                }
                return m_WindowsEventLog;
            }
        }

        /// <summary>
        /// Writes pMessage as an entry of pType; with pDebugOnly only in DebugMode.
        /// </summary>
        public static void WriteSimpleEventLogEntry(string pMessage, EventLogEntryType pType = EventLogEntryType.Information, bool pDebugOnly = false)
        {
            if (!pDebugOnly || DebugMode)
                WindowsEventLog.WriteEntry(pMessage, pType);
        }
    }
}
