/*
 * Option page where the user switches mail backup on or off, picks which mail directions and
 * sensitivity classes are backed up, and chooses between a folder target and a database target.
 * The constructor builds the controls, styles the path editor, binds the check boxes and path to
 * named settings entries, and fills the type combo box from the engine settings. Picking a combo
 * entry writes BackupType back to MailSafeEngine.Settings and shows or hides the folder group, and
 * each settings reload rebuilds the combo from the new value. The master check box and the
 * direction check boxes update each other.
 */
namespace Cysaren.ExchangeServerToolbox.Controls
{
	using System;
	using System.Configuration;
	using System.IO;
	using System.Windows.Forms;
	using Cysaren.ExchangeServerToolbox.Interfaces;
	using Cysaren.ExchangeServerToolbox.MailSafe;
	using Cysaren.ExchangeServerToolbox.MailSafe.Storages;
	using Cysaren.ExchangeServerToolbox.MailSafe.SignatorLibrary;
	using Cysaren.ExchangeServerToolbox.MailSafe.SignatorLibrary.GUI;
	using Cysaren.Forms;
	using Cysaren.Forms.UserControls;
	using Cysaren.Shell;
	using Cysaren.TemplateEngine;
	using Cysaren.Utils;

	public sealed partial class BackUpOpt : ESTUserControlBase
    {
        /// <summary>
        ///		constructor
        /// </summary>
        public BackUpOpt()
        {
            // Created before InitializeComponent because InitPEBackupPath reads the path tooltip
            // text from it.
            this.resourceManager = new System.ComponentModel.ComponentResourceManager(typeof(BackUpOpt));
            try
            {
                // Prevent auto-settings save untill all settings are loaded.
                Settings.Default.Loading = true;
                // The inner finally resets Loading even when setup throws, and the outer catch
                // then reports the error instead of letting the constructor fail, so the page may
                // be only partly set up.
                try
                {
                    InitializeComponent();

                    // Set IconList to UserControl Updateoptions.
                    this.cBBackIncoming.Image = IconImageListContainer.ImageList.Images[IconImageListContainer.cMailBackupIn];
                    // Each icon is looked up by a fixed index constant in the shared image list.
                    this.cBBackupOutgoing.Image = IconImageListContainer.ImageList.Images[IconImageListContainer.cMailBackupOut];
                    this.cBBackupInternal.Image = IconImageListContainer.ImageList.Images[IconImageListContainer.cMailBackupIntern];

                    
                    // Format Backup-Path ui component.
                    this.InitPEBackupPath();

                    // Add databinding for control values with settings object. 
                    AddBindings();

                    // Show databse-backup selctor dependet on current backup type.
                    this.SetBackupType();

                    // Remove flags and recalc inbox if settings are changed.
                    if (!this.IsInDesignMode)
                        MailSafeEngine.Settings.SettingsLoaded += this.Settings_SettingsLoaded;

                    // If exchange 2003, is user able to select backup of private store only.
                    if (ExchangeServer.Version == ExchangeServerVersion.Exchange2003)
                    {
                        // For this server version the internal box is locked, and
                        // cBBackupInt_CheckedChanged also leaves it out when it derives the master
                        // check box.
                        this.cBBackupInternal.Enabled = false;
                        this.labelHintExch2k3.Visible = true;
                    }

                }
                finally
                {
                    // Save all settings at once.
                    Settings.Default.Loading = false;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Formats the <see cref="Shell.PathEdit "/>.
        /// </summary>
        private void InitPEBackupPath()
        {
            // No menu of the text box's own (Mono gives it one) hides the template menu.
            this.pEBackupPath.TextBox.ContextMenu = null;
            // The text box takes the PathEdit's strip, which the designer set to
            // templateContextMenu, so right-clicking the text offers the template variables.
            this.pEBackupPath.TextBox.ContextMenuStrip = this.pEBackupPath.ContextMenuStrip;
            // Replaces the empty designer context with variables built once, here, from the
            // current time and the incoming direction.
            this.templateContextMenu.TemplateVariableContext = FolderStorage.PathVariables(DateTime.Now, MailDirection.Incoming);
            this.pEBackupPath.TextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.toolTip1.SetToolTip(this.pEBackupPath.TextBox, resourceManager.GetString("pEBackupPath.ToolTip"));


            this.pEBackupPath.Button.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            // Matching heights keeps the browse button level with the text box.
            this.pEBackupPath.Button.Height = this.pEBackupPath.TextBox.Height;
            this.pEBackupPath.Button.Image = IconImageListContainer.ImageList.Images[IconImageListContainer.cBackupFileSystemIndex];
            this.pEBackupPath.Button.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.pEBackupPath.Button.BackColor = System.Drawing.Color.LightGray;
        }

        // Event is raised after new Settings are loaded!
        private void Settings_SettingsLoaded(object sender, SettingsLoadedEventArgs e)
        {
            // Set Backup-Type.
            this.SetBackupType();
        }

        // Set the current backup type:FileSystem or Database in conmbobox and in Settings class.
        private void SetBackupType()
        {
            // Repainting is held off while the list is rebuilt, and the finally ensures EndUpdate
            // runs even if building an item throws.
            this.backupTypeComboBox.BeginUpdate();
            try
            {
				// The list is cleared and both items are recreated on every call, so repeated
				// settings loads add no duplicates; the fields are replaced too, which matters
				// because the selection handler compares against them by reference.
				this.backupTypeComboBox.Items.Clear();

                // Folder Backup
				this.selectFolderItem = new ImageComboBoxItem(Cysaren.ExchangeServerToolbox.MMC3.Properties.Resources.FileSystem, IconImageListContainer.ImageList.Images[IconImageListContainer.cBackupFileSystemIndex]);
				this.backupTypeComboBox.Items.Add(this.selectFolderItem);


                // Database backup
				this.selectDatabaseItem = new ImageComboBoxItem(Cysaren.ExchangeServerToolbox.MMC3.Properties.Resources.Database, IconImageListContainer.ImageList.Images[IconImageListContainer.cBackupIndex]);
				this.backupTypeComboBox.Items.Add(this.selectDatabaseItem);


                // Any BackupType other than FileSystemFolder selects the database entry. The
                // change of selection raises SelectedValueChanged, which writes the type back to
                // the settings and updates visibility.
                switch (MailSafeEngine.Settings.BackupType)
                {
                    case MailSafeBackupType.FileSystemFolder:
                        this.backupTypeComboBox.SelectedItem = this.selectFolderItem;
                        break;

                    default:
                        this.backupTypeComboBox.SelectedItem = this.selectDatabaseItem;
                        break;
                }
            }
            finally 
			{
				this.backupTypeComboBox.EndUpdate();
			}
        }

        /// <summary>
        ///     Add databinding for this <see cref="UserControl" /> to <see cref="MailSafeEngine.Settings" /> object.
        /// </summary>
        public void AddBindings()
        {
            if (this.DesignMode)
                return;

            // Each call ties a control property to the settings entry named by the string; these
            // names are not checked at compile time, so renaming a setting silently breaks its
            // binding.
            ReflectionUtils.AddDataBinding(this.pEBackupPath, "Path", "JAMbackup_path");
            ReflectionUtils.AddDataBinding(this.cBBackupInternal, "Checked", "CYSARENBackupInternal");
            ReflectionUtils.AddDataBinding(this.cBBackupOutgoing, "Checked", "CYSARENBackupOutgoing");
            ReflectionUtils.AddDataBinding(this.cBBackIncoming, "Checked", "CYSARENBackupIncoming");
            ReflectionUtils.AddDataBinding(this.cBDoMailBackup, "Checked", "JAMdoMailBackup");
            ReflectionUtils.AddDataBinding(this.cBConfidentailBackup, "Checked", "CYSARENBackupConfidentailMail");
            ReflectionUtils.AddDataBinding(this.cBPrivateBackup, "Checked", "CYSARENBackupPrivateMail");
        }


        /// <summary>
        /// A relative path is resolved against the folder of the executing assembly; for example,
        /// with the assembly in C:\App\bin, "..\Backup" becomes C:\App\Backup after GetFullPath
        /// normalises the "..".
        /// </summary>
        private void BackUpOpt_Load(object sender, EventArgs e)
        {
            
            // Calc full path to backup folder.
            if (!Path.IsPathRooted(this.pEBackupPath.Path))
            {
                this.pEBackupPath.Path = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), this.pEBackupPath.Path));
            }
        }

        private void cBDoMailBackup_CheckedChanged(object sender, System.EventArgs e)
        {
            // Direction and sensitivity options can only be edited while backup is switched on.
            this.gBBackup.Enabled = this.cBDoMailBackup.Checked;
            // Turning backup on with neither incoming nor outgoing checked checks both of them.
            // Each assignment raises cBBackupInt_CheckedChanged, which recomputes the master as
            // true, so the values settle.
            if (this.cBDoMailBackup.Checked && !this.cBBackIncoming.Checked && !this.cBBackupOutgoing.Checked)
            {
                cBBackIncoming.Checked = cBBackupOutgoing.Checked = this.cBDoMailBackup.Checked;
            }
        }
 
        // To avoid not unit able backup.
        // sync the disabling of it and change of the value of the  cBDoMailBackup checkbox.
        private void cBBackupInt_CheckedChanged(object sender, System.EventArgs e)
        {
            // The master box is derived from the directions. On a non-Exchange2003 server,
            // internal alone keeps it checked; on Exchange2003, only incoming or outgoing counts.
            // Unchecking every counted direction unchecks the master.
            if (ExchangeServer.Version == ExchangeServerVersion.Exchange2003)
            {
                this.cBDoMailBackup.Checked = this.cBBackIncoming.Checked || this.cBBackupOutgoing.Checked;
            }
            else
            {
                this.cBDoMailBackup.Checked = this.cBBackIncoming.Checked || this.cBBackupOutgoing.Checked || this.cBBackupInternal.Checked;
            }
        }

        // Format the control for smooth resizing.
        private void pEBackupPath_Resize(object sender, System.EventArgs e)
        {
            // Stretches the editor to 15 pixels short of its parent's right edge; with parent
            // Right 400 and Left 100 the width becomes 285.
            this.pEBackupPath.Width = this.pEBackupPath.Parent.Right - 15 - this.pEBackupPath.Left;
        }

        // Format the UNC path name resiving if the user typed it directly.
        private void pEBackupPath_Leave(object sender, System.EventArgs e)
        {
            // Paths of fewer than three characters, such as "C:", are left as they are.
            if (this.pEBackupPath.Path.Length < 3)
                return;

            // Paths already in UNC form, or relative paths starting with "..", need no conversion.
            if (this.pEBackupPath.Path.StartsWith(System.IO.Path.DirectorySeparatorChar+ "" + System.IO.Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase)
                || this.pEBackupPath.Path.StartsWith("..", StringComparison.OrdinalIgnoreCase))
                return;
                
            if (!System.IO.Path.IsPathRooted(this.pEBackupPath.Path))
                return;
                    
            // Only paths on a drive reported as a network drive are converted, for example a
            // mapped Z:\Backup to its share path.
            DriveInfo drive = new DriveInfo(System.IO.Path.GetPathRoot(this.pEBackupPath.Path));
            if (drive.DriveType == DriveType.Network)
            {
                try
                {
                    // If the lookup fails with an argument or IO error, the typed path is kept
                    // unchanged.
                    this.pEBackupPath.Path = PathCollection.GetUNCPathFromMappedDrive(this.pEBackupPath.Path);
                }
                catch (System.ArgumentException)
                {
                }
                catch (System.IO.IOException)
                {
                }
            }
        }

        private void pEBackupPath_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Enter, Tab and Escape run the same conversion as leaving the field, so the path is
            // normalised before focus moves on.
            if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Return || e.KeyCode == Keys.Tab || e.KeyCode == Keys.Escape)
            {
                pEBackupPath_Leave(sender, e);
            }
        }


        private void backupTypeComboBox_SelectedValueChanged(object sender, System.EventArgs e)
        {
			// The check is by reference against the item created in SetBackupType; any other
			// selection, including none, is stored as DatabaseMailbox.
			if (this.backupTypeComboBox.SelectedItem == this.selectFolderItem)
            {
                MailSafeEngine.Settings.BackupType = MailSafeBackupType.FileSystemFolder;
            }
            else
            {
                MailSafeEngine.Settings.BackupType = MailSafeBackupType.DatabaseMailbox;

            }

            // Called after the settings are written, because SwitchBackupType reads the type back
            // from the settings.
            SwitchBackupType();
        }

        // Switch visibility of controls.
        private void SwitchBackupType()
        {
            this.SuspendLayout();
            // Only the folder group is toggled, and the database group keeps its designer layout.
            this.FileSystemSingleLineGroupBox.Visible = MailSafeEngine.Settings.BackupType == MailSafeBackupType.FileSystemFolder;
            this.ResumeLayout();
        }

        // Adds the image to ComboBox object for backupTypeComboBox.
        private void backupTypeComboBox_DrawItem(object sender, System.Windows.Forms.DrawItemEventArgs e)
        {
			// Items that are not ImageComboBoxItem are not drawn, nor is the box without a selection (-1).
			ImageComboBoxItem item = e.Index < 0 ? null : backupTypeComboBox.Items[e.Index] as ImageComboBoxItem;
            // With OwnerDrawFixed the combo draws nothing itself, so each image item draws its own
            // text and icon.
            if (item != null)
                item.DrawItem(this.backupTypeComboBox, e);
        }


    }
}
