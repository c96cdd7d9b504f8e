/*
 * Shows and edits the antivirus part of the shared Settings.Default object. The scanner check box
 * mirrors whether the incoming rules that carry a HasVirusCondition are enabled, and changing it
 * writes that state back to those rules. The ClamAV radio button is bound to CYSARENUseClamAV, and
 * ClamAV version and update details are read on a separate thread. Edits by the user set
 * SaveUndoEnable, while every reload from the settings keeps and restores its earlier value.
 */
using System;
using System.Windows.Forms;
using Cysaren.ExchangeServerToolbox.RulesEngine;

namespace Cysaren.ExchangeServerToolbox.Controls
{
    using System.ComponentModel;
    using System.Configuration;
    using System.Threading;
    using Cysaren.Forms;
    using Cysaren.Utils;

    /// <summary>
    /// User control for Antivirus option
    /// </summary>
    public sealed partial class AntiVirusOpt : ESTUserControlBase
    {
        #region Methodes

        /// <summary>
        /// Constructor
        /// </summary>
        public AntiVirusOpt()
        {
            // The controls used by every call below are created here, so this must run first.
            InitializeComponent();
            try
            {
                this.AddBindings();

                // IncomingRules_ListChanged changes the scanner check box, and its
                // CheckStateChanged handler then sets SaveUndoEnable to true. Keep the saved value
                // and restore it so that loading the page does not count as an unsaved edit.
                bool savetUndoEnablesetting = Settings.Default.SaveUndoEnable;
                // The event args are null here, which the handler never reads.
                this.IncomingRules_ListChanged(this, null);
                Settings.Default.SaveUndoEnable = savetUndoEnablesetting;


                // Subscribing only after the first sync keeps that sync from running twice;
                // Dispose removes both handlers.
                Settings.Default.IncomingRules.ListChanged += this.IncomingRules_ListChanged;
                Settings.Default.SettingsLoaded += this.Settings_Default_SettingsLoaded;

                if (Settings.Default.CYSARENUseClamAV)
                {
                    // Reading the ClamAV details happens on another thread so that building the
                    // page does not wait on ClamAV.
                    this.InitializeClamAVInfoAsync();
                }
            }
            catch (Exception exc)
            {
                this.HandleException(exc);
            }
        }

        private void Settings_Default_SettingsLoaded(object sender, System.Configuration.SettingsLoadedEventArgs e)
        {
            // As in the constructor, showing the loaded settings is no unsaved edit.
            bool savetUndoEnablesetting = Settings.Default.SaveUndoEnable;
            this.IncomingRules_ListChanged(sender, null);
            Settings.Default.SaveUndoEnable = savetUndoEnablesetting;
        }

        /// <summary>
        /// If an antivirus rule exists, its rule goes to the actions list and the check box takes
        /// the combined enabled state of all HasVirusCondition rules; otherwise the list is emptied
        /// and the box unchecked.
        /// </summary>
        private void IncomingRules_ListChanged(object sender, ListChangedEventArgs e)
        {
            if (Settings.Default.IncomingRules.FirstAntivirusCondition != null)
            {
                this.rDALAntiVirusRuleActions.Rule = Settings.Default.IncomingRules.FirstAntivirusCondition.Rule;
                // Setting CheckState raises VirusScannerCheckBox_CheckStateChanged, which may
                // write the state back to the rules.
                this.cBUseVirusScanner.CheckState = Settings.Default.IncomingRules.GetAllEnabledState<HasVirusCondition>();
            }
            else
            {
                this.rDALAntiVirusRuleActions.Rule = null;
                this.cBUseVirusScanner.CheckState = CheckState.Unchecked;
            }

            // The behaviour box is hidden only when unchecked; an indeterminate state still shows
            // it.
            this.antiVirusBehaviorSingleLineGroupBox.Visible = this.cBUseVirusScanner.CheckState != CheckState.Unchecked;
        }

        /// <summary>
        /// Binds all the controls to the settings
        /// </summary>
        public void AddBindings()
        {
            // The settings are not available in the designer.
            if (this.DesignMode)
            {
                return;
            }

            this.rBUseClamAV.AddDataBinding("Checked", "CYSARENUseClamAV");
            // Calling the click handler brings rBNotUseClamAV and the ClamAV panel in line with
            // rBUseClamAV's current state.
            this.rBUseClamAV_Click(this.rBUseClamAV, new EventArgs());
        }

        private void InitializeClamAVInfoAsync()
        {
            var clamAVInitTask = new Thread(this.InitializeClamAVInfo);
            clamAVInitTask.Start();
        }

        private void InitializeClamAVInfo()
        {
            try
            {
                try
                {
                    this.lClamAVVersionValue.SetTextToControl(CYSARENClamAVHelper.Instance.GetClamAVVersion());
                    this.lLastClamAVUpdateValue.SetTextToControl(CYSARENClamAVHelper.Instance.GetLastDailyUpdate());
                }
                catch (System.Runtime.InteropServices.COMException comExc)
                {
                    //clamav exception so we try registering it
                    if (CYSARENClamAVHelper.Instance.RegisterClamAVDll())
                    {
                        this.lClamAVVersionValue.SetTextToControl(CYSARENClamAVHelper.Instance.GetClamAVVersion());
                        this.lLastClamAVUpdateValue.SetTextToControl(CYSARENClamAVHelper.Instance.GetLastDailyUpdate());
                    }
                }
            }
            catch (Exception exc)
            {
                // Any other failure, including one in the retry, is reported only in debug mode
                // and otherwise dropped.
                if (ESTCommonUtils.DebugMode)
                {
                    EurekaLogSystem.ExceptionHandler.HandleException(exc);
                }
            }
        }

        /// <summary>
        /// Tests the antivirus option.
        /// </summary>
        private void TestVirusScanner_Click(object sender, EventArgs e)
        {
            bool virusFound;
            string clamavMessage;
            using (CursorSwitch cursor = new CursorSwitch())
            {
                if (this.rBUseClamAV.Checked)
                {
                    virusFound = Antivirus.TestVirusScanner(this.rBUseClamAV.Checked, out clamavMessage);
                    // With ClamAV this extra warning may appear, and the found or not-found box
                    // still follows it.
                    if (clamavMessage.Equals("The file to be scanned with ClamAV may be already deleted by the installed antivirus"))
                    {
                        MessageBox.Show(Cysaren.ExchangeServerToolbox.MMC3.NodeControls.Properties.ControlsResources.testVirusFileDeleted, Cysaren.ExchangeServerToolbox.MMC3.Properties.Resources.Success, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
                else
                {
                    virusFound = Antivirus.TestVirusScanner(this.rBUseClamAV.Checked, out clamavMessage);
                }
            }

            if (virusFound)
            {
                MessageBox.Show(Cysaren.ExchangeServerToolbox.MMC3.NodeControls.Properties.ControlsResources.testVirusWasFound, Cysaren.ExchangeServerToolbox.MMC3.Properties.Resources.Success, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                MessageBox.Show(Cysaren.ExchangeServerToolbox.MMC3.NodeControls.Properties.ControlsResources.testVirusWasNotFound, Cysaren.ExchangeServerToolbox.MMC3.Properties.Resources.Failed, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Enables the antivirus groupboxes and the antivirus rules
        /// </summary>
        private void VirusScannerCheckBox_CheckStateChanged(object sender, EventArgs e)
        {
            // Checked is true for both Checked and Indeterminate, so the boxes are disabled only
            // when Unchecked.
            this.antiVirusBehaviorSingleLineGroupBox.Enabled = this.antiVirusOptionsSingleLineGroupBox.Enabled = this.cBUseVirusScanner.Checked;

            // Indeterminate means the rules disagree; writing it back would force them all to one
            // value, so they are left as they are.
            if (this.cBUseVirusScanner.CheckState != CheckState.Indeterminate)
            {
                Settings.Default.IncomingRules.SetRulesEnabled<HasVirusCondition>(this.cBUseVirusScanner.Checked);

                Settings.Default.SaveUndoEnable = true;
            }

            // Turning scanning on with no antivirus rule yet creates a default one.
            if (this.cBUseVirusScanner.CheckState == CheckState.Checked
                && Settings.Default.IncomingRules.FirstAntivirusCondition == null)
            {
                Settings.Default.IncomingRules.CreateDefaultAntivirusRule(Settings.Default);
            }
        }

        /// <summary>
        /// Any change in the actions list or the summary list counts as an unsaved edit.
        /// </summary>
        private void RuleDialogConditionAndActionsListBase_DataChanged(ConditionActionEventArgs e)
        {
            Settings.Default.SaveUndoEnable = true;
        }

        private void UpdateVirusSigButtonLinkControl_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                using (new CursorSwitch())
                {
                    // The label is refreshed only when the update dialog returns true; a timeout
                    // shows a message, and other exceptions are not caught here.
                    if (CYSARENClamAVHelper.Instance.UpdateClamAVDialog(false))
                    {
                        this.lLastClamAVUpdateValue.Text = CYSARENClamAVHelper.Instance.GetLastDailyUpdate();
                    }
                }
            }
            catch (TimeoutException)
            {
                MessageBox.Show(Cysaren.ExchangeServerToolbox.MMC3.Properties.Resources.ClamAVUpdateTookToLongTimePleaseTryExecutingFreshclam);
            }
        }

        /// <summary>
        /// The two radio buttons sit in different split panels, so Windows Forms does not group
        /// them; this handler keeps them exclusive by hand for either sender.
        /// </summary>
        private void rBUseClamAV_Click(object sender, EventArgs e)
        {
            if (sender == this.rBUseClamAV)
            {
                this.rBNotUseClamAV.Checked = !this.rBUseClamAV.Checked;
            }
            else
            {
                this.rBUseClamAV.Checked = !this.rBNotUseClamAV.Checked;
            }

            // The ClamAV info and the update link are usable only while ClamAV is chosen.
            this.clamAVInfoPanel.Enabled = this.updateVirusSigButtonLinkControl.Enabled = this.rBUseClamAV.Checked;
        }

        #endregion Methodes 
    }
}
