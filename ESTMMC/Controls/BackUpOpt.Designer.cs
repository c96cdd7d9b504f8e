namespace Cysaren.ExchangeServerToolbox.Controls
{
    sealed partial class BackUpOpt
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
            {
                // The settings outlive the page, which stops following them.
                MailSafe.MailSafeEngine.Settings.SettingsLoaded -= this.Settings_SettingsLoaded;
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            TemplateEngine.TemplateVariableContext templateVariableContext1 = new TemplateEngine.TemplateVariableContext();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BackUpOpt));
            this.cBDoMailBackup = new System.Windows.Forms.CheckBox();
            this.gBBackup = new Forms.UserControls.SingleLineGroupBox();
            this.backupConfidentialitySingleLineGroupBox = new Forms.UserControls.SingleLineGroupBox();
            this.cBPrivateBackup = new System.Windows.Forms.CheckBox();
            this.cBConfidentailBackup = new System.Windows.Forms.CheckBox();
            this.BackupDirectionPanel = new System.Windows.Forms.Panel();
            this.panelBackupInternal = new System.Windows.Forms.Panel();
            this.labelHintExch2k3 = new System.Windows.Forms.Label();
            this.cBBackupInternal = new System.Windows.Forms.CheckBox();
            this.cBBackupOutgoing = new System.Windows.Forms.CheckBox();
            this.cBBackIncoming = new System.Windows.Forms.CheckBox();
            this.pEBackupPath = new Shell.PathEdit();
            this.templateContextMenu = new TemplateEngine.TemplateContextMenu();
            this.lBackupFolder = new System.Windows.Forms.Label();
            this.backupTypesingleLineGroupBox = new Forms.UserControls.SingleLineGroupBox();
            this.DatabaseSingleLineGroupBox = new Forms.UserControls.SingleLineGroupBox();
            this.userControlDatabaseConfiguration = new ExchangeServerToolbox.MailSafe.DatabaseLibrary.Gui.UserControlDatabaseConfiguration();
            this.FileSystemSingleLineGroupBox = new Forms.UserControls.SingleLineGroupBox();
            this.panelFileSystemBackup = new System.Windows.Forms.Panel();
            this.labelIndexingDB = new System.Windows.Forms.Label();
            this.backupTypePanel = new System.Windows.Forms.Panel();
            this.backupTypeComboBox = new Forms.CysarenComboBox();
            this.userControlSignator1 = new ExchangeServerToolbox.MailSafe.SignatorLibrary.GUI.UserControlSignator();
            this.ContentPanel.SuspendLayout();
            this.gBBackup.SuspendLayout();
            this.backupConfidentialitySingleLineGroupBox.SuspendLayout();
            this.BackupDirectionPanel.SuspendLayout();
            this.panelBackupInternal.SuspendLayout();
            this.backupTypesingleLineGroupBox.SuspendLayout();
            this.DatabaseSingleLineGroupBox.SuspendLayout();
            this.FileSystemSingleLineGroupBox.SuspendLayout();
            this.panelFileSystemBackup.SuspendLayout();
            this.backupTypePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // ContentPanel
            // 
            this.ContentPanel.Controls.Add(this.userControlSignator1);
            this.ContentPanel.Controls.Add(this.backupTypesingleLineGroupBox);
            this.ContentPanel.Controls.Add(this.gBBackup);
            this.ContentPanel.Controls.Add(this.cBDoMailBackup);
            resources.ApplyResources(this.ContentPanel, "ContentPanel");
            // 
            // cBDoMailBackup
            // 
            this.cBDoMailBackup.Checked = true;
            this.cBDoMailBackup.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.cBDoMailBackup, "cBDoMailBackup");
            this.cBDoMailBackup.Name = "cBDoMailBackup";
            this.toolTip1.SetToolTip(this.cBDoMailBackup, resources.GetString("cBDoMailBackup.ToolTip"));
            this.cBDoMailBackup.UseVisualStyleBackColor = true;
            this.cBDoMailBackup.CheckStateChanged += new System.EventHandler(this.cBDoMailBackup_CheckedChanged);
            // 
            // gBBackup
            // 
            resources.ApplyResources(this.gBBackup, "gBBackup");
            this.gBBackup.Controls.Add(this.backupConfidentialitySingleLineGroupBox);
            this.gBBackup.Controls.Add(this.BackupDirectionPanel);
            this.gBBackup.DefaultGroupboxDraw = false;
            this.gBBackup.LeadingLineLength = 0;
            this.gBBackup.LineColor = System.Drawing.Color.DarkGray;
            this.gBBackup.Name = "gBBackup";
            this.gBBackup.TabStop = false;
            this.gBBackup.TitleColor = System.Drawing.Color.Black;
            this.gBBackup.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            // 
            // backupConfidentialitySingleLineGroupBox
            // 
            this.backupConfidentialitySingleLineGroupBox.Controls.Add(this.cBPrivateBackup);
            this.backupConfidentialitySingleLineGroupBox.Controls.Add(this.cBConfidentailBackup);
            this.backupConfidentialitySingleLineGroupBox.DefaultGroupboxDraw = false;
            resources.ApplyResources(this.backupConfidentialitySingleLineGroupBox, "backupConfidentialitySingleLineGroupBox");
            this.backupConfidentialitySingleLineGroupBox.LeadingLineLength = 0;
            this.backupConfidentialitySingleLineGroupBox.LineColor = System.Drawing.Color.DarkGray;
            this.backupConfidentialitySingleLineGroupBox.Name = "backupConfidentialitySingleLineGroupBox";
            this.backupConfidentialitySingleLineGroupBox.TabStop = false;
            this.backupConfidentialitySingleLineGroupBox.TitleColor = System.Drawing.Color.Black;
            this.backupConfidentialitySingleLineGroupBox.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            // 
            // cBPrivateBackup
            // 
            resources.ApplyResources(this.cBPrivateBackup, "cBPrivateBackup");
            this.cBPrivateBackup.Checked = true;
            this.cBPrivateBackup.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cBPrivateBackup.Name = "cBPrivateBackup";
            this.cBPrivateBackup.UseVisualStyleBackColor = true;
            // 
            // cBConfidentailBackup
            // 
            resources.ApplyResources(this.cBConfidentailBackup, "cBConfidentailBackup");
            this.cBConfidentailBackup.Checked = true;
            this.cBConfidentailBackup.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cBConfidentailBackup.Name = "cBConfidentailBackup";
            this.cBConfidentailBackup.UseVisualStyleBackColor = true;
            // 
            // BackupDirectionPanel
            // 
            this.BackupDirectionPanel.Controls.Add(this.panelBackupInternal);
            this.BackupDirectionPanel.Controls.Add(this.cBBackupOutgoing);
            this.BackupDirectionPanel.Controls.Add(this.cBBackIncoming);
            resources.ApplyResources(this.BackupDirectionPanel, "BackupDirectionPanel");
            this.BackupDirectionPanel.Name = "BackupDirectionPanel";
            // 
            // panelBackupInternal
            // 
            resources.ApplyResources(this.panelBackupInternal, "panelBackupInternal");
            this.panelBackupInternal.Controls.Add(this.labelHintExch2k3);
            this.panelBackupInternal.Controls.Add(this.cBBackupInternal);
            this.panelBackupInternal.Name = "panelBackupInternal";
            // 
            // labelHintExch2k3
            // 
            this.labelHintExch2k3.AutoEllipsis = true;
            resources.ApplyResources(this.labelHintExch2k3, "labelHintExch2k3");
            this.labelHintExch2k3.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.labelHintExch2k3.Name = "labelHintExch2k3";
            // 
            // cBBackupInternal
            // 
            resources.ApplyResources(this.cBBackupInternal, "cBBackupInternal");
            this.cBBackupInternal.Name = "cBBackupInternal";
            this.cBBackupInternal.UseVisualStyleBackColor = true;
            this.cBBackupInternal.CheckStateChanged += new System.EventHandler(this.cBBackupInt_CheckedChanged);
            // 
            // cBBackupOutgoing
            // 
            resources.ApplyResources(this.cBBackupOutgoing, "cBBackupOutgoing");
            this.cBBackupOutgoing.Checked = true;
            this.cBBackupOutgoing.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cBBackupOutgoing.Name = "cBBackupOutgoing";
            this.cBBackupOutgoing.UseVisualStyleBackColor = true;
            this.cBBackupOutgoing.CheckStateChanged += new System.EventHandler(this.cBBackupInt_CheckedChanged);
            // 
            // cBBackIncoming
            // 
            resources.ApplyResources(this.cBBackIncoming, "cBBackIncoming");
            this.cBBackIncoming.Checked = true;
            this.cBBackIncoming.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cBBackIncoming.Name = "cBBackIncoming";
            this.cBBackIncoming.UseVisualStyleBackColor = true;
            this.cBBackIncoming.CheckStateChanged += new System.EventHandler(this.cBBackupInt_CheckedChanged);
            // 
            // pEBackupPath
            // 
            resources.ApplyResources(this.pEBackupPath, "pEBackupPath");
            this.pEBackupPath.ContextMenuStrip = this.templateContextMenu;
            this.pEBackupPath.DefaultExt = null;
            this.pEBackupPath.DialogTitle = null;
            this.pEBackupPath.FileFilter = null;
            this.pEBackupPath.FolderMode = true;
            this.pEBackupPath.MaximumSize = new System.Drawing.Size(400, 0);
            this.pEBackupPath.Name = "pEBackupPath";
            this.pEBackupPath.Path = "";
            this.toolTip1.SetToolTip(this.pEBackupPath, resources.GetString("pEBackupPath.ToolTip"));
            this.pEBackupPath.EditFieldKeyDown += new System.Windows.Forms.KeyEventHandler(this.pEBackupPath_KeyDown);
            this.pEBackupPath.EditFieldLeave += new System.EventHandler(this.pEBackupPath_Leave);
            this.pEBackupPath.KeyDown += new System.Windows.Forms.KeyEventHandler(this.pEBackupPath_KeyDown);
            this.pEBackupPath.Leave += new System.EventHandler(this.pEBackupPath_Leave);
            this.pEBackupPath.Resize += new System.EventHandler(this.pEBackupPath_Resize);
            // 
            // templateContextMenu
            // 
            this.templateContextMenu.Name = "templateContextMenu";
            resources.ApplyResources(this.templateContextMenu, "templateContextMenu");
            this.templateContextMenu.TemplateVariableContext = templateVariableContext1;
            // 
            // lBackupFolder
            // 
            resources.ApplyResources(this.lBackupFolder, "lBackupFolder");
            this.lBackupFolder.Name = "lBackupFolder";
            // 
            // backupTypesingleLineGroupBox
            // 
            this.backupTypesingleLineGroupBox.Controls.Add(this.DatabaseSingleLineGroupBox);
            this.backupTypesingleLineGroupBox.Controls.Add(this.FileSystemSingleLineGroupBox);
            this.backupTypesingleLineGroupBox.Controls.Add(this.backupTypePanel);
            this.backupTypesingleLineGroupBox.DefaultGroupboxDraw = false;
            resources.ApplyResources(this.backupTypesingleLineGroupBox, "backupTypesingleLineGroupBox");
            this.backupTypesingleLineGroupBox.LeadingLineLength = 0;
            this.backupTypesingleLineGroupBox.LineColor = System.Drawing.Color.DarkGray;
            this.backupTypesingleLineGroupBox.Name = "backupTypesingleLineGroupBox";
            this.backupTypesingleLineGroupBox.TabStop = false;
            this.backupTypesingleLineGroupBox.TitleColor = System.Drawing.Color.Black;
            this.backupTypesingleLineGroupBox.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            // 
            // DatabaseSingleLineGroupBox
            // 
            this.DatabaseSingleLineGroupBox.Controls.Add(this.userControlDatabaseConfiguration);
            this.DatabaseSingleLineGroupBox.DefaultGroupboxDraw = false;
            resources.ApplyResources(this.DatabaseSingleLineGroupBox, "DatabaseSingleLineGroupBox");
            this.DatabaseSingleLineGroupBox.LeadingLineLength = 0;
            this.DatabaseSingleLineGroupBox.LineColor = System.Drawing.Color.DarkGray;
            this.DatabaseSingleLineGroupBox.Name = "DatabaseSingleLineGroupBox";
            this.DatabaseSingleLineGroupBox.TabStop = false;
            this.DatabaseSingleLineGroupBox.TitleColor = System.Drawing.Color.Black;
            this.DatabaseSingleLineGroupBox.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            // 
            // userControlDatabaseConfiguration
            // 
            this.userControlDatabaseConfiguration.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.userControlDatabaseConfiguration, "userControlDatabaseConfiguration");
            this.userControlDatabaseConfiguration.Name = "userControlDatabaseConfiguration";
            // 
            // FileSystemSingleLineGroupBox
            // 
            this.FileSystemSingleLineGroupBox.Controls.Add(this.panelFileSystemBackup);
            this.FileSystemSingleLineGroupBox.DefaultGroupboxDraw = false;
            resources.ApplyResources(this.FileSystemSingleLineGroupBox, "FileSystemSingleLineGroupBox");
            this.FileSystemSingleLineGroupBox.LeadingLineLength = 0;
            this.FileSystemSingleLineGroupBox.LineColor = System.Drawing.Color.DarkGray;
            this.FileSystemSingleLineGroupBox.Name = "FileSystemSingleLineGroupBox";
            this.FileSystemSingleLineGroupBox.TabStop = false;
            this.FileSystemSingleLineGroupBox.TitleColor = System.Drawing.Color.Black;
            this.FileSystemSingleLineGroupBox.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            // 
            // panelFileSystemBackup
            // 
            this.panelFileSystemBackup.Controls.Add(this.pEBackupPath);
            this.panelFileSystemBackup.Controls.Add(this.lBackupFolder);
            this.panelFileSystemBackup.Controls.Add(this.labelIndexingDB);
            resources.ApplyResources(this.panelFileSystemBackup, "panelFileSystemBackup");
            this.panelFileSystemBackup.Name = "panelFileSystemBackup";
            // 
            // labelIndexingDB
            // 
            resources.ApplyResources(this.labelIndexingDB, "labelIndexingDB");
            this.labelIndexingDB.Name = "labelIndexingDB";
            // 
            // backupTypePanel
            // 
            this.backupTypePanel.Controls.Add(this.backupTypeComboBox);
            resources.ApplyResources(this.backupTypePanel, "backupTypePanel");
            this.backupTypePanel.Name = "backupTypePanel";
            // 
            // backupTypeComboBox
            // 
            this.backupTypeComboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.backupTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.backupTypeComboBox.DropDownWidthAutoAdjust = false;
            resources.ApplyResources(this.backupTypeComboBox, "backupTypeComboBox");
            this.backupTypeComboBox.FlatStyleBordered = true;
            this.backupTypeComboBox.FormattingEnabled = true;
            this.backupTypeComboBox.Name = "backupTypeComboBox";
            this.backupTypeComboBox.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.backupTypeComboBox_DrawItem);
            this.backupTypeComboBox.SelectedValueChanged += new System.EventHandler(this.backupTypeComboBox_SelectedValueChanged);
            // 
            // userControlSignator1
            // 
            this.userControlSignator1.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.userControlSignator1, "userControlSignator1");
            this.userControlSignator1.MinimumSize = new System.Drawing.Size(128, 271);
            this.userControlSignator1.Name = "userControlSignator1";
            // 
            // BackUpOpt
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.SetChildIndex(this.ContentPanel, 0);
            resources.ApplyResources(this, "$this");
            this.Name = "BackUpOpt";
            this.ContentPanel.ResumeLayout(false);
            this.ContentPanel.PerformLayout();
            this.gBBackup.ResumeLayout(false);
            this.backupConfidentialitySingleLineGroupBox.ResumeLayout(false);
            this.backupConfidentialitySingleLineGroupBox.PerformLayout();
            this.BackupDirectionPanel.ResumeLayout(false);
            this.panelBackupInternal.ResumeLayout(false);
            this.backupTypesingleLineGroupBox.ResumeLayout(false);
            this.backupTypesingleLineGroupBox.PerformLayout();
            this.DatabaseSingleLineGroupBox.ResumeLayout(false);
            this.DatabaseSingleLineGroupBox.PerformLayout();
            this.FileSystemSingleLineGroupBox.ResumeLayout(false);
            this.panelFileSystemBackup.ResumeLayout(false);
            this.panelFileSystemBackup.PerformLayout();
            this.backupTypePanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.ComponentModel.ComponentResourceManager resourceManager;
        private Forms.CysarenComboBox backupTypeComboBox;
        private Forms.ImageComboBoxItem selectFolderItem;
        private Forms.ImageComboBoxItem selectDatabaseItem;
        private Forms.UserControls.SingleLineGroupBox gBBackup;
		private System.Windows.Forms.Label lBackupFolder;
		private System.Windows.Forms.CheckBox cBDoMailBackup;
		private System.Windows.Forms.CheckBox cBBackupOutgoing;
		private System.Windows.Forms.CheckBox cBBackIncoming;
		private System.Windows.Forms.CheckBox cBBackupInternal;
		private Shell.PathEdit pEBackupPath;
        private System.Windows.Forms.CheckBox cBPrivateBackup;
        private System.Windows.Forms.CheckBox cBConfidentailBackup;
        private System.Windows.Forms.Label labelIndexingDB;
        private Forms.UserControls.SingleLineGroupBox backupConfidentialitySingleLineGroupBox;
        private Forms.UserControls.SingleLineGroupBox FileSystemSingleLineGroupBox;
        private Forms.UserControls.SingleLineGroupBox DatabaseSingleLineGroupBox;
        private System.Windows.Forms.Panel backupTypePanel;
        private MailSafe.SignatorLibrary.GUI.UserControlSignator userControlSignator1;
        private Forms.UserControls.SingleLineGroupBox backupTypesingleLineGroupBox;
        private MailSafe.DatabaseLibrary.Gui.UserControlDatabaseConfiguration userControlDatabaseConfiguration;
        private System.Windows.Forms.Panel BackupDirectionPanel;
        private System.Windows.Forms.Panel panelBackupInternal;
        private System.Windows.Forms.Panel panelFileSystemBackup;
        private TemplateEngine.TemplateContextMenu templateContextMenu;
        private System.Windows.Forms.Label labelHintExch2k3;
    }
}
