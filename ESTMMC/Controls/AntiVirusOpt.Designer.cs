namespace Cysaren.ExchangeServerToolbox.Controls
{
    partial class AntiVirusOpt
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code
        private System.Windows.Forms.CheckBox cBUseVirusScanner;
        private System.Windows.Forms.RadioButton rBNotUseClamAV;
        private System.Windows.Forms.RadioButton rBUseClamAV;
        private Cysaren.Forms.UserControls.SingleLineGroupBox antiVirusBehaviorSingleLineGroupBox;
        private System.Windows.Forms.SplitContainer antiVitusBehaviorSplitContainer;
        private RulesEngine.RuleDialogActionsList rDALAntiVirusRuleActions;
        private RulesEngine.RuleDialogSummeryList ruleDialogSummeryList1;
        private System.Windows.Forms.Label lClamAVVersionValue;
        private System.Windows.Forms.Label lLastClamAVUpdate;
        private System.Windows.Forms.Label lClamAVVersion;
        private System.Windows.Forms.Label lLastClamAVUpdateValue;
        private Cysaren.Forms.UserControls.ButtonLinkControl updateVirusSigButtonLinkControl;
        private Cysaren.Forms.UserControls.ButtonLinkControl testAntiVirusButtonLinkControl;
        private Cysaren.Forms.UserControls.SingleLineGroupBox antiVirusOptionsSingleLineGroupBox;
        private System.Windows.Forms.SplitContainer antiVirusOptionsSplitContainer;
        private System.Windows.Forms.Panel clamAVInfoPanel;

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
                Settings.Default.IncomingRules.ListChanged -= this.IncomingRules_ListChanged;
                Settings.Default.SettingsLoaded -= this.Settings_Default_SettingsLoaded;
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AntiVirusOpt));
            this.antiVitusBehaviorSplitContainer = new System.Windows.Forms.SplitContainer();
            this.rDALAntiVirusRuleActions = new Cysaren.ExchangeServerToolbox.RulesEngine.RuleDialogActionsList();
            this.ruleDialogSummeryList1 = new Cysaren.ExchangeServerToolbox.RulesEngine.RuleDialogSummeryList(this.components);
            this.updateVirusSigButtonLinkControl = new Cysaren.Forms.UserControls.ButtonLinkControl();
            this.testAntiVirusButtonLinkControl = new Cysaren.Forms.UserControls.ButtonLinkControl();
            this.lClamAVVersionValue = new System.Windows.Forms.Label();
            this.lLastClamAVUpdateValue = new System.Windows.Forms.Label();
            this.lLastClamAVUpdate = new System.Windows.Forms.Label();
            this.lClamAVVersion = new System.Windows.Forms.Label();
            this.antiVirusBehaviorSingleLineGroupBox = new Cysaren.Forms.UserControls.SingleLineGroupBox();
            this.rBNotUseClamAV = new System.Windows.Forms.RadioButton();
            this.rBUseClamAV = new System.Windows.Forms.RadioButton();
            this.cBUseVirusScanner = new System.Windows.Forms.CheckBox();
            this.antiVirusOptionsSingleLineGroupBox = new Cysaren.Forms.UserControls.SingleLineGroupBox();
            this.antiVirusOptionsSplitContainer = new System.Windows.Forms.SplitContainer();
            this.clamAVInfoPanel = new System.Windows.Forms.Panel();
            this.ContentPanel.SuspendLayout();
            this.antiVitusBehaviorSplitContainer.Panel1.SuspendLayout();
            this.antiVitusBehaviorSplitContainer.Panel2.SuspendLayout();
            this.antiVitusBehaviorSplitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.rDALAntiVirusRuleActions)).BeginInit();
            this.antiVirusBehaviorSingleLineGroupBox.SuspendLayout();
            this.antiVirusOptionsSingleLineGroupBox.SuspendLayout();
            this.antiVirusOptionsSplitContainer.Panel1.SuspendLayout();
            this.antiVirusOptionsSplitContainer.Panel2.SuspendLayout();
            this.antiVirusOptionsSplitContainer.SuspendLayout();
            this.clamAVInfoPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // ContentPanel
            // 
            this.ContentPanel.Controls.Add(this.antiVirusBehaviorSingleLineGroupBox);
            this.ContentPanel.Controls.Add(this.antiVirusOptionsSingleLineGroupBox);
            this.ContentPanel.Controls.Add(this.cBUseVirusScanner);
            resources.ApplyResources(this.ContentPanel, "ContentPanel");
            // 
            // antiVitusBehaviorSplitContainer
            // 
            resources.ApplyResources(this.antiVitusBehaviorSplitContainer, "antiVitusBehaviorSplitContainer");
            this.antiVitusBehaviorSplitContainer.Name = "antiVitusBehaviorSplitContainer";
            // 
            // antiVitusBehaviorSplitContainer.Panel1
            // 
            this.antiVitusBehaviorSplitContainer.Panel1.Controls.Add(this.rDALAntiVirusRuleActions);
            // 
            // antiVitusBehaviorSplitContainer.Panel2
            // 
            this.antiVitusBehaviorSplitContainer.Panel2.Controls.Add(this.ruleDialogSummeryList1);
            this.antiVitusBehaviorSplitContainer.TabStop = false;
            // 
            // rDALAntiVirusRuleActions
            // 
            this.rDALAntiVirusRuleActions.AlternateRowBackColor = System.Drawing.Color.WhiteSmoke;
            this.rDALAntiVirusRuleActions.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.rDALAntiVirusRuleActions.CheckBoxes = true;
            this.rDALAntiVirusRuleActions.CheckedAspectName = "Used";
            resources.ApplyResources(this.rDALAntiVirusRuleActions, "rDALAntiVirusRuleActions");
            this.rDALAntiVirusRuleActions.FullRowSelect = true;
            this.rDALAntiVirusRuleActions.HeaderMaximumHeight = 0;
            this.rDALAntiVirusRuleActions.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.rDALAntiVirusRuleActions.HideSelection = false;
            this.rDALAntiVirusRuleActions.IsSearchOnSortColumn = false;
            this.rDALAntiVirusRuleActions.MultiSelect = false;
            this.rDALAntiVirusRuleActions.Name = "rDALAntiVirusRuleActions";
            this.rDALAntiVirusRuleActions.NonModifyingActionsOnly = false;
            this.rDALAntiVirusRuleActions.OwnerDraw = true;
            this.rDALAntiVirusRuleActions.Rule = null;
            this.rDALAntiVirusRuleActions.ShowGroups = false;
            this.rDALAntiVirusRuleActions.ShowItemToolTips = true;
            this.rDALAntiVirusRuleActions.SummaryList = this.ruleDialogSummeryList1;
            this.rDALAntiVirusRuleActions.UseAlternatingBackColors = true;
            this.rDALAntiVirusRuleActions.UseCompatibleStateImageBehavior = false;
            this.rDALAntiVirusRuleActions.UseOverlays = false;
            this.rDALAntiVirusRuleActions.View = System.Windows.Forms.View.Details;
            this.rDALAntiVirusRuleActions.DataChanged += new Cysaren.ExchangeServerToolbox.RulesEngine.ConditionActionEventHandler(this.RuleDialogConditionAndActionsListBase_DataChanged);
            // 
            // ruleDialogSummeryList1
            // 
            this.ruleDialogSummeryList1.BackColor = System.Drawing.Color.Transparent;
            this.ruleDialogSummeryList1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.ruleDialogSummeryList1, "ruleDialogSummeryList1");
            this.ruleDialogSummeryList1.Name = "ruleDialogSummeryList1";
            this.ruleDialogSummeryList1.Rule = null;
            this.ruleDialogSummeryList1.SelectedItem = null;
            this.ruleDialogSummeryList1.DataChanged += new Cysaren.ExchangeServerToolbox.RulesEngine.ConditionActionEventHandler(this.RuleDialogConditionAndActionsListBase_DataChanged);
            // 
            // updateVirusSigButtonLinkControl
            // 
            this.updateVirusSigButtonLinkControl.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.updateVirusSigButtonLinkControl, "updateVirusSigButtonLinkControl");
            this.updateVirusSigButtonLinkControl.Image = ((System.Drawing.Image)(resources.GetObject("updateVirusSigButtonLinkControl.Image")));
            this.updateVirusSigButtonLinkControl.Name = "updateVirusSigButtonLinkControl";
            this.updateVirusSigButtonLinkControl.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.UpdateVirusSigButtonLinkControl_LinkClicked);
            // 
            // testAntiVirusButtonLinkControl
            // 
            this.testAntiVirusButtonLinkControl.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.testAntiVirusButtonLinkControl, "testAntiVirusButtonLinkControl");
            this.testAntiVirusButtonLinkControl.Image = ((System.Drawing.Image)(resources.GetObject("testAntiVirusButtonLinkControl.Image")));
            this.testAntiVirusButtonLinkControl.Name = "testAntiVirusButtonLinkControl";
            this.testAntiVirusButtonLinkControl.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.TestVirusScanner_Click);
            // 
            // lClamAVVersionValue
            // 
            resources.ApplyResources(this.lClamAVVersionValue, "lClamAVVersionValue");
            this.lClamAVVersionValue.Name = "lClamAVVersionValue";
            // 
            // lLastClamAVUpdateValue
            // 
            resources.ApplyResources(this.lLastClamAVUpdateValue, "lLastClamAVUpdateValue");
            this.lLastClamAVUpdateValue.Name = "lLastClamAVUpdateValue";
            // 
            // lLastClamAVUpdate
            // 
            resources.ApplyResources(this.lLastClamAVUpdate, "lLastClamAVUpdate");
            this.lLastClamAVUpdate.Name = "lLastClamAVUpdate";
            // 
            // lClamAVVersion
            // 
            resources.ApplyResources(this.lClamAVVersion, "lClamAVVersion");
            this.lClamAVVersion.Name = "lClamAVVersion";
            // 
            // antiVirusBehaviorSingleLineGroupBox
            // 
            this.antiVirusBehaviorSingleLineGroupBox.Controls.Add(this.antiVitusBehaviorSplitContainer);
            this.antiVirusBehaviorSingleLineGroupBox.DefaultGroupboxDraw = false;
            resources.ApplyResources(this.antiVirusBehaviorSingleLineGroupBox, "antiVirusBehaviorSingleLineGroupBox");
            this.antiVirusBehaviorSingleLineGroupBox.LeadingLineLength = 0;
            this.antiVirusBehaviorSingleLineGroupBox.LineColor = System.Drawing.Color.DarkGray;
            this.antiVirusBehaviorSingleLineGroupBox.MinimumSize = new System.Drawing.Size(100, 136);
            this.antiVirusBehaviorSingleLineGroupBox.Name = "antiVirusBehaviorSingleLineGroupBox";
            this.antiVirusBehaviorSingleLineGroupBox.TabStop = false;
            this.antiVirusBehaviorSingleLineGroupBox.TitleColor = System.Drawing.Color.Black;
            this.antiVirusBehaviorSingleLineGroupBox.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            // 
            // rBNotUseClamAV
            // 
            resources.ApplyResources(this.rBNotUseClamAV, "rBNotUseClamAV");
            this.rBNotUseClamAV.Name = "rBNotUseClamAV";
            this.rBNotUseClamAV.TabStop = true;
            this.toolTip1.SetToolTip(this.rBNotUseClamAV, resources.GetString("rBNotUseClamAV.ToolTip"));
            this.rBNotUseClamAV.UseVisualStyleBackColor = true;
            this.rBNotUseClamAV.Click += new System.EventHandler(this.rBUseClamAV_Click);
            // 
            // rBUseClamAV
            // 
            resources.ApplyResources(this.rBUseClamAV, "rBUseClamAV");
            this.rBUseClamAV.Checked = true;
            this.rBUseClamAV.Name = "rBUseClamAV";
            this.rBUseClamAV.TabStop = true;
            this.toolTip1.SetToolTip(this.rBUseClamAV, resources.GetString("rBUseClamAV.ToolTip"));
            this.rBUseClamAV.UseVisualStyleBackColor = true;
            this.rBUseClamAV.Click += new System.EventHandler(this.rBUseClamAV_Click);
            // 
            // cBUseVirusScanner
            // 
            resources.ApplyResources(this.cBUseVirusScanner, "cBUseVirusScanner");
            this.cBUseVirusScanner.Checked = true;
            this.cBUseVirusScanner.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cBUseVirusScanner.Name = "cBUseVirusScanner";
            this.toolTip1.SetToolTip(this.cBUseVirusScanner, resources.GetString("cBUseVirusScanner.ToolTip"));
            this.cBUseVirusScanner.UseVisualStyleBackColor = true;
            this.cBUseVirusScanner.CheckStateChanged += new System.EventHandler(this.VirusScannerCheckBox_CheckStateChanged);
            // 
            // antiVirusOptionsSingleLineGroupBox
            // 
            this.antiVirusOptionsSingleLineGroupBox.Controls.Add(this.antiVirusOptionsSplitContainer);
            this.antiVirusOptionsSingleLineGroupBox.DefaultGroupboxDraw = false;
            resources.ApplyResources(this.antiVirusOptionsSingleLineGroupBox, "antiVirusOptionsSingleLineGroupBox");
            this.antiVirusOptionsSingleLineGroupBox.LeadingLineLength = 0;
            this.antiVirusOptionsSingleLineGroupBox.LineColor = System.Drawing.Color.DarkGray;
            this.antiVirusOptionsSingleLineGroupBox.Name = "antiVirusOptionsSingleLineGroupBox";
            this.antiVirusOptionsSingleLineGroupBox.TabStop = false;
            this.antiVirusOptionsSingleLineGroupBox.TitleColor = System.Drawing.Color.Black;
            this.antiVirusOptionsSingleLineGroupBox.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            // 
            // antiVirusOptionsSplitContainer
            // 
            resources.ApplyResources(this.antiVirusOptionsSplitContainer, "antiVirusOptionsSplitContainer");
            this.antiVirusOptionsSplitContainer.Name = "antiVirusOptionsSplitContainer";
            // 
            // antiVirusOptionsSplitContainer.Panel1
            // 
            this.antiVirusOptionsSplitContainer.Panel1.Controls.Add(this.clamAVInfoPanel);
            this.antiVirusOptionsSplitContainer.Panel1.Controls.Add(this.updateVirusSigButtonLinkControl);
            this.antiVirusOptionsSplitContainer.Panel1.Controls.Add(this.rBUseClamAV);
            // 
            // antiVirusOptionsSplitContainer.Panel2
            // 
            this.antiVirusOptionsSplitContainer.Panel2.Controls.Add(this.testAntiVirusButtonLinkControl);
            this.antiVirusOptionsSplitContainer.Panel2.Controls.Add(this.rBNotUseClamAV);
            this.antiVirusOptionsSplitContainer.TabStop = false;
            // 
            // clamAVInfoPanel
            // 
            this.clamAVInfoPanel.Controls.Add(this.lClamAVVersion);
            this.clamAVInfoPanel.Controls.Add(this.lLastClamAVUpdate);
            this.clamAVInfoPanel.Controls.Add(this.lClamAVVersionValue);
            this.clamAVInfoPanel.Controls.Add(this.lLastClamAVUpdateValue);
            resources.ApplyResources(this.clamAVInfoPanel, "clamAVInfoPanel");
            this.clamAVInfoPanel.Name = "clamAVInfoPanel";
            // 
            // AntiVirusOpt
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.MinimumSize = new System.Drawing.Size(397, 208);
            this.Name = "AntiVirusOpt";
            this.ContentPanel.ResumeLayout(false);
            this.ContentPanel.PerformLayout();
            this.antiVitusBehaviorSplitContainer.Panel1.ResumeLayout(false);
            this.antiVitusBehaviorSplitContainer.Panel2.ResumeLayout(false);
            this.antiVitusBehaviorSplitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.rDALAntiVirusRuleActions)).EndInit();
            this.antiVirusBehaviorSingleLineGroupBox.ResumeLayout(false);
            this.antiVirusOptionsSingleLineGroupBox.ResumeLayout(false);
            this.antiVirusOptionsSplitContainer.Panel1.ResumeLayout(false);
            this.antiVirusOptionsSplitContainer.Panel1.PerformLayout();
            this.antiVirusOptionsSplitContainer.Panel2.ResumeLayout(false);
            this.antiVirusOptionsSplitContainer.ResumeLayout(false);
            this.clamAVInfoPanel.ResumeLayout(false);
            this.clamAVInfoPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #endregion
    }
}
