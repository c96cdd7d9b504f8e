namespace Cysaren.ExchangeServerToolbox.Controls
{
    partial class LogItemPropsForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LogItemPropsForm));
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.tBRcpt = new System.Windows.Forms.TextBox();
            this.lSender = new System.Windows.Forms.Label();
            this.tBSender = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.tBSubject = new System.Windows.Forms.TextBox();
            this.lSubject = new System.Windows.Forms.Label();
            this.lMailDirection = new System.Windows.Forms.Label();
            this.tBMailDirection = new System.Windows.Forms.TextBox();
            this.lMailSize = new System.Windows.Forms.Label();
            this.lType = new System.Windows.Forms.Label();
            this.tBMailsize = new System.Windows.Forms.TextBox();
            this.tBMail = new System.Windows.Forms.TextBox();
            this.bBackward = new System.Windows.Forms.Button();
            this.bForwardMail = new System.Windows.Forms.Button();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPageLogEvent = new System.Windows.Forms.TabPage();
            this.tBLogTime = new System.Windows.Forms.TextBox();
            this.lLogTime = new System.Windows.Forms.Label();
            this.MailIcon = new System.Windows.Forms.PictureBox();
            this.VirusIcon = new System.Windows.Forms.PictureBox();
            this.tBVirusname = new System.Windows.Forms.TextBox();
            this.lVirusname = new System.Windows.Forms.Label();
            this.lLBackupPath = new System.Windows.Forms.LinkLabel();
            this.contextMenuBackup1 = new Cysaren.ExchangeServerToolbox.MailSafe.GUI.ContextMenuBackup();
            this.lBackupPath = new System.Windows.Forms.Label();
            this.lMessage = new System.Windows.Forms.Label();
            this.tBSpamScore = new System.Windows.Forms.TextBox();
            this.lSpamScore = new System.Windows.Forms.Label();
            this.rTBLogItemProp = new System.Windows.Forms.RichTextBox();
            this.contextMenuStripLogMessage = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.tabControl1.SuspendLayout();
            this.tabPageLogEvent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.MailIcon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.VirusIcon)).BeginInit();
            this.contextMenuStripLogMessage.SuspendLayout();
            this.SuspendLayout();
            // 
            // tBRcpt
            // 
            resources.ApplyResources(this.tBRcpt, "tBRcpt");
            this.tBRcpt.BackColor = System.Drawing.Color.WhiteSmoke;
            this.tBRcpt.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tBRcpt.Name = "tBRcpt";
            this.tBRcpt.ReadOnly = true;
            // 
            // lSender
            // 
            resources.ApplyResources(this.lSender, "lSender");
            this.lSender.Name = "lSender";
            // 
            // tBSender
            // 
            resources.ApplyResources(this.tBSender, "tBSender");
            this.tBSender.BackColor = System.Drawing.Color.WhiteSmoke;
            this.tBSender.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tBSender.Name = "tBSender";
            this.tBSender.ReadOnly = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // tBSubject
            // 
            resources.ApplyResources(this.tBSubject, "tBSubject");
            this.tBSubject.BackColor = System.Drawing.Color.WhiteSmoke;
            this.tBSubject.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tBSubject.Name = "tBSubject";
            this.tBSubject.ReadOnly = true;
            // 
            // lSubject
            // 
            resources.ApplyResources(this.lSubject, "lSubject");
            this.lSubject.Name = "lSubject";
            // 
            // lMailDirection
            // 
            resources.ApplyResources(this.lMailDirection, "lMailDirection");
            this.lMailDirection.Name = "lMailDirection";
            // 
            // tBMailDirection
            // 
            resources.ApplyResources(this.tBMailDirection, "tBMailDirection");
            this.tBMailDirection.BackColor = System.Drawing.Color.WhiteSmoke;
            this.tBMailDirection.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tBMailDirection.Name = "tBMailDirection";
            this.tBMailDirection.ReadOnly = true;
            // 
            // lMailSize
            // 
            resources.ApplyResources(this.lMailSize, "lMailSize");
            this.lMailSize.Name = "lMailSize";
            // 
            // lType
            // 
            resources.ApplyResources(this.lType, "lType");
            this.lType.Name = "lType";
            // 
            // tBMailsize
            // 
            this.tBMailsize.BackColor = System.Drawing.Color.WhiteSmoke;
            this.tBMailsize.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.tBMailsize, "tBMailsize");
            this.tBMailsize.Name = "tBMailsize";
            this.tBMailsize.ReadOnly = true;
            // 
            // tBMail
            // 
            this.tBMail.BackColor = System.Drawing.Color.WhiteSmoke;
            this.tBMail.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tBMail.Cursor = System.Windows.Forms.Cursors.No;
            resources.ApplyResources(this.tBMail, "tBMail");
            this.tBMail.Name = "tBMail";
            // 
            // bBackward
            // 
            resources.ApplyResources(this.bBackward, "bBackward");
            this.bBackward.BackColor = System.Drawing.SystemColors.Control;
            this.bBackward.Name = "bBackward";
            this.bBackward.UseVisualStyleBackColor = false;
            this.bBackward.Click += new System.EventHandler(this.SelectPreviousRow);
            // 
            // bForwardMail
            // 
            resources.ApplyResources(this.bForwardMail, "bForwardMail");
            this.bForwardMail.BackColor = System.Drawing.SystemColors.Control;
            this.bForwardMail.Name = "bForwardMail";
            this.bForwardMail.UseVisualStyleBackColor = false;
            this.bForwardMail.Click += new System.EventHandler(this.SelectNextRow);
            // 
            // tabControl1
            // 
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Controls.Add(this.tabPageLogEvent);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.TabStop = false;
            this.tabControl1.KeyUp += new System.Windows.Forms.KeyEventHandler(this.tabControl1_KeyUp);
            // 
            // tabPageLogEvent
            // 
            this.tabPageLogEvent.BackColor = System.Drawing.Color.WhiteSmoke;
            this.tabPageLogEvent.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.tabPageLogEvent.Controls.Add(this.tBLogTime);
            this.tabPageLogEvent.Controls.Add(this.lLogTime);
            this.tabPageLogEvent.Controls.Add(this.MailIcon);
            this.tabPageLogEvent.Controls.Add(this.VirusIcon);
            this.tabPageLogEvent.Controls.Add(this.tBVirusname);
            this.tabPageLogEvent.Controls.Add(this.lVirusname);
            this.tabPageLogEvent.Controls.Add(this.lLBackupPath);
            this.tabPageLogEvent.Controls.Add(this.lBackupPath);
            this.tabPageLogEvent.Controls.Add(this.lMessage);
            this.tabPageLogEvent.Controls.Add(this.tBSpamScore);
            this.tabPageLogEvent.Controls.Add(this.lSpamScore);
            this.tabPageLogEvent.Controls.Add(this.rTBLogItemProp);
            this.tabPageLogEvent.Controls.Add(this.bForwardMail);
            this.tabPageLogEvent.Controls.Add(this.bBackward);
            this.tabPageLogEvent.Controls.Add(this.tBMail);
            this.tabPageLogEvent.Controls.Add(this.lType);
            this.tabPageLogEvent.Controls.Add(this.tBMailsize);
            this.tabPageLogEvent.Controls.Add(this.lSubject);
            this.tabPageLogEvent.Controls.Add(this.tBSubject);
            this.tabPageLogEvent.Controls.Add(this.lMailSize);
            this.tabPageLogEvent.Controls.Add(this.label1);
            this.tabPageLogEvent.Controls.Add(this.tBMailDirection);
            this.tabPageLogEvent.Controls.Add(this.tBSender);
            this.tabPageLogEvent.Controls.Add(this.lMailDirection);
            this.tabPageLogEvent.Controls.Add(this.lSender);
            this.tabPageLogEvent.Controls.Add(this.tBRcpt);
            resources.ApplyResources(this.tabPageLogEvent, "tabPageLogEvent");
            this.tabPageLogEvent.Name = "tabPageLogEvent";
            // 
            // tBLogTime
            // 
            this.tBLogTime.BackColor = System.Drawing.Color.WhiteSmoke;
            this.tBLogTime.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tBLogTime.Cursor = System.Windows.Forms.Cursors.No;
            resources.ApplyResources(this.tBLogTime, "tBLogTime");
            this.tBLogTime.Name = "tBLogTime";
            // 
            // lLogTime
            // 
            resources.ApplyResources(this.lLogTime, "lLogTime");
            this.lLogTime.Name = "lLogTime";
            // 
            // MailIcon
            // 
            this.MailIcon.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.MailIcon, "MailIcon");
            this.MailIcon.Name = "MailIcon";
            this.MailIcon.TabStop = false;
            // 
            // VirusIcon
            // 
            this.VirusIcon.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.VirusIcon, "VirusIcon");
            this.VirusIcon.Name = "VirusIcon";
            this.VirusIcon.TabStop = false;
            // 
            // tBVirusname
            // 
            resources.ApplyResources(this.tBVirusname, "tBVirusname");
            this.tBVirusname.BackColor = System.Drawing.Color.WhiteSmoke;
            this.tBVirusname.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tBVirusname.Name = "tBVirusname";
            this.tBVirusname.ReadOnly = true;
            // 
            // lVirusname
            // 
            resources.ApplyResources(this.lVirusname, "lVirusname");
            this.lVirusname.Name = "lVirusname";
            // 
            // lLBackupPath
            // 
            resources.ApplyResources(this.lLBackupPath, "lLBackupPath");
            this.lLBackupPath.ContextMenuStrip = this.contextMenuBackup1;
            this.lLBackupPath.Name = "lLBackupPath";
            this.lLBackupPath.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // contextMenuBackup1
            // 
            this.contextMenuBackup1.EMLData = null;
            this.contextMenuBackup1.EMLFile = null;
            this.contextMenuBackup1.IsMMC = false;
            this.contextMenuBackup1.MessageId = null;
            this.contextMenuBackup1.Name = "contextMenuBackup1";
            this.contextMenuBackup1.RealFilePath = null;
            this.contextMenuBackup1.ReceiveDate = new System.DateTime(((long)(0)));
            this.contextMenuBackup1.ShowOpenParentFolderMenuItem = false;
            resources.ApplyResources(this.contextMenuBackup1, "contextMenuBackup1");
            // 
            // lBackupPath
            // 
            resources.ApplyResources(this.lBackupPath, "lBackupPath");
            this.lBackupPath.Name = "lBackupPath";
            // 
            // lMessage
            // 
            resources.ApplyResources(this.lMessage, "lMessage");
            this.lMessage.Name = "lMessage";
            // 
            // tBSpamScore
            // 
            this.tBSpamScore.BackColor = System.Drawing.Color.WhiteSmoke;
            this.tBSpamScore.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.tBSpamScore, "tBSpamScore");
            this.tBSpamScore.Name = "tBSpamScore";
            this.tBSpamScore.ReadOnly = true;
            // 
            // lSpamScore
            // 
            resources.ApplyResources(this.lSpamScore, "lSpamScore");
            this.lSpamScore.Name = "lSpamScore";
            // 
            // rTBLogItemProp
            // 
            resources.ApplyResources(this.rTBLogItemProp, "rTBLogItemProp");
            this.rTBLogItemProp.AutoWordSelection = true;
            this.rTBLogItemProp.BackColor = System.Drawing.SystemColors.Control;
            this.rTBLogItemProp.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.rTBLogItemProp.ContextMenuStrip = this.contextMenuStripLogMessage;
            this.rTBLogItemProp.Name = "rTBLogItemProp";
            this.rTBLogItemProp.ReadOnly = true;
            this.rTBLogItemProp.LinkClicked += new System.Windows.Forms.LinkClickedEventHandler(this.linkLabel2_LinkClicked);
            // 
            // contextMenuStripLogMessage
            // 
            this.contextMenuStripLogMessage.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.copyToolStripMenuItem});
            this.contextMenuStripLogMessage.Name = "contextMenuStripLogMessage";
            resources.ApplyResources(this.contextMenuStripLogMessage, "contextMenuStripLogMessage");
            // 
            // copyToolStripMenuItem
            // 
            resources.ApplyResources(this.copyToolStripMenuItem, "copyToolStripMenuItem");
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            this.copyToolStripMenuItem.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
            // 
            // backgroundWorker1
            // 
            this.backgroundWorker1.WorkerSupportsCancellation = true;
            this.backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker1_DoWork);
            this.backgroundWorker1.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker1_RunWorkerCompleted);
            // 
            // LogItemPropsForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabControl1);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.Name = "LogItemPropsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.TopMost = true;
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.LogItemPropsForm_KeyUp);
            this.tabControl1.ResumeLayout(false);
            this.tabPageLogEvent.ResumeLayout(false);
            this.tabPageLogEvent.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.MailIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.VirusIcon)).EndInit();
            this.contextMenuStripLogMessage.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.TextBox tBRcpt;
        private System.Windows.Forms.Label lSender;
        private System.Windows.Forms.TextBox tBSender;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox tBSubject;
        private System.Windows.Forms.Label lSubject;
        private System.Windows.Forms.Label lMailDirection;
        private System.Windows.Forms.TextBox tBMailDirection;
        private System.Windows.Forms.Button bForwardMail;
        private System.Windows.Forms.Button bBackward;
        private System.Windows.Forms.Label lMailSize;
        private System.Windows.Forms.Label lType;
        private System.Windows.Forms.TextBox tBMailsize;
        private System.Windows.Forms.TextBox tBMail;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPageLogEvent;
        private System.Windows.Forms.TextBox tBVirusname;
        private System.Windows.Forms.Label lVirusname;
        private System.Windows.Forms.Label lBackupPath;
        private System.Windows.Forms.Label lMessage;
        private System.Windows.Forms.TextBox tBSpamScore;
        private System.Windows.Forms.Label lSpamScore;
        private System.Windows.Forms.RichTextBox rTBLogItemProp;
        private System.Windows.Forms.PictureBox VirusIcon;
        private System.Windows.Forms.PictureBox MailIcon;
        private System.Windows.Forms.LinkLabel lLBackupPath;
        private System.Windows.Forms.Label lLogTime;
        private System.Windows.Forms.TextBox tBLogTime;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripLogMessage;
        private System.Windows.Forms.ToolStripMenuItem copyToolStripMenuItem;
        private Cysaren.ExchangeServerToolbox.MailSafe.GUI.ContextMenuBackup contextMenuBackup1;
        private System.ComponentModel.BackgroundWorker backgroundWorker1;
    }
}
