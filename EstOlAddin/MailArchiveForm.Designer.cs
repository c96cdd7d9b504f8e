namespace Cysaren.ExchangeServerToolbox.OlAddin {
    using MailSafe.GUI;
    using System.Windows.Forms;

    partial class MailArchiveForm {
        #region Fields 

        private System.ComponentModel.IContainer components;

        private UserControlSearch ucrtSearch;

        private StatusStrip findMessagesStatus;
        private ToolStripStatusLabel lblNumberOfMailsLoaded;

        #endregion Fields

        #region Methods 

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MailArchiveForm));
            this.findMessagesStatus = new System.Windows.Forms.StatusStrip();
            this.lblNumberOfMailsLoaded = new System.Windows.Forms.ToolStripStatusLabel();
            this.ucrtSearch = new UserControlSearch();
            this.findMessagesStatus.SuspendLayout();
            this.SuspendLayout();
            // 
            // findMessagesStatus
            // 
            this.findMessagesStatus.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lblNumberOfMailsLoaded});
            resources.ApplyResources(this.findMessagesStatus, "findMessagesStatus");
            this.findMessagesStatus.Name = "findMessagesStatus";
            // 
            // lblNumberOfMailsLoaded
            // 
            this.lblNumberOfMailsLoaded.Name = "lblNumberOfMailsLoaded";
            resources.ApplyResources(this.lblNumberOfMailsLoaded, "lblNumberOfMailsLoaded");
            // 
            // ucrtSearch
            // 
            resources.ApplyResources(this.ucrtSearch, "ucrtSearch");
            this.ucrtSearch.EntriesLeftToLoad = false;
            this.ucrtSearch.IsMMC = false;
            this.ucrtSearch.Name = "ucrtSearch";
            // 
            // MailArchiveForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.findMessagesStatus);
            this.Controls.Add(this.ucrtSearch);
            this.Name = "MailArchiveForm";
            this.FormClosing += new FormClosingEventHandler(this.StopSearchOnFormClosing);
            this.findMessagesStatus.ResumeLayout(false);
            this.findMessagesStatus.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion Methods
    }
}
