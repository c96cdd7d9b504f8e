using System;
using System.Globalization;
using Microsoft.Win32;

namespace Cysaren.Security
{
    /// <summary>
    /// The trial of an evaluation install: Install records the day the trial began, once, in the
    /// registry key PathToEncSerialKey; DaysLeft counts the trial's days from that day.
    /// </summary>
    public class Trial : IDisposable
    {
        public const int cTrialDays = 30;
        private const string cTrialStartValue = "TrialStart";

        /// <summary>
        /// The key is under HKEY_LOCAL_MACHINE, else under HKEY_CURRENT_USER.
        /// </summary>
        public bool UseHKeyLM { get; set; }

        public string PathToEncSerialKey { get; set; }

        /// <summary>
        /// Records today as the trial's first day unless a trial began already.
        /// </summary>
        public void Install()
        {
            using (RegistryKey key = (UseHKeyLM ? Registry.LocalMachine : Registry.CurrentUser).CreateSubKey(PathToEncSerialKey))
            {
                if (key.GetValue(cTrialStartValue) == null)
                    key.SetValue(cTrialStartValue, DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// The days of the trial that are left, none once it has ended; all of them before Install.
        /// </summary>
        public int DaysLeft
        {
            get
            {
                using (RegistryKey key = (UseHKeyLM ? Registry.LocalMachine : Registry.CurrentUser).OpenSubKey(PathToEncSerialKey))
                {
                    string start = key == null ? null : key.GetValue(cTrialStartValue) as string;
                    if (start == null)
                        return cTrialDays;
                    return Math.Min(cTrialDays, Math.Max(0, cTrialDays - (int)(DateTime.Today - DateTime.ParseExact(start, "yyyy-MM-dd", CultureInfo.InvariantCulture)).TotalDays));
                }
            }
        }

        public void Dispose()
        {
        }
    }
}
