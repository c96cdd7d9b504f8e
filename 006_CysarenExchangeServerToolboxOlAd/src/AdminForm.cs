namespace Cysaren.ExchangeServerToolbox.OlAddin {
    using Cysaren.ExtensionMethods;
    using System;
    using System.ServiceModel;
    using System.Windows.Forms;

    public partial class AdminForm : Form {
        #region Fields 

        /// <summary>
        /// Host values captured when the form is shown and after each save; cancel writes them back
        /// to undo edits made through the bound text boxes.
        /// </summary>
        private string previousSaWcfHost;
        private string previousMailsafeWcfHost;

        /// <summary>
        /// Set once either host changes and never cleared, so later OK clicks keep showing the
        /// restart warning.
        /// </summary>
        private bool settingsChanged;

        #endregion Fields

        #region Constructors 

        public AdminForm() {
            this.InitializeComponent();
            // The text boxes write to these settings on every keystroke, so this fires while
            // typing, not only on OK.
            Properties.Settings.Default.PropertyChanged += this.OnSettingsPropertyChanged;
        }

        #endregion Constructors

        #region Methods 

        private void OnCancel(object sender, EventArgs e) {
            // Trace level is not restored here, so a cancelled trace level edit stays in memory.
            Properties.Settings.Default.saWcfHost = this.previousSaWcfHost;
            Properties.Settings.Default.mailsafeWcfHost = this.previousMailsafeWcfHost;

            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void OnFormClosing(object sender, EventArgs e) {
            // Wired to the OK button, not to FormClosing; this is where changes are persisted.
            Properties.Settings.Default.Save();

            this.previousSaWcfHost = Properties.Settings.Default.saWcfHost;
            this.previousMailsafeWcfHost = Properties.Settings.Default.mailsafeWcfHost;

            if (this.settingsChanged) {
                MessageBox.Show("Changes may require restart of Outlook to take effect");
            }

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void OnSettingsPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            if (e.PropertyName.Equals("saWcfHost") || e.PropertyName.Equals("mailsafeWcfHost")) {
                this.settingsChanged = true;
            }
        }

        private void OnShown(object sender, EventArgs e) {
            this.previousSaWcfHost = Properties.Settings.Default.saWcfHost;
            this.previousMailsafeWcfHost = Properties.Settings.Default.mailsafeWcfHost;
        }

        #endregion Methods
    }
}
