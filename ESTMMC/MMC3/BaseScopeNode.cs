/*
 * Builds a base MMC scope node that fills the actions pane with service control, settings save and
 * discard, and a remote add-in installer, and shows status and progress for the node in the
 * console. The service actions start, stop or restart the service named by
 * ESTClientCannel.cServiceName and then call SetBtnStates. SetBtnStates enables start only when
 * that service isn't Running and enables stop and restart only when it is. It also runs on expand
 * and whenever the settings' SaveUndoEnable flag changes. Progress reporting is split into public
 * wrappers, meant for other threads, that post a call through SnapIn.BeginInvoke, and overloads
 * taking a ScopeNode that do the work on the snap-in thread. Only one CustomStatus is tracked at a
 * time in progressBar, so a run must be started before steps or a stop have any effect.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.ServiceProcess;
using System.Windows.Forms;
using Cysaren.Data;
using Cysaren.Forms;
using Cysaren.ServiceProcess;
using Cysaren.ExtensionMethods;
using Microsoft.ManagementConsole;
using Cysaren.ExchangeServerToolbox.Controls;
using Cysaren.ExchangeServerToolbox.MMC3.MMCNodes;
using Cysaren.ExchangeServerToolbox.MMC3;
using Cysaren.ExchangeServerToolbox.MMC3.Properties;
using Action = Microsoft.ManagementConsole.Action;

namespace Cysaren.ExchangeServerToolbox.MMC3
{
    /// -----------------------------------------------------------------------------
    /// <summary>
    /// The base class for scope nodes.
    /// </summary>
    public class BaseScopeNode : ScopeNode
    {
        #region Classes, structs, enums, delegates

        /// <summary>
        /// Each delegate matches the signature of a ScopeNode-taking overload below, so the public
        /// wrappers can pass that overload to SnapIn.BeginInvoke with this node as the last
        /// argument.
        /// </summary>
        public delegate void StartProgressDelegateWithNode(string pTitle, string pStatus, int pMaxSteps, ScopeNode pScopeNode);
        public delegate void StepProgressDelegateWithNode(int pCurrentStep, string pNewStatus, ScopeNode pScopeNode);
        public delegate void StopProgressDelegateWithNode(string pStatus, bool pSuccess, ScopeNode pScopeNode);
        public delegate void StatusDelegateWithNode(string pTitle, string pStatus, ScopeNode pScopeNode); 
        #endregion //Classes, structs, enums, delegates
        #region Attributes

        /// <summary>
        /// Non-null only between a start and a stop on the snap-in thread; it acts as the "progress
        /// run active" flag checked by the step, stop and IsProgressbarRunning members.
        /// </summary>
        private Microsoft.ManagementConsole.CustomStatus progressBar;
        /// <summary>
        /// Last status text reported in the current run; SetCurrentStep falls back to it when
        /// called without new text.
        /// </summary>
        private string status;
        /// <summary>
        /// Upper bound passed to every ReportProgress call of the current run, fixed when the run
        /// starts.
        /// </summary>
        private int maxSteps;

        private Action startService;
        private Action restartService;
        private Action stopService;

        private Action btnSaveSettings;
        private Action btnUndoSettings;

        private Action btnBuyNow;

        private Cysaren.ExchangeServerToolbox.Controls.ESTUserControlBase mESTControl; 

        #endregion //Attributes
        [MethodImpl(MethodImplOptions.NoInlining)]
        public BaseScopeNode(bool hideExpandIcon)
            : base(hideExpandIcon)
        {
            this.status = string.Empty;

            // The order of adds here is the order in the actions pane: three service actions, a
            // separator, save and discard, another separator, the installer, and, in builds that
            // keep MakeBuyNowAction, the buy action with its separator at the end.
            startService = new Action(Resources.StartService, Resources.StartServiceDescription, (int)IconImageListContainer.Icons.Status);
            startService.Triggered += new Action.ActionEventHandler(StartService_Triggered);
            this.ActionsPaneItems.Add(startService);

            stopService = new Action(Resources.StopService, Resources.StopServiceDescription, (int)IconImageListContainer.Icons.StatusAnnotations_Unavailable_16xMD_color);
            stopService.Triggered += new Action.ActionEventHandler(StopService_Triggered);
            this.ActionsPaneItems.Add(stopService);

            restartService = new Action(Resources.RestartService, Resources.RestartServiceDescription, (int)IconImageListContainer.Icons.StatusAnnotations_Syncing_16xMD_color);
            restartService.Triggered += new Action.ActionEventHandler(RestartService_Triggered);
            this.ActionsPaneItems.Add(restartService);

            this.ActionsPaneItems.Add(new ActionSeparator());

            btnSaveSettings = new Action(Resources.SaveSettings, Resources.SaveSettingsDesc, (int)IconImageListContainer.Icons.StatusAnnotations_Save_16xMD_color);
            btnSaveSettings.Triggered += new Action.ActionEventHandler(btnSaveSettings_Triggered);
            this.ActionsPaneItems.Add(btnSaveSettings);

            btnUndoSettings = new Action(Resources.DiscardSettings, Resources.DiscardSettingsDesc, (int)IconImageListContainer.Icons.StatusAnnotations_Undo_16xLG_color);
            btnUndoSettings.Triggered += new Action.ActionEventHandler(btnUndoSettings_Triggered);
            this.ActionsPaneItems.Add(btnUndoSettings);

            this.ActionsPaneItems.Add(new ActionSeparator());

            Action remoteInstaller = new Action(Resources.RemoteInstallOutlookAddin, Resources.RemoteInstallOutlookAddinDesc, IconImageListContainer.cOutlook);
            remoteInstaller.Triggered += new Action.ActionEventHandler(RemoteInstaller_Triggered);
            this.ActionsPaneItems.Add(remoteInstaller);

            // Each constructed node subscribes to the shared Settings.Default instance, so every
            // node refreshes its actions when the save/undo flag changes.
            Settings.Default.SaveUndoEnableChanged += new EventHandler<BoolEventArgs>(SaveUndoEnable_Changed);
            // MakeBuyNowAction carries Conditional attributes, so this call is compiled in only
            // when EVALUATE or DEBUG is defined; otherwise btnBuyNow stays null.
            MakeBuyNowAction();
        }

        /// <summary>
        /// Kept so that a second trigger brings the open form forward instead of opening another
        /// copy.
        /// </summary>
        private RemoteInstallerForm mRemoteInstallerForm = null;

        [MethodImpl(MethodImplOptions.NoInlining)]
        void RemoteInstaller_Triggered(object sender, ActionEventArgs e)
        {
            // A closed form is disposed, so a new one is created in that case as well as on first
            // use.
            if ((mRemoteInstallerForm == null) || (mRemoteInstallerForm.IsDisposed))
            {
                mRemoteInstallerForm = new RemoteInstallerForm();
                mRemoteInstallerForm.Show();
            }
            else
            {
                mRemoteInstallerForm.Activate();
            }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        [Conditional("EVALUATE"), Conditional("DEBUG")]
        void MakeBuyNowAction()
        {
            btnBuyNow = new Action(Resources.BuyNow, Resources.BuyNowDesc, (int)IconImageListContainer.Icons.ShoppingCart);
            btnBuyNow.Triggered += new Action.ActionEventHandler(btnBuyNow_Triggered);
            this.ActionsPaneItems.Add(btnBuyNow);

            this.ActionsPaneItems.Add(new ActionSeparator());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void btnBuyNow_Triggered(object sender, ActionEventArgs e)
        {
            ESTCommonUtils.ExecEmlFile(Resources.BuyNowLink);
        }

        #region Events
        [MethodImpl(MethodImplOptions.NoInlining)]
        void StartService_Triggered(object sender, ActionEventArgs e)
        {
            // The CursorSwitch is disposed when the block ends, including after an error message
            // has been shown.
            using (new CursorSwitch())
            {
                try
                {
                    Service.StartService(ESTClientCannel.cServiceName);
                    // Button states are refreshed only on success; after a failure they stay as
                    // they were.
                    SetBtnStates();
                }
                catch (ServiceStartException)
                {
                    // ServiceStartException gets its own message without exception details, and it
                    // must be caught before the general Exception handler; every other failure has
                    // its message formatted into the text.
                    MessageBox.Show(Resources.FailedToStartTheExchangeServerToolboxServiceItSeems, 
                                    Resources.Error);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(Resources.FailedToStartTheExchangeServerToolboxService0.FormatString(ex.Message), 
                        Resources.Error);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void StopService_Triggered(object sender, ActionEventArgs e)
        {
            using (new CursorSwitch())
            {
                try
                {
                    Service.StopService(ESTClientCannel.cServiceName);
                    SetBtnStates();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(Resources.FailedToStopTheExchangeServerToolboxService0.FormatString(ex.Message), 
                        Resources.Error);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void RestartService_Triggered(object sender, ActionEventArgs e)
        {
            using (new CursorSwitch())
            {
                try
                {
                    Service.RestartServices(ESTClientCannel.cServiceName);
                    SetBtnStates();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(Resources.FailedToRestartTheExchangeServerToolboxService0.FormatString(ex.Message), 
                                    Resources.Error);
                }
            }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        void btnUndoSettings_Triggered(object sender, ActionEventArgs e)
        {
            using (new CursorSwitch())
            {
                Settings.Default.Reload();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void btnSaveSettings_Triggered(object sender, ActionEventArgs e)
        {
            Settings.Default.Save(true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void SaveUndoEnable_Changed(object sender, BoolEventArgs e)
        {
            SetBtnStates();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnExpand(AsyncStatus status)
        {
            // Base expansion runs first, then the actions are synced with the current service
            // state each time the node is expanded.
            base.OnExpand(status);
            SetBtnStates();
        }
        #endregion //Events


        [MethodImpl(MethodImplOptions.NoInlining)]
        void SetBtnStates()
        {
            // Any status other than Running, including pending states, counts as not running; for
            // example StartPending enables start and disables stop and restart.
            bool lServiceRunning = (Service.GetServiceStatus(ESTClientCannel.cServiceName) ==
                                    ServiceControllerStatus.Running);

            startService.Enabled = !lServiceRunning;
            stopService.Enabled = restartService.Enabled = lServiceRunning;

            // If reading SaveUndoEnable throws ArgumentOutOfRangeException, the exception is
            // swallowed and the save and discard actions keep their previous enabled state.
            try
            {
                btnUndoSettings.Enabled = Settings.Default.SaveUndoEnable;
                btnSaveSettings.Enabled = Settings.Default.SaveUndoEnable;
            }
            catch (ArgumentOutOfRangeException)
            {
            }
        }

        /// <summary>
        /// Holds a control reference; nothing in this class reads it.
        /// </summary>
        public Cysaren.ExchangeServerToolbox.Controls.ESTUserControlBase ESTControl
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return mESTControl; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { mESTControl = value; }
        }

        #region Cysaren code

        //Made for use from other threads - marshals the call and invokes this method with the supplied Node type...
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetStatusBar(string pTitle, string pStatus)
        {
            // BeginInvoke returns without waiting, so the status appears only once the snap-in
            // thread processes the posted call.
            var invoker = new StatusDelegateWithNode(SetCurrentStatusBar);
            SnapIn.BeginInvoke(invoker, new object[] { pTitle, pStatus, this });
        }

        //Do not call this from another thread - use the wrapper...
        [MethodImpl(MethodImplOptions.NoInlining)]
        void SetCurrentStatusBar(string pTitle, string pStatus, ScopeNode pScopeNode)
        {
            // A fresh CustomStatus is started and completed at once with success, so it only shows
            // pTitle and pStatus; it is independent of progressBar.
            var lStatus = new Microsoft.ManagementConsole.CustomStatus();
            lStatus.Title = pTitle;
            lStatus.Start(pScopeNode);
            lStatus.Complete(pStatus, true);
        }

        //Made for use from other threads - marshals the call and invokes this method with the supplied Node type...
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StartProgressBar(string pTitle, string pStatus, int pMaxSteps)
        {
            // The delegate type selects the four-argument overload, which the snap-in thread then
            // runs with this node.
            var invoker = new StartProgressDelegateWithNode(StartProgressBar);
            SnapIn.BeginInvoke(invoker, new object[] { pTitle, pStatus, pMaxSteps, this });
        }

        //Do not call this from another thread - use the wrapper...
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StartProgressBar(string pTitle, string pStatus, int pMaxSteps, ScopeNode pScopeNode)
        {
            // A start while a run is active is ignored, including its title, text and step count.
            if (progressBar != null)
                return;

            status = pStatus;
            maxSteps = pMaxSteps;

            this.progressBar = new Microsoft.ManagementConsole.CustomStatus();
            this.progressBar.Start(pScopeNode);
            this.progressBar.Title = pTitle;
            // The run opens at step 0 of pMaxSteps; for example, pMaxSteps 10 shows 0 of 10.
            this.progressBar.ReportProgress(0, maxSteps, pStatus);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsProgressbarRunning()
        {
            // The field is set only when posted calls run on the snap-in thread, so right after
            // calling the asynchronous StartProgressBar wrapper this can still return false.
            return progressBar != null;
        }

        //Made for use from other threads - marshals the call and invokes this method with the supplied Node type...
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetCurrentStep(int pCurrentStep, string pNewStatus = null)
        {
            // A null pNewStatus is posted as is, so the worker overload keeps the previous status
            // text.
            var invoker = new StepProgressDelegateWithNode(SetCurrentStep);
            SnapIn.BeginInvoke(invoker, new object[] { pCurrentStep, pNewStatus, this });
        }

        //Do not call this from another thread - use the wrapper...
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetCurrentStep(int pCurrentStep, string pNewStatus, ScopeNode pScopeNode)
        {
            // Steps outside a run are ignored.
            if (progressBar == null)
                return;

            // Example: after StartProgressBar(title, "Reading", 10), SetCurrentStep(3) reports 3
            // of 10 with "Reading"; SetCurrentStep(5, "Writing") reports 5 of 10 and makes
            // "Writing" the text that later steps without text reuse.
            if (string.IsNullOrEmpty(pNewStatus))
            {
                this.progressBar.ReportProgress(pCurrentStep, maxSteps, status);
            }
            else
            {
                this.progressBar.ReportProgress(pCurrentStep, maxSteps, pNewStatus);
                status = pNewStatus;
            }
        }

        //Made for use from other threads - marshals the call and invokes this method with the supplied Node type...
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StopProgressBar(string pStatus, bool pSuccess)
        {
            var invoker = new StopProgressDelegateWithNode(StopProgressBar);
            SnapIn.BeginInvoke(invoker, new object[] { pStatus, pSuccess, this });
        }

        //Do not call this from another thread - use the wrapper...
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StopProgressBar(string pStatus, bool pSuccess, ScopeNode pScopeNode)
        {
            if (progressBar == null)
                return;

            // Clearing the field after Complete lets the next StartProgressBar begin a new run,
            // and status and maxSteps are overwritten then; a stop without a run is ignored.
            this.progressBar.Complete(pStatus, pSuccess);
            progressBar = null;
        }
        #endregion //Cysaren code
    }
}
