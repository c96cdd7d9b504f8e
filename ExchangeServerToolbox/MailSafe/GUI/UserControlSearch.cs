/*
 * Lets the user search the mail archive and open a mail it finds. A click on the search button
 * reads the filled-in fields into conditions on the UI thread and clears the list. It then hands
 * the query to a background thread, which calls StorageHelper and posts the outcome back with
 * BeginInvoke to ShowResults. m_SearchNumber ties each outcome to the search that asked for it, so
 * the result of a stopped or superseded search is dropped when it arrives. Selecting a row passes
 * that mail to the context menu, and a double-click opens it through the same menu.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Cysaren.Utils;
using Cysaren.ExchangeServerToolbox.MailSafe.Storages;
using Cysaren.ExchangeServerToolbox.MailSafe.Storages.Classes;
using Cysaren.ServiceModel;

namespace Cysaren.ExchangeServerToolbox.MailSafe.GUI
{
    /// <summary>
    /// Searches the archive (through StorageHelper) by sender, recipient, subject and received
    /// date, lists the mails found and opens them.
    /// </summary>
    public class UserControlSearch : UserControl
    {
        /// <summary>
        /// A search lists this many mails at most.
        /// </summary>
        public const int cMaxResults = 500;

        private Label labelSender, labelRecipient, labelSubject, labelFrom, labelTo, labelStatus;
        private TextBox textBoxSender, textBoxRecipient, textBoxSubject;
        private DateTimePicker dateTimePickerFrom, dateTimePickerTo;
        private Button buttonSearch, buttonStop;
        private ListView listViewResults;
        private ContextMenuBackup contextMenuBackup;
        private readonly BindingList<MailSearchResult> m_SearchResultList = new BindingList<MailSearchResult>();
        private ComponentResourceManager m_Resources;
        private bool m_IsMMC;
        /// <summary>
        /// Counts the searches started; a search whose number is no longer current was stopped.
        /// </summary>
        private int m_SearchNumber;

        public UserControlSearch()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Where the archive's service is, as the caller knows it; searches go through StorageHelper.
        /// </summary>
        public WCFServiceHosts ServiceHost { get; set; }

        /// <summary>
        /// Whether the control runs in the snap-in, on the archive's machine.
        /// </summary>
        public bool IsMMC
        {
            get { return m_IsMMC; }
            // The setter also passes the value on to the context menu, so both agree on whether
            // the snap-in's extra menu items apply.
            set { m_IsMMC = contextMenuBackup.IsMMC = value; }
        }

        /// <summary>
        /// The mails the last search found.
        /// </summary>
        [Browsable(false)]
        public BindingList<MailSearchResult> SearchResultList
        {
            get { return m_SearchResultList; }
        }

        /// <summary>
        /// Whether more mails meet the last search than it lists.
        /// </summary>
        public bool EntriesLeftToLoad { get; set; }

        /// <summary>
        /// The conditions of the filled-in fields.
        /// </summary>
        public SearchObjectList SearchConditions
        {
            get
            {
                SearchObjectList conditions = new SearchObjectList();
                // Each text field is trimmed, and a blank or whitespace-only field adds no
                // condition. With every field empty and both dates unchecked, the list is empty.
                if (textBoxSender.Text.Trim().Length > 0)
                    conditions.Add(new SearchObject(SearchField.Sender, textBoxSender.Text.Trim()));
                if (textBoxRecipient.Text.Trim().Length > 0)
                    conditions.Add(new SearchObject(SearchField.Recipient, textBoxRecipient.Text.Trim()));
                if (textBoxSubject.Text.Trim().Length > 0)
                    conditions.Add(new SearchObject(SearchField.Subject, textBoxSubject.Text.Trim()));
                // Only a checked picker adds a date, and its time of day is dropped.
                if (dateTimePickerFrom.Checked)
                    conditions.Add(new SearchObject(SearchField.ReceivedFrom, dateTimePickerFrom.Value.Date));
                // The end date moves to the next midnight because the storages compare ReceivedTo
                // with <. Picking some day as To gives the following day at 00:00, so mails from
                // the whole picked day still match.
                if (dateTimePickerTo.Checked)
                    conditions.Add(new SearchObject(SearchField.ReceivedTo, dateTimePickerTo.Value.Date.AddDays(1)));
                return conditions;
            }
        }

        /// <summary>
        /// Drops the running search; its results are not listed.
        /// </summary>
        public void StopSearch()
        {
            // Making the number stale is all that stops a search: the background call runs on, and
            // ShowResults ignores its result when it comes.
            Interlocked.Increment(ref m_SearchNumber);
            buttonSearch.Enabled = true;
            buttonStop.Enabled = false;
        }

        private void buttonSearch_Click(object sender, EventArgs e)
        {
            // The conditions are read here on the UI thread, since the background thread must not
            // touch the controls.
            int number = Interlocked.Increment(ref m_SearchNumber);
            SearchObjectList conditions = SearchConditions;
            m_SearchResultList.Clear();
            listViewResults.Items.Clear();
            buttonSearch.Enabled = false;
            buttonStop.Enabled = true;
            labelStatus.Text = m_Resources.GetString("Searching");
            new Thread(() =>
            {
                List<MailSearchResult> found = null;
                string error = null;
                try
                {
                    // This asks for one more than cMaxResults, so ShowResults can tell whether
                    // more mails would have matched.
                    found = StorageHelper.Call(s => s.Search(conditions, cMaxResults + 1));
                }
                catch (Exception ex)
                {
                    // On failure only the message is kept and found stays null, which ShowResults
                    // takes as an error.
                    error = ex.Message;
                }
                try
                {
                    // BeginInvoke throws InvalidOperationException once the control no longer has
                    // a handle.
                    BeginInvoke((MethodInvoker)(() => ShowResults(number, found, error)));
                }
                catch (InvalidOperationException)
                {
                    // The control is gone: nobody waits for the results.
                }
            }) { IsBackground = true }.Start();
        }

        private void ShowResults(int pNumber, List<MailSearchResult> pFound, string pError)
        {
            if (pNumber != m_SearchNumber)
                return;
            // StopSearch resets the buttons. It also increments the number, so no later result of
            // this search can be shown.
            StopSearch();
            if (pFound == null)
            {
                labelStatus.Text = pError;
                return;
            }
            // For example, 501 found mails set EntriesLeftToLoad, and the one at index 500 is
            // dropped, leaving 500 listed. With 500 or fewer, all are listed.
            EntriesLeftToLoad = pFound.Count > cMaxResults;
            if (EntriesLeftToLoad)
                pFound.RemoveAt(cMaxResults);
            listViewResults.BeginUpdate();
            foreach (MailSearchResult mail in pFound)
            {
                m_SearchResultList.Add(mail);
                // The result is kept in Tag so the selection handler can get it back.
                listViewResults.Items.Add(new ListViewItem(new[] { mail.ReceiveDate.ToString("g"), mail.Sender, mail.Recipients, mail.Subject }) { Tag = mail });
            }
            listViewResults.EndUpdate();
            labelStatus.Text = string.Format(m_Resources.GetString(EntriesLeftToLoad ? "FoundMoreThan0Mails" : "Found0Mails"), pFound.Count);
        }

        private void listViewResults_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listViewResults.SelectedItems.Count == 0)
                return;
            MailSearchResult mail = (MailSearchResult)listViewResults.SelectedItems[0].Tag;
            // EMLData is cleared so the menu works from the path. The folder item shows only in
            // the snap-in and only when the path is an existing file, which a database result's
            // path of the form MailObject/Id is not.
            contextMenuBackup.EMLFile = mail.BackupPath;
            contextMenuBackup.EMLData = null;
            contextMenuBackup.MessageId = mail.MessageId;
            contextMenuBackup.ReceiveDate = mail.ReceiveDate;
            contextMenuBackup.ShowOpenParentFolderMenuItem = IsMMC && File.Exists(mail.BackupPath);
        }

        private void listViewResults_DoubleClick(object sender, EventArgs e)
        {
            // Opening relies on the selection handler having already passed the selected mail to
            // the menu.
            if (listViewResults.SelectedItems.Count > 0)
                contextMenuBackup.OpenMailClick(sender, e);
        }

        private void InitializeComponent()
        {
            m_Resources = new ComponentResourceManager(typeof(UserControlSearch));
            SuspendLayout();
            labelSender = this.AddControl<Label>(m_Resources, "labelSender");
            textBoxSender = this.AddControl<TextBox>(m_Resources, "textBoxSender");
            labelRecipient = this.AddControl<Label>(m_Resources, "labelRecipient");
            textBoxRecipient = this.AddControl<TextBox>(m_Resources, "textBoxRecipient");
            labelSubject = this.AddControl<Label>(m_Resources, "labelSubject");
            textBoxSubject = this.AddControl<TextBox>(m_Resources, "textBoxSubject");
            labelFrom = this.AddControl<Label>(m_Resources, "labelFrom");
            dateTimePickerFrom = this.AddControl<DateTimePicker>(m_Resources, "dateTimePickerFrom");
            labelTo = this.AddControl<Label>(m_Resources, "labelTo");
            dateTimePickerTo = this.AddControl<DateTimePicker>(m_Resources, "dateTimePickerTo");
            buttonSearch = this.AddControl<Button>(m_Resources, "buttonSearch");
            buttonStop = this.AddControl<Button>(m_Resources, "buttonStop");
            listViewResults = this.AddControl<ListView>(m_Resources, "listViewResults");
            labelStatus = this.AddControl<Label>(m_Resources, "labelStatus");
            contextMenuBackup = new ContextMenuBackup();
            dateTimePickerFrom.ShowCheckBox = dateTimePickerTo.ShowCheckBox = true;
            dateTimePickerFrom.Checked = dateTimePickerTo.Checked = false;
            buttonStop.Enabled = false;
            buttonSearch.Click += buttonSearch_Click;
            buttonStop.Click += (s, e) => StopSearch();
            listViewResults.View = View.Details;
            listViewResults.FullRowSelect = true;
            listViewResults.MultiSelect = false;
            listViewResults.HideSelection = false;
            foreach (string column in new[] { "columnDate", "columnSender", "columnRecipients", "columnSubject" })
                listViewResults.Columns.Add(m_Resources.GetString(column + ".Text"), (int)m_Resources.GetObject(column + ".Width"));
            listViewResults.ContextMenuStrip = contextMenuBackup;
            listViewResults.SelectedIndexChanged += listViewResults_SelectedIndexChanged;
            listViewResults.DoubleClick += listViewResults_DoubleClick;
            m_Resources.ApplyResources(this, "$this");
            Name = "UserControlSearch";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
