using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Threading;
using Cysaren.Utils;
using Cysaren.Forms;
using Cysaren.ExchangeServerToolbox.MMC3.Properties;
using Cysaren.SpamUtils;
using Cysaren.ComponentModel;
using Cysaren.Data;
using Cysaren.ExchangeServerToolbox;

namespace Cysaren.ExchangeServerToolbox.Controls
{
    public sealed partial class AutoWL : ESTUserControlBase
    {

        private TextBindingList _LoadingList = new TextBindingList();


        #region --- Constructors ---

        public AutoWL()
        {
            #region --- AutoWL() ---

            try
            {
                InitializeComponent();

                //Add Data Binds to form dynamically:
                AddBindings();

                //Set Source of the Binding List
                autoWhitelistbindingSource.DataSource = this._LoadingList;

                //Init the List
                this._LoadingList.Add(String.Empty);
                // Placeholder rows shown until the background load replaces this list.
                this._LoadingList.Add(Resources.LoadingAutoWhitelistFromFile);
                this._LoadingList.Add(String.Empty);

                //Set Source of the Binding List
                unwhiteListbindingSource.DataSource = SpamAssassinSettingsProvider.UnWhiteList;
                // Any edit to the un-whitelist enables save/undo.
                unwhiteListbindingSource.ListChanged += new ListChangedEventHandler(unwhiteListbindingSource_ListChanged);

                // Relabelled because a delete here moves the entry rather than discarding it.
                this.autoWhitelistSearchableListBox.ContextMenuItemDelete.Text = Resources.MoveToUnwhitelist;

                // Set tooltip to show file name
                this.toolTip1.SetToolTip(refreshButtonLinkControl, SpamAssassinSettingsProvider.GetSettingsFile("CYSARENAutoWL.cf"));

                this.ShownfirstTime += new EventHandler(AutoWL_ShownfirstTime);

            }
            catch (Exception ex)
            {
                HandleException(ex);
            }

            #endregion //Constructors
        }

        #endregion //Constructors

        private void AutoWL_ShownfirstTime(object sender, EventArgs e)
        {
            // Loading runs on a separate thread so the console stays responsive. It starts only on
            // the first show; later reloads come from the refresh link.
            var t = new Thread(new ThreadStart(LoadAutoWhitelist));
            t.Start();
        }

        void unwhiteListbindingSource_ListChanged(object sender, ListChangedEventArgs e)
        {
            Settings.Default.SaveUndoEnable = true;
        }

        #region --- Public Members ---

        public void AddBindings()
        {
            #region --- AddBindings() ---
            
            //Dont biudings if in designer mode (would reset all values etc)
            if (DesignMode)return;
            
            //Edetor control handles it's bindnigs and internal handling of Events; does not need to have a "Changed" event bind
            ReflectionUtils.AddDataBinding(this.addRCPTOutToWL_checkBox, "Checked", "CYSARENAddRCPTOfOutMailToWL");
            ReflectionUtils.AddDataBinding(this.autoWLException_ExRichTextBox, "Text", "CYSARENAutoWLExceptions");

            #endregion //AddBindings MEthod
        }

        #endregion //Public Members

        #region --- Private Pemebers ---


        //Load the Autowhitelist from the file; called from thread on form shown event.
        private void LoadAutoWhitelist()
        {
            // Disposed in finally on both success and failure.
            Cysaren.Forms.CursorSwitch cs = new Cysaren.Forms.CursorSwitch();
            try
            {
                TextBindingList autoWL = SpamAssassinSettingsProvider.ReloadAutoWhitelistMerged();
                // Deleting an entry from the auto-whitelist first copies it into the
                // un-whitelist through this handler. The handler is attached to each newly
                // loaded list.
                autoWL.OnBeforeRemove += new EventHandler<Cysaren.Data.EventArgs<string>>(autoWL_OnBeforeRemove);

                // The binding source belongs to the UI thread: when started from the
                // ShownfirstTime thread, the list is handed over there; from the refresh link it
                // already runs on the UI thread.
                MethodInvoker bind = delegate
                {
                    // Events and binding stay off while the data source is swapped, so the list
                    // box does not redraw against a half-replaced list. Both are restored in the
                    // finally block.
                    this.autoWhitelistbindingSource.RaiseListChangedEvents = false;
                    this.autoWhitelistbindingSource.SuspendBinding();
                    try
                    {
                        autoWhitelistbindingSource.DataSource = autoWL;
                    }
                    finally
                    {
                        this.autoWhitelistbindingSource.RaiseListChangedEvents = true;
                        this.autoWhitelistbindingSource.ResumeBinding();
                        this.autoWhitelistbindingSource.ResetBindings(true);
                    }
                };
                if (this.InvokeRequired)
                {
                    this.Invoke(bind);
                }
                else
                {
                    bind();
                }
            }
            finally
            {
                if (cs != null)
                {
                    cs.Dispose();
                }
            }
        }


        #endregion //Private Members

        #region --- Events ---

        private void refreshButtonLinkControl_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Runs synchronously on the UI thread.
            this.LoadAutoWhitelist();
        }

        private void addRCPTOutToWL_checkBox_CheckedChanged(object sender, EventArgs e)
        {
            // The auto-whitelist panel is usable only while the option is on.
            this.tableLayoutPanelAWL.Enabled = this.addRCPTOutToWL_checkBox.Checked;
        }


       /// <summary>
       /// Runs before the entry leaves the auto-whitelist, so the moved value is still available.
       /// Marks the settings as changed.
       /// </summary>
       void autoWL_OnBeforeRemove(object sender, Cysaren.Data.EventArgs<string> e)
       {
           this.unwhiteListbindingSource.Add(e.ReferencedObject);
           Settings.Default.SaveUndoEnable = true;
       }

        #endregion Events

    }
}
