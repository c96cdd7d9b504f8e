/*
 * Defines an MMC scope node for the event log that shows the Info property page and offers one
 * action, clearing the log. The action is found again in OnAction by its string tag, CLEAR_LOG.
 * Clearing and refreshing both act on the shared
 * LogListBaseWindowsEventLog<ESTMailMessage>.Instance, so any view using that instance sees the
 * result.
 */
using System;
using System.Windows.Forms;
using Cysaren.ComponentModel;
using Cysaren.Data;
using Cysaren.ExchangeServerToolbox.MMC3;
using Cysaren.Utils;
using Microsoft.ManagementConsole;

namespace ClearLogScope
{
  using System.Diagnostics.CodeAnalysis;
  using System.Runtime.CompilerServices;

  using ClearLogPages;

  using Cysaren.ExchangeServerToolbox;

  internal class ClearLogScopeNode : BaseScopeNode
  {
    private const string CLEAR_LOG = "ClearLog";

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ClearLogScopeNode()
      : base(true)
    {
      // The last argument, CLEAR_LOG, becomes the action's tag, and OnAction switches on it. The
      // two must match, or the action does nothing.
      this.ActionsPaneItems.Add(
        new Microsoft.ManagementConsole.Action(
          Cysaren.ExchangeServerToolbox.MMC3.Properties.Resources.clearEvents,
          Cysaren.ExchangeServerToolbox.MMC3.Properties.Resources.clearEvents_info,
          IconImageListContainer.cCleanLogIndex,
          CLEAR_LOG));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void OnAddPropertyPages([SuppressMessage("ReSharper", "OptionalParameterHierarchyMismatch")] PropertyPageCollection propertyPageCollection)
    {
      // The node passes itself to the page, which keeps the reference.
      propertyPageCollection.Add(new InfoPropertyPage(this));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void OnRefresh([SuppressMessage("ReSharper", "OptionalParameterHierarchyMismatch")] AsyncStatus status)
    {
      base.OnRefresh(status);
      // The method is given only by the name "Refresh" with an empty argument array. Renaming that
      // member on the list class would therefore not be caught at compile time.
      ReflectionUtils.SetOnObject(LogListBaseWindowsEventLog<ESTMailMessage>.Instance, "Refresh", null, new object[0]);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void OnExpand(AsyncStatus status)
    {
      base.OnExpand(status);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void OnAction(Microsoft.ManagementConsole.Action action, AsyncStatus status)
    {
      base.OnAction(action, status);

      // Tag is cast to string, so a non-string tag would throw here. A null tag or any unknown tag
      // reaches default and does nothing.
      switch ((string)action.Tag)
      {
        case CLEAR_LOG:
          // The in-memory list is cleared first, so the view empties at once.
          LogListBaseWindowsEventLog<ESTMailMessage>.Instance.Clear();
          // When clearing the Windows event log fails, the error is shown and the list is read
          // again with the entries that remain.
          try
          {
            LogListBaseWindowsEventLog<ESTMailMessage>.Instance.EventLog.Clear();
          }
          catch (Exception ex)
          {
            LogListBaseWindowsEventLog<ESTMailMessage>.Instance.Refresh();
            // The message is shown after the list is refreshed, so the view is already current
            // while the dialog is open.
            MessageBox.Show(ex.Message, Cysaren.ExchangeServerToolbox.MMC3.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
          }
          break;
        default:
          break;
      }
    }

  }
}
