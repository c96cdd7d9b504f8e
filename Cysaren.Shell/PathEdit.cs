using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.Win32;
using Cysaren.Shell;

namespace Cysaren.Shell
{
	/// <summary>
	/// The PathEdit is a simple component that allows the user to enter a path or to browse for it.
	/// The user can open a browse dialog by pressing the button on the right. Use the Path property
	/// to set a default path or the get the path that the user has finally chosen. 
	/// Use The FolderMode property to define if the user should enter / browse for a path to 
	/// a file or a folder.
	/// </summary>
	[
    DefaultBindingProperty("Path"),
    ToolboxBitmap(typeof(Resfinder), "Cysaren.Shell.Resources.CysarenPathEdit16.gif"),
	Description( "The PathEdit is a simple component that allows the user to enter a path or to browse for it. The user can open a browse dialog by pressing the button on the right. Use the Path property to set a default path or the get the path that the user has finally chosen. Use The FolderMode property to define if the user should enter / browse for a path to a file or a folder." )
	]
	[
	System.ComponentModel.DefaultEvent( "ButtonClick" ),
	DefaultProperty( "Path" )
	]
	public class PathEdit : System.Windows.Forms.UserControl, INotifyPropertyChanged
	{
        private const string _pathProperty = "Path";
        #region Used enums

        /// <summary>
        /// The values are bit flags, so FileSystem | Url enables both sources; Disabled is the
        /// empty combination.
        /// </summary>
        [Flags]
        public enum ShellAutoComplete
        {
            Disabled = 0,
            FileSystem = 1,
            Url = 2,
        }

        private ShellAutoComplete fAutoCompleteMode = ShellAutoComplete.FileSystem;
        #endregion

        #region Private data members
		/// <summary>
		/// The title of the browse dialog that will appear if the user chooses to select a path
		/// by clicking on the browse button on the right.
		/// </summary>
		private string dialogTitle;

        /// <summary>
        /// The filter that will be set in the opendialog by default
        /// </summary>
        private string fileFilter;

        /// <summary>
        /// If set to true the explorer dialog will only allow the user to select a folder and
        /// false allows the user to select a file.
        /// </summary>
        private bool folderMode = false;

        /// <summary>
        /// An EventHandler that we call if the text on the editfield changes.
        /// </summary>
        private EventHandler change;

        /// <summary>
        /// The PropertyChangedEventHandler raises an event if a subscribed property has changed.
        /// </summary>
        PropertyChangedEventHandler m_propertyChanged;
        #endregion

        #region Private visual controls
		/// <summary>
		/// The text box that's located inside the pathedit user control
		/// </summary>
		private System.Windows.Forms.TextBox pathEditorTextBox;
		
		/// <summary>
		/// The button that's located at the right side of the path editor.
		/// </summary>
		private System.Windows.Forms.Button browseButton;
		private System.Windows.Forms.ToolTip textBoxToolTip;
		#endregion

        #region Private dialogs
		/// <summary>
		/// The folder browser dialog that is shown if the user tries to browse for a folder.
		/// </summary>
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
		
		/// <summary>
		/// The open file dialog.
		/// </summary>
		private System.Windows.Forms.OpenFileDialog fileBrowserDialog;
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the PathEdit class.
		/// </summary>
		public PathEdit()
		{
			//Set min width und height of component to design editor default.
			this.Height = 21;
			this.Width = 185;
            
            // create the editor
			this.pathEditorTextBox = new System.Windows.Forms.TextBox();
			this.pathEditorTextBox.Height = this.Height;
			this.pathEditorTextBox.Parent = this;
			this.pathEditorTextBox.Anchor =  AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.pathEditorTextBox.TextChanged += new EventHandler(OnTextChanged);
			// Autocompletion is applied each time the text box gets a window handle, so a
			// recreated handle gets the stored mode again instead of losing it.
			this.pathEditorTextBox.HandleCreated += new System.EventHandler(autoCompleteInit);

            //create the browsebutton
			this.browseButton = new System.Windows.Forms.Button();
			this.browseButton.Text = " ... ";
			this.browseButton.Height = this.Height;
		    this.browseButton.Width = TextMeasurer.MeasureTextWidth(browseButton.Text, browseButton.Font);
            // This width is only temporary; the OnResize call at the end of the constructor sets
            // the real widths once both controls are parented.
            this.pathEditorTextBox.Width = browseButton.Width;
			this.browseButton.Left = this.Width - browseButton.Width ;
			this.browseButton.Parent = this;
			this.browseButton.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
			this.browseButton.Click += new EventHandler( browseButtonClick );

            //create tooltip
            this.textBoxToolTip = new ToolTip();

			// Runs the layout once by hand so the text box fills the space left of the button
			// before the first real resize.
			OnResize( new System.EventArgs() );
		}
		#endregion

        #region  AutoCompleteItems
        private void autoCompleteInit(object sender, EventArgs e)
        {
            // Assigning the property to its own stored value re-runs the setter, which pushes the
            // mode down to the current text box handle.
            ShellAutoCompletionMode = fAutoCompleteMode;
        }
        #endregion

        #region BrowseForFolder, BrowseForFile
		/// <summary>
		/// Opens the folder dialog and allows the user to select a path.
		/// </summary>
		protected void BrowseForFolder()
		{
			// The same dialog instance is reused on every browse, so settings a caller made
			// through FolderBrowserDialog stay in effect between clicks.
			System.Windows.Forms.FolderBrowserDialog folderBrowser = this.FolderBrowserDialog; //moved for design time creation
			// The dialog is opened at whatever is currently typed. The edit field is only changed
			// when the user confirms with OK; cancelling leaves the typed text untouched.
			folderBrowser.SelectedPath = pathEditorTextBox.Text;
			folderBrowser.Description = dialogTitle;
			System.Windows.Forms.DialogResult res = folderBrowser.ShowDialog();

			if( res == System.Windows.Forms.DialogResult.OK )
			{
				pathEditorTextBox.Text = folderBrowser.SelectedPath;
			}
		}
		
		/// <summary>
		/// Opens the file open dialog and allows the user to select a file.
		/// </summary>
		protected void BrowseForFile()
		{
			// The same OpenFileDialog instance is reused. DefaultExt, Filter and Multiselect are
			// overwritten here on every browse, so values set directly on FileBrowserDialog for
			// these are replaced.
			System.Windows.Forms.OpenFileDialog fileBrowser = this.FileBrowserDialog; //moved for design time creation
			// The current text, which may be a file path rather than a folder, is passed as the
			// start folder.
			fileBrowser.InitialDirectory = pathEditorTextBox.Text;
			fileBrowser.DefaultExt = defaultExt;
			fileBrowser.Filter = fileFilter;
			// Only one file name is taken back, so multiple selection is always switched off.
			fileBrowser.Multiselect = false;
			fileBrowser.Title = dialogTitle;

			System.Windows.Forms.DialogResult res = fileBrowser.ShowDialog();

			if( res == System.Windows.Forms.DialogResult.OK )
			{
				// Writing Text here raises TextChanged, which in turn raises PropertyChanged and
				// Change.
				pathEditorTextBox.Text = fileBrowser.FileName;
			}
        }
        #endregion

        #region Exposed methods and functions
        /// <summary>
        /// Sets input focus to the TextBox control.
        /// </summary>
        /// <returns></returns>
        [
        Description("Sets input focus to the TextBox control.")
        ]
        public new bool Focus()
        {
            // Focus is forwarded to the text box, so callers focusing the control land in the edit
            // field.
            if (this.pathEditorTextBox == null)
            {
                return false;
            }
            return this.pathEditorTextBox.Focus();
        }
        #endregion

        #region Eventhandler for the browsebutton
        /// <summary>
		/// Fires if the user clicks the browse button that appears at the right side of the editor.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="ea"></param>
		private void browseButtonClick( object sender , System.EventArgs ea )
		{
			// FolderMode is read at click time, so changing it between clicks switches the dialog
			// type.
			if( folderMode == true ){
			// the user should enter or browse for a folder instead of a file
			    BrowseForFolder();
			}
			else{
			// the user should enter or browse for a file instead of a folder
				BrowseForFile();
			}
		}// end browseButtonClick() 
		#endregion

		#region Eventhandler for events (text changed)
        /// <summary>
        /// Fires, if the text in the TextBox changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="ea"></param>
        private void OnTextChanged(object sender, System.EventArgs ea)
        {
            // This fires for typing, for dialog results and for the Path setter. When Path is set
            // to a new value, PropertyChanged is raised here and once more in the setter, so
            // binding listeners get two notifications.
            RaisePropertyChanged("Path");
            OnChange();
        }// end OnTextChanged() 
		#endregion

		#region OnResize
		/// <summary>
		/// Ensures that the textbox and the browse button are correctly sized.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnResize( System.EventArgs e )
		{
			base.OnResize( e );

			if( browseButton != null && pathEditorTextBox != null )
			{
				// The control's height is locked to the text box height plus one pixel, so a
				// Height set by the designer or caller is overridden here. Setting Height inside
				// OnResize can raise OnResize again; the second pass computes the same values and
				// stops there.
				this.Height = pathEditorTextBox.Height+1;
			    // The button width is measured again on every resize, so a change to the button's
			    // Text or Font takes effect at the next resize.
			    this.browseButton.Width = TextMeasurer.MeasureTextWidth(browseButton.Text, browseButton.Font);
			    // The text box takes whatever width the button leaves. With a 185 px control and a
			    // 30 px button, the text box is 155 px wide and the button starts at x = 155.
			    this.pathEditorTextBox.Width = this.Width - browseButton.Width;
				this.browseButton.Left = this.pathEditorTextBox.Width;
			}
		}// end OnResize() 
        #endregion

        #region Events
        #region Change Event
        /// <summary>
        /// Occurs when the Text in the TextBox changes.
        /// </summary>
        [
        Category("ShellBrowser"),
        Description("Occurs when the Text in the TextBox changes.")
        ]
        public event EventHandler Change
        {
            // Subscribers are kept in a private field so that OnChange can raise the event from
            // inside the class.
            add { change += value; }
            remove { change -= value; }
        }

		/// <summary>
        /// Fires the Change event, when the text in the TextBox changes.
        /// </summary>
        [
        Category("ShellBrowser"),
        Description("Fires the Change event, when the text in the TextBox changes.")
        ]
        protected void OnChange()
        {
            // A null delegate means nobody has subscribed, and the event is then skipped.
            if (change != null)
            {
                change(this, new EventArgs());
            }
		}
        #endregion

        #region ButtonClick Event
		/// <summary>
		/// This event occurs if the button of the PathEdit control has been clicked.
		/// </summary>
		[
		Category("ShellBrowser"),
		Description("This event occurs if the button of the PathEdit control has been clicked.")
		]
		public event System.EventHandler ButtonClick
		{
			// Handlers are attached directly to the inner button. The constructor subscribed
			// browseButtonClick first, so the modal dialog is shown and closed before these
			// handlers run.
			add{ this.browseButton.Click += value; }
			remove{ this.browseButton.Click -= value; }
        }
        #endregion 

        #region EditFieldClick Event
		/// <summary>
		/// This event occurs if the user clicked on the editfield.
		/// </summary>
		[
		Category("ShellBrowser"),
		Description("This event occurs if the user clicked on the editfield.")
		]
		public event System.EventHandler EditFieldClick
		{
			add{ 
				this.pathEditorTextBox.Click += value; 
			}
			remove{ 
				this.pathEditorTextBox.Click -= value;
			}
		}
        /// <summary>
        /// This and the following EditField events forward straight to the inner text box. Handlers
        /// receive the text box as sender, not the PathEdit.
        /// </summary>
        public event System.Windows.Forms.KeyEventHandler EditFieldKeyDown
        {
            add
            {
                this.pathEditorTextBox.KeyDown += value;
            }
            remove
            {
                this.pathEditorTextBox.KeyDown -= value;
            }
        }
        public event KeyEventHandler EditFieldKeyUp
        {
            add
            {
                this.pathEditorTextBox.KeyUp += value;
            }
            remove
            {
                this.pathEditorTextBox.KeyUp -= value;
            }
        }
        public event KeyPressEventHandler EditFieldKeyPress
        {
            add
            {
                this.pathEditorTextBox.KeyPress += value;
            }
            remove
            {
                this.pathEditorTextBox.KeyPress -= value;
            }
        }
        public event EventHandler EditFieldEnter
        {
            add
            {
                this.pathEditorTextBox.Enter += value;
            }
            remove
            {
                this.pathEditorTextBox.Enter -= value;
            }
        }
        public event EventHandler EditFieldLeave
        {
            add
            {
                this.pathEditorTextBox.Leave += value;
            }
            remove
            {
                this.pathEditorTextBox.Leave -= value;
            }
        }
        #endregion

        #region PropertyChanged Event
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                this.m_propertyChanged += value;
            }
            remove
            {
                this.m_propertyChanged -= value;
            }
        }
        private void RaisePropertyChanged(string propertyName)
        {
            // Nothing is raised when no binding or listener has subscribed.
            if (this.m_propertyChanged != null)
            {
                this.m_propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion 
        #endregion

        #region Exposed properties
        #region DialogTitle
        /// <summary>
		/// Change the window title of the browse dialog, that will be opened if the user pressed
		/// the browse button on the right.
		/// </summary>
		[
		Category("ShellBrowser"),
		Description( "Change the window title of the browse dialog, that will be opened if the user pressed the browse button on the right." )
		]
		public string DialogTitle
		{
			get{ return dialogTitle; }
			set{ dialogTitle= value; }
		}
        #endregion
        #region FileFilter
        /// <summary>
        /// Edit your own filter options for the opendialog.
        /// </summary>
        [
        Category("ShellBrowser"),
        Description("Edit your own filter options for the opendialog.")
        ]
        public string FileFilter
        {
            get { return fileFilter; }
            set { fileFilter = value; }
        }
        #endregion FileFilter
        #region FolderMode
        /// <summary>
		/// Use this property to select if the dialog for browsing for a file, 
		/// or for a folder should be displayed.
		/// </summary>
		[
		Category("ShellBrowser"),
		Description( "Use this property to select if the dialog for browsing for a file, or for a folder should be displayed." )
		]
		public bool FolderMode
		{
			get{ return folderMode; }
			set{ folderMode = value; }
		}
        #endregion
        #region IsValidPath
        /// <summary>
		/// Check if the selected file or folder is existing on your system at the moment.
		/// </summary>
		[
		Category("ShellBrowser"),
		Description( "Check if the selected file or folder is existing on your system at the moment." )
		]
		public bool IsValidPath
		{
			get{ 
				if( folderMode == true )
				{
					// The check touches the file system each time it is read, so the result can
					// change between calls. An empty or malformed path gives false in both modes.
					return Directory.Exists( pathEditorTextBox.Text );
				}
                
				// In file mode, a path that names an existing folder gives false.
				return File.Exists( pathEditorTextBox.Text );
			
			}
        }
        #endregion
        #region Path
        /// <summary>
		/// Use this property to get or set the path in the edit field.
		/// </summary>
		[
		Bindable(true),
		Category("ShellBrowser"),
		Description( "Use this property to get or set the path in the edit field." )
		]
		public string Path
		{
			get{ return pathEditorTextBox.Text; }
			set{ 
				pathEditorTextBox.Text = value; 
                // This raises PropertyChanged even when the text box text did not change and
                // TextChanged did not fire.
                RaisePropertyChanged(_pathProperty);
            }
        }// end property
        #endregion Path
        #region DefaultExt
        private string defaultExt;
        /// <summary>
        /// Gets or sets the default file name extension.
        /// </summary>
        [
        Category("ShellBrowser"),
        Description("Gets or sets the default file name extension.")
        ]
        public string DefaultExt
        {
            get { return defaultExt; }
            set { defaultExt = value; }
        }
        #endregion DefaultExt
        #region Focused
        /// <summary>
        /// Gets a value indicating whether the TextBox control has input focus.
        /// </summary>
        [
        Category("ShellBrowser"),
        Description("Gets a value indicating whether the TextBox control has input focus.")
        ]
        public new bool Focused
        {
            get
            {
                // Only the text box counts as focus; focus on the browse button reports false.
                if (this.pathEditorTextBox == null)
                {
                    return false;
                }
                return this.pathEditorTextBox.Focused;
            }
        }
        #endregion Focused
        #region TextBox
        /// <summary>
        /// Gives access to the embedded TextBox.
        /// </summary>
        [
        Category("ShellBrowser"),
        Description("Gives access to the embedded TextBox."),
        Browsable(false)
        ]
        public System.Windows.Forms.TextBox TextBox
        {
            get { return this.pathEditorTextBox; }
        }
        #endregion TextBox
        #region ToolTip
        /// <summary>
        /// Sets the ToolTip text for the embedded TextBox
        /// </summary>
        [
         Description("Sets the ToolTip text for the embedded TextBox"),
         Browsable(true)
        ]
        public string ToolTip
        {
            get
            {
                // The tooltip is attached to the text box only; hovering over the button shows
                // nothing.
                return this.textBoxToolTip.GetToolTip(this.TextBox);
            }
            set
            {
                this.textBoxToolTip.SetToolTip(this.TextBox, value);
            }
        }
        #endregion ToolTip
        #region ContextMenuStrip
        /// <summary>
        /// Get or set the contextmenu strip of the control
        /// </summary>
        [
        Description("Get or set the contextmenu strip of the control")
        ]
        public override ContextMenuStrip ContextMenuStrip
        {
            get
            {
                // The menu belongs to the inner text box, not to the user control itself, so
                // right-clicking the browse button does not show it.
                return this.TextBox.ContextMenuStrip;
            }
            set
            {
                this.TextBox.ContextMenuStrip = value;
            }
        }
        #endregion ContextMenuStrip
        #region Text
        /// <summary>
        /// Get or set the text visible in the editor.
        /// </summary>
        [
        Description("Get or set the text visible in the editor.")     
        ]
        [
        Browsable(true), 
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), 
        Category("ShellBrowser")
        ]
        public override string Text
        {
            get
            {
                // Text and Path share one value, the text box contents. Text is hidden from
                // designer serialization so the value is not written twice.
                return Path;
            }
            set
            {
                Path = value;
            }
        }
        #endregion Text
        #region Button(s)
        /// <summary>
        /// Gives access to the embedded Button.
        /// </summary>
        [
          Category("ShellBrowser"),
          Description("Gives access to the embedded Button.")
        ]
        [Browsable(true)
        ,DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
        ]
        public System.Windows.Forms.Button Button
        {
            get { return this.browseButton; }
        }

        /// <summary>
        /// Returns a reference to a FolderBrowserDialog.
        /// </summary>
        [
         Category("ShellBrowser"),
         Description("Returns a reference to a FolderBrowserDialog.")
        ]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
        ]
        public System.Windows.Forms.FolderBrowserDialog FolderBrowserDialog
        {
            get
            {
                // The dialog is created on first access, so reading this property alone is enough
                // to bring it into being, including at design time.
                if (this.folderBrowserDialog == null)
                {
                    this.folderBrowserDialog = new FolderBrowserDialog();
                }
                return this.folderBrowserDialog;
            }
        }
        /// <summary>
        /// Returns a reference to an OpenFileDialog
        /// </summary>
        [
        Category("ShellBrowser"),
        Description("Returns a reference to an OpenFileDialog")
        ]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
        ]
        public System.Windows.Forms.OpenFileDialog FileBrowserDialog
        {
            get
            {
                // The dialog is created lazily in the same way as the folder dialog; BrowseForFile
                // always goes through this getter.
                if (this.fileBrowserDialog == null)
                {
                    this.fileBrowserDialog = new OpenFileDialog();
                }
                return this.fileBrowserDialog;
            }
        }
        #endregion Button(s)
        #region ShellAutoComplete
        [
        Category("ShellBrowser"),
        Description("This property controls the availability of the shells autocompletion mode, " +
            "if set to FileSystem, Url or both, the PathEdit control provides autocompletion mode with " +
            "a via a drop down box. " +
            "If disabled the default behavior is used. Both, FileSystem and Url can be specified at once. " +
            "ShellAutoComplete.FileSystem is enabled by default. ShellAutoComplete.Url needs to be used " +
            "to also provide autocompletion for UNC-Paths."),
        DefaultValue(ShellAutoComplete.FileSystem)
        ]
        protected ShellAutoComplete ShellAutoCompletionMode
        {
            // The stored mode starts as FileSystem, which matches the DefaultValue attribute
            // above.
            get { return fAutoCompleteMode; }
            set
            {
                this.fAutoCompleteMode = value;
                // Each flag is tested separately and passed as its own switch. For example, a
                // value of 3 turns both FileSystem and Url completion on, and 0 turns both off.
                FileSystemNative.NativeMethods.EnableShellAutoComplete(pathEditorTextBox, ((fAutoCompleteMode & ShellAutoComplete.FileSystem) != 0), ((fAutoCompleteMode & ShellAutoComplete.Url) != 0));
            }
        }
        #endregion
        #endregion
	}
}
