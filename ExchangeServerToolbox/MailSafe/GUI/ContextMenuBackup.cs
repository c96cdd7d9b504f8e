using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Cysaren.ExchangeServerToolbox.MailSafe.Storages;
using Cysaren.IO;

namespace Cysaren.ExchangeServerToolbox.MailSafe.GUI
{
    /// <summary>
    /// The menu of an archived mail: open it, and open the folder that holds it.
    /// </summary>
    public class ContextMenuBackup : ContextMenuStrip
    {
        private readonly ToolStripMenuItem openMailToolStripMenuItem = new ToolStripMenuItem();
        private readonly ToolStripMenuItem openParentFolderToolStripMenuItem = new ToolStripMenuItem();

        public ContextMenuBackup()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ContextMenuBackup));
            resources.ApplyResources(openMailToolStripMenuItem, "openMailToolStripMenuItem");
            resources.ApplyResources(openParentFolderToolStripMenuItem, "openParentFolderToolStripMenuItem");
            openMailToolStripMenuItem.Click += OpenMailClick;
            openParentFolderToolStripMenuItem.Click += OpenParentFolderClick;
            Items.AddRange(new ToolStripItem[] { openMailToolStripMenuItem, openParentFolderToolStripMenuItem });
        }

        /// <summary>
        /// The mail's backup path: its .eml file in a folder archive.
        /// </summary>
        public string EMLFile { get; set; }

        /// <summary>
        /// The mail as fetched from the archive, where EMLFile cannot be opened here.
        /// </summary>
        public byte[] EMLData { get; set; }

        /// <summary>
        /// Whether the menu runs on the archive's machine (the snap-in), where EMLFile can be opened.
        /// </summary>
        public bool IsMMC { get; set; }

        public string MessageId { get; set; }

        public DateTime ReceiveDate { get; set; }

        /// <summary>
        /// The file last opened: EMLFile, or a temporary copy of EMLData.
        /// </summary>
        public string RealFilePath { get; set; }

        public bool ShowOpenParentFolderMenuItem { get; set; }

        protected override void OnOpening(CancelEventArgs e)
        {
            openParentFolderToolStripMenuItem.Visible = ShowOpenParentFolderMenuItem;
            base.OnOpening(e);
        }

        /// <summary>
        /// Opens the mail with ESTCommonUtils.ExecEmlFile: the file itself in the snap-in, else a
        /// copy fetched from the archive.
        /// </summary>
        public void OpenMailClick(object sender, EventArgs e)
        {
            try
            {
                if (IsMMC && File.Exists(EMLFile))
                {
                    RealFilePath = EMLFile;
                }
                else
                {
                    EMLData = StorageHelper.Call(s => s.GetMail(MessageId, ReceiveDate));
                    if (EMLData == null)
                        throw new FileNotFoundException(MessageId);
                    RealFilePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".eml");
                    File.WriteAllBytes(RealFilePath, EMLData);
                }
                ESTCommonUtils.ExecEmlFile(RealFilePath);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Interfaces.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void OpenParentFolderClick(object sender, EventArgs e)
        {
            Files.Exec(Path.GetDirectoryName(EMLFile), string.Empty);
        }
    }
}
