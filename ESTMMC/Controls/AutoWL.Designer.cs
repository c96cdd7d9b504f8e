namespace Cysaren.ExchangeServerToolbox.Controls
{
    partial class AutoWL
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AutoWL));
            this.autoWhitelistgroupBox = new Cysaren.Forms.UserControls.SingleLineGroupBox();
            this.tableLayoutPanelAWL = new System.Windows.Forms.TableLayoutPanel();
            this.autoWhitelistSearchableListBox = new Cysaren.Forms.SearchableControls.SearchableListBox();
            this.autoWhitelistbindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.refreshButtonLinkControl = new Cysaren.Forms.UserControls.ButtonLinkControl();
            this.unwhiteListGroupBox = new Cysaren.Forms.UserControls.SingleLineGroupBox();
            this.tableLayoutPanelUnwhitelist = new System.Windows.Forms.TableLayoutPanel();
            this.unwhiteListsearchableListBox = new Cysaren.Forms.SearchableControls.SearchableListBox();
            this.unwhiteListbindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.imageLabel1 = new Cysaren.ExchangeServerToolbox.MMC3.NodeControls.ImageLabel();
            this.autoReplyGroupBox = new Cysaren.Forms.UserControls.SingleLineGroupBox();
            this.tableLayoutPanelReplies = new System.Windows.Forms.TableLayoutPanel();
            this.imageLabel2 = new Cysaren.ExchangeServerToolbox.MMC3.NodeControls.ImageLabel();
            this.autoWLException_ExRichTextBox = new Cysaren.Forms.SearchableControls.SearchableTextBox();
            this.addRCPTOutToWL_checkBox = new System.Windows.Forms.CheckBox();
            this.tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
            this.ContentPanel.SuspendLayout();
            this.autoWhitelistgroupBox.SuspendLayout();
            this.tableLayoutPanelAWL.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.autoWhitelistbindingSource)).BeginInit();
            this.unwhiteListGroupBox.SuspendLayout();
            this.tableLayoutPanelUnwhitelist.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.unwhiteListbindingSource)).BeginInit();
            this.autoReplyGroupBox.SuspendLayout();
            this.tableLayoutPanelReplies.SuspendLayout();
            this.tableLayoutPanelMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // ContentPanel
            // 
            this.ContentPanel.Controls.Add(this.tableLayoutPanelMain);
            resources.ApplyResources(this.ContentPanel, "ContentPanel");
            // 
            // autoWhitelistgroupBox
            // 
            this.autoWhitelistgroupBox.Controls.Add(this.tableLayoutPanelAWL);
            this.autoWhitelistgroupBox.DefaultGroupboxDraw = false;
            resources.ApplyResources(this.autoWhitelistgroupBox, "autoWhitelistgroupBox");
            this.autoWhitelistgroupBox.LeadingLineLength = 0;
            this.autoWhitelistgroupBox.LineColor = System.Drawing.Color.DarkGray;
            this.autoWhitelistgroupBox.Name = "autoWhitelistgroupBox";
            this.tableLayoutPanelMain.SetRowSpan(this.autoWhitelistgroupBox, 2);
            this.autoWhitelistgroupBox.TabStop = false;
            this.autoWhitelistgroupBox.TitleColor = System.Drawing.Color.Black;
            this.autoWhitelistgroupBox.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            // 
            // tableLayoutPanelAWL
            // 
            resources.ApplyResources(this.tableLayoutPanelAWL, "tableLayoutPanelAWL");
            this.tableLayoutPanelAWL.Controls.Add(this.autoWhitelistSearchableListBox, 0, 0);
            this.tableLayoutPanelAWL.Controls.Add(this.refreshButtonLinkControl, 0, 1);
            this.tableLayoutPanelAWL.Name = "tableLayoutPanelAWL";
            // 
            // autoWhitelistSearchableListBox
            // 
            this.autoWhitelistSearchableListBox.AllowDelete = true;
            this.autoWhitelistSearchableListBox.AllowPaste = false;
            this.autoWhitelistSearchableListBox.BackColor = System.Drawing.Color.WhiteSmoke;
            this.autoWhitelistSearchableListBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.autoWhitelistSearchableListBox.DataSource = this.autoWhitelistbindingSource;
            resources.ApplyResources(this.autoWhitelistSearchableListBox, "autoWhitelistSearchableListBox");
            this.autoWhitelistSearchableListBox.FormattingEnabled = true;
            this.autoWhitelistSearchableListBox.Name = "autoWhitelistSearchableListBox";
            this.autoWhitelistSearchableListBox.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            // 
            // refreshButtonLinkControl
            // 
            this.refreshButtonLinkControl.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.refreshButtonLinkControl, "refreshButtonLinkControl");
            this.refreshButtonLinkControl.Image = ((System.Drawing.Image)(resources.GetObject("refreshButtonLinkControl.Image")));
            this.refreshButtonLinkControl.Name = "refreshButtonLinkControl";
            this.refreshButtonLinkControl.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.refreshButtonLinkControl_LinkClicked);
            // 
            // unwhiteListGroupBox
            // 
            this.unwhiteListGroupBox.Controls.Add(this.tableLayoutPanelUnwhitelist);
            this.unwhiteListGroupBox.DefaultGroupboxDraw = false;
            resources.ApplyResources(this.unwhiteListGroupBox, "unwhiteListGroupBox");
            this.unwhiteListGroupBox.LeadingLineLength = 0;
            this.unwhiteListGroupBox.LineColor = System.Drawing.Color.DarkGray;
            this.unwhiteListGroupBox.Name = "unwhiteListGroupBox";
            this.unwhiteListGroupBox.TabStop = false;
            this.unwhiteListGroupBox.TitleColor = System.Drawing.Color.Black;
            this.unwhiteListGroupBox.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            // 
            // tableLayoutPanelUnwhitelist
            // 
            resources.ApplyResources(this.tableLayoutPanelUnwhitelist, "tableLayoutPanelUnwhitelist");
            this.tableLayoutPanelUnwhitelist.Controls.Add(this.unwhiteListsearchableListBox, 0, 0);
            this.tableLayoutPanelUnwhitelist.Controls.Add(this.imageLabel1, 0, 1);
            this.tableLayoutPanelUnwhitelist.Name = "tableLayoutPanelUnwhitelist";
            // 
            // unwhiteListsearchableListBox
            // 
            this.unwhiteListsearchableListBox.AllowDelete = true;
            this.unwhiteListsearchableListBox.AllowPaste = false;
            this.unwhiteListsearchableListBox.BackColor = System.Drawing.Color.WhiteSmoke;
            this.unwhiteListsearchableListBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.unwhiteListsearchableListBox.DataSource = this.unwhiteListbindingSource;
            resources.ApplyResources(this.unwhiteListsearchableListBox, "unwhiteListsearchableListBox");
            this.unwhiteListsearchableListBox.FormattingEnabled = true;
            this.unwhiteListsearchableListBox.Name = "unwhiteListsearchableListBox";
            this.unwhiteListsearchableListBox.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            // 
            // imageLabel1
            // 
            this.imageLabel1.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.imageLabel1, "imageLabel1");
            this.imageLabel1.Image = ((System.Drawing.Image)(resources.GetObject("imageLabel1.Image")));
            this.imageLabel1.Name = "imageLabel1";
            // 
            // autoReplyGroupBox
            // 
            this.autoReplyGroupBox.Controls.Add(this.tableLayoutPanelReplies);
            this.autoReplyGroupBox.DefaultGroupboxDraw = false;
            resources.ApplyResources(this.autoReplyGroupBox, "autoReplyGroupBox");
            this.autoReplyGroupBox.LeadingLineLength = 0;
            this.autoReplyGroupBox.LineColor = System.Drawing.Color.DarkGray;
            this.autoReplyGroupBox.Name = "autoReplyGroupBox";
            this.autoReplyGroupBox.TabStop = false;
            this.autoReplyGroupBox.TitleColor = System.Drawing.Color.Black;
            this.autoReplyGroupBox.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            // 
            // tableLayoutPanelReplies
            // 
            resources.ApplyResources(this.tableLayoutPanelReplies, "tableLayoutPanelReplies");
            this.tableLayoutPanelReplies.Controls.Add(this.imageLabel2, 0, 1);
            this.tableLayoutPanelReplies.Controls.Add(this.autoWLException_ExRichTextBox, 0, 0);
            this.tableLayoutPanelReplies.Name = "tableLayoutPanelReplies";
            // 
            // imageLabel2
            // 
            this.imageLabel2.BackColor = System.Drawing.Color.Transparent;
            this.imageLabel2.Image = ((System.Drawing.Image)(resources.GetObject("imageLabel2.Image")));
            resources.ApplyResources(this.imageLabel2, "imageLabel2");
            this.imageLabel2.Name = "imageLabel2";
            // 
            // autoWLException_ExRichTextBox
            // 
            this.autoWLException_ExRichTextBox.AcceptsReturn = true;
            this.autoWLException_ExRichTextBox.AcceptsTab = true;
            this.autoWLException_ExRichTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.autoWLException_ExRichTextBox, "sRTBAutoWLExceptions");
            this.autoWLException_ExRichTextBox.HideSelection = false;
            this.autoWLException_ExRichTextBox.Name = "sRTBAutoWLExceptions";
            this.autoWLException_ExRichTextBox.OriginalSelectionStart = 0;
            // 
            // addRCPTOutToWL_checkBox
            // 
            resources.ApplyResources(this.addRCPTOutToWL_checkBox, "cBAddRCPTOutToWL");
            this.addRCPTOutToWL_checkBox.Checked = true;
            this.addRCPTOutToWL_checkBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.tableLayoutPanelMain.SetColumnSpan(this.addRCPTOutToWL_checkBox, 2);
            this.addRCPTOutToWL_checkBox.Name = "cBAddRCPTOutToWL";
            this.toolTip1.SetToolTip(this.addRCPTOutToWL_checkBox, resources.GetString("cBAddRCPTOutToWL.ToolTip"));
            this.addRCPTOutToWL_checkBox.UseVisualStyleBackColor = true;
            this.addRCPTOutToWL_checkBox.CheckedChanged += new System.EventHandler(this.addRCPTOutToWL_checkBox_CheckedChanged);
            // 
            // tableLayoutPanelMain
            // 
            resources.ApplyResources(this.tableLayoutPanelMain, "tableLayoutPanelMain");
            this.tableLayoutPanelMain.Controls.Add(this.autoReplyGroupBox, 1, 2);
            this.tableLayoutPanelMain.Controls.Add(this.unwhiteListGroupBox, 1, 1);
            this.tableLayoutPanelMain.Controls.Add(this.autoWhitelistgroupBox, 0, 1);
            this.tableLayoutPanelMain.Controls.Add(this.addRCPTOutToWL_checkBox, 0, 0);
            this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
            // 
            // AutoWL
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.MinimumSize = new System.Drawing.Size(500, 297);
            this.Name = "AutoWL";
            this.ContentPanel.ResumeLayout(false);
            this.autoWhitelistgroupBox.ResumeLayout(false);
            this.tableLayoutPanelAWL.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.autoWhitelistbindingSource)).EndInit();
            this.unwhiteListGroupBox.ResumeLayout(false);
            this.tableLayoutPanelUnwhitelist.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.unwhiteListbindingSource)).EndInit();
            this.autoReplyGroupBox.ResumeLayout(false);
            this.tableLayoutPanelReplies.ResumeLayout(false);
            this.tableLayoutPanelReplies.PerformLayout();
            this.tableLayoutPanelMain.ResumeLayout(false);
            this.tableLayoutPanelMain.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.CheckBox addRCPTOutToWL_checkBox;
        private Cysaren.Forms.SearchableControls.SearchableTextBox autoWLException_ExRichTextBox;
        private Cysaren.Forms.SearchableControls.SearchableListBox autoWhitelistSearchableListBox;
        private System.Windows.Forms.BindingSource autoWhitelistbindingSource;
        private Cysaren.Forms.SearchableControls.SearchableListBox unwhiteListsearchableListBox;
        private System.Windows.Forms.BindingSource unwhiteListbindingSource;
        private Cysaren.Forms.UserControls.SingleLineGroupBox autoWhitelistgroupBox;
        private Cysaren.Forms.UserControls.SingleLineGroupBox unwhiteListGroupBox;
        private Cysaren.Forms.UserControls.SingleLineGroupBox autoReplyGroupBox;
        private Cysaren.Forms.UserControls.ButtonLinkControl refreshButtonLinkControl;
        private Cysaren.ExchangeServerToolbox.MMC3.NodeControls.ImageLabel imageLabel1;
        private Cysaren.ExchangeServerToolbox.MMC3.NodeControls.ImageLabel imageLabel2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelMain;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelReplies;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelUnwhitelist;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelAWL;
    }
}
