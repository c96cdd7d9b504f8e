#pragma warning disable 1591

namespace Cysaren.ExchangeServerToolbox.Controls
{
  partial class RulesOut
  {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected override void Dispose(bool disposing)
    {
      if (disposing && (this.components != null))
      {
        this.components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RulesOut));
      this.outgoingRules = new Cysaren.ExchangeServerToolbox.RulesEngine.RulesList();
      this.gBIncoming = new Cysaren.Forms.UserControls.SingleLineGroupBox();
      this.ContentPanel.SuspendLayout();
      this.gBIncoming.SuspendLayout();
      this.SuspendLayout();
      // 
      // ContentPanel
      // 
      this.ContentPanel.Controls.Add(this.gBIncoming);
      resources.ApplyResources(this.ContentPanel, "ContentPanel");
      // 
      // outgoingRules
      // 
      this.outgoingRules.BackColor = System.Drawing.Color.Transparent;
      this.outgoingRules.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      resources.ApplyResources(this.outgoingRules, "outgoingRules");
      this.outgoingRules.MinimumSize = new System.Drawing.Size(171, 174);
      this.outgoingRules.Name = "outgoingRules";
      this.outgoingRules.NonModifyingActionsOnly = false;
      this.outgoingRules.SelectedRule = null;
      this.outgoingRules.RuleChanged += new System.EventHandler(this.Outgoing_RulesChanged);
      // 
      // gBIncoming
      // 
      this.gBIncoming.Controls.Add(this.outgoingRules);
      this.gBIncoming.DefaultGroupboxDraw = false;
      resources.ApplyResources(this.gBIncoming, "gBIncoming");
      this.gBIncoming.LeadingLineLength = 0;
      this.gBIncoming.LineColor = System.Drawing.Color.DarkGray;
      this.gBIncoming.Name = "gBIncoming";
      this.gBIncoming.TabStop = false;
      this.gBIncoming.TitleColor = System.Drawing.Color.Black;
      this.gBIncoming.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      // 
      // RulesOut
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.Transparent;
      this.MinimumSize = new System.Drawing.Size(397, 208);
      this.Name = "RulesOut";
      this.ContentPanel.ResumeLayout(false);
      this.gBIncoming.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    private Forms.UserControls.SingleLineGroupBox gBIncoming;
    private RulesEngine.RulesList outgoingRules;
  }
}

#pragma warning restore 1591
