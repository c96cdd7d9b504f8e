using System;
using System.Collections.Generic;
using System.Diagnostics;
using ServiceControl;

namespace Cysaren.Utils.Win32Wrapper.Services
{
    /// <summary>
    /// The recovery settings of a Windows service, kept by the service control manager (its
    /// stand-in, which Mono needs).
    /// </summary>
    public static class Service
    {
        public delegate void LogInstallMessageDelegate(EventLogEntryType pType, string pMessage);

        /// <summary>
        /// The service control manager's actions on a failure (SC_ACTION_TYPE).
        /// </summary>
        public enum FailureActionType
        {
            None = 0,
            Restart = 1,
            Reboot = 2,
            RunCommand = 3
        }

        /// <summary>
        /// One failure's action: by default a restart of the service after a minute.
        /// </summary>
        public class FailureAction
        {
            public FailureActionType Type { get; set; } = FailureActionType.Restart;

            /// <summary>
            /// Milliseconds before the action.
            /// </summary>
            public int Delay { get; set; } = 60000;
        }

        /// <summary>
        /// Sets the actions on the first, second and later failures of the service; the count of
        /// failures starts again after pResetPeriod seconds without one. pLog hears the outcome.
        /// </summary>
        public static void AddFailureActions(string pServiceName, List<FailureAction> pActions, int pResetPeriod, string pRebootMessage, string pCommand, LogInstallMessageDelegate pLog)
        {
            try
            {
                int[] actions = new int[pActions.Count * 2];
                for (int i = 0; i < pActions.Count; i++)
                {
                    actions[2 * i] = (int)pActions[i].Type;
                    actions[2 * i + 1] = pActions[i].Delay;
                }
                ServiceManager.SetFailureActions(pServiceName, pResetPeriod, pRebootMessage, pCommand, actions);
                pLog(EventLogEntryType.Information, "Failure actions of " + pServiceName + " set.");
            }
            catch (Exception ex)
            {
                pLog(EventLogEntryType.Error, "Failure actions of " + pServiceName + " not set: " + ex.Message);
            }
        }
    }
}
