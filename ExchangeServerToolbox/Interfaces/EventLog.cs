/*
 * Binds the generic Windows event-log base to LogData and assigns its event log names.
 */
namespace Cysaren.ExchangeServerToolbox.Interfaces
{
    public class LogWindowsEventLog : ComponentModel.LogObjectBaseWindowsEventLog<LogData>
    {
    }

    public class LogData : ComponentModel.LogObjectAdapterWindowsEventLog
    {
        /// <summary>
        /// C# runs this once, on the first LogData instance or static member access, so the names
        /// are unset before then.
        /// </summary>
        static LogData()
        {
            ComponentModel.LogObjectBaseWindowsEventLog<LogData>.WindowsEventLogName = "Public Folders Analyser";
            ComponentModel.LogObjectBaseWindowsEventLog<LogData>.AlternativeWindowEventLogName = "Exchange Server Toolbox";
        }
    }
}
