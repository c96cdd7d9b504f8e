/*
 * Settings panel with two multi-line text boxes, one for blocked senders and one for allowed
 * senders, each bound through ReflectionUtils to its own configuration key. The constructor builds
 * the designer layout first and adds the bindings second. A link under the allowed list pulls mail
 * addresses from the directory and appends any that are not already in that text box.
 */
namespace Cysaren.ExchangeServerToolbox.Controls
{
    using Cysaren.Utils;
    using Cysaren.ActiveDirectory;
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Globalization;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Windows.Forms;

    /// <summary>
    /// Settings panel that edits the blocked and allowed sender lists as multi-line text.
    /// </summary>
    public sealed class BWList : ESTUserControlBase
    {
        #region Control Overrides

        #region Constructors

        /// <summary>
        /// InitializeComponent must run before AddBindings, because the text box fields stay null
        /// until the layout code creates them.
        /// </summary>
        public BWList()
            : base()
        {
            // Failures in construction or binding go to HandleException rather than out of the
            // constructor, so the panel is still created.
            try
            {
                InitializeComponent();
                AddBindings();
            }
            catch (Exception e)
            {
                HandleException(e);
            }
        }

        #endregion // end Constructors

        #region Dispose

        /// <summary>
        /// Designer components are released only on explicit disposal, when disposing is true, and
        /// never on the finalizer path. The base class then releases its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion // end Dispose

        #endregion // end Control Overrides

        #region Methods

        #region Public

        /// <summary>
        /// Called from the constructor after the layout exists. The panel itself only edits text,
        /// and reading or saving the keys is left to the binding.
        /// </summary>
        public void AddBindings()
        {
            // Bindings are skipped in the designer, where no configuration source is available.
            if (this.DesignMode)
            {
                return;
            }

            // Each text box's Text is bound to one configuration key, so edits flow back as
            // multi-line strings.
            ReflectionUtils.AddDataBinding(this.rTBBlacklist, "Text", "blacklist_from");
            ReflectionUtils.AddDataBinding(this.rTBWhiteList, "Text", "whitelist_from");
        }

        private void RTBWhiteListLinkFillInAddresses(object sender, EventArgs e)
        {
            // The directory lookup can block the UI thread, so a wait cursor is shown until the
            // finally block resets it.
            this.Cursor = Cursors.WaitCursor;
            try
            {
                // adjust the textbox contents.  we use a string collection
                // for complete differences.  Wouldn't be accurate if we
                // added new contacts.
                StringCollectionEx names = new StringCollectionEx(this.rTBWhiteList.Text.Trim(), new String[] { Environment.NewLine });

                // get active directory contact domain addresses for whitelist items
                StringCollectionEx proxyAddresses;
                try
                {
                    // A directory failure surfaces as a COMException. It is reported, and the
                    // return leaves the text box unchanged. The finally block still restores the
                    // cursor.
                    proxyAddresses = ADUtils.MailAddresses;
                }
                catch (COMException ex)
                {
                    MessageBox.Show(String.Format(CultureInfo.CurrentCulture, MMC3.Properties.Resources.ErrorGettingADMailAdrresses, ex.Message), MMC3.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                // loop through the ad proxies and add to the list.
                foreach (String proxy in proxyAddresses)
                {
                    // The Contains check keeps an address that is typed in already from appearing
                    // twice. StringCollectionEx's own comparison decides what counts as a match.
                    if (!names.Contains(proxy))
                        names.Add(proxy);
                }

                // write the results
                this.rTBWhiteList.Text = names.ToString();
            }
            finally
            {
                // done long operation, reset cursor
                this.Cursor = Cursors.Default;
            }
        }

        #endregion

        #endregion
        
        #region Generated Code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BWList));
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.blacklistSingleLineGroupBox = new Cysaren.Forms.UserControls.SingleLineGroupBox();
            this.rTBBlacklist = new Cysaren.Forms.SearchableControls.SearchableTextBox();
            this.placeHolderBLPanel = new System.Windows.Forms.Panel();
            this.WhitelistSingleLineGroupBox = new Cysaren.Forms.UserControls.SingleLineGroupBox();
            this.rTBWhiteList = new Cysaren.Forms.SearchableControls.SearchableTextBox();
            this.buttonLinkControl1 = new Cysaren.Forms.UserControls.ButtonLinkControl();
            this.ContentPanel.SuspendLayout();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.blacklistSingleLineGroupBox.SuspendLayout();
            this.WhitelistSingleLineGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // ContentPanel
            // 
            this.ContentPanel.Controls.Add(this.splitContainer);
            resources.ApplyResources(this.ContentPanel, "ContentPanel");
            // 
            // splitContainer
            // 
            this.splitContainer.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.splitContainer, "splitContainer");
            this.splitContainer.Name = "splitContainer";
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.BackColor = System.Drawing.Color.Transparent;
            this.splitContainer.Panel1.Controls.Add(this.blacklistSingleLineGroupBox);
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.Controls.Add(this.WhitelistSingleLineGroupBox);
            // 
            // blacklistSingleLineGroupBox
            // 
            this.blacklistSingleLineGroupBox.Controls.Add(this.rTBBlacklist);
            this.blacklistSingleLineGroupBox.Controls.Add(this.placeHolderBLPanel);
            this.blacklistSingleLineGroupBox.DefaultGroupboxDraw = false;
            resources.ApplyResources(this.blacklistSingleLineGroupBox, "blacklistSingleLineGroupBox");
            this.blacklistSingleLineGroupBox.LeadingLineLength = 0;
            this.blacklistSingleLineGroupBox.LineColor = System.Drawing.Color.DarkGray;
            this.blacklistSingleLineGroupBox.Name = "blacklistSingleLineGroupBox";
            this.blacklistSingleLineGroupBox.TabStop = false;
            this.blacklistSingleLineGroupBox.TitleColor = System.Drawing.Color.Black;
            this.blacklistSingleLineGroupBox.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            // 
            // rTBBlacklist
            // 
            this.rTBBlacklist.AcceptsReturn = true;
            this.rTBBlacklist.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.rTBBlacklist, "rTBBlacklist");
            this.rTBBlacklist.HideSelection = false;
            this.rTBBlacklist.Name = "rTBBlacklist";
            this.rTBBlacklist.OriginalSelectionStart = 0;
            this.toolTip1.SetToolTip(this.rTBBlacklist, resources.GetString("rTBBlacklist.ToolTip"));
            // 
            // placeHolderBLPanel
            // 
            this.placeHolderBLPanel.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.placeHolderBLPanel, "placeHolderBLPanel");
            this.placeHolderBLPanel.Name = "placeHolderBLPanel";
            // 
            // WhitelistSingleLineGroupBox
            // 
            this.WhitelistSingleLineGroupBox.Controls.Add(this.rTBWhiteList);
            this.WhitelistSingleLineGroupBox.Controls.Add(this.buttonLinkControl1);
            this.WhitelistSingleLineGroupBox.DefaultGroupboxDraw = false;
            resources.ApplyResources(this.WhitelistSingleLineGroupBox, "WhitelistSingleLineGroupBox");
            this.WhitelistSingleLineGroupBox.LeadingLineLength = 0;
            this.WhitelistSingleLineGroupBox.LineColor = System.Drawing.Color.DarkGray;
            this.WhitelistSingleLineGroupBox.Name = "WhitelistSingleLineGroupBox";
            this.WhitelistSingleLineGroupBox.TabStop = false;
            this.WhitelistSingleLineGroupBox.TitleColor = System.Drawing.Color.Black;
            this.WhitelistSingleLineGroupBox.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            // 
            // rTBWhiteList
            // 
            this.rTBWhiteList.AcceptsReturn = true;
            this.rTBWhiteList.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.rTBWhiteList, "rTBWhiteList");
            this.rTBWhiteList.HideSelection = false;
            this.rTBWhiteList.Name = "rTBWhiteList";
            this.rTBWhiteList.OriginalSelectionStart = 0;
            this.toolTip1.SetToolTip(this.rTBWhiteList, resources.GetString("rTBWhiteList.ToolTip"));
            // 
            // buttonLinkControl1
            // 
            this.buttonLinkControl1.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.buttonLinkControl1, "buttonLinkControl1");
            this.buttonLinkControl1.Image = ((System.Drawing.Image)(resources.GetObject("buttonLinkControl1.Image")));
            this.buttonLinkControl1.Name = "buttonLinkControl1";
            this.buttonLinkControl1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.RTBWhiteListLinkFillInAddresses);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.MinimumSize = new System.Drawing.Size(540, 257);
            this.Name = "BWList";
            this.ContentPanel.ResumeLayout(false);
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            this.splitContainer.ResumeLayout(false);
            this.blacklistSingleLineGroupBox.ResumeLayout(false);
            this.blacklistSingleLineGroupBox.PerformLayout();
            this.WhitelistSingleLineGroupBox.ResumeLayout(false);
            this.WhitelistSingleLineGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion // end Generated Code

        #region Fields

        /// <summary>
        /// Disposed in Dispose when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private Cysaren.Forms.UserControls.SingleLineGroupBox blacklistSingleLineGroupBox;
        private Cysaren.Forms.UserControls.SingleLineGroupBox WhitelistSingleLineGroupBox;
        /// <summary>
        /// Its Text holds the blacklist_from value, one entry per line, since AcceptsReturn lets
        /// the user enter line breaks.
        /// </summary>
        private Cysaren.Forms.SearchableControls.SearchableTextBox rTBBlacklist;
        /// <summary>
        /// Link whose click runs the directory merge into rTBWhiteList.
        /// </summary>
        private Cysaren.Forms.UserControls.ButtonLinkControl buttonLinkControl1;
        /// <summary>
        /// Its Text holds the whitelist_from value, and the directory merge rewrites it in place.
        /// </summary>
        private Cysaren.Forms.SearchableControls.SearchableTextBox rTBWhiteList;
        private Panel placeHolderBLPanel;
        private SplitContainer splitContainer;

        #endregion // end Fields
    }
}
