/*
 * Registers the toolbox as an MMC snap-in and builds the console tree, where each node opens one
 * settings page. The static constructor runs once, before the first instance is created. It sets
 * up state shared by the whole process: assembly resolution, event log names, the helper host
 * object and, in a 64-bit console, the 32-bit helper process with a channel test on its own
 * thread. The instance constructor copies the shared icons and builds every scope node, attaching
 * the top-level nodes to the root only at its end. OnInitialize ties the console's modified flag
 * to the pending-change flag of the settings. OnSaveCustomData writes pending settings when the
 * console saves, and OnShutdown stops the helper the static constructor started.
 */
using System;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Microsoft.ManagementConsole;
using Microsoft.ManagementConsole.Advanced;
using System.ComponentModel;
using System.Security.Principal;
using System.IO;
using System.Security.AccessControl;
using System.Security.Permissions;
using System.Security.Policy;
using System.Threading;
using System.Runtime.CompilerServices;
using System.Configuration.Install;
using System.Security.Cryptography;
using Cysaren.ExchangeServerToolbox.MMC3;
using EurekaLogSystem;
using Cysaren.ComponentModel;
using Cysaren.IO;
using Cysaren.ServiceModel;
using System.ServiceProcess;

namespace Cysaren.ExchangeServerToolbox.ESTMMC3
{
    /// <summary>
    /// These attributes register the snap-in with the console under the GUID held in MMCConstants.
    /// The help file paths are resolved against the application base, so the help folder sits one
    /// level above it. The About data and icons are read from a resource DLL that is also located
    /// relative to the application base.
    /// </summary>
    [SnapInSettings(MMCConstants.cSnapInGUID,
                    DisplayName = "Exchange Server Toolbox",
                    Description = "Exchange Server Toolbox",
                    Vendor = "Example Vendor")]

    [SnapInHelpTopic(@"..\help\ExchangeServerToolbox.chm", ApplicationBaseRelative = true)]
    [SnapInLinkedHelpTopic(@"..\help\ExchangeServerToolbox.chm", ApplicationBaseRelative = true)]
    [SnapInAbout("ESTMMCResources.dll",
                 IconId = 102,
                 LargeFolderBitmapId = 104,
                 SmallFolderBitmapId = 103,
                 SmallFolderSelectedBitmapId = 104,
                 VersionId = 105,
                 ApplicationBaseRelative = true)]
    public class ESTMMC3SnapIn : SnapIn
    {
        /// <summary>
        /// The runtime runs this once per AppDomain, before the first instance is created or any
        /// static member is used, so the helper and the logging names are in place before the
        /// console tree is built. The attribute demands ControlAppDomain, the permission that
        /// covers adding the AssemblyResolve handler below.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.ControlAppDomain)]
        static ESTMMC3SnapIn()
        {
            // A single try covers every step, so a failure at any step skips all steps after it.
            // For example, a failure in InitializeCysarenUtilsCore leaves the log names and the
            // host unset and no helper started.
            try
            {
                // Hooked first so that assemblies loaded by the calls below can already be
                // resolved through the custom handler.
                AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(ESTUtils.CurrentDomain_EstAssemblyResolve);

                ESTCommonUtils.InitializeCysarenUtilsCore();

                // The primary and the alternative event log names are both set before anything
                // that could write a log entry.
                LogObjectBaseWindowsEventLog<ESTMailMessage>.WindowsEventLogName = "ExchangeServerToolbox";
                // The alternative name comes from ESTCommonUtils rather than being a literal like
                // the primary name above.
                LogObjectBaseWindowsEventLog<ESTMailMessage>.AlternativeWindowEventLogName = ESTCommonUtils.LogAlternativeName;

                ESTCommonUtils.HostInstance.ProductName = "ExchangeServerToolbox";
                // The host instance is handed to ApplicationControl only after its product name is set; the
                // helper executable path is filled in on the same object right after.
                ApplicationControl.ServiceHost = ESTCommonUtils.HostInstance;
                // Full path built from the assembly folder, so the helper is expected to sit next
                // to this assembly.
                ESTCommonUtils.HostInstance.RemoteEndPointExe = System.IO.Path.Combine(ESTCommonUtils.AssemblyFolder, "EST32BITHost.exe");

                // Short fixed pause between configuring the host and starting the helper.
                Thread.Sleep(200);

                // The 32-bit helper is only started, and later killed, when the console runs as a
                // 64-bit process.
                if (Cysaren.IO.Processes.Is64BitProcess)
                {
                    // Runs before the test thread is created, so TestChannel never starts before
                    // this start call has returned.
                    ESTUtils.StartEST32BitHost();

                    // The channel test runs on its own thread so the static constructor does not
                    // wait for it. TestService shows its own failure, as the surrounding try would.
                    new Thread(TestService).Start();
                }
            }
            catch (Exception e)
            {
                // Catching here keeps the exception from becoming a TypeInitializationException.
                // The snap-in type stays usable, with whatever setup the steps before the failure
                // completed.
                System.Windows.Forms.MessageBox.Show(e.ToString(), "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }
        }
        
        /// <summary>
        /// Each constant names a page inside the compiled help file in the form
        /// "file.chm::/page.html". The constructor assigns one to each node's HelpTopic, so
        /// pressing help on a node opens that page.
        /// </summary>
        private const String MainHelpTopic = @"ExchangeServerToolbox.chm";
        private const String EstRootHelpTopic = @"ExchangeServerToolbox.chm::/configuration_form.html";
        private const String SpamOptTopic = @"ExchangeServerToolbox.chm::/spam_filter_options.html";
        private const String BlackWitheListTopic = @"ExchangeServerToolbox.chm::/bwlist.html";
        private const String AutoWhitelistTopic = @"ExchangeServerToolbox.chm::/auto_whiteilist.html";
        private const String WordWlTopic = @"ExchangeServerToolbox.chm::/wwlist.html";
        private const String AntiVirusTopic = @"ExchangeServerToolbox.chm::/antivirus.html";
        private const String BackUpTopic = @"ExchangeServerToolbox.chm::/backup_options.html";
        private const String BackUpSearchTopic = @"ExchangeServerToolbox.chm::/archive_search.html";
        private const String RulesTopic = @"ExchangeServerToolbox.chm::/rules.html";
        private const String CommonOptTopic = @"ExchangeServerToolbox.chm::/expert_settings.html";
        private const String AboutTopic = @"ExchangeServerToolbox.chm::/general.html";
        private const String EventLogTopic = @"ExchangeServerToolbox.chm::/eventlog.html";

        /// <summary>
        /// Each scope node gets one form view hosted by ESTViewFormHost; ControlType selects the
        /// page control. ImageIndex values index into SmallImages, which is filled from
        /// IconImageListContainer first, so every index used below (up to 45) must exist in that
        /// list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ESTMMC3SnapIn()
        {
            // Every node is built first, and the top-level nodes are attached at the end. A
            // failure before the attach block therefore leaves the root with no children, and a
            // failure before RootNode is assigned leaves the snap-in without a root. In either
            // case the handler below reports the exception, and the constructor returns normally.
            try
            {
                // Copies the shared image list in its own order; this order defines what each
                // ImageIndex below refers to.
                for (int i = 0; i < IconImageListContainer.ImageList.Images.Count; i++)
                {
                    // Images are added one by one in ascending order. Image i of the shared list
                    // therefore lands at SmallImages index i, provided nothing else was added to
                    // SmallImages first.
                    this.SmallImages.Add(IconImageListContainer.ImageList.Images[i]);
                }

                this.RootNode = new RootScopeNode();
                this.RootNode.DisplayName = "Exchange Server Toolbox";
                // Each node sets ImageIndex and SelectedImageIndex to the same constant, so its
                // icon does not change when it is selected.
                this.RootNode.ImageIndex = IconImageListContainer.cExchangeServerToolboxIndex;
                this.RootNode.SelectedImageIndex = IconImageListContainer.cExchangeServerToolboxIndex;
                this.RootNode.HelpTopic = EstRootHelpTopic;

                FormViewDescription rootView = new FormViewDescription();
                rootView.DisplayName = "Exchange Server Toolbox";
                // Every view in this tree uses the same host type. Only ControlType differs
                // between nodes, and it decides which page the host shows.
                rootView.ViewType = typeof(ESTViewFormHost);
                rootView.ControlType = typeof(Cysaren.ExchangeServerToolbox.Controls.Root);
                this.RootNode.ViewDescriptions.Add(rootView);
                // DefaultIndex is set only on the root and spam filter nodes; the other nodes rely
                // on their single view.
                this.RootNode.ViewDescriptions.DefaultIndex = 0;

                // Only this node is created with false; all other BaseScopeNode instances pass
                // true.
                ScopeNode SpamFilterClass = new BaseScopeNode(false);
                SpamFilterClass.ImageIndex = IconImageListContainer.cSpamOptIndex;
                SpamFilterClass.SelectedImageIndex = IconImageListContainer.cSpamOptIndex;
                // The node and its view take the same resource string, so the tree label and the
                // view title always match and follow the resource language.
                SpamFilterClass.DisplayName = Cysaren.ExchangeServerToolbox.MMC3.Properties.Resources.SpamOpt;
                FormViewDescription spamFilterClassOptView = new FormViewDescription();
                spamFilterClassOptView.DisplayName = Cysaren.ExchangeServerToolbox.MMC3.Properties.Resources.SpamOpt;
                spamFilterClassOptView.ViewType = typeof(ESTViewFormHost);
                spamFilterClassOptView.ControlType = typeof(Cysaren.ExchangeServerToolbox.Controls.SpamOpt);
                SpamFilterClass.ViewDescriptions.Add(spamFilterClassOptView);
                SpamFilterClass.ViewDescriptions.DefaultIndex = 0;
                SpamFilterClass.HelpTopic = SpamOptTopic;

                // Unlike the spam filter parent, this node sets no DefaultIndex.
                ScopeNode blackWitheList = new BaseScopeNode(true);
                blackWitheList.ImageIndex = IconImageListContainer.cBlackWhitelistIndex;
                blackWitheList.SelectedImageIndex = IconImageListContainer.cBlackWhitelistIndex;
                blackWitheList.DisplayName = Cysaren.ExchangeServerToolbox.MMC3.Properties.Resources.blackWitheList;
                FormViewDescription blackWithListView = new FormViewDescription();
                blackWithListView.DisplayName = Cysaren.ExchangeServerToolbox.MMC3.Properties.Resources.blackWitheList;
                blackWithListView.ViewType = typeof(ESTViewFormHost);
                blackWithListView.ControlType = typeof(Cysaren.ExchangeServerToolbox.Controls.BWList);
                blackWitheList.ViewDescriptions.Add(blackWithListView);
                blackWitheList.HelpTopic = BlackWitheListTopic;

                ScopeNode autoWithitelist = new BaseScopeNode(true);
                autoWithitelist.ImageIndex = IconImageListContainer.cAutoWLIndex;
                autoWithitelist.SelectedImageIndex = IconImageListContainer.cAutoWLIndex;
                autoWithitelist.DisplayName = Cysaren.ExchangeServerToolbox.MMC3.Properties.Resources.AutoWL;
                FormViewDescription autoWithitelistView = new FormViewDescription();
                autoWithitelistView.DisplayName = Cysaren.ExchangeServerToolbox.MMC3.Properties.Resources.AutoWL;
                autoWithitelistView.ViewType = typeof(ESTViewFormHost);
                autoWithitelistView.ControlType = typeof(Cysaren.ExchangeServerToolbox.Controls.AutoWL);
                autoWithitelist.ViewDescriptions.Add(autoWithitelistView);
                autoWithitelist.HelpTopic = AutoWhitelistTopic;

                ScopeNode wordWL = new BaseScopeNode(true);
                wordWL.ImageIndex = IconImageListContainer.cWhitelistWordsIndex;
                wordWL.SelectedImageIndex = IconImageListContainer.cWhitelistWordsIndex;
                wordWL.DisplayName = Cysaren.ExchangeServerToolbox.MMC3.Properties.Resources.WordWL;
                FormViewDescription wordWlView = new FormViewDescription();
                wordWlView.DisplayName = Cysaren.ExchangeServerToolbox.MMC3.Properties.Resources.WordWL;
                wordWlView.ViewType = typeof(ESTViewFormHost);
                wordWlView.ControlType = typeof(Cysaren.ExchangeServerToolbox.Controls.WordWL);
                wordWL.ViewDescriptions.Add(wordWlView);
                wordWL.HelpTopic = WordWlTopic;
                
                // The children are attached only after all three are fully set up. They appear in
                // this order under the spam filter node.
                SpamFilterClass.Children.Add(blackWitheList);
                SpamFilterClass.Children.Add(autoWithitelist);
                SpamFilterClass.Children.Add(wordWL);

                ScopeNode AntiVirusClass = new BaseScopeNode(true);
                AntiVirusClass.ImageIndex = IconImageListContainer.cAntivirusIndex;
                AntiVirusClass.SelectedImageIndex = IconImageListContainer.cAntivirusIndex;
                AntiVirusClass.DisplayName = Cysaren.ExchangeServerToolbox.MMC3.Properties.Resources.antiVirusOpt;
                FormViewDescription antiVirusClassOptView = new FormViewDescription();
                antiVirusClassOptView.DisplayName = Cysaren.ExchangeServerToolbox.MMC3.Properties.Resources.antiVirusOpt;
                antiVirusClassOptView.ViewType = typeof(ESTViewFormHost);
                antiVirusClassOptView.ControlType = typeof(Cysaren.ExchangeServerToolbox.Controls.AntiVirusOpt);
                AntiVirusClass.ViewDescriptions.Add(antiVirusClassOptView);
                // This node gets no children and goes straight to the root in the attach block at
                // the end.
                AntiVirusClass.HelpTopic = AntiVirusTopic;

                ScopeNode BackUpClass = new BaseScopeNode(true);
                BackUpClass.ImageIndex = IconImageListContainer.cBackupIndex;
                BackUpClass.SelectedImageIndex = IconImageListContainer.cBackupIndex;
                BackUpClass.DisplayName = Cysaren.ExchangeServerToolbox.MMC3.Properties.Resources.backupOpt;
                FormViewDescription backUpClassOptView = new FormViewDescription();
                backUpClassOptView.DisplayName = Cysaren.ExchangeServerToolbox.MMC3.Properties.Resources.backupOpt;
                backUpClassOptView.ViewType = typeof(ESTViewFormHost);
                backUpClassOptView.ControlType = typeof(Cysaren.ExchangeServerToolbox.Controls.BackUpOpt);
                BackUpClass.ViewDescriptions.Add(backUpClassOptView);
                BackUpClass.HelpTopic = BackUpTopic;

                // Archive search is a child of the backup node, not of the root.
                ScopeNode BackUpSearch = new BaseScopeNode(true);
                BackUpSearch.ImageIndex = IconImageListContainer.cBackupDatabaseSearchIndex;
                BackUpSearch.SelectedImageIndex = IconImageListContainer.cBackupDatabaseSearchIndex;
                BackUpSearch.DisplayName = Cysaren.ExchangeServerToolbox.MMC3.Properties.Resources.BackupSearch;                
                FormViewDescription backUpSearchView = new FormViewDescription();
                backUpSearchView.DisplayName = Cysaren.ExchangeServerToolbox.MMC3.Properties.Resources.BackupSearch;
                backUpSearchView.ViewType = typeof(ESTViewFormHost);
                backUpSearchView.ControlType = typeof(Cysaren.ExchangeServerToolbox.Controls.BackupSearch);
                BackUpSearch.ViewDescriptions.Add(backUpSearchView);
                BackUpSearch.HelpTopic = BackUpSearchTopic;
                BackUpClass.Children.Add(BackUpSearch);

                ScopeNode RulesClass = new BaseScopeNode(true);
                RulesClass.ImageIndex = IconImageListContainer.cRulesIndex;
                RulesClass.SelectedImageIndex = IconImageListContainer.cRulesIndex;
                RulesClass.DisplayName = Cysaren.ExchangeServerToolbox.MMC3.Properties.Resources.Rules;
                FormViewDescription RulesClassOptView = new FormViewDescription();
                RulesClassOptView.DisplayName = Cysaren.ExchangeServerToolbox.MMC3.Properties.Resources.Rules;
                RulesClassOptView.ViewType = typeof(ESTViewFormHost);
                // The parent rules node shows its own page type. Its three children show the rule
                // editors, which all derive from RulesOut.
                RulesClassOptView.ControlType = typeof(Cysaren.ExchangeServerToolbox.Controls.RulesOpt);
                RulesClass.ViewDescriptions.Add(RulesClassOptView);
                RulesClass.HelpTopic = RulesTopic;


                ScopeNode RulesIncomming = new BaseScopeNode(true);
                RulesIncomming.ImageIndex = IconImageListContainer.cRulesInIndex;
                RulesIncomming.SelectedImageIndex = IconImageListContainer.cRulesInIndex;
                RulesIncomming.DisplayName = Cysaren.ExchangeServerToolbox.MMC3.Properties.Resources.Incoming;
                FormViewDescription RulesClassInView = new FormViewDescription();
                RulesClassInView.DisplayName = Cysaren.ExchangeServerToolbox.MMC3.Properties.Resources.Incoming;
                RulesClassInView.ViewType = typeof(ESTViewFormHost);
                // RulesIn is the outgoing editor pointed at IncomingRules. Its RulesPathSetting
                // returns null, so AddBindings skips the save-path binding for it.
                RulesClassInView.ControlType = typeof(Cysaren.ExchangeServerToolbox.Controls.RulesIn);
                RulesIncomming.ViewDescriptions.Add(RulesClassInView);
                // The three rule subnodes share the help topic of the parent rules node.
                RulesIncomming.HelpTopic = RulesTopic;

                ScopeNode RulesOutgoing = new BaseScopeNode(true);
                RulesOutgoing.ImageIndex = IconImageListContainer.cRulesOutIndex;
                RulesOutgoing.SelectedImageIndex = IconImageListContainer.cRulesOutIndex;
                RulesOutgoing.DisplayName = Cysaren.ExchangeServerToolbox.MMC3.Properties.Resources.Outgoing;
                FormViewDescription RulesClassOutView = new FormViewDescription();
                RulesClassOutView.DisplayName = Cysaren.ExchangeServerToolbox.MMC3.Properties.Resources.Outgoing;
                RulesClassOutView.ViewType = typeof(ESTViewFormHost);
                // Only this editor has a path setting, "CYSARENOutgoingRulesPath". It is therefore
                // the only rules page whose save path is bound to a setting.
                RulesClassOutView.ControlType = typeof(Cysaren.ExchangeServerToolbox.Controls.RulesOut);
                RulesOutgoing.ViewDescriptions.Add(RulesClassOutView);
                RulesOutgoing.HelpTopic = RulesTopic;

                ScopeNode RulesInternal = new BaseScopeNode(true);
                RulesInternal.ImageIndex = IconImageListContainer.cRulesInternIndex;
                RulesInternal.SelectedImageIndex = IconImageListContainer.cRulesInternIndex;
                RulesInternal.DisplayName = Cysaren.ExchangeServerToolbox.MMC3.Properties.Resources.Internal;
                FormViewDescription RulesClassInternView = new FormViewDescription();
                RulesClassInternView.DisplayName = Cysaren.ExchangeServerToolbox.MMC3.Properties.Resources.Internal;
                RulesClassInternView.ViewType = typeof(ESTViewFormHost);
                // Like RulesIn, RulesIntern returns null for RulesPathSetting, so no save-path
                // binding is made for internal rules.
                RulesClassInternView.ControlType = typeof(Cysaren.ExchangeServerToolbox.Controls.RulesIntern);
                RulesInternal.ViewDescriptions.Add(RulesClassInternView);
                RulesInternal.HelpTopic = RulesTopic;
                
                // The incoming and outgoing nodes are always attached in this order. The internal
                // node is attached last, when it is attached at all.
                RulesClass.Children.Add(RulesIncomming);
                RulesClass.Children.Add(RulesOutgoing);
                // The internal rules node is left out only on Exchange 2007; every other version,
                // including unknown ones, gets it.
                if (ExchangeServer.Version != ExchangeServerVersion.Exchange2007_2010)
				{
						// The internal node is built on every path above; only attaching it
						// depends on the server version. When it is skipped, it is simply never
						// shown.
						RulesClass.Children.Add(RulesInternal);
				}

                ScopeNode commonOptClass = new BaseScopeNode(true);
                commonOptClass.ImageIndex = IconImageListContainer.cOptionsIndex;
                commonOptClass.SelectedImageIndex = IconImageListContainer.cOptionsIndex;
                commonOptClass.DisplayName = Cysaren.ExchangeServerToolbox.MMC3.Properties.Resources.commonOpt;
                FormViewDescription commonOptClassOptView = new FormViewDescription();
                commonOptClassOptView.DisplayName = Cysaren.ExchangeServerToolbox.MMC3.Properties.Resources.commonOpt;
                commonOptClassOptView.ViewType = typeof(ESTViewFormHost);
                commonOptClassOptView.ControlType = typeof(Cysaren.ExchangeServerToolbox.Controls.CommonOpt);
                commonOptClass.ViewDescriptions.Add(commonOptClassOptView);
                commonOptClass.HelpTopic = CommonOptTopic;

                // The event log node uses its own node type and enables the Properties and Refresh
                // verbs, unlike the other nodes.
                ScopeNode eventlogClass = new ClearLogScope.ClearLogScopeNode();
                eventlogClass.ImageIndex = IconImageListContainer.cEventLogIndex;
                eventlogClass.SelectedImageIndex = IconImageListContainer.cEventLogIndex;
                eventlogClass.DisplayName = Cysaren.ExchangeServerToolbox.MMC3.Properties.Resources.Eventlog;
                // The two verbs are combined as flags, so both Properties and Refresh are enabled
                // on this node.
                eventlogClass.EnabledStandardVerbs = StandardVerbs.Properties | StandardVerbs.Refresh;
                FormViewDescription eventlogClassOptView = new FormViewDescription();
                eventlogClassOptView.DisplayName = Cysaren.ExchangeServerToolbox.MMC3.Properties.Resources.Eventlog;
                eventlogClassOptView.ViewType = typeof(ESTViewFormHost);
                // This is the only view whose page is ReportNode; every other node maps to a
                // settings page.
                eventlogClassOptView.ControlType = typeof(Cysaren.ExchangeServerToolbox.Controls.ReportNode);
                eventlogClass.ViewDescriptions.Add(eventlogClassOptView);
                eventlogClass.HelpTopic = EventLogTopic;

                ScopeNode Lic = new BaseScopeNode(true);
                Lic.ImageIndex = IconImageListContainer.cInfoIndex;
                Lic.SelectedImageIndex = IconImageListContainer.cInfoIndex;
                Lic.DisplayName = Cysaren.ExchangeServerToolbox.MMC3.Properties.Resources.About;
                FormViewDescription LicView = new FormViewDescription();
                LicView.DisplayName = Cysaren.ExchangeServerToolbox.MMC3.Properties.Resources.About;
                LicView.ViewType = typeof(ESTViewFormHost);
                // License builds its text once, in its constructor, from the assembly version, the
                // allowed mailbox count and IDate in the settings. It does not update while the
                // page is open.
                LicView.ControlType = typeof(Cysaren.ExchangeServerToolbox.Controls.License);
                Lic.ViewDescriptions.Add(LicView);
                Lic.HelpTopic = AboutTopic;

                // Insertion order here is the order shown in the console tree.
                this.RootNode.Children.Add(SpamFilterClass);
                this.RootNode.Children.Add(AntiVirusClass);
                this.RootNode.Children.Add(BackUpClass);
                this.RootNode.Children.Add(RulesClass);
                this.RootNode.Children.Add(commonOptClass);
                this.RootNode.Children.Add(eventlogClass);
                // The About node is attached last, so it is the last child of the root.
                this.RootNode.Children.Add(Lic);
            }
            catch ( Exception e)
            {
                // The exception is handed to the exception handler and not rethrown, so the
                // console keeps whatever part of the tree was attached before the failure.
                EurekaLogSystem.ExceptionHandler.HandleException(e);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnInitialize()
        {
            // The base initialization runs first. The settings handler is hooked only after it, so
            // the console's modified state is set up before the handler first writes IsModified.
            base.OnInitialize();

            // The modified flag mirrors SaveUndoEnable, so the console offers to save exactly when
            // there are pending settings changes.
            Settings.Default.SaveUndoEnableChanged += (x, y) => { IsModified = Settings.Default.SaveUndoEnable; };
        }

        /// <summary>
        /// The console calls this when it saves its own state. The settings are written through
        /// Settings.Default, separately from the bytes returned here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override byte[] OnSaveCustomData(SyncStatus status)
        {
            // Pending settings are written before the console state is saved, and only when
            // SaveUndoEnable is set.
            if (Settings.Default.SaveUndoEnable)
                Settings.Default.Save(true);

            // The base data is taken after the settings save, so a failure in Save(true)
            // propagates before any console data is produced.
            byte[] bytes = base.OnSaveCustomData(status);

            // A single zero byte stands in for empty data, so this method never returns null.
            if (bytes == null)
                bytes = new byte[] { 0 };

            // The result is either the base data unchanged or the one-byte array { 0 }.
            return bytes;
        }

        /// <summary>
        /// The console calls this when the snap-in is unloaded. The helper is stopped here because
        /// it was started by the static constructor, not by an instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnShutdown(AsyncStatus status)
        {
            // Matches the start condition in the static constructor: a 32-bit process never
            // started the helper, so nothing is stopped.
            if (Cysaren.IO.Processes.Is64BitProcess)
            {
                try
                {
                    // Asks the helper to exit over WCF, then kills any remaining process by name,
                    // also when the request fails. All errors are ignored so base.OnShutdown is
                    // always reached.
                    ApplicationControl.InstanceWCF.ShutdownApplication();
                    // Only a 10 ms pause separates the request from the kill by name below. The
                    // helper therefore has about that long to exit on its own.
                    Thread.Sleep(10);
                }
                catch
                {
                }

                // GetFileNameWithoutExtension gives "EST32BITHost", the process name. Killing
                // by name also hits a helper started by another console instance.
                Cysaren.IO.Processes.Kill(System.IO.Path.GetFileNameWithoutExtension("EST32BITHost.exe"));
            }
            // Both branches reach this call. The kill by name sits outside the try, so an
            // exception from Kill itself would skip this call.
            base.OnShutdown(status);
        }

        /// <summary>
        /// TestService is static because it is started from the static constructor. It runs on its
        /// own thread, and that thread is a foreground thread by default.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void TestService()
        {
            try
            {
                // This call checks the WCF channel to the helper that the static constructor just
                // started.
                ApplicationControl.InstanceWCF.TestChannel();
            }
            catch (Exception e)
            {
                // The message box is shown from the worker thread. The exception ends here and
                // does not reach the static constructor or the console.
                System.Windows.Forms.MessageBox.Show(e.ToString(), "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }
        }
    }
}
