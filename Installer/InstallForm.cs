#define EVALUATE
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.ServiceProcess;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Installation;
using Cysaren.ActiveDirectory;
using Cysaren.ComponentModel;
using Cysaren.ExchangeServerToolbox.Install.Properties;
using Cysaren.ExchangeServerToolbox.MMC3;
using Cysaren.ExchangeServerToolbox.RulesEngine;
using Cysaren.ExchangeServerToolbox.UserControls;
using Cysaren.Forms;
using Cysaren.IO;
using Cysaren.Security;
using Cysaren.ServiceModel;
using Cysaren.Utils;
using Cysaren.Utils.Net;
using Cysaren.Utils.Win32Wrapper.Services;

namespace Cysaren.ExchangeServerToolbox
{
	/// <summary>
	/// 	The Installation UI.
	/// </summary>
	public class InstallForm : Form
	{
		/// <summary>
		/// 	The Url to the KB describing the EnableRemoteScripting setting.
		/// </summary>
		private const string cKBUrlEnableRemoteScripting = "http://support.microsoft.com/kb/816102";

		/// <summary>
		/// 	Some initial sleeptime.
		/// </summary>
		public const int cSleepTime = 1000;

		/// <summary>
		/// 	Is it possible to move forward.
		/// </summary>
		private bool? m_PossibleToContinue;
		private bool m_DeInstallation;

		public bool DeInstallation
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return m_DeInstallation; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { m_DeInstallation = value; }
		}

		/// <summary>
		/// 	Creates a new <see cref="InstallForm"/>.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public InstallForm()
		{
			InitializeComponent();

			// Route status messages to the status label.
			InstallActions.StatusLabel = lStatus;
			Application.DoEvents();

			#region Initialization of generic components and libraries
			// Initialize the Utils library with the settings of this installation.
			ReflectionUtils.Settings = Settings.Default;

			// Initialize all databindings.
			InitializeDataBindings();
			#endregion

			// Initialize all specific settings.
			InitializeSettings();
		}

		/// <summary>
		/// Because of the Conditional attribute, calls to this method are compiled in only while
		/// EVALUATE is defined at the top of this file.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Conditional("EVALUATE")]
		private void InitializeEvaluationInstall()
		{
			try
			{
				using (Trial trial = new Trial())
				{
					trial.UseHKeyLM = true;
					trial.PathToEncSerialKey = InstallActions.RegistryKeyPath;
					trial.Install();
					// The stored date is the current time plus the trial days left, so it marks
					// when the trial ends.
					Settings.Default.IDate = DateTime.Now.AddDays(trial.DaysLeft);
				}
				// A failed trial setup only shows a message and does not stop the installation.
				Settings.Default.Save(false, true);
			}
			catch
			{
				MessageBox.Show(InstallResources.installDemoFailed, InstallResources.error, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitializeSettings()
		{
			InitializeEvaluationInstall();

			ESTCommonUtils.HostInstance.ProductName = "ExchangeServerToolbox";
			ESTCommonUtils.HostInstance.RemoteEndPointExe = Path.Combine(ESTCommonUtils.AssemblyFolder, "EST32BITHost.exe");
		}

		/// <summary>
		/// 	Hooks up key handling for the control.
		/// </summary>
		/// <param name="sender">The object that triggered the KeyUp event.</param>
		/// <param name="e">The event args.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void control_KeyUp(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				// Return on the service page runs the same validation as Next. The page index
				// after pageService is passed along.
				wPageService_CloseFromNext(sender, new Gui.Wizard.PageEventArgs(
					pageService.TabIndex + 1, wizard.Pages));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitializeDataBindings()
		{
			// The designer creates the form without settings, so bindings are skipped in design
			// mode.
			if (DesignMode)
			{
				return;
			}

			ReflectionUtils.AddDataBinding(mailGatewayIPs, "IpAddresses", "JAMIPsFromInsideAsExternal");
		}

		/// <summary>
		/// 	When we're completely shown, we continue with the installation.
		/// </summary>
		/// <param name="sender">The object that triggered the event.</param>
		/// <param name="e">The event args.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InstallForm_Shown(object sender, EventArgs e)
		{
			if (!DeInstallation)
			{
				PerformStandardSetup();
				return;
			}

			PerformUninstall();
		}

		/// <summary>
		/// 	We perform a standard install.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void PerformStandardSetup()
		{
			// Validation starts at once so that it overlaps the setup steps below.
			// wPageExchange_ShowFromNext later waits for it to finish.
			backgroundWorkerExchangeValidate.RunWorkerAsync();
			wizard.NextEnabled = false;
			try
			{
				InstallActions.SetStatus(InstallResources.statusRegisterAssm);

				URLSecurity.AddCysarenSoftwareSites();
				EstMMCProgram.Install();

				InstallActions.SetStatus(InstallResources.ValidatingOldSettings);
				InstallActions.UpgradeSettings();
				InstallActions.SetStatus(InstallResources.BuildingADMailAddressesCache);
				ESTUtils.BuildADMailAddressesCache();
			}
			finally
			{
				// Next is enabled again even if a setup step throws.
				wizard.NextEnabled = true;
			}

			// We're done, let's wrap it up.
            wPageMailGateway_ShowFromNext(this, new EventArgs());
		}

		/// <summary>
		/// 	We're doing an uninstall.
		/// </summary>
		[
			MethodImpl(MethodImplOptions.NoInlining)
		]
		private void PerformUninstall()
		{
            Text = "Exchange Server Toolbox" + InstallResources.UninstallInstallation;
			// Jumps straight to the progress page. wPageRegistering_ShowFromNext does not start
			// the install worker when DeInstallation is set.
			wizard.NextTo(pageRegistering);
			backgroundWorkerUninstall.RunWorkerAsync();
		}

		/// <summary>
		/// 	Applies the Exchange settings when leaving the page.
		/// </summary>
		/// <param name="sender">The object that triggered the event.</param>
		/// <param name="e">The event args.</param>
		[
			MethodImpl(MethodImplOptions.NoInlining)
		]
		private void wPageExchange_CloseFromNext(Object sender, Gui.Wizard.PageEventArgs e)
		{
			// Only Exchange 2007 has settings to apply. Errors are logged only in debug mode and
			// never stop the wizard.
			if (ExchangeServer.Version == ExchangeServerVersion.Exchange2007_2010)
			{
				// Try to set the new settings in Exchange
				try
				{
					exchangeSettingsUserControl1.ApplySettings();
				}
				catch (Exception ex)
				{
					if (ESTCommonUtils.DebugMode)
					{
						LogObjectBaseWindowsEventLog<ESTMailMessage>.WriteSimpleEventLogEntry("Installationerror: " + ex.ToString(), EventLogEntryType.Error);
					}
				}
			}
		}

		/// <summary>
		/// 	We've been shown showFromNext.
		/// </summary>
		/// <param name="sender">The object that triggered the event.</param>
		/// <param name="e">The event args.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void wPageExchange_ShowFromNext(Object sender, EventArgs e)
		{
			// Let's stall until we know whether we ought to show ourselves.
			using (new CursorSwitch())
			{
				// Waits for the validation worker started in PerformStandardSetup. DoEvents keeps
				// the UI responsive while it waits. The cached result read below is only final
				// once the worker is done.
				while (backgroundWorkerExchangeValidate.IsBusy)
				{
					Application.DoEvents();
				}
			}

			// If we're supposed to hide ourselves, then we do the following.
			if (!PossibleToContinue())
			{
				// Flip to the next page.
				wizard.Next();

				// Prevents the back button from bringing us to this page.
				wizard.Pages.Remove(wizardPageExchange);
			}
		}

		/// <summary>
		/// 	Determines whether it's possible to continue or not. This method is fairly
		/// 	expensive to invoke, and should rarely be invoked.
		/// </summary>
		/// <returns>
		/// 	true if it possible to continue, false otherwise.
		/// </returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool PossibleToContinue()
		{
			// Determines whether or not it possible to continue with the installation.
			if (!m_PossibleToContinue.HasValue)
			{
				// Only exchange 2007 has this possibility
				if (ExchangeServer.Version == ExchangeServerVersion.Exchange2007_2010)
				{
					try
					{
						// The result is cached, so the costly check runs only once. The first call
						// is made from the validation worker thread.
						m_PossibleToContinue = exchangeSettingsUserControl1.SettingsToChange();
					}
					catch (Exception ex)
					{
						if (ESTCommonUtils.DebugMode)
						{
							LogObjectBaseWindowsEventLog<ESTMailMessage>.WriteSimpleEventLogEntry(InstallResources.Installationerror + ex.ToString(), EventLogEntryType.Error);
						}
						// Any failure counts as "nothing to change", so the Exchange page is
						// skipped instead of blocking the wizard.
						m_PossibleToContinue = false;
					}
				}
				else
				{
					m_PossibleToContinue = false;
				}
			}

			return m_PossibleToContinue.Value;
		}

		/// <summary>
		/// 	Called when we're supposed to show our page.
		/// </summary>
		/// <param name="sender">The object that triggered the event.</param>
		/// <param name="e">The event args.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ClamAVPage_ShowFromNext(Object sender, EventArgs e)
		{
			// The ClamAV page is skipped when ClamAV is not used or every spam rule is disabled.
			// The checkbox is cleared so that CloseFromNext does not start an update.
			if (!Settings.Default.CYSARENUseClamAV ||
				Settings.Default.IncomingRules.GetAllEnabledState<IsSpamCondition>() == EnabledState.Disabled)
			{
				updateClamAVCheckBox.Checked = false;
				wizard.Next();

				// Prevents the back button from bringing us to this page.
				wizard.Pages.Remove(wizardPageClamAV);
			}
		}

		/// <summary>
		/// 	Called when the ClamAV page is deactivated.
		/// </summary>
		/// <param name="sender">The object that triggered the event.</param>
		/// <param name="e">The event args.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ClamAV_CloseFromNext(Object sender, Gui.Wizard.PageEventArgs e)
		{
			if (updateClamAVCheckBox.Checked)
			{
				updateClamAVProgressBar.Visible = true;
				wizard.NextEnabled = false;

				backgroundWorkerUpdateClamAV.RunWorkerAsync();
				// Blocks this page from closing until the update worker finishes. DoEvents keeps
				// the progress bar animating.
				while (backgroundWorkerUpdateClamAV.IsBusy)
				{
					Application.DoEvents();
				}
				// Cleared so that returning to this page and pressing Next again does not repeat
				// the update.
				updateClamAVCheckBox.Checked = false;
			}
		}

		/// <summary>
		/// 	Update ClamAV.
		/// </summary>
		/// <param name="sender">The object that sent the message.</param>
		/// <param name="e">The DoWorkEventArgs.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void backgroundWorkerUpdateClamAV_DoWork(object sender, DoWorkEventArgs e)
		{
			// Start an instance of EST x86
			ESTUtils.StartEST32BitHost();

			CYSARENClamAVHelper.Instance.UpdateClamAVDialog(false);
		}

		/// <summary>
		/// 	Once the Update ClamAV is completed.
		/// </summary>
		/// <param name="sender">The object that sent the event.</param>
		/// <param name="e">The RunWorkerCompletedEventArgs.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void backgroundWorkerUpdateClamAVDialog_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			updateClamAVProgressBar.Visible = false;
		}

		/// <summary>
		/// 	Initializes the service user page.
		/// </summary>
		/// <param name="sender">The object that sent the message.</param>
		/// <param name="e">The event args.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void wPageService_ShowFromNext(object sender, EventArgs e)
		{
			adUserControl.DesiredUser = "ESTServiceUser";

			// If the default service user already exists, it is preselected instead of creating a
			// new one.
			if (ADUser.Exists("ESTServiceUser"))
			{
				adUserControl.UserOption = ADUserDialogOption.SelectUserFromAD;
			}
		}

		/// <summary>
		/// 	Validates the data in the page.
		/// </summary>
		/// <param name="sender">The object that sent the message.</param>
		/// <param name="e">The event args.</param>
		[
			MethodImpl(MethodImplOptions.NoInlining)
		]
		private void wPageService_CloseFromNext(object sender, Gui.Wizard.PageEventArgs e)
		{
			if (!adUserControl.ValidateData())
			{
				// Keeps the wizard on the service page until the AD user data is valid.
				e.Page = pageService;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InstallForm_Closing(Object sender, FormClosingEventArgs e)
		{
			try
			{
                // Only a 64-bit process shuts down the 32-bit host. The short sleep gives it time
                // to exit before any remaining process is killed, also when the shutdown fails.
                if (Processes.Is64BitProcess)
                {
                    try
                    {
                        ApplicationControl.InstanceWCF.ShutdownApplication();
			            Thread.Sleep(10); 
                    }
			        catch 
			        {
			        }
                    Processes.Kill(Path.GetFileNameWithoutExtension("EST32BITHost.exe"));
                }
   			}
			finally
			{
				// Exchange services are checked whenever the form closes, even after the shutdown
				// attempt throws.
				ESTUtils.CheckExchangeServices();
			}
		}

		#region Page 2
		/// <summary>
		/// 	Page2 show First.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The cancel.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void wPageRegistering_ShowFromNext(Object sender, EventArgs e)
		{
			// All navigation is locked while the install worker runs. Its completion handler moves
			// to the next page.
			wizard.BackEnabled = false;
			wizard.NextEnabled = false;
			wizard.CancelEnabled = false;

			// Enable the page; we're going to manipulate it.
			pageRegistering.Enabled = true;

			// Start the progress bar.
			progressBar1.Style = ProgressBarStyle.Marquee;

			// Start the installation thread.
			if (!DeInstallation)
			{
				backgroundWorkerInstallation.RunWorkerAsync();
			}
		}

		/// <summary>
		/// 	Page2 back first.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void wPageRegistering_ShowFromBack(Object sender, EventArgs e)
		{
			// Going back stops the marquee and disables the page until it is shown again from
			// Next.
			progressBar1.Style = ProgressBarStyle.Blocks;
			pageRegistering.Enabled = false;
		}
		#endregion

		/// <summary>
		/// 	Called when the installation is completed.
		/// </summary>
		/// <param name="sender">The object that triggered the event.</param>
		/// <param name="e">The event args.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void wPageOutlookAddins_CloseFromNext(Object sender, Gui.Wizard.PageEventArgs e)
		{
			// This TCP port is opened for the Outlook add-in. The rule is limited to the domain
			// profile on Vista and later.
			int rulePort = WCFServiceHosts.cDefaultPort;

			string description = String.Format(Resources.AllowsClientsOfTheServersDomainToConnectToTheExchange,
				rulePort, "Exchange Server Toolbox", "Exchange Server Toolbox Outlook Add-in");

			string netshCmd = String.Empty;
			// Major version 6 is Vista. Earlier systems only know the old netsh firewall syntax.
			if (Environment.OSVersion.Version.Major < 6)
			{
				#region Windows XP / Server 2003 and earlier
				// In this format {0} is the rule name and {1} the port. The description argument
				// is not used by this syntax.
				netshCmd = String.Format(@"firewall add portopening ALL {1} ""{0}"" ENABLE ALL",
					@"Exchange Server Toolbox Outlook Add-in", rulePort, description);
				#endregion
			}
			else
			{
				#region Windows Vista and later
				netshCmd = String.Format(@"advfirewall firewall add rule name=""{0}"" protocol=TCP dir=in localport={1} action=allow profile=domain description=""{2}""",
					@"Exchange Server Toolbox Outlook Add-in", rulePort, description);
				#endregion
			}


			ProcessStartInfo psi = new ProcessStartInfo("netsh", netshCmd);
			psi.RedirectStandardOutput = true;
			psi.UseShellExecute = false;
			psi.CreateNoWindow = true;

			// netsh is started without waiting for it, and its exit code is not checked before the
			// form closes.
			Process.Start(psi);
			Close();
		}

		#region Page 4
		/// <summary>
		/// 	Occurs when the background register assembly thread has been completed.
		/// </summary>
		/// <param name="sender">The object that triggered the event.</param>
		/// <param name="e">The event args.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void backgroundRegisterAssemblyCompleted(Object sender, RunWorkerCompletedEventArgs e)
		{
			// A failed install is shown and keeps the wizard on this page, where Back and Cancel
			// are enabled again.
			if (e.Error != null)
			{
				MessageBox.Show(InstallResources.Installationerror + e.Error.Message, InstallResources.error, MessageBoxButtons.OK, MessageBoxIcon.Error);
				wizard.BackEnabled = wizard.CancelEnabled = true;
				return;
			}
			// Move on to the next page.
			wizard.Next();
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		private void wPageMailGateway_ShowFromNext(Object sender, EventArgs e)
		{
			// Gateway addresses are asked for only on a fresh install. An upgrade keeps the stored
			// values.
			if (!InstallActions.IsFreshInstall)
			{
				wizard.Next();

				// Prevents the back button from bringing us to this page.
				wizard.Pages.Remove(wizardPageMailGateway);
			}
		}
		#endregion

		/// <summary>
		/// 	Contains all logic when performing the actual install, for both
		/// 	platforms.
		/// </summary>
		[
			MethodImpl(MethodImplOptions.NoInlining)
		]
		private void InstallServices()
		{
			InstallActions.SetStatus(InstallResources.SavingSettings);

			// Settings are saved before the service is installed and started, so the service reads
			// the values chosen in this wizard.
			Settings.Default.Save(false, true);

			// Any existing service is removed first, so that the /install below runs against a
			// clean service entry.
			InstallActions.UninstallService();

			// Install the service.
			InstallActions.SetStatus(InstallResources.installService);

			// Defaults to the LocalSystem account name. It is replaced only when a real AD user
			// was chosen, so InstallAnyway installs the service without a username argument.
			string password = "/password=" + Enum.GetName(typeof(ServiceAccount), ServiceAccount.LocalSystem);
			string username = String.Empty;

			// As long as we're not annonymous as the service user, we'll add credentials.
			if (adUserControl.UserOption != ADUserDialogOption.InstallAnyway)
			{
				password = "/password=" + QuoteArgument(adUserControl.ADObject.Password);
				// The account is written as the machine's domain name, a backslash, then the logon
				// name. Example: with domain corp.local and logon ESTServiceUser it becomes
				// corp.local\ESTServiceUser.
				string account = IPGlobalProperties.GetIPGlobalProperties().DomainName + "\\" + adUserControl.ADObject.LogonName;
				username = "/username=" + QuoteArgument(account);
			}

			// Install the service
			string servicePath = Path.Combine(ESTCommonUtils.AssemblyFolder, InstallActions.ServiceExeName);
			// Int32.MaxValue is passed as the last argument, so the call waits for the service
			// installer without a practical limit.
			Files.Exec(servicePath, "/install /silent " + username + " " + password, Int32.MaxValue);

			List<Service.FailureAction> actions = new List<Service.FailureAction>();
			actions.Add(new Service.FailureAction());
			actions.Add(new Service.FailureAction());
			actions.Add(new Service.FailureAction());

			// Three FailureActions are given for the first, second and later failures. 86400
			// seconds is one day.
			Service.AddFailureActions("ExchangeServerToolboxService", actions, 86400, String.Empty, String.Empty, new Service.LogInstallMessageDelegate(LogInstallMessage));

			// The archive group is created before the service is started.
			UpdateArchiveGroup();

			// Start the service.
			Cysaren.ServiceProcess.Service.StartService("ExchangeServerToolboxService");

			// Finalize the installation for the installed Exchange version.
			switch (ExchangeServer.Version)
			{
				case ExchangeServerVersion.Exchange2003:
					InstallActions.InstallExchange2003();
					break;
				case ExchangeServerVersion.Exchange2007_2010:
					InstallActions.InstallExchange2007();
					break;
				case ExchangeServerVersion.NotDetected:
				default:
					// This should never happen.
					InstallActions.SetStatus(InstallResources.noExchangeInstall);
					Thread.Sleep(cSleepTime);
					break;
			}
		}

		/// <summary>
		/// 	Creates the group of users with access to the e-mail archive.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void UpdateArchiveGroup()
		{
			InstallActions.SetStatus(InstallResources.CreatingEMailArchiveAccessUserGroup);

			// Build setting for EMailArchiveUsers group name
			string usersContainer = IPGlobalProperties.GetIPGlobalProperties().DomainName + "/Users";

			InstallActions.CreateArchiveGroup(usersContainer);
		}

		/// <summary>
		/// 	Quotes a value so that it is passed as a single command line argument.
		/// </summary>
		/// <param name="value">The value to quote.</param>
		/// <returns>The quoted value.</returns>
		private static string QuoteArgument(string value)
		{
			// A null or empty value still yields the empty quoted pair "", so the argument keeps
			// its place on the command line.
			if (String.IsNullOrEmpty(value))
			{
				return "\"\"";
			}
			// Doubles any run of backslashes that comes right before a quote and then escapes the
			// quote, so the program reading the command line splits the arguments correctly.
			// Example: a\"b becomes a\\\"b.
			string escaped = Regex.Replace(value, @"(\\*)""", @"$1$1\""");
			// Trailing backslashes are doubled so that they cannot escape the closing quote added
			// below. Example: pass\ becomes "pass\\".
			escaped = Regex.Replace(escaped, @"(\\+)$", @"$1$1");
			return "\"" + escaped + "\"";
		}

		/// <summary>
		/// 	The event handler for the backgroundWorkerInstallationthread.
		/// </summary>
		/// <param name="sender">The object that triggered the event.</param>
		/// <param name="e">The event args.</param>
		[
			MethodImpl(MethodImplOptions.NoInlining)
		]
		private void backgroundWorkerInstallation_DoWork(Object sender, DoWorkEventArgs e)
		{
			InstallServices();
		}

		/// <summary>
		/// 	The event handler for the background uninstall operation.
		/// </summary>
		/// <param name="sender">The object that sent the message.</param>
		/// <param name="e">The event args.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void backgroundWorkerUninstall_DoWork(object sender, DoWorkEventArgs e)
		{

			// Finalize Exchange
			switch (ExchangeServer.Version)
			{
				// With no Exchange the services are removed and the application exits here. The
				// UninstallServices call at the end is skipped for this case.
				case ExchangeServerVersion.NotDetected:
					InstallActions.UninstallServices();
					InstallActions.SetStatus(InstallResources.noExchangeInstall);
					Thread.Sleep(cSleepTime);
					// Application.Exit is called from the worker thread, so the completed
					// handler's Close may not run for this path.
					Application.Exit();
					return;
				case ExchangeServerVersion.Exchange2003:
					InstallActions.UninstallExchange2003();
					break;
				case ExchangeServerVersion.Exchange2007_2010:
					// Deregister the transport agents
					InstallActions.UninstallAgents();
					break;
			}

			InstallActions.UninstallServices();
		}

		/// <summary>
		/// 	Called once the backgroundthread for deinstallation has been completed.
		/// </summary>
		/// <param name="sender">The object that triggered the event.</param>
		/// <param name="e">The event args.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void backgroundWorkerUninstall_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// Close the dialog.
			Close();
		}

		/// <summary>
		/// 	Open the folder contianing the remote installer
		/// </summary>
		/// <param name="sender">The object that triggered the event.</param>
		/// <param name="e">The event args.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void linkLabelOpenAddinSetupFolder_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			Files.Exec("explorer.exe", "/select," + Files.GetAssemblyRelativePath(remoteInstallerControl.InstallerPath));
		}

		/// <summary>
		/// 	Browse to the help-file.
		/// </summary>
		/// <param name="sender">The object that triggered the event.</param>
		/// <param name="e">The event args.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void linkLabelMsGpoHint_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			Files.Exec(cKBUrlEnableRemoteScripting, String.Empty);
		}

		/// <summary>
		/// Fills the cached PossibleToContinue result off the UI thread.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void backgroundWorkerExchangeValidate_DoWork(object sender, DoWorkEventArgs e)
		{
			PossibleToContinue();
		}

		#region Base clean
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        #region Windows Form Designer generated code
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InstallForm));
            this.backgroundWorkerUpdateClamAV = new System.ComponentModel.BackgroundWorker();
            this.backgroundWorkerInstallation = new System.ComponentModel.BackgroundWorker();
            this.backgroundWorkerUninstall = new System.ComponentModel.BackgroundWorker();
            this.wizard = new Gui.Wizard.Wizard();
            this.wizardPageMailGateway = new Gui.Wizard.WizardPage();
            this.mailGatewayLabel = new System.Windows.Forms.Label();
            this.mailGatewayIPs = new Cysaren.ExchangeServerToolbox.UserControls.ExternalIPAddresses();
            this.pageOutlookAddins = new Gui.Wizard.WizardPage();
            this.linkLabelMsGpoHint = new System.Windows.Forms.LinkLabel();
            this.linkLabelOpenAddinSetupFolder = new System.Windows.Forms.LinkLabel();
            this.labelOlAddinDesc1 = new System.Windows.Forms.Label();
            this.labelOlAddinDesc2 = new System.Windows.Forms.Label();
            this.remoteInstallerControl = new Cysaren.ExchangeServerToolbox.UserControls.EstRemoteInstallerControl();
            this.pageRegistering = new Gui.Wizard.WizardPage();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.lStatus = new System.Windows.Forms.Label();
            this.pageService = new Gui.Wizard.WizardPage();
            this.adUserControl = new Cysaren.ActiveDirectory.ADUserControl();
            this.wizardPageExchange = new Gui.Wizard.WizardPage();
            this.pictureBoxExchangeIcon = new System.Windows.Forms.PictureBox();
            this.exchangeSettingsUserControl1 = new Cysaren.ExchangeServerToolbox.Install.ExchangeSettingsUserControl();
            this.wizardPageClamAV = new Gui.Wizard.WizardPage();
            this.pictureBoxVirusWarn = new System.Windows.Forms.PictureBox();
            this.labelWarning = new System.Windows.Forms.Label();
            this.updateClamAVCheckBox = new System.Windows.Forms.CheckBox();
            this.clamAVDescLabel = new System.Windows.Forms.Label();
            this.updateClamAVProgressBar = new System.Windows.Forms.ProgressBar();
            this.backgroundWorkerExchangeValidate = new System.ComponentModel.BackgroundWorker();
            this.wizard.SuspendLayout();
            this.wizardPageMailGateway.SuspendLayout();
            this.pageOutlookAddins.SuspendLayout();
            this.pageRegistering.SuspendLayout();
            this.pageService.SuspendLayout();
            this.wizardPageExchange.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxExchangeIcon)).BeginInit();
            this.wizardPageClamAV.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxVirusWarn)).BeginInit();
            this.SuspendLayout();
            // 
            // backgroundWorkerUpdateClamAV
            // 
            this.backgroundWorkerUpdateClamAV.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerUpdateClamAV_DoWork);
            this.backgroundWorkerUpdateClamAV.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerUpdateClamAVDialog_RunWorkerCompleted);
            // 
            // backgroundWorkerInstallation
            // 
            this.backgroundWorkerInstallation.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerInstallation_DoWork);
            this.backgroundWorkerInstallation.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundRegisterAssemblyCompleted);
            // 
            // backgroundWorkerUninstall
            // 
            this.backgroundWorkerUninstall.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerUninstall_DoWork);
            this.backgroundWorkerUninstall.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerUninstall_RunWorkerCompleted);
            // 
            // wizard
            // 
            this.wizard.CancelEnabled = false;
            this.wizard.Controls.Add(this.wizardPageMailGateway);
            this.wizard.Controls.Add(this.pageOutlookAddins);
            this.wizard.Controls.Add(this.pageRegistering);
            this.wizard.Controls.Add(this.pageService);
            this.wizard.Controls.Add(this.wizardPageExchange);
            this.wizard.Controls.Add(this.wizardPageClamAV);
            this.wizard.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.wizard, "wizard");
            this.wizard.Name = "wizard";
            this.wizard.Pages.AddRange(new Gui.Wizard.WizardPage[] {
            this.wizardPageMailGateway,
            this.wizardPageClamAV,
            this.wizardPageExchange,
            this.pageService,
            this.pageRegistering,
            this.pageOutlookAddins});
            // 
            // wizardPageMailGateway
            // 
            this.wizardPageMailGateway.Controls.Add(this.mailGatewayLabel);
            this.wizardPageMailGateway.Controls.Add(this.mailGatewayIPs);
            resources.ApplyResources(this.wizardPageMailGateway, "wizardPageMailGateway");
            this.wizardPageMailGateway.IsFinishPage = false;
            this.wizardPageMailGateway.Name = "wizardPageMailGateway";
            this.wizardPageMailGateway.ShowFromNext += new System.EventHandler(this.wPageMailGateway_ShowFromNext);
            // 
            // mailGatewayLabel
            // 
            resources.ApplyResources(this.mailGatewayLabel, "mailGatewayLabel");
            this.mailGatewayLabel.Name = "mailGatewayLabel";
            // 
            // mailGatewayIPs
            // 
            this.mailGatewayIPs.BackColor = System.Drawing.Color.Transparent;
            this.mailGatewayIPs.IpAddresses = "";
            resources.ApplyResources(this.mailGatewayIPs, "externalIPAddresses1");
            this.mailGatewayIPs.Name = "externalIPAddresses1";
            // 
            // pageOutlookAddins
            // 
            this.pageOutlookAddins.Controls.Add(this.linkLabelMsGpoHint);
            this.pageOutlookAddins.Controls.Add(this.linkLabelOpenAddinSetupFolder);
            this.pageOutlookAddins.Controls.Add(this.labelOlAddinDesc1);
            this.pageOutlookAddins.Controls.Add(this.labelOlAddinDesc2);
            this.pageOutlookAddins.Controls.Add(this.remoteInstallerControl);
            resources.ApplyResources(this.pageOutlookAddins, "wizardPageOutlookAddin");
            this.pageOutlookAddins.IsFinishPage = true;
            this.pageOutlookAddins.Name = "wizardPageOutlookAddin";
            this.pageOutlookAddins.CloseFromNext += new Gui.Wizard.PageEventHandler(this.wPageOutlookAddins_CloseFromNext);
            // 
            // linkLabelMsGpoHint
            // 
            resources.ApplyResources(this.linkLabelMsGpoHint, "linkLabelMsGpoHint");
            this.linkLabelMsGpoHint.BackColor = System.Drawing.Color.Transparent;
            this.linkLabelMsGpoHint.Name = "linkLabelMsGpoHint";
            this.linkLabelMsGpoHint.TabStop = true;
            this.linkLabelMsGpoHint.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelMsGpoHint_LinkClicked);
            // 
            // linkLabelOpenAddinSetupFolder
            // 
            resources.ApplyResources(this.linkLabelOpenAddinSetupFolder, "linkLabelOpenAddinSetupFolder");
            this.linkLabelOpenAddinSetupFolder.BackColor = System.Drawing.Color.Transparent;
            this.linkLabelOpenAddinSetupFolder.Name = "linkLabelOpenAddinSetupFolder";
            this.linkLabelOpenAddinSetupFolder.TabStop = true;
            this.linkLabelOpenAddinSetupFolder.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelOpenAddinSetupFolder_LinkClicked);
            // 
            // labelOlAddinDesc1
            // 
            this.labelOlAddinDesc1.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.labelOlAddinDesc1, "labelOlAddinDesc1");
            this.labelOlAddinDesc1.Name = "labelOlAddinDesc1";
            // 
            // labelOlAddinDesc2
            // 
            resources.ApplyResources(this.labelOlAddinDesc2, "labelOlAddinDesc2");
            this.labelOlAddinDesc2.Name = "labelOlAddinDesc2";
            // 
            // remoteInstallerControl
            // 
            this.remoteInstallerControl.ConnectionTimeout = System.TimeSpan.Parse("00:00:03");
            this.remoteInstallerControl.InstallerPath = "..\\EstOlAddinSetup-En.msi";
            resources.ApplyResources(this.remoteInstallerControl, "remoteInstallerControl");
            this.remoteInstallerControl.Name = "remoteInstallerControl";
            this.remoteInstallerControl.ShowComputer = Cysaren.Utils.Net.ComputerTypes.WorkstationOrServer;
            this.remoteInstallerControl.ShowCredentialsPanel = false;
            this.remoteInstallerControl.ShowGroups = false;
            this.remoteInstallerControl.ShowInstallButton = false;
            // 
            // pageRegistering
            // 
            this.pageRegistering.Controls.Add(this.progressBar1);
            this.pageRegistering.Controls.Add(this.lStatus);
            resources.ApplyResources(this.pageRegistering, "wizardPageRegistering");
            this.pageRegistering.IsFinishPage = false;
            this.pageRegistering.Name = "wizardPageRegistering";
            this.pageRegistering.ShowFromBack += new System.EventHandler(this.wPageRegistering_ShowFromBack);
            this.pageRegistering.ShowFromNext += new System.EventHandler(this.wPageRegistering_ShowFromNext);
            // 
            // progressBar1
            // 
            resources.ApplyResources(this.progressBar1, "progressBar1");
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            // 
            // lStatus
            // 
            resources.ApplyResources(this.lStatus, "lStatus");
            this.lStatus.Name = "lStatus";
            // 
            // pageService
            // 
            this.pageService.Controls.Add(this.adUserControl);
            resources.ApplyResources(this.pageService, "wizardPageService");
            this.pageService.IsFinishPage = false;
            this.pageService.Name = "wizardPageService";
            this.pageService.CloseFromNext += new Gui.Wizard.PageEventHandler(this.wPageService_CloseFromNext);
            this.pageService.ShowFromNext += new System.EventHandler(this.wPageService_ShowFromNext);
            // 
            // adUserControl
            // 
            this.adUserControl.AccessibleAD = true;
            this.adUserControl.AddCreatedUserToAdminGroup = true;
            resources.ApplyResources(this.adUserControl, "adUserControl");
            this.adUserControl.Message = "";
            this.adUserControl.MinimumSize = new System.Drawing.Size(480, 140);
            this.adUserControl.Name = "adUserControl";
            this.adUserControl.PasswordWithoutAD = "";
            this.adUserControl.UsernameWithoutAD = "";
            this.adUserControl.UserOption = Cysaren.ActiveDirectory.ADUserDialogOption.CreateNewUser;
            this.adUserControl.KeyUp += new System.Windows.Forms.KeyEventHandler(this.control_KeyUp);
            // 
            // wizardPageExchange
            // 
            this.wizardPageExchange.Controls.Add(this.pictureBoxExchangeIcon);
            this.wizardPageExchange.Controls.Add(this.exchangeSettingsUserControl1);
            resources.ApplyResources(this.wizardPageExchange, "wizardPageExchange");
            this.wizardPageExchange.IsFinishPage = false;
            this.wizardPageExchange.Name = "wizardPageExchange";
            this.wizardPageExchange.CloseFromNext += new Gui.Wizard.PageEventHandler(this.wPageExchange_CloseFromNext);
            this.wizardPageExchange.ShowFromNext += new System.EventHandler(this.wPageExchange_ShowFromNext);
            // 
            // pictureBoxExchangeIcon
            // 
            resources.ApplyResources(this.pictureBoxExchangeIcon, "pictureBoxExchangeIcon");
            this.pictureBoxExchangeIcon.Name = "pictureBoxExchangeIcon";
            this.pictureBoxExchangeIcon.TabStop = false;
            // 
            // exchangeSettingsUserControl1
            // 
            resources.ApplyResources(this.exchangeSettingsUserControl1, "exchangeSettingsUserControl1");
            this.exchangeSettingsUserControl1.Name = "exchangeSettingsUserControl1";
            // 
            // wizardPageClamAV
            // 
            this.wizardPageClamAV.Controls.Add(this.pictureBoxVirusWarn);
            this.wizardPageClamAV.Controls.Add(this.labelWarning);
            this.wizardPageClamAV.Controls.Add(this.updateClamAVCheckBox);
            this.wizardPageClamAV.Controls.Add(this.clamAVDescLabel);
            this.wizardPageClamAV.Controls.Add(this.updateClamAVProgressBar);
            resources.ApplyResources(this.wizardPageClamAV, "wizardPageClamAV");
            this.wizardPageClamAV.IsFinishPage = false;
            this.wizardPageClamAV.Name = "wizardPageClamAV";
            this.wizardPageClamAV.CloseFromNext += new Gui.Wizard.PageEventHandler(this.ClamAV_CloseFromNext);
            this.wizardPageClamAV.ShowFromNext += new System.EventHandler(this.ClamAVPage_ShowFromNext);
            // 
            // pictureBoxVirusWarn
            // 
            resources.ApplyResources(this.pictureBoxVirusWarn, "pictureBoxVirusWarn");
            this.pictureBoxVirusWarn.Name = "pictureBoxVirusWarn";
            this.pictureBoxVirusWarn.TabStop = false;
            // 
            // labelWarning
            // 
            resources.ApplyResources(this.labelWarning, "labelWarning");
            this.labelWarning.Name = "labelWarning";
            // 
            // updateClamAVCheckBox
            // 
            resources.ApplyResources(this.updateClamAVCheckBox, "updateClamAVCheckBox");
            this.updateClamAVCheckBox.Checked = true;
            this.updateClamAVCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.updateClamAVCheckBox.Name = "updateClamAVCheckBox";
            this.updateClamAVCheckBox.UseVisualStyleBackColor = true;
            // 
            // clamAVDescLabel
            // 
            resources.ApplyResources(this.clamAVDescLabel, "clamAVDescLabel");
            this.clamAVDescLabel.Name = "clamAVDescLabel";
            // 
            // updateClamAVProgressBar
            // 
            resources.ApplyResources(this.updateClamAVProgressBar, "updateClamAVProgressBar");
            this.updateClamAVProgressBar.Name = "updateClamAVProgressBar";
            this.updateClamAVProgressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            // 
            // backgroundWorkerExchangeValidate
            // 
            this.backgroundWorkerExchangeValidate.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerExchangeValidate_DoWork);
            // 
            // InstallForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.wizard);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InstallForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.InstallForm_Closing);
            this.Shown += new System.EventHandler(this.InstallForm_Shown);
            this.wizard.ResumeLayout(false);
            this.wizardPageMailGateway.ResumeLayout(false);
            this.pageOutlookAddins.ResumeLayout(false);
            this.pageOutlookAddins.PerformLayout();
            this.pageRegistering.ResumeLayout(false);
            this.pageRegistering.PerformLayout();
            this.pageService.ResumeLayout(false);
            this.wizardPageExchange.ResumeLayout(false);
            this.wizardPageExchange.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxExchangeIcon)).EndInit();
            this.wizardPageClamAV.ResumeLayout(false);
            this.wizardPageClamAV.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxVirusWarn)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
		

		/// <summary>
		/// 	Called whenever a logmessage is generated during the installation of
		/// 	the services.
		/// </summary>
		/// <param name="type">The type of message.</param>
		/// <param name="message">The message.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
        private static void LogInstallMessage(EventLogEntryType type, String message)
        {
        }
		#endregion

		private System.ComponentModel.IContainer components;
		private Gui.Wizard.Wizard wizard;
		private Gui.Wizard.WizardPage pageRegistering;
		private Gui.Wizard.WizardPage wizardPageClamAV;
		private System.Windows.Forms.Label lStatus;
		private System.Windows.Forms.ProgressBar progressBar1;
		private Gui.Wizard.WizardPage wizardPageExchange;
		private System.Windows.Forms.CheckBox updateClamAVCheckBox;
		private System.Windows.Forms.Label clamAVDescLabel;
		private Gui.Wizard.WizardPage wizardPageMailGateway;
		private System.Windows.Forms.Label mailGatewayLabel;
		private Cysaren.ExchangeServerToolbox.Install.ExchangeSettingsUserControl exchangeSettingsUserControl1;
		private System.Windows.Forms.PictureBox pictureBoxExchangeIcon;
		private Cysaren.ExchangeServerToolbox.UserControls.ExternalIPAddresses mailGatewayIPs;
		private System.Windows.Forms.ProgressBar updateClamAVProgressBar;
		private System.ComponentModel.BackgroundWorker backgroundWorkerUpdateClamAV;
		private Gui.Wizard.WizardPage pageService;
		private Cysaren.ActiveDirectory.ADUserControl adUserControl;
		private System.ComponentModel.BackgroundWorker backgroundWorkerInstallation;
		private Gui.Wizard.WizardPage pageOutlookAddins;
		private System.Windows.Forms.PictureBox pictureBoxVirusWarn;
		private System.Windows.Forms.Label labelWarning;
		private System.ComponentModel.BackgroundWorker backgroundWorkerUninstall;
		private System.Windows.Forms.LinkLabel linkLabelMsGpoHint;
		private System.Windows.Forms.LinkLabel linkLabelOpenAddinSetupFolder;
		private System.Windows.Forms.Label labelOlAddinDesc1;
		private System.Windows.Forms.Label labelOlAddinDesc2;
		private Cysaren.ExchangeServerToolbox.UserControls.EstRemoteInstallerControl remoteInstallerControl;
		private System.ComponentModel.BackgroundWorker backgroundWorkerExchangeValidate;
    }
}
