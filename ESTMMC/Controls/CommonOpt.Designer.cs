namespace Cysaren.ExchangeServerToolbox.Controls
{
    using System.ComponentModel;
    using System.Windows.Forms;
    using Cysaren.ExchangeServerToolbox.Properties;
    using Cysaren.Forms.UserControls;


    [ToolboxItem(false)]
    public sealed partial class CommonOpt : ESTUserControlBase
    {
        #region Methods
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && _Components != null)
            {
                _Components.Dispose();
            }

            base.Dispose(disposing);
        }


        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(CommonOpt));
            this.saveFileDialog = new SaveFileDialog();
            this.openFileDialog = new OpenFileDialog();
            this.gBImpExpSettings = new SingleLineGroupBox();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.buttonLinkControlExportSettings = new ButtonLinkControl();
            this.buttonLinkControlImportSettings = new ButtonLinkControl();
            this.rBGLogLevel = new RadioButtonGroup();
            this.tableLayoutPanelLog = new TableLayoutPanel();
            this.rBMailFlow = new RadioButton();
            this.rBDetailed = new RadioButton();
            this.errorsAndWarningsRadioButton = new RadioButton();
            this.rBMailFolowAndBackup = new RadioButton();
            this.diagnosticsGB = new SingleLineGroupBox();
            this.tableLayoutPanelDiagnose = new TableLayoutPanel();
            this.buttonLinkControlSendTestMail = new ButtonLinkControl();
            this.panelTo = new Panel();
            this.lTo = new Label();
            this.panelAdMail = new Panel();
            this.adMailAddressesComboBox = new Cysaren.ActiveDirectory.ADMailAddressesComboBox();
            this.externalIPAddresses1 = new Cysaren.ExchangeServerToolbox.UserControls.ExternalIPAddresses();
            this.tableLayoutPanelMain = new TableLayoutPanel();
            ContentPanel.SuspendLayout();
            this.gBImpExpSettings.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.rBGLogLevel.SuspendLayout();
            this.tableLayoutPanelLog.SuspendLayout();
            this.diagnosticsGB.SuspendLayout();
            this.tableLayoutPanelDiagnose.SuspendLayout();
            this.panelTo.SuspendLayout();
            this.panelAdMail.SuspendLayout();
            this.tableLayoutPanelMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // ContentPanel
            // 
            ContentPanel.Controls.Add(this.tableLayoutPanelMain);
            resources.ApplyResources(ContentPanel, "ContentPanel");
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.FileName = "ExchangeServerToolbox.zip";
            resources.ApplyResources(this.saveFileDialog, "saveFileDialog");
            // 
            // openFileDialog
            // 
            this.openFileDialog.FileName = "ExchangeServerToolbox.zip";
            resources.ApplyResources(this.openFileDialog, "openFileDialog");
            // 
            // gBImpExpSettings
            // 
            this.gBImpExpSettings.BackColor = System.Drawing.Color.Transparent;
            this.gBImpExpSettings.Controls.Add(this.tableLayoutPanel1);
            this.gBImpExpSettings.DefaultGroupboxDraw = false;
            resources.ApplyResources(this.gBImpExpSettings, "gBImpExpSettings");
            this.gBImpExpSettings.LeadingLineLength = 0;
            this.gBImpExpSettings.LineColor = System.Drawing.Color.DarkGray;
            this.gBImpExpSettings.Name = "gBImpExpSettings";
            this.gBImpExpSettings.TabStop = false;
            this.gBImpExpSettings.TitleColor = System.Drawing.Color.Black;
            this.gBImpExpSettings.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.buttonLinkControlExportSettings, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.buttonLinkControlImportSettings, 1, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // buttonLinkControlExportSettings
            // 
            this.buttonLinkControlExportSettings.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.buttonLinkControlExportSettings, "buttonLinkControlExportSettings");
            this.buttonLinkControlExportSettings.Image = ((System.Drawing.Image)(resources.GetObject("buttonLinkControlExportSettings.Image")));
            this.buttonLinkControlExportSettings.Name = "buttonLinkControlExportSettings";
            this.buttonLinkControlExportSettings.LinkClicked += new LinkLabelLinkClickedEventHandler(this.OnExportSettings);
            // 
            // buttonLinkControlImportSettings
            // 
            this.buttonLinkControlImportSettings.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.buttonLinkControlImportSettings, "buttonLinkControlImportSettings");
            this.buttonLinkControlImportSettings.Image = ((System.Drawing.Image)(resources.GetObject("buttonLinkControlImportSettings.Image")));
            this.buttonLinkControlImportSettings.Name = "buttonLinkControlImportSettings";
            this.buttonLinkControlImportSettings.LinkClicked += new LinkLabelLinkClickedEventHandler(this.OnImportSettings);
            // 
            // rBGLogLevel
            // 
            this.rBGLogLevel.BackColor = System.Drawing.Color.Transparent;
            this.rBGLogLevel.Controls.Add(this.tableLayoutPanelLog);
            this.rBGLogLevel.DefaultGroupboxDraw = false;
            resources.ApplyResources(this.rBGLogLevel, "rBGLogLevel");
            this.rBGLogLevel.LeadingLineLength = 0;
            this.rBGLogLevel.LineColor = System.Drawing.Color.DarkGray;
            this.rBGLogLevel.Name = "rBGLogLevel";
            this.rBGLogLevel.SelectedRadioButtonIndex = -1;
            this.rBGLogLevel.TabStop = false;
            this.rBGLogLevel.TitleColor = System.Drawing.Color.Black;
            this.rBGLogLevel.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rBGLogLevel.UseRadioButtonTagAsIndex = false;
            this.rBGLogLevel.SelectedRadioButtonIndexChanged += new System.EventHandler(this.OnRadioButtonLogLevelIndexChanged);
            // 
            // tableLayoutPanelLog
            // 
            resources.ApplyResources(this.tableLayoutPanelLog, "tableLayoutPanelLog");
            this.tableLayoutPanelLog.Controls.Add(this.rBMailFlow, 1, 0);
            this.tableLayoutPanelLog.Controls.Add(this.rBDetailed, 3, 0);
            this.tableLayoutPanelLog.Controls.Add(this.errorsAndWarningsRadioButton, 0, 0);
            this.tableLayoutPanelLog.Controls.Add(this.rBMailFolowAndBackup, 2, 0);
            this.tableLayoutPanelLog.Name = "tableLayoutPanelLog";
            // 
            // rBMailFlow
            // 
            resources.ApplyResources(this.rBMailFlow, "rBMailFlow");
            this.rBMailFlow.Name = "rBMailFlow";
            this.rBMailFlow.Tag = Cysaren.ComponentModel.LogLevel.MailFlow;
            this.toolTip1.SetToolTip(this.rBMailFlow, resources.GetString("rBMailFlow.ToolTip"));
            this.rBMailFlow.UseVisualStyleBackColor = true;
            // 
            // rBDetailed
            // 
            resources.ApplyResources(this.rBDetailed, "rBDetailed");
            this.rBDetailed.Name = "rBDetailed";
            this.rBDetailed.Tag = Cysaren.ComponentModel.LogLevel.Detailed;
            this.toolTip1.SetToolTip(this.rBDetailed, resources.GetString("rBDetailed.ToolTip"));
            this.rBDetailed.UseVisualStyleBackColor = true;
            // 
            // errorsAndWarningsRadioButton
            // 
            resources.ApplyResources(this.errorsAndWarningsRadioButton, "errorsAndWarningsRadioButton");
            this.errorsAndWarningsRadioButton.Name = "errorsAndWarningsRadioButton";
            this.errorsAndWarningsRadioButton.TabStop = true;
            this.errorsAndWarningsRadioButton.Tag = "ErrorsAndWarnings";
            this.errorsAndWarningsRadioButton.UseVisualStyleBackColor = true;
            // 
            // rBMailFolowAndBackup
            // 
            this.rBMailFolowAndBackup.Checked = true;
            resources.ApplyResources(this.rBMailFolowAndBackup, "rBMailFolowAndBackup");
            this.rBMailFolowAndBackup.Name = "rBMailFolowAndBackup";
            this.rBMailFolowAndBackup.TabStop = true;
            this.rBMailFolowAndBackup.Tag = Cysaren.ComponentModel.LogLevel.Info;
            this.toolTip1.SetToolTip(this.rBMailFolowAndBackup, resources.GetString("rBMailFolowAndBackup.ToolTip"));
            this.rBMailFolowAndBackup.UseVisualStyleBackColor = true;
            // 
            // diagnosticsGB
            // 
            this.diagnosticsGB.BackColor = System.Drawing.Color.Transparent;
            this.diagnosticsGB.Controls.Add(this.tableLayoutPanelDiagnose);
            this.diagnosticsGB.DefaultGroupboxDraw = false;
            resources.ApplyResources(this.diagnosticsGB, "diagnosticsGB");
            this.diagnosticsGB.LeadingLineLength = 0;
            this.diagnosticsGB.LineColor = System.Drawing.Color.DarkGray;
            this.diagnosticsGB.Name = "diagnosticsGB";
            this.diagnosticsGB.TabStop = false;
            this.diagnosticsGB.TitleColor = System.Drawing.Color.Black;
            this.diagnosticsGB.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            // 
            // tableLayoutPanelDiagnose
            // 
            resources.ApplyResources(this.tableLayoutPanelDiagnose, "tableLayoutPanelDiagnose");
            this.tableLayoutPanelDiagnose.Controls.Add(this.buttonLinkControlSendTestMail, 2, 0);
            this.tableLayoutPanelDiagnose.Controls.Add(this.panelTo, 0, 0);
            this.tableLayoutPanelDiagnose.Controls.Add(this.panelAdMail, 1, 0);
            this.tableLayoutPanelDiagnose.Name = "tableLayoutPanelDiagnose";
            // 
            // buttonLinkControlSendTestMail
            // 
            this.buttonLinkControlSendTestMail.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.buttonLinkControlSendTestMail, "buttonLinkControlSendTestMail");
            this.buttonLinkControlSendTestMail.Image = ((System.Drawing.Image)(resources.GetObject("buttonLinkControlSendTestMail.Image")));
            this.buttonLinkControlSendTestMail.Name = "buttonLinkControlSendTestMail";
            this.buttonLinkControlSendTestMail.LinkClicked += new LinkLabelLinkClickedEventHandler(this.OnSendTestMail);
            // 
            // panelTo
            // 
            this.panelTo.Controls.Add(this.lTo);
            resources.ApplyResources(this.panelTo, "panelTo");
            this.panelTo.Name = "panelTo";
            // 
            // lTo
            // 
            resources.ApplyResources(this.lTo, "lTo");
            this.lTo.Name = "lTo";
            // 
            // panelAdMail
            // 
            this.panelAdMail.Controls.Add(this.adMailAddressesComboBox);
            resources.ApplyResources(this.panelAdMail, "panelAdMail");
            this.panelAdMail.Name = "panelAdMail";
            // 
            // adMailAddressesComboBox
            // 
            this.adMailAddressesComboBox.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            this.adMailAddressesComboBox.AutoCompleteSource = AutoCompleteSource.ListItems;
            this.adMailAddressesComboBox.BackColor = System.Drawing.Color.White;
            this.adMailAddressesComboBox.DropDownWidthAutoAdjust = false;
            this.adMailAddressesComboBox.FlatStyleBordered = true;
            this.adMailAddressesComboBox.FormattingEnabled = true;
            resources.ApplyResources(this.adMailAddressesComboBox, "adMailAddressesComboBox");
            this.adMailAddressesComboBox.Name = "adMailAddressesComboBox";
            // 
            // externalIPAddresses1
            // 
            this.externalIPAddresses1.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.externalIPAddresses1, "externalIPAddresses1");
            this.externalIPAddresses1.IpAddresses = "";
            this.externalIPAddresses1.Name = "externalIPAddresses1";
            // 
            // tableLayoutPanelMain
            // 
            resources.ApplyResources(this.tableLayoutPanelMain, "tableLayoutPanelMain");
            this.tableLayoutPanelMain.Controls.Add(this.externalIPAddresses1, 0, 0);
            this.tableLayoutPanelMain.Controls.Add(this.gBImpExpSettings, 0, 3);
            this.tableLayoutPanelMain.Controls.Add(this.rBGLogLevel, 0, 1);
            this.tableLayoutPanelMain.Controls.Add(this.diagnosticsGB, 0, 2);
            this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
            // 
            // CommonOpt
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.MinimumSize = new System.Drawing.Size(0, 0);
            this.Name = "CommonOpt";
            ContentPanel.ResumeLayout(false);
            this.gBImpExpSettings.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.rBGLogLevel.ResumeLayout(false);
            this.tableLayoutPanelLog.ResumeLayout(false);
            this.diagnosticsGB.ResumeLayout(false);
            this.tableLayoutPanelDiagnose.ResumeLayout(false);
            this.panelTo.ResumeLayout(false);
            this.panelAdMail.ResumeLayout(false);
            this.tableLayoutPanelMain.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion


        #region Fields
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer _Components = null;
        
        private SaveFileDialog saveFileDialog;
        private OpenFileDialog openFileDialog;
        private SingleLineGroupBox gBImpExpSettings;
        private RadioButtonGroup rBGLogLevel;
        private RadioButton rBMailFlow;
        private RadioButton rBDetailed;
        private RadioButton errorsAndWarningsRadioButton;
        private RadioButton rBMailFolowAndBackup;
        private SingleLineGroupBox diagnosticsGB;
        private ButtonLinkControl buttonLinkControlSendTestMail;
        private ButtonLinkControl buttonLinkControlExportSettings;
        private ButtonLinkControl buttonLinkControlImportSettings;
        private ActiveDirectory.ADMailAddressesComboBox adMailAddressesComboBox;
        private UserControls.ExternalIPAddresses externalIPAddresses1;
        private TableLayoutPanel tableLayoutPanelMain;
        private TableLayoutPanel tableLayoutPanel1;
        private TableLayoutPanel tableLayoutPanelLog;
        private TableLayoutPanel tableLayoutPanelDiagnose;
        private Panel panelTo;
        private Label lTo;
        private Panel panelAdMail;
        #endregion
    }
}
