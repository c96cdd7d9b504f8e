/*
 * Edits the signing certificate's file and password in MailSafeEngine.Settings and shows the
 * certificate's details below them. ShowSettings copies the settings into the fields and runs
 * again whenever the settings are reloaded. Each edit goes straight back into the settings, and
 * both paths end in ShowCertificate.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Cysaren.Utils;
using Cysaren.Shell;

namespace Cysaren.ExchangeServerToolbox.MailSafe.SignatorLibrary.GUI
{
    /// <summary>
    /// Edits the certificate that signs the archived mails (MailSafeEngine.Settings) and shows
    /// whose it is.
    /// </summary>
    public class UserControlSignator : UserControl
    {
        private PathEdit pathEditCertificate;
        private TextBox textBoxPassword;
        private Label labelCertificate;
        private ComponentResourceManager m_Resources;
        private bool m_Showing;

        public UserControlSignator()
        {
            InitializeComponent();
            // In the designer the settings are neither read nor watched.
            if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
                return;
            ShowSettings();
            MailSafeEngine.Settings.SettingsLoaded += delegate { ShowSettings(); };
        }

        private void ShowSettings()
        {
            // While the fields are filled from the settings, m_Showing makes Field_Changed ignore
            // the change events this raises, so loading writes nothing back.
            m_Showing = true;
            pathEditCertificate.Path = MailSafeEngine.Settings.SignatureCertificate;
            textBoxPassword.Text = MailSafeEngine.Settings.SignatureCertificatePassword;
            m_Showing = false;
            ShowCertificate();
        }

        private void Field_Changed(object sender, EventArgs e)
        {
            if (m_Showing)
                return;
            // The path is trimmed; the password is kept as typed.
            MailSafeEngine.Settings.SignatureCertificate = pathEditCertificate.Path.Trim();
            MailSafeEngine.Settings.SignatureCertificatePassword = textBoxPassword.Text;
            ShowCertificate();
        }

        /// <summary>
        /// Shows the certificate's subject and validity, that none is set, or why it can't be read.
        /// </summary>
        private void ShowCertificate()
        {
            try
            {
                var certificate = Signator.Certificate;
                labelCertificate.Text = certificate == null ? m_Resources.GetString("NoCertificate")
                    : string.Format(m_Resources.GetString("Certificate012"), certificate.Subject, certificate.NotBefore, certificate.NotAfter);
            }
            catch (Exception ex)
            {
                // Any exception from reading the certificate is shown as its message in place of
                // the details.
                labelCertificate.Text = ex.Message;
            }
        }

        private void InitializeComponent()
        {
            m_Resources = new ComponentResourceManager(typeof(UserControlSignator));
            SuspendLayout();
            this.AddControl<Label>(m_Resources, "labelTitle");
            this.AddControl<Label>(m_Resources, "labelFile");
            pathEditCertificate = this.AddControl<PathEdit>(m_Resources, "pathEditCertificate");
            pathEditCertificate.FolderMode = false;
            pathEditCertificate.FileFilter = m_Resources.GetString("pathEditCertificate.FileFilter");
            this.AddControl<Label>(m_Resources, "labelPassword");
            textBoxPassword = this.AddControl<TextBox>(m_Resources, "textBoxPassword");
            textBoxPassword.UseSystemPasswordChar = true;
            labelCertificate = this.AddControl<Label>(m_Resources, "labelCertificate");
            pathEditCertificate.Change += Field_Changed;
            textBoxPassword.TextChanged += Field_Changed;
            m_Resources.ApplyResources(this, "$this");
            Name = "UserControlSignator";
            ResumeLayout(false);
        }
    }
}
