/*
 * Connects an Outlook add-in to two WCF services, one for message storage and one for spam
 * training, and drives the ribbon and toolbar controls for them. When the host raises
 * AddinInitialize, the module finds its install directory, sets the log level, caches the active
 * explorer, attaches click handlers and opens a Redemption session over Outlook's MAPI object. It
 * then picks a server host for each service and tests each on its own thread, enabling that
 * service's controls only if the test succeeds. Training clicks gather entry IDs on the calling
 * thread and queue one task per message on a three-thread STA pool. Each task exports the message,
 * sends it to the spam service, counts successes, has spam moved to the junk folder through the UI
 * context, and shows a balloon when the whole batch is done. AddinInitialize must run first,
 * because it sets the MAPI object, the UI context and the app path that the later steps read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Contexts;
using System.ServiceModel;
using System.Threading;
using System.Windows.Forms;
using AddinExpress.MSO;
using Cysaren.Forms;
using Cysaren.IO;
using Cysaren.ServiceModel;
using Cysaren.Utils;
using Redemption;
using Ms = Microsoft.Office.Interop.Outlook;

using Cysaren.ExchangeServerToolbox.MailSafe.Storages;
using Cysaren.ExchangeServerToolbox.OlAddin.Properties;
using Cysaren.ExchangeServerToolbox.MailSafe.Storages.Classes;
using Cysaren.WcfSpamd;
using Cysaren.ExtensionMethods;

namespace Cysaren.ExchangeServerToolbox.OlAddin
{
	// The add-in's own settings, not the product's Cysaren.ExchangeServerToolbox.Settings.
	using Settings = Properties.Settings;

	/// <summary>
	/// Add-in Express Outlook Add-in
	/// </summary>
	[ProgId("Cysaren.ExchangeServerToolbox.OlAddin.AddinModule")]
	[Guid("2BAFBF82-9985-4DB0-916B-D7D940F633C9")]
	public class AddinModule : ADXAddinModule
	{
		/// <summary>
		/// Casts the base class's current instance, so this is null when the running module is not
		/// an AddinModule.
		/// </summary>
		public static AddinModule CurrentInstance
		{
			get { return ADXAddinModule.CurrentInstance as AddinModule; }
		}

		/// <summary>
		/// Reference on the application object
		/// </summary>
		public Ms._Application OutlookApp
		{
			// Null when the host application is not an Outlook _Application.
			get { return HostApplication as Ms._Application; }
		}

		/// <summary>
		/// Any value other than the four known names falls back to None.
		/// </summary>
		public TraceLogLevel TraceLogLevel
		{
			// The setting is reread on every call, and the match is case-sensitive. "Verbose" maps
			// to Detailed, but "verbose" falls through to None.
			get
			{
				switch (Settings.Default.traceLevel)
				{
					case "None":    return TraceLogLevel.None;
					case "Info":    return TraceLogLevel.Info;
					case "Debug":   return TraceLogLevel.Debug;
					case "Verbose": return TraceLogLevel.Detailed;
					default:        return TraceLogLevel.None;
				}
			}
			set
			{
				m_TraceLogLevel = value;
			}
		}

		/// <summary>
		/// Set by the first endpoint failure in either test thread and never reset, so the
		/// connection balloon appears at most once for this module.
		/// </summary>
		private bool connectionErrorBalloonShown = false;

		/// <summary>
		/// Joined with m_AppPath in ShowHelp, so the file is expected next to the add-in assembly.
		/// </summary>
		const string cHelpFileName = "add-in.chm";
		private MailArchiveForm m_MailArchiveForm;
		private AdminForm adminForm;
		private WCFServiceHosts COMAdminWcfService;
		/// <summary>
		/// Null until AddinInitialize resolves it. ShowHelp and the Redemption DLL path depend on
		/// it.
		/// </summary>
		private string m_AppPath;
		private System.Windows.Forms.NotifyIcon notifyIcon;
		
		private TraceLogLevel m_TraceLogLevel = TraceLogLevel.None;
		/// <summary>
		/// Static and shared by every queued training task. It is reset at the start of each batch
		/// and after the completion balloon, and pool threads increment it with Interlocked.
		/// </summary>
		static private int m_BayesTrainedCount = 0;

		/// <summary>
		/// At most three training tasks run at once. Each runs in an STA thread for the Redemption
		/// COM objects it creates.
		/// </summary>
		private CustomizableThreadPool m_BayesTrainThreadPool;
		/// <summary>
		/// Captured in AddinInitialize. Worker threads use it to post balloons and to send
		/// junk-folder moves back to the startup thread.
		/// </summary>
		private SynchronizationContext m_UIContext;

		/// <summary>
		/// Created in AddinInitialize. It stays null if loading Redemption throws a COMException,
		/// and pool tasks do not use it.
		/// </summary>
		private RDOSession m_RdoSession;
		public RDOSession RdoSession
		{
			get { return m_RdoSession; }
			set { m_RdoSession = value; }
		}

		const string RedemptionDllName = "Redemption.dll";

		/// <summary>
		/// The "MAPI" namespace. The Exchange mailbox server name is read from it when service
		/// hosts are chosen.
		/// </summary>
		private Ms.NameSpace m_OutlookSession;
		/// <summary>
		/// Creates only objects that need no host, plus the three-thread training pool. Host
		/// objects such as the explorer and MAPI session are read later, in AddinInitialize.
		/// </summary>
		public AddinModule()
		{
			adminForm = new AdminForm();
			COMAdminWcfService = new WCFServiceHosts();
			m_BayesTrainThreadPool = new CustomizableThreadPool(3, ApartmentState.STA);

			ESTCommonUtils.InitializeCysarenUtilsCore();

			System.Windows.Forms.Application.EnableVisualStyles();
			InitializeComponent();
		}

		private Microsoft.Office.Interop.Outlook.Explorer m_Explorer;
		/// <summary>
		/// The active explorer is fetched once and cached for the lifetime of the module.
		/// </summary>
		private Ms.Explorer Explorer
		{
			get
			{
				if (m_Explorer == null)
				{
					// If Outlook has no active explorer, this stores null, so the next read tries
					// ActiveExplorer again.
					m_Explorer = OutlookApp.ActiveExplorer();
				}
				return m_Explorer;
			}
		}

		private Ms._Application m_OutlookApp;
		/// <summary>
		/// Outlook's raw MAPI session. Every RDOSession built here is attached to it, including the
		/// ones made on pool threads.
		/// </summary>
		private object m_Mapisession;


		#region Event Handlers
		private void AddinModule_AddinInitialize(object sender, EventArgs e)
		{
			// CodeBase is a file URI. Going through Uri and unescaping turns it into a plain
			// directory path, so "%20" becomes a space. Redemption.dll and the help file are
			// looked up there.
			m_AppPath = Assembly.GetExecutingAssembly().CodeBase;
			m_AppPath = Path.GetDirectoryName(Uri.UnescapeDataString(new Uri(m_AppPath).AbsolutePath));
			// Applied before the next log calls, so the startup messages already follow the
			// configured level.
			Cysaren.IO.Log.CurrentLogLevel = TraceLogLevel;
			Log.LogDetailed("AddinModule_AddinInitialize");

			Log.LogInfoFormat("{0} debugger.", this.AddinName);
			// Without an active explorer, no click handlers are attached and no server test runs,
			// so the buttons stay disabled.
			if (Explorer == null)
			{
				Log.LogInfoFormat("The active {0} explorer could not be established", this.AddinName);
				return;
			}

			Log.LogDetailed("Adding event handlers...");

			// Handlers are attached only after an explorer was found. Designer-wired handlers in
			// InitializeComponent exist regardless.
			this.OnError += AddinModule_OnError;
			// Routing is by handler, not by button name. ribbonMailSafeButton1 and
			// ribbonBayesSpamButton call TrainBayes(false); ribbonBayesHamButton and
			// ribbonBayesHamButton1 call TrainBayes(true).
			ribbonMailSafeButton1.OnClick += HamTrainButton_OnClick;
			ribbonBayesHamButton.OnClick += BayesTrainButton_OnClick;
			this.ribbonBayesHamButton1.OnClick += BayesTrainButton_OnClick;
			this.ribbonBayesSpamButton.OnClick += HamTrainButton_OnClick;
			// InformationForm.Instance is one shared form, so this handler stays attached for as
			// long as that instance lives.
			InformationForm.Instance.KeyDown += Form_KeyDown;

			// From major version 14 on, the ribbon controls are used and the command bar toolbar
			// is kept off the ribbon.
			if (HostMajorVersion >= 14)
			{
				Log.LogDetailed("Outlook 2010 it disable the command bar...");
				this.toolbarOutlook.UseForRibbon = false;
			}

			Log.LogDetailed("Get outlook session object...");
			m_OutlookSession = this.OutlookApp.GetNamespace("MAPI");
			m_OutlookApp = this.OutlookApp.Application;
			// Kept so worker threads can attach their own RDOSession to the same logon without
			// touching Outlook objects.
			m_Mapisession = m_OutlookApp.Session.MAPIOBJECT;

			// This is the context of the add-in's startup thread. Pool threads use it later to run
			// junk-folder moves.
			m_UIContext = SynchronizationContext.Current;

			try
			{
				Log.LogDetailed("Get Redemption session...");
				// The same path is set for both bitnesses because only one Redemption.dll ships
				// beside the add-in.
				Redemption.RedemptionLoader.DllLocation32Bit = Redemption.RedemptionLoader.DllLocation64Bit = Path.Combine(m_AppPath, RedemptionDllName);
				// Must come after the DLL locations are set, because the loader reads them to find
				// Redemption.dll.
				this.m_RdoSession = Redemption.RedemptionLoader.new_RDOSession();
				// Attaching Outlook's MAPIOBJECT makes Redemption share Outlook's existing session
				// instead of logging on separately.
				this.m_RdoSession.MAPIOBJECT = m_Mapisession;
				Log.LogDetailed("Established Redemption session");
			}
			catch (COMException cex)
			{
				MessageBox.Show(String.Format(Resources.LoadException, this.AddinName), this.AddinName, MessageBoxButtons.OK, MessageBoxIcon.Error);
				Log.LogError(cex.Message);
			}

			// Runs even when Redemption failed to load. The service tests do not need Redemption.
			InitializeMailSafeAndSpamAssassinCommunicationTest();
		}


		private void AddinModule_AddinFinalize(object sender, EventArgs e)
		{
			// Finalization only logs. The pool, forms and notify icon are not disposed here.
			Log.LogInfoFormat("{0} shuting down.", this.AddinName);
		}

		void Form_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Ctrl+A in the information form opens the admin form. It is recreated if it was
			// closed and disposed. The log level is reread from settings only on OK.
			if (Control.ModifierKeys == Keys.Control && e.KeyCode == Keys.A)
			{
				Log.LogDetailed("Ctrl+A stroke, switch to verbose log...");
				if (adminForm == null || adminForm.IsDisposed)
				{
					adminForm = new AdminForm();
				}
				if (adminForm.ShowDialog() == DialogResult.OK)
				{
					Log.LogDetailed("Ok clicked on admin form so update log level...");
					Cysaren.IO.Log.CurrentLogLevel = TraceLogLevel;
				}
			}
		}

		/// <summary>
		/// The inner exception is preferred because it usually carries the real cause. Setting
		/// Handled stops Add-in Express from reporting the error itself.
		/// </summary>
		void AddinModule_OnError(ADXErrorEventArgs e)
		{

			if (e.ADXError.InnerException != null)
			{
				Log.LogError(e.ADXError.InnerException.Message);
				EurekaLogSystem.ExceptionHandler.HandleException(e.ADXError.InnerException);
			}
			else
			{
				Log.LogError(e.ADXError.Message);
				EurekaLogSystem.ExceptionHandler.HandleException(e.ADXError);
			}
			e.Handled = true;
		}
		#endregion

		/// <summary>
		/// Both control groups start disabled. Each one is enabled only after its own WCF channel
		/// test succeeds on a background thread.
		/// </summary>
		private void InitializeMailSafeAndSpamAssassinCommunicationTest()
		{
			Log.LogDetailed("InitializeMailSafeAndSpamAssassinCommunicationTest...");
			// The product name is set on the WCF host object before its server is resolved below.
			COMAdminWcfService.ProductName = "Nexus";

			#region Enable/Disable Spamassassin controls

			// Both groups are disabled before the test threads start, so no click reaches a
			// service that has not been confirmed.
			this.ToggleSpamassassinControls(false);

			this.ToggleMailSafeControls(false);

			#endregion

			// The Exchange server found through MAPI is the default for both services. Non-empty
			// values for mailsafeWcfHost and saWcfHost override it separately.
			StorageHelper.HostInstance.Server = CysarenSpamdHelper.HostInstance.Server = string.Empty;

			// Example: MAPI reports "EX01", mailsafeWcfHost is empty and saWcfHost is "SA01". The
			// storage service then uses EX01 and the spam service uses SA01, and no warning
			// balloon is shown.
			if (!string.IsNullOrEmpty(m_OutlookSession.ExchangeMailboxServerName))
			{
				COMAdminWcfService.Server = m_OutlookSession.ExchangeMailboxServerName;
				StorageHelper.HostInstance.Server = CysarenSpamdHelper.HostInstance.Server = COMAdminWcfService.Server;
				Log.LogDetailedFormat("Exchange server '{0}' resolved trough MAPI.)", COMAdminWcfService.Server);
			}

			if (!string.IsNullOrEmpty(Settings.Default.mailsafeWcfHost))
			{
				StorageHelper.HostInstance.Server = Settings.Default.mailsafeWcfHost;
			}

			if (!string.IsNullOrEmpty(Settings.Default.saWcfHost))
			{
				CysarenSpamdHelper.HostInstance.Server = Settings.Default.saWcfHost;
			}

			// The warning is shown if either service has no host, even when the other one has a
			// host.
			if (String.IsNullOrEmpty(StorageHelper.HostInstance.Server)
				|| String.IsNullOrEmpty(CysarenSpamdHelper.HostInstance.Server))
			{
				this.ShowBalloonTip(AddinName, Resources.NotConnectedToExchangeServer, SystemIcons.Warning, ToolTipIcon.Warning);
			}

			// Each service is tested on its own dedicated thread, so a slow or failing endpoint
			// does not delay the other test or Outlook's startup.
			new Thread(TestSpamAssassinCommunications).Start();

			new Thread(TestMailSafeCommunications).Start();
		}

		private void TestMailSafeCommunications()
		{
			// Marks the storage helper as a remote client before its instance is first used for
			// the channel test.
			StorageHelper.IsRemoteClient = true;
			TestCommunication(typeof(StorageHelper));
		}

		private void TestSpamAssassinCommunications()
		{
			TestCommunication(typeof(CysarenSpamdHelper));
		}

		/// <summary>
		/// Runs on a worker thread, one per service type. A host that is empty skips the test and
		/// leaves that group's controls disabled.
		/// </summary>
		private void TestCommunication(Type pWcfAdminServerType)
		{
			try
			{
				#region Test SpamAssassin
				// The branch is chosen by exact type equality. Any type other than the two helper
				// types does nothing.
				if (pWcfAdminServerType == typeof(CysarenSpamdHelper))
				{
					Log.LogDetailed(string.Format("SpamdHelper.HostInstance.Server: {0}", CysarenSpamdHelper.HostInstance.Server));

					if (string.IsNullOrEmpty(CysarenSpamdHelper.HostInstance.Server))
					{
						Log.LogWarning("No host available for testing SpamAssassin WCF service.");
						return;
					}

					// If TestChannel throws, the toggle below is skipped and the catch blocks
					// handle the error, so controls are enabled only after a successful test.
					CysarenSpamdHelper.Instance.TestChannel();
					ToggleSpamassassinControls(true);
					Log.LogDetailed("WCF service test okë");
				}
				#endregion

				#region Test MailSafe
				if (pWcfAdminServerType == typeof(StorageHelper))
				{
					Log.LogDetailed(string.Format("StorageHelper.HostInstance.Server: {0}", StorageHelper.HostInstance.Server));
					if (string.IsNullOrEmpty(StorageHelper.HostInstance.Server))
					{
						Log.LogWarning("No host available for testing SpamAssassin WCF Service.");
						return;
					}

					StorageHelper.IsRemoteClient = true;
					// As in the spam branch, a throw here leaves the storage controls disabled.
					StorageHelper.Instance.TestChannel();
					this.ToggleMailSafeControls(true);
					Log.LogDetailed("WCF Service test okë");
				}
				#endregion
			}
			catch (System.ServiceModel.EndpointNotFoundException ex)
			{
				Log.LogError(ex.ToString());
				// The flag limits the connection balloon to the first endpoint failure, even
				// though both test threads can fail.
				if (!connectionErrorBalloonShown)
				{
					connectionErrorBalloonShown = true;
					this.ShowBalloonTip(AddinName, string.Format(Resources.ConnectException, "Nexus") + Environment.NewLine + Environment.NewLine + Resources.ClickHereForMoreInformation, ex, Resources.WCFConnectException, SystemIcons.Warning, ToolTipIcon.Warning);
				}
			}
			catch (Exception ex)
			{
				Log.LogError(ex.ToString());
				EurekaLogSystem.ExceptionHandler.HandleException(ex);
			}
		}

		/// <summary>
		/// Buttons are enabled together, and the images are chosen by key in
		/// imOutlookToolbuttonImages. The "normal" keys mark the unavailable state and the
		/// "available" keys the connected state.
		/// </summary>
		private void ToggleSpamassassinControls(bool pEnable)
		{
			// Sets four ribbon buttons and two toolbar buttons together, then chooses toolbar
			// images by key.
			Log.LogDetailedFormat("ToggleSpamassassinControls with '{0}'", pEnable);

			this.ribbonBayesSpamButton.Enabled = pEnable;
			this.ribbonBayesHamButton.Enabled = pEnable;
			this.ribbonMailSafeButton1.Enabled = pEnable;
			this.ribbonBayesHamButton1.Enabled = pEnable;
			this.btnMailSafe.Enabled = pEnable;
			this.btnBayesSpam.Enabled = pEnable;

			if (!pEnable)
			{
				this.btnMailSafe.Image = this.imOutlookToolbuttonImages.Images.IndexOfKey("am-normal.png");
				this.btnBayesSpam.Image = this.imOutlookToolbuttonImages.Images.IndexOfKey("small-am-normal.png");
				return;
			}

			this.btnMailSafe.Image = this.imOutlookToolbuttonImages.Images.IndexOfKey("am-available.png");
			this.btnBayesSpam.Image = this.imOutlookToolbuttonImages.Images.IndexOfKey("small-am-available.png");
		}

		/// <summary>
		/// The two controls set here, ribbonMailSafeButton and btnSpamAssassin, both open the
		/// archive window, so the archive is reachable only after the storage test succeeds.
		/// </summary>
		private void ToggleMailSafeControls(bool pEnable)
		{
			Log.LogDetailedFormat("ToggleSpamassassinControls with '{0}'", pEnable);

			this.ribbonMailSafeButton.Enabled = pEnable;
			this.btnSpamAssassin.Enabled = pEnable;

			if (!pEnable)
			{
				this.btnSpamAssassin.Image = this.imOutlookToolbuttonImages.Images.IndexOfKey("sa-normal.png");
				return;
			}

			this.btnSpamAssassin.Image = this.imOutlookToolbuttonImages.Images.IndexOfKey("sa-available.png");
		}

		/// <summary>
		/// Ribbon click path that ends in TrainBayes(false).
		/// </summary>
		private void HamTrainButton_OnClick(object sender, IRibbonControl control, bool pressed)
		{
			Log.LogDetailed("ribbonMailSafeButton_OnClick...");
			this.TrainHam();
		}

		/// <summary>
		/// Toolbar click path for btnMailSafe, also ending in TrainBayes(false).
		/// </summary>
		private void btnMailSafe_Click(object sender)
		{
			Log.LogDetailed("MailSafeButton_Click...");
			this.TrainHam();
		}

		private void TrainHam()
		{
			Log.LogDetailed("TrainHam...");
			this.TrainBayes(false);
		}

		/// <summary>
		/// Ribbon click path that ends in TrainBayes(true).
		/// </summary>
		private void BayesTrainButton_OnClick(object sender, IRibbonControl control, bool pressed)
		{
			Log.LogDetailed("BayesTrainButton_OnClick...");
			this.TrainSpam();
		}

		/// <summary>
		/// Toolbar click path for btnBayesSpam, also ending in TrainBayes(true).
		/// </summary>
		private void BayesTrainButton_Click(object sender)
		{
			Log.LogDetailed("BayesTrainButton_Click...");
			this.TrainSpam();
		}

		private void TrainSpam()
		{
			this.TrainBayes(true);
		}

		/// <summary>
		/// Synchronized keeps two clicks from interleaving the counter reset and the queueing of
		/// tasks. ActiveWindow is either an inspector (one opened message) or an explorer (the
		/// selection). Only MailItem objects are trained; other item types are skipped.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void TrainBayes(bool pIsSpam)
		{
			// With no active window, or a window that is neither an inspector nor an explorer,
			// nothing is queued.
			object activeWindow = OutlookApp.ActiveWindow();
			if (activeWindow != null)
			{
				if (activeWindow is Microsoft.Office.Interop.Outlook.Inspector)
				{
					Log.LogDetailed(string.Format("Train bayes ham/spam for single item."));
					Microsoft.Office.Interop.Outlook.Inspector inspector =
								(Microsoft.Office.Interop.Outlook.Inspector)activeWindow;

					object item = inspector.CurrentItem;
					if (item != null && item is Microsoft.Office.Interop.Outlook.MailItem)
					{
						Microsoft.Office.Interop.Outlook.MailItem mail =
							(Microsoft.Office.Interop.Outlook.MailItem)item;

						// The counter is reset before queueing so the completion balloon compares
						// against this batch's total.
						m_BayesTrainedCount = 0;
						// Read on the calling thread, because Outlook objects are not passed to
						// pool threads.
						string storeID = Explorer.CurrentFolder.Store.StoreID;
						string entryID = mail.EntryID;
						// Each task opens its own message by entry ID and store ID, so only
						// strings cross to the pool thread. The store ID comes from the explorer's
						// current folder, not from the inspector's item.
						this.m_BayesTrainThreadPool.QueueTask(r => AddMessageAsRDOMail(entryID, storeID, pIsSpam, 1));
					}
				}
				else if (activeWindow is Microsoft.Office.Interop.Outlook.Explorer)
				{
					using (CursorSwitch cursorSwitch = new CursorSwitch(true))
					{
						Log.LogDetailed("Explorer window open so process seleced items.");
						Microsoft.Office.Interop.Outlook.Selection selection;

						selection = Explorer.Selection;

						// IDs are gathered first so the batch total is known before any task is
						// queued, and so only strings reach the pool.
						List<string> entryIDs = new List<string>();
						Log.LogDetailed(string.Format("Selected '{0}' as ham: iterating thru selected", pIsSpam ? Resources.Spam : Resources.Ham, selection.Count));
						foreach (object opItem in selection)
						{
							// Non-mail items in the selection give null here and are left out of
							// the batch.
							Microsoft.Office.Interop.Outlook.MailItem itm = opItem as Microsoft.Office.Interop.Outlook.MailItem;
							if (itm != null)
							{
								entryIDs.Add(itm.EntryID);
							}

						}

						// An empty selection, or one with no mail items, queues nothing and shows
						// no balloon.
						if (entryIDs.Count == 0)
						{
							return;
						}

						Log.LogDetailed(String.Format("Iterating thru {0} selected emails to mail safe as '{1}' ham/spam...", entryIDs.Count, pIsSpam ? Resources.Spam : Resources.Ham));

						m_BayesTrainedCount = 0;
						string storeID = Explorer.CurrentFolder.Store.StoreID;
						foreach (string entryID in entryIDs)
						{
							// Each task gets its own copy of the ID. The batch size is passed so
							// every task can tell when the batch is complete.
							string currentEntryID = entryID;
							// Example: three selected mail items queue three tasks, each carrying
							// total 3. The list is not changed after queueing, so every task sees
							// the same count.
							this.m_BayesTrainThreadPool.QueueTask(pCancelRequest => AddMessageAsRDOMail(currentEntryID, storeID, pIsSpam, entryIDs.Count));
						}
					}
				}
			}
		}

		/// <summary>
		/// Runs on an STA thread from the pool, so it opens its own RDOSession over the shared MAPI
		/// object instead of using m_RdoSession. The message is saved as RFC822 to a temporary file
		/// and sent to the spam service as raw bytes.
		/// </summary>
		private void AddMessageAsRDOMail(string pEntryID, string pStoreID, bool pIsSpam, int pTotalCount)
		{
			try
			{
				// Disposed on every exit from the block, including the early return when the
				// message cannot be opened.
				using (TempFile tempFile = new TempFile())
				{
					RDOSession rdoSession = Redemption.RedemptionLoader.new_RDOSession();
					rdoSession.MAPIOBJECT = m_Mapisession;
					RDOMail rdoMail = null;
					try
					{
						// Missing.Value leaves the optional flags argument unset.
						rdoMail = rdoSession.GetMessageFromID(pEntryID, pStoreID, Missing.Value);
					}
					catch (COMException ex)
					{
						Log.LogError(ex.ToString());
						// A message that can no longer be found, for example one that was moved or
						// deleted after queueing, is logged and skipped. It does not count toward
						// the batch total.
						return;
					}
					// Writes the message as a full RFC822 MIME text, headers included, which is
					// the form sent to the spam service.
					rdoMail.SaveAs(tempFile.FilePath, Redemption.rdoSaveAsType.olRFC822);

					// The whole exported message is held in memory before it is sent.
					byte[] fileBytes = File.ReadAllBytes(tempFile.FilePath);

					// The counter only advances when the service accepts the message, and only
					// spam is moved to the junk folder.
					if (CysarenSpamdHelper.Instance.TrainBayes(fileBytes, pIsSpam, true))
					{
						// Interlocked is needed because up to three pool threads can finish at the
						// same time.
						Interlocked.Increment(ref m_BayesTrainedCount);
						if (pIsSpam)
						{
							// The move is marshalled back to the context captured at startup
							// rather than run on the pool thread.
							m_UIContext.Send(delegate
							{
								MoveToJunkFolder(pEntryID, pStoreID);
							}, null);
						}

					}

					#region GUI-update 
					// The balloon appears only when every message in the batch was trained. With 3
					// selected and 1 rejected, the counter stops at 2 and no balloon is shown.
					if (m_BayesTrainedCount == pTotalCount)
					{

						// Each task checks the counter after its own update, so the task that
						// completes the batch shows the balloon.
						string type = pIsSpam ? Resources.Spam : Resources.Ham;
						Log.LogInfoFormat("..m_BayesTrainedCount: {0}  totalcount {1} type {2}", m_BayesTrainedCount, pTotalCount, type);
						this.ShowBalloonTip(AddinName, string.Format(Resources.BayesNotification, m_BayesTrainedCount, pTotalCount, type));
						m_BayesTrainedCount = 0;
					}
					#endregion
				}
			}
			catch (System.ServiceModel.FaultException ex)
			{
				Log.LogError(ex.ToString());
				ShowBalloonTip(AddinName, Resources.TainingMessageFailedDueToProblemsWithTheConnectionTo.FormatString(ex.Message));
			}
			catch (Exception ex)
			{
				Log.LogError(ex.ToString());
				EurekaLogSystem.ExceptionHandler.HandleException(ex);
			}
		}

		/// <summary>
		/// The message is not moved if it already sits in the store's default junk folder. Move
		/// returns the item in its new location, and that item is the one marked read and saved.
		/// Any failure leaves the message where it was, with no notice.
		/// </summary>
		private void MoveToJunkFolder(string pEntryID, string pStoreID)
		{
			try
			{
				// A fresh session is used because this runs through the UI context, separate from
				// the pool thread's session.
				RDOSession rdoSession = Redemption.RedemptionLoader.new_RDOSession();
				rdoSession.MAPIOBJECT = m_Mapisession;
				RDOMail rdoMail = rdoSession.GetMessageFromID(pEntryID, pStoreID, Missing.Value);

				RDOFolder junkFolder = rdoMail.Store.GetDefaultFolder(Redemption.rdoDefaultFolders.olFolderJunk);
				RDOFolder mailParentFolder = rdoMail.Parent as Redemption.RDOFolder;
				// CompareEntryIDs is used because two different entry ID byte strings can refer to
				// the same MAPI folder.
				if (mailParentFolder != null && rdoSession.CompareEntryIDs(junkFolder.EntryID,
																																		mailParentFolder.EntryID))
				{
					return;
				}

				RDOMail newMail = rdoMail.Move(junkFolder);
				newMail.MarkRead(true);
				newMail.Save();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Only one archive window is kept. A closed one is recreated, and a hidden but live one is
		/// shown, or activated if it is already visible.
		/// </summary>
		private void ShowMailSafeArchive()
		{
			if (m_MailArchiveForm == null || m_MailArchiveForm.IsDisposed)
			{
				// Passes the storage host chosen at startup, so the archive talks to the same
				// server that passed the test.
				m_MailArchiveForm = new MailArchiveForm(StorageHelper.HostInstance);
			}

			if (m_MailArchiveForm.Visible)
			{
				m_MailArchiveForm.Activate();
			}
			else
			{
				m_MailArchiveForm.Show();
			}

		}
		private void ribbonMailSafeButton_OnClick(object sender, AddinExpress.MSO.IRibbonControl control, bool pressed)
		{
			Log.LogDetailed("ribbonMailSafeButton_OnClick(object sender, IRibbonControl control, bool pressed)");
			this.ShowMailSafeArchive();
		}

		private void btnAdministerMailSafe_OnClick(object sender)
		{
			Log.LogDetailed("btnAdministerMailSafe_OnClick");
			this.ShowMailSafeArchive();
		}

		private void ribbonAbout_OnClick(object sender, AddinExpress.MSO.IRibbonControl control, bool pressed)
		{
			Log.LogDetailed("ribbonAbout_OnClick");
			// Modal, so the caller waits until the information form is closed.
			InformationForm.Instance.ShowDialog();
		}

		private void btnInformationSpamssassin_Click(object sender)
		{
			Log.LogDetailed("btnInformationSpamssassin_Click");
			InformationForm.Instance.ShowDialog();
		}

		private void ribbonHelp_OnClick(object sender,AddinExpress.MSO.IRibbonControl control, bool pressed)
		{
			Log.LogDetailed("ribbonHelp_OnClick");
			this.ShowHelp();
		}

		/// <summary>
		/// Toolbar counterpart of ribbonHelp_OnClick.
		/// </summary>
		private void btnQuickHelpSpamAssassin_Click(object sender)
		{
			Log.LogDetailed("btnQuickHelpSpamAssassin_Click");
			this.ShowHelp();
		}

		/// <summary>
		/// The help file is expected next to the add-in assembly. A missing file gives a message
		/// box rather than an exception.
		/// </summary>
		private void ShowHelp()
		{
			try
			{
				Process helpProc = new Process();
				helpProc.StartInfo.FileName = Path.Combine(m_AppPath, cHelpFileName);

				Log.LogDetailed("helpProc.StartInfo.FileName: " + helpProc.StartInfo.FileName);
				if (File.Exists(helpProc.StartInfo.FileName))
				{
					new Cysaren.Shell.ShellBrowser(helpProc.StartInfo.FileName).InvokeContextMenuCommand(string.Empty);
				}
				else
				{
					MessageBox.Show(String.Format(Resources.CouldNotFindTheHelpFileAt0,
					helpProc.StartInfo.FileName), Resources.FileNotFound,
					MessageBoxButtons.OK, MessageBoxIcon.Error);
				}

			}
			catch (FileNotFoundException ex)
			{
				Log.LogError(ex.Message);
				MessageBox.Show(Resources.HelpFileCouldNotBeFound, AddinName, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		#region Utils and stuf

		/// <summary>
		/// Convenience overloads that all end in the six-argument version with no exception
		/// attached.
		/// </summary>
		private void ShowBalloonTip(string pMessage)
		{
			ShowBalloonTip(AddinName, pMessage, SystemIcons.Information, ToolTipIcon.Info);
		}

		private void ShowBalloonTip(string pTitle, string pMessage)
		{
			ShowBalloonTip(pTitle, pMessage, SystemIcons.Information, ToolTipIcon.Info);
		}

		private void ShowBalloonTip(string pTitle, string pMessage, Icon pIcon, ToolTipIcon pToolTipIcon)
		{
			ShowBalloonTip(pTitle, pMessage, null, null, pIcon, pToolTipIcon);
		}

		/// <summary>
		/// The balloon stays for 3000 ms. A click handler that shows the error details is attached
		/// only when both an exception and a custom message are given.
		/// </summary>
		private void ShowBalloonTip(string pTitle, string pMessage, Exception pEx, string pCustomExceptionMessage,
			Icon pIcon, ToolTipIcon pToolTipIcon)
		{
			// A balloon shows only from the add-in's UI thread; the test and training threads post it there.
			if (SynchronizationContext.Current == null)
			{
				// Post does not wait, so the worker returns at once. The repeated call runs on the
				// startup thread, where Current is set and the balloon is shown.
				m_UIContext.Post(delegate { ShowBalloonTip(pTitle, pMessage, pEx, pCustomExceptionMessage, pIcon, pToolTipIcon); }, null);
				return;
			}
			Log.LogDetailedFormat("ShowBalloonTip: {0}", pMessage);
			// The icon given becomes the tray icon itself, not only the balloon's symbol.
			notifyIcon.Icon = pIcon;
			notifyIcon.BalloonTipIcon = pToolTipIcon;
			notifyIcon.BalloonTipTitle = pTitle;
			notifyIcon.BalloonTipText = pMessage;
			// The notify icon must be visible, or Windows will not show the balloon.
			notifyIcon.Visible = true;
			notifyIcon.ShowBalloonTip(3000);
			if (pEx != null && !string.IsNullOrEmpty(pCustomExceptionMessage))
			{
				notifyIcon.BalloonTipClicked += delegate(object o, EventArgs e)
		   {
			   OnBalloonTipClicked(o, e, pEx, pCustomExceptionMessage);
		   };
			}
		}

		/// <summary>
		/// The full exception text is logged only when the user clicks the balloon. The box shows
		/// only the custom message.
		/// </summary>
		private static void OnBalloonTipClicked(object o, EventArgs e, Exception pEx, string pCustomExceptionMessage)
		{
			Log.LogDetailed("ShowBalloonTip balloon-tip clicked");
			MessageBox.Show(pCustomExceptionMessage, Resources.WCFConnectException, MessageBoxButtons.OK, MessageBoxIcon.Error);
			Log.LogError(pEx.ToString());
		}

		#endregion

		// ReSharper disable InconsistentNaming
		// ReSharper disable PartialTypeWithSinglePart
		#region Add-in Express automatic code

		// Required by Add-in Express - do not modify
		// the methods within this region

        public override System.ComponentModel.IContainer GetContainer() {
            // Created lazily so Add-in Express always gets a container, even before
            // InitializeComponent runs.
            if (components == null) {
                components = new System.ComponentModel.Container();
            }
            return components;
        }
		
		/// <summary>
		/// Called during COM registration and unregistration of the assembly, and forwarded to
		/// Add-in Express so it can write or remove the Outlook add-in registration.
		/// </summary>
		[ComRegisterFunction]
		public static void AddinRegister(Type t)
		{
			ADXAddinModule.ADXRegister(t);
		}
		
		[ComUnregisterFunction]
		public static void AddinUnregister(Type t)
		{
			ADXAddinModule.ADXUnregister(t);
		}
		
		/// <summary>
		/// Adds nothing to the base removal of toolbar and menu controls.
		/// </summary>
		public override void UninstallControls()
		{
			base.UninstallControls();
		}

        /// <summary>
        /// Designer-created controls. Their initial Enabled state and image indices are set in
        /// InitializeComponent.
        /// </summary>
        private System.ComponentModel.IContainer components;
        internal AddinExpress.MSO.ADXRibbonTab ribbonTabMailSafe;
        internal AddinExpress.MSO.ADXRibbonGroup ribbonGroupMailSafe;
        internal AddinExpress.MSO.ADXRibbonButton ribbonMailSafeButton;
        internal System.Windows.Forms.ImageList imSenior;
        internal AddinExpress.MSO.ADXRibbonGroup ribbonGroupSpamassassin;
        internal AddinExpress.MSO.ADXRibbonButton ribbonBayesSpamButton;
        internal AddinExpress.MSO.ADXRibbonButton ribbonBayesHamButton;
        internal AddinExpress.MSO.ADXRibbonContextMenu ribbonTabMailSafeContextMenuParent;
        internal AddinExpress.MSO.ADXRibbonButton ribbonMailSafeButton1;
        internal AddinExpress.MSO.ADXRibbonButton ribbonBayesHamButton1;
        internal AddinExpress.MSO.ADXRibbonGroup rbgAbout;
        internal AddinExpress.MSO.ADXRibbonButton ribbonAbout;
        internal AddinExpress.MSO.ADXRibbonMenuSeparator ribbonTabMailSafeContextMenu_Sep1;
        internal AddinExpress.MSO.ADXRibbonButton ribbonHelp;
        internal AddinExpress.MSO.ADXOlExplorerCommandBar toolbarOutlook;
        internal AddinExpress.MSO.ADXCommandBarButton btnSpamAssassin;
        internal AddinExpress.MSO.ADXCommandBarButton btnMailSafe;
        internal AddinExpress.MSO.ADXCommandBarButton btnBayesSpam;
        internal AddinExpress.MSO.ADXCommandBarButton btnBayesHam;
        internal AddinExpress.MSO.ADXCommandBarButton btnQuickHelpSpamAssassin;
        internal ImageList imOutlookToolbuttonImages;
        internal ADXContextMenu ADXContextMenu1;
        internal ADXCommandBarButton btnSpamassassinContextMenuToolStripMenuItem;
        internal ADXCommandBarButton btnMailSafeContextMenuToolStripMenuItem;
	
/// <summary>
/// Builds one ribbon tab with three groups for the mail-read and explorer ribbons, an explorer
/// context menu, two image lists, a temporary command bar toolbar and a temporary context menu, and
/// wires click handlers and the AddinInitialize and AddinFinalize events. Image values are indices
/// into the named image list. ribbonMailSafeButton, ribbonBayesSpamButton and ribbonBayesHamButton
/// start disabled. The second context menu item is placed after the first through its AfterID,
/// which equals the first item's Id.
/// </summary>
[System.Diagnostics.DebuggerStepThrough()]
private void InitializeComponent() {
this.components = new System.ComponentModel.Container();
System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddinModule));
this.ribbonTabMailSafe = new AddinExpress.MSO.ADXRibbonTab(this.components);
this.ribbonGroupMailSafe = new AddinExpress.MSO.ADXRibbonGroup(this.components);
this.ribbonMailSafeButton = new AddinExpress.MSO.ADXRibbonButton(this.components);
this.imSenior = new System.Windows.Forms.ImageList(this.components);
this.ribbonGroupSpamassassin = new AddinExpress.MSO.ADXRibbonGroup(this.components);
this.ribbonBayesSpamButton = new AddinExpress.MSO.ADXRibbonButton(this.components);
this.ribbonBayesHamButton = new AddinExpress.MSO.ADXRibbonButton(this.components);
this.ribbonTabMailSafeContextMenuParent = new AddinExpress.MSO.ADXRibbonContextMenu(this.components);
this.ribbonMailSafeButton1 = new AddinExpress.MSO.ADXRibbonButton(this.components);
this.ribbonBayesHamButton1 = new AddinExpress.MSO.ADXRibbonButton(this.components);
this.rbgAbout = new AddinExpress.MSO.ADXRibbonGroup(this.components);
this.ribbonAbout = new AddinExpress.MSO.ADXRibbonButton(this.components);
this.ribbonTabMailSafeContextMenu_Sep1 = new AddinExpress.MSO.ADXRibbonMenuSeparator(this.components);
this.ribbonHelp = new AddinExpress.MSO.ADXRibbonButton(this.components);
this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
this.toolbarOutlook = new AddinExpress.MSO.ADXOlExplorerCommandBar(this.components);
this.btnSpamAssassin = new AddinExpress.MSO.ADXCommandBarButton(this.components);
this.btnMailSafe = new AddinExpress.MSO.ADXCommandBarButton(this.components);
this.btnBayesSpam = new AddinExpress.MSO.ADXCommandBarButton(this.components);
this.btnBayesHam = new AddinExpress.MSO.ADXCommandBarButton(this.components);
this.btnQuickHelpSpamAssassin = new AddinExpress.MSO.ADXCommandBarButton(this.components);
this.imOutlookToolbuttonImages = new System.Windows.Forms.ImageList(this.components);
this.ADXContextMenu1 = new AddinExpress.MSO.ADXContextMenu(this.components);
this.btnSpamassassinContextMenuToolStripMenuItem = new AddinExpress.MSO.ADXCommandBarButton(this.components);
this.btnMailSafeContextMenuToolStripMenuItem = new AddinExpress.MSO.ADXCommandBarButton(this.components);
// 
// ribbonTabMailSafe
// 
resources.ApplyResources(this.ribbonTabMailSafe, "ribbonTabMailSafe");
this.ribbonTabMailSafe.Controls.Add(this.ribbonGroupMailSafe);
this.ribbonTabMailSafe.Controls.Add(this.ribbonGroupSpamassassin);
this.ribbonTabMailSafe.Controls.Add(this.rbgAbout);
this.ribbonTabMailSafe.Id = "TabMailSafe";
this.ribbonTabMailSafe.Ribbons = ((AddinExpress.MSO.ADXRibbons)((AddinExpress.MSO.ADXRibbons.msrOutlookMailRead | AddinExpress.MSO.ADXRibbons.msrOutlookExplorer)));
// 
// ribbonGroupMailSafe
// 
resources.ApplyResources(this.ribbonGroupMailSafe, "ribbonGroupMailSafe");
this.ribbonGroupMailSafe.Controls.Add(this.ribbonMailSafeButton);
this.ribbonGroupMailSafe.Id = "ribbonGroupMailSafeId";
this.ribbonGroupMailSafe.ImageTransparentColor = System.Drawing.Color.Transparent;
this.ribbonGroupMailSafe.Ribbons = ((AddinExpress.MSO.ADXRibbons)((AddinExpress.MSO.ADXRibbons.msrOutlookMailRead | AddinExpress.MSO.ADXRibbons.msrOutlookExplorer)));
// 
// ribbonMailSafeButton
// 
resources.ApplyResources(this.ribbonMailSafeButton, "ribbonMailSafeButton");
this.ribbonMailSafeButton.Enabled = false;
this.ribbonMailSafeButton.Id = "ribbonMailSafeButtonId";
this.ribbonMailSafeButton.Image = 0;
this.ribbonMailSafeButton.ImageList = this.imSenior;
this.ribbonMailSafeButton.ImageTransparentColor = System.Drawing.Color.Transparent;
this.ribbonMailSafeButton.Ribbons = ((AddinExpress.MSO.ADXRibbons)((AddinExpress.MSO.ADXRibbons.msrOutlookMailRead | AddinExpress.MSO.ADXRibbons.msrOutlookExplorer)));
this.ribbonMailSafeButton.Size = AddinExpress.MSO.ADXRibbonXControlSize.RibbonXControlSizeLarge;
this.ribbonMailSafeButton.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.ribbonMailSafeButton_OnClick);
// 
// imSenior
// 
this.imSenior.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imSenior.ImageStream")));
this.imSenior.TransparentColor = System.Drawing.Color.Transparent;
this.imSenior.Images.SetKeyName(0, "am-available.png");
this.imSenior.Images.SetKeyName(1, "nexus.png");
this.imSenior.Images.SetKeyName(2, "spam.png");
this.imSenior.Images.SetKeyName(3, "ham.png");
this.imSenior.Images.SetKeyName(4, "sa-available.png");
this.imSenior.Images.SetKeyName(5, "am-normal.png");
this.imSenior.Images.SetKeyName(6, "small-am-normal.png");
this.imSenior.Images.SetKeyName(7, "sa-normal.png");
this.imSenior.Images.SetKeyName(8, "small-am-available.png");
// 
// ribbonGroupSpamassassin
// 
resources.ApplyResources(this.ribbonGroupSpamassassin, "ribbonGroupSpamassassin");
this.ribbonGroupSpamassassin.Controls.Add(this.ribbonBayesSpamButton);
this.ribbonGroupSpamassassin.Controls.Add(this.ribbonBayesHamButton);
this.ribbonGroupSpamassassin.Id = "ribbonGroupSpamassassinId";
this.ribbonGroupSpamassassin.ImageTransparentColor = System.Drawing.Color.Transparent;
this.ribbonGroupSpamassassin.Ribbons = ((AddinExpress.MSO.ADXRibbons)((AddinExpress.MSO.ADXRibbons.msrOutlookMailRead | AddinExpress.MSO.ADXRibbons.msrOutlookExplorer)));
// 
// ribbonBayesSpamButton
// 
resources.ApplyResources(this.ribbonBayesSpamButton, "ribbonBayesSpamButton");
this.ribbonBayesSpamButton.Enabled = false;
this.ribbonBayesSpamButton.Id = "ribbonBayesSpamButtonId";
this.ribbonBayesSpamButton.Image = 8;
this.ribbonBayesSpamButton.ImageList = this.imSenior;
this.ribbonBayesSpamButton.ImageTransparentColor = System.Drawing.Color.Transparent;
this.ribbonBayesSpamButton.Ribbons = ((AddinExpress.MSO.ADXRibbons)((AddinExpress.MSO.ADXRibbons.msrOutlookMailRead | AddinExpress.MSO.ADXRibbons.msrOutlookExplorer)));
this.ribbonBayesSpamButton.Size = AddinExpress.MSO.ADXRibbonXControlSize.RibbonXControlSizeLarge;
// 
// ribbonBayesHamButton
// 
resources.ApplyResources(this.ribbonBayesHamButton, "ribbonBayesHamButton");
this.ribbonBayesHamButton.Enabled = false;
this.ribbonBayesHamButton.Id = "ribbonBayesHamButtonId";
this.ribbonBayesHamButton.Image = 6;
this.ribbonBayesHamButton.ImageList = this.imSenior;
this.ribbonBayesHamButton.ImageTransparentColor = System.Drawing.Color.Transparent;
this.ribbonBayesHamButton.Ribbons = ((AddinExpress.MSO.ADXRibbons)((AddinExpress.MSO.ADXRibbons.msrOutlookMailRead | AddinExpress.MSO.ADXRibbons.msrOutlookExplorer)));
this.ribbonBayesHamButton.Size = AddinExpress.MSO.ADXRibbonXControlSize.RibbonXControlSizeLarge;
// 
// ribbonTabMailSafeContextMenuParent
// 
this.ribbonTabMailSafeContextMenuParent.ContextMenuNames.AddRange(new string[] {
        resources.GetString("ribbonTabMailSafeContextMenuParent.ContextMenuNames"),
        resources.GetString("ribbonTabMailSafeContextMenuParent.ContextMenuNames1")});
this.ribbonTabMailSafeContextMenuParent.Controls.Add(this.ribbonTabMailSafeContextMenu_Sep1);
this.ribbonTabMailSafeContextMenuParent.Controls.Add(this.ribbonMailSafeButton1);
this.ribbonTabMailSafeContextMenuParent.Controls.Add(this.ribbonBayesHamButton1);
this.ribbonTabMailSafeContextMenuParent.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
// 
// ribbonMailSafeButton1
// 
resources.ApplyResources(this.ribbonMailSafeButton1, "ribbonMailSafeButton1");
this.ribbonMailSafeButton1.Id = "ribbonMailSafeButton1Id";
this.ribbonMailSafeButton1.Image = 4;
this.ribbonMailSafeButton1.ImageList = this.imOutlookToolbuttonImages;
this.ribbonMailSafeButton1.ImageTransparentColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
this.ribbonMailSafeButton1.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
// 
// ribbonBayesHamButton1
// 
resources.ApplyResources(this.ribbonBayesHamButton1, "ribbonBayesHamButton1");
this.ribbonBayesHamButton1.Id = "ribbonBayesHamButton1Id";
this.ribbonBayesHamButton1.Image = 3;
this.ribbonBayesHamButton1.ImageList = this.imOutlookToolbuttonImages;
this.ribbonBayesHamButton1.ImageTransparentColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
this.ribbonBayesHamButton1.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
// 
// rbgAbout
// 
resources.ApplyResources(this.rbgAbout, "rbgAbout");
this.rbgAbout.Controls.Add(this.ribbonAbout);
this.rbgAbout.Controls.Add(this.ribbonHelp);
this.rbgAbout.Id = "rbgIdAbout";
this.rbgAbout.ImageTransparentColor = System.Drawing.Color.Transparent;
this.rbgAbout.Ribbons = ((AddinExpress.MSO.ADXRibbons)((AddinExpress.MSO.ADXRibbons.msrOutlookMailRead | AddinExpress.MSO.ADXRibbons.msrOutlookExplorer)));
// 
// ribbonAbout
// 
resources.ApplyResources(this.ribbonAbout, "ribbonAbout");
this.ribbonAbout.Id = "ribbonAboutId";
this.ribbonAbout.Image = 3;
this.ribbonAbout.ImageList = this.imSenior;
this.ribbonAbout.ImageTransparentColor = System.Drawing.Color.Transparent;
this.ribbonAbout.Ribbons = ((AddinExpress.MSO.ADXRibbons)((AddinExpress.MSO.ADXRibbons.msrOutlookMailRead | AddinExpress.MSO.ADXRibbons.msrOutlookExplorer)));
this.ribbonAbout.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.ribbonAbout_OnClick);
// 
// ribbonTabMailSafeContextMenu_Sep1
// 
resources.ApplyResources(this.ribbonTabMailSafeContextMenu_Sep1, "ribbonTabMailSafeContextMenu_Sep1");
this.ribbonTabMailSafeContextMenu_Sep1.Id = "ribbonTabMailSafeContextMenu_Sep1Id";
this.ribbonTabMailSafeContextMenu_Sep1.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
// 
// ribbonHelp
// 
resources.ApplyResources(this.ribbonHelp, "ribbonHelp");
this.ribbonHelp.Id = "ribbonHelpId";
this.ribbonHelp.Image = 1;
this.ribbonHelp.ImageList = this.imSenior;
this.ribbonHelp.ImageTransparentColor = System.Drawing.Color.Transparent;
this.ribbonHelp.Ribbons = ((AddinExpress.MSO.ADXRibbons)((AddinExpress.MSO.ADXRibbons.msrOutlookMailRead | AddinExpress.MSO.ADXRibbons.msrOutlookExplorer)));
this.ribbonHelp.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.ribbonHelp_OnClick);
// 
// notifyIcon
// 
resources.ApplyResources(this.notifyIcon, "NotifyIcon");
// 
// toolbarOutlook
// 
resources.ApplyResources(this.toolbarOutlook, "toolbarOutlook");
this.toolbarOutlook.CommandBarTag = "Toolbar_Outlook65C65CEB-50FB-4443-A151-4C1F3E371210";
((AddinExpress.MSO.ADXBaseControlCollection)(this.toolbarOutlook.Controls)).Add(this.btnSpamAssassin);
((AddinExpress.MSO.ADXBaseControlCollection)(this.toolbarOutlook.Controls)).Add(this.btnMailSafe);
((AddinExpress.MSO.ADXBaseControlCollection)(this.toolbarOutlook.Controls)).Add(this.btnBayesSpam);
((AddinExpress.MSO.ADXBaseControlCollection)(this.toolbarOutlook.Controls)).Add(this.btnBayesHam);
((AddinExpress.MSO.ADXBaseControlCollection)(this.toolbarOutlook.Controls)).Add(this.btnQuickHelpSpamAssassin);
((System.Collections.Specialized.StringCollection)(this.toolbarOutlook.FolderNames)).AddRange(new string[] {
        resources.GetString("toolbarOutlook.FolderNames")});
this.toolbarOutlook.Temporary = true;
this.toolbarOutlook.UpdateCounter = 19;
// 
// btnSpamAssassin
// 
resources.ApplyResources(this.btnSpamAssassin, "btnSpamAssassin");
this.btnSpamAssassin.ControlTag = "btnSpamAssassin7052B418-17F4-4E09-B8A3-E5A39E236B09";
this.btnSpamAssassin.Image = 0;
this.btnSpamAssassin.ImageList = this.imOutlookToolbuttonImages;
this.btnSpamAssassin.ImageTransparentColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
this.btnSpamAssassin.Style = AddinExpress.MSO.ADXMsoButtonStyle.adxMsoButtonIconAndCaption;
this.btnSpamAssassin.Temporary = true;
this.btnSpamAssassin.UpdateCounter = 24;
this.btnSpamAssassin.Click += new AddinExpress.MSO.ADXClick_EventHandler(this.btnAdministerMailSafe_OnClick);
// 
// btnMailSafe
// 
this.btnMailSafe.BeginGroup = true;
resources.ApplyResources(this.btnMailSafe, "btnMailSafe");
this.btnMailSafe.ControlTag = "btnMailSafe88A2EE43-0E5B-42FC-BD9B-1376219801E0";
this.btnMailSafe.Image = 4;
this.btnMailSafe.ImageList = this.imOutlookToolbuttonImages;
this.btnMailSafe.ImageTransparentColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
this.btnMailSafe.Style = AddinExpress.MSO.ADXMsoButtonStyle.adxMsoButtonIconAndCaption;
this.btnMailSafe.Temporary = true;
this.btnMailSafe.UpdateCounter = 18;
this.btnMailSafe.Click += new AddinExpress.MSO.ADXClick_EventHandler(this.btnMailSafe_Click);
// 
// btnBayesSpam
// 
resources.ApplyResources(this.btnBayesSpam, "btnBayesSpam");
this.btnBayesSpam.ControlTag = "btnBayesSpamA8ED7A34-3F30-45F5-BBCE-F2940A5B7A1C";
this.btnBayesSpam.Image = 3;
this.btnBayesSpam.ImageList = this.imOutlookToolbuttonImages;
this.btnBayesSpam.ImageTransparentColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
this.btnBayesSpam.Style = AddinExpress.MSO.ADXMsoButtonStyle.adxMsoButtonIconAndCaption;
this.btnBayesSpam.Temporary = true;
this.btnBayesSpam.UpdateCounter = 24;
this.btnBayesSpam.Click += new AddinExpress.MSO.ADXClick_EventHandler(this.BayesTrainButton_Click);
// 
// btnBayesHam
// 
this.btnBayesHam.BeginGroup = true;
resources.ApplyResources(this.btnBayesHam, "btnBayesHam");
this.btnBayesHam.ControlTag = "btnBayesHam15CD92D4-02A2-4A38-9E23-B446F8E31C83";
this.btnBayesHam.Image = 2;
this.btnBayesHam.ImageList = this.imOutlookToolbuttonImages;
this.btnBayesHam.ImageTransparentColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
this.btnBayesHam.Style = AddinExpress.MSO.ADXMsoButtonStyle.adxMsoButtonIconAndCaption;
this.btnBayesHam.Temporary = true;
this.btnBayesHam.UpdateCounter = 25;
this.btnBayesHam.Click += new AddinExpress.MSO.ADXClick_EventHandler(this.btnInformationSpamssassin_Click);
// 
// btnQuickHelpSpamAssassin
// 
resources.ApplyResources(this.btnQuickHelpSpamAssassin, "btnQuickHelpSpamAssassin");
this.btnQuickHelpSpamAssassin.ControlTag = "btnQuickHelpSpamAssassin99BC2ABB-C004-4E16-AFDA-ECCCE6D21617";
this.btnQuickHelpSpamAssassin.Image = 1;
this.btnQuickHelpSpamAssassin.ImageList = this.imOutlookToolbuttonImages;
this.btnQuickHelpSpamAssassin.ImageTransparentColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
this.btnQuickHelpSpamAssassin.Style = AddinExpress.MSO.ADXMsoButtonStyle.adxMsoButtonIconAndCaption;
this.btnQuickHelpSpamAssassin.Temporary = true;
this.btnQuickHelpSpamAssassin.UpdateCounter = 16;
this.btnQuickHelpSpamAssassin.Click += new AddinExpress.MSO.ADXClick_EventHandler(this.btnQuickHelpSpamAssassin_Click);
// 
// imOutlookToolbuttonImages
// 
this.imOutlookToolbuttonImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imOutlookToolbuttonImages.ImageStream")));
this.imOutlookToolbuttonImages.TransparentColor = System.Drawing.Color.Transparent;
this.imOutlookToolbuttonImages.Images.SetKeyName(0, "Help.png");
this.imOutlookToolbuttonImages.Images.SetKeyName(1, "ConnectToEws.png");
this.imOutlookToolbuttonImages.Images.SetKeyName(2, "sa.png");
this.imOutlookToolbuttonImages.Images.SetKeyName(3, "server_blue.png");
this.imOutlookToolbuttonImages.Images.SetKeyName(4, "user_administrator.png");
this.imOutlookToolbuttonImages.Images.SetKeyName(5, "RemoveFromDB.png");
this.imOutlookToolbuttonImages.Images.SetKeyName(6, "SearchFolder.png");
this.imOutlookToolbuttonImages.Images.SetKeyName(7, "55.png");
// 
// ADXContextMenu1
// 
resources.ApplyResources(this.ADXContextMenu1, "ADXContextMenu1");
this.ADXContextMenu1.CommandBarTag = "Toolbar_OutlookContextMenuFE11B129-F9EA-4230-82D2-3FFE0DDE4BBF";
((AddinExpress.MSO.ADXBaseControlCollection)(this.ADXContextMenu1.Controls)).Add(this.btnSpamassassinContextMenuToolStripMenuItem);
((AddinExpress.MSO.ADXBaseControlCollection)(this.ADXContextMenu1.Controls)).Add(this.btnMailSafeContextMenuToolStripMenuItem);
this.ADXContextMenu1.SupportedApp = AddinExpress.MSO.ADXOfficeHostApp.ohaOutlook;
this.ADXContextMenu1.SupportedApps = AddinExpress.MSO.ADXOfficeHostApp.ohaOutlook;
this.ADXContextMenu1.Temporary = true;
this.ADXContextMenu1.UpdateCounter = 7;
this.ADXContextMenu1.UseForRibbon = false;
// 
// btnSpamassassinContextMenuToolStripMenuItem
// 
this.btnSpamassassinContextMenuToolStripMenuItem.AfterID = 5598;
this.btnSpamassassinContextMenuToolStripMenuItem.BeginGroup = true;
resources.ApplyResources(this.btnSpamassassinContextMenuToolStripMenuItem, "btnSpamassassinContextMenuToolStripMenuItem");
this.btnSpamassassinContextMenuToolStripMenuItem.ControlTag = "btnSpamAssassinSpamassassinContextMenueA793A9F-8B1B-4389-9E27-56E216E2348F";
this.btnSpamassassinContextMenuToolStripMenuItem.Id = 5019001;
this.btnSpamassassinContextMenuToolStripMenuItem.Image = 4;
this.btnSpamassassinContextMenuToolStripMenuItem.ImageList = this.imOutlookToolbuttonImages;
this.btnSpamassassinContextMenuToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
this.btnSpamassassinContextMenuToolStripMenuItem.Style = AddinExpress.MSO.ADXMsoButtonStyle.adxMsoButtonIconAndCaption;
this.btnSpamassassinContextMenuToolStripMenuItem.Temporary = true;
this.btnSpamassassinContextMenuToolStripMenuItem.UpdateCounter = 12;
// 
// btnMailSafeContextMenuToolStripMenuItem
// 
this.btnMailSafeContextMenuToolStripMenuItem.AfterID = 5019001;
resources.ApplyResources(this.btnMailSafeContextMenuToolStripMenuItem, "btnMailSafeContextMenuToolStripMenuItem");
this.btnMailSafeContextMenuToolStripMenuItem.ControlTag = "btnMailSafeSpamassassinContextMenu22B4183D-BED5-4EA1-8A25-8E449E872468";
this.btnMailSafeContextMenuToolStripMenuItem.Id = 5019002;
this.btnMailSafeContextMenuToolStripMenuItem.Image = 3;
this.btnMailSafeContextMenuToolStripMenuItem.ImageList = this.imOutlookToolbuttonImages;
this.btnMailSafeContextMenuToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
this.btnMailSafeContextMenuToolStripMenuItem.Style = AddinExpress.MSO.ADXMsoButtonStyle.adxMsoButtonIconAndCaption;
this.btnMailSafeContextMenuToolStripMenuItem.Temporary = true;
this.btnMailSafeContextMenuToolStripMenuItem.UpdateCounter = 11;
// 
// AddinModule
// 
resources.ApplyResources(this, "$this");
this.RegisterForAllUsers = true;
this.SupportedApps = AddinExpress.MSO.ADXOfficeHostApp.ohaOutlook;
this.AddinInitialize += new AddinExpress.MSO.ADXEvents_EventHandler(this.AddinModule_AddinInitialize);
this.AddinFinalize += new AddinExpress.MSO.ADXEvents_EventHandler(this.AddinModule_AddinFinalize);

}

#endregion
// ReSharper restore PartialTypeWithSinglePart
// ReSharper restore InconsistentNaming
}
}
