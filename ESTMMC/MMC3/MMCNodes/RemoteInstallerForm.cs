/*
 * Shows a fixed dialog where the user picks running client computers to install the Outlook add-in
 * on. The constructor builds the layout, then a thread-pool job gives the embedded installer
 * control its Outlook prerequisites and asks it to check whether the product is installed. Install
 * passes a relative setup path to the control and starts it. Cancel closes the form.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using Cysaren.Forms.UserControls;
using Cysaren.Utils.Net;

namespace Cysaren.ExchangeServerToolbox.MMC3.MMCNodes
{
	public class RemoteInstallerForm : System.Windows.Forms.Form
	{
		private IContainer components;

		private Button cancelButton;

		private Button installButton;

		public RemoteInstallerControl remoteInstallerControl;

		private Label labelOlAddinDesc1;

		private Label labelOlAddinDesc2;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public RemoteInstallerForm()
		{
			InitializeComponent();
			// This runs on a thread-pool thread, so the constructor returns without waiting for
			// the check. InitializeComponent must run first because the job uses the control it
			// creates.
			ThreadPool.QueueUserWorkItem(o =>
			{
				// An empty parent prerequisite holds both Outlook entries and is handed to the
				// control as one prerequisite.
				var prerequisite = new Prerequisite();
				prerequisite.AddPrerequisite(new Prerequisite("Microsoft Outlook 2010 (32 Bit)", @"SOFTWARE\Microsoft\Office\14.0\Outlook", "Bitness", "x86"));
				prerequisite.AddPrerequisite(new Prerequisite("Microsoft Outlook 2007", @"SOFTWARE\Microsoft\Office\12.0\Outlook\InstallRoot"));
				remoteInstallerControl.AddPrerequisite(prerequisite);
				remoteInstallerControl.CheckIfProductIsInstalled();
			});
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void cancelButton_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void installButton_Click(object sender, System.EventArgs e)
		{
			// The path is set again on each click to the same value InitializeComponent gives it,
			// so a change made through the public field is overwritten before Install runs.
			remoteInstallerControl.InstallerPath = "..\\EstOlAddinSetup.exe";
			remoteInstallerControl.Install();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(RemoteInstallerForm));
			cancelButton = new Button();
			installButton = new Button();
			labelOlAddinDesc1 = new Label();
			labelOlAddinDesc2 = new Label();
			remoteInstallerControl = new RemoteInstallerControl();
			SuspendLayout();

			cancelButton.DialogResult = DialogResult.Cancel;
			cancelButton.Location = new System.Drawing.Point(227, 241);
			cancelButton.Name = "cancelButton";
			cancelButton.Size = new System.Drawing.Size(75, 23);
			cancelButton.TabIndex = 1;
			cancelButton.Text = "Cancel";
			cancelButton.UseVisualStyleBackColor = true;
			cancelButton.Click += new System.EventHandler(cancelButton_Click);

			installButton.Location = new System.Drawing.Point(146, 241);
			installButton.Name = "installButton";
			installButton.Size = new System.Drawing.Size(75, 23);
			installButton.TabIndex = 2;
			installButton.Text = "Install";
			installButton.UseVisualStyleBackColor = true;
			installButton.Click += new System.EventHandler(installButton_Click);

			labelOlAddinDesc1.BackColor = System.Drawing.Color.Transparent;
			labelOlAddinDesc1.ImeMode = ImeMode.NoControl;
			labelOlAddinDesc1.Location = new System.Drawing.Point(12, 9);
			labelOlAddinDesc1.Name = "labelOlAddinDesc1";
			labelOlAddinDesc1.Size = new System.Drawing.Size(419, 33);
			labelOlAddinDesc1.TabIndex = 3;
			labelOlAddinDesc1.Text = "Please select all (running) client computers where you like the Exchange Server Toolbox Outlook Addin to be installed:";

			labelOlAddinDesc2.Image = ((System.Drawing.Image)(resources.GetObject("labelOlAddinDesc2.Image")));
			labelOlAddinDesc2.ImageAlign = System.Drawing.ContentAlignment.BottomRight;
			labelOlAddinDesc2.ImeMode = ImeMode.NoControl;
			labelOlAddinDesc2.Location = new System.Drawing.Point(325, 47);
			labelOlAddinDesc2.Name = "labelOlAddinDesc2";
			labelOlAddinDesc2.Size = new System.Drawing.Size(176, 206);
			labelOlAddinDesc2.TabIndex = 5;
			labelOlAddinDesc2.Text = resources.GetString("labelOlAddinDesc2.Text");

			remoteInstallerControl.ConnectionTimeout = System.TimeSpan.Parse("00:00:03");
			remoteInstallerControl.InstallerPath = "..\\EstOlAddinSetup.exe";
			remoteInstallerControl.Location = new System.Drawing.Point(14, 47);
			remoteInstallerControl.Margin = new Padding(5);
			remoteInstallerControl.Name = "remoteInstallerControl";
			remoteInstallerControl.ShowComputer = ComputerTypes.ClientComputer;
			remoteInstallerControl.ShowCredentialsPanel = false;
			remoteInstallerControl.ShowInstallButton = false;
			remoteInstallerControl.Size = new System.Drawing.Size(288, 186);
			remoteInstallerControl.TabIndex = 0;

			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			CancelButton = this.cancelButton;
			ClientSize = new System.Drawing.Size(533, 275);
			Controls.Add(labelOlAddinDesc2);
			Controls.Add(labelOlAddinDesc1);
			Controls.Add(installButton);
			Controls.Add(cancelButton);
			Controls.Add(remoteInstallerControl);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			MaximizeBox = false;
			Name = "RemoteInstallerForm";
			Text = "Outlook Add-in";
			ResumeLayout(false);
		}
	}
}
