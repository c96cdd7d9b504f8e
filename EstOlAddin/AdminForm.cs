/*
 * Lets the user edit the add-in's two service host settings and its trace level in a small dialog.
 * The controls are bound to the shared settings object with updates on each property change, so
 * edits land in the settings at once rather than on OK. OnShown snapshots the values, OnCancel
 * writes that snapshot back, and OnOk saves the settings to disk. A settings PropertyChanged
 * handler records host edits so OK can warn that Outlook may need a restart.
 */
namespace Cysaren.ExchangeServerToolbox.OlAddin {
    using Cysaren.ExtensionMethods;
    using System;
    using System.ServiceModel;
    using System.Windows.Forms;

    public partial class AdminForm : Form {
        #region Fields 

        /// <summary>
        /// Host values captured when the form is shown and after each save, and the trace level
        /// captured when it is shown; cancel writes them back to undo edits made through the bound
        /// controls.
        /// </summary>
        private string previousSaWcfHost;
        private string previousMailsafeWcfHost;
        private string previousTraceLevel;

        /// <summary>
        /// Set by either host setting changing, whether from a control edit or from the write-back
        /// in OnCancel; nothing in this class clears it.
        /// </summary>
        private bool settingsChanged;

        #endregion Fields

        #region Constructors 

        public AdminForm() {
            this.InitializeComponent();
            // The settings object is shared and outlives the form, so Dispose in the designer part
            // removes this handler.
            Properties.Settings.Default.PropertyChanged += this.OnSettingsPropertyChanged;
        }

        #endregion Constructors

        #region Methods 

        /// <summary>
        /// Writing the snapshot back raises PropertyChanged, which refreshes the bound controls;
        /// nothing is saved, so the stored file keeps its last saved values.
        /// </summary>
        private void OnCancel(object sender, EventArgs e) {
            Properties.Settings.Default.saWcfHost = this.previousSaWcfHost;
            Properties.Settings.Default.mailsafeWcfHost = this.previousMailsafeWcfHost;
            Properties.Settings.Default.traceLevel = this.previousTraceLevel;

            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Save writes whatever the bound controls have already pushed into the settings.
        /// </summary>
        private void OnOk(object sender, EventArgs e) {
            // This is where changes are persisted.
            Properties.Settings.Default.Save();

            this.previousSaWcfHost = Properties.Settings.Default.saWcfHost;
            this.previousMailsafeWcfHost = Properties.Settings.Default.mailsafeWcfHost;

            // True if either host changed at any point since the form was created, even if it was
            // later set back to the same text.
            if (this.settingsChanged) {
                MessageBox.Show("Changes may require restart of Outlook to take effect");
            }

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void OnSettingsPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            // Trace level changes are not counted, so changing only the trace level shows no
            // restart message.
            if (e.PropertyName.Equals("saWcfHost") || e.PropertyName.Equals("mailsafeWcfHost")) {
                this.settingsChanged = true;
            }
        }

        private void OnShown(object sender, EventArgs e) {
            this.previousSaWcfHost = Properties.Settings.Default.saWcfHost;
            this.previousMailsafeWcfHost = Properties.Settings.Default.mailsafeWcfHost;
            this.previousTraceLevel = Properties.Settings.Default.traceLevel;
        }

        #endregion Methods
    }
}
