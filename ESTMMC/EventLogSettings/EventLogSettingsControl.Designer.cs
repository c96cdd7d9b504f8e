namespace EventLogSettings
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    using Cysaren.Forms.UserControls;

    /// <content>
    /// The log properties user control.
    /// </content>
    internal partial class EventLogSettingsControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// The clear event log button.
        /// </summary>
        private Button clearButton;

        /// <summary>
        /// The event log size input.
        /// </summary>
        private NumericUpDown logSizeUpDown;

        /// <summary>
        /// The maximum event log size title.
        /// </summary>
        private Label maxSizeLabel;

        /// <summary>
        /// The kilobytes title.
        /// </summary>
        private Label kilobytesLabel;

        /// <summary>
        /// The properties group box.
        /// </summary>
        private SingleLineGroupBox propertiesGroupBox;

        private Label entriesCountLabel;

        private Label entriesCountValueLabel;

        /// <summary>
        /// Dispose allocated resources.
        /// </summary>
        /// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]	
        protected override void Dispose(Boolean disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Initialize component controls.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]	
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new ComponentResourceManager(typeof(EventLogSettingsControl));
            this.clearButton = new System.Windows.Forms.Button();
            this.logSizeUpDown = new System.Windows.Forms.NumericUpDown();
            this.maxSizeLabel = new System.Windows.Forms.Label();
            this.kilobytesLabel = new System.Windows.Forms.Label();
            this.propertiesGroupBox = new Cysaren.Forms.UserControls.SingleLineGroupBox();
            this.entriesCountLabel = new System.Windows.Forms.Label();
            this.entriesCountValueLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.logSizeUpDown)).BeginInit();
            this.propertiesGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // clearButton
            // 
            resources.ApplyResources(this.clearButton, "bClear");
            this.clearButton.Name = "bClear";
            this.clearButton.UseVisualStyleBackColor = true;
            this.clearButton.Click += new System.EventHandler(this.ClearButtonClick);
            // 
            // logSizeUpDown
            // 
            resources.ApplyResources(this.logSizeUpDown, "nUDLogSize");
            this.logSizeUpDown.Increment = new decimal(new int[] {
            64,
            0,
            0,
            0});
            this.logSizeUpDown.Maximum = new decimal(new int[] {
            200000,
            0,
            0,
            0});
            this.logSizeUpDown.Minimum = new decimal(new int[] {
            1024,
            0,
            0,
            0});
            this.logSizeUpDown.Name = "nUDLogSize";
            this.logSizeUpDown.Value = new decimal(new int[] {
            1024,
            0,
            0,
            0});
            this.logSizeUpDown.Validating += new System.ComponentModel.CancelEventHandler(this.LogSizeValidating);
            // 
            // maxSizeLabel
            // 
            resources.ApplyResources(this.maxSizeLabel, "lMaxSize");
            this.maxSizeLabel.Name = "lMaxSize";
            // 
            // kilobytesLabel
            // 
            resources.ApplyResources(this.kilobytesLabel, "lkb");
            this.kilobytesLabel.Name = "lkb";
            // 
            // propertiesGroupBox
            // 
            resources.ApplyResources(this.propertiesGroupBox, "gBProperties");
            this.propertiesGroupBox.Controls.Add(this.kilobytesLabel);
            this.propertiesGroupBox.Controls.Add(this.maxSizeLabel);
            this.propertiesGroupBox.Controls.Add(this.logSizeUpDown);
            this.propertiesGroupBox.Controls.Add(this.clearButton);
            this.propertiesGroupBox.DefaultGroupboxDraw = false;
            this.propertiesGroupBox.LeadingLineLength = 0;
            this.propertiesGroupBox.LineColor = System.Drawing.Color.DarkGray;
            this.propertiesGroupBox.Name = "gBProperties";
            this.propertiesGroupBox.TabStop = false;
            this.propertiesGroupBox.TitleColor = System.Drawing.Color.Black;
            this.propertiesGroupBox.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            // 
            // entriesCountLabel
            // 
            resources.ApplyResources(this.entriesCountLabel, "lEventLogEntriesCount");
            this.entriesCountLabel.Name = "lEventLogEntriesCount";
            // 
            // entriesCountValueLabel
            // 
            resources.ApplyResources(this.entriesCountValueLabel, "lEventLogEntriesCountValue");
            this.entriesCountValueLabel.Name = "lEventLogEntriesCountValue";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.entriesCountValueLabel);
            this.Controls.Add(this.entriesCountLabel);
            this.Controls.Add(this.propertiesGroupBox);
            this.Name = "ReportNodeLogProp";
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.ControlKeyUp);
            ((System.ComponentModel.ISupportInitialize)(this.logSizeUpDown)).EndInit();
            this.propertiesGroupBox.ResumeLayout(false);
            this.propertiesGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
