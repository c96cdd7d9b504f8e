using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Cysaren.ActiveDirectory
{
    /// <summary>
    /// Asks for the account of a service: a new user of the directory, an existing one, or none.
    /// ValidateData checks the entry against the directory and creates a new user.
    /// </summary>
    public class ADUserControl : UserControl
    {
        /// <summary>
        /// The group a created user joins when AddCreatedUserToAdminGroup is set.
        /// </summary>
        private const string cAdminGroup = "Domain Admins";

        private readonly Label labelMessage = new Label();
        private readonly RadioButton rBCreateNewUser = new RadioButton();
        private readonly RadioButton rBSelectUserFromAD = new RadioButton();
        private readonly RadioButton rBInstallAnyway = new RadioButton();
        private readonly TextBox tBUsername = new TextBox();
        private readonly TextBox tBPassword = new TextBox();
        private bool m_AccessibleAD = true;

        public ADUserControl()
        {
            TableLayoutPanel table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3, RowCount = 4 };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            labelMessage.AutoSize = true;
            table.Controls.Add(labelMessage, 0, 0);
            table.SetColumnSpan(labelMessage, 3);
            rBCreateNewUser.Text = "Create a new user";
            rBSelectUserFromAD.Text = "Use an existing user";
            rBInstallAnyway.Text = "No service user";
            tBPassword.UseSystemPasswordChar = true;
            AddRow(table, 1, rBCreateNewUser, new Label { Text = "User name:" }, tBUsername);
            AddRow(table, 2, rBSelectUserFromAD, new Label { Text = "Password:" }, tBPassword);
            table.Controls.Add(rBInstallAnyway, 0, 3);
            rBInstallAnyway.AutoSize = true;
            rBInstallAnyway.CheckedChanged += delegate { tBUsername.Enabled = tBPassword.Enabled = !rBInstallAnyway.Checked; };
            rBCreateNewUser.Checked = true;
            Controls.Add(table);
        }

        /// <summary>
        /// The logon name proposed for the account.
        /// </summary>
        public string DesiredUser
        {
            get { return tBUsername.Text; }
            set { tBUsername.Text = value; }
        }

        public ADUserDialogOption UserOption
        {
            get
            {
                if (rBCreateNewUser.Checked)
                    return ADUserDialogOption.CreateNewUser;
                return rBSelectUserFromAD.Checked ? ADUserDialogOption.SelectUserFromAD : ADUserDialogOption.InstallAnyway;
            }
            set
            {
                rBCreateNewUser.Checked = value == ADUserDialogOption.CreateNewUser;
                rBSelectUserFromAD.Checked = value == ADUserDialogOption.SelectUserFromAD;
                rBInstallAnyway.Checked = value == ADUserDialogOption.InstallAnyway;
            }
        }

        /// <summary>
        /// Whether the directory is used; without it the typed account is taken as it is.
        /// </summary>
        public bool AccessibleAD
        {
            get { return m_AccessibleAD; }
            set
            {
                m_AccessibleAD = value;
                rBCreateNewUser.Enabled = rBSelectUserFromAD.Enabled = value;
            }
        }

        /// <summary>
        /// Whether a created user joins the domain's administrators.
        /// </summary>
        public bool AddCreatedUserToAdminGroup { get; set; }

        /// <summary>
        /// The text shown above the choices; ValidateData puts its refusals here.
        /// </summary>
        public string Message
        {
            get { return labelMessage.Text; }
            set { labelMessage.Text = value; }
        }

        /// <summary>
        /// The logon name as typed, unchecked by the directory.
        /// </summary>
        public string UsernameWithoutAD
        {
            get { return tBUsername.Text; }
            set { tBUsername.Text = value; }
        }

        /// <summary>
        /// The password as typed, unchecked by the directory.
        /// </summary>
        public string PasswordWithoutAD
        {
            get { return tBPassword.Text; }
            set { tBPassword.Text = value; }
        }

        /// <summary>
        /// The account that the last successful ValidateData accepted, with its password.
        /// </summary>
        public ADObjectInfo ADObject { get; private set; }

        /// <summary>
        /// Checks the entry: a new user must not exist yet and is created, an existing one must
        /// take its password. A refusal is shown in Message and returns false.
        /// </summary>
        public bool ValidateData()
        {
            ADObject = null;
            if (UserOption == ADUserDialogOption.InstallAnyway)
                return true;
            string username = tBUsername.Text.Trim();
            string password = tBPassword.Text;
            if (username.Length == 0 || password.Length == 0)
                return Refuse("Enter the user name and the password.");
            ADObjectInfo user;
            try
            {
                if (!AccessibleAD)
                {
                    user = new ADObjectInfo { LogonName = username };
                }
                else if (UserOption == ADUserDialogOption.CreateNewUser)
                {
                    if (ADUser.Exists(username))
                        return Refuse("The user " + username + " exists already: use the existing user.");
                    user = ADUser.CreateUser(username, password);
                    if (AddCreatedUserToAdminGroup)
                        ADUser.AddToGroup(user.LdapPath, ADUser.Find(cAdminGroup).LdapPath);
                }
                else
                {
                    user = ADUser.Find(username);
                    if (user == null)
                        return Refuse("The user " + username + " is not in Active Directory.");
                    if (!ADUser.Authenticate(user.LdapPath, password))
                        return Refuse("The password of " + username + " is wrong.");
                }
            }
            catch (Exception ex) when (ex is COMException || ex is UnauthorizedAccessException)
            {
                return Refuse(ex.Message);
            }
            user.Password = password;
            ADObject = user;
            Message = string.Empty;
            return true;
        }

        private bool Refuse(string pMessage)
        {
            Message = pMessage;
            return false;
        }

        private void AddRow(TableLayoutPanel pTable, int pRow, RadioButton pOption, Label pLabel, TextBox pTextBox)
        {
            pOption.AutoSize = pLabel.AutoSize = true;
            pTextBox.Dock = DockStyle.Fill;
            // Return in a text box reaches the control's own KeyUp handlers.
            pTextBox.KeyUp += delegate(object sender, KeyEventArgs e) { OnKeyUp(e); };
            pTable.Controls.Add(pOption, 0, pRow);
            pTable.Controls.Add(pLabel, 1, pRow);
            pTable.Controls.Add(pTextBox, 2, pRow);
        }
    }
}
