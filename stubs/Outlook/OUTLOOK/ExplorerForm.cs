// Stand-in for Outlook's explorer window: the add-ins' ribbon and command bars, the mailbox
// folders, the mail list with its selection and context menu, kept up to date with the files.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AddinExpress.MSO;
using Ms = Microsoft.Office.Interop.Outlook;

namespace Outlook
{
    /// <summary>
    /// Stands in for Outlook's explorer window over a folder of files: the folder tree lists the
    /// mailbox's subdirectories, and the mail list shows the .eml files of the selected folder.
    /// Both are rebuilt on the next tick of a 300 ms timer after a file system watcher reports a
    /// change, rather than read from a message store. Add-ins load when the form loads and unload
    /// when it closes. Unlike Outlook's Explorer, this form is the window itself, and CurrentFolder
    /// and Selection build a new object on every get.
    /// </summary>
    class ExplorerForm : Form, Ms.Explorer
    {
        private readonly OutlookApplication m_App;
        private readonly TabControl m_Ribbon = new TabControl { Dock = DockStyle.Top, Height = 90 };
        private readonly Panel m_CommandBars = new Panel { Dock = DockStyle.Top, AutoSize = true };
        private readonly TreeView m_Folders = new TreeView { Dock = DockStyle.Fill, HideSelection = false };
        private readonly ListView m_Mails = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HideSelection = false };
        private readonly ContextMenuStrip m_MailMenu = new ContextMenuStrip();
        private readonly ToolStripStatusLabel m_Status = new ToolStripStatusLabel();
        private readonly FileSystemWatcher m_Watcher = new FileSystemWatcher();
        private readonly Timer m_RefreshTimer = new Timer { Interval = 300 };
        private string m_FolderList;

        public ExplorerForm(OutlookApplication pApp)
        {
            m_App = pApp;
            Text = "Inbox - Outlook";
            Size = new Size(1000, 650);
            Directory.CreateDirectory(Path.Combine(pApp.Mailbox, "Inbox"));
            Directory.CreateDirectory(Path.Combine(pApp.Mailbox, "Junk"));

            m_Mails.Columns.Add("From", 250);
            m_Mails.Columns.Add("Subject", 400);
            m_Mails.Columns.Add("Received", 150);
            m_Mails.ContextMenuStrip = m_MailMenu;
            m_Mails.DoubleClick += delegate { OpenSelected(); };
            m_MailMenu.Items.Add("Open", null, delegate { OpenSelected(); });
            m_Folders.AfterSelect += delegate { Text = m_Folders.SelectedNode.Text + " - Outlook"; RefreshMails(); };

            SplitContainer split = new SplitContainer { Dock = DockStyle.Fill, FixedPanel = FixedPanel.Panel1 };
            split.Panel1.Controls.Add(m_Folders);
            split.Panel2.Controls.Add(m_Mails);
            StatusStrip status = new StatusStrip();
            status.Items.Add(m_Status);
            Controls.Add(split);
            Controls.Add(status);
            Controls.Add(m_CommandBars);
            Controls.Add(m_Ribbon);
            split.SplitterDistance = 200;

            m_Watcher.Path = pApp.Mailbox;
            m_Watcher.IncludeSubdirectories = true;
            m_Watcher.SynchronizingObject = this;
            FileSystemEventHandler changed = delegate { m_RefreshTimer.Start(); };
            m_Watcher.Created += changed;
            m_Watcher.Deleted += changed;
            m_Watcher.Changed += changed;
            m_Watcher.Renamed += delegate { m_RefreshTimer.Start(); };
            // A change seen while the window closes refreshes nothing.
            m_RefreshTimer.Tick += delegate { m_RefreshTimer.Stop(); if (!IsDisposed) { RefreshFolders(); RefreshMails(); } };
            RefreshFolders();
        }

        public Ms.MAPIFolder CurrentFolder
        {
            get { return new MailFolder(m_App.Mailbox, (string)m_Folders.SelectedNode.Tag); }
        }

        public Ms.Selection Selection
        {
            get { return new MailSelection(SelectedMails()); }
        }

        public void AddControls(ADXAddinModule pModule)
        {
            if (m_MailMenu.Items.Count == 1)
            {
                m_MailMenu.Items.Add(new ToolStripSeparator());
            }
            pModule.AddControls(true, m_Ribbon, m_CommandBars, m_MailMenu);
            m_Ribbon.Visible = m_Ribbon.TabPages.Count > 0;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            m_Ribbon.Visible = false;
            m_App.LoadAddins();
            m_Watcher.EnableRaisingEvents = true;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            m_Watcher.EnableRaisingEvents = false;
            m_App.UnloadAddins();
            base.OnFormClosed(e);
        }

        private List<Mail> SelectedMails()
        {
            return m_Mails.SelectedItems.Cast<ListViewItem>().Select(i => (Mail)i.Tag).ToList();
        }

        private void OpenSelected()
        {
            foreach (Mail mail in SelectedMails())
            {
                m_App.Open(mail);
            }
        }

        /// <summary>
        /// The folder tree: each subfolder of the mailbox, Inbox selected at first.
        /// </summary>
        private void RefreshFolders()
        {
            string[] folders = Directory.GetDirectories(m_App.Mailbox, "*", SearchOption.AllDirectories).OrderBy(f => f).ToArray();
            if (string.Join("|", folders) == m_FolderList)
            {
                return;
            }
            m_FolderList = string.Join("|", folders);
            string selected = m_Folders.SelectedNode == null ? Path.Combine(m_App.Mailbox, "Inbox") : (string)m_Folders.SelectedNode.Tag;
            m_Folders.BeginUpdate();
            m_Folders.Nodes.Clear();
            Dictionary<string, TreeNode> nodes = new Dictionary<string, TreeNode>();
            foreach (string folder in folders)
            {
                TreeNode parent;
                TreeNode node = new TreeNode(Path.GetFileName(folder)) { Tag = folder };
                (nodes.TryGetValue(Path.GetDirectoryName(folder), out parent) ? parent.Nodes : m_Folders.Nodes).Add(node);
                nodes[folder] = node;
            }
            m_Folders.ExpandAll();
            m_Folders.EndUpdate();
            TreeNode current;
            m_Folders.SelectedNode = nodes.TryGetValue(selected, out current) ? current : nodes[Path.Combine(m_App.Mailbox, "Inbox")];
        }

        /// <summary>
        /// The mails of the current folder, newest first, unread in bold; the selection is kept.
        /// </summary>
        private void RefreshMails()
        {
            if (m_Folders.SelectedNode == null)
            {
                return;
            }
            HashSet<string> selected = new HashSet<string>(SelectedMails().Select(m => m.EntryID));
            m_Mails.BeginUpdate();
            m_Mails.Items.Clear();
            foreach (Mail mail in Directory.GetFiles((string)m_Folders.SelectedNode.Tag, "*.eml").Select(f => new Mail(m_App.Mailbox, f)).OrderByDescending(m => m.Received))
            {
                ListViewItem item = new ListViewItem(new[] { mail.From, mail.Subject, mail.Received.ToString("g") }) { Tag = mail };
                if (mail.Unread)
                {
                    item.Font = new Font(m_Mails.Font, FontStyle.Bold);
                }
                item.Selected = selected.Contains(mail.EntryID);
                m_Mails.Items.Add(item);
            }
            m_Mails.EndUpdate();
            m_Status.Text = string.Format("{0} items   Mailbox: {1}   Connected to Microsoft Exchange ({2})", m_Mails.Items.Count, m_App.Mailbox, m_App.ExchangeMailboxServerName);
        }
    }
}
