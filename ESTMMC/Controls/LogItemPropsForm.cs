/*
 * Shows one entry of the shared log list in a fixed tool window. The row index picks an
 * ESTMailMessage from LogListBaseWindowsEventLog<ESTMailMessage>.Instance, and LogList_RowSelect
 * copies its fields into read-only boxes, icons and the rich text log. The previous and next
 * buttons and the Up and Down keys move the index with wrap-around, raise PropertyChangedEvent
 * with the new index and then render again. A BackgroundWorker checks whether the message is in
 * the archive. When it completes, it either reruns the check for the entry now shown or calls
 * SetBackupPath, which makes the backup path a working link only when the archive holds the mail
 * and the current user's addresses match a recipient or the sender.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Security.AccessControl;
using System.Windows.Forms;

using Cysaren.ComponentModel;
using Cysaren.Data;
using Cysaren.ExchangeServerToolbox.Converters;
using Cysaren.ExchangeServerToolbox.MailSafe;
using Cysaren.ExchangeServerToolbox.MailSafe.DatabaseLibrary;
using Cysaren.ExchangeServerToolbox.MailSafe.GUI;
using Cysaren.ExchangeServerToolbox.MailSafe.Storages;
using Cysaren.ExchangeServerToolbox.MailSafe.Storages.Classes;
using Cysaren.ExchangeServerToolbox.MMC3;
using Cysaren.ExchangeServerToolbox.MMC3.Properties;

using Cysaren.ExtensionMethods;

namespace Cysaren.ExchangeServerToolbox.Controls
{
    public partial class LogItemPropsForm : Form
    {
        #region ESTMailMessage LogItemProperties

        /// <summary>
        /// Entry now shown. RunWorkerCompleted compares the entry it checked against this one by
        /// reference to tell whether the finished check is stale.
        /// </summary>
        private ESTMailMessage _LogItemProperties = null;

        #endregion

        #region int _SelectedRow

        /// <summary>
        /// Index into the shared log list. -1 means no row, and LogList_RowSelect then fills in
        /// nothing.
        /// </summary>
        private int _SelectedRow = -1;

        #endregion

        #region bool isBackupPathValid

        /// <summary>
        /// Result of the last archive check. IsMailinStore writes it on the worker thread, and
        /// SetBackupPath reads it after the worker completes.
        /// </summary>
        private bool isBackupPathValid = false;

        /// <summary>
        /// Raised with the new row index each time navigation moves the selection, before the form
        /// renders that row, so a listener can follow along.
        /// </summary>
        public event EventHandler<Cysaren.Data.IntEventArgs> PropertyChangedEvent;

        #endregion

        #region LogItemPropsForm()

        public LogItemPropsForm()
        {
            InitializeComponent();
        }

        #endregion

        #region LogItemPropsForm(int pRowIndex)

        /// <summary>
        /// Renders the given row at once, which also starts its archive check. The parameterless
        /// constructor leaves the row at -1 and fills in nothing.
        /// </summary>
        public LogItemPropsForm(int pRowIndex) : this()
        {
            _SelectedRow = pRowIndex;
            LogList_RowSelect();
        }

        #endregion

        #region private void LogList_RowSelect()

        private void LogList_RowSelect()
        {
            lBackupPath.Text = string.Empty;

            // Set on every render, after InitializeComponent has left it false.
            contextMenuBackup1.IsMMC = true;

            #region if (_SelectedRow == -1)

            if (_SelectedRow == -1)
            {
                return;
            }

            #endregion

            #region ESTMailMessage logListEntry;

            // The entry may be null. The else branch at the end handles that case.
            _LogItemProperties = LogListBaseWindowsEventLog<ESTMailMessage>.Instance[_SelectedRow];

            // Cancel the running archive check and wait briefly so that a fresh check can start
            // for the newly selected row. If the worker is still busy after the wait, no new check
            // starts here: the pending completion, whose entry is no longer the current one,
            // starts the check of the current entry.
            if (backgroundWorker1.IsBusy)
            {
                backgroundWorker1.CancelAsync();
                System.Threading.Thread.Sleep(100);
            }
            if (!backgroundWorker1.IsBusy)
            {
                // DoWork runs IsMailinStore off the UI thread for the entry it is given.
                // RunWorkerCompleted then calls SetBackupPath, which touches the controls, on the
                // thread that started the worker.
                backgroundWorker1.RunWorkerAsync(_LogItemProperties);
            }

            if (_LogItemProperties != null)
            {
                // Date and time in the current culture's long formats, joined by one space.
                tBLogTime.Text = _LogItemProperties.LogTime.ToLongDateString() + " " +
                                 _LogItemProperties.LogTime.ToLongTimeString();
                tBSender.Text = _LogItemProperties.Sender;
                tBSubject.Text = _LogItemProperties.Subject;
                tBRcpt.Text = _LogItemProperties.SMTPRecipients.ToString(";");

                tBMailDirection.Text = MailDirectionLocalizationConverter
                    .Localize(_LogItemProperties.MailDirection);

                // One decimal place in the current culture, e.g. 4.56 gives "4.6" under en-US. An
                // entry without a score leaves the box empty.
                tBSpamScore.Text = _LogItemProperties.SpamScore.HasValue
                    ? _LogItemProperties.SpamScore.Value.ToString("N1", CultureInfo.CurrentCulture)
                    : String.Empty;

                // Two decimals with group separators, e.g. 1234.5 gives "1,234.50" under en-US.
                tBMailsize.Text = _LogItemProperties.Size.HasValue
                    ? _LogItemProperties.Size.Value.ToString("N2", CultureInfo.CurrentCulture)
                    : String.Empty;

                DataGridCellInfo itemIcon;
                // Uses the same icon the log list picks for this message.
                LogList.GetIconForESTMessage(_LogItemProperties, out itemIcon);
                MailIcon.Image = itemIcon.Icon;

                String logMessage;

                // The log message comes first, then a blank line, the SpamReport heading, a line
                // break and the report. The format arguments are in swapped order: the report is
                // {0} and the message is {1}.
                if (_LogItemProperties.IsSpamScanned && !String.IsNullOrEmpty(_LogItemProperties.SpamReport))
                {
                    logMessage = String.Format(
                        CultureInfo.CurrentCulture,
                        "{1}" + Environment.NewLine + Environment.NewLine + Resources.SpamReport + Environment.NewLine + "{0}",
                        _LogItemProperties.SpamReport, _LogItemProperties.LogMessage);
                }
                else
                {
                    logMessage = _LogItemProperties.LogMessage;
                }

                rTBLogItemProp.Text = logMessage;

                // The three status checks run in order, so an entry that is both refused and
                // aborted ends up red with DeliveryAborted.
                if (_LogItemProperties.Refused)
                {
                    tBMail.ForeColor = Color.Orange;
                    tBMail.Text = Resources.Refused;
                }

                if (_LogItemProperties.DeliveryAbort)
                {
                    tBMail.ForeColor = Color.Red;
                    tBMail.Text = Resources.DeliveryAborted;
                }

                if (_LogItemProperties.Refused == false && _LogItemProperties.DeliveryAbort == false)
                {
                    tBMail.ForeColor = Color.LimeGreen;
                    tBMail.Text = Resources.Delivered;
                }

                // A detected virus gets its name and the coloured icon. Otherwise the grey icon
                // appears with the no-virus text.
                if (_LogItemProperties.HasVirus)
                {
                    tBVirusname.Text = _LogItemProperties.VirusName;
                    VirusIcon.Image = IconImageListContainer.ImageList.Images[IconImageListContainer.cMailVirus];
                }
                else
                {
                    tBVirusname.Text = Resources.NoVirusDetected;
                    VirusIcon.Image = IconImageListContainer.ImageList.Images[IconImageListContainer.cMailVirus_Grey];
                }

                // For warning, error and failure audit entries, the mail status, direction and
                // virus name are blanked. Information and success audit entries keep them, and all
                // other fields stay filled either way.
                switch (_LogItemProperties.EventLogEntry.EntryType)
                {
                    // Success Audit events occur when an audited security access attempt is successful; 
                    // for example, a logon attempt that uses a valid user name and password is a success audit.
                    case EventLogEntryType.SuccessAudit:

                    // Information events occur when an application, driver, Windows component, 
                    // or service experiences and operation, and it successfully completes the operation. 
                    case EventLogEntryType.Information:
                        break;

                    // Warning events
                    case EventLogEntryType.Warning:


                    // Error events
                    case EventLogEntryType.Error:

                    // Audit Failure events occur when an audited security access attempt fails; 
                    // for example, if the user cannot log in to a server's shared folder, that logon is an audit failure.
                    case EventLogEntryType.FailureAudit:
                        // Messages are not from MailSafe
                        tBMail.Text = String.Empty;
                        tBMailDirection.Text = String.Empty;
                        tBVirusname.Text = String.Empty;
                        break;
                }
            }

            #endregion

            #region else

            else
            {
                // With no entry, only these controls are disabled. The text boxes keep whatever
                // the previous row put there.
                tBSender.Enabled = false;
                tBSubject.Enabled = false;
                tBSpamScore.Enabled = false;
                lVirusname.Enabled = false;
                lLBackupPath.Enabled = false;
            }

            #endregion
        }

        #endregion

        #region void SelectNextRow(object sender, EventArgs e)

        /// <summary>
        /// Moves first so that _SelectedRow and any listener already agree on the new row, then
        /// renders it.
        /// </summary>
        void SelectNextRow(object sender, EventArgs e)
        {
            ReadNextLogEntry();
            LogList_RowSelect();
        }

        #endregion

        #region void SelectPreviousRow(object sender, EventArgs e)

        void SelectPreviousRow(object sender, EventArgs e)
        {
            ReadPreviousLogEntry();
            LogList_RowSelect();
        }

        #endregion

        #region private void OnChangedProperty(IntEventArgs e)

        /// <summary>
        /// Raises nothing when no one has subscribed.
        /// </summary>
        private void OnChangedProperty(IntEventArgs e)
        {
            if (PropertyChangedEvent != null)
            {
                PropertyChangedEvent(this, e);
            }
        }

        #endregion

        #region void ReadPreviousLogEntry()

        /// <summary>
        /// Steps back one row, wrapping from the first row to the last. With 5 entries, row 0
        /// becomes 4 and row 3 becomes 2. Only the index and the event change; the caller does the
        /// rendering.
        /// </summary>
        void ReadPreviousLogEntry()
        {
            if (_SelectedRow == 0)
            {
                _SelectedRow = LogListBaseWindowsEventLog<ESTMailMessage>.Instance.Count - 1;
                OnChangedProperty(
                    new IntEventArgs(LogListBaseWindowsEventLog<ESTMailMessage>.Instance.Count - 1));
                return;
            }

            OnChangedProperty(new IntEventArgs(--_SelectedRow));
        }

        #endregion

        #region void ReadNextLogEntry()

        /// <summary>
        /// Steps forward with wrap-around. With 5 entries, row 4 becomes 0 and row 2 becomes 3.
        /// </summary>
        void ReadNextLogEntry()
        {
            if (_SelectedRow == LogListBaseWindowsEventLog<ESTMailMessage>.Instance.Count - 1)
            {
                _SelectedRow = 0;
                OnChangedProperty(new IntEventArgs(_SelectedRow));
                return;
            }

            OnChangedProperty(new IntEventArgs(++_SelectedRow));
        }

        #endregion

        #region void tabControl1_KeyUp(object sender, KeyEventArgs e)

        /// <summary>
        /// Escape closes the form, and Up and Down move the selection. The row is rendered again
        /// after any key, so any other key also restarts the archive check for the same entry.
        /// </summary>
        void tabControl1_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                Close();
            }

            if (e.KeyCode == Keys.Up)
            {
                ReadPreviousLogEntry();
            }

            if (e.KeyCode == Keys.Down)
            {
                ReadNextLogEntry();
            }

            LogList_RowSelect();
        }

        #endregion

        #region private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)

        /// <summary>
        /// Opens the archived mail through the backup menu, only on a left click and only when
        /// SetBackupPath has set link data. The grey no-access link carries null data and does
        /// nothing.
        /// </summary>
        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if ((e.Link.LinkData == null) ||
                String.IsNullOrEmpty(e.Link.LinkData.ToString()))
            {
                return;
            }

            if (e.Button == MouseButtons.Left)
            {
                contextMenuBackup1.OpenMailClick(sender, e);
            }
        }

        #endregion

        #region private void LogItemPropsForm_KeyUp(object sender, KeyEventArgs e)

        /// <summary>
        /// Closes on Escape also when the key reaches the form rather than the tab control.
        /// </summary>
        private void LogItemPropsForm_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                Close();
            }
        }

        #endregion

        #region private void linkLabel2_LinkClicked(object sender, LinkClickedEventArgs e)

        private void linkLabel2_LinkClicked(object sender, LinkClickedEventArgs e)
        {
        }

        #endregion

        #region private void copyToolStripMenuItem_Click(object sender, EventArgs e)

        /// <summary>
        /// Copies the whole log text, not the current selection, with the version line put in
        /// front.
        /// </summary>
        private void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Clipboard.SetData(DataFormats.StringFormat,
                              ESTUtils.ESTVersionLine +
                              rTBLogItemProp.Text);
        }

        #endregion

        #region void IsMailinStore()

        /// <summary>
        /// Determines whether the selected message is stored in the archive.
        /// </summary>
        void IsMailinStore(ESTMailMessage pLogItemProperties)
        {
            try
            {
                // Runs on the worker thread and looks the mail up by message ID and received time.
                // Any exception other than DatabaseConnectionException reaches RunWorkerCompleted
                // as e.Error.
                isBackupPathValid = MailSafeEngine.Instance.
                    Storage.IsMailinStore(pLogItemProperties.MessageID, pLogItemProperties.ReceivedTime);
            }
            catch (DatabaseConnectionException dbe)
            {
                // An unchecked message counts as not archived.
                isBackupPathValid = false;
                MessageBox.Show(
                    Resources.FailedToLocateMessageInArchive0.FormatString(
                        dbe.Message), Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #endregion

        /// <summary>
        /// Sets the backup path.
        /// </summary>
        void SetBackupPath()
        {
            // The label becomes a link only when the entry has a backup path and the last check
            // found the mail in the archive. Otherwise it is cleared and disabled.
            if (!String.IsNullOrEmpty(_LogItemProperties.BackupPath) && isBackupPathValid)
            {
                lLBackupPath.Text = _LogItemProperties.BackupPath;
                // Addresses of the Windows user running this console. A null list grants access
                // without any matching.
                SearchObjectList soList = Storage.GetAddressesForUser(Environment.UserName);

                bool correctAddress = false;

                if (soList != null)
                {
                    // Stops at the first address that matches a non-empty recipient or the sender,
                    // ignoring case. The inner break leaves only the recipient loop; the outer
                    // break then leaves the address loop.
                    foreach (SearchObject so in soList)
                    {
                        foreach (string mailAddress in _LogItemProperties.SMTPRecipients)
                        {
                            if (String.IsNullOrEmpty(mailAddress)) continue;

                            var mailAndressFromList = so.SearchValue.ToString();

                            if (mailAddress.
                                Equals(mailAndressFromList, StringComparison.OrdinalIgnoreCase))
                            {
                                correctAddress = true;
                                break;
                            }
                        }

                        if (_LogItemProperties.Sender.Equals(so.SearchValue.ToString(), StringComparison.OrdinalIgnoreCase))
                        {
                            correctAddress = true;
                        }

                        if (correctAddress)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    correctAddress = true;
                }

                if (correctAddress)
                {
                    lLBackupPath.Enabled = true;
                    // The link colour of a link label, after a grey entry before.
                    lLBackupPath.LinkColor = Color.Blue;

                    // A single chained assignment gives the link and the backup menu the same
                    // path, so a click and the menu act on the same file.
                    lLBackupPath.Links[0].LinkData =
                        contextMenuBackup1.EMLFile = _LogItemProperties.BackupPath;

                    toolTip1.SetToolTip(lLBackupPath, _LogItemProperties.BackupPath);
                    // The received time and message ID go to the backup menu along with the path.
                    contextMenuBackup1.ReceiveDate = _LogItemProperties.ReceivedTime;
                    contextMenuBackup1.MessageId = _LogItemProperties.MessageID;
                }
                else
                {
                    // Without access the link stays visible but grey, and the tooltip explains
                    // why; it opens nothing, neither by a click nor through its menu.
                    lLBackupPath.LinkColor = Color.Gray;
                    lLBackupPath.Links[0].LinkData = contextMenuBackup1.EMLFile = null;
                    toolTip1.SetToolTip(lLBackupPath,
                        String.Format(CultureInfo.CurrentCulture, Resources.YouDonTHaveThePriviledgesForAccessingThisEMailForFull, "ESTMailArchive"));
                }
            }
            else
            {
                lLBackupPath.Text = String.Empty;
                lLBackupPath.Enabled = false;
            }
        }

        /// <summary>
        /// Returns its argument as the result, so the completion handler knows which entry was
        /// checked.
        /// </summary>
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            IsMailinStore((ESTMailMessage)e.Argument);
            e.Result = e.Argument;
        }

        /// <summary>
        /// When DoWork threw, SetBackupPath runs for the current entry with isBackupPathValid as it
        /// was last set.
        /// </summary>
        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The check of an entry that is no longer shown is run again for the shown one.
            if (e.Error == null && e.Result != _LogItemProperties)
                backgroundWorker1.RunWorkerAsync(_LogItemProperties);
            else
                SetBackupPath();
        }
    }
}
