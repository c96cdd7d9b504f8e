/*
 * Keeps five text boxes and the PostgreSQL connection string in MailSafeEngine.Settings in step
 * with each other, both ways. ShowSettings parses the string into the fields, once at construction
 * and again after every SettingsLoaded. Field_TextChanged rebuilds the string from all fields
 * after each edit. The m_Showing flag stops ShowSettings' own writes from being echoed back. Test
 * opens a connection through DatabaseMapper and shows the outcome.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Windows.Forms;
using Cysaren.Utils;
using Npgsql;

namespace Cysaren.ExchangeServerToolbox.MailSafe.DatabaseLibrary.Gui
{
    /// <summary>
    /// Edits the archive database of MailSafeEngine.Settings (server, port, database, user,
    /// password) and tests the connection to it.
    /// </summary>
    public class UserControlDatabaseConfiguration : UserControl
    {
        private TextBox textBoxServer, textBoxPort, textBoxDatabase, textBoxUser, textBoxPassword;
        private Button buttonTest;
        private Label labelStatus;
        private ComponentResourceManager m_Resources;
        /// <summary>
        /// True while ShowSettings fills the fields.
        /// </summary>
        private bool m_Showing;

        public UserControlDatabaseConfiguration()
        {
            InitializeComponent();
            // In the designer the settings are not read and no handler is attached.
            if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
                return;
            ShowSettings();
            // Reloading the settings refreshes the fields.
            MailSafeEngine.Settings.SettingsLoaded += delegate { ShowSettings(); };
        }

        /// <summary>
        /// Fills the fields from the connection string of the settings.
        /// </summary>
        private void ShowSettings()
        {
            NpgsqlConnectionStringBuilder builder = new NpgsqlConnectionStringBuilder(MailSafeEngine.Settings.DatabaseConnectionString);
            m_Showing = true;
            textBoxServer.Text = builder.Host;
            textBoxPort.Text = builder.Port.ToString();
            textBoxDatabase.Text = builder.Database;
            textBoxUser.Text = builder.Username;
            textBoxPassword.Text = builder.Password;
            m_Showing = false;
        }

        /// <summary>
        /// Writes an edited field into the connection string of the settings.
        /// </summary>
        private void Field_TextChanged(object sender, EventArgs e)
        {
            if (m_Showing)
                return;
            // Starts from the current string, so keywords this form does not show are kept.
            NpgsqlConnectionStringBuilder builder = new NpgsqlConnectionStringBuilder(MailSafeEngine.Settings.DatabaseConnectionString);
            builder.Host = textBoxServer.Text.Trim();
            int port;
            // A port that is not a number keeps the previous port. For example, while the field
            // reads "54a" the last valid port stays in the string.
            if (int.TryParse(textBoxPort.Text, out port))
                builder.Port = port;
            builder.Database = textBoxDatabase.Text.Trim();
            builder.Username = textBoxUser.Text.Trim();
            // An empty field sets Password to null rather than to an empty string.
            builder.Password = textBoxPassword.Text.Length > 0 ? textBoxPassword.Text : null;
            MailSafeEngine.Settings.DatabaseConnectionString = builder.ConnectionString;
            // Clears the last test result, because it no longer matches the edited settings.
            labelStatus.Text = string.Empty;
        }

        private void buttonTest_Click(object sender, EventArgs e)
        {
            try
            {
                // The connection is disposed right after it opens. Only
                // DatabaseConnectionException is caught here; any other exception passes on to the
                // caller.
                using (DatabaseMapper.OpenConnection())
                    labelStatus.Text = m_Resources.GetString("ConnectionSucceeded");
            }
            catch (DatabaseConnectionException ex)
            {
                labelStatus.Text = ex.Message;
            }
        }

        private void InitializeComponent()
        {
            m_Resources = new ComponentResourceManager(typeof(UserControlDatabaseConfiguration));
            SuspendLayout();
            foreach (string label in new[] { "labelServer", "labelPort", "labelDatabase", "labelUser", "labelPassword" })
                this.AddControl<Label>(m_Resources, label);
            textBoxServer = this.AddControl<TextBox>(m_Resources, "textBoxServer");
            textBoxPort = this.AddControl<TextBox>(m_Resources, "textBoxPort");
            textBoxDatabase = this.AddControl<TextBox>(m_Resources, "textBoxDatabase");
            textBoxUser = this.AddControl<TextBox>(m_Resources, "textBoxUser");
            textBoxPassword = this.AddControl<TextBox>(m_Resources, "textBoxPassword");
            textBoxPassword.UseSystemPasswordChar = true;
            foreach (TextBox field in new[] { textBoxServer, textBoxPort, textBoxDatabase, textBoxUser, textBoxPassword })
                field.TextChanged += Field_TextChanged;
            buttonTest = this.AddControl<Button>(m_Resources, "buttonTest");
            buttonTest.Click += buttonTest_Click;
            buttonTest.BackColor = System.Drawing.SystemColors.Control;
            labelStatus = this.AddControl<Label>(m_Resources, "labelStatus");
            m_Resources.ApplyResources(this, "$this");
            Name = "UserControlDatabaseConfiguration";
            ResumeLayout(false);
        }
    }
}
