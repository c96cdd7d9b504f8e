// Stand-in for MMC 3.0: progress and status text, shown in the console's status bar.
using Microsoft.ManagementConsole.Advanced;

namespace Microsoft.ManagementConsole
{
    /// <summary>Reports progress and a status text under its title.</summary>
    public class Status
    {
        public string Title { get; set; }

        public void ReportProgress(int workProcessed, int totalWork, string statusText)
        {
            ConsoleWindow.Current.ShowStatus(Title, statusText, workProcessed, totalWork);
        }

        /// <summary>Ends the progress and leaves the text in the status bar.</summary>
        public void Complete(string statusText, bool succeeded)
        {
            ConsoleWindow.Current.ShowStatus(Title, statusText, 0, 0);
        }
    }

    /// <summary>The status the console hands to an asynchronous call (OnExpand, OnAction, …).</summary>
    public class AsyncStatus : Status
    {
    }

    /// <summary>The status the console hands to a synchronous call (OnSaveCustomData).</summary>
    public class SyncStatus : Status
    {
    }

    /// <summary>A status the snap-in starts itself for a node.</summary>
    public class CustomStatus : Status
    {
        public void Start(ScopeNode scopeNode)
        {
            ReportProgress(0, 0, string.Empty);
        }
    }
}
