/*
 * Chooses the icon and tooltip for a mail log row. GetIconForESTMessage wraps the message in a Log
 * entry. It then picks a result from the event log entry type, from the entry's InstanceId
 * compared with the mail source IDs, and from the message's flags. The icon from the shared image
 * list is written in a finally block, so every exit path still sets it, whether an early return or
 * an exception.
 */
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Cysaren.ComponentModel;
using Cysaren.ExchangeServerToolbox.MMC3;
using Cysaren.ExchangeServerToolbox.MMC3.Properties;

namespace Cysaren.ExchangeServerToolbox.MMC3
{
    /// <summary>
    /// A list showing mail log entries.
    /// </summary>
    public class LogList : LogListBaseWindowsEventLog<ESTMailMessage>
    {
        /// <summary>
        /// Gets the icon and tooltip for the given mail log entry.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GetIconForESTMessage(ESTMailMessage pESTMailMessage, out Cysaren.ComponentModel.DataGridCellInfo pCellData)
        {
            // The result starts empty; when the Log has no EventLogEntry the tooltip is never set
            // and only the User icon is applied.
            pCellData = new DataGridCellInfo();
            Log lLogEntry = new Log(pESTMailMessage.LogSource, pESTMailMessage.LogMessage, pESTMailMessage);

            // Default icon index, used for entries without an event log entry and for
            // informational ones that match no later rule.
            int iCon = (int)IconImageListContainer.Icons.User;

            try
            {
                if (lLogEntry.EventLogEntry != null)
                {
                    switch (lLogEntry.EventLogEntry.EntryType)
                    {
                        // Error, failure audit and warning entries return here, so the mail checks
                        // below never apply to them; the finally block still sets the chosen icon.
                        case EventLogEntryType.Error:
                        case EventLogEntryType.FailureAudit:
                            pCellData.ToolTip = Resources.Error;
                            iCon = (int)IconImageListContainer.Icons.FlagRed1;
                            return;

                        case EventLogEntryType.Warning:
                            pCellData.ToolTip = Resources.Warning;
                            iCon = (int)IconImageListContainer.Icons.FlagOrange;
                            return;

                        default:
                            pCellData.ToolTip = Resources.Info;
                            iCon = (int)IconImageListContainer.Icons.User; 
                            break;
                    }

                    pCellData.ToolTip = Properties.Resources.Info;
                    iCon = (int)IconImageListContainer.Icons.User;

                    // Incoming, outgoing and internal mail sources all get the same mail icon and
                    // the MailIncoming tooltip.
                    if ((lLogEntry.EventLogEntry.InstanceId == Log.GetEventSourceID(Cysaren.ExchangeServerToolbox.Properties.Resources.mailsrc_in)) ||
                        (lLogEntry.EventLogEntry.InstanceId == Log.GetEventSourceID(Cysaren.ExchangeServerToolbox.Properties.Resources.mailsrc_out)) ||
                        (lLogEntry.EventLogEntry.InstanceId == Log.GetEventSourceID(Cysaren.ExchangeServerToolbox.Properties.Resources.mailsrc_intern)))
                    {
                        iCon = (int)IconImageListContainer.Icons.MailIcon;
                        pCellData.ToolTip = Resources.MailIncoming;
                    }

                    // A backup entry with a backup path returns right after choosing a direction
                    // icon and skips the flag checks. A backup with no path is marked failed but
                    // then falls through, so a later flag can replace that result.
                    if (lLogEntry.EventLogEntry.InstanceId == Log.GetEventSourceID(Cysaren.ExchangeServerToolbox.Properties.Resources.mailsrc_Backup))
                    {
                        if (!string.IsNullOrEmpty(lLogEntry.Data.BackupPath))
                        {
                            switch (lLogEntry.Data.MailDirection)
                            {
                                case Cysaren.ExchangeServerToolbox.Interfaces.MailDirection.Incoming:
                                    iCon = (int)IconImageListContainer.Icons.MailIn;
                                    pCellData.ToolTip = Resources.MailBackupIn;
                                    break;

                                case Cysaren.ExchangeServerToolbox.Interfaces.MailDirection.Outgoing:
                                    iCon = (int)IconImageListContainer.Icons.MailOut;
                                    pCellData.ToolTip = Resources.MailBackupOut;
                                    break;

                                case Cysaren.ExchangeServerToolbox.Interfaces.MailDirection.Internal:
                                    iCon = (int)IconImageListContainer.Icons.MailIntern;
                                    pCellData.ToolTip = Resources.MailBackupInternal;
                                    break;

                                // An unknown direction keeps the current icon and only changes the
                                // tooltip.
                                default:
                                    pCellData.ToolTip = Resources.MailBackup;
                                    break;
                            }
                            return;
                        }
                        else
                        {
                            iCon = (int)IconImageListContainer.Icons.MailBackupFailed;
                            pCellData.ToolTip = Resources.EMailBackupFailed;
                        }
                    }

                    // The flag checks run in sequence and each match overwrites the previous one,
                    // so the last matching rule wins, and the combined-flag rules placed after the
                    // single ones take priority. Example: DeliveryAbort with HasVirus gives
                    // MailVirusWarning, and if Refused is also set, MailVirusCritical replaces it.
                    if (lLogEntry.Data.IsSpam)
                    {
                        iCon = (int)IconImageListContainer.Icons.MailSpam;
                        pCellData.ToolTip = Resources.SpamMail;
                    }

                    if (lLogEntry.Data.HasVirus)
                    {
                        iCon = (int)IconImageListContainer.Icons.MailVirus;
                        pCellData.ToolTip = Resources.VirusMail;
                    }

                    if (lLogEntry.Data.DeliveryAbort)
                    {
                        iCon = (int)IconImageListContainer.Icons.MailDeliveryAborted;
                        pCellData.ToolTip = Resources.MailDeliveryAborted;
                    }

                    if (lLogEntry.Data.Refused)
                    {
                        iCon = (int)IconImageListContainer.Icons.MailNoDelivery;
                        pCellData.ToolTip = Resources.MailRefused;
                    }
                    //AutoReply
                    if (lLogEntry.Data.AutoReply)
                    {
                        iCon = (int)IconImageListContainer.Icons.MailAutoreply;
                        pCellData.ToolTip = Resources.MailAutoreply;
                    }

                    if (lLogEntry.Data.DeliveryAbort && lLogEntry.Data.AutoReply)
                    {
                        iCon = (int)IconImageListContainer.Icons.MailAutoreplyWarning;
                        pCellData.ToolTip = Resources.MailDeliveryAbortedAutoreply;
                    }

                    if (lLogEntry.Data.DeliveryAbort && lLogEntry.Data.IsSpam)
                    {
                        iCon = (int)IconImageListContainer.Icons.MailSpamWarning;
                        pCellData.ToolTip = Resources.MailDeliveryAbortedSpam;
                    }

                    if (lLogEntry.Data.DeliveryAbort && lLogEntry.Data.HasVirus)
                    {
                        iCon = (int)IconImageListContainer.Icons.MailVirusWarning;
                        pCellData.ToolTip = Resources.MailDeliveryAbortedVirus;
                    }

                    if (lLogEntry.Data.Refused && lLogEntry.Data.IsSpam)
                    {
                        iCon = (int)IconImageListContainer.Icons.MailSpamCritical;
                        pCellData.ToolTip = Resources.MailRefusedSpam;
                    }

                    if (lLogEntry.Data.Refused && lLogEntry.Data.HasVirus)
                    {
                        iCon = (int)IconImageListContainer.Icons.MailVirusCritical;
                        pCellData.ToolTip = Resources.MailRefusedVirus;
                    }
                }
            }
            finally
            {
                // The chosen value is used as an index into the shared image list, so it must be a
                // valid index in IconImageListContainer.ImageList.
                pCellData.Icon = IconImageListContainer.ImageList.Images[iCon];
            }
        }
    }
}
