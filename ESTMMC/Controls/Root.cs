namespace Cysaren.ExchangeServerToolbox.Controls
{
	using System;
	using System.Configuration;
	using System.Windows.Forms;
	using System.ComponentModel;
	using System.Runtime.CompilerServices;
	using Cysaren.ExchangeServerToolbox.RulesEngine;
	using Cysaren.Utils;


	/// <summary>
	/// Represents the Root control.
	/// </summary>
	public sealed class Root : ESTUserControlBase
	{
		#region Fields

		private System.ComponentModel.IContainer components;
		private Label lUseAntiVirus;
		private Label lUseSpamdescr;
		private CheckBox cBUseSpamFilter;
		private CheckBox cBUseVirusScanner;
		private Label lDoBackup;
		private CheckBox cBDoMailBackup;

		#endregion Fields

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="Root"/> class.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Root()
		{
			try
			{
				// This call is required by the Windows.Forms Designer.
				InitializeComponent();

				this.AddBindings();

				// Loading stays true while the check boxes are first synced from the rules, so the
				// CheckStateChanged handlers this triggers run under the loading flag; the finally
				// resets it even if syncing throws.
				Settings.Default.Loading = true;
				try
				{
					// The designer sets both boxes to Checked, so they are first set from the
					// actual rules; the Reset args are passed only because the handler's signature
					// requires them.
					bool save = Settings.Default.SaveUndoEnable;
					this.Root_CollectionChanged(this, new System.ComponentModel.ListChangedEventArgs(System.ComponentModel.ListChangedType.Reset, -1));
					Settings.Default.SaveUndoEnable = save;
					// Later edits to the incoming rules keep both boxes in sync without reopening
					// the page.
					Settings.Default.IncomingRules.ListChanged += new ListChangedEventHandler(this.Root_CollectionChanged);
					Settings.Default.SettingsLoaded += new SettingsLoadedEventHandler(this.Root_SettingsLoaded);
				}
				finally
				{
					Settings.Default.Loading = false;
				}
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}
		}

		#endregion Constructors

		#region Methods

		/// <summary>
		/// Handles the SettingsLoaded event of the Root control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Configuration.SettingsLoadedEventArgs"/> instance containing the event data.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Root_SettingsLoaded(object sender, SettingsLoadedEventArgs e)
		{
			// A settings reload may replace the rule list, so the boxes are refreshed; the handler
			// ignores its event args, so null is fine.
			Root_CollectionChanged(sender, null);
		}

		/// <summary>
		/// Handles the CollectionChanged event of the Root control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.ComponentModel.ListChangedEventArgs"/> instance containing the event data.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Root_CollectionChanged(object sender, System.ComponentModel.ListChangedEventArgs e)
		{
			// CheckState is taken from the rules, so mixed enabled states show as Indeterminate.
			this.cBUseSpamFilter.CheckState = Settings.Default.IncomingRules.GetAllEnabledState<IsSpamCondition>();
			this.cBUseVirusScanner.CheckState = Settings.Default.IncomingRules.GetAllEnabledState<HasVirusCondition>();
		}

		/// <summary>
		/// Loads the images.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void LoadImages()
		{
			this.cBDoMailBackup.ImageList = IconImageListContainer.ImageList;
			this.cBDoMailBackup.ImageIndex = (int)ESTIcon.DoBackupMail;
			this.cBUseSpamFilter.ImageList = IconImageListContainer.ImageList;
			this.cBUseSpamFilter.ImageIndex = (int)ESTIcon.UseJunkEMailFilter;
			this.cBUseVirusScanner.ImageList = IconImageListContainer.ImageList;
			this.cBUseVirusScanner.ImageIndex = (int)ESTIcon.UseVirusScanner;

		}

		/// <summary>
		/// Setups the data bindings.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddBindings()
		{
			// In the designer there are no live settings to bind to, so binding is skipped.
			if (this.DesignMode)
			{
				return;
			}

			// The backup box is bound directly to a setting rather than handled in code, so it has
			// no CheckStateChanged handler.
			ReflectionUtils.AddDataBinding(this.cBDoMailBackup, "Checked", "JAMdoMailBackup");
		}

		/// <summary>
		/// Handles the CheckStateChanged event of the cBUseVirusScanner control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void cBUseVirusScanner_CheckStateChanged(object sender, EventArgs e)
		{
			// Indeterminate is what Root_CollectionChanged shows when the rules are mixed, so it
			// is skipped here; otherwise syncing the display back from the rules would enable or
			// disable every rule at once.
			if (cBUseVirusScanner.CheckState != CheckState.Indeterminate)
			{
				Settings.Default.IncomingRules.SetRulesEnabled<HasVirusCondition>(cBUseVirusScanner.Checked);
				Settings.Default.SaveUndoEnable = true;
			}

			// Only Checked creates defaults, never Unchecked or Indeterminate; when no virus
			// condition exists yet, SetRulesEnabled above had no rule to enable, so the default
			// rule is added afterwards.
			if (cBUseVirusScanner.CheckState == CheckState.Checked && Settings.Default.IncomingRules.FirstAntivirusCondition == null)
			{
				Settings.Default.IncomingRules.CreateDefaultAntivirusRule(Settings.Default);
			}
		}

		/// <summary>
		/// Handles the CheckStateChanged event of the cBUseSpamFilter control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void cBUseSpamFilter_CheckStateChanged(object sender, EventArgs e)
		{
			// An Indeterminate state mirrors mixed rules and must not rewrite them; only a
			// definite user choice sets every spam rule and marks settings as changed.
			if (cBUseSpamFilter.CheckState != CheckState.Indeterminate)
			{
				Settings.Default.IncomingRules.SetRulesEnabled<IsSpamCondition>(cBUseSpamFilter.Checked);
				Settings.Default.SaveUndoEnable = true;
			}

			// The default spam rules are created only when the box is Checked and no spam
			// condition exists yet, so turning the switch on with an empty rule list still leaves
			// rules behind.
			if (cBUseSpamFilter.CheckState == CheckState.Checked && Settings.Default.IncomingRules.FirstSpamCondition == null)
			{
				Settings.Default.IncomingRules.CreateDefaultSpamRules(Settings.Default);
			}
		}

		/// <summary>
		/// Handles the ShownfirstTime event of the Root control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Root_ShownfirstTime(object sender, System.EventArgs e)
		{
			// The images are assigned only on first show, not in the constructor.
			this.LoadImages();
		}

		/// <summary>
		/// Handles the DoCheckUpdate event of the lockLabel1 control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void lockLabel1_DoCheckUpdate(object sender, EventArgs e)
		{
			ESTUtils.CheckForUpd();
		}

		#endregion Methods

		#region IDisposable implementation

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">if set to <c>true</c> [disposing].</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			if (disposing)
			{
				// The settings outlive the page, which stops following them.
				Settings.Default.IncomingRules.ListChanged -= this.Root_CollectionChanged;
				Settings.Default.SettingsLoaded -= this.Root_SettingsLoaded;
			}
			base.Dispose(disposing);
		}

		#endregion IDisposable implementation

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Root));
			this.lUseAntiVirus = new System.Windows.Forms.Label();
			this.lUseSpamdescr = new System.Windows.Forms.Label();
			this.cBUseSpamFilter = new System.Windows.Forms.CheckBox();
			this.cBUseVirusScanner = new System.Windows.Forms.CheckBox();
			this.lDoBackup = new System.Windows.Forms.Label();
			this.cBDoMailBackup = new System.Windows.Forms.CheckBox();
			this.ContentPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// ContentPanel
			// 
			this.ContentPanel.Controls.Add(this.lDoBackup);
			this.ContentPanel.Controls.Add(this.cBDoMailBackup);
			this.ContentPanel.Controls.Add(this.lUseAntiVirus);
			this.ContentPanel.Controls.Add(this.cBUseVirusScanner);
			this.ContentPanel.Controls.Add(this.lUseSpamdescr);
			this.ContentPanel.Controls.Add(this.cBUseSpamFilter);
			resources.ApplyResources(this.ContentPanel, "ContentPanel");
			// 
			// lUseAntiVirus
			// 
			this.lUseAntiVirus.AutoEllipsis = true;
			this.lUseAntiVirus.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.lUseAntiVirus, "lUseAntiVirus");
			this.lUseAntiVirus.Name = "lUseAntiVirus";
			// 
			// lUseSpamdescr
			// 
			this.lUseSpamdescr.AutoEllipsis = true;
			this.lUseSpamdescr.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.lUseSpamdescr, "lUseSpamdescr");
			this.lUseSpamdescr.Name = "lUseSpamdescr";
			// 
			// cBUseSpamFilter
			// 
			this.cBUseSpamFilter.BackColor = System.Drawing.Color.Transparent;
			this.cBUseSpamFilter.Checked = true;
			this.cBUseSpamFilter.CheckState = System.Windows.Forms.CheckState.Checked;
			resources.ApplyResources(this.cBUseSpamFilter, "cBUseSpamFilter");
			this.cBUseSpamFilter.Name = "cBUseSpamFilter";
			this.cBUseSpamFilter.UseVisualStyleBackColor = false;
			this.cBUseSpamFilter.CheckStateChanged += new System.EventHandler(this.cBUseSpamFilter_CheckStateChanged);
			// 
			// cBUseVirusScanner
			// 
			this.cBUseVirusScanner.BackColor = System.Drawing.Color.Transparent;
			this.cBUseVirusScanner.Checked = true;
			this.cBUseVirusScanner.CheckState = System.Windows.Forms.CheckState.Checked;
			resources.ApplyResources(this.cBUseVirusScanner, "cBUseVirusScanner");
			this.cBUseVirusScanner.Name = "cBUseVirusScanner";
			this.cBUseVirusScanner.UseVisualStyleBackColor = false;
			this.cBUseVirusScanner.CheckStateChanged += new System.EventHandler(this.cBUseVirusScanner_CheckStateChanged);
			// 
			// lDoBackup
			// 
			this.lDoBackup.AutoEllipsis = true;
			this.lDoBackup.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.lDoBackup, "lDoBackup");
			this.lDoBackup.Name = "lDoBackup";
			// 
			// cBDoMailBackup
			// 
			this.cBDoMailBackup.BackColor = System.Drawing.Color.Transparent;
			this.cBDoMailBackup.Checked = true;
			this.cBDoMailBackup.CheckState = System.Windows.Forms.CheckState.Checked;
			resources.ApplyResources(this.cBDoMailBackup, "cBDoMailBackup");
			this.cBDoMailBackup.Name = "cBDoMailBackup";
			this.cBDoMailBackup.UseVisualStyleBackColor = false;
			// 
			// Root
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.Name = "Root";
			this.ShownfirstTime += new System.EventHandler(this.Root_ShownfirstTime);
			this.ContentPanel.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
