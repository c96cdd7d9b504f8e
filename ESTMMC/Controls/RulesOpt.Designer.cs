namespace Cysaren.ExchangeServerToolbox.Controls
{
    partial class RulesOpt
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            if (disposing)
            {
                // The settings outlive the page, which stops following them.
                Settings.Default.SettingsLoaded -= Changed;
                Settings.Default.IncomingRules.ListChanged -= Changed;
                Settings.Default.OutgoingRules.ListChanged -= Changed;
                Settings.Default.InternalRules.ListChanged -= Changed;
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RulesOpt));
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.InternRulesSingleLineGroupBox = new Cysaren.Forms.UserControls.SingleLineGroupBox();
            this.tableLayoutPanelInternal = new System.Windows.Forms.TableLayoutPanel();
            this.buttonLinkControlGotoInternRules = new Cysaren.Forms.UserControls.ButtonLinkControl();
            this.NumInternLabel = new System.Windows.Forms.Label();
            this.buttonLinkControl2 = new Cysaren.Forms.UserControls.ButtonLinkControl();
            this.NumInternActLabel = new System.Windows.Forms.Label();
            this.NumInternDisLabel = new System.Windows.Forms.Label();
            this.NumInternValLabel = new System.Windows.Forms.Label();
            this.NumInternActValLabel = new System.Windows.Forms.Label();
            this.NumInternDisValLabel = new System.Windows.Forms.Label();
            this.OutgoingRulesSingleLineGroupBox = new Cysaren.Forms.UserControls.SingleLineGroupBox();
            this.tableLayoutPanelOutgoing = new System.Windows.Forms.TableLayoutPanel();
            this.buttonLinkControlGotoOutRules = new Cysaren.Forms.UserControls.ButtonLinkControl();
            this.NumOutLabel = new System.Windows.Forms.Label();
            this.buttonLinkControl1 = new Cysaren.Forms.UserControls.ButtonLinkControl();
            this.NumOutActLabel = new System.Windows.Forms.Label();
            this.NumOutDisLabel = new System.Windows.Forms.Label();
            this.NumOutValLabel = new System.Windows.Forms.Label();
            this.NumOutActValLabel = new System.Windows.Forms.Label();
            this.NumOutDisValLabel = new System.Windows.Forms.Label();
            this.IncomingRulesSingleLineGroupBox = new Cysaren.Forms.UserControls.SingleLineGroupBox();
            this.tableLayoutPanelIncoming = new System.Windows.Forms.TableLayoutPanel();
            this.NumInLabel = new System.Windows.Forms.Label();
            this.AddInrulesButtonLinkControl = new Cysaren.Forms.UserControls.ButtonLinkControl();
            this.NumInActLabel = new System.Windows.Forms.Label();
            this.NumInDisLabel = new System.Windows.Forms.Label();
            this.NumInValLabel = new System.Windows.Forms.Label();
            this.NumInActValLabel = new System.Windows.Forms.Label();
            this.NumInDisValLabel = new System.Windows.Forms.Label();
            this.buttonLinkControlGotoInRules = new Cysaren.Forms.UserControls.ButtonLinkControl();
            this.ContentPanel.SuspendLayout();
            this.tableLayoutPanel.SuspendLayout();
            this.InternRulesSingleLineGroupBox.SuspendLayout();
            this.tableLayoutPanelInternal.SuspendLayout();
            this.OutgoingRulesSingleLineGroupBox.SuspendLayout();
            this.tableLayoutPanelOutgoing.SuspendLayout();
            this.IncomingRulesSingleLineGroupBox.SuspendLayout();
            this.tableLayoutPanelIncoming.SuspendLayout();
            this.SuspendLayout();
            // 
            // ContentPanel
            // 
            this.ContentPanel.Controls.Add(this.tableLayoutPanel);
            resources.ApplyResources(this.ContentPanel, "ContentPanel");
            // 
            // tableLayoutPanel
            // 
            resources.ApplyResources(this.tableLayoutPanel, "tableLayoutPanel");
            this.tableLayoutPanel.Controls.Add(this.InternRulesSingleLineGroupBox, 0, 2);
            this.tableLayoutPanel.Controls.Add(this.OutgoingRulesSingleLineGroupBox, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.IncomingRulesSingleLineGroupBox, 0, 0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            // 
            // InternRulesSingleLineGroupBox
            // 
            this.InternRulesSingleLineGroupBox.Controls.Add(this.tableLayoutPanelInternal);
            this.InternRulesSingleLineGroupBox.DefaultGroupboxDraw = false;
            resources.ApplyResources(this.InternRulesSingleLineGroupBox, "InternRulesSingleLineGroupBox");
            this.InternRulesSingleLineGroupBox.LeadingLineLength = 0;
            this.InternRulesSingleLineGroupBox.LineColor = System.Drawing.Color.DarkGray;
            this.InternRulesSingleLineGroupBox.Name = "InternRulesSingleLineGroupBox";
            this.InternRulesSingleLineGroupBox.TabStop = false;
            this.InternRulesSingleLineGroupBox.TitleColor = System.Drawing.Color.Black;
            this.InternRulesSingleLineGroupBox.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            // 
            // tableLayoutPanelInternal
            // 
            resources.ApplyResources(this.tableLayoutPanelInternal, "tableLayoutPanelInternal");
            this.tableLayoutPanelInternal.Controls.Add(this.buttonLinkControlGotoInternRules, 2, 0);
            this.tableLayoutPanelInternal.Controls.Add(this.NumInternLabel, 0, 0);
            this.tableLayoutPanelInternal.Controls.Add(this.buttonLinkControl2, 2, 3);
            this.tableLayoutPanelInternal.Controls.Add(this.NumInternActLabel, 0, 1);
            this.tableLayoutPanelInternal.Controls.Add(this.NumInternDisLabel, 0, 2);
            this.tableLayoutPanelInternal.Controls.Add(this.NumInternValLabel, 1, 0);
            this.tableLayoutPanelInternal.Controls.Add(this.NumInternActValLabel, 1, 1);
            this.tableLayoutPanelInternal.Controls.Add(this.NumInternDisValLabel, 1, 2);
            this.tableLayoutPanelInternal.Name = "tableLayoutPanelInternal";
            // 
            // buttonLinkControlGotoInternRules
            // 
            this.buttonLinkControlGotoInternRules.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.buttonLinkControlGotoInternRules, "buttonLinkControlGotoInternRules");
            this.buttonLinkControlGotoInternRules.Image = ((System.Drawing.Image)(resources.GetObject("buttonLinkControlGotoInternRules.Image")));
            this.buttonLinkControlGotoInternRules.Name = "buttonLinkControlGotoInternRules";
            this.tableLayoutPanelInternal.SetRowSpan(this.buttonLinkControlGotoInternRules, 2);
            this.buttonLinkControlGotoInternRules.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.buttonLinkControlGotoInternRules_LinkClicked);
            // 
            // NumInternLabel
            // 
            resources.ApplyResources(this.NumInternLabel, "NumInternLabel");
            this.NumInternLabel.Name = "NumInternLabel";
            // 
            // buttonLinkControl2
            // 
            this.buttonLinkControl2.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.buttonLinkControl2, "buttonLinkControl2");
            this.buttonLinkControl2.Image = ((System.Drawing.Image)(resources.GetObject("buttonLinkControl2.Image")));
            this.buttonLinkControl2.Name = "buttonLinkControl2";
            this.buttonLinkControl2.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.buttonLinkControl2_LinkClicked);
            // 
            // NumInternActLabel
            // 
            resources.ApplyResources(this.NumInternActLabel, "NumInternActLabel");
            this.NumInternActLabel.Name = "NumInternActLabel";
            // 
            // NumInternDisLabel
            // 
            resources.ApplyResources(this.NumInternDisLabel, "NumInternDisLabel");
            this.NumInternDisLabel.Name = "NumInternDisLabel";
            // 
            // NumInternValLabel
            // 
            resources.ApplyResources(this.NumInternValLabel, "NumInternValLabel");
            this.NumInternValLabel.Name = "NumInternValLabel";
            // 
            // NumInternActValLabel
            // 
            resources.ApplyResources(this.NumInternActValLabel, "NumInternActValLabel");
            this.NumInternActValLabel.Name = "NumInternActValLabel";
            // 
            // NumInternDisValLabel
            // 
            resources.ApplyResources(this.NumInternDisValLabel, "NumInternDisValLabel");
            this.NumInternDisValLabel.Name = "NumInternDisValLabel";
            // 
            // OutgoingRulesSingleLineGroupBox
            // 
            this.OutgoingRulesSingleLineGroupBox.Controls.Add(this.tableLayoutPanelOutgoing);
            this.OutgoingRulesSingleLineGroupBox.DefaultGroupboxDraw = false;
            resources.ApplyResources(this.OutgoingRulesSingleLineGroupBox, "OutgoingRulesSingleLineGroupBox");
            this.OutgoingRulesSingleLineGroupBox.LeadingLineLength = 0;
            this.OutgoingRulesSingleLineGroupBox.LineColor = System.Drawing.Color.DarkGray;
            this.OutgoingRulesSingleLineGroupBox.Name = "OutgoingRulesSingleLineGroupBox";
            this.OutgoingRulesSingleLineGroupBox.TabStop = false;
            this.OutgoingRulesSingleLineGroupBox.TitleColor = System.Drawing.Color.Black;
            this.OutgoingRulesSingleLineGroupBox.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            // 
            // tableLayoutPanelOutgoing
            // 
            resources.ApplyResources(this.tableLayoutPanelOutgoing, "tableLayoutPanelOutgoing");
            this.tableLayoutPanelOutgoing.Controls.Add(this.buttonLinkControlGotoOutRules, 2, 0);
            this.tableLayoutPanelOutgoing.Controls.Add(this.NumOutLabel, 0, 0);
            this.tableLayoutPanelOutgoing.Controls.Add(this.buttonLinkControl1, 2, 3);
            this.tableLayoutPanelOutgoing.Controls.Add(this.NumOutActLabel, 0, 1);
            this.tableLayoutPanelOutgoing.Controls.Add(this.NumOutDisLabel, 0, 2);
            this.tableLayoutPanelOutgoing.Controls.Add(this.NumOutValLabel, 1, 0);
            this.tableLayoutPanelOutgoing.Controls.Add(this.NumOutActValLabel, 1, 1);
            this.tableLayoutPanelOutgoing.Controls.Add(this.NumOutDisValLabel, 1, 2);
            this.tableLayoutPanelOutgoing.Name = "tableLayoutPanelOutgoing";
            // 
            // buttonLinkControlGotoOutRules
            // 
            this.buttonLinkControlGotoOutRules.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.buttonLinkControlGotoOutRules, "buttonLinkControlGotoOutRules");
            this.buttonLinkControlGotoOutRules.Image = ((System.Drawing.Image)(resources.GetObject("buttonLinkControlGotoOutRules.Image")));
            this.buttonLinkControlGotoOutRules.Name = "buttonLinkControlGotoOutRules";
            this.tableLayoutPanelOutgoing.SetRowSpan(this.buttonLinkControlGotoOutRules, 2);
            this.buttonLinkControlGotoOutRules.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.buttonLinkControlGotoOutRules_LinkClicked);
            // 
            // NumOutLabel
            // 
            resources.ApplyResources(this.NumOutLabel, "NumOutLabel");
            this.NumOutLabel.Name = "NumOutLabel";
            // 
            // buttonLinkControl1
            // 
            this.buttonLinkControl1.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.buttonLinkControl1, "buttonLinkControl1");
            this.buttonLinkControl1.Image = ((System.Drawing.Image)(resources.GetObject("buttonLinkControl1.Image")));
            this.buttonLinkControl1.Name = "buttonLinkControl1";
            this.buttonLinkControl1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.buttonLinkControl1_LinkClicked);
            // 
            // NumOutActLabel
            // 
            resources.ApplyResources(this.NumOutActLabel, "NumOutActLabel");
            this.NumOutActLabel.Name = "NumOutActLabel";
            // 
            // NumOutDisLabel
            // 
            resources.ApplyResources(this.NumOutDisLabel, "NumOutDisLabel");
            this.NumOutDisLabel.Name = "NumOutDisLabel";
            // 
            // NumOutValLabel
            // 
            resources.ApplyResources(this.NumOutValLabel, "NumOutValLabel");
            this.NumOutValLabel.Name = "NumOutValLabel";
            // 
            // NumOutActValLabel
            // 
            resources.ApplyResources(this.NumOutActValLabel, "NumOutActValLabel");
            this.NumOutActValLabel.Name = "NumOutActValLabel";
            // 
            // NumOutDisValLabel
            // 
            resources.ApplyResources(this.NumOutDisValLabel, "NumOutDisValLabel");
            this.NumOutDisValLabel.Name = "NumOutDisValLabel";
            // 
            // IncomingRulesSingleLineGroupBox
            // 
            this.IncomingRulesSingleLineGroupBox.Controls.Add(this.tableLayoutPanelIncoming);
            this.IncomingRulesSingleLineGroupBox.DefaultGroupboxDraw = false;
            resources.ApplyResources(this.IncomingRulesSingleLineGroupBox, "IncomingRulesSingleLineGroupBox");
            this.IncomingRulesSingleLineGroupBox.LeadingLineLength = 0;
            this.IncomingRulesSingleLineGroupBox.LineColor = System.Drawing.Color.DarkGray;
            this.IncomingRulesSingleLineGroupBox.Name = "IncomingRulesSingleLineGroupBox";
            this.IncomingRulesSingleLineGroupBox.TabStop = false;
            this.IncomingRulesSingleLineGroupBox.TitleColor = System.Drawing.Color.Black;
            this.IncomingRulesSingleLineGroupBox.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            // 
            // tableLayoutPanelIncoming
            // 
            resources.ApplyResources(this.tableLayoutPanelIncoming, "tableLayoutPanelIncoming");
            this.tableLayoutPanelIncoming.Controls.Add(this.NumInLabel, 0, 0);
            this.tableLayoutPanelIncoming.Controls.Add(this.AddInrulesButtonLinkControl, 2, 3);
            this.tableLayoutPanelIncoming.Controls.Add(this.NumInActLabel, 0, 1);
            this.tableLayoutPanelIncoming.Controls.Add(this.NumInDisLabel, 0, 2);
            this.tableLayoutPanelIncoming.Controls.Add(this.NumInValLabel, 1, 0);
            this.tableLayoutPanelIncoming.Controls.Add(this.NumInActValLabel, 1, 1);
            this.tableLayoutPanelIncoming.Controls.Add(this.NumInDisValLabel, 1, 2);
            this.tableLayoutPanelIncoming.Controls.Add(this.buttonLinkControlGotoInRules, 2, 0);
            this.tableLayoutPanelIncoming.Name = "tableLayoutPanelIncoming";
            // 
            // NumInLabel
            // 
            resources.ApplyResources(this.NumInLabel, "NumInLabel");
            this.NumInLabel.Name = "NumInLabel";
            // 
            // AddInrulesButtonLinkControl
            // 
            this.AddInrulesButtonLinkControl.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.AddInrulesButtonLinkControl, "AddInrulesButtonLinkControl");
            this.AddInrulesButtonLinkControl.Image = ((System.Drawing.Image)(resources.GetObject("AddInrulesButtonLinkControl.Image")));
            this.AddInrulesButtonLinkControl.Name = "AddInrulesButtonLinkControl";
            this.AddInrulesButtonLinkControl.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.AddInrulesButtonLinkControl_LinkClicked);
            // 
            // NumInActLabel
            // 
            resources.ApplyResources(this.NumInActLabel, "NumInActLabel");
            this.NumInActLabel.Name = "NumInActLabel";
            // 
            // NumInDisLabel
            // 
            resources.ApplyResources(this.NumInDisLabel, "NumInDisLabel");
            this.NumInDisLabel.Name = "NumInDisLabel";
            // 
            // NumInValLabel
            // 
            resources.ApplyResources(this.NumInValLabel, "NumInValLabel");
            this.NumInValLabel.Name = "NumInValLabel";
            // 
            // NumInActValLabel
            // 
            resources.ApplyResources(this.NumInActValLabel, "NumInActValLabel");
            this.NumInActValLabel.Name = "NumInActValLabel";
            // 
            // NumInDisValLabel
            // 
            resources.ApplyResources(this.NumInDisValLabel, "NumInDisValLabel");
            this.NumInDisValLabel.Name = "NumInDisValLabel";
            // 
            // buttonLinkControlGotoInRules
            // 
            this.buttonLinkControlGotoInRules.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.buttonLinkControlGotoInRules, "buttonLinkControlGotoInRules");
            this.buttonLinkControlGotoInRules.Image = ((System.Drawing.Image)(resources.GetObject("buttonLinkControlGotoInRules.Image")));
            this.buttonLinkControlGotoInRules.Name = "buttonLinkControlGotoInRules";
            this.tableLayoutPanelIncoming.SetRowSpan(this.buttonLinkControlGotoInRules, 2);
            this.buttonLinkControlGotoInRules.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.buttonLinkControlGotoInRules_LinkClicked);
            // 
            // RulesOpt
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.MinimumSize = new System.Drawing.Size(463, 240);
            this.Name = "RulesOpt";
            this.ContentPanel.ResumeLayout(false);
            this.tableLayoutPanel.ResumeLayout(false);
            this.InternRulesSingleLineGroupBox.ResumeLayout(false);
            this.tableLayoutPanelInternal.ResumeLayout(false);
            this.tableLayoutPanelInternal.PerformLayout();
            this.OutgoingRulesSingleLineGroupBox.ResumeLayout(false);
            this.tableLayoutPanelOutgoing.ResumeLayout(false);
            this.tableLayoutPanelOutgoing.PerformLayout();
            this.IncomingRulesSingleLineGroupBox.ResumeLayout(false);
            this.tableLayoutPanelIncoming.ResumeLayout(false);
            this.tableLayoutPanelIncoming.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        private Cysaren.Forms.UserControls.SingleLineGroupBox InternRulesSingleLineGroupBox;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelInternal;
        private System.Windows.Forms.Label NumInternActValLabel;
        private System.Windows.Forms.Label NumInternValLabel;
        private System.Windows.Forms.Label NumInternDisLabel;
        private System.Windows.Forms.Label NumInternActLabel;
        private System.Windows.Forms.Label NumInternLabel;
        private System.Windows.Forms.Label NumInternDisValLabel;
        private Cysaren.Forms.UserControls.ButtonLinkControl buttonLinkControl2;
        private Cysaren.Forms.UserControls.SingleLineGroupBox OutgoingRulesSingleLineGroupBox;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelOutgoing;
        private System.Windows.Forms.Label NumOutActValLabel;
        private System.Windows.Forms.Label NumOutValLabel;
        private System.Windows.Forms.Label NumOutDisLabel;
        private System.Windows.Forms.Label NumOutActLabel;
        private System.Windows.Forms.Label NumOutLabel;
        private System.Windows.Forms.Label NumOutDisValLabel;
        private Cysaren.Forms.UserControls.ButtonLinkControl buttonLinkControl1;
        private Cysaren.Forms.UserControls.SingleLineGroupBox IncomingRulesSingleLineGroupBox;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelIncoming;
        private System.Windows.Forms.Label NumInActValLabel;
        private System.Windows.Forms.Label NumInValLabel;
        private System.Windows.Forms.Label NumInDisLabel;
        private System.Windows.Forms.Label NumInActLabel;
        private System.Windows.Forms.Label NumInLabel;
        private System.Windows.Forms.Label NumInDisValLabel;
        private Cysaren.Forms.UserControls.ButtonLinkControl AddInrulesButtonLinkControl;
        private Cysaren.Forms.UserControls.ButtonLinkControl buttonLinkControlGotoInternRules;
        private Cysaren.Forms.UserControls.ButtonLinkControl buttonLinkControlGotoOutRules;
        private Cysaren.Forms.UserControls.ButtonLinkControl buttonLinkControlGotoInRules;
    }
}
