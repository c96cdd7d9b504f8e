using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ClientComputers;
using Cysaren.Utils.Net;

namespace Cysaren.Forms.UserControls
{
    /// <summary>
    /// Lists the computers of the network with the state of a product on each, and runs the
    /// product's setup on the checked ones.
    /// </summary>
    public class RemoteInstallerControl : UserControl
    {
        private readonly ListView m_ListView = new ListView { Dock = DockStyle.Fill, View = View.Details, CheckBoxes = true, FullRowSelect = true, HeaderStyle = ColumnHeaderStyle.Nonclickable };
        private readonly Button m_InstallButton = new Button { Dock = DockStyle.Bottom, Text = "Install" };
        private readonly List<Prerequisite> m_Prerequisites = new List<Prerequisite>();
        private readonly List<MethodInvoker> m_Pending = new List<MethodInvoker>();

        public RemoteInstallerControl()
        {
            m_ListView.Columns.Add("Computer", 100);
            m_ListView.Columns.Add("State", 180);
            Controls.Add(m_ListView);
            Controls.Add(m_InstallButton);
            m_InstallButton.Click += (sender, e) => Install();
        }

        /// <summary>
        /// How long a computer may take to answer.
        /// </summary>
        public TimeSpan ConnectionTimeout { get; set; }

        /// <summary>
        /// The setup to run, relative to the working directory or rooted.
        /// </summary>
        public string InstallerPath { get; set; }

        /// <summary>
        /// Which computers the list shows.
        /// </summary>
        public ComputerTypes ShowComputer { get; set; } = ComputerTypes.WorkstationOrServer;

        /// <summary>
        /// Whether the user enters other credentials for the computers; the list uses the user's own.
        /// </summary>
        public bool ShowCredentialsPanel { get; set; }

        public bool ShowInstallButton
        {
            get { return m_InstallButton.Visible; }
            set { m_InstallButton.Visible = value; }
        }

        /// <summary>
        /// The product: the setup's file name without extension.
        /// </summary>
        private string Product
        {
            get { return Path.GetFileNameWithoutExtension(InstallerPath.Replace('\\', Path.DirectorySeparatorChar)); }
        }

        public void AddPrerequisite(Prerequisite pPrerequisite)
        {
            lock (m_Prerequisites)
                m_Prerequisites.Add(pPrerequisite);
        }

        /// <summary>
        /// Lists the computers of ShowComputer with the product's state on each; those that can
        /// take the product are checked. May be called from any thread.
        /// </summary>
        public void CheckIfProductIsInstalled()
        {
            var rows = new List<ListViewItem>();
            foreach (ClientComputer computer in ClientComputer.List())
            {
                var item = new ListViewItem(new[] { computer.Name, string.Empty }) { Tag = computer };
                try
                {
                    computer.Connect(ConnectionTimeout);
                    if ((ShowComputer & (computer.IsServer ? ComputerTypes.Server : ComputerTypes.ClientComputer)) == 0)
                        continue;
                    item.SubItems[1].Text = State(computer);
                    item.Checked = item.SubItems[1].Text.Length == 0;
                    if (item.Checked)
                        item.SubItems[1].Text = "Not installed";
                }
                catch (Exception ex)
                {
                    item.SubItems[1].Text = ex.Message;
                }
                rows.Add(item);
            }
            OnUiThread(delegate
            {
                m_ListView.Items.Clear();
                m_ListView.Items.AddRange(rows.ToArray());
            });
        }

        /// <summary>
        /// Runs the setup on each checked computer that meets the prerequisites, and shows the
        /// outcome on each row.
        /// </summary>
        public void Install()
        {
            string setup = Path.GetFullPath(InstallerPath.Replace('\\', Path.DirectorySeparatorChar));
            using (new CursorSwitch())
            {
                foreach (ListViewItem item in m_ListView.CheckedItems)
                {
                    var computer = (ClientComputer)item.Tag;
                    try
                    {
                        computer.Connect(ConnectionTimeout);
                        string state = State(computer);
                        if (state.Length == 0)
                        {
                            int exitCode = computer.RunSetup(setup);
                            state = exitCode == 0 ? "Installed" : "Setup failed (" + exitCode + ")";
                        }
                        item.SubItems[1].Text = state;
                        item.Checked = false;
                    }
                    catch (Exception ex)
                    {
                        item.SubItems[1].Text = ex.Message;
                    }
                }
            }
        }

        /// <summary>
        /// "Installed", the missing prerequisite, or empty where the setup can run.
        /// </summary>
        private string State(ClientComputer pComputer)
        {
            if (pComputer.KeyExists(ClientComputer.UninstallKey(Product)))
                return "Installed";
            lock (m_Prerequisites)
                foreach (Prerequisite prerequisite in m_Prerequisites.Where(p => !p.IsMet(pComputer)))
                    return "Missing " + prerequisite.Name;
            return string.Empty;
        }

        /// <summary>
        /// Runs pAction on the control's thread, once its window exists.
        /// </summary>
        private void OnUiThread(MethodInvoker pAction)
        {
            lock (m_Pending)
            {
                if (!IsHandleCreated)
                {
                    m_Pending.Add(pAction);
                    return;
                }
            }
            BeginInvoke(pAction);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            lock (m_Pending)
            {
                foreach (MethodInvoker action in m_Pending)
                    BeginInvoke(action);
                m_Pending.Clear();
            }
        }
    }
}
