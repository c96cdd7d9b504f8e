namespace Cysaren.ExchangeServerToolbox.Controls
{
	using System.ComponentModel;
	using Cysaren.ExchangeServerToolbox.MailSafe.GUI;


	[ToolboxItem(false)]
    public sealed partial class BackupSearch : ESTUserControlBase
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


        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(BackupSearch));
            this.userControlSearch1 = new UserControlSearch();
            this.ContentPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // ContentPanel
            // 
            this.ContentPanel.BackColor = System.Drawing.SystemColors.Control;
            this.ContentPanel.Controls.Add(this.userControlSearch1);
            resources.ApplyResources(this.ContentPanel, "ContentPanel");
            // 
            // userControlSearch1
            // 
            resources.ApplyResources(this.userControlSearch1, "userControlSearch1");
            this.userControlSearch1.IsMMC = false;
            this.userControlSearch1.Name = "userControlSearch1";
            // 
            // BackupSearch
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Name = "BackupSearch";
            this.ContentPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
        #endregion


        #region Fields
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer _Components = null;

        private UserControlSearch userControlSearch1;
        #endregion
    }
}
