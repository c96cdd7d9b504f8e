using System.Diagnostics;
using Microsoft.Win32;

namespace Cysaren.ComponentModel
{
    /// <summary>
    /// An event log whose maximum size is kept where Windows keeps it (HKLM\SYSTEM\CurrentControlSet\
    /// Services\EventLog\LOG, MaxSize in bytes), also where the event log itself cannot set it
    /// (Mono's local log).
    /// </summary>
    public class EventLogEx : EventLog
    {
        private const string cEventLogKey = @"SYSTEM\CurrentControlSet\Services\EventLog\";
        private const long cDefaultMaximumKilobytes = 1024;

        public EventLogEx(string pLogName)
            : base(pLogName)
        {
        }

        public new long MaximumKilobytes
        {
            get
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(cEventLogKey + Log))
                    return key == null ? cDefaultMaximumKilobytes : (int)key.GetValue("MaxSize", (int)(cDefaultMaximumKilobytes * 1024)) / 1024;
            }
            set
            {
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(cEventLogKey + Log))
                    key.SetValue("MaxSize", (int)(value * 1024), RegistryValueKind.DWord);
            }
        }
    }
}
