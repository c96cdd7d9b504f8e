namespace Cysaren.ExchangeServerToolbox.OlAddin {
    using System;
    using System.Windows.Forms;

    partial class AdminForm {
        #region Fields 

        private System.ComponentModel.IContainer components;

        private Button btnCancel;
        private Button btnOk;
        private Label saWcfHostLabel;
        private Label mailsafeWcfHostLabel;
        private Label traceLevelLabel;
        public TextBox saWcfHostTextBox;
        public TextBox mailSafeWcfHostTextBox;
        private ComboBox comboBoxTraceLevel;

        #endregion Fields

        #region Methods 

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            if (disposing) {
                // The settings outlive the form, which stops following them.
                Properties.Settings.Default.PropertyChanged -= this.OnSettingsPropertyChanged;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.saWcfHostLabel = new System.Windows.Forms.Label();
            this.mailsafeWcfHostLabel = new System.Windows.Forms.Label();
            this.traceLevelLabel = new System.Windows.Forms.Label();
            this.comboBoxTraceLevel = new System.Windows.Forms.ComboBox();
            this.mailSafeWcfHostTextBox = new System.Windows.Forms.TextBox();
            this.saWcfHostTextBox = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(185, 101);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 0;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.OnOk);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(266, 101);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.OnCancel);
            // 
            // saWcfHostLabel
            // 
            this.saWcfHostLabel.AutoSize = true;
            this.saWcfHostLabel.Location = new System.Drawing.Point(12, 15);
            this.saWcfHostLabel.Name = "saWcfHostLabel";
            this.saWcfHostLabel.Size = new System.Drawing.Size(130, 13);
            this.saWcfHostLabel.TabIndex = 2;
            this.saWcfHostLabel.Text = "SpamAssassin Service host";
            // 
            // mailsafeWcfHostLabel
            // 
            this.mailsafeWcfHostLabel.AutoSize = true;
            this.mailsafeWcfHostLabel.Location = new System.Drawing.Point(12, 41);
            this.mailsafeWcfHostLabel.Name = "mailsafeWcfHostLabel";
            this.mailsafeWcfHostLabel.Size = new System.Drawing.Size(103, 13);
            this.mailsafeWcfHostLabel.TabIndex = 3;
            this.mailsafeWcfHostLabel.Text = "MailSafe Service host";
            // 
            // traceLevelLabel
            // 
            this.traceLevelLabel.AutoSize = true;
            this.traceLevelLabel.Location = new System.Drawing.Point(12, 66);
            this.traceLevelLabel.Name = "traceLevelLabel";
            this.traceLevelLabel.Size = new System.Drawing.Size(67, 13);
            this.traceLevelLabel.TabIndex = 4;
            this.traceLevelLabel.Text = "Trace Level";
            // 
            // comboBoxTraceLevel
            // 
            this.comboBoxTraceLevel.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::Cysaren.ExchangeServerToolbox.OlAddin.Properties.Settings.Default, "traceLevel", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.comboBoxTraceLevel.FormattingEnabled = true;
            this.comboBoxTraceLevel.Items.AddRange(new object[] {
            "Info",
            "Warn",
            "Error",
            "Silent"});
            this.comboBoxTraceLevel.Location = new System.Drawing.Point(153, 66);
            this.comboBoxTraceLevel.Name = "comboBoxTraceLevel";
            this.comboBoxTraceLevel.Size = new System.Drawing.Size(188, 21);
            this.comboBoxTraceLevel.TabIndex = 7;
            this.comboBoxTraceLevel.Text = global::Cysaren.ExchangeServerToolbox.OlAddin.Properties.Settings.Default.traceLevel;
            // 
            // mailSafeWcfHostTextBox
            // 
            this.mailSafeWcfHostTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::Cysaren.ExchangeServerToolbox.OlAddin.Properties.Settings.Default, "mailsafeWcfHost", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.mailSafeWcfHostTextBox.Location = new System.Drawing.Point(153, 38);
            this.mailSafeWcfHostTextBox.Name = "mailSafeWcfHostTextBox";
            this.mailSafeWcfHostTextBox.Size = new System.Drawing.Size(188, 20);
            this.mailSafeWcfHostTextBox.TabIndex = 6;
            this.mailSafeWcfHostTextBox.Text = global::Cysaren.ExchangeServerToolbox.OlAddin.Properties.Settings.Default.mailsafeWcfHost;
            // 
            // saWcfHostTextBox
            // 
            this.saWcfHostTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::Cysaren.ExchangeServerToolbox.OlAddin.Properties.Settings.Default, "saWcfHost", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.saWcfHostTextBox.Location = new System.Drawing.Point(153, 12);
            this.saWcfHostTextBox.Name = "saWcfHostTextBox";
            this.saWcfHostTextBox.Size = new System.Drawing.Size(188, 20);
            this.saWcfHostTextBox.TabIndex = 5;
            this.saWcfHostTextBox.Text = global::Cysaren.ExchangeServerToolbox.OlAddin.Properties.Settings.Default.saWcfHost;
            // 
            // AdminForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(358, 136);
            this.Controls.Add(this.comboBoxTraceLevel);
            this.Controls.Add(this.mailSafeWcfHostTextBox);
            this.Controls.Add(this.saWcfHostTextBox);
            this.Controls.Add(this.traceLevelLabel);
            this.Controls.Add(this.mailsafeWcfHostLabel);
            this.Controls.Add(this.saWcfHostLabel);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "AdminForm";
            this.Text = "Exchange Server Toolbox";
            this.Shown += new EventHandler(this.OnShown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion Methods
    }
}
