using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Drawing.Drawing2D;
using Collection = System.Collections.ObjectModel.Collection<object>;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;

#pragma warning disable 1591
namespace Cysaren.Shell
{
	#region ShellChangeNotifier classes/structurs/enums

	/// <summary>
	/// The ShellChangeNotifier is a Component that allows to react to Change Notification events issued by the shell.
	/// The Parameter Event is used to determine the desired event that triggers a change to occur.
	/// </summary>
	[Description("Use this component to get information about changes in the file system (copy, move or delete operations) and other changes relevant for shell operations. The Directory property decides which part of the shell namespace will be watched for changes.")]
	[DefaultEvent("Change")]
	[ToolboxBitmapAttribute(typeof(Resfinder), "Cysaren.Shell.Resources.CysarenShellChangeNotifier16.gif")]
	public class ShellChangeNotifier : Component
	{
		/// <summary>ID of internal shell notifications message</summary>
		internal const int ShellNotifyMessageId = 0x7DB;
		// reference to the notification window, which will receive notifications for this control
		private ChangeNotifyWindow Window;

		// this is the public Enabled property that additionally subscribes to the notifications
		private bool _Enabled;
		// watch sub-directories recursively for change events
		private bool _Recursive = true;
		// is true, if Start has been called correctly and Stop has not been called since
		private bool isStarted;
		// used while changing the number of directories being watched to avoid recursive notifications
		private bool _Changing;

		// used to remember the shell registration handle in case we need to watch the entire shell name space
		private uint wholeNamespaceHandle = 0;

		// root ItemIdList being registered to the shell instead of the directories
		private ItemIdList wholeNamespacePidl = null;
		// list of files or folders being watched
		private PathCollection _Directories = new PathCollection();

		// event filter for shell notifications
		private NotificationEvents _EventFilter = NotificationEvents.AssociationChange | NotificationEvents.AttributesChange |
													  NotificationEvents.FileChange | NotificationEvents.FileCreate |
													  NotificationEvents.FileDelete | NotificationEvents.FileRename |
													  NotificationEvents.DriveAdd | NotificationEvents.DriveRemove |
													  NotificationEvents.ShellDriveAdd | NotificationEvents.DriveSpaceChange |
													  NotificationEvents.MediaInsert | NotificationEvents.MediaRemove |
													  NotificationEvents.FolderCreate | NotificationEvents.FolderDelete |
													  NotificationEvents.FolderRename | NotificationEvents.FolderUpdate |
													  NotificationEvents.NetShare | NotificationEvents.NetUnshare |
													  NotificationEvents.ServerDisconnect | NotificationEvents.ImageListChange;

		// remembered event in order to suppress doubled event firing
		private NotificationEvents LastEvent;
		// timestamp of last event firing
		private Int32 LastTime = 0;

		/// <summary>Initializes a new instance of the ShellChangeNotifier component.</summary>
		public ShellChangeNotifier()
			: base()
		{
			if (!DesignMode)
			{
				Window = new ChangeNotifyWindow(this);
			}

			// an empty string in the subdirectories means to watch the whole file system
			Directories.Change += new EventHandler(OnDirectoriesChange);
			Directories.Changing += new EventHandler(DirectoriesChanging);

			if (DesignMode)
			{
				// if the component is sited on a Form, enable it
				Enabled = true;
			}
		}

		/// <summary>
		/// Overload of Dispose to stop listening to change events if the component is being disposed.
		/// </summary>
		/// <param name="disposing">True if the method was called from Dispose, false if it was called from
		/// the class destructor</param>
		protected override void Dispose(bool disposing)
		{
			try
			{
				Enabled = false;
				if (lastPidlData != null)
					lastPidlData.Dispose();

				if (disposing)
				{
					if (Window != null)
						Window.Dispose();
					Window = null;
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		internal void DirectoriesChanging(object sender, EventArgs e)
		{
			Stop();
		}

		internal void OnDirectoriesChange(object sender, EventArgs e)
		{
			if (_Changing)
				return;

			Stop();
			if (Directories.Count > 1 && string.IsNullOrEmpty(Directories[0]))
			{
				try
				{
					_Changing = true;
					Directories.Delete(0);
				}
				finally
				{
					_Changing = false;
				}
			}
			if (Enabled)
				Start();
		}

		/// <summary>Registers an ItemIdList to receive change notifications.</summary>
		/// <param name="IdList">ItemIdList to receive change notifications for</param>
		/// <param name="WatchSubTree">If true, receive notifications of a sub tree of the specified ItemIdList</param>
		/// <returns>A Handle to the registered change notification, 0 on failure</returns>
		protected UInt32 ShellNotifyRegister(ItemIdList IdList, Boolean WatchSubTree)
		{
			if (IdList == null)
				throw new ArgumentNullException("IdList");

			if (IdList.IsInvalid)
				return 0;

			if (DesignMode)
				return 0;

			// if we're not yet enabled, do nothing
			if (!Enabled)
				return 0;

			ShellNotifyRegistration ShChangeNotifyEntry;

			ShChangeNotifyEntry.Pidl = IdList.GetHandle();
			ShChangeNotifyEntry.Recursively = WatchSubTree;

			NotifyRegisterFlags Sources = NotifyRegisterFlags.InterruptLevel | NotifyRegisterFlags.ShellLevel;

			if (WatchSubTree == true)
				Sources |= NotifyRegisterFlags.RecursiveInterrupt;

			UInt32 RegistrationHandle = FileSystemNative.NativeMethods.SHChangeNotifyRegister(Window.Handle, Sources, EventFilter, ShellNotifyMessageId, 1, ref ShChangeNotifyEntry);

			return RegistrationHandle;
		}

		/// <summary>
		/// Unregister a change notification registration.
		/// </summary>
		/// <param name="NotifyHandle">Handle of change notification to unregister</param>
		protected static void ShellNotifyUnregister(UInt32 NotifyHandle)
		{
			if (NotifyHandle == 0)
				return;

			FileSystemNative.NativeMethods.SHChangeNotifyDeregister(NotifyHandle);
		}


		/// <summary>
		/// Starts listening for change notifications.
		/// </summary>
		protected void Start()
		{
			// only start if we are enabled and not in design mode
			if (!Enabled || DesignMode)
				return;

			try
			{
				_Changing = true;
				// start the whole shell namespace notifier, if that is requested
				if ((Directories.Count == 0) && (wholeNamespacePidl == null))
				{
					Directories.Add(String.Empty);
					_Recursive = true;
				}

				if (wholeNamespacePidl != null)
				{
					wholeNamespaceHandle = ShellNotifyRegister(wholeNamespacePidl, _Recursive);
				}

				// start all directory ID lists
				for (int loop = 0; loop < Directories.Count; loop++)
				{
					// only register those directories that are not already registered
					if (Directories.Objects(loop) == null)
					{
						Directories.Update(loop, ShellNotifyRegister(new ItemIdList(Directories[loop]), _Recursive));
					}
				}
			}
			finally
			{
				_Changing = false;
			}

			isStarted = true;
		}

		/// <summary>
		/// Stops listening for change notifictions.
		/// </summary>
		protected void Stop()
		{
			if (!isStarted)
				return;
			isStarted = false;

			try
			{
				// release the whole shell namespace
				if (wholeNamespaceHandle != 0)
				{
					ShellNotifyUnregister(wholeNamespaceHandle);
					wholeNamespaceHandle = 0;
				}

				_Changing = true;
				for (int loop = 0; loop < Directories.Count; loop++)
				{
					if (Directories.Objects(loop) != null)
					{
						ShellNotifyUnregister((UInt32)Directories.Objects(loop));
						Directories.Update(loop, null);
					}
				}
			}
			finally
			{
				_Changing = false;
			}
		}

		/// <summary>Fires the Change event</summary>
		/// <param name="Event">Change event causing the notification</param>
		/// <param name="Path1">First part of the path</param>
		/// <param name="Path2">Second part of the path</param>
		protected void OnChange(NotificationEvents Event, string Path1, string Path2)
		{
			if (Change != null)
				Change.Invoke(this, new ChangeNotificationEventArgs(Event, Path1, Path2));
		}


		/// <summary>Fires the PidlChanged event</summary>
		/// <param name="Event">Change event causing the notification</param>
		/// <param name="Pidl1">First part of the PIDL</param>
		/// <param name="Pidl2">Second part of the PIDL</param>
		protected void OnChangePIDL(NotificationEvents Event, ItemIdList Pidl1, ItemIdList Pidl2)
		{
			if (PidlChanged != null)
				PidlChanged.Invoke(this, new ChangeNotificationPidlEventArgs(Event, Pidl1, Pidl2));
		}

		/// <summary>Internal handling of notification events.</summary>
		/// <param name="msg">Broadcast Message received as window handle</param>
		internal void DoBroadcastMessage(ref Message msg)
		{
			NotificationEvents Notification = (NotificationEvents)msg.LParam.ToInt32();

			var ShChangeNotifyStruct = (ChangeNotifyEntry)Marshal.PtrToStructure(msg.WParam, typeof(ChangeNotifyEntry));

			// filter association changes since there are many of them
			// and they have neither Pidl 1 nor Pidl 2
			if ((Notification & (NotificationEvents.AssociationChange |
									NotificationEvents.ImageListChange)) == 0)
			{
				Int32 Time = Environment.TickCount;

				// filter events that are reported twice
				if ((LastEvent == Notification) &&
					(FileSystemNative.NativeMethods.GetDesktopFolder().CompareIDs(0, ShChangeNotifyStruct.Pidl1, lastPidlData.GetHandle()) == 0) &&
					(Time - LastTime < 2500))
				{
					return;
				}
			}

			// create ItemIdLists out of pointers depending on their contents
			ItemIdList Pidl1, Pidl2 = null;
			string Path1 = string.Empty;
			string Path2 = string.Empty;

			Pidl1 = new ItemIdList(ShChangeNotifyStruct.Pidl1);
			if (ShChangeNotifyStruct.SecondPidl != IntPtr.Zero)
				Pidl2 = new ItemIdList(ShChangeNotifyStruct.SecondPidl);

			switch (Notification)
			{
				case NotificationEvents.ImageListChange:
					Path1 = ((Int32)ShChangeNotifyStruct.SecondPidl).ToString(CultureInfo.InvariantCulture);
					break;

				case NotificationEvents.AssociationChange:
					break;

				default:
					Path1 = Pidl1.Path;
					if (Pidl2 != null)
						Path2 = Pidl2.Path;
					break;
			}

			LastEvent = Notification;
			lastPidlData = new ItemIdList(Pidl1);
			LastTime = Environment.TickCount;

			OnChange(Notification, Path1, Path2);
			OnChangePIDL(Notification, Pidl1, Pidl2);

			msg.Result = IntPtr.Zero;
		}


		#region Public methods

		/// <summary>
		/// Stops and restarts the event notification. Call this function in order to force a notification re-registration
		/// after some properties have been changed.
		/// </summary>
		public void Restart()
		{
			if (!isStarted)
				return;

			Stop();
			Start();
		}

		/// <summary>Broadcasts a change notifier out to Explorer to indicate that a file or folder has been updated for the Shell to cache so that it can update the image list if applicable.</summary>
		/// <param name="p_Event">Type of change to broadcast</param>
		/// <param name="p_Path">Path of the object to trigger a change</param>
		public static void SendChangeNotify(NotificationEvents p_Event, string p_Path)
		{
			if (string.IsNullOrEmpty(p_Path))
				throw new ArgumentNullException("p_Path");

			FileSystemNative.NativeMethods.SHChangeNotify(p_Event, SHCNF.SHCNF_PATHW, p_Path, IntPtr.Zero);
		}

		/// <summary>Watches the given ItemIdList instead of the whole file system.</summary>
		/// <param name="value">ItemIdList of the root to watch</param>
		internal void SetRootIdList(ItemIdList value)
		{
			Stop();
			if (Directories.Count == 1 && string.IsNullOrEmpty(Directories[0]))
			{
				try
				{
					_Changing = true;
					Directories.Delete(0);
				}
				finally
				{
					_Changing = false;
				}
			}
			wholeNamespacePidl = value;
			Start();
		}
		#endregion


		#region Public properties

		/// <summary>Set to true to enable listening to change notifications.</summary>
		[Category("ShellBrowser")]
		[Description("Set to true to enable listening to change notifications.")]
		public bool Enabled
		{
			get { return _Enabled; }
			set
			{
				// if the value is the same as before, do nothing
				if (value == _Enabled)
					return;

				_Enabled = value;

				// if value is true, the notification should start
				if (value)
					Start();
				// otherwise stop it
				else
					Stop();
			}
		}

		/// <summary>Set to true, if change notifications for subfolders are desired as well.</summary>
		[Category("ShellBrowser")]
		[Description("Set to true, if change notifications for subfolders are desired as well.")]
		public bool Recursive
		{
			get { return _Recursive; }
			set
			{
				// if the value has not changed, do nothing
				if (_Recursive == value)
					return;

				_Recursive = value;

				// restart the notifications with the new properties
				Restart();
			}
		}

		/// <summary>Allows to define which shell change events should be reported.</summary>
		[Category("ShellBrowser")]
		[Description("Allows to define which shell change events should be reported.")]
		public NotificationEvents EventFilter
		{
			get { return _EventFilter; }
			set
			{
				// do nothing if value hasn't changed
				if (_EventFilter == value)
					return;

				_EventFilter = value;

				// restart the notifications
				Restart();
			}
		}

		/// <summary>The directories to receive change notifications for. Leave empty to receive change notifications for the whole file system.</summary>
		[Category("ShellBrowser")]
		[Description("The directories to receive change notifications for. Leave empty to receive change notifications for the whole file system.")]
		public PathCollection Directories
		{
			get
			{
				return _Directories;
			}
		}

		#endregion

		#region Event handlers and delegates

		/// <summary>
		/// This event is fired if a change is indicated by the shell.
		/// </summary>
		[Category("ShellBrowser")]
		public event EventHandler<ChangeNotificationEventArgs> Change;

		/// <summary>
		/// This event is fired when a change is indicated by the shell. It reports both involved objects in
		/// the form of absolute PIDLs.
		/// </summary>
		internal event EventHandler<ChangeNotificationPidlEventArgs> PidlChanged;

		#endregion

		private ItemIdList lastPidlData;

		private struct ChangeNotifyEntry
		{
			public IntPtr Pidl1;
			public IntPtr SecondPidl;
		}
	}
	#endregion

	#region ShellComboBox class

	/// <summary>
	/// The ShellComboBox is a simple component that allows to display folders and drives in a combo box with its associated icons.
	/// It is perfectly analogous to the windows explorer file selection dropdown list and provides an editable field as well.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[Description("The ShellComboBox is a simple component that allows to display folders and drives in a combo box with its associated icons. It is perfectly analogous to the windows explorer file selection dropdown list and provides an editable field as well.")]
	[ToolboxBitmapAttribute(typeof(Resfinder), "Cysaren.Shell.Resources.CysarenShellCustomCombo16.gif")]
	[Browsable(false)]
	public class ShellComboBox : CustomFolderComboBox, ISupportInitialize, ISupportInitializeNotification, IShellControl
	{
		#region Private member variables
		// ShellBrowser to receive items from the filesystem

		private ShellBrowser _ShellBrowser = new ShellBrowser();
		#region Flags

		[Flags]
		protected enum ListKind
		{
			FolderItems = 1,
			SpecialItems = 2,
			FileItems = 4,
			AllItems = 7,
		}

		private bool _ShowDrives = true;
		private bool _ShowDesktopContent = true;
		private bool _ShowMyDocuments = true;
		private bool _ShowNethood = false;
		private bool _ShowNetwork = true;
		private bool _ShowRecycleBin = true;
		private bool _FileSystemOnly;
		private bool fillOnStartup = true;
		private ComboBoxStyle _DropDownStyle;
		// suppresses the handling of selection changes while the list is being rebuilt
		internal bool refreshing;
		#endregion

		#region Current items
		private ItemIdList _CurrentFolderIdList;
		private ShellControlConnector m_ShellControlConnector;
		#endregion
		#endregion

		/// <summary>Creates a new ShellComboBox control</summary>
		public ShellComboBox()
			: base()
		{
			// apply default value for the FileSystemOnly property
			_ShellBrowser.FileSystemOnly = _FileSystemOnly;

			// the items are drawn by the control itself
			base.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;

			// set default style
			_DropDownStyle = ComboBoxStyle.DropDown;
			base.DropDownStyle = ComboBoxStyle.DropDownList;

			// set the shell browser to the default shell root folder
			_ShellBrowser.SpecialFolder = ShellFolder.Desktop;
			

			// rebuild list when selection changes to reflect changes in the indent
			SelectedIndexChanged += new EventHandler(this.CustomFolderComboSelectedIndexChanged);
			ShowOptionChangedEvent += new EventHandler<ShowOptionEventArgs>(OnShowOptionChanged);
			OverlayTextBox.Click += new EventHandler(OverlayTextBoxClicked);

			// initial full-fill of the control
			FullRefresh();
		}


		#region Public properties
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new ObjectCollection Items
		{
			get
			{
				return base.Items;
			}
		}

		/// <summary>If set to true, the ShellComboBox includes the Drives installed in the System.</summary>
		/// <value>The default value is <c>true</c>.</value>
		[Category("ShellBrowser")]
		[Description("If set to true, the ShellComboBox includes the Drives installed in the System.")]
		[DefaultValue(true)]
		public bool ShowDrives
		{
			get { return _ShowDrives; }
			set
			{
				if (value == _ShowDrives)
					return;
				_ShowDrives = value;
				OnShowOptionChanged(this, true);
			}
		}

		/// <summary>If set to true, the ShellComboBox includes the first level of content of the Desktop folder.</summary>
		/// <value>The default value is <c>true</c>.</value>
		[Category("ShellBrowser")]
		[Description("If set to true, the ShellComboBox includes the first level of content of the Desktop folder.")]
		[DefaultValue(true)]
		public bool ShowDesktopContent
		{
			get { return _ShowDesktopContent; }
			set
			{
				if (value == _ShowDesktopContent)
					return;
				_ShowDesktopContent = value;
				OnShowOptionChanged(this, true);
			}
		}

		/// <summary>Set to true, if you like the ShellCombo to list the contained items of the "MyDocuments" folder.</summary>
		/// <value>The default value is <c>true</c>.</value>
		[Category("ShellBrowser")]
		[Description("If set to true, the ShellComboBox includes the files in the first level of the \"My Documents\" folder.")]
		[DefaultValue(true)]
		public bool ShowMyDocuments
		{
			get { return _ShowMyDocuments; }
			set
			{
				if (_ShowMyDocuments == value)
					return;
				_ShowMyDocuments = value;
				OnShowOptionChanged(this, true);
			}
		}

		/// <summary>Set to true, if you like the ShellCombo to show the "Nethood" location.</summary>
		/// <value>The default value is <c>false</c>.</value>
		[Category("ShellBrowser")]
		[Description("If set to true, the Nethood is shown in the ShellCombo.")]
		[DefaultValue(false)]
		public bool ShowNethood
		{
			get { return _ShowNethood; }
			set
			{
				if (value == _ShowNethood)
					return;
				_ShowNethood = value;
				OnShowOptionChanged(this, true);
			}
		}

		/// <summary>Set to true, if you like the ShellCombo to show the Network neighbourhood.</summary>
		/// <value>The default value is <c>true</c>.</value>
		[Category("ShellBrowser")]
		[Description("If set to true, the Network Neighbourhood is shown in the ShellCombo.")]
		[DefaultValue(true)]
		public bool ShowNetwork
		{
			get { return _ShowNetwork; }
			set
			{
				if (value == _ShowNetwork)
					return;
				_ShowNetwork = value;
				OnShowOptionChanged(this, true);
			}
		}

		/// <summary>Set to true, if you like the ShellCombo to show the "Recycle Bin".</summary>
		/// <value>The default value is <c>true</c>.</value>
		[Category("ShellBrowser")]
		[Description("If set to true, the ShellCombo will show the Recycle Bin icon.")]
		[DefaultValue(true)]
		public bool ShowRecycleBin
		{
			get { return _ShowRecycleBin; }
			set
			{
				if (value == _ShowRecycleBin)
					return;
				_ShowRecycleBin = value;
				OnShowOptionChanged(this, true);
			}
		}

		/// <summary>If set to true, the ShellCombo lists only items which are contained in the file system.</summary>
		[Category("ShellBrowser")]
		[Description("If this option is set to true, the ShellCombo will only show items of the filesystem and exclude virtual file items")]
		[DefaultValue(false)]
		public bool FileSystemOnly
		{
			get
			{
				return _FileSystemOnly;
			}
			set
			{
				if (value == _FileSystemOnly)
					return;
				_ShellBrowser.FileSystemOnly = _FileSystemOnly = value;
				FullRefresh();
			}
		}

		/// <summary>Set to true if you do not need the ShellCombo to scan the filesystem on startup, for example because you need to set the current path to a special path (MyDocuments)
		/// For example, setting this option to true might speed up startup time.
		/// Do not foroget to set <see cref="Cysaren.Shell.ShellComboBox.SelectedPath"/> afterwards</summary>
		[Category("ShellBrowser")]
		[Description("If set to true the ShellCombo will not scan the filesystem and fill on startup, this is useful if the path to show is known only on runtime.")]
		[DefaultValue(false)]
		public bool NoFillOnStartup
		{
			get
			{
				return !fillOnStartup;
			}
			set
			{
				fillOnStartup = !value;
			}
		}
		#endregion


		/// <summary>The height, in pixels, of items in an owner-draw ComboBox.</summary>
		[Category("Behavior")]
		[DefaultValue(16)]
		[Description("The height, in pixels, of items in an owner-draw combo box.")]
		public new int ItemHeight
		{
			get { return base.ItemHeight; }
			set { base.ItemHeight = value; }
		}

		protected internal ShellBrowser ShellBrowser { get { return _ShellBrowser; } }

		/// <summary>The draw mode is always OwnerDrawFixed; assigned values are ignored.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Description("The value of DrawMode must always be OwnerDrawFixed for the ShellCombo to work.")]
		public new System.Windows.Forms.DrawMode DrawMode
		{
			get { return base.DrawMode; }
			set { }
		}

		/// <summary>DropDown enables the shell autocompletion, DropDownList disables it. Simple is treated like DropDown.</summary>
		[DefaultValue(ComboBoxStyle.DropDown)]
		[Description("If DropDownStyle is DropDown, the shell autocompletion mode is enabled. If it is DropDownList, the shell autocompletion is disabled, ie. no edit field is provided. The default value is ComboBoxStyle.Dropdown; ComboBoxStyle.Simple is not supported and ignored.")]
		public new ComboBoxStyle DropDownStyle
		{
			get { return _DropDownStyle; }
			set
			{
				if (_DropDownStyle == value)
					return;
				switch (value)
				{
					case ComboBoxStyle.DropDownList:
						_DropDownStyle = ComboBoxStyle.DropDownList;
						ShellAutoCompletionMode = PathEdit.ShellAutoComplete.Disabled;
						break;
					default:
						_DropDownStyle = ComboBoxStyle.DropDown;
						ShellAutoCompletionMode = PathEdit.ShellAutoComplete.FileSystem | PathEdit.ShellAutoComplete.Url;
						break;
				}
			}
		}

		internal override void ActivateSelectedItem(string path)
		{
			Debug.WriteLine("" + path);
			if (Directory.Exists(path))
			{
				try
				{
					_ShellBrowser.Folder = path;
					FolderChanged(_ShellBrowser.FolderIdList);
				}
				catch (DirectoryNotFoundException)
				{
				}
			}
			else
			{
				// open an existing file with its default command
				if (File.Exists(path))
				{
					_ShellBrowser.ObjectName = path;
					_ShellBrowser.InvokeContextMenuCommand("");
				}
				UpdateOverlayTextBox();
			}
		}

		#region Protected helpers
		protected void RemoveNonPersistentItems()
		{
			for (int i = 0; i < Items.Count; )
			{
				var item = base.Items[i] as ShellComboItem;
				if (item == null)
				{
					++i;
					continue;
				}
				if (item.IsPersistent)
				{
					++i;
					continue;
				}
				Items.RemoveAt(i);

			}
		}

		protected virtual void RefreshPersistent()
		{
			// clear the entire combo box
			Items.Clear();

			AddPersistentRootItemDesktop();

			if (IsInitialized || fillOnStartup)
			{

				using (var shellBrowser = new ShellBrowser())
				{
					// apply the currently selected FileSystemOnly property to the shell browser
					shellBrowser.FileSystemOnly = _FileSystemOnly;

					// list of persistent items
					var persistentItems = new List<ItemIdList>();

					// get persistent items that should be shown after this call
					GetPersistentItems(ref persistentItems);

					// sort the item list
					persistentItems.Sort();

					// add them one-by-one
					foreach (var persistentItem in persistentItems)
					{
						// point to the next item and get its ItemIdList
						shellBrowser.AbsoluteItemIdList = persistentItem;

						// get an internal item displayed and add it
						var persistentInternalItem = new ShellComboItem(persistentItem, shellBrowser.GetShellObjectName(), 1, true);
						Items.Add(persistentInternalItem);
					}


					if (ShowDrives)
						AddShellFolder(shellBrowser, ShellFolder.Drives, ListKind.FolderItems | ListKind.SpecialItems, true);
					AddDesktopContent();
				}
			}
		}

		/// <summary>
		/// Overrideable helper method called from <see cref="RefreshPersistent"/> that returns a list of <see cref="ItemIdList"/> structs that should be shown permanently. The base function adds all special folders.
		/// </summary>
		/// <param name="p_PIDLList">A list to add <see cref="ItemIdList"/> objects to.</param>
		protected virtual void GetPersistentItems(ref List<ItemIdList> p_PIDLList)
		{
			// add "My Documents"
			if (ShowMyDocuments)
				p_PIDLList.Add(new ItemIdList(ShellFolder.Personal));

			// add "My Computer"
			if (ShowDrives)
				p_PIDLList.Add(new ItemIdList(ShellFolder.Drives));

			// add "NetHood"
			if (ShowNethood)
				p_PIDLList.Add(new ItemIdList(ShellFolder.Nethood));

			// add "My Network Places"
			if (ShowNetwork)
				p_PIDLList.Add(new ItemIdList(ShellFolder.Network));

			// add "Recycle Bin"
			if (ShowRecycleBin)
				p_PIDLList.Add(new ItemIdList(ShellFolder.BitBucket));
		}

		public void AddPersistentRootItemDesktop()
		{
			var desktopIdList = new ItemIdList(ShellFolder.Desktop);
			var item = new ShellComboItem(desktopIdList, desktopIdList.Caption, 0, true);
			Items.Add(item);
		}

		protected void AddShellFolder(ShellBrowser p_ShellBrowser, ShellFolder p_ShellFolder, ListKind p_Filter, bool p_Persistent)
		{
			p_ShellBrowser.SpecialFolder = p_ShellFolder;

			var idLists = new List<ItemIdList>();
			while (p_ShellBrowser.Next())
			{
				if ((
						((p_Filter & ListKind.FileItems) != 0) && (!p_ShellBrowser.IsFolder) && (p_ShellBrowser.SpecialObject == ShellFolder.Unknown)
							|| ((p_Filter & ListKind.FolderItems) != 0) && p_ShellBrowser.IsFolder && (p_ShellBrowser.SpecialObject == ShellFolder.Unknown)
							|| ((p_Filter & ListKind.SpecialItems) != 0) && (p_ShellBrowser.SpecialObject != ShellFolder.Unknown)
						))
				{
					idLists.Add(p_ShellBrowser.AbsoluteItemIdList);
				}
			}
			idLists.Sort();
			for (int i = idLists.Count - 1; i >= 0; --i)
			{
				AddIdListToCombo(idLists[i], p_Persistent);
			}
		}

		void OnShowOptionChanged(object sender, ShowOptionEventArgs args)
		{
			if (args.NeedFullRefresh)
				FullRefresh();
			else
				Invalidate();
		}
		#endregion

		protected override void OnDropDown(EventArgs e)
		{
			SmartRefresh();
			base.OnDropDown(e);
		}

		#region Component overrides

		/// <summary>Refreshes the ShellCombo.</summary>
		/// <remarks>Clears and reinitializes the ShellCombo. If a ShellComboItem is selected, it is restored after reinitialization
		/// when new Item is found</remarks>
		/// <seealso cref="FullRefresh"/>
		/// <seealso cref="SmartRefresh"/>
		/// <exception cref="System.ArgumentNullException">The passed object is null.</exception>
		/// <exception cref="System.ArgumentException">The passed object is disposed.</exception>
		public virtual void FullRefresh()
		{
			BeginUpdate();
			RefreshPersistent();
			// RefreshPersistent adds the desktop's content itself unless it skipped the fill.
			if (!IsInitialized && !fillOnStartup)
				AddDesktopContent();
			if (_CurrentFolderIdList != null)
				SelectedIndex = AddIdListToCombo(_CurrentFolderIdList);
			else if (Items.Count > 0)
				SelectedIndex = 0;
			EndUpdate();
		}

		/// <summary>Efficiently refreshes the ShellCombo.</summary>
		/// <exception cref="System.ArgumentNullException">One or more parameters are null.</exception>
		/// <seealso cref="FullRefresh"/>
		public virtual void SmartRefresh()
		{
			BeginUpdate();
			int oldSelection = SelectedIndex;
			refreshing = true;
			RemoveNonPersistentItems();
			AddDesktopContent();
			AddIdListToCombo(CurrentFolderIdList);
			ShellBrowser.FolderIdList = CurrentFolderIdList;
			if (oldSelection >= 0 && oldSelection < Items.Count)
				SelectedIndex = oldSelection;
			refreshing = false;
			EndUpdate();
		}

		/// <summary>Updates the Combo Box with the Desktop Content.</summary>
		/// <exception cref="System.ArgumentException">The passed object is disposed.</exception>
		public virtual void AddDesktopContent()
		{
			if (ShowDesktopContent)
			{
				using (var shellBrowser = new ShellBrowser())
				{
					shellBrowser.FileSystemOnly = _FileSystemOnly;
					shellBrowser.SpecialFolder = ShellFolder.Desktop;
					var desktopItems = new List<ShellComboItem>();

					// add each folder contained in the desktop folder to the list of desktop items
					while (shellBrowser.Next())
					{
						if (shellBrowser.IsFolder && (shellBrowser.SpecialObject == ShellFolder.Unknown))
						{
							var newDesktopContentItem = new ShellComboItem(shellBrowser.AbsoluteItemIdList, shellBrowser.GetShellObjectName(), 1, false);
							desktopItems.Add(newDesktopContentItem);
						}
					}

					// sort and insert them into the combo box
					desktopItems.Sort();
					Items.AddRange(desktopItems.ToArray());
				}
			}
		}
		#endregion

		/// <summary>Tells the ShellCombo that the folder (access PIDL) has changed.</summary>
		/// <param name="p_ItemIdList">The access PIDL which has changed.</param>
		/// <exception cref="System.ArgumentNullException">The passed object is null.</exception>
		public void FolderChanged(ItemIdList p_ItemIdList)
		{
			if (p_ItemIdList == null)
				throw new System.ArgumentNullException("p_ItemIdList");

			CurrentFolderIdList = p_ItemIdList;
		}

		/// <summary>Looks for item in the ShellCombo and adds all sub-PIDLs from the given PIDL.</summary>
		/// <remarks>Determines the position where the ShellCombo and the given PIDL are equal, and
		/// then adds all subsequent PIDLs to the ShellCombo. PIDLs added from a call to this method
		/// are not persistent.</remarks>
		/// <param name="p_ItemIdList">ItemIdList to add</param>
		/// <returns>The index of the last item in the ShellCombo that belongs to the given PIDL</returns>
		protected int AddIdListToCombo(ItemIdList p_ItemIdList)
		{
			return AddIdListToCombo(p_ItemIdList, false);
		}

		/// <summary>Looks for item in the ShellCombo and adds all sub-PIDLs from the given PIDL.</summary>
		/// <remarks>Determines the position where the ShellCombo and the given PIDL are equal, and
		/// then adds all subsequent PIDLs to the ShellCombo</remarks>
		/// <param name="p_ItemIdList">ItemIdList to add</param>
		/// <param name="p_Persistent">Persistency flag of the added items</param>
		/// <returns>The index of the last item in the ShellCombo that belongs to the given PIDL</returns>
		/// <exception cref="System.ArgumentNullException">The passed object is null.</exception>
		protected int AddIdListToCombo(ItemIdList p_ItemIdList, bool p_Persistent)
		{
			if (p_ItemIdList == null)
				throw new System.ArgumentNullException("p_ItemIdList");

			ItemIdList lCopyItemIdList;
			int lLevels = p_ItemIdList.Count;
			int lIdx = 0;
			int lOffset = -1;

			// find the longest partial PIDL within the ShellCombo that is part of the given PIDL.
			// This PIDL is the basis to append the remaining items in p_ItemIdList to it.

			// remember the item with the largest part of the given p_ItemIdList
			ShellComboItem lLargestMatchItemPidl = null;

			// remember the combo index of the largest matching lCopyItemIdList
			int lExplLargestMatch = 0;

			// remember the the appending position
			int lTargetIndex = -1;

			for (int lLevel = 0; lLevel <= lLevels; lLevel++)
			{
				// get a lCopyItemIdList out of the given one
				lCopyItemIdList = p_ItemIdList.GetPart(0, lLevel);

				// try to find the copy lCopyItemIdList in the ShellCombo
				int lExplIdx = 0;
				foreach (ShellComboItem lComboItem in Items)
				{
					if (lCopyItemIdList.Equals(lComboItem.PIDL))
					{
						// we found it, remember the item and position
						lLargestMatchItemPidl = lComboItem;
						lExplLargestMatch = lExplIdx;

						// continue one lCopyItemIdList more to find the maximum possible solution
						lTargetIndex = lLevel + 1;
						break;
					}
					lExplIdx++;
				}
			}

			// start at the position of the largest match
			lIdx = lExplLargestMatch;

			// nothing to append to if no part of the PIDL was found
			if (lLargestMatchItemPidl == null)
				return lIdx;

			// now go from the largest possible solution and add all following sub PIDLs
			ShellBrowser.FolderIdList = lLargestMatchItemPidl.PIDL;
			lOffset = lLargestMatchItemPidl.Indent;

			for (int lLevel = lTargetIndex; lLevel <= lLevels; lLevel++)
			{
				// get a lCopyItemIdList out of the given one
				lCopyItemIdList = p_ItemIdList.GetPart(0, lLevel);

				// use that lCopyItemIdList to get further information from the shell browser
				ShellBrowser.AbsoluteItemIdList = lCopyItemIdList;
				lOffset++;

				// create the ShellComboItem out of available information data
				// and add it to the exact position in ShellCombo
				var lDupShellComboItem = new ShellComboItem(lCopyItemIdList, ShellBrowser.GetShellObjectName(), lOffset,
														p_Persistent);
				lIdx++;
				Items.Insert(lIdx, lDupShellComboItem);
			}

			return lIdx;
		}

		/// <summary>Tells the ShellCombo that the selected item has changed.</summary>
		/// <param name="p_ItemIdList">The current selected file PIDL that has changed.</param>
		public void SelectedFileChange(ItemIdList p_ItemIdList)
		{
		}

		/// <summary>Go up one level in the folder tree.</summary>
		/// <returns>True if changing directory in the shell succeeded.</returns>
		public bool GoUp()
		{
			if (ShellBrowser.IsFileSystemFolder())
			{
				CurrentFolderIdList = new ItemIdList(PathCollection.GetParentPathFromPath(ShellBrowser.Folder));
				return true;
			}
			return false;
		}

		protected void OverlayTextBoxClicked(object sender, EventArgs eventArgs)
		{
			OverlayTextBox.SelectAll();
		}

		protected void CustomFolderComboSelectedIndexChanged(object sender, EventArgs eventArgs)
		{
			if (refreshing)
				return;

			refreshing = true;
			var comboItem = SelectedItem as ShellComboItem;
			if (comboItem != null)
				CurrentFolderIdList = comboItem.PIDL;

			if (ShellControlConnector != null)
			{
				if (comboItem == null)
					ShellControlConnector.SelectedFileChanged(this, null);
				else
					ShellControlConnector.PathChanged(this, comboItem.PIDL);
			}
			refreshing = false;
		}

		/// <summary>Get or set the ItemIdList of the currently selected folder in the ShellCombo. returns null if currently no folder is selected</summary>
		/// <exception cref="System.ArgumentNullException">The value to set is null.</exception>
		[Description("Get or set the ItemIdList of the currently selected folder, returns null if nothing is selected, may not be explicitly set to null.")]
		[DefaultValue(null)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ItemIdList CurrentFolderIdList
		{
			get { return _CurrentFolderIdList; }
			set
			{
				bool wasRefreshing = refreshing;
				refreshing = true;
				RemoveNonPersistentItems();
				AddDesktopContent();
				refreshing = wasRefreshing;
				if (value == null)
					throw new System.ArgumentNullException("CurrentFolderIdList");
				_CurrentFolderIdList = value;
				SelectedIndex = AddIdListToCombo(_CurrentFolderIdList);
				ShellBrowser.FolderIdList = _CurrentFolderIdList;
				UpdateOverlayTextBox();
			}
		}

		/// <summary>Connects this control to a <see cref="T:ShellControlConnector"/> component, which allows to synchronize several shell controls. Set to null to disconnect from the current shell controll connector</summary>
		/// <value>The default value is <c>null</c>.</value>
		[Category("ShellBrowser")]
		[Description("Connects this control to a ShellControlConnector component, which allows to synchronize several shell controls.")]
		[DefaultValue(null)]
		public ShellControlConnector ShellControlConnector
		{
			get { return m_ShellControlConnector; }
			set
			{
				if (_ShellBrowser.IsNetworkBrowsingAllowed(DesignMode))
					return;
				if (m_ShellControlConnector != null)
					m_ShellControlConnector.DeregisterShellControl(this);
				m_ShellControlConnector = value;
				if (m_ShellControlConnector != null)
					m_ShellControlConnector.RegisterShellControl(this);
			}
		}


		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("ShellBrowser")]
		[Description("Use this property to get or set the currently selected path the ShellCombo is displaying. The path may be empty if the user selected an object that does not belong to the filesystem (i.e. Network). If you'd like to also handle these virtual file items, consider using the CurrentFolderIdList property instead.")]
		[DefaultValue(null)]
		public string SelectedPath
		{
			get { return CurrentFolderIdList.Path; }

			set
			{
				// construct an ItemIdList from the given path
				var idlTemp = new ItemIdList(value);

				// set the CurrentFolderIdList property
				CurrentFolderIdList = idlTemp;
			}
		}
	}

	#endregion
}
#pragma warning restore 1591
