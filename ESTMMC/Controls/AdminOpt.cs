/*
 * Runs a single shared administrator options dialog whose controls either bind to named settings
 * or write straight to static flags. The constructor runs InitializeComponent, then AddBindings,
 * then fills the remaining controls from ESTCommonUtils, SpamD and the settings, and the change
 * handlers attached along the way push later edits back to those same statics. Buttons replay
 * chosen diagnostic mail files through ESTClientCannel.ProcessMessage, raise a test exception, or
 * show mailbox counts against the licence. The mailbox count is refreshed on every showing; the
 * other labels are set once at construction.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Cysaren.ActiveDirectory;
using Cysaren.IO;
using Cysaren.SpamUtils;
using Cysaren.Utils;

namespace Cysaren.ExchangeServerToolbox.Controls
{
	public class AdminOpt : Form
	{
		private IContainer components;

		private CheckBox cBAddAddrsOfADtoAWL;

		private CheckBox cBCheckAD;

		private CheckBox cBAlwaysFromOutside;

		private Label label1;

		private CheckBox cBCheckNetwork;

		private CheckBox cBLogErrorsToWinApp;

		private CheckBox cBLogAllToTXT;

		private Label lSettingsPath;

		/// <summary>
		/// Not bound; its CheckStateChanged handler mirrors it into ESTCommonUtils.DebugMode.
		/// </summary>
		private CheckBox cBVerboseLog;

		private CheckBox cBSaveFWD;

		private Label lUserConfig;

		/// <summary>
		/// Not bound; its CheckStateChanged handler mirrors it into
		/// ESTCommonUtils.UseSystemCodePage.
		/// </summary>
		private CheckBox cBUseSystemCodePage;

		private Button bLoadTestMail;

		private OpenFileDialog openFileDialog;

		/// <summary>
		/// Range 1 to 8 with a designer default of 3; every change is copied to
		/// SpamD.MaxSpareValue.
		/// </summary>
		private NumericUpDown nUDMaxSpare;

		private Label lMailboxCount;

		private Label lspamdOptions;

		/// <summary>
		/// Range 0 to 9 with a designer default of 3, bound to the backup compression setting.
		/// </summary>
		private NumericUpDown numericUpDownSettingsBackupCompressionLevel;

		private Label labelSettingsBackupCompressionLevel;

		/// <summary>
		/// Backing field for Instance; assigning null through the setter makes the next read build
		/// a fresh dialog.
		/// </summary>
		private static AdminOpt adminOpt;

		private Label lMailboxCountValue;

		private Button buttonTestException;

		private Button buttonLastAdMailAddresses;

		private Label lDemoInstDateValue;

		private Label lDemoInstDate;

		private CheckBox cBSaveOrig;

		/// <summary>
		/// One shared dialog per process, created on first read; the getter is not locked, so it is
		/// meant to be called from the UI thread only.
		/// </summary>
		public static AdminOpt Instance
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				// Created lazily, so the constructor's reads of settings and statics happen on
				// first access, not at type load.
				if (adminOpt == null)
				{
					adminOpt = new AdminOpt();
				}
				return adminOpt;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				adminOpt = value;
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private AdminOpt()
		{
			InitializeComponent();
			// Bindings are added before the non-bound controls are filled, so the bound check
			// boxes show stored settings rather than the designer defaults.
			AddBindings();
			// Set once here and not refreshed on later showings of the shared instance.
			lUserConfig.Text = Settings.Default.SpamAssassinSettingsProvider.UsedConfig;
			cBVerboseLog.Checked = ESTCommonUtils.DebugMode;
			// The designer default is checked, so the handler fires only when the stored flag is
			// false, and it writes that same value back.
			cBUseSystemCodePage.Checked = ESTCommonUtils.UseSystemCodePage;
			// The handler is attached before the value is assigned, so setting the saved value
			// here also writes it back to SpamD.MaxSpareValue, which must accept a value between 1
			// and 8.
			nUDMaxSpare.ValueChanged += new System.EventHandler(nUDMaxSpare_ValueChanged);
			// A stored value outside 1 to 8 makes the NumericUpDown setter throw
			// ArgumentOutOfRangeException and construction fails; with a stored 5 the value
			// differs from the default 3, so ValueChanged fires and assigns 5 back.
			nUDMaxSpare.Value = SpamD.MaxSpareValue;
			lDemoInstDateValue.Text = Settings.Default.IDate.ToString();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void AddBindings()
		{
			// In the designer there are no runtime settings to bind to, so binding is skipped
			// there.
			if (DesignMode)
			{
				return;
			}
			// The third argument names the setting the Checked property is bound to, and it must
			// match the setting's name exactly as spelled.
			ReflectionUtils.AddDataBinding(cBAddAddrsOfADtoAWL, "Checked", "CYSARENAllowAddADToAWL");
			ReflectionUtils.AddDataBinding(cBCheckAD, "Checked", "CYSARENCheckSenderAgainstAD");
			ReflectionUtils.AddDataBinding(cBCheckNetwork, "Checked", "CYSARENCheckSenderAgainstNetwork");
			ReflectionUtils.AddDataBinding(cBLogErrorsToWinApp, "Checked", "CYSARENLogErrorsToWindowsAppLog");
			ReflectionUtils.AddDataBinding(cBAlwaysFromOutside, "Checked", "CYSARENAllwaysFromOutside");
			ReflectionUtils.AddDataBinding(cBLogAllToTXT, "Checked", "CYSARENLogAllToTXT");
			ReflectionUtils.AddDataBinding(cBSaveOrig, "Checked", "DebugSaveOriginalMail");
			ReflectionUtils.AddDataBinding(cBSaveFWD, "Checked", "CYSARENSaveBeforeFWD");
			// The compression spinner runs from 0 to 9; a stored value outside that range would
			// fail when bound.
			ReflectionUtils.AddDataBinding(numericUpDownSettingsBackupCompressionLevel, "Value", "CYSARENSettingsBackupCompression");
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void nUDMaxSpare_ValueChanged(object sender, System.EventArgs e)
		{
			// The control's range keeps this between 1 and 8; the explicit decimal-to-int cast
			// truncates any fraction toward zero.
			SpamD.MaxSpareValue = (int)nUDMaxSpare.Value;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void AdminOptions_KeyUp(object sender, KeyEventArgs e)
		{
			// KeyPreview is on, so Escape closes the dialog whichever control has focus.
			if (e.KeyCode == Keys.Escape)
			{
				// Because KeyPreview is on, the form sees the key before the focused control.
				Close();
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void cBUseSystemCodePage_CheckStateChanged(object sender, System.EventArgs e)
		{
			ESTCommonUtils.UseSystemCodePage = cBUseSystemCodePage.Checked;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void cBDebugMode_CheckStateChanged(object sender, System.EventArgs e)
		{
			ESTCommonUtils.DebugMode = cBVerboseLog.Checked;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void bLoadTestMail_Click(object sender, System.EventArgs e)
		{
			// The filter is set before every showing of the picker.
			openFileDialog.Filter = FileFilter.GetFilterString(FileFilters.ExchangeServerToolboxDiagnosticFiles);
			// Cancelling the file picker replays nothing.
			if (openFileDialog.ShowDialog(FindForm()) != DialogResult.OK)
			{
				return;
			}
			// Multiselect is on, so this can hold several paths.
			string[] fileNames = openFileDialog.FileNames;
			for (int i = 0; i < fileNames.Length; i++)
			{
				string fileName = fileNames[i];
				// Each selected file is processed on its own thread, so several test mails run at
				// once and finish in any order; fileName is copied per iteration so each thread
				// keeps its own file.
				new Thread(delegate ()
				{
					// Runs off the UI thread; these are foreground threads, so the process stays
					// alive until every replay finishes.
					ESTClientCannel.ProcessMessage(new MessageFromFile(fileName), ProcessMode.ClientLog);
				}).Start();
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void AdminOpt_Shown(object sender, System.EventArgs e)
		{
			// The count is read each time the form is shown, so it follows AD changes between
			// openings of the shared dialog.
			lMailboxCountValue.Text = ADUtils.MailboxesCount.ToString();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void buttonTestException_Click(object sender, System.EventArgs e)
		{
			// Raises an exception on purpose so that error handling and logging can be tested.
			throw new TestException(MMC3.Properties.Resources.ThisIsAnException);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void buttonLastAdMailAddresses_Click(object sender, System.EventArgs e)
		{
			// Read once, so the null check and the count below use the same collection.
			StringCollection c = ESTUtils.RelevantLastChangedADMailAdresses;
			// With no list of recently changed addresses, only the total and licensed mailbox
			// counts are shown.
			if (c != null)
			{
				string l1 = MMC3.Properties.Resources.ExceptedMailboxCount;
				string l2 = MMC3.Properties.Resources.ExceptedMailAddressesCount;
				// Shows how many mailboxes exceed the licence; for example, 120 mailboxes in AD
				// with 100 allowed shows 20, and fewer mailboxes than allowed gives a negative
				// number.
				string label = l1 + (ESTUtils.MailboxesInAD - Settings.Default.CustomerLicenseInfo.AllowedMailboxcount) + Environment.NewLine +
					l2 + c.Count + Environment.NewLine;
				// Shown as a message box over the count lines built above.
				MessageBox.Show(label + c, MMC3.Properties.Resources.Counts);
			}
			else
			{
				// The AD mailbox count goes in as the first format argument and the licensed count
				// as the second.
				MessageBox.Show(string.Format(MMC3.Properties.Resources.MailboxesCount0LicensedMailboxes1, ADUtils.MailboxesCount, Settings.Default.CustomerLicenseInfo.AllowedMailboxcount));
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override void Dispose(bool disposing)
		{
			// Managed components are released only on an explicit Dispose, not during
			// finalization.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The BeginInit and EndInit calls around the two spinners let Minimum, Maximum and Value
		/// be set in any order without range errors; resources supply texts and layout, and
		/// KeyPreview enables the Escape handler.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(AdminOpt));
			cBAddAddrsOfADtoAWL = new CheckBox();
			cBCheckAD = new CheckBox();
			cBCheckNetwork = new CheckBox();
			cBLogErrorsToWinApp = new CheckBox();
			cBAlwaysFromOutside = new CheckBox();
			label1 = new Label();
			cBLogAllToTXT = new CheckBox();
			cBVerboseLog = new CheckBox();
			cBSaveFWD = new CheckBox();
			lSettingsPath = new Label();
			lUserConfig = new Label();
			cBUseSystemCodePage = new CheckBox();
			bLoadTestMail = new Button();
			openFileDialog = new OpenFileDialog();
			nUDMaxSpare = new NumericUpDown();
			lspamdOptions = new Label();
			numericUpDownSettingsBackupCompressionLevel = new NumericUpDown();
			labelSettingsBackupCompressionLevel = new Label();
			lMailboxCount = new Label();
			lMailboxCountValue = new Label();
			buttonTestException = new Button();
			buttonLastAdMailAddresses = new Button();
			lDemoInstDateValue = new Label();
			lDemoInstDate = new Label();
			cBSaveOrig = new CheckBox();
			((ISupportInitialize)nUDMaxSpare).BeginInit();
			((ISupportInitialize)numericUpDownSettingsBackupCompressionLevel).BeginInit();
			SuspendLayout();
			resources.ApplyResources(label1, "label1");
			label1.Name = "label1";
			resources.ApplyResources(lSettingsPath, "lSettingsPath");
			lSettingsPath.AutoEllipsis = true;
			lSettingsPath.Name = "lSettingsPath";
			resources.ApplyResources(cBAddAddrsOfADtoAWL, "cBAddAddrsOfADtoAWL");
			cBAddAddrsOfADtoAWL.AutoEllipsis = true;
			cBAddAddrsOfADtoAWL.Name = "cBAddAddrsOfADtoAWL";
			cBAddAddrsOfADtoAWL.UseVisualStyleBackColor = true;
			resources.ApplyResources(cBCheckAD, "cBCheckAD");
			cBCheckAD.Name = "cBCheckAD";
			cBCheckAD.UseVisualStyleBackColor = true;
			resources.ApplyResources(cBCheckNetwork, "cBCheckNetwork");
			cBCheckNetwork.Checked = true;
			cBCheckNetwork.CheckState = CheckState.Checked;
			cBCheckNetwork.Name = "cBCheckNetwork";
			cBCheckNetwork.UseVisualStyleBackColor = true;
			resources.ApplyResources(cBLogErrorsToWinApp, "cBLogErrorsToWinApp");
			cBLogErrorsToWinApp.Checked = true;
			cBLogErrorsToWinApp.CheckState = CheckState.Checked;
			cBLogErrorsToWinApp.Name = "cBLogErrorsToWinApp";
			cBLogErrorsToWinApp.UseVisualStyleBackColor = true;
			resources.ApplyResources(cBAlwaysFromOutside, "cBAlwaysFromOutside");
			cBAlwaysFromOutside.Name = "cBAlwaysFromOutside";
			cBAlwaysFromOutside.UseVisualStyleBackColor = true;
			resources.ApplyResources(cBLogAllToTXT, "cBLogAllToTxt");
			cBLogAllToTXT.Name = "cBLogAllToTxt";
			cBLogAllToTXT.UseVisualStyleBackColor = true;
			resources.ApplyResources(cBVerboseLog, "cBVerboseLog");
			cBVerboseLog.Name = "cBVerboseLog";
			cBVerboseLog.UseVisualStyleBackColor = true;
			cBVerboseLog.CheckStateChanged += new System.EventHandler(cBDebugMode_CheckStateChanged);
			resources.ApplyResources(cBSaveFWD, "cBSaveFWD");
			cBSaveFWD.Name = "cBSaveFWD";
			cBSaveFWD.UseVisualStyleBackColor = true;
			resources.ApplyResources(lUserConfig, "lUserConfig");
			lUserConfig.AutoEllipsis = true;
			lUserConfig.Name = "lUserConfig";
			resources.ApplyResources(cBUseSystemCodePage, "cBUseSystemCodePage");
			cBUseSystemCodePage.AutoEllipsis = true;
			cBUseSystemCodePage.Checked = true;
			cBUseSystemCodePage.CheckState = CheckState.Checked;
			cBUseSystemCodePage.Name = "cBUseSystemCodePage";
			cBUseSystemCodePage.UseVisualStyleBackColor = true;
			cBUseSystemCodePage.CheckStateChanged += new System.EventHandler(cBUseSystemCodePage_CheckStateChanged);
			resources.ApplyResources(bLoadTestMail, "bLoadTestMail");
			bLoadTestMail.Name = "bLoadTestMail";
			bLoadTestMail.UseVisualStyleBackColor = true;
			bLoadTestMail.Click += new System.EventHandler(bLoadTestMail_Click);
			openFileDialog.DefaultExt = "*.eml";
			openFileDialog.FileName = "openFileDialog1";
			openFileDialog.Multiselect = true;
			resources.ApplyResources(nUDMaxSpare, "nUDMaxSpare");
			nUDMaxSpare.Maximum = new decimal(new int[] {
			8,
			0,
			0,
			0});
			nUDMaxSpare.Minimum = new decimal(new int[] {
			1,
			0,
			0,
			0});
			nUDMaxSpare.Name = "nUDMaxSpare";
			nUDMaxSpare.Value = new decimal(new int[] {
			3,
			0,
			0,
			0});
			lspamdOptions.AutoEllipsis = true;
			resources.ApplyResources(lspamdOptions, "lspamdOptions");
			lspamdOptions.Name = "lspamdOptions";
			resources.ApplyResources(numericUpDownSettingsBackupCompressionLevel, "numericUpDownSettingsBackupCompressionLevel");
			numericUpDownSettingsBackupCompressionLevel.Maximum = new decimal(new int[] {
			9,
			0,
			0,
			0});
			numericUpDownSettingsBackupCompressionLevel.Name = "numericUpDownSettingsBackupCompressionLevel";
			numericUpDownSettingsBackupCompressionLevel.Value = new decimal(new int[] {
			3,
			0,
			0,
			0});
			labelSettingsBackupCompressionLevel.AutoEllipsis = true;
			resources.ApplyResources(labelSettingsBackupCompressionLevel, "labelSettingsBackupCompressionLevel");
			labelSettingsBackupCompressionLevel.Name = "labelSettingsBackupCompressionLevel";
			lMailboxCount.AutoEllipsis = true;
			resources.ApplyResources(lMailboxCount, "lMailboxCount");
			lMailboxCount.Name = "lMailboxCount";
			resources.ApplyResources(lMailboxCountValue, "lMailboxCountValue");
			lMailboxCountValue.Name = "lMailboxCountValue";
			resources.ApplyResources(buttonTestException, "buttonTestException");
			buttonTestException.Name = "buttonTestException";
			buttonTestException.UseVisualStyleBackColor = true;
			buttonTestException.Click += new System.EventHandler(buttonTestException_Click);
			resources.ApplyResources(buttonLastAdMailAddresses, "buttonLastAdMailAddresses");
			buttonLastAdMailAddresses.Name = "buttonLastAdMailAddresses";
			buttonLastAdMailAddresses.UseVisualStyleBackColor = true;
			buttonLastAdMailAddresses.Click += new System.EventHandler(buttonLastAdMailAddresses_Click);
			resources.ApplyResources(lDemoInstDateValue, "lDemoInstDateValue");
			lDemoInstDateValue.Name = "lDemoInstDateValue";
			lDemoInstDate.AutoEllipsis = true;
			resources.ApplyResources(lDemoInstDate, "lDemoInstDate");
			lDemoInstDate.Name = "lDemoInstDate";
			resources.ApplyResources(cBSaveOrig, "cBSaveOrig");
			cBSaveOrig.Name = "cBSaveOrig";
			cBSaveOrig.UseVisualStyleBackColor = true;
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			BackColor = Color.White;
			Controls.Add(cBSaveOrig);
			Controls.Add(lDemoInstDateValue);
			Controls.Add(lDemoInstDate);
			Controls.Add(buttonLastAdMailAddresses);
			Controls.Add(buttonTestException);
			Controls.Add(lMailboxCountValue);
			Controls.Add(lMailboxCount);
			Controls.Add(nUDMaxSpare);
			Controls.Add(labelSettingsBackupCompressionLevel);
			Controls.Add(lspamdOptions);
			Controls.Add(numericUpDownSettingsBackupCompressionLevel);
			Controls.Add(bLoadTestMail);
			Controls.Add(cBUseSystemCodePage);
			Controls.Add(lUserConfig);
			Controls.Add(cBAddAddrsOfADtoAWL);
			Controls.Add(lSettingsPath);
			Controls.Add(cBCheckAD);
			Controls.Add(cBCheckNetwork);
			Controls.Add(cBLogErrorsToWinApp);
			Controls.Add(label1);
			Controls.Add(cBAlwaysFromOutside);
			Controls.Add(cBLogAllToTXT);
			Controls.Add(cBVerboseLog);
			Controls.Add(cBSaveFWD);
			FormBorderStyle = FormBorderStyle.SizableToolWindow;
			KeyPreview = true;
			Name = "AdminOpt";
			Opacity = 0.9D;
			ShowInTaskbar = false;
			Shown += new System.EventHandler(AdminOpt_Shown);
			KeyUp += new KeyEventHandler(AdminOptions_KeyUp);
			((ISupportInitialize)nUDMaxSpare).EndInit();
			((ISupportInitialize)numericUpDownSettingsBackupCompressionLevel).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
