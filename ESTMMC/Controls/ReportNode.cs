/*
 * Shows the shared LogList singleton in a read-only grid and drives a progress bar from the list's
 * background load events. It also offers a context menu to copy rows, append senders to the block
 * or allow list settings, filter by message id and open a details dialog. The constructor binds
 * the grid to LogList.Instance through a BindingSource and hooks the list's events, and Dispose
 * unhooks the three load-progress handlers. Grid row indexes are used directly as LogList indexes
 * throughout, so rows must stay in the list's own order. A right-click stores the clicked row in
 * LogList.SearchFromAndResultIndex, which the menu's Opening check and the Properties item later
 * read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Cysaren.ExchangeServerToolbox.Interfaces;
using Cysaren.ExchangeServerToolbox.MMC3;
using Properties = Cysaren.ExchangeServerToolbox.MMC3.Properties;

namespace Cysaren.ExchangeServerToolbox.Controls
{
    public class ReportNode : ESTUserControlBase
    {
        /// <summary>
        /// Dialog created by OpenDetailsDialog. It is disposed as soon as ShowDialog returns, so it
        /// is usable only during that modal call.
        /// </summary>
        private LogItemPropsForm _LogItemDetailsForm;
        /// <summary>
        /// Stays true until the first Paint, which takes focus once and then clears it.
        /// </summary>
        private bool _FirstPaint = true;

        /// <summary>
        /// Designer container that owns imageList1, the context menu and the binding source, and is
        /// disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.ContextMenuStrip dataGridViewLogContextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem selectedCopyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem addSenderadressToBLToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem addToWhitelistToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem refreshToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem propertiesToolStripMenuItem;
        private System.Windows.Forms.BindingSource logListBindingSource;
        private System.Windows.Forms.DataGridView dataGridViewLog;
        private Cysaren.ExchangeServerToolbox.UserControls.LogESTControl logESTControl1;
        private System.Windows.Forms.ToolStripMenuItem filterByMessageidToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
        private System.Windows.Forms.DataGridViewImageColumn iconImageDataGridViewImageColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn LogType;
        private System.Windows.Forms.DataGridViewTextBoxColumn logTimeDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn logMessageDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn subjectDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn senderDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn mailDirectionDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn SMTPRecipientsDisplay;
        private System.Windows.Forms.DataGridViewTextBoxColumn sizeDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn spamScoreDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn spamReportDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn MessageID;

        public ReportNode()
        {
            // Any exception during setup goes to HandleException, so construction does not throw
            // out to the caller.
            try
            {
                InitializeComponent();

                // Ctrl+C on the grid reaches the same copy routine as the menu item and the log
                // control.
                selectedCopyToolStripMenuItem.ShortcutKeys = Keys.Control | Keys.C;

                // register the events for the LogList
                LogList.Instance.InitBgThreadFinished += Instance_PopulateFinished;
                // Begin carries the expected total and each step carries the current position,
                // both as Data.IntEventArgs.
                LogList.Instance.InitBgThreadBegin += Instance_PopulateBegin;
                LogList.Instance.InitBgThreadStep += Instance_PopulateProgress;

                // register the get icon method
                LogList.Instance.GetIcon += LogList.GetIconForESTMessage;

                // register the Sort Events
                LogList.Instance.Sorting += (sender, args) => Cursor.Current = Cursors.WaitCursor;
                LogList.Instance.Sorted += (sender, args) => Cursor.Current = Cursors.Default;

                // attach the datasource to the list
                logListBindingSource.DataSource = LogList.Instance;

                // prepare the internal search column
                logESTControl1.SearchableAndFilterableCollum = logMessageDataGridViewTextBoxColumn.HeaderText;
                // InitializeComponent sets CopyToClipboard and SearchableAndFilterableCollum to
                // null, so these assignments must come after it.
                logESTControl1.CopyToClipboard += logESTControl1_CopyToClipboard;

            }
            catch (Exception ex) { HandleException(ex); }
        }

        #region InitLogList Event Handler

        /// <summary>
        /// Initiales an progress for the Init of LogList
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Instance_PopulateBegin(object sender, EventArgs e)
        {
            // A Begin event raised with any other EventArgs type throws InvalidCastException here.
            var v = (Data.IntEventArgs)e;
            // v.Value becomes the progress bar maximum.
            StartProgressBar(Properties.Resources.LoadingLogEntries, "...", v.Value);
        }

        /// <summary>
        /// Updates the progress bar for the Init of LogList
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Instance_PopulateProgress(object sender, EventArgs e)
        {
            var v = (Data.IntEventArgs)e;
            // If a step arrives while no bar is running, for example before Begin, a bar is
            // started with the current list count as maximum.
            if (!IsProgressRunning())
                StartProgressBar(Properties.Resources.LoadingLogEntries, "...", LogList.Instance.Count);
            // Step 40 with 120 entries sets the bar to 40 and shows "40/120".
            SetCurrentStep(v.Value, String.Format("{0}/{1}", v.Value, LogList.Instance.Count));
        }

        /// <summary>
        /// closes the progress bar for the Init of LogList
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Instance_PopulateFinished(object sender, EventArgs e)
        {
            // Closes the bar opened by Begin or by the first step.
            StopProgressBar(Properties.Resources.LoadingLogEntriesDone, true);
        }
        #endregion

        #region DataGridViewLog Event Handler

        /// <summary>
        /// Handles the Key down events for the Datagridview
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGridViewLog_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+Shift+A opens the AdminOpt dialog modally over this control.
            if (e.Shift && e.Control && e.KeyCode == Keys.A) AdminOpt.Instance.ShowDialog(this);
        }

        /// <summary>
        /// Handles the double click on a cell - shows the details dialog
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGridViewLog_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // RowIndex -1 is the column header, so a double-click there (sorting) does not open
            // details.
            if (e != null && e.RowIndex == -1) return;
            if (this.dataGridViewLog.SelectedRows.Count == 0) return;

            // Uses the grid's current row rather than e.RowIndex. After a right-click that moved
            // the selection, both are usually the same row.
            OpenDetailsDialog(dataGridViewLog.CurrentRow.Index);
        }

        /// <summary>
        /// Handles the right click for the row selection
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGridViewLog_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            // On a right-click with at most one row selected, the clicked row becomes the only
            // selection. With a multi-row selection the selection is kept so the menu acts on all
            // those rows.
            if (e.Button == MouseButtons.Right)
            {
                // force a new selection on right click
                if (this.dataGridViewLog.SelectedRows.Count <= 1)
                    PropertiesDialog_PropertyChangedEvent(sender, new Data.IntEventArgs(e.RowIndex));

                // Set the SearchFrom and the resulting InfoBox
                LogList.Instance.SearchFromAndResultIndex = e.RowIndex;
            }
        }
        #endregion

        #region Context Menu Strip Event Handler

        /// <summary>
        /// Appends the senderadresses of the selected rows
        /// </summary>
        /// <param name="addresses">The string to extract into</param>
        private string ExtractSelectedSender(string addresses)
        {
            // Appends each non-empty sender of the selected rows as its own line. For "a@x" with
            // selected senders "b@y" and "" the result is "a@x" + NewLine + "b@y". No separator is
            // added when the text is empty or already ends with NewLine, and duplicates are not
            // checked.
            foreach (DataGridViewRow row in dataGridViewLog.SelectedRows)
            {

                String str = LogList.Instance[row.Index].Sender;

                if (!String.IsNullOrEmpty(str))
                {
                    if (addresses.EndsWith(Environment.NewLine, StringComparison.OrdinalIgnoreCase) || String.IsNullOrEmpty(addresses)) {
                        addresses += LogList.Instance[row.Index].Sender;
                    } else {
                        addresses = addresses + Environment.NewLine + LogList.Instance[row.Index].Sender;
                    }
                }
            }
            return addresses;
        }

        /// <summary>
        /// adds the emailadress of the senderadress to the block list
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void addSenderadressToBLToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The merged text is written back into the blacklist_from setting.
            Settings.Default.blacklist_from = ExtractSelectedSender(Settings.Default.blacklist_from);
        }

        /// <summary>
        /// adds the emailadress of the senderadress to the white list
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void addToWhitelistToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Settings.Default.whitelist_from = ExtractSelectedSender(Settings.Default.whitelist_from);
        }

        /// <summary>
        /// Filters the list by the messageid of the selected mail
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void filterByMessageidToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // no selection, no select
            if (dataGridViewLog.SelectedRows.Count == 0) return;

            // messageid
            DataGridViewRow row = dataGridViewLog.SelectedRows[0];
            // Only the first selected row is used, even with several rows selected.
            string sMessageID = LogList.Instance[row.Index].MessageID;
            if (String.IsNullOrEmpty(sMessageID)) return;

            // filter by the messageid in the last column
            logESTControl1.FilterText = sMessageID;
            // Picks the last entry of the filter column list, which matches the MessageID column
            // being last in the grid's column order.
            logESTControl1.FilterColumnComboBox.SelectedItem = logESTControl1.FilterColumnComboBox.Items[logESTControl1.FilterColumnComboBox.Items.Count - 1];

            // apply the new filter
            logESTControl1.ApplyFilter();
        }

        /// <summary>
        /// Opens a detail form for the selected mail
        /// </summary>
        /// <param name="row">the index of the row</param>
        private void OpenDetailsDialog(int row)
        {
            // The dialog can raise PropertyChangedEvent while open, moving the grid selection to
            // another row index.
            _LogItemDetailsForm = new LogItemPropsForm(row);
            _LogItemDetailsForm.PropertyChangedEvent += PropertiesDialog_PropertyChangedEvent;
            _LogItemDetailsForm.ShowDialog(this);
            // The field keeps referring to the disposed form after this.
            _LogItemDetailsForm.Dispose();
        }

        /// <summary>
        /// sets the current row by grid index
        /// </summary>
        /// <param name="sender">object who has called</param>
        /// <param name="e">event arguments</param>
        private void PropertiesDialog_PropertyChangedEvent(object sender, Data.IntEventArgs e)
        {
            // get and check the new index
            int intIndex = e.Value;
            // A negative index, such as -1 from a header right-click, leaves the selection
            // unchanged.
            if (intIndex < 0) return;

            // set the row
            dataGridViewLog.ClearSelection();
            // The selection is cleared first so exactly one row stays selected.
            dataGridViewLog.Rows[intIndex].Selected = true;
        }

        #endregion

        /// <summary>
        /// Give focus to the control (if it has not already), to receive keyboard commands
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReportNode_Paint(object sender, PaintEventArgs e)
        {
            // Only the first paint takes focus, so later repaints do not pull focus back from
            // other controls.
            if (_FirstPaint)
            {
                Focus();
                _FirstPaint = false;
            }
        }


        /// <summary>
        /// Called when Copy to clipboard was hit
        /// </summary>
        private void logESTControl1_CopyToClipboard()
        {
            // SelectedRows is not ordered by grid position, so rows are copied out and sorted by
            // index before being written.
            DataGridViewRow[] rows = new DataGridViewRow[this.dataGridViewLog.SelectedRows.Count];
            this.dataGridViewLog.SelectedRows.CopyTo(rows, 0);
            Array.Sort(rows, new RowIndexComparer());

            // The clipboard text starts with the program version line, followed by one line per
            // kept row.
            StringBuilder sb = new StringBuilder(ESTUtils.ESTVersionLine);
            foreach (DataGridViewRow row in rows)
            {
                // Uses the raw cell value, not the "G"-formatted display text.
                string strTime = row.Cells[logTimeDataGridViewTextBoxColumn.Index].Value.ToString();
                string strGatewayServer = string.Empty;
                // Unboxes the bound MailDirection value. Any value not named in the switch falls
                // through to the unknown marker.
                MailDirection dir = (MailDirection)row.Cells[mailDirectionDataGridViewTextBoxColumn.Index].Value;
                string strDirection;
                switch (dir)
                {
                    case MailDirection.Incoming:
                        strDirection = Properties.Resources.Shortcut_Mail_In;
                        break;
                    case MailDirection.Outgoing:
                        strDirection = Properties.Resources.Shortcut_Mail_Out;
                        break;
                    case MailDirection.Internal:
                        strDirection = Properties.Resources.Shortcut_Mail_Int;
                        break;
                    default:
                        strDirection = Properties.Resources.Shortcut_Unknown;
                        break;
                }
                string strMessage = string.Empty;
                // A null message becomes an empty string, so the check below can test it.
                if (row.Cells[logMessageDataGridViewTextBoxColumn.Index].Value != null)
                    strMessage = row.Cells[logMessageDataGridViewTextBoxColumn.Index].Value.ToString();

                // A row is written if the gateway text differs from the unknown marker or the
                // message has text.
                if (!strGatewayServer.Equals(Properties.Resources.Shortcut_Unknown) || !String.IsNullOrEmpty(strMessage))
                {
                    // Fields are tab-separated in the order time, gateway, direction, message.
                    sb.Append(strTime + "\t");
                    sb.Append(strGatewayServer + "\t");
                    sb.Append(strDirection + "\t");
                    sb.AppendLine(strMessage);
                }
            }

            // Replaces the current clipboard contents with the built text.
            Clipboard.SetText(sb.ToString());
        }

        /// <summary>
        /// Copies the selected rows to the clipboard
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void selectedCopyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            logESTControl1_CopyToClipboard();
        }

        /// <summary>
        /// Opens the details dialog
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void propertiesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Opens the row remembered at the last right-click, not the current grid row.
            OpenDetailsDialog(LogList.Instance.SearchFromAndResultIndex);
        }

        /// <summary>
        /// refreshes the list
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void refreshToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Reloading is delegated to the log control bound to this grid.
            logESTControl1.RefreshList();
        }

        /// <summary>
        /// Handles Errors in the grid contol
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <remarks>Avoids the Error: System.ArgumentOutOfRangeException when sorting</remarks>
        private void dataGridViewLog_DataError(object sender, DataGridViewDataErrorEventArgs e) {}

        /// <summary>
        /// Autoresize the message column
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGridViewLog_Resize(object sender, EventArgs e)
        {
            // Switching to Fill sizes the message column to the free width, and switching back to
            // None keeps that width while leaving it resizable by the user.
            logMessageDataGridViewTextBoxColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            logMessageDataGridViewTextBoxColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
        }

        /// <summary>
        /// Called if the context menu strip is going to open
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGridViewLogContextMenuStrip_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // bail out if no items
            if (LogList.Instance.Count == 0 || LogList.Instance.SearchFromAndResultIndex < 0)
            {
                // The menu is cancelled when the list is empty or the last right-click was not on
                // a row, as on the header where the stored index is -1. The selection check runs
                // before the other two checks because they read SelectedRows.
                e.Cancel = true;
                return;
            }

            // restrict menu items if no row is selected
            if (!DataGridViewLogContextMenuStripSelectionChanged()) return;
            // disable menu for nonselected mailsender
            DataGridViewLogContextMenuStripClickEmailsender();
            // disable mailstore for nonexisting messageid
            DataGridViewLogContextMenuStripClickMailstore();
        }

        /// <summary>
        /// Disables conversation view on empty messageid
        /// </summary>
        private void DataGridViewLogContextMenuStripClickMailstore()
        {
            // first selected row in a sigle select gridview
            DataGridViewRow row = this.dataGridViewLog.SelectedRows[0];
            // get the messageid
            string sMessageID = LogList.Instance[row.Index].MessageID;

            // enable menu item if messageid property exists
            this.filterByMessageidToolStripMenuItem.Enabled = !String.IsNullOrEmpty(sMessageID);
        }

        /// <summary>
        /// Disables username on empty emailsender
        /// </summary>
        private void DataGridViewLogContextMenuStripClickEmailsender()
        {
            // check if one selected row has a none empty email sender
            bool bFound = false;
            // One selected row with a sender is enough to enable both list items, which overrides
            // the enabling done by the selection check.
            foreach (DataGridViewRow row in this.dataGridViewLog.SelectedRows)
            {
                if (!String.IsNullOrEmpty(LogList.Instance[row.Index].Sender))
                {
                    bFound = true;
                    break;
                }
            }

            // enable menu if username was found
            this.addSenderadressToBLToolStripMenuItem.Enabled = bFound;
            this.addToWhitelistToolStripMenuItem.Enabled = bFound;
        }

        /// <summary>
        /// Disables context menu points for empty selection
        /// </summary>
        /// <returns>count of selected rows > 0</returns>
        private bool DataGridViewLogContextMenuStripSelectionChanged()
        {
            // Copy and Refresh are not touched and stay enabled even with no selection.
            bool bSelected = this.dataGridViewLog.SelectedRows.Count > 0;
            // enable all menu items if something is selected
            this.addSenderadressToBLToolStripMenuItem.Enabled = bSelected;
            this.addToWhitelistToolStripMenuItem.Enabled = bSelected;
            this.filterByMessageidToolStripMenuItem.Enabled = bSelected;
            this.propertiesToolStripMenuItem.Enabled = bSelected;
            return bSelected;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Releases the designer-owned components, such as the binding source and the context
            // menu.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Removes the three load-progress handlers so the singleton list, which outlives this
            // view, stops calling into a disposed control and no longer keeps it reachable.
            if (disposing)
            {
                // The list outlives the view, which stops following it.
                LogList.Instance.InitBgThreadFinished -= Instance_PopulateFinished;
                LogList.Instance.InitBgThreadBegin -= Instance_PopulateBegin;
                LogList.Instance.InitBgThreadStep -= Instance_PopulateProgress;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the grid with AutoGenerateColumns off. Each column's DataPropertyName binds it to
        /// a property of the list items, with MessageID last. The binding source is typed to
        /// LogList here and is given the live instance in the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReportNode));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.dataGridViewLogContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.selectedCopyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.addSenderadressToBLToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addToWhitelistToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.filterByMessageidToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.refreshToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.propertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.logListBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.dataGridViewLog = new System.Windows.Forms.DataGridView();
            this.logESTControl1 = new Cysaren.ExchangeServerToolbox.UserControls.LogESTControl();
            this.iconImageDataGridViewImageColumn = new System.Windows.Forms.DataGridViewImageColumn();
            this.LogType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.logTimeDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.logMessageDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.subjectDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.senderDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.mailDirectionDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SMTPRecipientsDisplay = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.sizeDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.spamScoreDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.spamReportDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MessageID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ContentPanel.SuspendLayout();
            this.dataGridViewLogContextMenuStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.logListBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewLog)).BeginInit();
            this.SuspendLayout();
            // 
            // ContentPanel
            // 
            resources.ApplyResources(this.ContentPanel, "ContentPanel");
            this.ContentPanel.Controls.Add(this.dataGridViewLog);
            this.ContentPanel.Controls.Add(this.logESTControl1);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Fuchsia;
            this.imageList1.Images.SetKeyName(0, "refresh_doc16.bmp");
            this.imageList1.Images.SetKeyName(1, "FindHS.png");
            // 
            // dataGridViewLogContextMenuStrip
            // 
            this.dataGridViewLogContextMenuStrip.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.dataGridViewLogContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.selectedCopyToolStripMenuItem,
            this.toolStripMenuItem2,
            this.addSenderadressToBLToolStripMenuItem,
            this.addToWhitelistToolStripMenuItem,
            this.toolStripMenuItem1,
            this.filterByMessageidToolStripMenuItem,
            this.refreshToolStripMenuItem,
            this.toolStripMenuItem3,
            this.propertiesToolStripMenuItem});
            this.dataGridViewLogContextMenuStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Table;
            this.dataGridViewLogContextMenuStrip.Name = "DataGridViewLogContextMenuStrip";
            resources.ApplyResources(this.dataGridViewLogContextMenuStrip, "dataGridViewLogContextMenuStrip");
            this.dataGridViewLogContextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.DataGridViewLogContextMenuStrip_Opening);
            // 
            // selectedCopyToolStripMenuItem
            // 
            resources.ApplyResources(this.selectedCopyToolStripMenuItem, "selectedCopyToolStripMenuItem");
            this.selectedCopyToolStripMenuItem.Name = "selectedCopyToolStripMenuItem";
            this.selectedCopyToolStripMenuItem.Click += new System.EventHandler(this.selectedCopyToolStripMenuItem_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            resources.ApplyResources(this.toolStripMenuItem2, "toolStripMenuItem2");
            // 
            // addSenderadressToBLToolStripMenuItem
            // 
            resources.ApplyResources(this.addSenderadressToBLToolStripMenuItem, "addSenderadressToBLToolStripMenuItem");
            this.addSenderadressToBLToolStripMenuItem.Name = "addSenderadressToBLToolStripMenuItem";
            this.addSenderadressToBLToolStripMenuItem.Click += new System.EventHandler(this.addSenderadressToBLToolStripMenuItem_Click);
            // 
            // addToWhitelistToolStripMenuItem
            // 
            resources.ApplyResources(this.addToWhitelistToolStripMenuItem, "addToWhitelistToolStripMenuItem");
            this.addToWhitelistToolStripMenuItem.Name = "addToWhitelistToolStripMenuItem";
            this.addToWhitelistToolStripMenuItem.Click += new System.EventHandler(this.addToWhitelistToolStripMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            resources.ApplyResources(this.toolStripMenuItem1, "toolStripMenuItem1");
            // 
            // filterByMessageidToolStripMenuItem
            // 
            this.filterByMessageidToolStripMenuItem.Image = Properties.Resources.Filter;
            this.filterByMessageidToolStripMenuItem.Name = "filterByMessageidToolStripMenuItem";
            resources.ApplyResources(this.filterByMessageidToolStripMenuItem, "filterByMessageidToolStripMenuItem");
            this.filterByMessageidToolStripMenuItem.Click += new System.EventHandler(this.filterByMessageidToolStripMenuItem_Click);
            // 
            // refreshToolStripMenuItem
            // 
            resources.ApplyResources(this.refreshToolStripMenuItem, "refreshToolStripMenuItem");
            this.refreshToolStripMenuItem.Name = "refreshToolStripMenuItem";
            this.refreshToolStripMenuItem.Click += new System.EventHandler(this.refreshToolStripMenuItem_Click);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            resources.ApplyResources(this.toolStripMenuItem3, "toolStripMenuItem3");
            // 
            // propertiesToolStripMenuItem
            // 
            resources.ApplyResources(this.propertiesToolStripMenuItem, "propertiesToolStripMenuItem");
            this.propertiesToolStripMenuItem.Name = "propertiesToolStripMenuItem";
            this.propertiesToolStripMenuItem.Click += new System.EventHandler(this.propertiesToolStripMenuItem_Click);
            // 
            // logListBindingSource
            // 
            this.logListBindingSource.DataSource = typeof(LogList);
            // 
            // dataGridViewLog
            // 
            this.dataGridViewLog.AllowUserToAddRows = false;
            this.dataGridViewLog.AllowUserToDeleteRows = false;
            this.dataGridViewLog.AllowUserToOrderColumns = true;
            this.dataGridViewLog.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.dataGridViewLog.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridViewLog.AutoGenerateColumns = false;
            this.dataGridViewLog.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridViewLog.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dataGridViewLog.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dataGridViewLog.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewLog.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridViewLog.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewLog.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.iconImageDataGridViewImageColumn,
            this.LogType,
            this.logTimeDataGridViewTextBoxColumn,
            this.logMessageDataGridViewTextBoxColumn,
            this.subjectDataGridViewTextBoxColumn,
            this.senderDataGridViewTextBoxColumn,
            this.mailDirectionDataGridViewTextBoxColumn,
            this.SMTPRecipientsDisplay,
            this.sizeDataGridViewTextBoxColumn,
            this.spamScoreDataGridViewTextBoxColumn,
            this.spamReportDataGridViewTextBoxColumn,
            this.MessageID});
            this.dataGridViewLog.ContextMenuStrip = this.dataGridViewLogContextMenuStrip;
            this.dataGridViewLog.DataSource = this.logListBindingSource;
            resources.ApplyResources(this.dataGridViewLog, "dataGridViewLog");
            this.dataGridViewLog.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.dataGridViewLog.GridColor = System.Drawing.SystemColors.Window;
            this.dataGridViewLog.Name = "dataGridViewLog";
            this.dataGridViewLog.ReadOnly = true;
            this.dataGridViewLog.RowHeadersVisible = false;
            this.dataGridViewLog.RowTemplate.Height = 18;
            this.dataGridViewLog.RowTemplate.ReadOnly = true;
            this.dataGridViewLog.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewLog.ShowCellErrors = false;
            this.dataGridViewLog.ShowRowErrors = false;
            this.dataGridViewLog.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridViewLog_CellMouseDoubleClick);
            this.dataGridViewLog.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridViewLog_CellMouseDown);
            this.dataGridViewLog.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dataGridViewLog_DataError);
            this.dataGridViewLog.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dataGridViewLog_KeyDown);
            this.dataGridViewLog.Resize += new System.EventHandler(this.dataGridViewLog_Resize);
            // 
            // logESTControl1
            // 
            this.logESTControl1.CopyToClipboard = null;
            this.logESTControl1.DataGrid = this.dataGridViewLog;
            resources.ApplyResources(this.logESTControl1, "logESTControl1");
            this.logESTControl1.Name = "logESTControl1";
            this.logESTControl1.SearchableAndFilterableCollum = null;
            // 
            // iconImageDataGridViewImageColumn
            // 
            this.iconImageDataGridViewImageColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.iconImageDataGridViewImageColumn.DataPropertyName = "IconImage";
            this.iconImageDataGridViewImageColumn.FillWeight = 1F;
            resources.ApplyResources(this.iconImageDataGridViewImageColumn, "iconImageDataGridViewImageColumn");
            this.iconImageDataGridViewImageColumn.Name = "iconImageDataGridViewImageColumn";
            this.iconImageDataGridViewImageColumn.ReadOnly = true;
            // 
            // LogType
            // 
            this.LogType.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.LogType.DataPropertyName = "LogType";
            this.LogType.FillWeight = 1F;
            resources.ApplyResources(this.LogType, "LogType");
            this.LogType.Name = "LogType";
            this.LogType.ReadOnly = true;
            // 
            // logTimeDataGridViewTextBoxColumn
            // 
            this.logTimeDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.logTimeDataGridViewTextBoxColumn.DataPropertyName = "LogTime";
            dataGridViewCellStyle3.Format = "G";
            dataGridViewCellStyle3.NullValue = null;
            this.logTimeDataGridViewTextBoxColumn.DefaultCellStyle = dataGridViewCellStyle3;
            this.logTimeDataGridViewTextBoxColumn.FillWeight = 10F;
            resources.ApplyResources(this.logTimeDataGridViewTextBoxColumn, "logTimeDataGridViewTextBoxColumn");
            this.logTimeDataGridViewTextBoxColumn.Name = "logTimeDataGridViewTextBoxColumn";
            this.logTimeDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // logMessageDataGridViewTextBoxColumn
            // 
            this.logMessageDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.logMessageDataGridViewTextBoxColumn.DataPropertyName = "LogMessage";
            this.logMessageDataGridViewTextBoxColumn.FillWeight = 75.44654F;
            resources.ApplyResources(this.logMessageDataGridViewTextBoxColumn, "logMessageDataGridViewTextBoxColumn");
            this.logMessageDataGridViewTextBoxColumn.Name = "logMessageDataGridViewTextBoxColumn";
            this.logMessageDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // subjectDataGridViewTextBoxColumn
            // 
            this.subjectDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.subjectDataGridViewTextBoxColumn.DataPropertyName = "Subject";
            this.subjectDataGridViewTextBoxColumn.FillWeight = 45.26793F;
            resources.ApplyResources(this.subjectDataGridViewTextBoxColumn, "subjectDataGridViewTextBoxColumn");
            this.subjectDataGridViewTextBoxColumn.Name = "subjectDataGridViewTextBoxColumn";
            this.subjectDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // senderDataGridViewTextBoxColumn
            // 
            this.senderDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.senderDataGridViewTextBoxColumn.DataPropertyName = "Sender";
            this.senderDataGridViewTextBoxColumn.FillWeight = 37.72327F;
            resources.ApplyResources(this.senderDataGridViewTextBoxColumn, "senderDataGridViewTextBoxColumn");
            this.senderDataGridViewTextBoxColumn.Name = "senderDataGridViewTextBoxColumn";
            this.senderDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // mailDirectionDataGridViewTextBoxColumn
            // 
            this.mailDirectionDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.mailDirectionDataGridViewTextBoxColumn.DataPropertyName = "MailDirection";
            this.mailDirectionDataGridViewTextBoxColumn.FillWeight = 15.08931F;
            resources.ApplyResources(this.mailDirectionDataGridViewTextBoxColumn, "mailDirectionDataGridViewTextBoxColumn");
            this.mailDirectionDataGridViewTextBoxColumn.Name = "mailDirectionDataGridViewTextBoxColumn";
            this.mailDirectionDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // SMTPRecipientsDisplay
            // 
            this.SMTPRecipientsDisplay.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.SMTPRecipientsDisplay.DataPropertyName = "SMTPRecipientsDisplay";
            this.SMTPRecipientsDisplay.FillWeight = 37.72327F;
            resources.ApplyResources(this.SMTPRecipientsDisplay, "SMTPRecipientsDisplay");
            this.SMTPRecipientsDisplay.Name = "SMTPRecipientsDisplay";
            this.SMTPRecipientsDisplay.ReadOnly = true;
            // 
            // sizeDataGridViewTextBoxColumn
            // 
            this.sizeDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.sizeDataGridViewTextBoxColumn.DataPropertyName = "Size";
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle4.Format = "0.00 [KB]";
            this.sizeDataGridViewTextBoxColumn.DefaultCellStyle = dataGridViewCellStyle4;
            this.sizeDataGridViewTextBoxColumn.FillWeight = 1F;
            resources.ApplyResources(this.sizeDataGridViewTextBoxColumn, "sizeDataGridViewTextBoxColumn");
            this.sizeDataGridViewTextBoxColumn.Name = "sizeDataGridViewTextBoxColumn";
            this.sizeDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // spamScoreDataGridViewTextBoxColumn
            // 
            this.spamScoreDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.spamScoreDataGridViewTextBoxColumn.DataPropertyName = "SpamScore";
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.spamScoreDataGridViewTextBoxColumn.DefaultCellStyle = dataGridViewCellStyle5;
            this.spamScoreDataGridViewTextBoxColumn.FillWeight = 1F;
            resources.ApplyResources(this.spamScoreDataGridViewTextBoxColumn, "spamScoreDataGridViewTextBoxColumn");
            this.spamScoreDataGridViewTextBoxColumn.Name = "spamScoreDataGridViewTextBoxColumn";
            this.spamScoreDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // spamReportDataGridViewTextBoxColumn
            // 
            this.spamReportDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.spamReportDataGridViewTextBoxColumn.DataPropertyName = "SpamReport";
            this.spamReportDataGridViewTextBoxColumn.FillWeight = 30F;
            resources.ApplyResources(this.spamReportDataGridViewTextBoxColumn, "spamReportDataGridViewTextBoxColumn");
            this.spamReportDataGridViewTextBoxColumn.Name = "spamReportDataGridViewTextBoxColumn";
            this.spamReportDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // MessageID
            // 
            this.MessageID.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.MessageID.DataPropertyName = "MessageID";
            this.MessageID.FillWeight = 10F;
            resources.ApplyResources(this.MessageID, "MessageID");
            this.MessageID.Name = "MessageID";
            this.MessageID.ReadOnly = true;
            // 
            // ReportNode
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.MinimumSize = new System.Drawing.Size(249, 135);
            this.Name = "ReportNode";
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.ReportNode_Paint);
            this.Controls.SetChildIndex(this.ContentPanel, 0);
            this.ContentPanel.ResumeLayout(false);
            this.dataGridViewLogContextMenuStrip.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.logListBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewLog)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Non-generic comparer for Array.Sort over DataGridViewRow arrays, ordering rows by
        /// ascending grid index. Any other element type fails the cast.
        /// </summary>
        private class RowIndexComparer : IComparer
        {
            public int Compare(object item1, object item2)
            {
                DataGridViewRow row1 = (DataGridViewRow)item1;
                DataGridViewRow row2 = (DataGridViewRow)item2;
                // Rows with indexes 7, 2 and 5 are sorted to 2, 5, 7.
                return row1.Index.CompareTo(row2.Index);
            }
        }
    }
}
