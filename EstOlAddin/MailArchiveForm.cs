/*
 * Hosts a search user control that is handed the service hosts at construction and stops its
 * search when the form closes.
 */
namespace Cysaren.ExchangeServerToolbox.OlAddin {
    using Cysaren.ExtensionMethods;
    using MailSafe.GUI;
    using ServiceModel;
    using System.Windows.Forms;

    public partial class MailArchiveForm : Form {
        #region Fields 
        readonly string count0Loaded_mails = Cysaren.ExchangeServerToolbox.OlAddin.Properties.Resources.Count0;
        #endregion Fields

        #region Constructors 

        public MailArchiveForm(WCFServiceHosts pWCFServiceHosts) {
            this.InitializeComponent();
            this.GetUserControl.ServiceHost = pWCFServiceHosts;
            // The label's resource text is passed to FormatString with the server from the service
            // hosts.
            this.lblNumberOfMailsLoaded.Text = this.lblNumberOfMailsLoaded.Text.FormatString(pWCFServiceHosts.Server);
        }
        #endregion Constructors

        #region Properties 

        public UserControlSearch GetUserControl {
            get {
                return ucrtSearch;
            }
        }

        /// <summary>
        /// Pass-through to the search control, so setting it after construction replaces the hosts
        /// the control uses.
        /// </summary>
        public WCFServiceHosts ServiceHost {
            get {
                return this.ucrtSearch.ServiceHost;
            }

            set {
                this.ucrtSearch.ServiceHost = value;
            }
        }

        #endregion Properties

        #region Methods 

        /// <summary>
        /// Runs on every close, including user, code or owner closes, so a running search never
        /// outlives the form.
        /// </summary>
        private void StopSearchOnFormClosing(object sender, FormClosingEventArgs e) {
            ucrtSearch.StopSearch();
        }

        #endregion Methods
    }
}
