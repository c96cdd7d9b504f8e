// Stand-in for MMC 3.0: the console window. It opens a .msc file, loads the registered snap-in and
// shows its scope tree, the actions pane, the selected node's form view, property sheets and a status bar.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using Microsoft.Win32;

namespace Microsoft.ManagementConsole.Advanced
{
    /// <summary>
    /// The console. A .msc file is XML: &lt;Console&gt;&lt;SnapIn Guid="{…}"/&gt;&lt;/Console&gt;; the GUID names
    /// the registry key that SnapInInstaller wrote. Saving stores the snap-in's custom data as
    /// base64 in a CustomData element of SnapIn.
    /// </summary>
    public class ConsoleWindow : Form
    {
        internal static ConsoleWindow Current;

        private readonly string m_File;
        private readonly XDocument m_Msc;
        private readonly SnapIn m_SnapIn;
        private readonly TreeView m_Tree = new TreeView { Dock = DockStyle.Left, Width = 240, HideSelection = false };
        private readonly Panel m_Result = new Panel { Dock = DockStyle.Fill };
        private readonly ToolStrip m_Actions = new ToolStrip { Dock = DockStyle.Right, Width = 220, AutoSize = false, GripStyle = ToolStripGripStyle.Hidden, LayoutStyle = ToolStripLayoutStyle.VerticalStackWithOverflow };
        private readonly ToolStripStatusLabel m_StatusText = new ToolStripStatusLabel { Spring = true, TextAlign = ContentAlignment.MiddleLeft };
        private readonly ToolStripProgressBar m_Progress = new ToolStripProgressBar { Visible = false };
        private readonly Dictionary<ScopeNode, TreeNode> m_TreeNodes = new Dictionary<ScopeNode, TreeNode>();
        private readonly Dictionary<ScopeNode, FormView> m_Views = new Dictionary<ScopeNode, FormView>();
        private readonly HashSet<ScopeNode> m_Expanded = new HashSet<ScopeNode>();

        /// <summary>Opens the .msc file and runs the console until it is closed; false if it could not open.</summary>
        public static bool Run(string mscFile)
        {
            Application.EnableVisualStyles();
            ConsoleWindow window;
            try
            {
                window = new ConsoleWindow(mscFile);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString(), "MMC", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            Application.Run(window);
            return true;
        }

        private ConsoleWindow(string mscFile)
        {
            Current = this;
            m_File = Path.GetFullPath(mscFile);
            m_Msc = XDocument.Load(m_File);
            string guid = (string)m_Msc.Root.Element("SnapIn").Attribute("Guid");
            string assemblyPath, typeName;
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(SnapInInstaller.cSnapInsKey + guid))
            {
                if (key == null)
                    throw new InvalidOperationException("The snap-in " + guid + " is not registered.");
                assemblyPath = (string)key.GetValue("AssemblyPath");
                typeName = (string)key.GetValue("Type");
            }

            Text = Path.GetFileNameWithoutExtension(m_File);
            Size = new Size(1100, 720);
            MenuStrip menu = new MenuStrip();
            ToolStripMenuItem file = new ToolStripMenuItem("&File");
            file.DropDownItems.Add(new ToolStripMenuItem("&Save", null, delegate { Save(); }, Keys.Control | Keys.S));
            file.DropDownItems.Add(new ToolStripMenuItem("E&xit", null, delegate { Close(); }));
            menu.Items.Add(file);
            StatusStrip status = new StatusStrip();
            status.Items.Add(m_StatusText);
            status.Items.Add(m_Progress);
            Controls.Add(m_Result);
            Controls.Add(new Splitter { Dock = DockStyle.Left });
            Controls.Add(m_Tree);
            Controls.Add(m_Actions);
            Controls.Add(status);
            Controls.Add(menu);
            MainMenuStrip = menu;
            CreateHandle();

            m_SnapIn = (SnapIn)Activator.CreateInstance(Assembly.LoadFrom(assemblyPath).GetType(typeName, true));
            m_SnapIn.OnInitialize();
            m_Tree.ImageList = new ImageList { ColorDepth = ColorDepth.Depth32Bit };
            foreach (Image image in m_SnapIn.SmallImages)
                m_Tree.ImageList.Images.Add(image);
            m_Actions.ImageList = m_Tree.ImageList;
            m_Tree.BeforeExpand += (s, e) => Expand((ScopeNode)e.Node.Tag);
            m_Tree.AfterSelect += (s, e) => ShowNode((ScopeNode)e.Node.Tag);
            AddNode(m_Tree.Nodes, m_SnapIn.RootNode);
            m_Tree.SelectedNode = m_Tree.Nodes[0];
            m_Tree.Nodes[0].Expand();
        }

        /// <summary>Runs a call into the snap-in; an exception it throws is shown, as MMC does.</summary>
        internal static void Guard(MethodInvoker call)
        {
            try
            {
                call();
            }
            catch (Exception e)
            {
                MessageBox.Show(Current, e.ToString(), "Snap-in error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        internal ScopeNode SelectedNode
        {
            get { return (ScopeNode)m_Tree.SelectedNode.Tag; }
        }

        internal void Select(ScopeNode node)
        {
            m_Tree.SelectedNode = m_TreeNodes[node];
        }

        internal void ShowStatus(string title, string text, int workProcessed, int totalWork)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() => ShowStatus(title, text, workProcessed, totalWork)));
                return;
            }
            m_StatusText.Text = string.IsNullOrEmpty(title) ? text : title + ": " + text;
            m_Progress.Visible = totalWork > 0;
            if (totalWork > 0)
            {
                m_Progress.Maximum = totalWork;
                m_Progress.Value = Math.Max(0, Math.Min(workProcessed, totalWork));
            }
        }

        private void AddNode(TreeNodeCollection nodes, ScopeNode node)
        {
            TreeNode treeNode = new TreeNode(node.DisplayName, node.ImageIndex, node.SelectedImageIndex) { Tag = node };
            m_TreeNodes[node] = treeNode;
            nodes.Add(treeNode);
            FillNode(treeNode);
        }

        /// <summary>Adds the children; a node that may get children in OnExpand shows an expand mark.</summary>
        private void FillNode(TreeNode treeNode)
        {
            ScopeNode node = (ScopeNode)treeNode.Tag;
            treeNode.Nodes.Clear();
            foreach (ScopeNode child in node.Children)
                AddNode(treeNode.Nodes, child);
            if (node.Children.Count == 0 && !node.HideExpandIcon && !m_Expanded.Contains(node))
                treeNode.Nodes.Add(new TreeNode());
        }

        private void Expand(ScopeNode node)
        {
            if (!m_Expanded.Add(node))
                return;
            Guard(() => node.OnExpand(new AsyncStatus()));
            TreeNode treeNode = m_TreeNodes[node];
            if (treeNode.Nodes.Count != node.Children.Count || treeNode.Nodes.Cast<TreeNode>().Any(t => t.Tag == null))
                FillNode(treeNode);
        }

        private void ShowNode(ScopeNode node)
        {
            Expand(node);
            Text = Path.GetFileNameWithoutExtension(m_File) + " - [" + node.DisplayName + "]";
            ShowActions(node);
            m_Result.Controls.Clear();
            FormView view;
            // Only the node's default view description is ever shown here; MMC also lets the user
            // switch between the node's other view descriptions.
            if (!m_Views.TryGetValue(node, out view) && node.ViewDescriptions.Count > 0)
                Guard(() => view = m_Views[node] = CreateView(node, node.ViewDescriptions[node.ViewDescriptions.DefaultIndex]));
            if (view != null)
                m_Result.Controls.Add(view.Control);
        }

        private static FormView CreateView(ScopeNode node, FormViewDescription description)
        {
            FormView view = (FormView)Activator.CreateInstance(description.ViewType ?? typeof(FormView));
            view.ScopeNode = node;
            view.Control = (Control)Activator.CreateInstance(description.ControlType);
            view.Control.Dock = DockStyle.Fill;
            (view.Control as IFormViewControl)?.Initialize(view);
            view.OnInitialize(new AsyncStatus());
            return view;
        }

        /// <summary>The node's actions, then the standard verbs it enables.</summary>
        private void ShowActions(ScopeNode node)
        {
            m_Actions.Items.Clear();
            m_Actions.Items.Add(new ToolStripLabel(node.DisplayName) { Font = new Font(m_Actions.Font, FontStyle.Bold) });
            foreach (ActionsPaneItem item in node.ActionsPaneItems)
            {
                if (item is Action action && action.ImageIndex < m_Tree.ImageList.Images.Count)
                    item.Item.ImageIndex = action.ImageIndex;
                m_Actions.Items.Add(item.Item);
            }
            // Of the standard verbs, only Refresh and Properties become actions in this stub; MMC
            // also offers the others, such as Delete, Rename, Copy, Paste and Print, when a node
            // enables them.
            if ((node.EnabledStandardVerbs & StandardVerbs.Refresh) != 0)
                m_Actions.Items.Add(new ToolStripButton("Refresh", null, delegate { Guard(() => node.OnRefresh(new AsyncStatus())); }));
            if ((node.EnabledStandardVerbs & StandardVerbs.Properties) != 0)
                m_Actions.Items.Add(new ToolStripButton("Properties", null, delegate { ShowProperties(node); }));
            foreach (ToolStripItem item in m_Actions.Items)
                item.ImageAlign = item.TextAlign = ContentAlignment.MiddleLeft;
        }

        /// <summary>The property sheet: the pages from OnAddPropertyPages with OK, Cancel and Apply.</summary>
        private void ShowProperties(ScopeNode node)
        {
            PropertyPageCollection pages = new PropertyPageCollection();
            Guard(() => node.OnAddPropertyPages(pages));
            if (pages.Count == 0)
                return;
            using (Form sheet = new Form { Text = node.DisplayName + " Properties", FormBorderStyle = FormBorderStyle.FixedDialog, MaximizeBox = false, MinimizeBox = false, ShowInTaskbar = false, StartPosition = FormStartPosition.CenterParent })
            {
                TabControl tabs = new TabControl { Dock = DockStyle.Fill };
                Size size = new Size(300, 200);
                foreach (PropertyPage page in pages)
                {
                    size = new Size(Math.Max(size.Width, page.Control.Width), Math.Max(size.Height, page.Control.Height));
                    page.Control.Dock = DockStyle.Fill;
                    TabPage tab = new TabPage(page.Title);
                    tab.Controls.Add(page.Control);
                    tabs.TabPages.Add(tab);
                    Guard(page.OnInitialize);
                }
                FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
                Button apply = new Button { Text = "&Apply" }, cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel }, ok = new Button { Text = "OK" };
                buttons.Controls.AddRange(new Control[] { apply, cancel, ok });
                ok.Click += delegate { Guard(() => { if (pages.All(p => p.OnOK())) sheet.DialogResult = DialogResult.OK; }); };
                apply.Click += delegate { Guard(() => pages.All(p => p.OnApply())); };
                sheet.FormClosing += (s, e) => Guard(() => e.Cancel = sheet.DialogResult != DialogResult.OK && !pages.All(p => p.QueryCancel()));
                sheet.Controls.Add(tabs);
                sheet.Controls.Add(buttons);
                sheet.AcceptButton = ok;
                sheet.CancelButton = cancel;
                sheet.ClientSize = new Size(size.Width + 16, size.Height + 40 + buttons.Height);
                // The sheet is modal here, so the console is blocked until it closes, whereas MMC
                // shows property sheets modeless and keeps the console usable.
                if (sheet.ShowDialog(this) != DialogResult.OK)
                    Guard(() => { foreach (PropertyPage page in pages) page.OnCancel(); });
                Guard(() => { foreach (PropertyPage page in pages) page.OnDestroy(); });
            }
        }

        /// <summary>Stores the snap-in's custom data in the .msc file.</summary>
        private void Save()
        {
            Guard(() =>
            {
                byte[] data = m_SnapIn.OnSaveCustomData(new SyncStatus());
                m_Msc.Root.Element("SnapIn").SetElementValue("CustomData", data == null ? null : Convert.ToBase64String(data));
                m_Msc.Save(m_File);
                m_SnapIn.IsModified = false;
            });
        }

        /// <summary>
        /// A modal dialog disables the console while it shows; once it has closed, the keyboard goes
        /// back to the control that had it, as Windows does when it activates the console again
        /// (Mono leaves that to a window manager, which a bare X display lacks).
        /// </summary>
        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            Control focused = this;
            while (focused is ContainerControl && ((ContainerControl)focused).ActiveControl != null)
                focused = ((ContainerControl)focused).ActiveControl;
            if (Enabled && focused != this)
                focused.Focus();
        }

        /// <summary>Offers to save a modified console, then shuts the snap-in down.</summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (m_SnapIn.IsModified)
            {
                DialogResult answer = MessageBox.Show(this, "Save console settings to " + Path.GetFileName(m_File) + "?", Text, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (answer == DialogResult.Cancel)
                {
                    e.Cancel = true;
                    return;
                }
                if (answer == DialogResult.Yes)
                    Save();
            }
            Guard(() => m_SnapIn.OnShutdown(new AsyncStatus()));
            base.OnFormClosing(e);
        }
    }
}
