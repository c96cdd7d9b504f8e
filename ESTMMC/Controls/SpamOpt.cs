/*
 * Options page that shows and edits the spam rules kept in Settings.Default.IncomingRules, binds
 * the Bayes checkbox to a setting, shows the spam engine's file version and trains the Bayesian
 * filter from message files. The constructor builds the controls, binds them, syncs them once from
 * the rules, and then follows rule-list and settings-loaded events until Dispose drops those
 * subscriptions. Any user edit sets Settings.Default.SaveUndoEnable, the shared flag that marks
 * settings as modified. Training runs from a link click through TrainBayes, which queues
 * TrainBayesWith on a pool thread with a modal ProgressWindow as its callback. The success count
 * comes back through SetCustomObject and the CustomObjectChanged event, and TrainBayes reads it
 * once the window closes.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Configuration.Install;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;

using Cysaren.Data;
using Cysaren.ExchangeServerToolbox.MMC3.NodeControls.Properties;
using Cysaren.ExtensionMethods;
using Cysaren.ExchangeServerToolbox.RulesEngine;
using Cysaren.Forms;
using Cysaren.Forms.UserControls;
using Cysaren.IO;
using Cysaren.SpamUtils;
using Cysaren.Utils;

namespace Cysaren.ExchangeServerToolbox.Controls
{
    /// <summary>
    /// Summary description for SpamOpt.
    /// </summary>
    public sealed class SpamOpt : ESTUserControlBase
    {
        /// <summary>
        /// Latest count of files the engine reported as learned in the current training run.
        /// TrainBayes sets it to zero before each run, and the progress window's
        /// CustomObjectChanged handler updates it.
        /// </summary>
        private int _trainBayesLearnedFrom;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel pSpamFilter;
        private System.Windows.Forms.CheckBox cBUseBayes;
        private System.Windows.Forms.CheckBox cBUseSpamFilter;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.Label lSAVersion;
        /// <summary>
        /// Shows the actions of the first spam rule and feeds ruleDialogSummeryList1 through its
        /// SummaryList property. Its Rule is null while no spam rule exists.
        /// </summary>
        private RulesEngine.RuleDialogActionsList rDALSpamruleActions;
        private SingleLineGroupBox gBBayes;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private RulesEngine.RuleDialogSummeryList ruleDialogSummeryList1;
        private SingleLineGroupBox gbSpamDectionBehavior;
        private ButtonLinkControl trainHamButtonLinkControl;
        private ButtonLinkControl trainSpamButtonLinkControl;
        private System.Windows.Forms.SplitContainer TopSplitContainer;
        private System.Windows.Forms.SplitContainer trainBayesSplitContainer;

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public SpamOpt()
        {
            try
            {
                // InitializeComponent has to run first, because AddBindings and the sync below
                // both use the controls it creates.
                InitializeComponent();
                AddBindings();
                // The initial sync below fills controls from settings, which raises change events
                // that set SaveUndoEnable; saving and restoring the flag keeps page creation from
                // marking settings as modified.
                bool save = Settings.Default.SaveUndoEnable;
                
                    // The handler ignores both arguments, so null event args are enough for this
                    // initial sync.
                    IncomingRules_ListChanged(this, null);
                
                Settings.Default.SaveUndoEnable = save;
                // Rule list edits and settings reloads both re-sync the checkbox and the action
                // list, so they stay in step with the stored rules.
                Settings.Default.IncomingRules.ListChanged +=
                    IncomingRules_ListChanged;
                Settings.Default.SettingsLoaded +=
                    Settings_Default_SettingsLoaded;
            }
            catch (Exception ex)
            {
                // If any step above throws, control jumps here, so the two event subscriptions
                // after the failing step are never made.
                HandleException(ex);
            }
        }

        private void Settings_Default_SettingsLoaded(object sender, SettingsLoadedEventArgs e)
        {
            // As in the constructor, showing the loaded settings is no unsaved edit.
            bool save = Settings.Default.SaveUndoEnable;
            // The sender is passed on unchanged; the handler does not read it.
            IncomingRules_ListChanged(sender, null);
            Settings.Default.SaveUndoEnable = save;
        }

        /// <summary>
        /// Mirrors the stored spam rules into the UI. With no spam condition the filter shows as
        /// off and the action list is cleared; otherwise the checkbox can be Indeterminate when
        /// only some spam rules are enabled.
        /// </summary>
        private void IncomingRules_ListChanged(object sender, ListChangedEventArgs e)
        {
            // Only the first spam condition's rule goes to the action list, while the checkbox
            // state is computed over every rule with an IsSpamCondition.
            IsSpamCondition condition = Settings.Default.IncomingRules.FirstSpamCondition;
                 
            if (condition != null)
            {
                rDALSpamruleActions.Rule = condition.Rule;
                // When this changes the state, CheckStateChanged runs
                // cBUseSpamFilter_CheckedChanged. For Checked or Unchecked, that handler writes
                // the enabled flags back and sets SaveUndoEnable, which is why callers save and
                // restore that flag around this sync.
                cBUseSpamFilter.CheckState = Settings.Default.IncomingRules.GetAllEnabledState<IsSpamCondition>();
                    
            }
            else
            {
                
                rDALSpamruleActions.Rule = null;
                // A change to Unchecked runs cBUseSpamFilter_CheckedChanged, which passes false to
                // SetRulesEnabled.
                cBUseSpamFilter.CheckState = CheckState.Unchecked;
            }
            
            // The behaviour group stays visible for a partial (Indeterminate) state so the actions
            // can still be edited.
            gbSpamDectionBehavior.Visible = cBUseSpamFilter.CheckState != CheckState.Unchecked;
        }

        /// <summary>
        /// InitializeComponent wires this to CheckStateChanged, so it also runs on changes into and
        /// out of Indeterminate.
        /// </summary>
        private void cBUseSpamFilter_CheckedChanged(object sender, EventArgs e)
        {
            // CheckBox.Checked is true for both Checked and Indeterminate, so the panel stays
            // enabled for a partial state and is disabled only for Unchecked.
            pSpamFilter.Enabled = cBUseSpamFilter.Checked;
            // Indeterminate only reflects a mixed stored state, so it must not overwrite the
            // individual rules' enabled flags.
            if (cBUseSpamFilter.CheckState != CheckState.Indeterminate)
            {
                // Sends the checkbox value to every rule typed by IsSpamCondition. Example: with
                // two spam rules, one enabled and one disabled, the box shows Indeterminate; a
                // click to Checked enables both.
                Settings.Default.IncomingRules.SetRulesEnabled<IsSpamCondition>(cBUseSpamFilter.Checked);
                Settings.Default.SaveUndoEnable =
                    true;
            }

            // Turning the filter on with no spam rule present creates the default rules; this runs
            // after SetRulesEnabled, which would have had nothing to enable.
            if (cBUseSpamFilter.CheckState == CheckState.Checked &&
                Settings.Default.IncomingRules.FirstSpamCondition == null)
            {
                // Receives the whole Settings.Default object.
                Settings.Default.IncomingRules.CreateDefaultSpamRules(Settings.Default);
                
                
            }
        }


        /// <summary>
        /// Wired to the page's Load event in InitializeComponent.
        /// </summary>
        private void ComponentOnLoad(object sender, EventArgs eventArgs)
        {
            // Without the engine executable the label keeps its unformatted resource text.
            if (!File.Exists(SpamD.EXEFileLocation))
            {
                return;
            }
            // A null FileVersion is formatted as an empty string in the label.
            FileVersionInfo info = FileVersionInfo.GetVersionInfo(SpamD.EXEFileLocation);
            // The label text is used as a format string, so this works only once; a second load
            // would find no placeholder left.
            lSAVersion.Text = string.Format(lSAVersion.Text, info.FileVersion);
        }

        /// <summary>
        /// Public, and called from the constructor after InitializeComponent.
        /// </summary>
        public void AddBindings()
        {
            // Bindings to settings cannot be resolved in the designer.
            if (DesignMode)
            {
                return;
            }

            // Ties cBUseBayes.Checked to the setting named use_bayes through ReflectionUtils, so
            // the checkbox reads and writes that setting.
            ReflectionUtils.AddDataBinding(cBUseBayes, "Checked", "use_bayes");
            
        }

    

        /// <summary>
        /// Wired to cBUseBayes.CheckStateChanged, so the bound value of use_bayes also drives it
        /// when the binding changes the checkbox.
        /// </summary>
        private void cBUseBayes_SpecialControlsChange(object sender, EventArgs e)
        {
            // The training links work only while Bayes filtering is on.
            trainHamButtonLinkControl.Enabled = trainSpamButtonLinkControl.Enabled = cBUseBayes.Checked;
            
        }

        /// <summary>
        /// Lets the admin pick message files and trains the filter with them on a pool thread while
        /// a modal progress window blocks the page; afterwards reports how many files were learned.
        /// </summary>
        private void TrainBayes(bool spam)
        {
            // spamOrHam is also used as the message box caption and as the second format argument
            // of the result text.
            string spamOrHam = "Spam";
            if (!spam)
                spamOrHam = "Ham";

            openFileDialog.Title = ControlsResources.trainBayesWith + " " + spamOrHam;

            try
            {
                    
                // The dialog allows multiple selection, so FileNames holds every picked file.
                // Cancel skips the whole run and shows no message.
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                   
                        using (CursorSwitch cs = new CursorSwitch(this))
                        {
                            // A run that learns no file reports none.
                            _trainBayesLearnedFrom = 0;
                            using (ProgressWindow progressWindow = new ProgressWindow())
                            {
                                progressWindow.Text = MMC3.Properties.Resources.TrainBayesFilter;
                                progressWindow.AppendText = true;

                                if (spam)
                                {
                                    // The worker reads openFileDialog.FileNames, so the dialog
                                    // must not be reused until the progress window closes.
                                    ThreadPool.QueueUserWorkItem(trainBayesWithSpam, progressWindow);
                                }
                                else
                                {
                                    ThreadPool.QueueUserWorkItem(trainBayesWithHam, progressWindow);
                                }
                                // The handler is attached after queueing, so a count set before
                                // subscription is missed until the next file updates it.
                                progressWindow.CustomObjectChanged += new EventHandler<ObjectEventArgs>(
                    progressWindow_CustomObjectChanged);
                                // Blocks until the worker's Finish closes the window, so the count
                                // is final when read below.
                                progressWindow.ShowDialog();
                            }

                            // Restores the normal cursor before the message box appears.
                            Cursor.Current = Cursors.Default;
                            // Example: learning two of three chosen spam files formats
                            // bayesLearnedFrom with 2 and "Spam".
                            MessageBox.Show(string.Format(CultureInfo.CurrentCulture, ControlsResources.bayesLearnedFrom, _trainBayesLearnedFrom, spamOrHam), spamOrHam, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                        }
                }
            }
            catch (InvalidOperationException ex)
            {
                // Only InvalidOperationException from this method is caught here, and it is shown
                // with the FilesLimitExceeded caption; other exceptions propagate to the caller.
                MessageBox.Show(ex.Message, MMC3.Properties.Resources.FilesLimitExceeded, MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
         }

        /// <summary>
        /// Receives the running success count the worker passes through SetCustomObject.
        /// </summary>
        void progressWindow_CustomObjectChanged(object sender, ObjectEventArgs e)
        {
            // The worker only ever passes an int to SetCustomObject, so this unboxing cast
            // matches.
            _trainBayesLearnedFrom = (int)((ProgressWindow)sender).CustomObject;
        }

        /// <summary>
        /// WaitCallback entry point: the state object is the ProgressWindow queued in TrainBayes,
        /// so it has to implement IProgressCallback.
        /// </summary>
        void trainBayesWithSpam(object o)
        {
            TrainBayesWith((IProgressCallback)o, true);
        }

        void trainBayesWithHam(object o)
        {
            TrainBayesWith((IProgressCallback)o, false);
        }

        /// <summary>
        /// Runs on a pool thread. Each file advances progress by one before it is processed, so a
        /// failing file still counts toward the total; only files the engine reports as learned
        /// increase the success count.
        /// </summary>
        void TrainBayesWith(IProgressCallback progressCallback, bool spam)
        {
            int sucessfullyTrained = 0;
            try
            {
                // The progress range is 0 to the number of chosen files, and each file adds one
                // below.
                progressCallback.Begin(0, openFileDialog.FileNames.Length);

                // Reads the dialog's FileNames from the pool thread while the UI thread waits in
                // the modal window.
                foreach (string filename in openFileDialog.FileNames)
                {
                    // Abort is checked before, during and after each file so cancelling stops
                    // promptly without learning the current file.
                    if (progressCallback.IsAborting)
                        return;

                    progressCallback.Increment(1);
                    progressCallback.SetText(
                        string.Format(CultureInfo.CurrentCulture, ControlsResources.trainBayesLearningFile, filename));

                    try
                    {
                        string data = null;
                        // A name without an extension fails the .msg test and goes to the text
                        // branch.
                        string extension = Path.GetExtension(filename);
                        // ".MSG" files are message files too.
                        if (extension.Equals(".msg", StringComparison.OrdinalIgnoreCase))
                        {
                            // On this Exchange version the .msg file is converted to RFC 822 text
                            // locally instead of through the Redemption helper.
                            if (ExchangeServer.Version == ExchangeServerVersion.Exchange2007_2010)
                            {
                                using (FileStream fileStream = new FileStream(filename, FileMode.Open, FileAccess.Read))
                                {
                                    // The converted bytes are decoded with the encoding from
                                    // ESTCommonUtils.GetEncoding before being passed to the
                                    // engine.
                                    data = ESTCommonUtils.GetEncoding().GetString(ESTUtils.ConvertToRFC822(fileStream).ToArray());
                                }
                            }
                            else
                            {
                                data = RedemptionHelper.Instance.GetMailFromFile(filename);
                            }
                        }
                        else
                        {
                            // Every extension except .msg, such as .eml, is read as plain text.
                            data = Files.ReadFromTxtFile(filename);
                        }


                        // Empty content is reported and paused on for a second so the message can
                        // be read, but learning is still attempted afterwards.
                        if (string.IsNullOrEmpty(data))
                        {
                            progressCallback.SetText(
                                string.Format(CultureInfo.CurrentCulture, MMC3.Properties.Resources.notValidEMLorMSGFile, filename));
                            Thread.Sleep(1000);  
                        }

                        if (progressCallback.IsAborting)
                            return;

                        // Only a true Value counts as success. An exception from reading,
                        // converting or learning skips straight to the catch below.
                        var learned = SpamDTest.Learn(data, spam);
                        if (learned.Value)
                            ++sucessfullyTrained;
                        // The count is sent after each file that gets this far, even when it was
                        // not learned. Example: with files a, b and c where b throws, the window
                        // receives 1 after a, nothing for b, and 2 after c.
                        progressCallback.SetCustomObject(sucessfullyTrained);
                    }
                    catch (Exception ex)
                    {
                        // A failure on one file is logged and the loop moves on to the next file.
                        progressCallback.SetText(
                            string.Format(CultureInfo.CurrentCulture, ControlsResources.trainBayesError, filename, ex.ToString()), true);
                        // Marks the run as having errors in the progress window. The pause that
                        // follows keeps the error text readable before the next file replaces it.
                        progressCallback.ErrorOccured();
                        Thread.Sleep(1000);   
                    }

                    if (progressCallback.IsAborting)
                        return;
                }

            }
            catch (ThreadAbortException)
            {
                // swallow exception
            }
            catch (ThreadInterruptedException)
            {
                //swallow exception
            }
            finally
            {
                // Finish always runs, including after an abort, so the modal progress window
                // closes and TrainBayes can continue.
                if (progressCallback != null)
                    progressCallback.Finish();
            }
        }
        
        
        /// <summary>
        /// Any edit to the spam rule's actions or summary marks the settings as modified.
        /// </summary>
        private void ruleDialogActionsList1_DataChanged(ConditionActionEventArgs e)
        {
            Settings.Default.SaveUndoEnable =
                    true;
        }

        private void trainSpamButtonLinkControl_Click(object sender, EventArgs e)
        {
            TrainBayes(true);
        }

        private void trainHamButtonLinkControl_Click(object sender, EventArgs e)
        {
            TrainBayes(false);
        }

        /// <summary>
        /// InitializeComponent wires the LinkClicked events of both ButtonLinkControls. True
        /// selects spam training, and false selects ham.
        /// </summary>
        private void trainSpamButtonLinkControl_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            TrainBayes(true);
        }

        private void trainHamButtonLinkControl_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            TrainBayes(false);
        }

        protected override void Dispose(bool disposing)
        {
            // components owns ruleDialogSummeryList1, which is constructed with this container, so
            // disposing the container disposes that list too.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            if (disposing)
            {
                // The settings outlive the page, which stops following them.
                Settings.Default.IncomingRules.ListChanged -= IncomingRules_ListChanged;
                // Settings.Default is static, so without these removals it would keep the disposed
                // page reachable and keep calling its handlers.
                Settings.Default.SettingsLoaded -= Settings_Default_SettingsLoaded;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. It sets both checkboxes to Checked, which the constructor's sync then
        /// overrides from the stored rules. It wires the CheckStateChanged, LinkClicked,
        /// DataChanged and Load events that the methods above depend on.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SpamOpt));
            this.trainBayesSplitContainer = new System.Windows.Forms.SplitContainer();
            this.trainSpamButtonLinkControl = new ButtonLinkControl();
            this.trainHamButtonLinkControl = new ButtonLinkControl();
            this.pSpamFilter = new System.Windows.Forms.Panel();
            this.gbSpamDectionBehavior = new SingleLineGroupBox();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.rDALSpamruleActions = new RulesEngine.RuleDialogActionsList();
            this.ruleDialogSummeryList1 = new RulesEngine.RuleDialogSummeryList(this.components);
            this.gBBayes = new SingleLineGroupBox();
            this.cBUseBayes = new System.Windows.Forms.CheckBox();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.lSAVersion = new System.Windows.Forms.Label();
            this.cBUseSpamFilter = new System.Windows.Forms.CheckBox();
            this.TopSplitContainer = new System.Windows.Forms.SplitContainer();
            this.ContentPanel.SuspendLayout();
            this.trainBayesSplitContainer.Panel1.SuspendLayout();
            this.trainBayesSplitContainer.Panel2.SuspendLayout();
            this.trainBayesSplitContainer.SuspendLayout();
            this.pSpamFilter.SuspendLayout();
            this.gbSpamDectionBehavior.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.rDALSpamruleActions)).BeginInit();
            this.gBBayes.SuspendLayout();
            this.TopSplitContainer.Panel1.SuspendLayout();
            this.TopSplitContainer.Panel2.SuspendLayout();
            this.TopSplitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // ContentPanel
            // 
            this.ContentPanel.Controls.Add(this.pSpamFilter);
            this.ContentPanel.Controls.Add(this.TopSplitContainer);
            resources.ApplyResources(this.ContentPanel, "ContentPanel");
            // 
            // trainBayesSplitContainer
            // 
            resources.ApplyResources(this.trainBayesSplitContainer, "trainBayesSplitContainer");
            this.trainBayesSplitContainer.Name = "trainBayesSplitContainer";
            // 
            // trainBayesSplitContainer.Panel1
            // 
            this.trainBayesSplitContainer.Panel1.Controls.Add(this.trainSpamButtonLinkControl);
            resources.ApplyResources(this.trainBayesSplitContainer.Panel1, "trainBayesSplitContainer.Panel1");
            // 
            // trainBayesSplitContainer.Panel2
            // 
            this.trainBayesSplitContainer.Panel2.Controls.Add(this.trainHamButtonLinkControl);
            resources.ApplyResources(this.trainBayesSplitContainer.Panel2, "trainBayesSplitContainer.Panel2");
            this.trainBayesSplitContainer.TabStop = false;
            // 
            // trainSpamButtonLinkControl
            // 
            this.trainSpamButtonLinkControl.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.trainSpamButtonLinkControl, "trainSpamButtonLinkControl");
            this.trainSpamButtonLinkControl.Image = ((System.Drawing.Image)(resources.GetObject("trainSpamButtonLinkControl.Image")));
            this.trainSpamButtonLinkControl.Name = "trainSpamButtonLinkControl";
            this.trainSpamButtonLinkControl.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.trainSpamButtonLinkControl_LinkClicked);
            // 
            // trainHamButtonLinkControl
            // 
            this.trainHamButtonLinkControl.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.trainHamButtonLinkControl, "trainHamButtonLinkControl");
            this.trainHamButtonLinkControl.Image = ((System.Drawing.Image)(resources.GetObject("trainHamButtonLinkControl.Image")));
            this.trainHamButtonLinkControl.Name = "trainHamButtonLinkControl";
            this.trainHamButtonLinkControl.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.trainHamButtonLinkControl_LinkClicked);
            // 
            // pSpamFilter
            // 
            this.pSpamFilter.BackColor = System.Drawing.Color.Transparent;
            this.pSpamFilter.Controls.Add(this.gbSpamDectionBehavior);
            this.pSpamFilter.Controls.Add(this.gBBayes);
            resources.ApplyResources(this.pSpamFilter, "pSpamFilter");
            this.pSpamFilter.Name = "pSpamFilter";
            // 
            // gbSpamDectionBehavior
            // 
            this.gbSpamDectionBehavior.Controls.Add(this.splitContainer1);
            this.gbSpamDectionBehavior.DefaultGroupboxDraw = false;
            resources.ApplyResources(this.gbSpamDectionBehavior, "gbSpamDectionBehavior");
            this.gbSpamDectionBehavior.LeadingLineLength = 0;
            this.gbSpamDectionBehavior.LineColor = System.Drawing.Color.DarkGray;
            this.gbSpamDectionBehavior.Name = "gbSpamDectionBehavior";
            this.gbSpamDectionBehavior.TabStop = false;
            this.gbSpamDectionBehavior.TitleColor = System.Drawing.Color.Black;
            this.gbSpamDectionBehavior.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.rDALSpamruleActions);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.ruleDialogSummeryList1);
            this.splitContainer1.TabStop = false;
            // 
            // rDALSpamruleActions
            // 
            this.rDALSpamruleActions.AlternateRowBackColor = System.Drawing.Color.WhiteSmoke;
            this.rDALSpamruleActions.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.rDALSpamruleActions.CheckBoxes = true;
            this.rDALSpamruleActions.CheckedAspectName = "Used";
            resources.ApplyResources(this.rDALSpamruleActions, "rDALSpamruleActions");
            this.rDALSpamruleActions.FullRowSelect = true;
            this.rDALSpamruleActions.HeaderMaximumHeight = 0;
            this.rDALSpamruleActions.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.rDALSpamruleActions.HideSelection = false;
            this.rDALSpamruleActions.IsSearchOnSortColumn = false;
            this.rDALSpamruleActions.MultiSelect = false;
            this.rDALSpamruleActions.Name = "rDALSpamruleActions";
            this.rDALSpamruleActions.NonModifyingActionsOnly = false;
            this.rDALSpamruleActions.OwnerDraw = true;
            this.rDALSpamruleActions.Rule = null;
            this.rDALSpamruleActions.ShowGroups = false;
            this.rDALSpamruleActions.ShowItemToolTips = true;
            this.rDALSpamruleActions.SummaryList = this.ruleDialogSummeryList1;
            this.rDALSpamruleActions.UseAlternatingBackColors = true;
            this.rDALSpamruleActions.UseCompatibleStateImageBehavior = false;
            this.rDALSpamruleActions.UseOverlays = false;
            this.rDALSpamruleActions.View = System.Windows.Forms.View.Details;
            this.rDALSpamruleActions.DataChanged += new RulesEngine.ConditionActionEventHandler(this.ruleDialogActionsList1_DataChanged);
            // 
            // ruleDialogSummeryList1
            // 
            this.ruleDialogSummeryList1.BackColor = System.Drawing.Color.Transparent;
            this.ruleDialogSummeryList1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.ruleDialogSummeryList1, "ruleDialogSummeryList1");
            this.ruleDialogSummeryList1.Name = "ruleDialogSummeryList1";
            this.ruleDialogSummeryList1.Rule = null;
            this.ruleDialogSummeryList1.SelectedItem = null;
            this.ruleDialogSummeryList1.DataChanged += new RulesEngine.ConditionActionEventHandler(this.ruleDialogActionsList1_DataChanged);
            // 
            // gBBayes
            // 
            this.gBBayes.Controls.Add(this.trainBayesSplitContainer);
            this.gBBayes.Controls.Add(this.cBUseBayes);
            this.gBBayes.DefaultGroupboxDraw = false;
            resources.ApplyResources(this.gBBayes, "gBBayes");
            this.gBBayes.LeadingLineLength = 0;
            this.gBBayes.LineColor = System.Drawing.Color.DarkGray;
            this.gBBayes.Name = "gBBayes";
            this.gBBayes.TabStop = false;
            this.gBBayes.TitleColor = System.Drawing.Color.Black;
            this.gBBayes.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            // 
            // cBUseBayes
            // 
            resources.ApplyResources(this.cBUseBayes, "cBUseBayes");
            this.cBUseBayes.Checked = true;
            this.cBUseBayes.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cBUseBayes.Name = "cBUseBayes";
            this.toolTip1.SetToolTip(this.cBUseBayes, resources.GetString("cBUseBayes.ToolTip"));
            this.cBUseBayes.UseVisualStyleBackColor = true;
            this.cBUseBayes.CheckStateChanged += new System.EventHandler(this.cBUseBayes_SpecialControlsChange);
            // 
            // openFileDialog
            // 
            this.openFileDialog.FileName = "mail.eml";
            resources.ApplyResources(this.openFileDialog, "openFileDialog");
            this.openFileDialog.Multiselect = true;
            // 
            // lSAVersion
            // 
            this.lSAVersion.AutoEllipsis = true;
            resources.ApplyResources(this.lSAVersion, "lSAVersion");
            this.lSAVersion.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.lSAVersion.Name = "lSAVersion";
            // 
            // cBUseSpamFilter
            // 
            this.cBUseSpamFilter.AutoEllipsis = true;
            this.cBUseSpamFilter.Checked = true;
            this.cBUseSpamFilter.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.cBUseSpamFilter, "cBUseSpamFilter");
            this.cBUseSpamFilter.Name = "cBUseSpamFilter";
            this.toolTip1.SetToolTip(this.cBUseSpamFilter, resources.GetString("cBUseSpamFilter.ToolTip"));
            this.cBUseSpamFilter.UseVisualStyleBackColor = true;
            this.cBUseSpamFilter.CheckStateChanged += new System.EventHandler(this.cBUseSpamFilter_CheckedChanged);
            // 
            // TopSplitContainer
            // 
            resources.ApplyResources(this.TopSplitContainer, "TopSplitContainer");
            this.TopSplitContainer.Name = "TopSplitContainer";
            // 
            // TopSplitContainer.Panel1
            // 
            this.TopSplitContainer.Panel1.Controls.Add(this.cBUseSpamFilter);
            // 
            // TopSplitContainer.Panel2
            // 
            this.TopSplitContainer.Panel2.Controls.Add(this.lSAVersion);
            this.TopSplitContainer.TabStop = false;
            // 
            // SpamOpt
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.MinimumSize = new System.Drawing.Size(291, 156);
            this.Name = "SpamOpt";
            this.Load += new System.EventHandler(this.ComponentOnLoad);
            this.ContentPanel.ResumeLayout(false);
            this.trainBayesSplitContainer.Panel1.ResumeLayout(false);
            this.trainBayesSplitContainer.Panel2.ResumeLayout(false);
            this.trainBayesSplitContainer.ResumeLayout(false);
            this.pSpamFilter.ResumeLayout(false);
            this.gbSpamDectionBehavior.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.rDALSpamruleActions)).EndInit();
            this.gBBayes.ResumeLayout(false);
            this.gBBayes.PerformLayout();
            this.TopSplitContainer.Panel1.ResumeLayout(false);
            this.TopSplitContainer.Panel2.ResumeLayout(false);
            this.TopSplitContainer.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    }
}
