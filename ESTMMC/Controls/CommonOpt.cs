/*
 * Runs the general options page. It binds the external IP list and the test-mail recipient to
 * settings, and keeps the log-level radio buttons and the stored integer log level in step in both
 * directions. It sends a test mail on a worker thread, and exports or imports the settings through
 * a file the user picks. The constructor runs layout, bindings and log-level loading in that
 * order. Any exception from these goes to HandleException and does not escape the constructor.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Windows.Forms;
using Cysaren.ExchangeServerToolbox.Controls;
using Cysaren.ExchangeServerToolbox.Properties;
using Cysaren.ActiveDirectory;
using Cysaren.Net;
using Cysaren.Net.LumiSoft;
using Cysaren.Utils;
using Cysaren.Forms;
using Cysaren.ComponentModel;
using LumiSoft.Net.Mail;
using LumiSoft.Net.SMTP.Client;
using System.Threading;
using System.Net.Mail;
using Cysaren.Utils.Domain;
using Cysaren.Forms.UserControls;
using System.Collections.Generic;


namespace Cysaren.ExchangeServerToolbox.Controls
{
    public sealed partial class CommonOpt : ESTUserControlBase
    {
        #region Fields
        private static readonly string _TestMailSubject;
        private static readonly string _TestMailBody;
        #endregion //Fields


        #region Constructor

        static CommonOpt()
        {
            // The subject is built once, when the type is initialised, so every test mail sent in
            // the same process carries the same timestamp.
            _TestMailSubject = String.Format(Resources.TestMailSubject, "Exchange Server Toolbox", DateTime.Now.ToString());
            _TestMailBody = String.Format(Resources.TestMailBody, "Exchange Server Toolbox", ESTAssembly.Version);
        }

        public CommonOpt()
        {
            try
            {
                // LoadLogLevel walks radio buttons created by InitializeComponent, so it has to
                // come after it.
                InitializeComponent();
                AddBindings();
                LoadLogLevel();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }
        #endregion //Constructor




        #region Methods





        public void AddBindings()
        {
            // In the designer no settings bindings are attached.
            if (DesignMode)
            {
                return;
            }

            this.externalIPAddresses1.AddDataBinding("IpAddresses", "JAMIPsFromInsideAsExternal");
            this.adMailAddressesComboBox.AddDataBinding("Text", "CYSARENTestMailRecipient");
        }






        #endregion
        #region Button
        /// <summary>
        /// Reformats the external IP addresses.
        /// </summary>
        private void OnReformatIpAddresses(object sender, EventArgs e)
        {
            this.externalIPAddresses1.IpAddresses = StringUtils.Reformat(this.externalIPAddresses1.IpAddresses);
        }

        private void OnAddLocalIPs(object sender, LinkLabelLinkClickedEventArgs e)
        {
            using (new CursorSwitch())
            {
                ESTUtils.AddLocalIPsToIPsFromInsideAsExternal();
            }
        }


        /// <summary>
        /// Writes the chosen level back to settings. The button's Tag is turned into text and
        /// parsed case-sensitively as a LogLevel name, so a Tag of LogLevel.Info becomes "Info" and
        /// is stored as its integer value. If nothing is selected or the Tag is null, the setting
        /// is left as it is; a Tag that is not a LogLevel name makes Enum.Parse throw.
        /// </summary>
        private void OnRadioButtonLogLevelIndexChanged(object sender, EventArgs e)
        {
            RadioButtonGroup myGroupBox = (RadioButtonGroup)sender;

            RadioButton myRadioButton = myGroupBox.SelectedRadioButton;
            if (myRadioButton == null)
            {
                return;
            }

            if (myRadioButton.Tag == null)
            {
                return;
            }

            Settings.Default.CYSARENLogLevel = (int)(LogLevel)Enum.Parse(typeof(LogLevel), myRadioButton.Tag.ToString(), false);
        }

        /// <summary>
        /// Checks each radio button whose Tag parses to the stored level. Unlike the change
        /// handler, this does not test for a null Tag first.
        /// </summary>
        private void LoadLogLevel()
        {
            foreach (RadioButton myRadioButton in rBGLogLevel.RadioButtons)
            {
                if ((int)(LogLevel)Enum.Parse(typeof(LogLevel), myRadioButton.Tag.ToString(), false) == Settings.Default.CYSARENLogLevel)
                {
                    myRadioButton.Checked = true;
                }
            }
        }






        private void OnSendTestMail(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // An empty or malformed recipient is rejected here, before any thread is started.
            if (string.IsNullOrEmpty(this.adMailAddressesComboBox.Text) || !MailHelpers.IsValidEmailAddress(this.adMailAddressesComboBox.Text))
            {
                MessageBox.Show(MMC3.Properties.Resources.TestMailRecipientMissing, Resources.TestMailDlgCaption);
                return;
            }

            // Sending runs on its own thread so the UI is not blocked. The recipient text is read
            // here on the UI thread and passed as the thread argument.
            Thread mySendMailThread = new Thread(SendTestMail);

            mySendMailThread.Start(this.adMailAddressesComboBox.Text);
        }

        private void SendTestMail(object parameter)
        {
            string mailRecipient = parameter.ToString();

            // The substring starts at the '@' and keeps it, so adding it to the fixed prefix gives
            // a sender address in the recipient's domain.
            string myDomain = mailRecipient.Substring(mailRecipient.IndexOf('@'));

            string mySender = "ExchangeServerToolbox" + myDomain;

            Mail_Message myMail = CysarenSMTPClient.CreateMail_Message(_TestMailSubject, mySender, mailRecipient, false);
            // The body is added both as plain text and as an HTML version converted from the same
            // text.
            CysarenSMTPClient.AddMailContent(myMail, _TestMailBody, Converting.TxtToHTML(_TestMailBody, Converting.HTMLReturnType.UserDefined));

            // Only the send is guarded; the result is shown in a message box from the worker
            // thread whether it succeeds or fails.
            try
            {
                CysarenSMTPClient.SendMail(myMail, mySender, mailRecipient);

                MessageBox.Show(Resources.TestMailSuccess, Resources.TestMailDlgCaption);
            }
            catch (Exception myEx)
            {
                MessageBox.Show(String.Format(Resources.TestMailSentFailed, myEx.Message), Resources.TestMailDlgCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }


        private void OnExportSettings(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                Dictionary<string, Exception> myExceptions;

                using (new CursorSwitch())
                {
                    // DoBackup returns a map of keys to exceptions. An empty map counts as
                    // success, and nothing is shown.
                    myExceptions = Settings.Default.DoBackup(saveFileDialog.FileName);
                }

                if (myExceptions.Count > 0)
                {
                    StringBuilder mySB = new StringBuilder(MMC3.Properties.Resources.ErrorOnExportSettings + Environment.NewLine);
                    foreach (KeyValuePair<string, Exception> kvp in myExceptions)
                    {
                        // Each failure goes on its own line, with the key and the exception
                        // message separated by a tab.
                        mySB.AppendLine(kvp.Key + "\t" + kvp.Value.Message);
                    }

                    MessageBox.Show(mySB.ToString(), MMC3.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }


        private void OnImportSettings(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    using (new CursorSwitch())
                    {
                        Settings.Default.RestoreSettingsBackup(openFileDialog.FileName);
                        // The radio buttons are refreshed so they match the restored log level,
                        // and then SaveUndoEnable is cleared.
                        LoadLogLevel();
                        Settings.Default.SaveUndoEnable = false;
                    }
                }
                catch (Exception myEx)
                {
                    // ToString shows the full exception text, including the stack trace, not just
                    // the message.
                    MessageBox.Show(myEx.ToString(), MMC3.NodeControls.Properties.ControlsResources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }
        #endregion
    }
}
